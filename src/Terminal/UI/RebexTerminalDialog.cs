namespace AutoMate.Plugins.Terminal.UI
{
	using AutoMate.Plugins.Dialogs;
	using AutoMate.Plugins.Terminal.Constructs;
	using Rebex.TerminalEmulation;

	/// <summary>
	/// Window of a session on Rebex: its terminal, the values of its Connect and the cursor read last.
	/// </summary>
	public class RebexTerminalDialog : RuntimeDialog
	{
		public TerminalConstruct tminfo;
		public CursorConstruct cs = new CursorConstruct();

		public RebexTerminalDialog(TerminalConstruct info)
		{
			tminfo = info;
			TerminalRuntimeUI = new TerminalScreen();
		}

		public TerminalScreen TerminalRuntimeUI { get; private set; }

		/// <summary>
		/// Closes the connection and the window.
		/// </summary>
		public override void Dispose()
		{
			TerminalRuntimeUI.Unbind();
			base.Dispose();
		}
	}
}
