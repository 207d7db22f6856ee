// Replacement for Rebex Terminal Emulation's terminal (a paid product): a screen with scrollback and a cursor, fed by a channel.
namespace Rebex.TerminalEmulation
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Threading;
	using Rebex.Net;

	public enum TerminalCaptureFormat
	{
		Text
	}

	[Flags]
	public enum TerminalCaptureOptions
	{
		None = 0,
		IncludeScrollback = 1
	}

	/// <summary>
	/// A columns x rows screen kept from the bytes received: text, CR, LF, BS, tab, ESC[row;colH, ESC[J and ESC[K.
	/// </summary>
	public class TerminalScreen
	{
		private readonly List<string> scrollback = new List<string>();
		private readonly char[][] screen;
		private readonly Decoder decoder = Encoding.UTF8.GetDecoder();
		private TerminalChannel channel;
		private int row;
		private int column;
		// 0: text, 1: after ESC, 2: in a CSI sequence, 3: in an OSC string
		private int state;
		private string parameters;

		public TerminalScreen(int columns = 80, int rows = 24)
		{
			Columns = columns;
			Rows = rows;
			screen = new char[rows][];
			Erase(0, 0, rows);
		}

		public int Columns { get; private set; }

		public int Rows { get; private set; }

		/// <summary>
		/// Cursor column and row, 0-based.
		/// </summary>
		public int CursorLeft
		{
			get { lock (screen) return Math.Min(column, Columns - 1); }
		}

		public int CursorTop
		{
			get { lock (screen) return row; }
		}

		/// <summary>
		/// Starts taking the bytes that the channel receives.
		/// </summary>
		public void Bind(TerminalChannel channel)
		{
			this.channel = channel;
			new Thread(Receive) { IsBackground = true }.Start();
		}

		public void Unbind()
		{
			if (channel != null)
				channel.Close();
		}

		public void SendToServer(string text)
		{
			channel.Send(Encoding.UTF8.GetBytes(text));
		}

		/// <summary>
		/// The screen's rows, full width, after the scrollback's when asked.
		/// </summary>
		public string[] GetLines(bool includeScrollback)
		{
			lock (screen)
			{
				var rows = screen.Select(r => new string(r));
				return (includeScrollback ? scrollback.Concat(rows) : rows).ToArray();
			}
		}

		public void Save(string path, TerminalCaptureFormat format, TerminalCaptureOptions options)
		{
			File.WriteAllLines(path, GetLines(options.HasFlag(TerminalCaptureOptions.IncludeScrollback)).Select(l => l.TrimEnd()));
		}

		private void Receive()
		{
			var bytes = new byte[4096];
			var chars = new char[Encoding.UTF8.GetMaxCharCount(bytes.Length)];
			try
			{
				int count;
				while ((count = channel.Receive(bytes)) > 0)
				{
					int length = decoder.GetChars(bytes, 0, count, chars, 0);
					lock (screen)
					{
						for (int i = 0; i < length; i++)
							Process(chars[i]);
					}
				}
			}
			catch (Exception)
			{
				// the connection is closed
			}
		}

		private void Process(char c)
		{
			switch (state)
			{
				case 1:
					state = c == '[' ? 2 : c == ']' ? 3 : 0;
					parameters = "";
					return;
				case 2:
					if (c >= ' ' && c <= '?')
						parameters += c;
					else
						Control(c);
					return;
				case 3:
					if (c == '\a' || c == '\x1b')
						state = c == '\a' ? 0 : 1;
					return;
			}
			switch (c)
			{
				case '\x1b':
					state = 1;
					break;
				case '\r':
					column = 0;
					break;
				case '\n':
					LineFeed();
					break;
				case '\b':
					column = Math.Max(0, Math.Min(column, Columns - 1) - 1);
					break;
				case '\t':
					column = Math.Min(Columns - 1, (column / 8 + 1) * 8);
					break;
				default:
					if (c < ' ')
						break;
					if (column >= Columns)
					{
						column = 0;
						LineFeed();
					}
					screen[row][column++] = c;
					break;
			}
		}

		private void Control(char final)
		{
			state = 0;
			string[] args = parameters.Split(';');
			int first;
			int.TryParse(args[0], out first);
			switch (final)
			{
				case 'H':
					int second = 0;
					if (args.Length > 1)
						int.TryParse(args[1], out second);
					row = Math.Min(Rows, Math.Max(1, first)) - 1;
					column = Math.Min(Columns, Math.Max(1, second)) - 1;
					break;
				case 'J':
					if (first == 2)
						Erase(0, 0, Rows);
					else
						Erase(row, column, Rows);
					break;
				case 'K':
					Erase(row, first == 2 ? 0 : column, row + 1);
					break;
			}
		}

		/// <summary>
		/// Blanks rows from..to (exclusive), the first from column start.
		/// </summary>
		private void Erase(int from, int start, int to)
		{
			for (int r = from; r < to; r++)
			{
				if (screen[r] == null)
					screen[r] = new char[Columns];
				for (int c = r == from ? Math.Min(start, Columns) : 0; c < Columns; c++)
					screen[r][c] = ' ';
			}
		}

		private void LineFeed()
		{
			if (row < Rows - 1)
			{
				row++;
				return;
			}
			scrollback.Add(new string(screen[0]));
			Array.Copy(screen, 1, screen, 0, Rows - 1);
			screen[Rows - 1] = null;
			Erase(Rows - 1, 0, Rows);
		}
	}
}
