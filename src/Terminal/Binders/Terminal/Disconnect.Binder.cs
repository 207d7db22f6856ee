namespace AutoMate.Plugins.Terminal.Binders.Terminal
{
	/// <summary>
	/// Properties of the Disconnect activity.
	/// </summary>
	public class DisconnectBinder
	{
		public string SessionName { get; set; }
	}
}
