/*
 * Exercises the main screen after sign-in. Code and Discussion put rows on the backend through Row
 * and into LocalDatabase under the same id, and both take the current user from
 * ServiceWeb.Utilisateur, so SignedIn must run first. Each test then starts an activity and reads
 * the lists back as text. Rows builds every row through the list's adapter, so Codes and
 * Discussions see what the adapter would draw, including the marks it shows or hides by
 * visibility.
 */
using System.Globalization;
using Android;
using Android.Views;
using Android.Widget;
using Bravarel;
using Xunit;
using Id = Bravarel.Resource.Id;

/// <summary>
/// The main screen: start and session, the code lists (AllCodes, PlaquesAdapter), the new-code
/// dialog, the selected code's discussions (AllDiscussions, MailAdapter), subscriptions and shared users.
/// </summary>
public class MainScreenTest : AppTest
{
	/// <summary>A code on the backend and on this phone, the user's own or another user's; returns its id.</summary>
	static string Code(string code, bool mine = true)
	{
		// A code that is not the user's belongs to a fixed other-user id.
		string owner = mine ? ServiceWeb.Utilisateur.id : "bobid";
		string id = Row(new Plaque { plaque = code, idUtilisateur = owner, status = 1 }).id;
		// The backend row's id is reused for the local row, so lookups by id such as getCodeDB and
		// status toggles reach both copies.
		LocalDatabase.Instance.addNewCodeInsideCodeDB(code, id, 1, owner, "", "", 0, false, false, mine, ServiceWeb.Utilisateur.id, false, "0", false, "");
		return id;
	}

	/// <summary>A discussion of a code on this phone with one message, minutesAgo old.</summary>
	static DiscussionDB Discussion(string code, string id, string pseudo, string text, int minutesAgo = 0, bool read = true)
	{
		var db = LocalDatabase.Instance;
		// The Pays value returned for the new discussion is the key later used to fetch it and its
		// messages.
		string pays = db.addNewDiscussionDB(code, id, pseudo + "id", pseudo, false).Pays;
		// The send time is UTC minus minutesAgo, in the invariant dd/MM/yyyy HH:mm:ss form. With 5
		// the message is five minutes older than one made with 0, which is how the tests fix the
		// order of discussions.
		db.addNewMsgInsideMessagesDB(id, null, text, pseudo + "id", pseudo, DateTime.UtcNow.AddMinutes(-minutesAgo).ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture),
			ServiceWeb.Utilisateur.id, pays, "", false, "1", 0, true, true);
		// The read flag is set on a freshly loaded copy and written back once the message has been
		// added.
		var discussion = db.getDiscussionDB(pays);
		discussion.lu = read;
		db.updateDiscussionDB(discussion);
		return discussion;
	}

	/// <summary>The rows of a list as shown, each made into text.</summary>
	static string Rows(string list, Func<View, string> row)
	{
		var view = View<ListView>(list);
		// GetView gets a null convertView, so a fresh row is built for each index. Rows are joined
		// with ", ", and an empty list gives "".
		return string.Join(", ", Enumerable.Range(0, view.Adapter.Count).Select(i => row(view.Adapter.GetView(i, null, view))));
	}

	/// <summary>
	/// Both Invisible and Gone count as not shown.
	/// </summary>
	static bool Shows(View row, int id) => row.FindViewById<View>(id).Visibility == ViewStates.Visible;

	/// <summary>The code list: ">" marks the selected code, "!" an unread one, "-" one turned off.</summary>
	static string Codes() => Rows("listCodes", r => (Shows(r, Id.selectedMark) ? ">" : "") + r.FindViewById<TextView>(Id.codeText).Text
		+ (Shows(r, Id.unreadMark) ? "!" : "") + (Shows(r, Id.statusOff) ? "-" : ""));

	static string Discussions() => Rows("listDiscussions", r => r.FindViewById<TextView>(Id.ExpediteurText).Text + ": " + r.FindViewById<TextView>(Id.contenu).Text);

	/// <summary>
	/// Null once no activity is left, as after Back on the only screen.
	/// </summary>
	static string Top => Device.Top?.GetType().Name;

	/// <summary>Each text typed in the dialog's field, then its button tapped.</summary>
	static void Enter(params string[] texts)
	{
		// The texts are typed and confirmed one after another, so a refused entry followed by an
		// accepted one fits in one call.
		foreach (string text in texts)
		{
			Device.Type("editDialog", text);
			Device.Tap("btnDialog");
		}
	}

	[Fact]
	public void StartWithoutSessionOpensTheLoginScreenAlone()
	{
		Device.Start("SplashActivity");
		Assert.Equal("ConnexionActivity", Top);
		// Back leaves no activity at all, so the splash screen did not stay under the login
		// screen.
		Device.Back();
		Assert.Null(Device.Top);
	}

	[Fact]
	public void StartWithSessionRestoresItAndListsUnreadCodesFirst()
	{
		var me = SignedIn();
		Code("AAA");
		string id = Code("BBB");
		Code("CCC", mine: false);
		Discussion("BBB", id, "bob", "hello", read: false);
		// The in-memory user is cleared, so the start must restore it from the saved session.
		ServiceWeb.Utilisateur = new Account();
		Device.Start("SplashActivity");
		Assert.Equal("MainActivity", Top);
		Assert.Equal((me.id, me.email), (ServiceWeb.Utilisateur.id, ServiceWeb.Utilisateur.email));
		// The unread code comes first. The other user's code is left out because the list opens on
		// the user's own codes.
		Assert.Equal("BBB!, AAA", Codes());
		Assert.Contains("Button btnMyCodes \"My codes\"", Device.Screen());
		Device.Tap("btnOffers");
		Assert.Equal("OfferActivity", Top);
		Device.Back();
		Device.Tap("btnSettings");
		Assert.Equal("ReglagesActivity", Top);
	}

	[Theory]
	[InlineData("password", false)]
	[InlineData("other phone", false)]
	[InlineData("offline", true)]
	public void StartChecksTheSessionOnTheServer(string change, bool kept)
	{
		var me = SignedIn();
		var table = ServiceWeb.MobileService.GetTable<Account>();
		var account = table.Where(a => a.id == me.id).ToListAsync().Result[0];
		// One account field changes per case. In the "offline" case nothing changes and the
		// network is cut, and the session is expected to be kept.
		account.motdepasse = change == "password" ? "changed" : account.motdepasse;
		account.registrationId = change == "other phone" ? "otherphone" : account.registrationId;
		table.UpdateAsync(account).Wait();
		Device.Online = change != "offline";
		Device.Start("MainActivity");
		Assert.Equal(kept ? "MainActivity" : "ConnexionActivity", Top);
		Assert.Equal(kept, new ConnecteOuPas().isConnectedBefore());
	}

	[Fact]
	public void NewCodeDialogRefusesBadCodesThenStoresAndListsIt()
	{
		SignedIn();
		// A code owned by another user, so that entering it hits the "already taken" refusal.
		Row(new Plaque { plaque = "TAKEN", idUtilisateur = "bobid", status = 1 });
		Device.Start("MainActivity");
		Assert.Contains("You have no code yet.", Device.Screen());
		Device.Tap("btnAdd");
		Device.Tap("btnValider");
		Assert.Contains("Please enter a code.", Device.Screen());
		// Button 1 of the message dialog is tapped before the next try.
		Device.Button(1);
		// 21 characters, one over the 20-character limit.
		Device.Type("txtPlaque", new string('A', 21));
		Device.Tap("btnValider");
		Assert.Contains("The code must not be longer than 20 characters.", Device.Screen());
		Device.Button(1);
		// Clears the earlier entries, so the next check sees only the toasts from these two tries.
		Shown();
		Device.Type("txtPlaque", "TAKEN");
		Device.Tap("btnValider");
		Device.Type("txtPlaque", "AB1");
		Device.Tap("btnValider");
		// A taken code still shows the "Adding" toast before it is refused.
		Assert.Equal(new[] { "toast: Adding the code…", "toast: This code is already taken.", "toast: Adding the code…" }, Shown());
		Assert.Null(Device.TopDialog);
		Assert.Equal("AB1", Codes());
		Assert.Equal("AB1", LocalDatabase.Instance.getAllCodeSavedInsideLocalDBBelongsToUser().Single().Code);

		Device.Tap("btnAdd");
		Device.Type("txtPlaque", "AB1");
		Device.Tap("btnValider");
		Device.Type("txtPlaque", "AB2");
		Device.Tap("btnValider");
		Device.Tap("btnAdd");
		// A second entry of the same code is refused as already in the list. Once two codes are
		// stored, btnAdd opens no dialog and only shows the maximum toast.
		Assert.Equal(new[] { "toast: This code is already in your list.", "toast: Adding the code…", "toast: You have reached the maximum number of codes." }, Shown());
		Assert.Null(Device.TopDialog);
		Assert.Equal("AB1, AB2", Codes());
	}

	[Fact]
	public void SwitchShowsTheCodesContactedAndBack()
	{
		SignedIn();
		Code("MINE");
		Device.Start("MainActivity");
		Device.Tap("btnOthersCodes");
		Assert.Contains("You have not contacted anyone yet.", Device.Screen());
		// This code is added after the empty text was checked. Switching views back and forth must
		// reload the list so that it shows up.
		Code("THEIRS", mine: false);
		Device.Tap("btnMyCodes");
		Assert.Equal("MINE", Codes());
		Device.Tap("btnOthersCodes");
		Assert.Equal("THEIRS", Codes());
		// The shared-users button is Gone on another user's code.
		Assert.Equal("Gone", Rows("listCodes", r => r.FindViewById<View>(Id.btnSharedUsers).Visibility.ToString()));
		Device.Tap("btnAdd");
		// In the other users' view, btnAdd opens the new-message screen instead of the code
		// dialog.
		Assert.Equal("NouvMessageActivity", Top);
	}

	[Fact]
	public void SelectedCodeShowsItsDiscussionsThatCanBeDeletedOrEmptied()
	{
		SignedIn();
		string id = Code("AB1");
		Code("EMPTY");
		var bob = Discussion("AB1", id, "bob", "hello", 5);
		var carl = Discussion("AB1", id, "carl", "hi");
		Device.Start("MainActivity");
		Device.Item("listCodes", 0);
		Assert.Equal(">AB1, EMPTY", Codes());
		// Newest first: the 0-minute message comes before the 5-minute one, and nicknames are
		// shown capitalised.
		Assert.Equal("Carl: hi, Bob: hello", Discussions());
		Shown();

		// A long press on the row's view opens its choices. Button 1 deletes the discussion and
		// its messages; button 2 empties it, leaving a single type "6" notice.
		Device.Row("listDiscussions", 0, "RoundViewCenterRight", true);
		Device.Button(1);
		Assert.Equal("Bob: hello", Discussions());
		Assert.Null(LocalDatabase.Instance.getDiscussionDB(carl.Pays));
		Assert.Empty(LocalDatabase.Instance.getListOfAllMessagesForCodeAndIdInterlocuteur(carl.Pays, 50));

		Device.Row("listDiscussions", 0, "RoundViewCenterRight", true);
		Device.Button(2);
		Assert.Equal("Bob: All messages have been deleted", Discussions());
		Assert.Equal("6", LocalDatabase.Instance.getListOfAllMessagesForCodeAndIdInterlocuteur(bob.Pays, 50).Single().type);
		// Two identical toasts are expected from the delete and empty actions together.
		Assert.Equal(new[] { "toast: All messages have been deleted", "toast: All messages have been deleted" }, Shown());

		Device.Item("listCodes", 1);
		// A code with no discussion gives an empty list and shows the nodiscussion text.
		Assert.Equal("", Discussions());
		Assert.Equal(ViewStates.Visible, View<TextView>("nodiscussion").Visibility);
	}

	[Fact]
	public void SubscriptionsAreListedAddedByCodeAndDeleted()
	{
		var me = SignedIn();
		// The subscription is stored in lower case but listed in upper case.
		Row(new Subscription { iduserwhosubscribes = me.id, idcode = "c1", code = "abc", iduserwhocodebelongs = "bobid" });
		Row(new Plaque { plaque = "xyz", idUtilisateur = "bobid", status = 1 });
		Device.Start("MainActivity");
		Device.Tap("btnSubscriptions");
		// The unknown code is refused and the existing one is subscribed.
		Enter("nope", "xyz");
		Assert.Contains("toast: This code does not exist.", Shown());
		Assert.Equal("ABC, XYZ", Rows("listDialog", r => r.FindViewById<TextView>(Id.codeSubscription).Text));
		// A long press on the second row, then its menu item, deletes that subscription on the
		// backend as well.
		Device.Row("listDialog", 1, "subscriptionLayoutCode", true);
		Device.MenuItem("Delete the code");
		Assert.Equal("ABC", Rows("listDialog", r => r.FindViewById<TextView>(Id.codeSubscription).Text));
		Assert.Equal("abc", Service.getAllAbos(me.id).Result.Single().code);
	}

	[Fact]
	public void AMessageGoesToTheSubscribersOfTheSelectedOwnCode()
	{
		var me = SignedIn();
		string id = Code("AB1");
		Row(new Subscription { iduserwhosubscribes = "catid", idcode = id, code = "AB1", iduserwhocodebelongs = me.id });
		Device.Start("MainActivity");
		Device.Type("editMessage", "Car wash on Monday");
		// With no code selected, sending reaches no subscriber.
		Device.Tap("btnEnvoyer");
		Assert.Empty(ServiceWeb.GetAllMyMessage("catid").Result);
		Device.Item("listCodes", 0);
		Device.Tap("btnEnvoyer");
		var sent = Assert.Single(ServiceWeb.GetAllMyMessage("catid").Result);
		// Once the code is selected, the subscriber gets the text as type "4", carrying the code's
		// id.
		Assert.Equal(("Car wash on Monday", "4", id), (sent.Contenu, sent.Type, sent.IdPlaque));
	}

	[Fact]
	public void SharedUsersOfACodeAreListedAndOneCanBeRemoved()
	{
		SignedIn();
		string id = Code("AB1");
		Row(new SharedCode { idplaque = id, usernickname = "bob", idu = "bobid", isaccepted = 1 });
		Row(new SharedCode { idplaque = id, usernickname = "carl", idu = "carlid", isaccepted = 1 });
		Device.Start("MainActivity");
		Device.Row("listCodes", 0, "btnSharedUsers");
		Assert.Contains("dialog: AB1", Device.Screen());
		// The scroll view and then the trash of the first row remove the first listed user, on the
		// backend too.
		Device.Row("listDialog", 0, "scroll");
		Device.Row("listDialog", 0, "trash");
		Assert.Equal("carl", Rows("listDialog", r => r.FindViewById<TextView>(Id.nom).Text));
		Assert.Equal("carl", Service.getAllUserWhoHaveSharedCode(id).Result.Single().usernickname);
		Device.Back();
		// After the dialog closes, the row's button shows the new count, and the local code row
		// holds it as well.
		Assert.Contains("Button btnSharedUsers \"1\"", Device.Screen());
		Assert.Equal(1, LocalDatabase.Instance.getCodeDB(id).nbsharedcode);
	}

	[Fact]
	public void ACodeIsSharedByNicknameAndAnUnknownOneRefused()
	{
		SignedIn("bob");
		// The second SignedIn makes the default user current; the first account only exists as a
		// nickname to share with.
		SignedIn();
		string id = Code("AB1");
		Device.Start("MainActivity");
		Device.Row("listCodes", 0, "btnSharedUsers");
		Enter("nobody", "bob");
		Assert.Contains("toast: This nickname does not exist.", Shown());
		Assert.Equal("bob", Rows("listDialog", r => r.FindViewById<TextView>(Id.nom).Text));
		Assert.Equal("bob", Service.getAllUserWhoHaveSharedCode(id).Result.Single().usernickname);
		Device.Back();
		Assert.Contains("Button btnSharedUsers \"1\"", Device.Screen());
	}

	[Fact]
	public void StatusOfTheSelectedCodeTogglesOnTheServerAndThePhone()
	{
		SignedIn();
		string id = Code("AB1");
		string gone = Code("GONE");
		// This code stays in the local database but no longer exists on the backend.
		ServiceWeb.MobileService.GetTable<Plaque>().DeleteAsync(new Plaque { id = gone }).Wait();
		Device.Start("MainActivity");
		Device.Item("listCodes", 0);
		Device.Tap("btnStatus");
		// The toggle turns the code off both on the server (status 0) and locally, shown by the
		// "-" mark; a second tap turns it back on.
		Assert.Equal(">AB1-, GONE", Codes());
		Assert.Equal(0, ServiceWeb.MobileService.GetTable<Plaque>().Where(p => p.id == id).ToListAsync().Result[0].status);
		Assert.Equal(0, LocalDatabase.Instance.getCodeDB(id).Status);
		Device.Tap("btnStatus");
		Assert.Equal(">AB1, GONE", Codes());

		Device.Item("listCodes", 1);
		Device.Tap("btnStatus");
		// For the code with no backend row, the tap leaves its local status at 1 and shows no off
		// mark.
		Assert.Equal("AB1, >GONE", Codes());
		Assert.Equal(1, LocalDatabase.Instance.getCodeDB(gone).Status);
	}

	[Fact]
	public void MessagesReceivedWhenOnlineAgainAndReturnToTheScreenRefreshTheLists()
	{
		var me = SignedIn();
		Code("AB1");
		string id = Code("AB2");
		Device.Start("MainActivity");
		Device.Item("listCodes", 1);
		string date = DateTime.UtcNow.AddMinutes(-5).ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
		// A message to the user about the second code is put on the backend while the device is
		// offline.
		Row(new Message { Id = "m1", IdPlaque = id, Contenu = "hello", DateEnvoi = date, IdUtilisateur = "bobid", Pseudo = "bob", IdRecepteur = me.id, Type = "1" });
		Device.Network(true);
		// Once the network is back the message is fetched and no longer waits on the backend. Its
		// code moves first with an unread mark, and its discussion is listed.
		Assert.Empty(ServiceWeb.GetAllMyMessage(me.id).Result);
		Assert.Equal(">AB2!, AB1", Codes());
		Assert.Equal("Bob: hello", Discussions());

		Device.Tap("btnSettings");
		// The discussion is added locally while another screen is on top, so returning to the main
		// screen must refresh the list.
		Discussion("AB2", id, "carl", "hi");
		Device.Back();
		Assert.Equal("Carl: hi, Bob: hello", Discussions());
	}
}
