namespace AutoMate.Plugins.Terminal.Core
{
	using AutoMate.Plugins.Terminal.Constructs;
	using AutoMate.Plugins.Terminal.UI;

	/// <summary>
	/// Client that closes the connection in a Cybele session.
	/// </summary>
	public class TerminalCybeleDiscClient : TerminalClient
	{
		public TerminalCybeleDiscClient(TerminalConstruct term, CybeleTerminalDialog dialog) : base(term, null, dialog)
		{
		}
	}
}
