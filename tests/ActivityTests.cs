/*
 * Each test drives the terminal activities the way the host does and shares one AmAction across
 * the calls, so sessions and variables set by one call are seen by the next. Run finds the runtime
 * type that carries ActivityRuntimeAttribute for the activity and executes it with a binder. Most
 * tests first connect session "s" to TestHost and wait for its "$" prompt. They then send lines,
 * read text or the cursor, and check failures through the TerminalErrors code of the
 * ActivityException. Dispose closes whatever sessions are left.
 */
namespace AutoMate.Plugins.Terminal.Tests
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using AutoMate.Plugins.Dialogs;
	using AutoMate.Plugins.Runtime;
	using AutoMate.Plugins.Terminal.Activities.Terminal;
	using AutoMate.Plugins.Terminal.Binders.Terminal;
	using AutoMate.Plugins.Terminal.Constructs;
	using AutoMate.Plugins.Terminal.Controls;
	using AutoMate.Plugins.Terminal.Core;
	using AutoMate.Plugins.Terminal.Runtime;
	using AutoMate.Plugins.Terminal.UI;
	using Xunit;

	/// <summary>
	/// The activities run as the host runs them, against TestHost, on Rebex (VT100) and Cybele (IBM3270).
	/// </summary>
	public class ActivityTests : IDisposable
	{
		/// <summary>
		/// Sessions and Variables live here; a Run call sees what earlier calls stored.
		/// </summary>
		private readonly AmAction action = new AmAction();

		public void Dispose()
		{
			// Each session value is taken as a RuntimeDialog, and disposing it ends the connection
			// the test opened.
			foreach (RuntimeDialog dialog in action.Sessions.Values)
				dialog.Dispose();
		}

		[Theory]
		[InlineData(Emulations.VT100, typeof(RebexTerminalDialog))]
		[InlineData(Emulations.IBM3270, typeof(CybeleTerminalDialog))]
		public void Connect_WaitsForPromptKeepsSessionAndWritesLog(Emulations emulation, Type dialog)
		{
			// A fresh name under the temp folder, so the log file does not exist before the first
			// connect.
			string log = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
			ConnectBinder binder = Session(emulation);
			binder.LogFile = log;
			Run(typeof(ConnectActivity), binder);
			Assert.IsType(dialog, action.Sessions["s"]);
			// The prompt is the first thing the host sends, so it is the log's first line.
			Assert.Equal("$", File.ReadAllLines(log)[0]);
			// This creates the file again, so a second session "t" logging to the same path must
			// fail with FileAlreadyExists.
			File.WriteAllText(log, "");
			Assert.Equal(TerminalErrors.FileAlreadyExists, Fails(typeof(ConnectActivity), Session(emulation, "t", log)));
		}

		[Theory]
		[InlineData(Emulations.VT100)]
		[InlineData(Emulations.IBM3270)]
		public void SendText_WaitsForThePromptAfterTheText(Emulations emulation)
		{
			Run(typeof(ConnectActivity), Session(emulation));
			Send("hello");
			// The host echoes "hello" after "$ " and then prints a new prompt, so row 1 is "$
			// hello" and row 2 is "$". The area has no trailing blanks.
			Assert.Equal("$ hello" + Environment.NewLine + "$", GetArea(1, 2, 1, 80));
		}

		[Theory]
		[InlineData(Emulations.VT100)]
		[InlineData(Emulations.IBM3270)]
		public void GetText_ReadsALineAndAnArea(Emulations emulation)
		{
			Run(typeof(ConnectActivity), Session(emulation));
			Send("hello world");
			Run(typeof(GetTextActivity), new GetTextBinder { SessionName = "s", Variable = "v", GetTextType = GetTextTypes.SpecificLine, Line = "1" });
			Assert.Equal("$ hello world", action.Variables["v"]);
			// Columns 3 to 7 of "$ hello world" give "hello". Row 2 holds only "$ ", so its part
			// is empty.
			Assert.Equal("hello" + Environment.NewLine + "", GetArea(1, 2, 3, 7));
			Assert.Equal(TerminalErrors.WrongRangeNumeric, Fails(typeof(GetTextActivity), new GetTextBinder { SessionName = "s", Variable = "v", GetTextType = GetTextTypes.SpecificLine, Line = "25" }));
		}

		[Theory]
		[InlineData(Emulations.VT100)]
		[InlineData(Emulations.IBM3270)]
		public void WaitFor_PutsTheTextFoundIntoTheVariable(Emulations emulation)
		{
			Run(typeof(ConnectActivity), Session(emulation));
			Send("Hello World");
			// Used as a regular expression, "w.rld" must be found as "World" on the screen.
			WaitForBinder binder = Wait(WaitFors.Value_At_Cursor, "w.rld", true);
			binder.CursorRow = binder.CursorColumn = "";
			Run(typeof(WaitForActivity), binder);
			Assert.Equal("World", action.Variables["v"]);
		}

		[Fact]
		public void WaitFor_WrapsRowsMatchesCaseAsAskedAndWaitsForTheCursor()
		{
			Run(typeof(ConnectActivity), Session(Emulations.VT100));
			// Row 1 ends with "$ ", 76 x's and "ab". The remaining "cdefgh" wraps onto row 2. So
			// "xabcd" is found only when rows are read as one run, and the no-wrap search times
			// out.
			Send(new string('x', 76) + "abcdefgh");
			Run(typeof(WaitForActivity), Wait(WaitFors.Value_At_Cursor, "xabcd", false));
			Assert.Equal(TerminalErrors.WaitTimeout, Fails(typeof(WaitForActivity), Wait(WaitFors.Value_At_Cursor_NoWrap, "xabcd", false)));
			WaitForBinder caseSensitive = Wait(WaitFors.Value_At_Cursor_NoWrap, "ABCD", false);
			caseSensitive.bchbCaseSensitive = true;
			Assert.Equal(TerminalErrors.WaitTimeout, Fails(typeof(WaitForActivity), caseSensitive));
			// The new prompt "$ " sits on row 3, so the cursor is left at row 3, column 3.
			Run(typeof(WaitForActivity), new WaitForBinder { SessionName = "s", WaitFor = WaitFors.Cursor_Position, CursorRow = "3", CursorColumn = "3", Timeout = "2", TimeUnit = Measures.Seconds });
		}

		[Theory]
		[InlineData(Emulations.VT100)]
		[InlineData(Emulations.IBM3270)]
		public void Control_PutsTheCursorPositionIntoTwoVariables(Emulations emulation)
		{
			Run(typeof(ConnectActivity), Session(emulation));
			Send("hi");
			Run(typeof(ControlActivity), new ControlBinder { SessionName = "s", ControlAction = ControlActions.Get_Cursor_Position, CursorRow = "row", CursorCol = "col" });
			// After "$ hi" the cursor sits after the prompt "$ " on row 2. The values are 1-based,
			// giving row 2, column 3.
			Assert.Equal("2", action.Variables["row"].ToString());
			Assert.Equal("3", action.Variables["col"].ToString());
		}

		[Theory]
		[InlineData(Emulations.VT100)]
		[InlineData(Emulations.IBM3270)]
		public void Connect_FailsOnBadValuesAndAMissingPrompt(Emulations emulation)
		{
			Run(typeof(ConnectActivity), Session(emulation));
			Assert.Equal(TerminalErrors.SessionNameAlreadyInUse, Fails(typeof(ConnectActivity), Session(emulation)));
			ConnectBinder binder = Session(emulation, "t");
			binder.Port = "";
			Assert.Equal(TerminalErrors.GeneralNullArugment, Fails(typeof(ConnectActivity), binder));
			binder = Session(emulation, "t");
			binder.Timeout = "-1";
			Assert.Equal(TerminalErrors.WrongRangeNumeric, Fails(typeof(ConnectActivity), binder));
			binder = Session(emulation, "t");
			// The host never sends "never", and with Milliseconds the timeout of "5" is 5 ms.
			binder.Prompt = "never";
			binder.Measure = Measures.Milliseconds;
			Assert.Equal(TerminalErrors.ConnectFail, Fails(typeof(ConnectActivity), binder));
			// A failed connect does not keep its session.
			Assert.False(action.Sessions.Contains("t"));
		}

		[Fact]
		public void Activities_FailOnAnUnknownSession()
		{
			Assert.Equal(TerminalErrors.SessionNotFound, Fails(typeof(SendTextActivity), new SendTextBinder { SessionName = "none", Text = "x" }));
			Assert.Equal(TerminalErrors.SessionNotFound, Fails(typeof(GetTextActivity), new GetTextBinder { SessionName = "none", Variable = "v", Line = "1" }));
			// WaitFor and Control report ErrorNotFound for a missing session, not SessionNotFound.
			// Wait names session "s", which this test never connects.
			Assert.Equal(TerminalErrors.ErrorNotFound, Fails(typeof(WaitForActivity), Wait(WaitFors.Value_At_Cursor, "x", false)));
			Assert.Equal(TerminalErrors.ErrorNotFound, Fails(typeof(ControlActivity), new ControlBinder { SessionName = "none", ControlAction = ControlActions.Get_Cursor_Position }));
		}

		private ConnectBinder Session(Emulations emulation, string name = "s", string log = null)
		{
			// Reading TestHost.Port starts the host the first time. Every session waits up to 5
			// seconds for the "$" prompt.
			return new ConnectBinder { SessionName = name, ConnectionType = "TCP/IP", HostName = "127.0.0.1", Port = TestHost.Port.ToString(), Emulation = emulation, bchbWaitforprompt = true, Prompt = "$", Timeout = "5", Measure = Measures.Seconds, LogFile = log };
		}

		private static WaitForBinder Wait(WaitFors waitFor, string text, bool regex)
		{
			// The 300 ms limit keeps the waits that are meant to time out short.
			return new WaitForBinder { SessionName = "s", WaitFor = waitFor, Text = text, bchbTextisre = regex, Timeout = "300", TimeUnit = Measures.Milliseconds, Variable = "v" };
		}

		private void Send(string text)
		{
			// The host ends a line at CR, so "\r" is appended. BeforeAndAfter makes the send wait
			// for a prompt both before and after the text.
			Run(typeof(SendTextActivity), new SendTextBinder { SessionName = "s", Text = text + "\r", PromptWaitType = PromptWaitTypes.BeforeAndAfter, Timeout = "5", Measure = Measures.Seconds });
		}

		private string GetArea(int firstRow, int lastRow, int firstColumn, int lastColumn)
		{
			Run(typeof(GetTextActivity), new GetTextBinder { SessionName = "s", Variable = "v", GetTextType = GetTextTypes.AreaRange, BeginningRow = firstRow.ToString(), EndingRow = lastRow.ToString(), BeginningColumn = firstColumn.ToString(), EndingColumn = lastColumn.ToString() });
			return (string)action.Variables["v"];
		}

		private TerminalErrors Fails(Type activity, object binder)
		{
			// Fails only when the run throws an ActivityException, and it returns that exception's
			// code.
			return (TerminalErrors)Assert.Throws<ActivityException>(() => Run(activity, binder)).Code;
		}

		/// <summary>
		/// Runs the runtime that the plug-in's assembly names for the activity, as the host does.
		/// </summary>
		private void Run(Type activity, object binder)
		{
			// Single throws unless exactly one runtime type in the assembly executes this
			// activity. A new runtime is made for each call.
			Type type = typeof(TerminalPluginRuntime).Assembly.GetTypes().Single(t => t.GetCustomAttribute<ActivityRuntimeAttribute>()?.Executes == activity);
			var runtime = (ActivityRuntime)Activator.CreateInstance(type);
			runtime.Action = action;
			runtime.Execute(new ExecuteArgs { Binder = binder });
		}
	}
}
