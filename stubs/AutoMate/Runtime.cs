// Stand-in for AutoMate, the host program that loads this plug-in: only the runtime types the plug-in calls.
namespace AutoMate.Plugins.Runtime
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using AutoMate.Plugins.Runtime.Interfaces;

	/// <summary>
	/// Base of a plug-in's runtime object.
	/// </summary>
	public class AmRuntime
	{
	}

	/// <summary>
	/// Names the class that defines a plug-in.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class PluginAttribute : Attribute
	{
		public Type DefinedBy { get; set; }
	}

	/// <summary>
	/// Names the activity that a runtime class executes.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityRuntimeAttribute : Attribute
	{
		public Type Executes { get; set; }
	}

	/// <summary>
	/// What the host hands to an activity when it runs it.
	/// </summary>
	public class ExecuteArgs
	{
		public object Binder { get; set; }
	}

	/// <summary>
	/// Ends an activity with an error code and a message.
	/// </summary>
	public class ActivityException : Exception
	{
		public ActivityException(Enum code, string message) : base(message)
		{
			Code = code;
		}

		public Enum Code { get; private set; }
	}

	/// <summary>
	/// The task that activities run in: its sessions and variables.
	/// </summary>
	public class AmAction : IAction
	{
		public Hashtable Sessions { get; } = new Hashtable();

		public IDictionary<string, object> Variables { get; } = new Dictionary<string, object>();
	}

	/// <summary>
	/// Base of an activity's runtime class; the host calls Execute.
	/// </summary>
	public abstract class ActivityRuntime
	{
		public IAction Action { get; set; }

		public int Progress { get; set; }

		public bool IsTaskAborting { get; set; }

		public void Execute(ExecuteArgs args)
		{
			ExecuteStep(args);
		}

		protected abstract void ExecuteStep(ExecuteArgs args);

		/// <summary>
		/// Writes a line to the host's output.
		/// </summary>
		public void Log(string format, params object[] args)
		{
			Console.WriteLine(format, args);
		}

		public void UpdateVariable(string name, object value)
		{
			Action.Variables[name] = value;
		}
	}
}

namespace AutoMate.Plugins.Runtime.Interfaces
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// The task that activities run in.
	/// </summary>
	public interface IAction
	{
		Hashtable Sessions { get; }

		IDictionary<string, object> Variables { get; }
	}
}

namespace AutoMate.Plugins.Exceptions
{
	using System;

	/// <summary>
	/// Thrown when the task is aborted.
	/// </summary>
	public class AmAbortException : Exception
	{
	}
}
