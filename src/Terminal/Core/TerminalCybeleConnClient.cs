namespace AutoMate.Plugins.Terminal.Core
{
	using AutoMate.Plugins.Runtime;
	using AutoMate.Plugins.Terminal.Constructs;
	using AutoMate.Plugins.Terminal.UI;

	/// <summary>
	/// Client that opens an IBM 3270/5250 session on Cybele, with resourcename as the device name.
	/// </summary>
	public class TerminalCybeleConnClient : TerminalClient
	{
		public TerminalCybeleConnClient(TerminalConstruct term, ActivityRuntime runtime) : base(term, null, new CybeleTerminalDialog(term))
		{
		}

		public void Connect(ActivityRuntime runtime)
		{
			CybeleTerminal.Iobj.Connect(term.hostname, int.Parse(term.port), term.emulation.ToString(), term.resourcename);
			WaitForPrompt(runtime);
		}
	}
}
