namespace AutoMate.Plugins.Terminal.Core
{
	using AutoMate.Plugins.Terminal.Constructs;
	using AutoMate.Plugins.Terminal.UI;

	/// <summary>
	/// Client that closes the connection in a Rebex session.
	/// </summary>
	public class TerminalRebexDiscClient : TerminalClient
	{
		public TerminalRebexDiscClient(TerminalConstruct term, RebexTerminalDialog dialog) : base(term, dialog, null)
		{
		}
	}
}
