// Stand-in for Android's resource system: finds the app's Resource class through its ResourceDesigner
// attribute, reads the strings of Resources/values, inflates Resources/layout and Resources/menu files
// (copied beside the app), and builds views by element name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android
{
	internal static class ResourceFiles
	{
		static readonly XNamespace ns = "http://schemas.android.com/apk/res/android";
		static Dictionary<string, string> strings;

		static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

		static Type Kind(string type)
		{
			var resource = Device.App.GetType(Device.App.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>().FullName);
			return resource.GetNestedType(type == "anim" ? "Animation" : char.ToUpper(type[0]) + type.Substring(1));
		}

		/// <summary>The constant of that name, 0 when there is none (as GetIdentifier answers).</summary>
		internal static int Id(string type, string name) => (int?)Kind(type)?.GetField(name)?.GetValue(null) ?? 0;

		internal static string Name(int id, string type = "id") => Kind(type)?.GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name ?? (id == Android.Resource.Id.List ? "list" : id.ToString());

		internal static string PackageName => (string)XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml")).Root.Attribute("package");

		internal static string String(int id)
		{
			strings ??= Directory.GetFiles(Path.Combine(Folder, "values"), "*.xml").SelectMany(f => XDocument.Load(f).Root.Elements("string"))
				.ToDictionary(e => (string)e.Attribute("name"), e => e.Value.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n"));
			string name = id == 0 ? null : Name(id, "string");
			// A missing string throws an InvalidOperationException whose message carries the Java
			// exception's name, not Android's Resources.NotFoundException type.
			return name != null && strings.TryGetValue(name, out var value) ? value : throw new InvalidOperationException($"Resources$NotFoundException: String resource ID #0x{id:x}");
		}

		static string Text(string value) => value != null && value.StartsWith("@string/") ? String(Id("string", value.Substring(8))) : value;

		internal static View Inflate(Context context, int layout)
		{
			return Build(XDocument.Load(Path.Combine(Folder, "layout", Name(layout, "layout") + ".axml")).Root, null);
		}

		static View Build(XElement element, ViewGroup parent)
		{
			string name = element.Name.LocalName;
			Type type = name.Contains('.') ? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
				: name == "View" ? typeof(View) : typeof(View).Assembly.GetType("Android.Widget." + name);
			// An element that names no known class becomes a LinearLayout if it has children, or
			// else a plain View, where Android's inflater fails on an unknown class.
			var view = (View)Activator.CreateInstance(type ?? (element.HasElements ? typeof(LinearLayout) : typeof(View)));
			view.LayoutParameters = parent is RelativeLayout ? new RelativeLayout.LayoutParams() : new ViewGroup.MarginLayoutParams();
			string id = (string)element.Attribute(ns + "id");
			if (id != null)
				view.Id = id == "@android:id/list" ? Android.Resource.Id.List : Id("id", id.Substring(id.IndexOf('/') + 1));
			view.Visibility = (string)element.Attribute(ns + "visibility") switch { "gone" => ViewStates.Gone, "invisible" => ViewStates.Invisible, _ => ViewStates.Visible };
			if (view is TextView text)
			{
				text.Text = Text((string)element.Attribute(ns + "text")) ?? "";
				text.Hint = Text((string)element.Attribute(ns + "hint"));
			}
			if (view is CompoundButton button)
				button.Checked = (string)element.Attribute(ns + "checked") == "true";
			if (view is ViewGroup group)
				foreach (var child in element.Elements())
					group.AddView(Build(child, group));
			return view;
		}

		internal static void InflateMenu(int menu, IMenu into)
		{
			foreach (var item in XDocument.Load(Path.Combine(Folder, "menu", Name(menu, "menu") + ".xml")).Root.Elements("item"))
				((Menu)into).items.Add(new MenuItem { title = Text((string)item.Attribute(ns + "title")) });
		}
	}

	/// <summary>Android's own resources used by the app.</summary>
	public static class Resource
	{
		public static class Id
		{
			public const int List = 16908298;
		}
	}
}
