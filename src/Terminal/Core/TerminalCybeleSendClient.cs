namespace AutoMate.Plugins.Terminal.Core
{
	using AutoMate.Plugins.Terminal.Constructs;
	using AutoMate.Plugins.Terminal.UI;

	/// <summary>
	/// Client that sends text in a Cybele session.
	/// </summary>
	public class TerminalCybeleSendClient : TerminalClient
	{
		public TerminalCybeleSendClient(TerminalConstruct term, CybeleTerminalDialog dialog) : base(term, null, dialog)
		{
		}
	}
}
