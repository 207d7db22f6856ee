namespace AutoMate.Plugins.Terminal.Activities.Terminal
{
	/// <summary>
	/// Activity that waits or reads the cursor position of a terminal session; executed by ControlRuntime.
	/// </summary>
	public class ControlActivity
	{
	}
}
