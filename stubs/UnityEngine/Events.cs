// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners and the persistent calls
// that a scene or prefab file wires (target, method, argument), invoked by reflection the way Unity calls them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }
	public enum UnityEventCallState { Off, EditorAndRuntime, RuntimeOnly }

	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
		public string argument;
		public string argumentType;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();

		public int GetPersistentEventCount() => persistentCalls.Count;
		public Object GetPersistentTarget(int index) => persistentCalls[index].target;
		public string GetPersistentMethodName(int index) => persistentCalls[index].methodName;
		/// <summary>
		/// Does nothing here, unlike Unity, where the state decides whether the persistent call at
		/// that index runs (Off keeps it from running), so no persistent call can be switched off
		/// this way.
		/// </summary>
		public void SetPersistentListenerState(int index, UnityEventCallState state) { }
		public abstract void RemoveAllListeners();

		internal void AddPersistent(Object target, string method, object argument)
		{
			persistentCalls.Add(new PersistentCall
			{
				target = target,
				methodName = method,
				argument = argument == null ? null : System.Convert.ToString(argument, System.Globalization.CultureInfo.InvariantCulture),
				argumentType = argument?.GetType().FullName,
			});
		}

		protected void InvokePersistent(object[] eventArgs)
		{
			foreach (PersistentCall call in persistentCalls.ToArray())
			{
				if (call.target == null) continue;
				// Of the methods with that name, this picks the one whose parameter count is
				// nearest to one (when an argument is stored) or to the event's argument count.
				// Unity instead finds the method by the exact parameter types stored with the
				// call.
				MethodInfo method = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where(m => m.Name == call.methodName)
					.OrderBy(m => Math.Abs(m.GetParameters().Length - (call.argument != null ? 1 : eventArgs.Length)))
					.FirstOrDefault();
				if (method == null) { Debug.LogError("Missing method " + call.methodName + " on " + call.target.name); continue; }
				ParameterInfo[] parameters = method.GetParameters();
				object[] args = null;
				if (parameters.Length == 1)
				{
					Type type = parameters[0].ParameterType;
					object raw = call.argument != null ? call.argument : eventArgs.Length > 0 ? eventArgs[0] : null;
					args = new[] { raw is string s && type != typeof(string) ? Parse(s, type) : raw };
				}
				else if (parameters.Length > 1) args = eventArgs.Take(parameters.Length).ToArray();
				try { method.Invoke(call.target, args); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, call.target); }
			}
		}

		static object Parse(string s, Type type)
		{
			if (type.IsEnum) return Enum.Parse(type, s, true);
			return System.Convert.ChangeType(s, type, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveListener(UnityAction call) => listeners.Remove(call);
		public override void RemoveAllListeners() => listeners.Clear();
		public void Invoke()
		{
			InvokePersistent(new object[0]);
			foreach (UnityAction listener in listeners.ToArray()) listener();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) => listeners.Add(call);
		public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
		public override void RemoveAllListeners() => listeners.Clear();
		public void Invoke(T0 arg0)
		{
			InvokePersistent(new object[] { arg0 });
			foreach (UnityAction<T0> listener in listeners.ToArray()) listener(arg0);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		[NonSerialized] readonly List<UnityAction<T0, T1>> listeners = new List<UnityAction<T0, T1>>();

		public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);
		public void RemoveListener(UnityAction<T0, T1> call) => listeners.Remove(call);
		public override void RemoveAllListeners() => listeners.Clear();
		public void Invoke(T0 arg0, T1 arg1)
		{
			InvokePersistent(new object[] { arg0, arg1 });
			foreach (UnityAction<T0, T1> listener in listeners.ToArray()) listener(arg0, arg1);
		}
	}
}
