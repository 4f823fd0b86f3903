using System.Globalization;
using System.Reflection;
using Android;
using Bravarel;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs on a new phone: an empty Personal folder (HOME), local database, backend and
/// device, the app's shared state cleared, the device language English unless a test sets another.
/// </summary>
public abstract class AppTest
{
	protected static readonly ServiceWeb Service = ServiceWeb.Instance;

	protected AppTest()
	{
		string home = Directory.CreateTempSubdirectory("bravarel").FullName;
		Environment.SetEnvironmentVariable("HOME", home);
		Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", home);
		Environment.SetEnvironmentVariable("BACKEND_STORE", null);
		Language("en-US");
		Set(typeof(LocalDatabase), "instance", null);
		var backend = typeof(MobileServiceClient).Assembly.GetType("Microsoft.WindowsAzure.MobileServices.Backend");
		Set(backend, "tables", new JObject());
		Set(backend, "stored", null);
		foreach (var field in typeof(Device).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			(field.GetValue(null) as System.Collections.IList)?.Clear();
		Device.Notifications.Clear();
		Set(typeof(Device), "Menu", null);
		Set(typeof(Device), "shownTop", null);
		Device.Online = true;
		foreach (var field in typeof(StaticClass).GetFields().Where(f => f.Name != "langueTel"))
			field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
		StaticClass.notloadnewdataPlaque = true;
		StaticClass.listeMessageNotif = new List<Message>();
		foreach (var (name, value) in new[] { ("AlertesMessages", "Bing"), ("Alertes", "true"), ("Vibrations", "true"), ("sons", "true"), ("afficherAppercu", "true"), ("texte", "12"), ("infobulleMap", "true"), ("infobullePlaque", "false"), ("infobulleMessage", "false") })
			Set(typeof(Reglages), name, value);
		ServiceWeb.Utilisateur = new Account { email = string.Empty, motdepasse = string.Empty };
		ServiceWeb.MobileService.CurrentUser = null;
		ServiceWeb.registrationId = Guid.NewGuid().ToString("N");
		Quarerio.Constants.nbMaxCode = 2;
		Stripe.StripeClient.IssuesTokens = false;
	}

	static void Set(Type type, string field, object value) => type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);

	protected static void Language(string culture)
	{
		CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo(culture);
		StaticClass.langueTel = new Langue().QuelleLangue().Substring(1);
	}

	/// <summary>An account made on the backend, signed in on this phone with its session saved as the login screen saves it.</summary>
	protected static Account SignedIn(string pseudo = "alice", string password = "secret1")
	{
		string email = pseudo + "@mail.example";
		Assert.Equal("OK", Service.InscriptionCar(email, pseudo, password).Result);
		var reply = JObject.Parse(Service.updateCarUserEmailToCloud(email, password, ServiceWeb.registrationId).Result);
		var session = new ConnecteOuPas();
		session.DataWritting((string)reply["id"]);
		session.DataWrittingPseudo(pseudo);
		session.DataWrittingRID(ServiceWeb.registrationId);
		session.DataWrittingMail(email);
		session.DataWrittingPass(password);
		session.DataWrittingSalt((string)reply["salt"]);
		ServiceWeb.Utilisateur = new Account { id = (string)reply["id"], email = email, identifiant = pseudo, motdepasse = password, registrationId = ServiceWeb.registrationId, salt = (string)reply["salt"] };
		return ServiceWeb.Utilisateur;
	}

	/// <summary>Inserts a row in one of the backend's tables, as data put in its store.</summary>
	protected static T Row<T>(T row)
	{
		ServiceWeb.MobileService.GetTable<T>().InsertAsync(row).Wait();
		return row;
	}

	protected static T View<T>(string id) where T : Android.Views.View => (T)Device.Find(id);

	/// <summary>What the screen showed since the last call (toasts, intents leaving the app, errors, activity changes).</summary>
	protected static List<string> Shown()
	{
		var shown = Device.Output.ToList();
		Device.Output.Clear();
		return shown;
	}
}
