// Stand-in for the rest of Mono.Android that the app names: Android.OS, Graphics, Net, Media, Util,
// Runtime and the Java.* bindings; namespaces that the app only names in using lines are declared, holding no type of their own.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Android.OS
{
	public class Bundle
	{
		internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public void PutBoolean(string key, bool value) => values[key] = value;
		public bool ContainsKey(string key) => values.ContainsKey(key);
		public string GetString(string key) => values.TryGetValue(key, out var v) ? v as string : null;
		public Java.IO.ISerializable GetSerializable(string key) => values.TryGetValue(key, out var v) ? new Java.Lang.Boxed(v) : null;
	}
}

namespace Android.Graphics
{
	public struct Color
	{
		readonly int argb;
		Color(int argb) => this.argb = argb;

		public static Color White => new Color(unchecked((int)0xFFFFFFFF));
		public static Color Black => new Color(unchecked((int)0xFF000000));
		public static Color LightGray => new Color(unchecked((int)0xFFD3D3D3));

		public static Color ParseColor(string colorString)
		{
			// Only the "#RRGGBB" and "#AARRGGBB" forms are read. Android also accepts color names
			// such as "red", which throw a FormatException from uint.Parse in this stub.
			uint value = uint.Parse(colorString.Substring(1), NumberStyles.HexNumber);
			return new Color(unchecked((int)(colorString.Length == 7 ? value | 0xFF000000 : value)));
		}

		public static Color HSVToColor(float[] hsv)
		{
			float h = hsv[0] / 60, s = hsv[1], v = hsv[2], c = v * s, x = c * (1 - Math.Abs(h % 2 - 1)), m = v - c;
			var (r, g, b) = (int)h switch { 0 => (c, x, 0f), 1 => (x, c, 0f), 2 => (0f, c, x), 3 => (0f, x, c), 4 => (x, 0f, c), _ => (c, 0f, x) };
			return new Color(unchecked((int)0xFF000000) | (int)((r + m) * 255) << 16 | (int)((g + m) * 255) << 8 | (int)((b + m) * 255));
		}

		public static implicit operator int(Color color) => color.argb;
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object { }
}

namespace Android.Net
{
	public abstract class Uri : Java.Lang.Object
	{
		public static Uri Parse(string uriString) => new StringUri(uriString);

		sealed class StringUri : Uri
		{
			readonly string text;
			public StringUri(string text) => this.text = text;
			public override string ToString() => text;
		}
	}

	public class ConnectivityManager : Java.Lang.Object
	{
		public NetworkInfo ActiveNetworkInfo => Device.Online ? new NetworkInfo() : null;
	}

	public class NetworkInfo : Java.Lang.Object
	{
		public bool IsConnected => Device.Online;
	}
}

namespace Android.Media
{
	public enum RingtoneType { Notification = 2 }

	public class RingtoneManager
	{
		/// <summary>
		/// The stub ignores the context and the type and always gives this one fixed URI, where
		/// Android reads the sound chosen in the settings.
		/// </summary>
		public static Android.Net.Uri GetActualDefaultRingtoneUri(Android.Content.Context context, RingtoneType type) => Android.Net.Uri.Parse("content://settings/system/notification_sound");
	}
}

namespace Android.Util
{
	public class DisplayMetrics
	{
		/// <summary>
		/// The density is fixed at 1 in this stub, where Android reports the screen's real density,
		/// for example 2 on an xhdpi screen.
		/// </summary>
		public float Density => 1;
	}

	public static class Log
	{
		/// <summary>
		/// Nothing is written and 0 is returned in this stub, while Android writes the message to
		/// logcat and returns the number of bytes written.
		/// </summary>
		public static int Info(string tag, string msg) => 0;
	}
}

namespace Android.Runtime
{
	/// <summary>Names the app's Resource class, as Xamarin's Resource.designer.cs does.</summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	public sealed class ResourceDesignerAttribute : Attribute
	{
		public ResourceDesignerAttribute(string fullName) => FullName = fullName;
		public string FullName { get; }
		public bool IsApplication { get; set; }
	}
}

namespace Java.Lang
{
	public class Object { }

	public interface ICharSequence { }

	internal sealed class Boxed : Object, Java.IO.ISerializable
	{
		readonly object value;
		public Boxed(object value) => this.value = value;
		public override string ToString() => value is bool b ? (b ? "true" : "false") : value?.ToString();
	}
}

namespace Java.IO
{
	public interface ISerializable { }
}

namespace Java.Net
{
	public class InetAddress : Java.Lang.Object
	{
		public static InetAddress GetByName(string host)
		{
			System.Net.Dns.GetHostAddresses(host);
			return new InetAddress();
		}
	}
}

namespace Android.Database { internal static class Declared { } }
namespace Android.Database.Sqlite { internal static class Declared { } }
namespace Android.Net.Wifi { internal static class Declared { } }
namespace Android.Preferences { internal static class Declared { } }
namespace Android.Provider { internal static class Declared { } }
namespace Android.Support.V4.Widget { internal static class Declared { } }
namespace Android.Support.V7.App { internal static class Declared { } }
namespace Android.Support.V7.Widget { internal static class Declared { } }
namespace Android.Text { internal static class Declared { } }
namespace Android.Views.InputMethods { internal static class Declared { } }
namespace Android.Webkit { internal static class Declared { } }
namespace Java.Security.Cert { internal static class Declared { } }
namespace Java.Util { internal static class Declared { } }
namespace Java.Util.Concurrent.Atomic { internal static class Declared { } }
namespace Java.Util.Zip { internal static class Declared { } }
