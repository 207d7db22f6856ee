namespace AutoMate.Plugins.Terminal.Activities.Terminal
{
	/// <summary>
	/// Activity that reads text from a terminal session's screen into a variable; executed by GetTextRuntime.
	/// </summary>
	public class GetTextActivity
	{
	}
}
