// Stand-in for the Unity engine (not rebuilt): the Java bridge. There is no Java VM in this player: the only Java
// classes are those of the Link SDK (the vendor's sign-in and billing), whose Java side has a plain stand-in in
// stubs/LinkSDK, a C# class under the Java class's full name (a nested class's '$' as '+'). Making any other Java
// object or class throws, as in Unity off Android.
// A call runs the stand-in's public member of that name and number of arguments: an AndroidJavaObject argument goes as
// the object it holds, an AndroidJavaProxy as a Func<string, object[], object> that calls its Invoke by method name (a
// Java object among the arguments as an AndroidJavaObject), an AndroidJavaRunnable as an Action; a Java object comes
// back as an AndroidJavaObject. Every Java object answers toString.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		internal static Exception NoJava(string type) { return new NotSupportedException(type + " is only supported on Android (no Java VM in this player)."); }

		/// <summary>The Java class of that name: its stand-in's C# class, or null.</summary>
		internal static Type JavaClass(string className)
		{
			return Type.GetType(className.Replace('$', '+') + ", LinkSDK");
		}

		internal readonly Type m_Class;
		internal readonly object m_Object;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_Class = JavaClass(className);
			if (m_Class == null) throw NoJava("AndroidJavaObject");
			m_Object = Activator.CreateInstance(m_Class, ToJava(args));
		}
		internal AndroidJavaObject(Type javaClass, object javaObject) { m_Class = javaClass; m_Object = javaObject; }

		public void Call(string methodName, params object[] args) { Run(m_Object, methodName, args); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return FromJava<ReturnType>(Run(m_Object, methodName, args)); }
		public void CallStatic(string methodName, params object[] args) { Run(null, methodName, args); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return FromJava<ReturnType>(Run(null, methodName, args)); }
		public FieldType Get<FieldType>(string fieldName) { return FromJava<FieldType>(m_Class.GetField(fieldName).GetValue(m_Object)); }
		public void Set<FieldType>(string fieldName, FieldType val) { m_Class.GetField(fieldName).SetValue(m_Object, ToJava(val)); }
		public FieldType GetStatic<FieldType>(string fieldName) { return FromJava<FieldType>(m_Class.GetField(fieldName).GetValue(null)); }
		public void SetStatic<FieldType>(string fieldName, FieldType val) { m_Class.GetField(fieldName).SetValue(null, ToJava(val)); }
		public void Dispose() { }

		object Run(object target, string methodName, object[] args)
		{
			MethodInfo method = m_Class.GetMethods(target == null ? BindingFlags.Public | BindingFlags.Static : BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
			if (method == null && target != null && methodName == "toString" && args.Length == 0)
				return target.ToString();
			if (method == null)
				throw new MissingMethodException(m_Class.FullName, methodName);
			return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, ToJava(args), null);
		}

		static object[] ToJava(object[] args)
		{
			return args.Select(ToJava).ToArray();
		}

		static object ToJava(object arg)
		{
			AndroidJavaObject javaObject = arg as AndroidJavaObject;
			AndroidJavaProxy proxy = arg as AndroidJavaProxy;
			AndroidJavaRunnable runnable = arg as AndroidJavaRunnable;
			return javaObject != null ? javaObject.m_Object
				: proxy != null ? new Func<string, object[], object>((method, args) => proxy.Invoke(method, args.Select(FromJava).ToArray()))
				: runnable != null ? new Action(() => runnable())
				: arg;
		}

		internal static object FromJava(object value)
		{
			return value == null || value is string || value.GetType().IsPrimitive ? value : new AndroidJavaObject(value.GetType(), value);
		}

		static T FromJava<T>(object value)
		{
			return (T)(typeof(T) == typeof(AndroidJavaObject) ? FromJava(value) : value);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(JavaClass(className) ?? throw NoJava("AndroidJavaClass"), null) { }
	}

	public class AndroidJavaProxy
	{
		public readonly AndroidJavaClass javaInterface;

		public AndroidJavaProxy(string javaInterface) { }
		public AndroidJavaProxy(AndroidJavaClass javaInterface) { this.javaInterface = javaInterface; }

		public virtual AndroidJavaObject Invoke(string methodName, object[] args) { throw AndroidJavaObject.NoJava("AndroidJavaProxy"); }
		public virtual AndroidJavaObject Invoke(string methodName, AndroidJavaObject[] javaArgs) { throw AndroidJavaObject.NoJava("AndroidJavaProxy"); }
		public virtual string toString() { return GetType().Name; }
	}
}
