// Stand-in for Android.App (Mono.Android): activities and their lifecycle, dialogs and notifications,
// run by the Device stand-in.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public class Activity : Context
	{
		internal View content;
		bool resumed;

		public Intent Intent { get; set; }
		public Window Window { get; } = new Window();
		public LayoutInflater LayoutInflater => new LayoutInflater(this);
		public bool IsFinishing { get; private set; }

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnSaveInstanceState(Bundle outState) { }
		protected virtual void OnNewIntent(Intent intent) { }
		public virtual void OnBackPressed() => Finish();

		internal void Create() => OnCreate(null);
		internal void NewIntent(Intent intent) => OnNewIntent(intent);

		internal void Resume()
		{
			if (resumed)
				return;
			resumed = true;
			OnResume();
		}

		internal void Pause()
		{
			if (!resumed)
				return;
			resumed = false;
			OnPause();
			if (!IsFinishing)
				OnSaveInstanceState(new Bundle());
		}

		public bool RequestWindowFeature(WindowFeatures featureId) => true;
		public void SetContentView(int layoutResID) => content = ResourceFiles.Inflate(this, layoutResID);
		public T FindViewById<T>(int id) where T : View => content?.FindViewById<T>(id);
		public void OverridePendingTransition(int enterAnim, int exitAnim) { }

		public void Finish()
		{
			if (IsFinishing)
				return;
			IsFinishing = true;
			Device.Post(() => Device.Remove(this));
		}
	}

	public class ListActivity : Activity
	{
		public ListView ListView => FindViewById<ListView>(Android.Resource.Id.List);
		public IListAdapter ListAdapter { get => ListView.Adapter; set => ListView.Adapter = value; }
	}

	public class Application : Context
	{
		public static Context Context { get; } = new Application();
	}

	public class Dialog : Java.Lang.Object
	{
		internal readonly Context context;
		internal View content;
		internal string Title;

		public Dialog(Context context) => this.context = context;

		public void SetContentView(int layoutResID) => content = ResourceFiles.Inflate(context, layoutResID);
		public void SetTitle(string title) => Title = title;
		public T FindViewById<T>(int id) where T : View => content?.FindViewById<T>(id);

		public void Show()
		{
			if (!Device.Dialogs.Contains(this))
				Device.Dialogs.Add(this);
		}

		public void Dismiss() => Device.Dialogs.Remove(this);
		public void Cancel() => Dismiss();
	}

	public class AlertDialog : Dialog
	{
		internal string message;
		internal readonly (string text, EventHandler<DialogClickEventArgs> handler)[] buttons = new (string, EventHandler<DialogClickEventArgs>)[2];

		AlertDialog(Context context) : base(context) { }

		public void SetMessage(string message) => this.message = message;
		public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => buttons[0] = (text, handler);
		public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => buttons[1] = (text, handler);

		/// <summary>A button press runs its handler, then the dialog goes, as Android does.</summary>
		internal void Press(int n)
		{
			buttons[n - 1].handler?.Invoke(this, new DialogClickEventArgs());
			Dismiss();
		}

		public class Builder
		{
			readonly Context context;
			public Builder(Context context) => this.context = context;
			public AlertDialog Create() => new AlertDialog(context);
		}
	}

	public class Notification
	{
		public string Title { get; private set; }
		public string Text { get; private set; }
		public IReadOnlyList<string> Lines { get; private set; } = new List<string>();
		public PendingIntent ContentIntent { get; private set; }

		public class Builder
		{
			readonly Notification notification = new Notification();

			public Builder(Context context) { }

			/// <summary>
			/// These five setters ignore their values in this stub and store nothing, whereas
			/// Android's builder keeps the icon, vibration, color, sound and priority on the
			/// notification.
			/// </summary>
			public Builder SetSmallIcon(int icon) => this;
			public Builder SetVibrate(long[] pattern) => this;
			public Builder SetColor(int argb) => this;
			public Builder SetSound(Android.Net.Uri sound) => this;
			public Builder SetPriority(int pri) => this;
			public Builder SetContentText(string text) { notification.Text = text; return this; }
			public Builder SetContentTitle(string title) { notification.Title = title; return this; }
			public Builder SetStyle(Style style) { notification.Lines = ((InboxStyle)style).lines; return this; }
			public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
			public Notification Build() => (Notification)notification.MemberwiseClone();
		}

		public abstract class Style { }

		public class InboxStyle : Style
		{
			internal readonly List<string> lines = new List<string>();
			public InboxStyle AddLine(string cs) { lines.Add(cs); return this; }
			/// <summary>
			/// This stub appends the summary as one more line, unlike Android, where the summary is
			/// kept apart from the added lines.
			/// </summary>
			public InboxStyle SetSummaryText(string cs) { lines.Add(cs); return this; }
		}
	}

	public class NotificationManager : Java.Lang.Object
	{
		internal NotificationManager() { }
		public void Notify(int id, Notification notification) => Device.Notifications[id] = notification;
		public void CancelAll() => Device.Notifications.Clear();
	}

	public enum PendingIntentFlags { UpdateCurrent = 134217728 }

	public class PendingIntent
	{
		public Intent Intent { get; private set; }
		/// <summary>
		/// This stub ignores the request code and flags and returns a new object each call, unlike
		/// Android, where UpdateCurrent updates a matching existing PendingIntent with the new
		/// extras.
		/// </summary>
		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = intent };
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
	}
}
