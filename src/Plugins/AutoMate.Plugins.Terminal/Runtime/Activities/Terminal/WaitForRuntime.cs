/*
 * Runs a terminal wait activity by copying the wait kind, text, case and regex flags, scope,
 * cursor position, timeout and time unit from the binder into a TerminalConstruct. The construct
 * and the named session go to a Rebex or Cybele wait client, chosen by the session's exact runtime
 * type. After the client's Wait call returns, the construct's text is written to the binder's
 * output variable when one is named. A log is written when the session has a log file path.
 * Progress moves through 30, 60 and 90, and on failure the log is still written, when configured,
 * before the exception is rethrown.
 */
using System;
using AutoMate.Plugins.Runtime;
using AutoMate.Plugins.Terminal.Activities.Terminal;
using AutoMate.Plugins.Terminal.Constructs;
using System.Threading;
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
    /// The attribute declares that this runtime executes WaitForActivity.
    /// </summary>
    [ActivityRuntime(Executes = typeof(WaitForActivity))]
    public class WaitForRuntime : ActivityRuntime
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
            WaitForBinder binder = args.Binder as WaitForBinder;
            // Every wait setting is gathered into this construct, which both wait clients receive
            // in their constructors.
            TerminalConstruct tc = new TerminalConstruct();
            // Validation runs before the construct is filled, so missing text or cursor values
            // fail before Convert.ToInt32 runs or any session is looked up.
            NullCheck(binder);
            {
                tc.WaitFor = binder.WaitFor;
                tc.text = binder.Text;
                // The two checkbox flags carry over directly: bchbCaseSensitive sets case
                // sensitivity, and bchbTextisre sets bWait_RegEx.
                tc.bCaseSensitive = binder.bchbCaseSensitive;
                tc.bWait_RegEx = binder.bchbTextisre;
                tc.WaitScope = binder.Scope;
                // A blank or whitespace row or column becomes 0; otherwise Convert.ToInt32 parses
                // the text, so " 5 " gives 5 and "x" throws FormatException.
                tc.cursorRow = string.IsNullOrWhiteSpace(binder.CursorRow) ? 0 : Convert.ToInt32(binder.CursorRow);
                tc.cursorCol = string.IsNullOrWhiteSpace(binder.CursorColumn) ? 0 : Convert.ToInt32(binder.CursorColumn);
                // The timeout and its unit are passed through unchanged for the client to read.
                tc.Timeout = binder.Timeout;
                tc.Measure = binder.TimeUnit;

                #region WaitFor
                if (this.Action.Sessions[binder.SessionName] != null)
                {
                    // An exact type comparison is used, so only a RebexTerminalDialog itself takes
                    // this branch; any other session type is cast to CybeleTerminalDialog in the
                    // else branch.
                    if (Action.Sessions[binder.SessionName].GetType() == typeof(RebexTerminalDialog))
                    {
                        // The client is created before the try block so the catch block can still
                        // log and dispose it.
                        var tWaitfor = new TerminalRebexWaitClient(tc, (RebexTerminalDialog)this.Action.Sessions[binder.SessionName]);
                        if (tWaitfor == null)
                        {
                            throw new ActivityException(TerminalErrors.ErrorNotFound, R.ErrorSessionNotFound);
                        }
                        try
                        {
                            // Progress is set to 30 before the wait and 60 after it, then 90 once
                            // the variable and log are handled.
                            this.Progress = 30;
                            tWaitfor.Wait(this);
                            this.Progress = 60;
                            // The construct's text is written back rather than binder.Text, so the
                            // variable gets whatever text the construct holds after the wait.
                            if (!string.IsNullOrEmpty(binder.Variable))
                            {
                                this.UpdateVariable(binder.Variable, tc.text);
                            }
                            // On success, the log is written before progress reaches 90, and only
                            // when the terminal info names a log file.
                            if (tWaitfor != null && !string.IsNullOrEmpty(tWaitfor.RebexTerminal.tminfo.logfile))
                            {
                                tWaitfor.CreateLog(EmulatorType.Rebex);
                            }
                            this.Progress = 90;
                        }
                        catch
                        {
                            // On any failure, the log is written when configured and the client is
                            // disposed. The bare throw then rethrows the original exception with
                            // its stack trace intact.
                            if (tWaitfor != null)
                            {
                                if (!string.IsNullOrEmpty(tWaitfor.RebexTerminal.tminfo.logfile))
                                {
                                    tWaitfor.CreateLog(EmulatorType.Rebex);
                                }
                                tWaitfor.Dispose();
                            }

                            throw;
                        }

                    }
                    else
                    {
                        // The Cybele branch reaches the session through a cast to
                        // CybeleTerminalDialog and otherwise follows the Rebex sequence.
                        if ((CybeleTerminalDialog)this.Action.Sessions[binder.SessionName] == null)
                        {
                            throw new ActivityException(TerminalErrors.ErrorNotFound, R.ErrorSessionNotFound);
                        }
                        var tWaitfor = new TerminalCybeleWaitClient(tc, (CybeleTerminalDialog)this.Action.Sessions[binder.SessionName]);
                        try
                        {
                            this.Progress = 30;
                            tWaitfor.Wait(this);
                            this.Progress = 60;
                            // This branch refreshes the emulator display after the wait, before
                            // the variable is written and the log created.
                            tWaitfor.CybeleTerminal.Emulator.Display.Refresh();
                            if (!string.IsNullOrEmpty(binder.Variable))
                            {
                                this.UpdateVariable(binder.Variable, tc.text);
                            }
                            if (tWaitfor != null && !string.IsNullOrEmpty(tWaitfor.CybeleTerminal.TerminalInfo.logfile))
                            {
                                tWaitfor.CreateLog(EmulatorType.Cybele);
                            }
                            this.Progress = 90;
                        }
                        catch
                        {
                            // On failure, this branch writes the log when one is configured and
                            // then rethrows the original exception.
                            if (tWaitfor != null)
                            {
                                if (!string.IsNullOrEmpty(tWaitfor.CybeleTerminal.TerminalInfo.logfile))
                                {
                                    tWaitfor.CreateLog(EmulatorType.Cybele);
                                }
                            }
                            throw;
                        }
                    }
                }
                else
                {
                    // Reached when the session lookup returns null, and reports ErrorNotFound.
                    throw new ActivityException(TerminalErrors.ErrorNotFound, R.ErrorSessionNotFound);
                }
                #endregion
            }
        }


        #region NullCheck
        /// <summary>
        /// Value-at-cursor waits, with or without wrap, need text. Cursor-position and
        /// fixed-time-gap waits need a row and a column. Any other wait kind skips both checks.
        /// </summary>
        private void NullCheck(WaitForBinder binder)
        {
            if (binder.WaitFor == WaitFors.Value_At_Cursor || binder.WaitFor == WaitFors.Value_At_Cursor_NoWrap)
            {
                if (string.IsNullOrEmpty(binder.Text))
                {
                    hdex.ErrCode = TerminalErrors.ErrorEmptyParameter;
                    hdex.ThrowException();
                }
            }
            if (binder.WaitFor == WaitFors.Cursor_Position || binder.WaitFor == WaitFors.Fixed_Time_Gap)
            {
                // Whitespace-only values are rejected for these two kinds, so the blank-to-0
                // default in ExecuteStep only takes effect for other wait kinds.
                if (string.IsNullOrEmpty(binder.CursorRow) || string.IsNullOrWhiteSpace(binder.CursorRow) ||
                    string.IsNullOrEmpty(binder.CursorColumn) || string.IsNullOrWhiteSpace(binder.CursorColumn))
                {
                    hdex.ErrCode = TerminalErrors.ErrorEmptyParameter;
                    hdex.ThrowException();
                }
            }
        }
        #endregion
    }
}
