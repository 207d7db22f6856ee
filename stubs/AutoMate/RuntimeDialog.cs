// Stand-in for AutoMate's RuntimeDialog, the host's window for a plug-in's running session: it draws nothing.
namespace AutoMate.Plugins.Dialogs
{
	using System;
	using System.Windows;

	/// <summary>
	/// The host's window for a running session; visible after Show until Close.
	/// </summary>
	public class RuntimeDialog : IDisposable
	{
		private bool shown;

		public Visibility Visibility
		{
			get { return shown ? Visibility.Visible : Visibility.Hidden; }
		}

		public void Show()
		{
			shown = true;
		}

		public void Close()
		{
			shown = false;
		}

		public virtual void Dispose()
		{
			Close();
		}
	}
}
