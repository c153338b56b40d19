// Stands in for the Unity engine's Android bridge (AndroidJavaObject, AndroidJavaClass): plain, there is no Java VM here; each call only logs itself.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public void Call(string methodName, params object[] args) { Log("Call", methodName, args); }

		public T Call<T>(string methodName, params object[] args)
		{
			Log("Call", methodName, args);
			return default(T);
		}

		public void CallStatic(string methodName, params object[] args) { Log("CallStatic", methodName, args); }

		/// <summary>An AndroidJavaObject asked for is a plain one named after the field; anything else is the default.</summary>
		public T GetStatic<T>(string fieldName)
		{
			Log("GetStatic", fieldName, null);
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + fieldName);
			return default(T);
		}

		public void Dispose()
		{
		}

		void Log(string kind, string member, object[] args)
		{
			Debug.Log("AndroidJava " + kind + " " + className + "." + member + (args == null ? "" : "(" + string.Join(", ", args) + ")"));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
