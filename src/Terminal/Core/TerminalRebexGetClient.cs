namespace AutoMate.Plugins.Terminal.Core
{
	using AutoMate.Plugins.Terminal.Constructs;
	using AutoMate.Plugins.Terminal.UI;

	/// <summary>
	/// Client that reads text from the screen in a Rebex session.
	/// </summary>
	public class TerminalRebexGetClient : TerminalClient
	{
		public TerminalRebexGetClient(TerminalConstruct term, RebexTerminalDialog dialog) : base(term, dialog, null)
		{
		}
	}
}
