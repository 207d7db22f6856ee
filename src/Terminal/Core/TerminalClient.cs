namespace AutoMate.Plugins.Terminal.Core
{
	using System;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Text.RegularExpressions;
	using System.Threading;
	using AutoMate.Plugins.Exceptions;
	using AutoMate.Plugins.Runtime;
	using AutoMate.Plugins.Terminal.Constructs;
	using AutoMate.Plugins.Terminal.Controls;
	using AutoMate.Plugins.Terminal.UI;
	using AutoMate.Resources.Plugins.Terminal;
	using Rebex.TerminalEmulation;

	/// <summary>
	/// Runs an activity on a session's dialog, Rebex or Cybele: what both emulators share. Rows and columns are 1-based.
	/// </summary>
	public class TerminalClient : IDisposable
	{
		/// <summary>
		/// The values of the activity being run.
		/// </summary>
		protected readonly TerminalConstruct term;

		protected TerminalClient(TerminalConstruct term, RebexTerminalDialog rebex, CybeleTerminalDialog cybele)
		{
			this.term = term;
			RebexTerminal = rebex;
			CybeleTerminal = cybele;
		}

		public RebexTerminalDialog RebexTerminal { get; private set; }

		public CybeleTerminalDialog CybeleTerminal { get; private set; }

		/// <summary>
		/// The values of the session's Connect.
		/// </summary>
		private TerminalConstruct Session
		{
			get { return RebexTerminal != null ? RebexTerminal.tminfo : CybeleTerminal.TerminalInfo; }
		}

		private int CursorRow
		{
			get { return RebexTerminal != null ? RebexTerminal.TerminalRuntimeUI.CursorTop + 1 : CybeleTerminal.CurRow; }
		}

		private int CursorColumn
		{
			get { return RebexTerminal != null ? RebexTerminal.TerminalRuntimeUI.CursorLeft + 1 : CybeleTerminal.CurCol; }
		}

		/// <summary>
		/// Saves the whole session history to the log file, overwriting it.
		/// </summary>
		public void CreateLog(EmulatorType EmulType)
		{
			try
			{
				if (EmulType == EmulatorType.Rebex)
				{
					RebexTerminal.TerminalRuntimeUI.Save(RebexTerminal.tminfo.logfile, TerminalCaptureFormat.Text, TerminalCaptureOptions.IncludeScrollback);
				}
				else
				{
					var iobj = CybeleTerminal.Iobj;
					File.WriteAllLines(CybeleTerminal.TerminalInfo.logfile, Enumerable.Range(0, iobj.HistoryCount).SelectMany(i => iobj.History(i)).Select(f => f.Data));
				}
			}
			catch (Exception)
			{
				throw new ActivityException(TerminalErrors.CreateLog, R.ErrorCreateLog);
			}
		}

		public void Dispose()
		{
			if (RebexTerminal != null)
				RebexTerminal.Dispose();
			else
				CybeleTerminal.Dispose();
		}

		public void Disconnect(ActivityRuntime runtime)
		{
			if (RebexTerminal != null)
				RebexTerminal.TerminalRuntimeUI.Unbind();
			else
				CybeleTerminal.Iobj.Disconnect();
		}

		/// <summary>
		/// Sends the text as typed, waiting for the session's prompt before and after as asked; after, only a prompt that comes after the text counts.
		/// </summary>
		public void SendText(ActivityRuntime runtime)
		{
			int timeout = Milliseconds(term.Timeout, term.Measure);
			if (term.promptWaitType == PromptWaitTypes.Before || term.promptWaitType == PromptWaitTypes.BeforeAndAfter)
				AwaitPrompt(runtime, timeout, -1, 0);
			int line;
			Lines(out line);
			line += CursorRow - 1;
			int column = CursorColumn - 1;
			if (RebexTerminal != null)
				RebexTerminal.TerminalRuntimeUI.SendToServer(term.text);
			else
				CybeleTerminal.Iobj.SendKeys(term.text);
			if (term.promptWaitType == PromptWaitTypes.After || term.promptWaitType == PromptWaitTypes.BeforeAndAfter)
				AwaitPrompt(runtime, timeout, line, column);
		}

		/// <summary>
		/// Reads row sline, or rows brow..erow from column bcol to ecol, one line per row, into the session's text.
		/// </summary>
		public void GetText(ActivityRuntime runtime)
		{
			string[] rows = Screen();
			bool line = term.GetTextType == GetTextTypes.SpecificLine;
			int first = line ? term.sline : term.brow, last = line ? term.sline : term.erow;
			int from = line ? 1 : term.bcol, to = line ? rows[0].Length : term.ecol;
			if (first < 1 || first > last || last > rows.Length || from < 1 || from > to || to > rows[0].Length)
				throw new ActivityException(TerminalErrors.WrongRangeNumeric, R.ErrorInvalidRange);
			Session.text = string.Join(Environment.NewLine, rows.Skip(first - 1).Take(last - first + 1).Select(r => r.Substring(from - 1, to - from + 1).TrimEnd()));
		}

		/// <summary>
		/// Waits for text (put back into text), for the cursor at cursorRow and cursorCol, or for the time given; fails when the time is up.
		/// </summary>
		public void Wait(ActivityRuntime runtime)
		{
			int timeout = Milliseconds(term.Timeout, term.Measure);
			if (term.WaitFor == WaitFors.Fixed_Time_Gap)
			{
				WaitUntil(runtime, timeout, () => false);
			}
			else if (term.WaitFor == WaitFors.Cursor_Position)
			{
				Await(runtime, timeout, () => CursorRow == term.cursorRow && CursorColumn == term.cursorCol);
			}
			else
			{
				string found = null;
				Await(runtime, timeout, () =>
				{
					string[] rows = Screen();
					if (term.WaitScope == Scopes.CursorLine)
						rows = new[] { rows[CursorRow - 1] };
					rows = term.WaitFor == WaitFors.Value_At_Cursor ? new[] { string.Concat(rows) } : rows.Select(r => r.TrimEnd()).ToArray();
					found = rows.Select(r => Find(r, term.text, term.bCaseSensitive, term.bWait_RegEx)).FirstOrDefault(f => f != null);
					return found != null;
				});
				term.text = found;
			}
		}

		/// <summary>
		/// Waits cursorRow milliseconds, or reads the cursor position into the Rebex dialog's cs (Cybele's dialog has CurRow and CurCol).
		/// </summary>
		public void Control(ActivityRuntime runtime)
		{
			if (term.ControlAction == ControlActions.Wait_For_X_Ms)
			{
				WaitUntil(runtime, term.cursorRow, () => false);
			}
			else if (RebexTerminal != null)
			{
				RebexTerminal.cs.cursorrow = CursorRow;
				RebexTerminal.cs.cursorcol = CursorColumn;
			}
		}

		/// <summary>
		/// Waits for the prompt within Timeout and Measure when bWaitPrompt, and fails when it does not come.
		/// </summary>
		protected void WaitForPrompt(ActivityRuntime runtime)
		{
			if (term.bWaitPrompt)
				AwaitPrompt(runtime, Milliseconds(term.Timeout, term.Measure), -1, 0);
		}

		/// <summary>
		/// The screen's rows, full width.
		/// </summary>
		private string[] Screen()
		{
			return RebexTerminal != null ? RebexTerminal.TerminalRuntimeUI.GetLines(false) : CybeleTerminal.Iobj.Screen();
		}

		/// <summary>
		/// The scrollback's lines and then the screen's, with the index of the screen's first.
		/// </summary>
		private string[] Lines(out int top)
		{
			if (CybeleTerminal != null)
			{
				top = 0;
				return CybeleTerminal.Iobj.Screen();
			}
			string[] lines = RebexTerminal.TerminalRuntimeUI.GetLines(true);
			top = lines.Length - RebexTerminal.TerminalRuntimeUI.Rows;
			return lines;
		}

		/// <summary>
		/// Waits for the session's prompt in Scope, from a line of Lines() and a column on (line -1: the whole screen).
		/// </summary>
		private void AwaitPrompt(ActivityRuntime runtime, int timeout, int line, int column)
		{
			Await(runtime, timeout, () =>
			{
				int top;
				string[] lines = Lines(out top);
				int first = line < 0 ? top : line;
				if (term.Scope == Scopes.CursorLine)
				{
					first = top + CursorRow - 1;
					lines = first < line ? new string[0] : lines.Take(first + 1).ToArray();
				}
				string[] scope = lines.Skip(first).Select(l => l.TrimEnd()).ToArray();
				if (scope.Length > 0 && first == line)
					scope[0] = scope[0].Substring(Math.Min(column, scope[0].Length));
				return Find(string.Join("\n", scope), Session.Prompt ?? "", true, Session.bchbPromptisre) != null;
			});
		}

		private static int Milliseconds(string timeout, Measures measure)
		{
			int value;
			int.TryParse(timeout, out value);
			return value * (measure == Measures.Minutes ? 60000 : measure == Measures.Seconds ? 1000 : 1);
		}

		/// <summary>
		/// Waits until done or the time is up (false); throws AmAbortException when the task is aborting.
		/// </summary>
		private static bool WaitUntil(ActivityRuntime runtime, int milliseconds, Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				if (runtime.IsTaskAborting)
					throw new AmAbortException();
				if (watch.ElapsedMilliseconds >= milliseconds)
					return false;
				Thread.Sleep(20);
			}
			return true;
		}

		private static void Await(ActivityRuntime runtime, int milliseconds, Func<bool> done)
		{
			if (!WaitUntil(runtime, milliseconds, done))
				new HandleException(TerminalErrors.WaitTimeout).ThrowException();
		}

		/// <summary>
		/// The first match of text in value, as a regular expression or plain, or null.
		/// </summary>
		private static string Find(string value, string text, bool caseSensitive, bool regex)
		{
			Match match = Regex.Match(value, regex ? text : Regex.Escape(text), RegexOptions.Multiline | (caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase));
			return match.Success ? match.Value : null;
		}
	}
}
