// Stand-in for the app's Azure Mobile Services backend (its tables and its 53 custom APIs), run in
// process: one store of JSON rows, shared through the file that BACKEND_STORE names when it is set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices
{
	static class Backend
	{
		static readonly object gate = new object();
		/// <summary>A new store starts with the offers of MobileServices/Offres.json.</summary>
		static JObject tables = new JObject { ["Offres"] = JArray.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "MobileServices", "Offres.json"))) };
		static string stored;

		/// <summary>Runs one call against the store at once (loaded before, saved after a change), as a completed or faulted task.</summary>
		internal static Task<T> Run<T>(Func<T> call)
		{
			lock (gate)
			{
				try
				{
					if (!Android.Device.Online)
						throw new HttpRequestException("Network is unreachable");
					string path = Environment.GetEnvironmentVariable("BACKEND_STORE");
					using var held = string.IsNullOrEmpty(path) ? null : Lock(path);
					if (held != null && File.Exists(path))
						tables = JObject.Load(new JsonTextReader(new StringReader(stored = File.ReadAllText(path))) { DateParseHandling = DateParseHandling.None });
					T result = call();
					if (held != null && tables.ToString() is string text && text != stored)
					{
						string temp = path + "." + Environment.ProcessId + ".tmp";
						File.WriteAllText(temp, text);
						File.Move(temp, path, true);
						stored = text;
					}
					return Task.FromResult(result);
				}
				catch (Exception e)
				{
					return Task.FromException<T>(e);
				}
			}
		}

		/// <summary>Keeps the other phones' processes out of the store file while one call runs.</summary>
		static FileStream Lock(string path)
		{
			for (int i = 0; ; i++)
				try { return new FileStream(path + ".lock", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None); }
				catch (IOException) when (i < 500) { Thread.Sleep(10); }
		}

		/// <summary>
		/// A table with no array yet reads as an empty list here, whereas the Mobile Services
		/// service answers a query on a table it does not have with a 404 error.
		/// </summary>
		internal static List<JObject> Rows(string table) => (tables[table] as JArray)?.Children<JObject>().ToList() ?? new List<JObject>();

		/// <summary>A row's key: its member named id, in any case (Message has Id).</summary>
		static JProperty IdOf(JObject row) => row?.Properties().FirstOrDefault(p => string.Equals(p.Name, "id", StringComparison.OrdinalIgnoreCase));

		internal static string Key(JObject row) => (string)IdOf(row)?.Value;

		internal static JObject Add(string table, JObject row)
		{
			var id = IdOf(row);
			if (id == null)
				row.AddFirst(id = new JProperty("id", null));
			if (string.IsNullOrEmpty((string)id.Value))
				id.Value = Guid.NewGuid().ToString("N");
			((JArray)(tables[table] ??= new JArray())).Add(row);
			return row;
		}

		/// <summary>
		/// A missing row throws a plain InvalidOperationException here. The real client raises
		/// MobileServiceInvalidOperationException from the service's 404 reply.
		/// </summary>
		internal static JObject Existing(string table, string id) =>
			Rows(table).FirstOrDefault(r => Key(r) == id) ?? throw new InvalidOperationException("Error: An item with id '" + id + "' does not exist.");

		/// <summary>
		/// An unknown API name throws a plain InvalidOperationException here, where the real client
		/// raises MobileServiceInvalidOperationException from a 404 reply.
		/// </summary>
		internal static JToken Invoke(string name, JObject body, string user) =>
			(apis.TryGetValue(name, out var api) ? api(body, user) : throw new InvalidOperationException("Error: The custom API '" + name + "' does not exist.")).DeepClone();

		static string S(JToken row, string key) => (string)row?[key];

		static JObject Message(string message) => new JObject { ["message"] = message };

		static JObject Find(string table, string key, string value) => Rows(table).FirstOrDefault(r => S(r, key) == value);

		static JObject Code(string id) => Rows("Plaque").FirstOrDefault(r => Key(r) == id);

		static int Remove(string table, Func<JObject, bool> test)
		{
			var gone = Rows(table).Where(test).ToList();
			gone.ForEach(r => r.Remove());
			return gone.Count;
		}

		static long Now() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

		static string Status(JObject code) => code == null ? "NOCOD" : S(code, "status");

		static bool Blocked(string who, string whom) => Rows("Block").Any(r => S(r, "idwhoblocked") == who && S(r, "idwhohasbeenblocked") == whom);

		static JToken Inscription(JObject b)
		{
			if ((S(b, "motdepasse") ?? "").Length < 6)
				return Message("MDP6");
			if (Find("Account", "email", S(b, "email")) != null)
				return Message("MAILUSED");
			if (Find("Account", "identifiant", S(b, "identifiant")) != null)
				return Message("PSEUDO");
			Add("Account", new JObject { ["email"] = b["email"], ["motdepasse"] = b["motdepasse"], ["identifiant"] = b["identifiant"], ["registrationId"] = b["registrationid"], ["salt"] = "" });
			return Message("OK");
		}

		static JToken Connection(JObject b)
		{
			var a = Rows("Account").FirstOrDefault(r => S(r, "email") == S(b, "email") && S(r, "motdepasse") == S(b, "motdepasse"));
			if (a == null)
				return Message("ERREUR");
			a["registrationId"] = b["registrationid"];
			return new JObject { ["userId"] = Key(a), ["id"] = Key(a), ["email"] = a["email"], ["identifiant"] = a["identifiant"], ["salt"] = a["salt"], ["idstripe"] = a["idstripe"], ["nbcode"] = a["nbcode"] };
		}

		/// <summary>motdepasse checks the password; motdepasseoublie (change = true) stores the new one,
		/// or, for a forgotten one (no getemail "false"), one of its own that would be mailed (no mail here).</summary>
		static JToken Password(JObject b, bool change)
		{
			var a = Find("Account", "email", S(b, "email"));
			string password = change && S(b, "getemail") != "false" ? Guid.NewGuid().ToString("N")[..8] : S(b, "motdepasse") ?? "";
			if (a == null || password.Length < 6)
				return Message(a == null ? "MAIL" : "MDP6");
			if (change)
				a["motdepasse"] = password;
			return Message(change || S(a, "motdepasse") == password ? "OK" : "MDP");
		}

		static JToken InsertPlaque(JObject b)
		{
			string plaque = S(b, "plaque"), owner = S(b, "idUtilisateur");
			if (string.IsNullOrEmpty(plaque) || string.IsNullOrEmpty(owner))
				return Message("ERROR");
			if (Find("Plaque", "plaque", plaque) != null)
				return Message("IMP");
			int limit = int.TryParse(S(Find("Account", "id", owner), "nbcode"), out int n) ? n : 2;
			if (Rows("Plaque").Count(r => S(r, "idUtilisateur") == owner && (int?)r["status"] != 0) >= limit)
				return Message("TAKEN");
			var row = Add("Plaque", new JObject { ["plaque"] = plaque, ["pays"] = b["pays"], ["categorie"] = b["categorie"], ["idUtilisateur"] = owner, ["pseudo"] = b["pseudo"], ["status"] = (int?)b["status"] ?? 1, ["isverified"] = "false", ["nbsharedcode"] = 0 });
			return new JObject { ["message"] = "OK", ["plaqueid"] = Key(row) };
		}

		static JObject Store(string sender, string pseudo, string content, string date, string code, string receiver, string type, bool shared) =>
			Add("Message", new JObject { ["Id"] = Guid.NewGuid().ToString("N"), ["IdPlaque"] = code, ["idCodeAzure"] = code, ["Contenu"] = content, ["DateEnvoi"] = date, ["IdUtilisateur"] = sender, ["Pseudo"] = pseudo, ["IdRecepteur"] = receiver, ["Type"] = type, ["shared"] = shared });

		/// <summary>A push stores one Message row per receiver (the phones fetch them); a shared one goes to the code's owner and sharers too.</summary>
		static JToken Push(string sender, string pseudo, string content, string date, string code, string receiver, string type, bool shared)
		{
			var plaque = Code(code);
			var to = new List<string> { receiver };
			if (shared)
				to.AddRange(Rows("SharedCode").Where(r => S(r, "idplaque") == code).Select(r => S(r, "idu")).Prepend(S(plaque, "idUtilisateur")));
			to = to.Where(r => !string.IsNullOrEmpty(r) && r != sender).Distinct().ToList();
			var open = to.Where(r => !Blocked(r, sender)).ToList();
			if (to.Count > 0 && open.Count == 0)
				return Message("BLOCKED");
			if (plaque != null && (int?)plaque["status"] == 0)
				return new JObject { ["message"] = "Status Changed", ["status"] = "0" };
			var rows = open.Select(r => Store(sender, pseudo, content, date, code, r, type, shared)).ToList();
			return new JObject { ["message"] = "Message Sent", ["id"] = Key(rows.FirstOrDefault()) };
		}

		static Func<JObject, string, JToken> Push(string type, bool shared, string receiver = "idr") =>
			(b, u) => Push(S(b, "idutilisateur"), S(b, "pseudo"), S(b, "contenu"), S(b, "dateenvoi"), S(b, "idcodeazure"), S(b, receiver), type, shared);

		static JToken Share(string code, string nickname)
		{
			var user = Find("Account", "identifiant", nickname);
			if (user == null)
				return Message("NOUSER");
			var row = Add("SharedCode", new JObject { ["idplaque"] = code, ["idcodeazure"] = code, ["usernickname"] = nickname, ["idu"] = Key(user), ["dateajout"] = Now(), ["isaccepted"] = 0 });
			CountShares(code, 1);
			return new JObject { ["message"] = "OK", ["id"] = Key(row) };
		}

		static void CountShares(string code, int step)
		{
			var plaque = Code(code);
			if (plaque != null)
				plaque["nbsharedcode"] = step == 0 ? 0 : Math.Max(0, ((int?)plaque["nbsharedcode"] ?? 0) + step);
		}

		static JToken Unshare(string id)
		{
			var row = Rows("SharedCode").FirstOrDefault(r => Key(r) == id);
			if (row == null)
				return Message("NOTFOUND");
			row.Remove();
			CountShares(S(row, "idplaque"), -1);
			return Message("OK");
		}

		static JToken Accept(string id, bool accepted)
		{
			var row = Rows("SharedCode").FirstOrDefault(r => Key(r) == id);
			if (row == null)
				return Message("NOTFOUND");
			row["isaccepted"] = accepted ? 1 : 0;
			return Message("OK");
		}

		/// <summary>The codes shared with a user, each with its SharedCode row.</summary>
		static IEnumerable<(JObject share, JObject code)> SharedWith(string user) =>
			Rows("SharedCode").Where(r => S(r, "idu") == user).Select(r => (r, Code(S(r, "idplaque")))).Where(s => s.Item2 != null);

		static JToken Subscribe(string code, string user)
		{
			var plaque = Find("Plaque", "plaque", code);
			if (plaque == null)
				return Message("NOCOD");
			var row = Add("Subscription", new JObject { ["iduserwhosubscribes"] = user, ["iduserwhocodebelongs"] = plaque["idUtilisateur"], ["idcode"] = Key(plaque), ["code"] = code, ["date"] = Now(), ["status"] = "1" });
			return new JObject(row.Properties()) { ["message"] = "OK" };
		}

		static string Unsubscribe(string code, string user) =>
			Remove("Subscription", r => S(r, "idcode") == code && S(r, "iduserwhosubscribes") == user) > 0 ? "OK" : "NOTFOUND";

		/// <summary>A type "4" message from the code's owner to each of its subscribers.</summary>
		static string ToSubscribers(string code, string sender, string pseudo, string content, string date)
		{
			var plaque = Find("Plaque", "plaque", code);
			if (plaque == null)
				return "NOCOD";
			foreach (var s in Rows("Subscription").Where(r => S(r, "idcode") == Key(plaque)))
				Store(sender, pseudo, content, date, Key(plaque), S(s, "iduserwhosubscribes"), "4", false);
			return "OK";
		}

		static JToken SetLastSeen(string user, JToken date)
		{
			if (!string.IsNullOrEmpty(user))
				(Rows("LastConnection").FirstOrDefault(r => Key(r) == user) ?? Add("LastConnection", new JObject { ["id"] = user }))["datelastconnection"] = date;
			return Message("OK");
		}

		static JToken LastSeen(string user) => new JObject { ["lastconnection"] = S(Rows("LastConnection").FirstOrDefault(r => Key(r) == user), "datelastconnection") ?? "" };

		/// <summary>The custom APIs by name: (request body, signed-in user id) → reply.</summary>
		static readonly Dictionary<string, Func<JObject, string, JToken>> apis = new Dictionary<string, Func<JObject, string, JToken>>
		{
			// Accounts
			["inscription"] = (b, u) => Inscription(b),
			["connection"] = (b, u) => Connection(b),
			["motdepasse"] = (b, u) => Password(b, false),
			["motdepasseoublie"] = (b, u) => Password(b, true),
			["checkifregistrationexists"] = (b, u) => new JObject { ["count"] = Rows("Account").Count(r => S(r, "registrationId") == S(b, "idregistration")) },
			["getIdUtilisateur"] = (b, u) => new JObject { ["id"] = Key(Find("Account", "identifiant", S(b, "pseudo"))) ?? "NON" },
			["updatepushpreferences"] = (b, u) => Message("OK"), // push tags belong to the push service, not rebuilt
			["getserverinfos"] = (b, u) => Rows("ServerInfo").Select(r => new JObject { ["user"] = r["user"], ["pass"] = r["pass"] }).FirstOrDefault() ?? new JObject(),
			// Codes
			["insertplaque"] = (b, u) => InsertPlaque(b),
			["checkifcodeforsub"] = (b, u) => Find("Plaque", "plaque", S(b, "code")) is JObject p ? new JObject { ["status"] = "OK", ["idplaque"] = Key(p) } : new JObject { ["status"] = "NOCOD" },
			["getstatuscodeusingjustcode"] = (b, u) => Message(Status(Find("Plaque", "plaque", S(b, "code")))),
			["getstatussharedusingcodeazure"] = (b, u) => new JObject { ["status"] = Status(Code(S(b, "idcodeazure"))) },
			["notificationcodeactive"] = (b, u) => Message("OK"), // push only
			["deletecodeandsharedone"] = (b, u) =>
			{
				Remove("SharedCode", r => S(r, "idplaque") == S(b, "id"));
				return new JObject { ["status"] = Remove("Plaque", r => Key(r) == S(b, "id")) > 0 ? "OK" : "NOTFIND" };
			},
			// Messages
			["push201607"] = Push("1", false),
			["pushsharedmsg201607"] = Push("1", true),
			["pushphoto201609"] = Push("2", false, "iduser"),
			["pushphotoshared201701"] = Push("2", true),
			["pushaudio201607"] = Push("3", false),
			["pushaudioshared201607"] = Push("3", true),
			["pushvideo201610"] = Push("7", false),
			["pushvideoshared201701"] = Push("7", true),
			["addaudiomessage"] = (b, u) => Push(S(b, "idUtilisateur"), S(b, "Pseudo"), S(b, "audioelement"), S(b, "dateEnvoi"), S(b, "idPlaque"), S(b, "idinterlocuteur"), "3", false),
			["addvideo"] = (b, u) => Push(S(b, "idUtilisateur"), S(b, "Pseudo"), S(b, "image"), S(b, "dateEnvoi"), S(b, "idcodeazure"), S(b, "idrecepteur"), "7", S(b, "isshared") == "true"),
			["istyping2"] = (b, u) => Message("Message Sent"), // push only
			["sendmsgpush"] = (b, u) => Message(Rows("Message").Any(r => Key(r) == S(b, "id")) ? "Message Sent" : "NOMSG"),
			["deletemessage"] = (b, u) => Message(Remove("Message", r => Key(r) == S(b, "idmessage")) > 0 ? "OK" : "NOMSG"),
			["deleteallmessage"] = (b, u) =>
			{
				Remove("Message", r => S(r, "IdRecepteur") == S(b, "id")); // the messages waiting for user id
				return Message("OK");
			},
			// Sharing
			["sharecode201607"] = (b, u) => Share(S(b, "idcodeazure"), S(b, "usernickname")),
			["addcodeintosharedcodetable"] = (b, u) => Share(S(b, "idplaque"), S(b, "usernickname")),
			["getallthesharedcodeofuser"] = (b, u) => new JArray(Rows("SharedCode").Where(r => S(r, "idplaque") == S(b, "idcode"))),
			["getsharedcode201607"] = (b, u) => new JObject { ["Results"] = new JArray(SharedWith(S(b, "userid")).Select(s => new JArray(Key(s.code), s.code["plaque"], (int?)s.code["status"] ?? 1, (int?)s.share["isaccepted"] == 1, Key(s.share)))) },
			["getallsharedcode"] = (b, u) => new JArray(SharedWith(S(b, "userid")).Select(s => new JObject { ["id"] = Key(s.share), ["code"] = s.code["plaque"], ["iduser"] = S(b, "userid"), ["idazure"] = Key(s.code), ["codeowner"] = s.code["idUtilisateur"] })),
			["checkstatussharedcode201607"] = (b, u) =>
			{
				var plaque = Code(S(b, "idCodeAzure"));
				bool member = S(plaque, "idUtilisateur") == S(b, "iduser") || Rows("SharedCode").Any(r => S(r, "idplaque") == S(b, "idCodeAzure") && S(r, "idu") == S(b, "iduser"));
				return new JObject { ["Results"] = plaque == null || member ? Status(plaque) : "NOTSHARED" };
			},
			["updatesharedaccepted"] = (b, u) => Accept(S(b, "id"), (bool?)b["isaccedpted"] ?? true),
			["updatesharedcode201607"] = (b, u) => Accept(S(b, "idsharedcodeazure"), true),
			["updatesharedcodeafterdeleteofme"] = (b, u) => Accept(S(b, "id"), true),
			["deletecodesharedwithid"] = (b, u) => Unshare(S(b, "id")),
			["deletecodeshareduser201607"] = (b, u) => Unshare(S(b, "idsharedcode")),
			["deletesharedcode201607"] = (b, u) =>
			{
				Remove("SharedCode", r => S(r, "idplaque") == S(b, "idcodeazure"));
				CountShares(S(b, "idcodeazure"), 0);
				return new JObject { ["Response"] = "OK" };
			},
			// Subscriptions
			["abonnementcode"] = (b, u) => Subscribe(S(b, "code"), u),
			["insertsubscription"] = (b, u) => Subscribe(S(b, "code"), S(b, "iduserwhosubscribes")),
			["getallyoursubscription"] = (b, u) => new JArray(Rows("Subscription").Where(r => S(r, "iduserwhosubscribes") == S(b, "id")).Select(r => new JObject(r.Properties()) { ["iduser"] = r["iduserwhosubscribes"] })),
			["deletesubscriptioncodeuserid"] = (b, u) => Message(Unsubscribe(S(b, "codeid"), S(b, "iduser"))),
			["deleteidsubscriptiowithoutId201610"] = (b, u) => new JObject { ["Response"] = Unsubscribe(S(b, "idcodeazure"), S(b, "iduser")) },
			["sendsubscription"] = (b, u) => Message(ToSubscribers(S(b, "code"), S(b, "iduserwhocodebelongs"), S(b, "pseudo"), S(b, "contenu"), S(b, "dateenvoi"))),
			["sendsubscriptionmessagetoall"] = (b, u) => new JObject { ["status"] = ToSubscribers(S(b, "plaque"), u, S(Find("Account", "id", u), "identifiant"), S(b, "msg"), DateTime.UtcNow.ToString("dd/MM/yyyy HH:mm:ss")) },
			// Blocking
			["insertblocked"] = (b, u) =>
			{
				if (!Blocked(S(b, "idwhoblocked"), S(b, "idwhohasbeenblocked")))
					Add("Block", new JObject { ["idwhoblocked"] = b["idwhoblocked"], ["idwhohasbeenblocked"] = b["idwhohasbeenblocked"] });
				return Message("OK");
			},
			["deleteblocked"] = (b, u) => Message(Remove("Block", r => S(r, "idwhoblocked") == S(b, "idwhoblocked") && S(r, "idwhohasbeenblocked") == S(b, "idwhohasbeenblocked")) > 0 ? "OK" : "NOTBLOCKED"),
			// Presence
			["updatelastconnection"] = (b, u) => SetLastSeen(u, b["datemaj"]),
			["updatelastconnection201611"] = (b, u) => SetLastSeen(S(b, "iduser"), b["datelastconnection"]),
			["getlastseendata"] = (b, u) => LastSeen(S(b, "id")),
			["getLastSeenData201611"] = (b, u) => LastSeen(S(b, "idusertalkingto")),
		};
	}
}
