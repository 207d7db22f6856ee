namespace AutoMate.Plugins.Terminal.Core
{
	using AutoMate.Plugins.Terminal.Constructs;
	using AutoMate.Plugins.Terminal.UI;

	/// <summary>
	/// Client that waits or reads the cursor position in a Rebex session.
	/// </summary>
	public class TerminalRebexControlClient : TerminalClient
	{
		public TerminalRebexControlClient(TerminalConstruct term, RebexTerminalDialog dialog) : base(term, dialog, null)
		{
		}
	}
}
