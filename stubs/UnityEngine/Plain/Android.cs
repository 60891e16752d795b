// Stand-in for the Unity engine (not rebuilt): the Java bridge. As in Unity off Android, there is no Java VM:
// making a Java object, class or proxy throws.
using System;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		internal static Exception NoJava(string type) { return new NotSupportedException(type + " is only supported on Android (no Java VM in this player)."); }

		public AndroidJavaObject(string className, params object[] args) { throw NoJava("AndroidJavaObject"); }
		internal AndroidJavaObject() { }

		public void Call(string methodName, params object[] args) { throw NoJava("AndroidJavaObject"); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { throw NoJava("AndroidJavaObject"); }
		public void CallStatic(string methodName, params object[] args) { throw NoJava("AndroidJavaObject"); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { throw NoJava("AndroidJavaObject"); }
		public FieldType Get<FieldType>(string fieldName) { throw NoJava("AndroidJavaObject"); }
		public void Set<FieldType>(string fieldName, FieldType val) { throw NoJava("AndroidJavaObject"); }
		public FieldType GetStatic<FieldType>(string fieldName) { throw NoJava("AndroidJavaObject"); }
		public void SetStatic<FieldType>(string fieldName, FieldType val) { throw NoJava("AndroidJavaObject"); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base() { throw NoJava("AndroidJavaClass"); }
	}

	public class AndroidJavaProxy
	{
		public readonly AndroidJavaClass javaInterface;

		public AndroidJavaProxy(string javaInterface) { throw AndroidJavaObject.NoJava("AndroidJavaProxy"); }
		public AndroidJavaProxy(AndroidJavaClass javaInterface) { throw AndroidJavaObject.NoJava("AndroidJavaProxy"); }

		public virtual AndroidJavaObject Invoke(string methodName, object[] args) { throw AndroidJavaObject.NoJava("AndroidJavaProxy"); }
		public virtual AndroidJavaObject Invoke(string methodName, AndroidJavaObject[] javaArgs) { throw AndroidJavaObject.NoJava("AndroidJavaProxy"); }
		public virtual string toString() { return GetType().Name; }
	}
}
