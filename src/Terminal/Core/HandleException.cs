/*
 * Turns a TerminalErrors code into a resource message and throws both as an ActivityException.
 */
namespace AutoMate.Plugins.Terminal.Core
{
	using AutoMate.Plugins.Runtime;
	using AutoMate.Resources.Plugins.Terminal;

	/// <summary>
	/// Throws an ActivityException with an error code and its message.
	/// </summary>
	public class HandleException
	{
		public HandleException(TerminalErrors code)
		{
			ErrCode = code;
		}

		public TerminalErrors ErrCode { get; set; }

		/// <summary>
		/// Never returns normally.
		/// </summary>
		public void ThrowException()
		{
			string message;
			// Only three codes have their own message; any other code gets the unknown-error text
			// but is still thrown with its own code.
			switch (ErrCode)
			{
				case TerminalErrors.GeneralNullArugment:
					message = R.ErrorNullArgument;
					break;
				case TerminalErrors.ErrorEmptyParameter:
					message = R.ErrorEmptyParameter;
					break;
				case TerminalErrors.WaitTimeout:
					message = R.ErrorWaitTimeout;
					break;
				default:
					message = R.ErrorUnknown;
					break;
			}
			throw new ActivityException(ErrCode, message);
		}
	}
}
