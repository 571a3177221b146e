// Stand-in for Mono.Android (Android.Runtime): JNI helpers over an in-process table of handles. Managed peers
// (Java.Lang.Object, strings, arrays) get a handle here, so bindings can hand them around; a call that needs a Java
// class fails as it does on a device without that class (NoClassDefFoundError / NoSuchMethodError).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Java.Interop;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2, DoNotRegister = 16 }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Enum, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
        public string Name { get; }
        public string Signature { get; set; }
        public string Connector { get; set; }
        public bool DoNotGenerateAcw { get; set; }
        public int ApiSince { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType, bool isInterface) : base(jniPeerTypeName, managedPeerType) { }
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// The delegate is returned as given; Xamarin.Android wraps it so that managed exceptions
        /// are handled at the JNI boundary.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    public struct JValue
    {
        public readonly IntPtr Handle;
        public readonly long Value;
        public JValue(IntPtr value) { Handle = value; Value = 0; }
        public JValue(bool value) : this(value ? 1 : 0) { }
        public JValue(int value) { Handle = IntPtr.Zero; Value = value; }
        public JValue(long value) { Handle = IntPtr.Zero; Value = value; }
        public JValue(IJavaObject value) : this(value == null ? IntPtr.Zero : value.Handle) { }
    }

    /// <summary>Resource ids of libraries are fixed at build time here; nothing to update.</summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }

    /// <summary>The handle table: each managed peer or value handed to "Java" gets one handle.</summary>
    public static class JNIEnv
    {
        static readonly Dictionary<IntPtr, object> table = new Dictionary<IntPtr, object>();
        static long next;

        // A managed peer is held weakly, so the table does not keep it alive; a value (string, array) is held until
        // its reference is deleted or handed over.
        internal static IntPtr Register(object value)
        {
            if (value == null)
                return IntPtr.Zero;
            var handle = new IntPtr(Interlocked.Increment(ref next));
            lock (table)
                table[handle] = value is IJavaObject ? new WeakReference(value) : value;
            return handle;
        }

        internal static object Lookup(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            lock (table)
            {
                if (!table.TryGetValue(handle, out var value))
                    return null;
                return value is WeakReference peer ? peer.Target : value;
            }
        }

        internal static void Release(IntPtr handle)
        {
            lock (table)
                table.Remove(handle);
        }

        static T Take<T>(IntPtr handle, JniHandleOwnership transfer)
        {
            var value = Lookup(handle);
            // Strings and arrays are copies; their reference is dropped once read when the caller hands it over.
            if (transfer == JniHandleOwnership.TransferLocalRef && !(value is IJavaObject))
                Release(handle);
            return (T)value;
        }

        public static IntPtr NewString(string text) => Register(text);
        public static string GetString(IntPtr value, JniHandleOwnership transfer) => Take<object>(value, transfer)?.ToString();
        public static IntPtr NewArray<T>(T[] array) => Register(array?.ToArray());
        public static T[] GetArray<T>(IntPtr array_ptr) => Take<T[]>(array_ptr, JniHandleOwnership.DoNotTransfer)?.ToArray();
        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
        {
            var source = Take<Array>(array_ptr, transfer);
            if (source == null)
                return null;
            var copy = Array.CreateInstance(element_type, source.Length);
            Array.Copy(source, copy, source.Length);
            return copy;
        }
        public static void CopyArray<T>(IntPtr src, T[] dest) => Array.Copy(Take<T[]>(src, JniHandleOwnership.DoNotTransfer), dest, dest.Length);
        public static void CopyArray<T>(T[] src, IntPtr dest) => Array.Copy(src, Take<T[]>(dest, JniHandleOwnership.DoNotTransfer), src.Length);
        public static IntPtr ToLocalJniHandle(IJavaObject value) => value == null ? IntPtr.Zero : value.Handle;
        /// <summary>
        /// A global ref is the same handle, and deleting one does nothing, so it lasts only as long
        /// as the table entry behind it; real JNI makes a separate reference.
        /// </summary>
        public static IntPtr NewGlobalRef(IntPtr jobject) => jobject;
        public static void DeleteGlobalRef(IntPtr jobject) { }
        /// <summary>
        /// Deleting a local ref of a managed peer leaves its entry in place, since peers are held
        /// weakly.
        /// </summary>
        public static void DeleteLocalRef(IntPtr jobject)
        {
            if (!(Lookup(jobject) is IJavaObject))
                Release(jobject);
        }

        public static IntPtr GetObjectClass(IntPtr jobject) => Register(Lookup(jobject)?.GetType());
        public static string GetClassNameFromInstance(IntPtr jobject) => Lookup(jobject)?.GetType().FullName;
        public static bool IsInstanceOf(IntPtr jobject, IntPtr jclass) => Lookup(jclass) is Type type && type.IsInstanceOfType(Lookup(jobject));

        // Methods looked up by name exist only on Java classes, which this host does not load.
        public static IntPtr GetMethodID(IntPtr kls, string name, string signature) => throw new Java.Lang.NoSuchMethodError(name + signature);
        public static unsafe IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) => throw new Java.Lang.NoSuchMethodError();
        public static unsafe IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => throw new Java.Lang.NoSuchMethodError();
        public static unsafe void CallVoidMethod(IntPtr jobject, IntPtr jmethod) => throw new Java.Lang.NoSuchMethodError();
        public static unsafe void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => throw new Java.Lang.NoSuchMethodError();

        // A Java class generated for a managed type is a Java class too; it is not here either.
        public static IntPtr StartCreateInstance(string jniClassName, string signature, params JValue[] constructorParameters) => throw new Java.Lang.NoClassDefFoundError(jniClassName);
        public static void FinishCreateInstance(IntPtr instance, string signature, params JValue[] constructorParameters) => throw new Java.Lang.NoClassDefFoundError();
    }

    /// <summary>A java.util.List over a managed list.</summary>
    public class JavaList<T> : Java.Lang.Object, IList<T>
    {
        readonly List<T> items;
        public JavaList() { items = new List<T>(); }
        public JavaList(IEnumerable<T> items) { this.items = new List<T>(items); }

        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => (IList<T>)JNIEnv.Lookup(handle);
        public static IntPtr ToLocalJniHandle(IList<T> items) => items == null ? IntPtr.Zero : (items as IJavaObject ?? new JavaList<T>(items)).Handle;

        public T this[int index] { get => items[index]; set => items[index] = value; }
        public int Count => items.Count;
        public bool IsReadOnly => false;
        public void Add(T item) => items.Add(item);
        public void Clear() => items.Clear();
        public bool Contains(T item) => items.Contains(item);
        public void CopyTo(T[] array, int arrayIndex) => items.CopyTo(array, arrayIndex);
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        public int IndexOf(T item) => items.IndexOf(item);
        public void Insert(int index, T item) => items.Insert(index, item);
        public bool Remove(T item) => items.Remove(item);
        public void RemoveAt(int index) => items.RemoveAt(index);
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
