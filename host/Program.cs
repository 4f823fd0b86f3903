// The example that does Android's part: starts the launcher activity, then reads one command a line
// from standard input (see README.md), passes it to the device stand-in and prints what changed.
using Android;

var commands = new Dictionary<string, Action<string[]>>
{
	["screen"] = a => Console.Write(Device.Screen()),
	["tap"] = a => Device.Tap(a[1]),
	["longtap"] = a => Device.LongTap(a[1]),
	["type"] = a => Device.Type(a[1], string.Join(" ", a.Skip(2))),
	["check"] = a => Device.Check(a[1]),
	["item"] = a => Device.Item(a[1], int.Parse(a[2])),
	["row"] = a => Device.Row(a[1], int.Parse(a[2]), a[3]),
	["rowlong"] = a => Device.Row(a[1], int.Parse(a[2]), a[3], true),
	["button"] = a => Device.Button(int.Parse(a[1])),
	["menu"] = a => Device.MenuItem(string.Join(" ", a.Skip(1))),
	["back"] = a => Device.Back(),
	["start"] = a => Device.Start(a[1], Extras(a.Skip(2))),
	["network"] = a => Device.Network(a[1] == "on"),
	["broadcast"] = a => Device.Broadcast(a[1], Extras(a.Skip(2))),
	["notifications"] = a =>
	{
		foreach (var n in Device.Notifications.Values)
			Console.WriteLine($"notification: {n.Title} | {n.Text}" + string.Concat(n.Lines.Select(l => "\n  " + l)));
	},
	["notification"] = a => Device.TapNotification(int.Parse(a[1])),
};

// The app's Personal folder is HOME, as .NET takes it from XDG_DOCUMENTS_DIR.
Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Environment.GetEnvironmentVariable("HOME"));
Run(() => Device.Launch(typeof(Bravarel.SplashActivity).Assembly));
string line;
while ((line = Console.ReadLine()) != null)
{
	var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (words.Length == 0)
		continue;
	if (commands.TryGetValue(words[0], out var command))
		Run(() => command(words));
	else
		Console.WriteLine("unknown command: " + words[0]);
}

static Dictionary<string, string> Extras(IEnumerable<string> pairs) => pairs.Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "");

static void Run(Action action)
{
	try { action(); }
	catch (Exception e) { Console.WriteLine("error: " + e.Message); }
	foreach (var output in Device.Output)
		Console.WriteLine(output);
	Device.Output.Clear();
}
