// Stand-in for the Android device and system (not part of Android's API): the activity stack, the
// UI thread, dialogs, toasts, notifications, broadcasts and the network state. The host example and
// the tests drive the app through it, as a user and the system would.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android
{
	public static class Device
	{
		static readonly Looper looper = new Looper();
		static Assembly app;
		static object shownTop;
		internal static readonly List<Activity> Stack = new List<Activity>();
		internal static readonly List<Dialog> Dialogs = new List<Dialog>();
		internal static PopupMenu Menu;
		internal static readonly List<(BroadcastReceiver receiver, IntentFilter filter, Context context)> Receivers = new List<(BroadcastReceiver, IntentFilter, Context)>();
		internal static readonly NotificationManager NotificationManager = new NotificationManager();
		/// <summary>What the screen shows that the host prints after each command (toasts, intents leaving the app, errors).</summary>
		public static readonly List<string> Output = new List<string>();
		public static readonly SortedDictionary<int, Notification> Notifications = new SortedDictionary<int, Notification>();

		/// <summary>The device's network state, switched by the host.</summary>
		public static bool Online { get; set; } = true;

		public static Activity Top => Stack.Count == 0 ? null : Stack[Stack.Count - 1];
		/// <summary>The last dialog shown over the top activity (a dialog shows in its activity's window).</summary>
		public static Dialog TopDialog => Dialogs.LastOrDefault(d => d.context == Top);

		internal static Assembly App => app ??= AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>() != null);

		/// <summary>Runs an action on the UI thread, then runs that thread until it is idle.</summary>
		public static void Run(Action action)
		{
			var previous = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(looper);
			try
			{
				action?.Invoke();
				looper.RunUntilIdle();
			}
			finally { SynchronizationContext.SetSynchronizationContext(previous); }
			if (Top != shownTop)
			{
				shownTop = Top;
				Output.Add("activity: " + (Top == null ? "none" : Top.GetType().Name));
			}
		}

		internal static void Post(Action action) => looper.Post(_ => action(), null);

		/// <summary>Starts the activity marked MainLauncher = true, as the launcher does.</summary>
		public static void Launch(Assembly application)
		{
			app = application;
			var launcher = application.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			Run(() => StartActivity(new Intent(Application.Context, launcher)));
		}

		/// <summary>Starts an activity of the app with string extras, as `am start` does.</summary>
		public static void Start(string activity, IDictionary<string, string> extras = null)
		{
			var type = App.GetTypes().First(t => t.Name == activity && typeof(Activity).IsAssignableFrom(t));
			var intent = new Intent(Application.Context, type);
			foreach (var e in extras ?? new Dictionary<string, string>())
				intent.PutExtra(e.Key, e.Value);
			Run(() => StartActivity(intent));
		}

		internal static void StartActivity(Intent intent)
		{
			if (intent.Component == null)
			{
				Output.Add("intent: " + intent);
				return;
			}
			Post(() => Create(intent));
		}

		static void Create(Intent intent)
		{
			var flags = intent.Flags;
			if (flags.HasFlag(ActivityFlags.ClearTask))
				foreach (var a in Stack.ToList())
					Remove(a);
			else if (flags.HasFlag(ActivityFlags.ClearTop))
			{
				int i = Stack.FindLastIndex(a => a.GetType() == intent.Component);
				if (i >= 0)
				{
					while (Stack.Count - 1 > i)
						Remove(Top);
					if (flags.HasFlag(ActivityFlags.SingleTop))
					{
						Top.NewIntent(intent);
						Top.Resume();
						return;
					}
					Remove(Top);
				}
			}
			var below = Top;
			below?.Pause();
			if (below != null && below.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
				Remove(below);
			var activity = (Activity)Activator.CreateInstance(intent.Component);
			activity.Intent = intent;
			Stack.Add(activity);
			activity.Create();
			if (!activity.IsFinishing)
				activity.Resume();
		}

		internal static void Remove(Activity activity)
		{
			if (!Stack.Contains(activity))
				return;
			bool wasTop = activity == Top;
			activity.Pause();
			Stack.Remove(activity);
			Dialogs.RemoveAll(d => d.context == activity);
			Receivers.RemoveAll(r => r.context == activity);
			if (wasTop)
				Top?.Resume();
		}

		internal static void SendBroadcast(Intent intent)
		{
			Post(() =>
			{
				foreach (var r in Receivers.Where(r => r.filter.actions.Contains(intent.Action)).ToList())
					r.receiver.OnReceive(r.context, intent);
				foreach (var t in App.GetTypes().Where(t => t.GetCustomAttribute<BroadcastReceiverAttribute>() != null && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action))))
					((BroadcastReceiver)Activator.CreateInstance(t)).OnReceive(Application.Context, intent);
			});
		}

		/// <summary>Switches the device's connectivity and tells the system's receivers.</summary>
		public static void Network(bool on)
		{
			Online = on;
			Broadcast("android.net.conn.CONNECTIVITY_CHANGE");
		}

		public static void Broadcast(string action, IDictionary<string, string> extras = null)
		{
			var intent = new Intent(action);
			foreach (var e in extras ?? new Dictionary<string, string>())
				intent.PutExtra(e.Key, e.Value);
			Run(() => SendBroadcast(intent));
		}

		/// <summary>Taps notification number n (0 is the first in id order): starts its PendingIntent.</summary>
		public static void TapNotification(int n) => Run(() => StartActivity(Notifications.Values.ElementAt(n).ContentIntent.Intent));

		/// <summary>The view with that resource id name in the top dialog, else in the top activity.</summary>
		public static View Find(string id)
		{
			int value = id == "list" ? Android.Resource.Id.List : ResourceFiles.Id("id", id);
			var root = TopDialog != null ? TopDialog.content : Top?.content;
			return (value == 0 ? null : root?.FindViewById<View>(value)) ?? throw new ArgumentException("no view " + id + " on the screen");
		}

		public static void Tap(string id) => Run(() => Click(Find(id)));

		public static void LongTap(string id) => Run(() => Find(id).PerformLongClick());

		public static void Type(string id, string text) => Run(() => ((TextView)Find(id)).Text = text);

		public static void Check(string id) => Run(() => Click(Find(id)));

		static void Click(View view)
		{
			if (view.Enabled && view.Clickable)
				view.PerformClick();
		}

		public static void Item(string list, int n) => Run(() => ((ListView)Find(list)).PerformItemClick(n));

		/// <summary>Clicks (or long-clicks) the view with that id inside row n of a list.</summary>
		public static void Row(string list, int n, string id, bool longClick = false)
		{
			Run(() =>
			{
				var view = ((ListView)Find(list)).Rows[n].FindViewById<View>(ResourceFiles.Id("id", id));
				if (longClick)
					view.PerformLongClick();
				else
					Click(view);
			});
		}

		/// <summary>Presses button 1 or 2 of the top AlertDialog.</summary>
		public static void Button(int n) => Run(() => ((AlertDialog)TopDialog).Press(n));

		public static void MenuItem(string title) => Run(() =>
		{
			var menu = Menu;
			Menu = null;
			menu.Select(title);
		});

		public static void Back() => Run(() =>
		{
			if (Menu != null)
				Menu = null;
			else if (TopDialog != null)
				TopDialog.Cancel();
			else
				Top?.OnBackPressed();
		});

		/// <summary>The top dialog, or else the top activity, one line per view in layout order.</summary>
		public static string Screen()
		{
			var text = new StringBuilder();
			if (Menu != null)
				text.AppendLine("menu: " + string.Join(" | ", Menu.menu.items.Where(i => i.visible).Select(i => i.title)));
			if (TopDialog is Dialog d)
			{
				text.AppendLine("dialog: " + d.Title);
				if (d is AlertDialog a)
				{
					text.AppendLine("  " + a.message);
					for (int i = 0; i < 2; i++)
						if (a.buttons[i].text != null)
							text.AppendLine($"  button {i + 1}: {a.buttons[i].text}");
				}
				Describe(d.content, "  ", text);
			}
			else if (Top != null)
			{
				text.AppendLine(Top.GetType().Name);
				Describe(Top.content, "  ", text);
			}
			return text.ToString();
		}

		static void Describe(View view, string indent, StringBuilder text)
		{
			if (view == null)
				return;
			var line = indent + view.GetType().Name;
			if (view.Id != 0)
				line += " " + ResourceFiles.Name(view.Id);
			if (view is TextView t)
				line += !string.IsNullOrEmpty(t.Text) ? " \"" + t.Text + "\"" : t.Hint != null ? " hint \"" + t.Hint + "\"" : "";
			if (view is CompoundButton c)
				line += c.Checked ? " [x]" : " [ ]";
			if (view.Visibility != ViewStates.Visible)
				line += " (" + view.Visibility.ToString().ToLower() + ")";
			text.AppendLine(line);
			if (view is ViewGroup g)
				foreach (var child in g.children)
					Describe(child, indent + "  ", text);
			if (view is ListView list)
				for (int i = 0; i < list.Rows.Count; i++)
				{
					text.AppendLine(indent + "  row " + i);
					Describe(list.Rows[i], indent + "    ", text);
				}
		}

		/// <summary>The one UI thread: callbacks posted to it run in order until nothing is left to do.</summary>
		sealed class Looper : SynchronizationContext
		{
			readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
			int pending;

			public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

			public override void Send(SendOrPostCallback d, object state) => d(state);

			public override void OperationStarted() => Interlocked.Increment(ref pending);

			public override void OperationCompleted()
			{
				Interlocked.Decrement(ref pending);
				queue.Add((null, null));
			}

			public override SynchronizationContext CreateCopy() => this;

			public void RunUntilIdle()
			{
				var deadline = DateTime.UtcNow.AddSeconds(60);
				while (queue.TryTake(out var item, pending > 0 ? 100 : 0) || (pending > 0 && DateTime.UtcNow < deadline))
				{
					if (item.callback == null)
						continue;
					try { item.callback(item.state); }
					catch (Exception e)
					{
						Output.Add("error: " + e.GetBaseException().Message);
					}
				}
			}
		}
	}
}
