/*
 * Wraps an existing Java request-source object, so .NET code can read its backing object, context,
 * interactive state and resume-hook flag, and tell it that a request has started. Each member
 * calls the Java method through the shared _members table, keyed by method name plus JNI
 * signature. The object results come back as local references, which GetObject takes over with
 * TransferLocalRef.
 */
using Android.Runtime;
using Java.Interop;
using System;

namespace Com.Amazon.Identity.Auth.Device.Interactive
{
    [Register("com/amazon/identity/auth/device/interactive/RequestSourceFragmentActivityWrapper", DoNotGenerateAcw = true)]
    public sealed partial class RequestSourceFragmentActivityWrapper : global::Java.Lang.Object, IRequestSource
    {
        /// <summary>
        /// Peer-member table keyed by the Java class name; class_ref, ThresholdClass and every
        /// member call below go through it.
        /// </summary>
        internal static readonly JniPeerMembers _members = new XAPeerMembers("com/amazon/identity/auth/device/interactive/RequestSourceFragmentActivityWrapper", typeof(RequestSourceFragmentActivityWrapper));

        internal static new IntPtr class_ref
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

        /// <summary>
        /// The only constructor. It wraps a handle that already exists; transfer decides whether
        /// this wrapper takes over that reference.
        /// </summary>
        internal RequestSourceFragmentActivityWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public unsafe global::Java.Lang.Object BackingObject
        {
            [Register("getBackingObject", "()Ljava/lang/Object;", "")]
            get
            {
                const string __id = "getBackingObject.()Ljava/lang/Object;";
                // Dispatched virtually on the Java object, so the runtime class's own
                // implementation of getBackingObject runs.
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, null);
                return global::Java.Lang.Object.GetObject<Java.Lang.Object>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        public unsafe global::Android.Content.Context Context
        {
            [Register("getContext", "()Landroid/content/Context;", "")]
            get
            {
                const string __id = "getContext.()Landroid/content/Context;";
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, null);
                return global::Java.Lang.Object.GetObject<Android.Content.Context>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        public unsafe IInteractiveState InteractiveState
        {
            [Register("getInteractiveState", "()Lcom/amazon/identity/auth/device/interactive/InteractiveState;", "")]
            get
            {
                const string __id = "getInteractiveState.()Lcom/amazon/identity/auth/device/interactive/InteractiveState;";
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, null);
                return global::Java.Lang.Object.GetObject<IInteractiveState>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        public unsafe bool IsHookNeededOnUIResume
        {
            [Register("isHookNeededOnUIResume", "()Z", "")]
            get
            {
                const string __id = "isHookNeededOnUIResume.()Z";
                // A primitive result needs no handle conversion or release.
                var __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod(__id, this, null);
                return __rm;
            }
        }

        [Register("onStartRequest", "(Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;)V", "")]
        public unsafe void OnStartRequest(InteractiveRequestRecord request)
        {
            const string __id = "onStartRequest.(Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // A null request is sent as a zero handle, which Java receives as null.
            __args[0] = new JniArgumentValue((request == null) ? IntPtr.Zero : ((global::Java.Lang.Object)request).Handle);
            _members.InstanceMethods.InvokeAbstractVoidMethod(__id, this, __args);
            // Keeps request reachable until the Java call returns, so the handle stored in __args
            // is not released by a collection during the call.
            GC.KeepAlive(request);
        }
    }
}
