/*
 * Choose what the Control and Wait activities do in TerminalClient.
 */
namespace AutoMate.Plugins.Terminal.Controls
{
	public enum ControlActions
	{
		Wait_For_X_Ms,
		Get_Cursor_Position
	}

	public enum WaitFors
	{
		Value_At_Cursor,
		Value_At_Cursor_NoWrap,
		Cursor_Position,
		Fixed_Time_Gap
	}
}
