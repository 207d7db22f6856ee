namespace AutoMate.Plugins.Terminal.Runtime.Activities.Terminal
{
	using System.Runtime;
	using AutoMate.Plugins.Exceptions;
	using AutoMate.Plugins.Runtime;
	using AutoMate.Plugins.Runtime.Interfaces;
	using AutoMate.Plugins.Terminal.Binders.Terminal;
	using AutoMate.Plugins.Terminal.Core;
	using Rebex.TerminalEmulation;
	using AutoMate.Plugins.Terminal.Constructs;
	using AutoMate.Plugins.Terminal.UI;

	/// <summary>
	/// Runtime class used to control the runtime behavior of an activity named SendText.  An activity is a specialized component designed to execute specific steps at runtime.  Ideally, an activity should do one thing really well, and if you find an activity in our library that you feel we could improve on, please let us know.
	/// 
	/// Activities can be used within Processes or AutoMate Plans based on the Plugin requirements.  (See TerminalPlan.Development.cs / TerminalProcess.Development.cs for additional information).
	/// 
	/// All activities use an Execution Message loop - similar in nature to what is used in some of the older window's based systems.  What this means to you as a developer is that there is a somewhat defined order of events.  You should interact with your activities in the following order:
	/// 
	/// 	1.  PreExecute - raised the first time the activity runs in the Plan or Process it exists within.  This is useful if you need to initialize a static resource or otherwise check for an item.  This event may go away in the future so we don't recommend relying on it.
	///     2.  Execute - This message is sent if the user has not paused the execution of the Plan or Process in the AutoMate Client.
	///     	a.  ExecuteStep - This message is sent if execution is not paused and the activity is enabled.  This is where all execution of your plugin's runtime objects should take place.  This is the only message sent if your activity does not resume after being paused.
	///         b.  ExecuteResume - Raised when going from a paused state to an enabled state... your activity has a chance to resynchronize any binders that may not be available during initial execution.
	/// 
	/// You generally want to stick with ExecuteStep for anything sizeable you want to do; the overheads introduced in PreExecute, Execute, and ExecuteResume, are absolutely tiny and only a matter of microseconds.  Because of this, arguing one is preferred over the other is a matter of opinion. 
	/// 
	/// Within each activity are properties and methods - these are what are generally useful to you as a developer.  Some are general and the best ways to access them is seen in TerminalPluginRuntime (discussed later), multiple instances of the AmRuntime (beginning with Process) are available at run-time through Runtime Services.
	///  
	/// For logging runtime messages that appear in AutoMate Client's output window, check out the Log family of methods for generic output, or LogError for errors.  For general purpose errors that AutoMate can trap automatically, use the HandleError method.
	/// </summary>
	[ActivityRuntime(Executes = typeof(AutoMate.Plugins.Terminal.Activities.Terminal.SendTextActivity))]
	public class SendTextRuntime : ActivityRuntime
	{
		/// <summary>
		/// built-in exception
		/// </summary>
		private HandleException hdex = new HandleException(TerminalErrors.Unknown);

		/// <summary>
		/// Execute the activity at from within in the body of the process.
		/// </summary>
		/// <param name="args">Activity Argument</param>
		/// <remarks>
		/// The actual execution engine model, and where the body lives, is described in our set of XSDs used by the documentation model.
		/// </remarks>
		protected override void ExecuteStep(ExecuteArgs args)
		{
			SendTextBinder binder = (args.Binder as SendTextBinder);
			TerminalConstruct term = new TerminalConstruct();

			// Null Check
			NullCheck(binder);

			// NullCheck validates Text, while the value placed in the construct is
			// RTempProtectedText.
			term.text = binder.RTempProtectedText;
			term.promptWaitType = binder.PromptWaitType;
			term.Scope = binder.Scope;

			// Timeout and Measure are copied only when waiting for a prompt. With None, they keep
			// the construct's defaults.
			if(binder.PromptWaitType != PromptWaitTypes.None)
			{
				term.Timeout = binder.Timeout;
				term.Measure = binder.Measure;
			}

			// An unknown name reads as null from the indexer and is reported as SessionNotFound.
			if (Action.Sessions[binder.SessionName] == null)
			{
				throw new ActivityException(TerminalErrors.SessionNotFound, AutoMate.Resources.Plugins.Terminal.R.ErrorSessionNotFound);
			}
			else
			{
				// The type must match exactly, and any other session object is handled as Cybele.
				if (Action.Sessions[binder.SessionName].GetType() == typeof(RebexTerminalDialog))
				{
					// Rebex
					TerminalRebexSendClient sendCli = new TerminalRebexSendClient(term, (RebexTerminalDialog)Action.Sessions[binder.SessionName]);
					if (sendCli == null)
					{
						throw new ActivityException(TerminalErrors.SessionNotFound, AutoMate.Resources.Plugins.Terminal.R.ErrorSessionNotFound);
					}

					try
					{
						sendCli.SendText(this);

						if (sendCli != null)
						{
							// After each send, the log file is rewritten if one is configured,
							// subject to the overwrite setting.
							if (!string.IsNullOrEmpty(sendCli.RebexTerminal.tminfo.logfile))
							{
								sendCli.CreateLog(EmulatorType.Rebex);
							}
						}
					}
					catch
					{
						// On a Rebex failure, the log is saved, the client is disposed, and the
						// exception is rethrown unchanged.
						if (sendCli != null)
						{
							if (!string.IsNullOrEmpty(sendCli.RebexTerminal.tminfo.logfile))
							{
								sendCli.CreateLog(EmulatorType.Rebex);
							}

							// close session
							sendCli.Dispose();
						}
						throw;
					}
				}
				else
				{
					// Cybele
					if ((CybeleTerminalDialog)Action.Sessions[binder.SessionName] == null)
					{
						throw new ActivityException(TerminalErrors.SessionNotFound, AutoMate.Resources.Plugins.Terminal.R.ErrorSessionNotFound);
					}

					TerminalCybeleSendClient sendCli = new TerminalCybeleSendClient(term, (CybeleTerminalDialog)Action.Sessions[binder.SessionName]);

					try
					{
						sendCli.SendText(this);

						if (sendCli != null)
						{
							if (!string.IsNullOrEmpty(sendCli.CybeleTerminal.TerminalInfo.logfile))
							{
								sendCli.CreateLog(EmulatorType.Cybele);
							}
						}
					}
					catch
					{
						// On a Cybele failure, only the log is saved. The client is not disposed,
						// and the session stays registered.
						if (sendCli != null)
						{
							if (!string.IsNullOrEmpty(sendCli.CybeleTerminal.TerminalInfo.logfile))
							{
								sendCli.CreateLog(EmulatorType.Cybele);
							}
						}
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Rejects a null or empty Text before any session is looked up.
		/// </summary>
		private void NullCheck(SendTextBinder binder)
		{
			if (string.IsNullOrEmpty(binder.Text))
			{
				hdex.ErrCode = TerminalErrors.GeneralNullArugment;
				hdex.ThrowException();
			}
		}
	}
}
