/*
 * Builds a table of the plug-in's activity runtimes, keyed by the activity each one executes. It
 * then runs Connect, SendText, WaitFor, GetText, Control and Disconnect in that order on one
 * session name, giving each a fresh runtime but the same AmAction. A failing step is printed and
 * clears ok, but the later steps still run. Exit code is 2 for bad usage, 1 if any step failed,
 * else 0.
 */
namespace TerminalHost
{
	using System;
	using System.Linq;
	using System.Reflection;
	using AutoMate.Plugins.Runtime;
	using AutoMate.Plugins.Terminal.Activities.Terminal;
	using AutoMate.Plugins.Terminal.Binders.Terminal;
	using AutoMate.Plugins.Terminal.Constructs;
	using AutoMate.Plugins.Terminal.Controls;
	using AutoMate.Plugins.Terminal.Runtime;

	/// <summary>
	/// Does the host's part: loads the plug-in and runs its six activities on one session.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			// Five arguments are required; USER and PASSWORD are optional and become null when
			// absent.
			if (args.Length < 5)
			{
				Console.Error.WriteLine("usage: TerminalHost HOST PORT EMULATION CONNECTIONTYPE TEXT [USER PASSWORD]");
				return 2;
			}
			var plugin = new TerminalPluginRuntime();
			// ToDictionary throws if two runtimes declare the same activity.
			var runtimes = plugin.GetType().Assembly.GetTypes()
				.Where(t => t.GetCustomAttribute<ActivityRuntimeAttribute>() != null)
				.ToDictionary(t => t.GetCustomAttribute<ActivityRuntimeAttribute>().Executes);
			var action = new AmAction();
			bool ok = true;
			Action<Type, object> run = (activity, binder) =>
			{
				Console.WriteLine("-- {0}", activity.Name);
				// Only Execute is inside the try, so a failure while creating the runtime is not
				// caught here.
				var runtime = (ActivityRuntime)Activator.CreateInstance(runtimes[activity]);
				runtime.Action = action;
				try
				{
					runtime.Execute(new ExecuteArgs { Binder = binder });
				}
				catch (ActivityException ex)
				{
					Console.WriteLine("ActivityException {0}: {1}", ex.Code, ex.Message);
					ok = false;
				}
				catch (Exception ex)
				{
					Console.WriteLine("{0}: {1}", ex.GetType().Name, ex.Message);
					ok = false;
				}
			};

			const string session = "example";
			// Enum.Parse ignores case ("vt100" gives VT100) and runs before run is called, so an
			// unknown emulation escapes Main. The prompt is a regular expression: $, # or > and
			// optional spaces at a line's end. "10" with Seconds gives 10000 ms.
			run(typeof(ConnectActivity), new ConnectBinder
			{
				SessionName = session,
				HostName = args[0],
				Port = args[1],
				Emulation = (Emulations)Enum.Parse(typeof(Emulations), args[2], true),
				ConnectionType = args[3],
				UserName = args.ElementAtOrDefault(5),
				Password = args.ElementAtOrDefault(6),
				bchbWaitforprompt = true,
				Prompt = @"[$#>]\s*$",
				bchbPromptisre = true,
				Timeout = "10",
				Measure = Measures.Seconds
			});
			// The carriage return submits the text; After waits for a prompt only past the point
			// where the text was sent.
			run(typeof(SendTextActivity), new SendTextBinder { SessionName = session, Text = args[4] + "\r", PromptWaitType = PromptWaitTypes.After, Timeout = "10", Measure = Measures.Seconds });
			run(typeof(WaitForActivity), new WaitForBinder { SessionName = session, WaitFor = WaitFors.Value_At_Cursor, Text = args[4], Timeout = "10", TimeUnit = Measures.Seconds, Variable = "found" });
			run(typeof(GetTextActivity), new GetTextBinder { SessionName = session, Variable = "screen", GetTextType = GetTextTypes.AreaRange, BeginningRow = "1", EndingRow = "24", BeginningColumn = "1", EndingColumn = "80" });
			run(typeof(ControlActivity), new ControlBinder { SessionName = session, ControlAction = ControlActions.Get_Cursor_Position, CursorRow = "row", CursorCol = "col" });
			run(typeof(DisconnectActivity), new DisconnectBinder { SessionName = session });

			foreach (var variable in action.Variables)
				Console.WriteLine("{0} = {1}", variable.Key, variable.Value);
			return ok ? 0 : 1;
		}
	}
}
