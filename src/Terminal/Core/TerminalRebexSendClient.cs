namespace AutoMate.Plugins.Terminal.Core
{
	using AutoMate.Plugins.Terminal.Constructs;
	using AutoMate.Plugins.Terminal.UI;

	/// <summary>
	/// Client that sends text in a Rebex session.
	/// </summary>
	public class TerminalRebexSendClient : TerminalClient
	{
		public TerminalRebexSendClient(TerminalConstruct term, RebexTerminalDialog dialog) : base(term, dialog, null)
		{
		}
	}
}
