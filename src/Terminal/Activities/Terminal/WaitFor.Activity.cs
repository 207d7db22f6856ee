namespace AutoMate.Plugins.Terminal.Activities.Terminal
{
	/// <summary>
	/// Activity that waits for text, the cursor or a time gap in a terminal session; executed by WaitForRuntime.
	/// </summary>
	public class WaitForActivity
	{
	}
}
