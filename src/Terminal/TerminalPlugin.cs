namespace AutoMate.Plugins.Terminal
{
	/// <summary>
	/// Definition of the Terminal plug-in, named by TerminalPluginRuntime.
	/// </summary>
	public class TerminalPlugin
	{
	}
}
