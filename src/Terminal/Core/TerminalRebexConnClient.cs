/*
 * Builds a channel from the connection type and binds it to the dialog's terminal screen. It shows
 * the window when asked, then waits for the prompt when bWaitPrompt is set.
 */
namespace AutoMate.Plugins.Terminal.Core
{
	using System;
	using System.IO.Ports;
	using AutoMate.Plugins.Runtime;
	using AutoMate.Plugins.Terminal.Constructs;
	using AutoMate.Plugins.Terminal.UI;
	using Rebex.Net;

	/// <summary>
	/// Client that opens a Rebex session: telnet over TCP/IP, SSH, or else the serial port named by ConnectionType.
	/// </summary>
	public class TerminalRebexConnClient : TerminalClient
	{
		public TerminalRebexConnClient(TerminalConstruct term, ActivityRuntime runtime) : base(term, new RebexTerminalDialog(term), null)
		{
		}

		public void Connect(ActivityRuntime runtime)
		{
			TerminalChannel channel;
			// Case-insensitive, so "ssh" also matches; any other value is taken as a serial port
			// name.
			if (string.Equals(term.ConnectionType, "TCP/IP", StringComparison.InvariantCultureIgnoreCase))
			{
				// int.Parse throws on a non-numeric port.
				channel = new Telnet(term.hostname, int.Parse(term.port));
			}
			else if (string.Equals(term.ConnectionType, "SSH", StringComparison.InvariantCultureIgnoreCase))
			{
				// The emulation's name, lowercased, is the terminal type, e.g. XTerm gives
				// "xterm".
				channel = new Ssh(term.hostname, int.Parse(term.port), term.username, term.password, term.emulation.ToString().ToLowerInvariant());
			}
			else
			{
				var serial = new SerialPort(term.ConnectionType, term.baudrate, term.parity, term.databit, term.stopbit) { Handshake = term.flowCtrl };
				serial.Open();
				channel = new TerminalChannel(serial.BaseStream, serial);
			}
			// Binding comes before the prompt wait, so the screen searched is fed by this channel.
			RebexTerminal.TerminalRuntimeUI.Bind(channel);
			if (term.bShowTerminal)
				RebexTerminal.Show();
			WaitForPrompt(runtime);
		}
	}
}
