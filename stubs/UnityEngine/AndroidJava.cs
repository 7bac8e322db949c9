// Stand-in for Unity's bridge to Java (AndroidJavaClass, AndroidJavaObject): a Java class name
// resolves to the class of the same simple name in stubs/Android (namespace Android).
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly Type type;
        readonly object instance;

        internal AndroidJavaObject(Type type, object instance) { this.type = type; this.instance = instance; }

        public AndroidJavaObject(string className, params object[] args) : this(Resolve(className), null) =>
            instance = Activator.CreateInstance(type, args);

        /// <summary>
        /// A Java class name resolves to the type in namespace Android with the same simple name,
        /// where Unity reaches the real Java class.
        /// </summary>
        internal static Type Resolve(string className) => typeof(AndroidJavaObject).Assembly.GetTypes()
            .First(t => t.Namespace == "Android" && t.Name == className.Substring(className.LastIndexOf('.') + 1));

        public T GetStatic<T>(string fieldName)
        {
            var value = type.GetField(fieldName).GetValue(null);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(value.GetType(), value) : (T)value;
        }

        public void Call(string methodName, params object[] args) => Invoke(instance, methodName, args);
        public void CallStatic(string methodName, params object[] args) => Invoke(null, methodName, args);

        void Invoke(object target, string methodName, object[] args) =>
            type.GetMethods().First(m => m.Name == methodName && m.GetParameters().Length == args.Length).Invoke(target, args);

        /// <summary>
        /// Does nothing here; Unity's frees the Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(Resolve(className), null) { }
    }
}
