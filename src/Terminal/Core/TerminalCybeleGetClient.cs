namespace AutoMate.Plugins.Terminal.Core
{
	using AutoMate.Plugins.Terminal.Constructs;
	using AutoMate.Plugins.Terminal.UI;

	/// <summary>
	/// Client that reads text from the screen in a Cybele session.
	/// </summary>
	public class TerminalCybeleGetClient : TerminalClient
	{
		public TerminalCybeleGetClient(TerminalConstruct term, CybeleTerminalDialog dialog) : base(term, null, dialog)
		{
		}
	}
}
