namespace AutoMate.Plugins.Terminal.Constructs
{
	using System.IO.Ports;
	using AutoMate.Plugins.Terminal.Controls;

	/// <summary>
	/// The values of one activity's run, copied from its binder; a session's dialog keeps the one of its Connect.
	/// </summary>
	public class TerminalConstruct
	{
		public string sessionname;
		public EmulatorType emultype;
		public Emulations emulation;
		public string ConnectionType;
		public string hostname;
		public string port;
		public string username;
		public string password;
		public string resourcename;
		public int baudrate;
		public int databit;
		public Parity parity;
		public StopBits stopbit;
		public Handshake flowCtrl;
		public bool bShowTerminal;
		public bool bWaitPrompt;
		public string Prompt;
		public bool bchbPromptisre;
		public string Timeout;
		public Measures Measure;
		public string logfile;
		public bool IsOverwriteLog;

		/// <summary>
		/// The text to send, to wait for, or that was read.
		/// </summary>
		public string text;
		public PromptWaitTypes promptWaitType;
		public Scopes Scope;

		public GetTextTypes GetTextType;
		public int sline;
		public int brow;
		public int erow;
		public int bcol;
		public int ecol;

		public ControlActions ControlAction;
		public WaitFors WaitFor;
		public int cursorRow;
		public int cursorCol;
		public bool bCaseSensitive;
		public bool bWait_RegEx;
		public Scopes WaitScope;
	}
}
