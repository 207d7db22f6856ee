namespace AutoMate.Plugins.Terminal.Binders.Terminal
{
	using AutoMate.Plugins.Terminal.Constructs;

	/// <summary>
	/// Properties of the SendText activity.
	/// </summary>
	public class SendTextBinder
	{
		public string SessionName { get; set; }

		public string Text { get; set; }

		/// <summary>
		/// The text to send at run time.
		/// </summary>
		public string RTempProtectedText
		{
			get { return Text; }
		}

		public PromptWaitTypes PromptWaitType { get; set; }

		public Scopes Scope { get; set; }

		public string Timeout { get; set; }

		public Measures Measure { get; set; }
	}
}
