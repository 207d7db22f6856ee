namespace AutoMate.Plugins.Terminal.Binders.Terminal
{
	using System.IO.Ports;
	using AutoMate.Plugins.Terminal.Constructs;

	/// <summary>
	/// Properties of the Connect activity.
	/// </summary>
	public class ConnectBinder
	{
		public string SessionName { get; set; }

		/// <summary>
		/// "TCP/IP" (telnet), "SSH", or else the name of a serial port.
		/// </summary>
		public string ConnectionType { get; set; }

		public Emulations Emulation { get; set; }

		public string HostName { get; set; }

		public string Port { get; set; }

		public string UserName { get; set; }

		public string Password { get; set; }

		/// <summary>
		/// The device name of an IBM 3270/5250 session.
		/// </summary>
		public string ResourceName { get; set; }

		public int BaudRate { get; set; }

		public int DataBit { get; set; }

		public Parity Parity { get; set; }

		public StopBits StopBit { get; set; }

		public Handshake FlowControl { get; set; }

		public bool bchbShowTerminal { get; set; }

		public bool bchbWaitforprompt { get; set; }

		public string Prompt { get; set; }

		public bool bchbPromptisre { get; set; }

		public string Timeout { get; set; }

		public Measures Measure { get; set; }

		public string LogFile { get; set; }

		public bool IsOverwriteLog { get; set; }
	}
}
