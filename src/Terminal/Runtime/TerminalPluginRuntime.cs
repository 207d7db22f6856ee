namespace AutoMate.Plugins.Terminal.Runtime
{
	using AutoMate.Plugins.Runtime;
	using AutoMate.Plugins.Runtime.Interfaces;
	using System;
	using System.Diagnostics;
	using AutoMate.Plugins.Terminal;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The terminal plugin runtime object is intended execute all behavior of a plugin installed into the AutoMate environment. When a plugin is installed into the AutoMate environment, a new instance of this class is created and maintained by AutoMate.  This class inherits from AmRuntime, which represents the minimal requirements of what a plugin should provide.  If you need something more, consider looking into the source files for AmRuntime for more information regarding what you can do to extend and enhance your plugin.
	/// </summary>
	/// <remarks>
	/// To debug your plugin at runtime, we recommend attaching to AutoMate.Client.exe in the event you are wanting to debug some of the AutoMate stuff directly.  For the most part, you should be able to avoid this.  One handy method for debugging your plugin specific logic would be to add the following code where you are wanting to break:
	/// 
	/// #if DEBUG
	///     Debugger.Launch();
	/// #endif
	///
	/// This will enable you to debug your plugin compiled under debug easier, and you should be able to attach to the initial AutoMate.Client.exe process that launched your plugin.  Remember - if something under this project changes, you will need to close any instances of AutoMate.Client.exe that your plugin has loaded since the plugin's files will be locked.  This is simply a limitation of the framework.
	/// </remarks>
	[ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("156DBA76-0BD1-4A1E-BC6A-C26368E61B1D")]
	[Plugin(DefinedBy = typeof(TerminalPlugin))]
	public class TerminalPluginRuntime : AmRuntime
	{
	}
}
