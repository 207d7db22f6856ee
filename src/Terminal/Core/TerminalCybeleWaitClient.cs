namespace AutoMate.Plugins.Terminal.Core
{
	using AutoMate.Plugins.Terminal.Constructs;
	using AutoMate.Plugins.Terminal.UI;

	/// <summary>
	/// Client that waits for text, the cursor or a time gap in a Cybele session.
	/// </summary>
	public class TerminalCybeleWaitClient : TerminalClient
	{
		public TerminalCybeleWaitClient(TerminalConstruct term, CybeleTerminalDialog dialog) : base(term, null, dialog)
		{
		}
	}
}
