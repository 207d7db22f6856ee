namespace AutoMate.Plugins.Terminal.Binders.Terminal
{
	using AutoMate.Plugins.Terminal.Constructs;
	using AutoMate.Plugins.Terminal.Controls;

	/// <summary>
	/// Properties of the WaitFor activity.
	/// </summary>
	public class WaitForBinder
	{
		public string SessionName { get; set; }

		public WaitFors WaitFor { get; set; }

		public string Text { get; set; }

		public bool bchbCaseSensitive { get; set; }

		public bool bchbTextisre { get; set; }

		public Scopes Scope { get; set; }

		public string CursorRow { get; set; }

		public string CursorColumn { get; set; }

		public string Timeout { get; set; }

		public Measures TimeUnit { get; set; }

		/// <summary>
		/// The variable that gets the text found.
		/// </summary>
		public string Variable { get; set; }
	}
}
