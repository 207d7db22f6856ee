// Replacement for Rebex's connections (a paid product): telnet over TCP, SSH through SSH.NET, or any stream such as a serial port.
namespace Rebex.Net
{
	using System;
	using System.IO;
	using System.Net.Sockets;
	using Renci.SshNet;

	/// <summary>
	/// A connection that a terminal reads from and writes to.
	/// </summary>
	public class TerminalChannel
	{
		private readonly Stream stream;
		private readonly IDisposable connection;

		public TerminalChannel(Stream stream, IDisposable connection)
		{
			this.stream = stream;
			this.connection = connection;
		}

		/// <summary>
		/// Waits for bytes; 0 when the connection is closed.
		/// </summary>
		public virtual int Receive(byte[] buffer)
		{
			return stream.Read(buffer, 0, buffer.Length);
		}

		public void Send(byte[] data)
		{
			stream.Write(data, 0, data.Length);
			stream.Flush();
		}

		public void Close()
		{
			connection.Dispose();
		}
	}

	/// <summary>
	/// Telnet client over TCP: refuses every option it is offered and strips IAC sequences.
	/// </summary>
	public class Telnet : TerminalChannel
	{
		private const byte SE = 240, SB = 250, WILL = 251, WONT = 252, DO = 253, DONT = 254, IAC = 255;
		// 0: data, 1: after IAC, 2: after IAC and a WILL/WONT/DO/DONT, 3: in a subnegotiation, 4: IAC in it
		private int state;
		private byte command;

		public Telnet(string host, int port) : this(new TcpClient(host, port))
		{
		}

		private Telnet(TcpClient client) : base(client.GetStream(), client)
		{
		}

		public override int Receive(byte[] buffer)
		{
			int count;
			while ((count = base.Receive(buffer)) > 0)
			{
				int kept = 0;
				for (int i = 0; i < count; i++)
				{
					byte b = buffer[i];
					switch (state)
					{
						case 0:
							if (b == IAC)
								state = 1;
							else
								buffer[kept++] = b;
							break;
						case 1:
							if (b == IAC)
								buffer[kept++] = b;
							command = b;
							state = b == IAC ? 0 : b >= WILL ? 2 : b == SB ? 3 : 0;
							break;
						case 2:
							if (command == WILL || command == DO)
								Send(new byte[] { IAC, command == WILL ? DONT : WONT, b });
							state = 0;
							break;
						case 3:
							state = b == IAC ? 4 : 3;
							break;
						case 4:
							state = b == SE ? 0 : 3;
							break;
					}
				}
				if (kept > 0)
					return kept;
			}
			return 0;
		}
	}

	/// <summary>
	/// SSH shell with the emulation's terminal type, through SSH.NET.
	/// </summary>
	public class Ssh : TerminalChannel
	{
		public Ssh(string host, int port, string user, string password, string terminalType)
			: this(new SshClient(host, port, user, password), terminalType)
		{
		}

		private Ssh(SshClient client, string terminalType) : base(Open(client, terminalType), client)
		{
		}

		private static Stream Open(SshClient client, string terminalType)
		{
			client.Connect();
			return client.CreateShellStream(terminalType, 80, 24, 0, 0, 4096);
		}
	}
}
