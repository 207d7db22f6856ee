namespace AutoMate.Plugins.Terminal.Binders.Terminal
{
	using AutoMate.Plugins.Terminal.Controls;

	/// <summary>
	/// Properties of the Control activity: milliseconds to wait, or the variables that get the cursor's row and column.
	/// </summary>
	public class ControlBinder
	{
		public string SessionName { get; set; }

		public ControlActions ControlAction { get; set; }

		public string CursorRow { get; set; }

		public string CursorCol { get; set; }
	}
}
