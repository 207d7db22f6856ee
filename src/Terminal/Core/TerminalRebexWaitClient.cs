namespace AutoMate.Plugins.Terminal.Core
{
	using AutoMate.Plugins.Terminal.Constructs;
	using AutoMate.Plugins.Terminal.UI;

	/// <summary>
	/// Client that waits for text, the cursor or a time gap in a Rebex session.
	/// </summary>
	public class TerminalRebexWaitClient : TerminalClient
	{
		public TerminalRebexWaitClient(TerminalConstruct term, RebexTerminalDialog dialog) : base(term, dialog, null)
		{
		}
	}
}
