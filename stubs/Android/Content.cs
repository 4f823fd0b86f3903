// Stand-in for Android.Content (Mono.Android): contexts, intents, broadcast receivers and resources.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string NotificationService = "notification";
		public const string ConnectivityService = "connectivity";

		public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();
		public string PackageName => ResourceFiles.PackageName;
		public Context ApplicationContext => Application.Context;

		public string GetString(int resId) => ResourceFiles.String(resId);

		/// <summary>
		/// Only the notification and connectivity services are answered in this stub, and any other
		/// name gives null, where Android returns the manager of each system service it knows.
		/// </summary>
		public Java.Lang.Object GetSystemService(string name) => name == NotificationService ? Device.NotificationManager
			: name == ConnectivityService ? new Android.Net.ConnectivityManager() : null;

		public void SendBroadcast(Intent intent) => Device.SendBroadcast(intent);
		public void StartActivity(Intent intent) => Device.StartActivity(intent);
		public void StartActivity(Type type) => StartActivity(new Intent(this, type));

		public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			Device.Receivers.Add((receiver, filter, this));
			// This stub always returns null, while Android returns the current sticky broadcast
			// that matches the filter, if there is one.
			return null;
		}

		/// <summary>
		/// A receiver that was never registered is ignored here, while Android throws an
		/// IllegalArgumentException for it.
		/// </summary>
		public void UnregisterReceiver(BroadcastReceiver receiver) => Device.Receivers.RemoveAll(r => r.receiver == receiver);
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ExtraEmail = "android.intent.extra.EMAIL";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraText = "android.intent.extra.TEXT";

		string type;
		Android.Net.Uri data;
		internal Type Component;
		internal ActivityFlags Flags;
		public string Action { get; }
		public Bundle Extras { get; } = new Bundle();

		public Intent() { }
		public Intent(string action) => Action = action;
		public Intent(Context packageContext, Type type) => Component = type;

		public Intent SetClass(Context packageContext, Type type) { Component = type; return this; }
		public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
		public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
		public Intent PutExtra(string name, string value) { Extras.values[name] = value; return this; }
		public Intent PutExtra(string name, string[] value) { Extras.values[name] = value; return this; }
		public Intent SetType(string type) { this.type = type; return this; }
		public Intent SetData(Android.Net.Uri data) { this.data = data; return this; }
		public Intent SetDataAndType(Android.Net.Uri data, string type) { this.data = data; this.type = type; return this; }
		public string GetStringExtra(string name) => Extras.GetString(name);

		public override string ToString() => string.Join(" ", new[] { Action, data?.ToString(), type }.Where(s => s != null)
			.Concat(Extras.values.Select(e => e.Key + "=" + (e.Value is string[] a ? string.Join(",", a) : e.Value))));
	}

	[Flags]
	public enum ActivityFlags
	{
		NoAnimation = 0x10000,
		NewTask = 0x10000000,
		ClearTop = 0x4000000,
		SingleTop = 0x20000000,
		ClearTask = 0x8000,
		BroughtToFront = 0x400000
	}

	public class IntentFilter : Java.Lang.Object
	{
		internal readonly List<string> actions = new List<string>();
		public IntentFilter(string action) => actions.Add(action);
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public bool Enabled { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) => Actions = actions;
		public string[] Actions { get; }
	}

	public class DialogClickEventArgs : EventArgs { }
}

namespace Android.Content.PM
{
	public enum ScreenOrientation { Unspecified = -1, Portrait = 1 }
}

namespace Android.Content.Res
{
	public class Resources
	{
		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
		public int GetIdentifier(string name, string defType, string defPackage) => ResourceFiles.Id(defType, name);
		public string GetString(int id) => ResourceFiles.String(id);
	}
}
