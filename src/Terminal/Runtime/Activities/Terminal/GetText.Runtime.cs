namespace AutoMate.Plugins.Terminal.Runtime.Activities.Terminal
{
	using AutoMate.Plugins.Runtime;
	using AutoMate.Plugins.Runtime.Interfaces;
	using AutoMate.Plugins.Exceptions;
	using Rebex.TerminalEmulation;
	using AutoMate.Plugins.Terminal.Binders.Terminal;
	using AutoMate.Plugins.Terminal.Core;
	using AutoMate.Plugins.Terminal.Constructs;
	using AutoMate.Plugins.Terminal.UI;

	/// <summary>
	/// Runtime class used to control the runtime behavior of an activity named GetText.  An activity is a specialized component designed to execute specific steps at runtime.  Ideally, an activity should do one thing really well, and if you find an activity in our library that you feel we could improve on, please let us know.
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
	[ActivityRuntime(Executes = typeof(AutoMate.Plugins.Terminal.Activities.Terminal.GetTextActivity))]
	public class GetTextRuntime : ActivityRuntime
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
			GetTextBinder binder = (args.Binder as GetTextBinder);
			TerminalConstruct term = new TerminalConstruct();
			// Null Check
			NullCheck(binder);

			int intLine;
			int intBrow;
			int intErow;
			int intBcol;
			int intEcol;

			// A failed parse leaves the value at 0. Only the fields needed by the chosen
			// GetTextType are checked for emptiness, so unused or non-numeric ones become 0.
			int.TryParse(binder.Line, out intLine);
			int.TryParse(binder.BeginningRow, out intBrow);
			int.TryParse(binder.EndingRow, out intErow);
			int.TryParse(binder.BeginningColumn, out intBcol);
			int.TryParse(binder.EndingColumn, out intEcol);

			term.GetTextType = binder.GetTextType;
			term.sline = intLine;
			term.brow = intBrow;
			term.erow = intErow;
			term.bcol = intBcol;
			term.ecol = intEcol;

			// Unlike the other activities, this one checks with Contains before reading the
			// indexer.
			if (Action.Sessions.Contains(binder.SessionName))
			{
				// Sessions are matched by exact type, and any other session object goes to the
				// Cybele branch.
				if (Action.Sessions[binder.SessionName].GetType() == typeof(RebexTerminalDialog))
				{
					// Rebex

					TerminalRebexGetClient getCli = new TerminalRebexGetClient(term, (RebexTerminalDialog)Action.Sessions[binder.SessionName]);
					if (getCli == null)
					{
						throw new ActivityException(TerminalErrors.SessionNotFound, AutoMate.Resources.Plugins.Terminal.R.ErrorSessionNotFound);
					}
					try
					{
						// Get text
						Progress = 30;
						getCli.GetText(this);

						Progress = 60;

						// Variable for Get text
						if (!string.IsNullOrEmpty(binder.Variable))
						{
							UpdateVariable(binder.Variable, getCli.RebexTerminal.tminfo.text);
						}

						if (getCli != null)
						{
							// After each successful read, the log file is rewritten if one is
							// configured, subject to the overwrite setting.
							if (!string.IsNullOrEmpty(getCli.RebexTerminal.tminfo.logfile))
							{
								getCli.CreateLog(EmulatorType.Rebex);
							}
						}

						Progress = 90;
					}
					catch
					{
						// On a Rebex failure, the log is saved, the client is disposed, and the
						// exception is rethrown unchanged.
						if (getCli != null)
						{
							if (!string.IsNullOrEmpty(getCli.RebexTerminal.tminfo.logfile))
							{
								getCli.CreateLog(EmulatorType.Rebex);
							}

							// close session
							getCli.Dispose();
						}
						throw;
					}

				}
				else
				{
					// Cybele
					CybeleTerminalDialog ctd = Action.Sessions[binder.SessionName] as CybeleTerminalDialog;
					TerminalCybeleGetClient getCli = new TerminalCybeleGetClient(term, ctd);

					// The Cybele branch uses finally, so the log is written on both success and
					// failure. The client is not disposed, so the session stays open.
					try
					{

						// Get text
						Progress = 30;

						getCli.GetText(this);

						Progress = 60;

						// Variable for Get text
						if (!string.IsNullOrEmpty(binder.Variable))
						{
							UpdateVariable(binder.Variable, getCli.CybeleTerminal.TerminalInfo.text);
						}
					}
					finally
					{
						if (getCli != null)
						{
							if (!string.IsNullOrEmpty(getCli.CybeleTerminal.TerminalInfo.logfile))
							{
								getCli.CreateLog(EmulatorType.Cybele);
							}
						}
					}

					// Reached only on success, because any exception from the try leaves after the
					// finally runs.
					Progress = 90;
				}
			}
			else
			{
				throw new ActivityException(TerminalErrors.SessionNotFound, AutoMate.Resources.Plugins.Terminal.R.ErrorSessionNotFound);
			}
		}

		/// <summary>
		/// A target variable is always required. SpecificLine also needs Line, where empty is
		/// rejected but whitespace is not. AreaRange needs all four bounds, and whitespace counts
		/// as missing.
		/// </summary>
		private void NullCheck(GetTextBinder binder)
		{
			if (string.IsNullOrEmpty(binder.Variable))
			{
				hdex.ErrCode = TerminalErrors.GeneralNullArugment;
				hdex.ThrowException();
			}

			if (binder.GetTextType == GetTextTypes.SpecificLine)
			{
				if (string.IsNullOrEmpty(binder.Line))
				{
					hdex.ErrCode = TerminalErrors.GeneralNullArugment;
					hdex.ThrowException();
				}
			}
			if (binder.GetTextType == GetTextTypes.AreaRange)
			{
				if ((string.IsNullOrWhiteSpace(binder.BeginningColumn))==true || 
					(string.IsNullOrWhiteSpace(binder.BeginningRow) == true) ||
					(string.IsNullOrWhiteSpace(binder.EndingColumn) == true) ||
					(string.IsNullOrWhiteSpace(binder.EndingRow) == true))
				{
					hdex.ErrCode = TerminalErrors.GeneralNullArugment;
					hdex.ThrowException();
				}
			}
		}
	}
}
