// Stand-in for Mono.Android (Java.Lang): managed peers of java.lang types. A peer made in managed code gets a handle
// in the host's handle table; a bound Java class that the host lacks fails with NoClassDefFoundError.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    [Register("java/lang/Object", DoNotGenerateAcw = true)]
    public class Object : IJavaObject, IJavaPeerable, IDisposable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));
        IntPtr handle;

        public Object() { handle = JNIEnv.Register(this); }

        public Object(IntPtr handle, JniHandleOwnership transfer) { this.handle = handle; }

        ~Object() => JNIEnv.Release(handle);

        public IntPtr Handle => handle;
        public JniObjectReference PeerReference => new JniObjectReference(handle);
        public virtual JniPeerMembers JniPeerMembers => _members;
        protected virtual IntPtr ThresholdClass => IntPtr.Zero;
        protected virtual Type ThresholdType => typeof(Object);

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer) { handle = value; }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
            => (T)JNIEnv.Lookup(handle);

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
            => GetObject<T>(handle, transfer);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            JNIEnv.Release(handle);
        }
    }

    [Register("java/lang/Throwable", DoNotGenerateAcw = true)]
    public class Throwable : System.Exception, IJavaObject, IJavaPeerable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Throwable", typeof(Throwable));
        IntPtr handle;

        public Throwable() { handle = JNIEnv.Register(this); }
        public Throwable(string message) : base(message) { handle = JNIEnv.Register(this); }
        public Throwable(string message, Throwable cause) : base(message, cause) { handle = JNIEnv.Register(this); }
        public Throwable(IntPtr handle, JniHandleOwnership transfer) { this.handle = handle; }

        public IntPtr Handle => handle;
        public JniObjectReference PeerReference => new JniObjectReference(handle);
        public virtual JniPeerMembers JniPeerMembers => _members;
        protected virtual IntPtr ThresholdClass => IntPtr.Zero;
        protected virtual Type ThresholdType => typeof(Throwable);
        public virtual Throwable Cause => InnerException as Throwable;

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer) { handle = value; }

        public void Dispose() => JNIEnv.Release(handle);
    }

    [Register("java/lang/Exception", DoNotGenerateAcw = true)]
    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(string message, Throwable cause) : base(message, cause) { }
        public Exception(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    [Register("java/lang/RuntimeException", DoNotGenerateAcw = true)]
    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
        public RuntimeException(string message, Throwable cause) : base(message, cause) { }
        public RuntimeException(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    [Register("java/lang/IllegalArgumentException", DoNotGenerateAcw = true)]
    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message) { }
        public IllegalArgumentException(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    [Register("java/lang/IllegalStateException", DoNotGenerateAcw = true)]
    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message) { }
    }

    [Register("java/lang/NumberFormatException", DoNotGenerateAcw = true)]
    public class NumberFormatException : IllegalArgumentException
    {
        public NumberFormatException(string message) : base(message) { }
    }

    [Register("java/lang/ReflectiveOperationException", DoNotGenerateAcw = true)]
    public class ReflectiveOperationException : Exception
    {
        public ReflectiveOperationException(string message) : base(message) { }
    }

    [Register("java/lang/ClassNotFoundException", DoNotGenerateAcw = true)]
    public class ClassNotFoundException : ReflectiveOperationException
    {
        /// <summary>
        /// Java keeps this message as given, but this stub reads the argument as a class name and
        /// turns its slashes into dots, so "a/b/C" becomes "a.b.C".
        /// </summary>
        public ClassNotFoundException(string className) : base(className?.Replace('/', '.')) { }
    }

    [Register("java/lang/Error", DoNotGenerateAcw = true)]
    public class Error : Throwable
    {
        public Error() { }
        public Error(string message) : base(message) { }
        public Error(string message, Throwable cause) : base(message, cause) { }
    }

    [Register("java/lang/LinkageError", DoNotGenerateAcw = true)]
    public class LinkageError : Error
    {
        public LinkageError() { }
        public LinkageError(string message) : base(message) { }
        public LinkageError(string message, Throwable cause) : base(message, cause) { }
    }

    /// <summary>What the VM throws when a class that code was built against is not there.</summary>
    [Register("java/lang/NoClassDefFoundError", DoNotGenerateAcw = true)]
    public class NoClassDefFoundError : LinkageError
    {
        public NoClassDefFoundError() { }
        /// <summary>
        /// The argument is a class name, built into the message "Failed resolution of: La/b/C;"
        /// with a ClassNotFoundException as the cause, where Java's NoClassDefFoundError(String)
        /// keeps the message as given and sets no cause.
        /// </summary>
        public NoClassDefFoundError(string className)
            : base("Failed resolution of: L" + className + ";", new ClassNotFoundException("Didn't find class \"" + className?.Replace('/', '.') + "\"")) { }
    }

    [Register("java/lang/NoSuchMethodError", DoNotGenerateAcw = true)]
    public class NoSuchMethodError : LinkageError
    {
        public NoSuchMethodError() { }
        public NoSuchMethodError(string message) : base(message) { }
    }

    [Register("java/lang/Enum", DoNotGenerateAcw = true)]
    public abstract class Enum : Object
    {
        protected Enum() { }
        protected Enum(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    [Register("java/lang/Class", DoNotGenerateAcw = true)]
    public sealed class Class : Object
    {
        public Class(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    [Register("java/lang/Runnable", "", "Java.Lang.IRunnableInvoker")]
    public interface IRunnable : IJavaObject
    {
        void Run();
    }

    [Register("java/lang/Integer", DoNotGenerateAcw = true)]
    public sealed class Integer : Object
    {
        public static int ParseInt(string s)
        {
            // Only ASCII digits parse here, while Java's parseInt also accepts other Unicode
            // decimal digits.
            if (int.TryParse(s, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out var value))
                return value;
            throw new NumberFormatException("For input string: \"" + s + "\"");
        }
    }
}
