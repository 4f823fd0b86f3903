// Stand-in for Android.Views (Mono.Android): the view tree built from layouts, its events, menus and
// window flags.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
	public class View : Java.Lang.Object
	{
		public int Id { get; set; }
		public ViewStates Visibility { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Clickable { get; set; } = true;

		public event EventHandler Click;
		public event EventHandler<LongClickEventArgs> LongClick;
		public event EventHandler<FocusChangeEventArgs> FocusChange;

		public virtual T FindViewById<T>(int id) where T : View => Id == id ? this as T : null;
		/// <summary>
		/// These three setters ignore their arguments and change nothing in this stub, so
		/// backgrounds and padding are not kept as they are on Android.
		/// </summary>
		public void SetBackgroundResource(int resid) { }
		public void SetBackgroundColor(Color color) { }
		public void SetPadding(int left, int top, int right, int bottom) { }

		public virtual bool PerformClick()
		{
			Click?.Invoke(this, EventArgs.Empty);
			return Click != null;
		}

		public bool PerformLongClick()
		{
			LongClick?.Invoke(this, new LongClickEventArgs(true));
			return LongClick != null;
		}

		public class LongClickEventArgs : EventArgs
		{
			public LongClickEventArgs(bool handled) => Handled = handled;
			public bool Handled { get; set; }
		}

		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs(bool hasFocus) => HasFocus = hasFocus;
			public bool HasFocus { get; }
		}

		public class KeyEventArgs : EventArgs
		{
			public bool Handled { get; set; }
			public KeyEvent Event { get; }
			public Keycode KeyCode { get; }
		}
	}

	public class ViewGroup : View
	{
		internal readonly List<View> children = new List<View>();

		public void AddView(View child) => children.Add(child);

		public override T FindViewById<T>(int id)
		{
			if (Id == id && this is T self)
				return self;
			foreach (var child in children)
				if (child.FindViewById<T>(id) is T found)
					return found;
			return null;
		}

		public class LayoutParams { }

		public class MarginLayoutParams : LayoutParams
		{
			public void SetMargins(int left, int top, int right, int bottom) { }
		}
	}

	public class LayoutInflater
	{
		readonly Context context;
		internal LayoutInflater(Context context) => this.context = context;
		/// <summary>
		/// The root argument is ignored and the new view comes back unattached, whereas Android
		/// adds it to a non-null root and returns that root.
		/// </summary>
		public View Inflate(int resource, ViewGroup root) => ResourceFiles.Inflate(context, resource);
	}

	public class Window
	{
		public void AddFlags(WindowManagerFlags flags) { }
	}

	public class MotionEvent
	{
		/// <summary>
		/// Both coordinates are always 0 in this stub, where Android reports the touch position.
		/// </summary>
		public float GetX() => 0;
		public float GetY() => 0;
	}

	public class KeyEvent
	{
		public KeyEventActions Action { get; }
	}

	public interface IMenu
	{
		IMenuItem GetItem(int index);
	}

	public interface IMenuItem
	{
		IMenuItem SetVisible(bool visible);
		Java.Lang.ICharSequence TitleFormatted { get; }
	}

	internal class Menu : IMenu
	{
		internal readonly List<MenuItem> items = new List<MenuItem>();
		public IMenuItem GetItem(int index) => items[index];
	}

	internal class MenuItem : IMenuItem, Java.Lang.ICharSequence
	{
		internal string title;
		internal bool visible = true;
		public IMenuItem SetVisible(bool visible) { this.visible = visible; return this; }
		public Java.Lang.ICharSequence TitleFormatted => this;
		public override string ToString() => title;
	}

	public class MenuInflater
	{
		public void Inflate(int menuRes, IMenu menu) => ResourceFiles.InflateMenu(menuRes, menu);
	}

	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
	public enum WindowFeatures { NoTitle = 1 }
	[Flags] public enum WindowManagerFlags { Fullscreen = 0x400, DrawsSystemBarBackgrounds = int.MinValue }
	[Flags] public enum SoftInput { StateHidden = 2, AdjustResize = 0x10 }
	[Flags] public enum GravityFlags { Left = 3, Right = 5, Center = 17 }
	public enum KeyEventActions { Down = 0 }
	public enum Keycode { Enter = 66 }
}
