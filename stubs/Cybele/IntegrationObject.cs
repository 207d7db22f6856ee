// Plain stand-in for Cybele TNBridge, the IBM 3270/5250 emulator: the host's text over plain TCP laid on a 24 x 80 screen.
namespace Cybele.TNBridge
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net.Sockets;
	using System.Text;
	using System.Threading;

	/// <summary>
	/// A session with a host: its screen, cursor and the history of screens received.
	/// </summary>
	public class IntegrationObject
	{
		public const int Rows = 24, Columns = 80;
		private readonly char[,] screen = new char[Rows, Columns];
		private readonly List<Fields> history = new List<Fields>();
		private TcpClient client;
		private int column;

		/// <summary>
		/// Cursor row and column, 0-based.
		/// </summary>
		public int CursorRow { get; private set; }

		public int CursorColumn
		{
			get { return Math.Min(column, Columns - 1); }
		}

		public string Model { get; private set; }

		public string DeviceName { get; private set; }

		public int HistoryCount
		{
			get { lock (screen) return history.Count; }
		}

		public Fields History(int index)
		{
			lock (screen) return history[index];
		}

		public void Connect(string host, int port, string model, string deviceName)
		{
			Model = model;
			DeviceName = deviceName;
			for (int i = 0; i < screen.Length; i++)
				screen[i / Columns, i % Columns] = ' ';
			client = new TcpClient(host, port);
			new Thread(Receive) { IsBackground = true }.Start();
		}

		public void Disconnect()
		{
			if (client != null)
				client.Close();
		}

		public void SendKeys(string keys)
		{
			byte[] data = Encoding.ASCII.GetBytes(keys);
			client.GetStream().Write(data, 0, data.Length);
		}

		/// <summary>
		/// The screen's rows, each 80 characters.
		/// </summary>
		public string[] Screen()
		{
			lock (screen)
				return Enumerable.Range(0, Rows).Select(r => new string(Enumerable.Range(0, Columns).Select(c => screen[r, c]).ToArray())).ToArray();
		}

		private void Receive()
		{
			var data = new byte[4096];
			try
			{
				int count;
				while ((count = client.GetStream().Read(data, 0, data.Length)) > 0)
				{
					lock (screen)
					{
						foreach (char c in Encoding.ASCII.GetString(data, 0, count))
							Put(c);
						var fields = new Fields();
						fields.AddRange(Screen().Select(r => new Field { Data = r.TrimEnd() }));
						history.Add(fields);
					}
				}
			}
			catch (Exception)
			{
				// the connection is closed
			}
		}

		private void Put(char c)
		{
			if (c == '\r')
				column = 0;
			else if (c == '\n' || (c >= ' ' && column == Columns))
			{
				if (c != '\n')
					column = 0;
				if (CursorRow < Rows - 1)
					CursorRow++;
				else
				{
					for (int i = Columns; i < screen.Length; i++)
						screen[i / Columns - 1, i % Columns] = screen[i / Columns, i % Columns];
					for (int i = 0; i < Columns; i++)
						screen[Rows - 1, i] = ' ';
				}
			}
			if (c >= ' ')
				screen[CursorRow, column++] = c;
		}
	}

	/// <summary>
	/// A field of a screen; here one row.
	/// </summary>
	public class Field
	{
		public string Data { get; set; }
	}

	/// <summary>
	/// The fields of a screen.
	/// </summary>
	public class Fields : List<Field>
	{
	}

	/// <summary>
	/// The emulator's window; nothing to draw here.
	/// </summary>
	public class Emulator
	{
		public Display Display { get; } = new Display();
	}

	public class Display
	{
		public void Refresh()
		{
		}
	}
}
