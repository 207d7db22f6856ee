namespace AutoMate.Plugins.Terminal.Tests
{
	using System.Net;
	using System.Net.Sockets;
	using System.Text;
	using System.Threading;

	/// <summary>
	/// A host on 127.0.0.1 that prints a prompt, echoes each line it gets and prints the prompt again.
	/// </summary>
	public static class TestHost
	{
		/// <summary>
		/// Set once per process, on first use, so all tests share one host.
		/// </summary>
		public static readonly int Port = Start();

		private static int Start()
		{
			// Port 0 lets the system pick a free port, which is read back below.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			// These are background threads, so the endless accept loop does not keep the process
			// alive.
			new Thread(() =>
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					new Thread(() => Serve(client)) { IsBackground = true }.Start();
				}
			}) { IsBackground = true }.Start();
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		private static void Serve(TcpClient client)
		{
			using (client)
			{
				NetworkStream stream = client.GetStream();
				// The first pass sends this opening prompt before anything is read.
				var line = new StringBuilder("$ ");
				int b;
				do
				{
					if (line.Length > 0)
					{
						// a host that takes its time, so that a wait for what it sends matters
						Thread.Sleep(50);
						byte[] data = Encoding.ASCII.GetBytes(line.ToString());
						stream.Write(data, 0, data.Length);
						line.Clear();
					}
					// ReadByte gives -1 once the client closes, and a 0 byte also ends the
					// session. Anything after "\r", such as "\n", starts the next line.
					while ((b = stream.ReadByte()) > 0 && b != '\r')
						line.Append((char)b);
					line.Append("\r\n$ ");
				}
				while (b > 0);
			}
		}
	}
}
