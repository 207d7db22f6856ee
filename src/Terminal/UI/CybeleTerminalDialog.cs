namespace AutoMate.Plugins.Terminal.UI
{
	using AutoMate.Plugins.Dialogs;
	using AutoMate.Plugins.Terminal.Constructs;
	using Cybele.TNBridge;

	/// <summary>
	/// Window of an IBM 3270/5250 session on Cybele: its integration object, emulator and the values of its Connect.
	/// </summary>
	public class CybeleTerminalDialog : RuntimeDialog
	{
		public CybeleTerminalDialog(TerminalConstruct info)
		{
			TerminalInfo = info;
			Iobj = new IntegrationObject();
			Emulator = new Emulator();
		}

		public TerminalConstruct TerminalInfo { get; private set; }

		public IntegrationObject Iobj { get; private set; }

		public Emulator Emulator { get; private set; }

		/// <summary>
		/// The cursor's row and column, 1-based.
		/// </summary>
		public int CurRow
		{
			get { return Iobj.CursorRow + 1; }
		}

		public int CurCol
		{
			get { return Iobj.CursorColumn + 1; }
		}

		/// <summary>
		/// Closes the connection and the window.
		/// </summary>
		public override void Dispose()
		{
			Iobj.Disconnect();
			base.Dispose();
		}
	}
}
