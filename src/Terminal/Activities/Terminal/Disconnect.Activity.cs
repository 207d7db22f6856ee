namespace AutoMate.Plugins.Terminal.Activities.Terminal
{
	/// <summary>
	/// Activity that closes a terminal session; executed by DisconnectRuntime.
	/// </summary>
	public class DisconnectActivity
	{
	}
}
