namespace AutoMate.Plugins.Terminal.Activities.Terminal
{
	/// <summary>
	/// Activity that opens a named terminal session; executed by ConnectRuntime.
	/// </summary>
	public class ConnectActivity
	{
	}
}
