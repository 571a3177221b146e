/*
 * Binds an abstract Java data source whose subclasses supply a log tag, a table name, the list of
 * columns, and a conversion from an Android ICursor to a Java object. Managed subclasses implement
 * these four abstract members. Java reaches them through the handler methods named in each
 * Register attribute.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Datastore {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.datastore']/class[@name='AbstractDataSource']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/datastore/AbstractDataSource", DoNotGenerateAcw=true)]
	public abstract partial class AbstractDataSource : global::Java.Lang.Object {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/datastore/AbstractDataSource", typeof (AbstractDataSource));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected AbstractDataSource (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		public abstract string LogTag {
			[Register ("getLogTag", "()Ljava/lang/String;", "GetGetLogTagHandler")] get;
		}

		public abstract string TableName {
			[Register ("getTableName", "()Ljava/lang/String;", "GetGetTableNameHandler")] get;
		}

		/// <summary>
		/// The Java method takes an android.database.Cursor and returns Object, so an override may
		/// return any Java.Lang.Object subclass.
		/// </summary>
		[Register ("cursorToObject", "(Landroid/database/Cursor;)Ljava/lang/Object;", "GetCursorToObject_Landroid_database_Cursor_Handler")]
		public abstract global::Java.Lang.Object CursorToObject (global::Android.Database.ICursor cursor);

		/// <summary>
		/// Returns a managed string array, which maps to a Java String[].
		/// </summary>
		[Register ("getAllColumns", "()[Ljava/lang/String;", "GetGetAllColumnsHandler")]
		public abstract string[] GetAllColumns ();
	}
}
