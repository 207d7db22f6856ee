namespace AutoMate.Plugins.Terminal.Runtime.Activities.Terminal
{
	using System;
	using AutoMate.Plugins.Runtime;
	using AutoMate.Plugins.Runtime.Interfaces;
	using AutoMate.Plugins.Exceptions;
	using AutoMate.Plugins.Terminal.Binders.Terminal;
	using AutoMate.Plugins.Terminal.Core;
	using Rebex.TerminalEmulation;
	using AutoMate.Plugins.Terminal.UI;
	using System.IO;
	using Cybele.TNBridge;
	using System.Xml.Serialization;
	using AutoMate.Plugins.Terminal.Constructs;
	using AutoMate.Plugins.Terminal.Activities.Terminal;
	using AutoMate.Resources.Plugins.Terminal;



	/// <summary>
	/// Runtime class used to control the runtime behavior of an activity named Connect.  An activity is a specialized component designed to execute specific steps at runtime.  Ideally, an activity should do one thing really well, and if you find an activity in our library that you feel we could improve on, please let us know.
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
	[ActivityRuntime(Executes = typeof(AutoMate.Plugins.Terminal.Activities.Terminal.ConnectActivity))]
	public class ConnectRuntime : ActivityRuntime
	{
		private HandleException hdex = new HandleException(TerminalErrors.Unknown);

		/// <summary>
		/// Execute the activity at from within in the body of the process.
		/// </summary>
		/// <param name="args">Activity argument</param>
		/// <remarks>
		/// The actual execution engine model, and where the body lives, is described in our set of XSDs used by the documentation model.
		/// </remarks>
		protected override void ExecuteStep(ExecuteArgs args)
		{
			ConnectBinder binder = args.Binder as ConnectBinder;
			TerminalConstruct term = new TerminalConstruct();

			// The session name must be unique, and it is checked before any connection is opened,
			// so a rejected name leaves nothing to close.
			if (Action.Sessions.Contains(binder.SessionName))
			{
				throw new ActivityException(TerminalErrors.SessionNameAlreadyInUse, AutoMate.Resources.Plugins.Terminal.R.ErrorSessionNameUse);
			}

			// Null Check
			NullCheck(binder);

			//clone the instance from its binder  
			term.baudrate = binder.BaudRate;
			// Every binder setting is copied into a fresh construct, and the connection client
			// reads its settings from this construct rather than from the binder.
			term.bShowTerminal = binder.bchbShowTerminal;
			term.bWaitPrompt = binder.bchbWaitforprompt;
			term.hostname = binder.HostName;
			term.username = binder.UserName;
			term.password = binder.Password;
			term.port = binder.Port;
			term.resourcename = binder.ResourceName;
			term.sessionname = binder.SessionName;
			term.baudrate = binder.BaudRate;
			term.databit = binder.DataBit;
			term.emulation = binder.Emulation;
			term.flowCtrl = binder.FlowControl;
			term.parity = binder.Parity;
			term.stopbit = binder.StopBit;
			term.ConnectionType = binder.ConnectionType;
			term.Prompt = binder.Prompt;
			term.Timeout = binder.Timeout;
			term.Measure = binder.Measure;
			term.bchbPromptisre = binder.bchbPromptisre;
			term.logfile = binder.LogFile;
			term.IsOverwriteLog = binder.IsOverwriteLog;

			

			// Timeout check
			int int_Timeout;
			// Timeout is range-checked only when it parses as an integer. Zero passes, a negative
			// value is rejected, and non-numeric text passes through unchanged.
			bool IsInteger = int.TryParse(term.Timeout, out int_Timeout);
			if (IsInteger == true)
			{
				if(int_Timeout < 0)
				{
					throw new ActivityException(TerminalErrors.WrongRangeNumeric, AutoMate.Resources.Plugins.Terminal.R.ErrorInvalidRange);
				}
			}

			// connect to terminal emulator
			Log("Attempting connection to {0} via {1} on port {2} using emulation type {3}...", term.hostname, term.ConnectionType, term.port, term.emulation);
			// This relies on the enum order: every emulation up to and including XTerm goes to
			// Rebex, and every value after it goes to Cybele.
			if (term.emulation <= Emulations.XTerm)
			{
				term.emultype = EmulatorType.Rebex;

				TerminalRebexConnClient conObj = new TerminalRebexConnClient(term, this);
				Progress = 30;

				try
				{
					conObj.Connect(this);
					Log("{0} connected", term.hostname);

					// With a log file set, the screen is saved right after connecting. With
					// overwrite off and the file already present, this throws, and the catch below
					// disposes the terminal.
					if (!string.IsNullOrEmpty(conObj.RebexTerminal.tminfo.logfile))
					{
						CreateLog(term.emultype, conObj);
					}

					Progress = 60;

                    // Add runtime dialog to the builtin column actions and sessions dictionaries
                    Action.Sessions.Add(binder.SessionName, conObj.RebexTerminal);

					Progress = 90;
				}
				catch (Exception ex)
				{
					// The log is saved before disposing so the screen up to the failure is kept.
					// Errors from Dispose are swallowed so the original failure message reaches
					// the caller.
					if (conObj != null)
					{
						if (!string.IsNullOrEmpty(conObj.RebexTerminal.tminfo.logfile))
						{
							// save log file when fail to connect
							CreateLog(term.emultype, conObj);
						}
						// close session
						try
						{
							conObj.RebexTerminal.Dispose();
						}
						catch { }
					}
					// The session was never added to Sessions, so a retry with the same name is
					// not blocked by this failure.
					throw new ActivityException(TerminalErrors.ConnectFail, ex.Message);
				}
			}
			else
			{
				term.emultype = EmulatorType.Cybele;

				TerminalCybeleConnClient conObj = new TerminalCybeleConnClient(term, this);
				Progress = 30;

				try
				{
					conObj.Connect(this);

					// An abort is rethrown as is, and the catch for it lets it pass without being
					// wrapped as ConnectFail.
					if (IsTaskAborting)
						throw new AmAbortException();

					Progress = 60;

					Log("{0} is connected.", term.hostname);

					// Only the Cybele branch shows a window here, and only when ShowTerminal was
					// set on the binder.
					if (conObj.CybeleTerminal.TerminalInfo.bShowTerminal == true)
					{
						Log("Show terminal window");
						conObj.CybeleTerminal.Show();
					}

					Progress = 90;

					// The log is written before the session is registered, so if CreateLog throws,
					// the catch disposes the terminal and the name stays free.
					if (!string.IsNullOrEmpty(conObj.CybeleTerminal.TerminalInfo.logfile))
					{
						CreateLog(term.emultype, conObj);
					}

					// Add plugin third party sesson to the builtin column actions and sessions dictionaries
					Action.Sessions.Add(binder.SessionName, conObj.CybeleTerminal);
				}
				catch (AmAbortException)
				{
					throw;
				}
				catch (Exception ex)
				{
					if (conObj != null)
					{
						if (!string.IsNullOrEmpty(conObj.CybeleTerminal.TerminalInfo.logfile))
						{
							// save log file when fail to connect
							CreateLog(term.emultype, conObj);
						}
						// close session
						try
						{
							conObj.CybeleTerminal.Dispose();
						}
						catch { }
					}
					throw new ActivityException(TerminalErrors.ConnectFail, ex.Message);
				}
			}
		}

		/// <summary>
		/// Host and port are required only for TCP/IP and SSH, matched case-insensitively. Other
		/// connection types skip this check.
		/// </summary>
		private void NullCheck(ConnectBinder binder)
		{
			//Check if TCP/IP or SSH Hostname and port are empty
			if (String.Equals(binder.ConnectionType, "TCP/IP", StringComparison.InvariantCultureIgnoreCase) ||
					String.Equals(binder.ConnectionType, "SSH", StringComparison.InvariantCultureIgnoreCase))
			{
				if (string.IsNullOrEmpty(binder.HostName) || string.IsNullOrEmpty(binder.Port))
				{
					hdex.ErrCode = TerminalErrors.GeneralNullArugment;
					hdex.ThrowException();
				}
			}
		}

		/// <summary>
		/// Writes the terminal history to the log file. With overwrite off and the file already
		/// present, it throws FileAlreadyExists, and that throw sits outside the try, so it is not
		/// turned into a CreateLog error.
		/// </summary>
		public void CreateLog(EmulatorType EmulType, TerminalClient client)
		{
			if (EmulType == EmulatorType.Rebex)
			{
				if (!client.RebexTerminal.tminfo.IsOverwriteLog)
				{
					// check if the file name already exist
					if (File.Exists(client.RebexTerminal.tminfo.logfile))
					{
						throw new ActivityException(TerminalErrors.FileAlreadyExists, AutoMate.Resources.Plugins.Terminal.R.ErrorFileAlreadyExist);
					}
				}

				try
				{

					// Save Screen of Rebex
					client.RebexTerminal.TerminalRuntimeUI.Save(client.RebexTerminal.tminfo.logfile, TerminalCaptureFormat.Text, TerminalCaptureOptions.IncludeScrollback);
				}
				catch
				{
					throw new ActivityException(TerminalErrors.CreateLog, AutoMate.Resources.Plugins.Terminal.R.ErrorCreateLog);
				}
			}
			else
			{
				if (!client.CybeleTerminal.TerminalInfo.IsOverwriteLog)
				{
					// check if the file name already exist
					if (File.Exists(client.CybeleTerminal.TerminalInfo.logfile))
					{
						throw new ActivityException(TerminalErrors.FileAlreadyExists, AutoMate.Resources.Plugins.Terminal.R.ErrorFileAlreadyExist);
					}
				}

				try
				{
					// Passing false truncates any existing file. Each field of each history entry
					// is written on its own line, followed by CR LF.
					using (var file = new StreamWriter(client.CybeleTerminal.TerminalInfo.logfile, false))
					{
						for (int i = 0; i < client.CybeleTerminal.Iobj.HistoryCount; i++)
						{
							Fields TmpCol = client.CybeleTerminal.Iobj.History(i);
							for (int j = 0; j < TmpCol.Count; j++)
							{
								Field TmpField = TmpCol[j];
								file.Write(string.Format("{0}", TmpField.Data + "\r\n"));
							}
						}
					}
				}
				catch
				{
					throw new ActivityException(TerminalErrors.CreateLog, AutoMate.Resources.Plugins.Terminal.R.ErrorCreateLog);
				}
			}
		}
	}
}
