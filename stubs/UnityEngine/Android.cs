// Stand-in for the Unity engine's bridge to Java on Android (AndroidJavaObject, AndroidJavaClass): the program is not
// on Android, so a call is only recorded (AndroidJavaObject.Calls) and answers the default value.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		/// <summary>Every call made, as "Class.method" (static fields read as "Class.field").</summary>
		public static readonly List<string> Calls = new List<string>();

		readonly string className;

		internal AndroidJavaObject(string className) { this.className = className; }

		public void Call(string methodName, params object[] args) => Calls.Add(className + "." + methodName);
		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			Calls.Add(className + "." + methodName);
			return Answer<ReturnType>(methodName);
		}
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			Calls.Add(className + "." + fieldName);
			return Answer<FieldType>(fieldName);
		}

		/// <summary>A Java object comes back as a recording object, so that chained calls are recorded too.</summary>
		static T Answer<T>(string name) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default;
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
