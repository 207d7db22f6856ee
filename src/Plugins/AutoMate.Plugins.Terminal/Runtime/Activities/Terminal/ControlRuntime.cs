/*
 * Runs a terminal control activity by copying the bound action into a TerminalConstruct, looking
 * up the named session on the parent action, and passing both to a Rebex or Cybele control client
 * chosen by the session's exact runtime type. The client's Control call performs the action. For
 * the cursor-position action, the client's cursor row and column are then written into the
 * variables the binder names. Progress moves through 30, 60 and 90. A log is written after success
 * and also before a failure is rethrown, whenever the session's log file path is set.
 */
using System;
using AutoMate.Plugins.Runtime;
using AutoMate.Plugins.Terminal.Activities.Terminal;
using AutoMate.Plugins.Terminal.Constructs;
using AutoMate.Plugins.Terminal.Core;
using AutoMate.Plugins.Terminal.Controls;
using System.Windows.Controls;
using System.Windows;
using AutoMate.Plugins.Terminal.Binders.Terminal;
using AutoMate.Plugins.Terminal.UI;
using AutoMate.Resources.Plugins.Terminal;
using AutoMate.Plugins;
using AutoMate.Plugins.Dialogs;
 

namespace AutoMate.Plugins.Terminal.Runtime.Activities.Terminal
{
    /// <summary>
    /// The attribute declares that this runtime executes ControlActivity.
    /// </summary>
    [ActivityRuntime(Executes = typeof(ControlActivity))]
    public class ControlRuntime : ActivityRuntime
    {
        /// <summary>
        /// Error helper that starts at the Success code; NullCheck switches it to
        /// ErrorEmptyParameter before calling ThrowException.
        /// </summary>
        private HandleException hdex = new HandleException(TerminalErrors.Success);

        /// <summary>
        /// Override ExecuteStep
        /// </summary>
        protected override void ExecuteStep(ExecuteArgs args)
        {
            //Get the binders.
            ControlBinder binder = (ControlBinder)args.Binder;
            // The construct holds the settings handed to the control client's constructor, so it
            // must be filled before either client is created.
            TerminalConstruct tc = new TerminalConstruct();
            // Validation runs before any session lookup, so an empty row or column for the wait
            // action fails before a client exists.
            NullCheck(binder);
            {
                // The action is copied onto the construct, which is the only settings object the
                // client receives.
                tc.ControlAction = binder.ControlAction;
                #region ControlAction

                // Only the wait action reads numbers from the row and column fields; every other
                // action leaves both construct fields at their defaults.
                if (binder.ControlAction == ControlActions.Wait_For_X_Ms)
                {
                    // TryParse writes 0 into the field when the text is not an integer, so "12"
                    // gives 12 but "abc" gives 0 with no error.
                    int.TryParse(binder.CursorRow, out tc.cursorRow);
                    int.TryParse(binder.CursorCol, out tc.cursorCol);
                }
                #endregion
                // The session is looked up by name on the parent action; a null result falls
                // through to the ErrorNotFound throw at the end.
                if (this.Action.Sessions[binder.SessionName] != null)
                {
                    #region Control
                    // An exact type comparison is used, so only a RebexTerminalDialog itself takes
                    // this branch; any other session type is cast to CybeleTerminalDialog in the
                    // else branch.
                    if (this.Action.Sessions[binder.SessionName].GetType() == typeof(RebexTerminalDialog))
                    {
                        if ((RebexTerminalDialog)this.Action.Sessions[binder.SessionName] == null)
                        {
                            throw new ActivityException(TerminalErrors.ErrorNotFound, R.ErrorSessionNotFound);
                        }
                        // The client is created before the try block so the catch block can still
                        // reach it to log and dispose.
                        TerminalRebexControlClient tControl = new TerminalRebexControlClient(tc, (RebexTerminalDialog)this.Action.Sessions[binder.SessionName]);
                        try
                        {
                            // Progress is set to 30 before the control call, 60 after it, and 90
                            // once any cursor values are stored.
                            this.Progress = 30;
                            tControl.Control(this);
                            this.Progress = 60;
                            if (binder.ControlAction == ControlActions.Get_Cursor_Position)
                            {
                                // Both cursor values are turned into strings and checked. If
                                // either is empty, the activity fails with ErrorGetCursor and no
                                // variable is written.
                                if (!(string.IsNullOrEmpty(tControl.RebexTerminal.cs.cursorrow.ToString()) || string.IsNullOrEmpty(tControl.RebexTerminal.cs.cursorcol.ToString())))
                                {
                                    // For this action, CursorRow and CursorCol are used as
                                    // variable names rather than numbers, and they receive the
                                    // client's cursor row and column.
                                    this.UpdateVariable(binder.CursorRow, tControl.RebexTerminal.cs.cursorrow);
                                    this.UpdateVariable(binder.CursorCol, tControl.RebexTerminal.cs.cursorcol);
                                }
                                else
                                {
                                    throw new ActivityException(TerminalErrors.ErrorGetCursor, R.ErrorGetCursor);
                                }
                            }
                            this.Progress = 90;
                            // A log is created only when the session's terminal info names a log
                            // file.
                            if (!string.IsNullOrEmpty(tControl.RebexTerminal.tminfo.logfile))
                            {
                                tControl.CreateLog(EmulatorType.Rebex);
                            }
                        }
                        catch
                        {
                            // On any failure, the log is still written when configured and the
                            // client is disposed. The bare throw then rethrows the original
                            // exception with its stack trace intact.
                            if (tControl != null)
                            {
                                if (!string.IsNullOrEmpty(tControl.RebexTerminal.tminfo.logfile))
                                {
                                    tControl.CreateLog(EmulatorType.Rebex);
                                }
                                tControl.Dispose();
                            }

                            throw;
                        }

                    }
                    else
                    {
                        // The Cybele branch follows the same steps as the Rebex one, but reaches
                        // the session through a cast to CybeleTerminalDialog.
                        if ((CybeleTerminalDialog)this.Action.Sessions[binder.SessionName] == null)
                        {
                            throw new ActivityException(TerminalErrors.ErrorNotFound, R.ErrorSessionNotFound);
                        }
                        // Created before the try block so the catch block can reach it for
                        // logging.
                        TerminalCybeleControlClient tControl = new TerminalCybeleControlClient(tc, (CybeleTerminalDialog)this.Action.Sessions[binder.SessionName]);
                        try
                        {
                            this.Progress = 30;
                            tControl.Control(this);
                            this.Progress = 60;
                            if (binder.ControlAction == ControlActions.Get_Cursor_Position)
                            {
                                // The Cybele cursor values are stored through ToString, while the
                                // Rebex branch passes its values unchanged to UpdateVariable.
                                if (!(string.IsNullOrEmpty(tControl.CybeleTerminal.CurRow.ToString()) || string.IsNullOrEmpty(tControl.CybeleTerminal.CurCol.ToString())))
                                {
                                    this.UpdateVariable(binder.CursorRow, tControl.CybeleTerminal.CurRow.ToString());
                                    this.UpdateVariable(binder.CursorCol, tControl.CybeleTerminal.CurCol.ToString());
                                }
                                else
                                {
                                    throw new ActivityException(TerminalErrors.ErrorGetCursor, R.ErrorGetCursor);
                                }
                            }
                            this.Progress = 90;
                            if (!string.IsNullOrEmpty(tControl.CybeleTerminal.TerminalInfo.logfile))
                            {
                                tControl.CreateLog(EmulatorType.Cybele);
                            }
                        }
                        catch
                        {
                            // On failure, this branch writes the log when one is configured and
                            // then rethrows the original exception.
                            if (tControl != null)
                            {
                                if (!string.IsNullOrEmpty(tControl.CybeleTerminal.TerminalInfo.logfile))
                                {
                                    tControl.CreateLog(EmulatorType.Cybele);
                                }
                            }
                            throw;
                        }
                    }
                    #endregion
                }
                else
                {
                    // Reached when the session lookup returns null, and reports ErrorNotFound.
                    throw new ActivityException(TerminalErrors.ErrorNotFound, R.ErrorSessionNotFound);
                }
            }
        }

        #region NullCheck
        /// <summary>
        /// Only the wait action is validated, and it needs non-empty row and column text; every
        /// other action passes with no checks.
        /// </summary>
        private void NullCheck(ControlBinder binder)
        {
            if (binder.ControlAction == ControlActions.Wait_For_X_Ms)
            {
                if (string.IsNullOrEmpty(binder.CursorCol) || string.IsNullOrEmpty(binder.CursorRow))
                {
                    hdex.ErrCode = TerminalErrors.ErrorEmptyParameter;
                    hdex.ThrowException();
                }

            }
        }
        #endregion
    }
}
