// Stands in for the Unity engine's Android bridge (AndroidJavaObject, AndroidJavaClass): plain, there is no Java VM here; each call only logs itself.
// The one call answered is the QooApp billing plugin's payment screen (showPaymentUI on the activity), a billing stand-in that answers
// unpaid: the plugin's message "onCancel" (the user closed the payment) reaches the PurchaseQooApp object on a later frame, as
// UnitySendMessage does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			Log("Call", methodName, args);
			if (methodName == "showPaymentUI") AndroidMessages.Send("PurchaseQooApp", "onCancel", "SUCCESS_CANCEL");
		}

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

	/// <summary>The Java side's messages to the game (UnitySendMessage): each reaches the named object on the next frame.</summary>
	sealed class AndroidMessages : MonoBehaviour
	{
		static readonly Queue<string[]> pending = new Queue<string[]>();
		static AndroidMessages instance;

		public static void Send(string target, string method, string message)
		{
			pending.Enqueue(new[] { target, method, message });
			if (instance == null)
			{
				var go = new GameObject("AndroidMessages");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<AndroidMessages>();
			}
		}

		void Update()
		{
			for (int n = pending.Count; n > 0; n--)
			{
				var m = pending.Dequeue();
				Debug.Log("AndroidJava UnitySendMessage(" + m[0] + ", " + m[1] + ", " + m[2] + ")");
				var target = GameObject.Find(m[0]);
				if (target != null) target.SendMessage(m[1], m[2]);
			}
		}
	}
}
