// Stand-in for Mono.Android (Java.Interop): the JNI layer that generated bindings compile against. This host has no
// Java VM and loads no Java class, so every lookup of a bound Java class fails the way a missing class fails on a
// device: with java.lang.NoClassDefFoundError, thrown when a member is first used.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Java.Interop
{
    public interface IJavaPeerable : IDisposable
    {
        JniObjectReference PeerReference { get; }
        JniPeerMembers JniPeerMembers { get; }
    }

    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle) { Handle = handle; }
        public IntPtr Handle { get; }
        public bool IsValid => Handle != IntPtr.Zero;
    }

    /// <summary>
    /// The handle and the number sit in two separate fields. The library's struct overlays all its
    /// values at one offset, so it matches a JNI jvalue and can be passed to JNI by pointer.
    /// </summary>
    public struct JniArgumentValue
    {
        public readonly IntPtr Handle;
        public readonly long Value;
        public JniArgumentValue(IntPtr value) { Handle = value; Value = 0; }
        public JniArgumentValue(bool value) : this(value ? 1 : 0) { }
        public JniArgumentValue(int value) { Handle = IntPtr.Zero; Value = value; }
        public JniArgumentValue(long value) { Handle = IntPtr.Zero; Value = value; }
        public JniArgumentValue(JniObjectReference value) : this(value.Handle) { }
        public JniArgumentValue(IJavaPeerable value) : this(value == null ? IntPtr.Zero : value.PeerReference.Handle) { }
    }

    public sealed class JniType
    {
        readonly string name;
        internal JniType(string name) { this.name = name; }
        public string Name => name;
        public JniObjectReference PeerReference => throw new Java.Lang.NoClassDefFoundError(name);
    }

    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            JniPeerType = new JniType(jniPeerTypeName);
            InstanceMethods = new JniInstanceMethods(this);
            StaticMethods = new JniStaticMethods(this);
            InstanceFields = new JniInstanceFields(this);
            StaticFields = new JniStaticFields(this);
        }

        public string JniPeerTypeName { get; }
        public Type ManagedPeerType { get; }
        public JniType JniPeerType { get; }
        public JniInstanceMethods InstanceMethods { get; }
        public JniStaticMethods StaticMethods { get; }
        public JniInstanceFields InstanceFields { get; }
        public JniStaticFields StaticFields { get; }

        // The class is looked up on first use of any member; the host has none, so the lookup fails.
        internal Exception Missing() => new Java.Lang.NoClassDefFoundError(JniPeerTypeName);
    }

    public sealed unsafe class JniInstanceMethods
    {
        readonly JniPeerMembers members;
        internal JniInstanceMethods(JniPeerMembers members) { this.members = members; }

        public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters) => throw members.Missing();
        public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters) => throw members.Missing();
        public void InvokeAbstractVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => throw members.Missing();
        public bool InvokeAbstractBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => throw members.Missing();
        public int InvokeAbstractInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => throw members.Missing();
        public long InvokeAbstractInt64Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => throw members.Missing();
        public JniObjectReference InvokeAbstractObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => throw members.Missing();
        public void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => throw members.Missing();
        public bool InvokeVirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => throw members.Missing();
        public int InvokeVirtualInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => throw members.Missing();
        public long InvokeVirtualInt64Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => throw members.Missing();
        public JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => throw members.Missing();
        public void InvokeNonvirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => throw members.Missing();
        public bool InvokeNonvirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => throw members.Missing();
        public JniObjectReference InvokeNonvirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => throw members.Missing();
    }

    public sealed unsafe class JniStaticMethods
    {
        readonly JniPeerMembers members;
        internal JniStaticMethods(JniPeerMembers members) { this.members = members; }

        public void InvokeVoidMethod(string encodedMember, JniArgumentValue* parameters) => throw members.Missing();
        public bool InvokeBooleanMethod(string encodedMember, JniArgumentValue* parameters) => throw members.Missing();
        public int InvokeInt32Method(string encodedMember, JniArgumentValue* parameters) => throw members.Missing();
        public long InvokeInt64Method(string encodedMember, JniArgumentValue* parameters) => throw members.Missing();
        public JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) => throw members.Missing();
    }

    public sealed class JniInstanceFields
    {
        readonly JniPeerMembers members;
        internal JniInstanceFields(JniPeerMembers members) { this.members = members; }

        public JniObjectReference GetObjectValue(string encodedMember, IJavaPeerable self) => throw members.Missing();
        public bool GetBooleanValue(string encodedMember, IJavaPeerable self) => throw members.Missing();
        public int GetInt32Value(string encodedMember, IJavaPeerable self) => throw members.Missing();
        public long GetInt64Value(string encodedMember, IJavaPeerable self) => throw members.Missing();
        public void SetValue(string encodedMember, IJavaPeerable self, JniObjectReference value) => throw members.Missing();
        public void SetValue(string encodedMember, IJavaPeerable self, bool value) => throw members.Missing();
        public void SetValue(string encodedMember, IJavaPeerable self, int value) => throw members.Missing();
        public void SetValue(string encodedMember, IJavaPeerable self, long value) => throw members.Missing();
    }

    public sealed class JniStaticFields
    {
        readonly JniPeerMembers members;
        internal JniStaticFields(JniPeerMembers members) { this.members = members; }

        public JniObjectReference GetObjectValue(string encodedMember) => throw members.Missing();
        public bool GetBooleanValue(string encodedMember) => throw members.Missing();
        public int GetInt32Value(string encodedMember) => throw members.Missing();
        public long GetInt64Value(string encodedMember) => throw members.Missing();
    }

    /// <summary>Maps Java class names to the managed types that bind them, package by package.</summary>
    public static class TypeManager
    {
        static readonly Dictionary<string, Converter<string, Type>> packages = new Dictionary<string, Converter<string, Type>>();

        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            lock (TypeManager.packages)
                for (int i = 0; i < packages.Length; i++)
                    TypeManager.packages[packages[i]] = lookups[i];
        }

        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            foreach (var mapping in mappings)
            {
                var colon = mapping.IndexOf(':');
                if (string.CompareOrdinal(mapping, 0, javaType, 0, colon) == 0 && javaType.Length == colon)
                    return mapping.Substring(colon + 1);
            }
            return null;
        }

        public static Type GetJavaToManagedType(string javaType)
        {
            var slash = javaType.LastIndexOf('/');
            Converter<string, Type> lookup;
            lock (packages)
                packages.TryGetValue(slash < 0 ? "" : javaType.Substring(0, slash), out lookup);
            return lookup?.Invoke(javaType);
        }
    }

    public static class JavaObjectExtensions
    {
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
        {
            // Only the managed type is checked. When the managed type differs, Mono.Android asks
            // the Java object whether it is an instance of the target class and wraps it anew, so
            // a cast that works on a device throws InvalidCastException here.
            if (instance == null || instance is TResult)
                return (TResult)instance;
            throw new InvalidCastException($"Unable to convert instance of type '{instance.GetType().FullName}' to type '{typeof(TResult).FullName}'.");
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method)]
    public sealed class JavaTypeParametersAttribute : Attribute
    {
        public JavaTypeParametersAttribute(string[] typeParameters) { TypeParameters = typeParameters; }
        public string[] TypeParameters { get; }
    }
}
