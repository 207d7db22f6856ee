namespace AutoMate.Plugins.Terminal.Activities.Terminal
{
	/// <summary>
	/// Activity that sends text to a terminal session; executed by SendTextRuntime.
	/// </summary>
	public class SendTextActivity
	{
	}
}
