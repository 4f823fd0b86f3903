// Stand-in for Android.Widget (Mono.Android): the widgets, list views and adapters, toasts and popup
// menus that the app uses.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Widget
{
	public interface IListAdapter
	{
		int Count { get; }
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
	{
		internal readonly List<ListView> observers = new List<ListView>();

		public abstract int Count { get; }
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);

		public virtual void NotifyDataSetChanged() => observers.ForEach(list => list.rows = null);
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int position] { get; }
	}

	public class AdapterView : ViewGroup
	{
		/// <summary>
		/// This is always 0 in this stub, where Android reports the first row on screen after
		/// scrolling.
		/// </summary>
		public int FirstVisiblePosition => 0;
		public event EventHandler<ItemClickEventArgs> ItemClick;

		/// <summary>
		/// The row's position is also passed as its id in this stub, while Android passes the
		/// adapter's GetItemId for that row.
		/// </summary>
		internal void PerformItemClick(int position, View view) => ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, position));

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
			{
				View = view;
				Position = position;
			}

			public View View { get; }
			public int Position { get; }
		}
	}

	public class AbsListView : AdapterView
	{
		public class ScrollStateChangedEventArgs : EventArgs
		{
			public AbsListView View { get; }
		}
	}

	public class ListView : AbsListView
	{
		IListAdapter adapter;
		internal List<View> rows;

		public Android.Graphics.Drawables.Drawable Divider { get; set; }

		public IListAdapter Adapter
		{
			get => adapter;
			set
			{
				(adapter as BaseAdapter)?.observers.Remove(this);
				adapter = value;
				(adapter as BaseAdapter)?.observers.Add(this);
				rows = null;
			}
		}

		/// <summary>The row views, built from the adapter when the list is drawn.</summary>
		internal List<View> Rows => rows ??= Enumerable.Range(0, adapter?.Count ?? 0).Select(i => adapter.GetView(i, null, this)).ToList();

		internal void PerformItemClick(int position) => PerformItemClick(position, Rows[position]);
	}

	public class TextView : View
	{
		public string Text { get; set; } = "";
		public string Hint { get; set; }
		public GravityFlags Gravity { get; set; }
		public void SetTextColor(Color color) { }
	}

	public class EditText : TextView { }

	public class Button : TextView { }

	public class CompoundButton : Button
	{
		bool isChecked;

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public bool Checked
		{
			get => isChecked;
			set
			{
				if (isChecked == value)
					return;
				isChecked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
			}
		}

		/// <summary>A tap toggles the box, then runs the click handlers.</summary>
		public override bool PerformClick()
		{
			Checked = !Checked;
			return base.PerformClick();
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked) => IsChecked = isChecked;
			public bool IsChecked { get; }
		}
	}

	public class CheckBox : CompoundButton { }

	public class ImageView : View
	{
		internal string uri;
	}

	public class ProgressBar : View { }

	public class LinearLayout : ViewGroup
	{
		public void SetGravity(GravityFlags gravity) { }
	}

	public class RelativeLayout : ViewGroup
	{
		public void SetGravity(GravityFlags gravity) { }

		public new class LayoutParams : MarginLayoutParams { }
	}

	public enum ToastLength { Short = 0, Long = 1 }

	public class Toast
	{
		string text;

		/// <summary>
		/// The context and the duration are ignored in this stub, and only the text is kept for
		/// Show.
		/// </summary>
		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };

		public void Show() => Device.Output.Add("toast: " + text);
	}

	public class PopupMenu : Java.Lang.Object
	{
		internal readonly Menu menu = new Menu();

		public PopupMenu(Context context, View anchor) { }

		public MenuInflater MenuInflater { get; } = new MenuInflater();
		public IMenu Menu => menu;
		public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

		public void Show() => Device.Menu = this;

		internal void Select(string title) => MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(menu.items.First(i => i.visible && i.title == title)));

		public class MenuItemClickEventArgs : EventArgs
		{
			public MenuItemClickEventArgs(IMenuItem item) => Item = item;
			public IMenuItem Item { get; }
		}
	}
}
