namespace AutoMate.Plugins.Terminal.Core
{
	using AutoMate.Plugins.Terminal.Constructs;
	using AutoMate.Plugins.Terminal.UI;

	/// <summary>
	/// Client that waits or reads the cursor position in a Cybele session.
	/// </summary>
	public class TerminalCybeleControlClient : TerminalClient
	{
		public TerminalCybeleControlClient(TerminalConstruct term, CybeleTerminalDialog dialog) : base(term, null, dialog)
		{
		}
	}
}
