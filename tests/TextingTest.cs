/*
 * Drives alice's texting screens through Device, which can start screens, type, tap, broadcast,
 * toggle the network and tap notifications. Other users act through Service and ServiceWeb. Each
 * fact then checks the screen, the local database and the server's messages. The constructor signs
 * in bob and then alice, and creates alice's active code AL1. Open adds the discussion row and
 * starts TextingActivity with the extras the discussions list passes.
 */
using System.Globalization;
using Android;
using Android.Content;
using Bravarel;
using Xunit;

/// <summary>
/// Conversations and new messages: this phone is alice's, driven through the screens; bob is the
/// other phone, played through the service layer.
/// </summary>
public class TextingTest : AppTest
{
	readonly Account bob;
	readonly Account alice;
	readonly Plaque code;

	public TextingTest()
	{
		bob = SignedIn("bob");
		alice = SignedIn("alice");
		code = Row(new Plaque { plaque = "AL1", idUtilisateur = alice.id, pseudo = "alice", status = 1 });
	}

	/// <summary>
	/// Key of the alice–bob discussion: the code id, an underscore, then bob's id. For code id c9
	/// and bob id b7 it is "c9_b7".
	/// </summary>
	string Pays => code.id + "_" + bob.id;

	/// <summary>
	/// Formats the dd/MM/yyyy HH:mm:ss dates the message rows carry, in UTC and the invariant
	/// culture, so the device locale cannot change the text.
	/// </summary>
	static string Now() => DateTime.UtcNow.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);

	/// <summary>Another phone (bob's unless named) writes to alice on her code.</summary>
	void BobWrites(string text, string id = null, string pseudo = "bob") =>
		Service.SendMessagePrivate(new Message { IdUtilisateur = id ?? bob.id, Pseudo = pseudo, Contenu = text, DateEnvoi = Now(), idCodeAzure = code.id }, alice.id, null).Wait();

	List<Message> BobReceived() => ServiceWeb.GetAllMyMessage(bob.id).Result;

	/// <summary>
	/// Up to 50 stored messages of the bob discussion, newest first, so index 0 is the latest.
	/// </summary>
	List<MessagesDB> Stored() => LocalDatabase.Instance.getListOfAllMessagesForCodeAndIdInterlocuteur(Pays, 50);

	/// <summary>Opens the conversation with bob as the discussions list does.</summary>
	void Open()
	{
		// The discussion row is added before the screen starts, so the getDiscussionDB checks in
		// the facts find it.
		LocalDatabase.Instance.addNewDiscussionDB("AL1", code.id, bob.id, "bob", false);
		Device.Start("TextingActivity", new Dictionary<string, string>
		{
			["Code"] = "AL1", ["IdUtilisateur"] = bob.id, ["Pseudo"] = "bob", ["Status"] = "1", ["Pays"] = Pays, ["shouldFocusMessageBox"] = "false",
			["idcodeazure"] = code.id, ["issharedcode"] = "False", ["discussionOtherCode"] = "0",
		});
	}

	[Fact]
	public void ConversationShowsItsMessagesAndSendsAText()
	{
		// Bob's last connection is recorded while he is the signed-in user. Alice is then
		// restored, which lets the screen show "Last seen".
		ServiceWeb.Utilisateur = bob;
		Service.updateLastConnection("01/02/2026 10:00:00");
		ServiceWeb.Utilisateur = alice;
		BobWrites("Hello alice");
		Device.Network(true);

		Open();
		string screen = Device.Screen();
		Assert.Contains("bob - AL1", screen);
		Assert.Contains("Last seen", screen);
		Assert.Contains("Hello alice", screen);
		// Opening the conversation marks its discussion read.
		Assert.True(LocalDatabase.Instance.getDiscussionDB(Pays).lu);

		Device.Type("editMessage", "Hi bob");
		Device.Tap("btnEnvoyer");
		Assert.Contains("Hi bob", Device.Screen());
		// The text is stored as sent, and bob receives it with alice as sender and her code as
		// IdPlaque.
		Assert.True(Stored()[0].msgsent);
		Assert.Contains(BobReceived(), m => m.Contenu == "Hi bob" && m.IdUtilisateur == alice.id && m.IdPlaque == code.id);
	}

	[Fact]
	public void TextToADeactivatedCodeStaysUnsent()
	{
		Open();
		// The code is switched off on the server after the screen opened. The send then fails: the
		// text stays stored unsent, bob gets nothing and the discussion takes status 0.
		code.status = 0;
		ServiceWeb.MobileService.GetTable<Plaque>().UpdateAsync(code).Wait();
		Device.Type("editMessage", "Still there?");
		Device.Tap("btnEnvoyer");
		Assert.False(Stored()[0].msgsent);
		Assert.Empty(BobReceived());
		Assert.Equal(0, LocalDatabase.Instance.getDiscussionDB(Pays).status);
	}

	[Fact]
	public void PushBroadcastsUpdateTheConversation()
	{
		Open();
		// Turns name/value pairs into broadcast extras. ("istyping", "True", "pseudo", "bob")
		// becomes istyping=True, pseudo=bob.
		void Push(params string[] extras) => Device.Broadcast("com.example.droid.TEST", extras.Chunk(2).ToDictionary(p => p[0], p => p[1]));

		Push("istyping", "True", "pseudo", "bob", "code", "AL1");
		Assert.Contains("bob ...", Device.Screen());
		Push("istyping", "False", "pseudo", "bob", "code", "AL1");
		Assert.Contains("bob ...\" (gone)", Device.Screen());

		Push("newStatusChanged", "", "statusForthisCode", "0");
		Assert.Contains("This code is no longer active.", Device.Screen());

		Push("userchangedislastconnection", "", "lastconnected", "online");
		Assert.Contains("Online", Device.Screen());

		BobWrites("New one");
		// Bob's message is fetched before the action broadcast, and after the broadcast the screen
		// shows it.
		EnvoieMessage.Instance.getAllMessageReceivedSinceThenBoiteMailAcitvityOn().Wait();
		Push("action", "1", "path", "/x.jpg", "type", "2");
		Assert.Contains("New one", Device.Screen());
	}

	[Theory]
	[InlineData("2", "file:///photos/a.jpg image/*")]
	[InlineData("7", "file:///photos/a.jpg video/*")]
	public void ImageOrVideoOpensFullSizeOutsideTheApp(string type, string shown)
	{
		LocalDatabase.Instance.addNewMsgInsideMessagesDB(code.id, "m1", "/photos/a.jpg", bob.id, "bob", Now(), alice.id, Pays, Now(), false, type, 0, true, true);
		Open();
		Shown();
		Device.Row("listMessages", 0, "linearLayoutImage");
		Assert.Contains("intent: android.intent.action.VIEW " + shown, Shown());
	}

	[Fact]
	public void UnsubscribeRowEndsTheSubscription()
	{
		Plaque bobs = Row(new Plaque { plaque = "BOB1", idUtilisateur = bob.id, pseudo = "bob", status = 1 });
		// Alice subscribes to bob's code BOB1. Bob, signed in for the send, then messages his
		// subscribers, and alice becomes the signed-in user again.
		Service.insertSubscription("BOB1").Wait();
		ServiceWeb.Utilisateur = bob;
		Service.sendsubscription("BOB1", "Car wash on Monday").Wait();
		ServiceWeb.Utilisateur = alice;
		Device.Network(true);
		Device.TapNotification(0);
		Assert.Contains("Se désabonner", Device.Screen());

		Device.Row("listMessages", 0, "sedesabonnerbuton");
		Assert.Contains("Désabonné", Device.Screen());
		Assert.Empty(Service.getAllAbos(alice.id).Result);
		// Unsubscribing empties alice's subscriptions and turns the stored message's type to "44"
		// in the discussion keyed by BOB1's id and bob's id.
		Assert.Equal("44", LocalDatabase.Instance.getListOfAllMessagesForCodeAndIdInterlocuteur(bobs.id + "_" + bob.id, 50)[0].type);
	}

	[Fact]
	public void BlockingTheOtherUserKeepsTheirTextsAwayUntilUnblockedByPseudo()
	{
		Open();
		Device.Tap("btnBloquer");
		Assert.Contains("toast: User blocked.", Shown());
		BobWrites("Still me");
		// While bob is blocked, his new text does not reach alice's messages on the server.
		Assert.Empty(ServiceWeb.GetAllMyMessage(alice.id).Result);
		// Unblocking happens by pseudo on a separate screen.
		Device.Start("DebloquerActivity");
		Device.Type("editPseudo", "bob");
		Device.Tap("btnDebloquer");
		Assert.Contains("toast: User unblocked.", Shown());
	}

	[Fact]
	public void NewMessageFindsTheCodeThenOpensTheConversation()
	{
		SignedIn("carol");
		Device.Start("NouvMessageActivity");
		Device.Type("editMessage", "Your lights are on");
		// Checks run in order: a missing code is reported first, then a code that does not exist.
		Device.Tap("btnEnvoyer");
		Assert.Contains("toast: Please enter a code.", Shown());
		Device.Type("txtPlaque", "ZZ9");
		Device.Tap("btnEnvoyer");
		Assert.Contains("toast: This code does not exist.", Shown());

		Device.Type("txtPlaque", "AL1");
		Device.Tap("btnEnvoyer");
		// A valid code sends the text and opens the conversation. The following Back leaves no
		// screen at all.
		Assert.IsType<TextingActivity>(Device.Top);
		Assert.Contains("alice - AL1", Device.Screen());
		Assert.Contains("Your lights are on", Device.Screen());
		// AL1 is stored locally as not carol's code.
		Assert.False(LocalDatabase.Instance.getCodeDB(code.id).isMyCode);
		Assert.Contains(ServiceWeb.GetAllMyMessage(alice.id).Result, m => m.Contenu == "Your lights are on");
		Device.Back();
		Assert.Null(Device.Top);
	}

	[Fact]
	public void NewMessageToASwitchedOffCodeSaysSo()
	{
		code.status = 0;
		ServiceWeb.MobileService.GetTable<Plaque>().UpdateAsync(code).Wait();
		SignedIn("carol");
		Device.Start("NouvMessageActivity");
		Device.Type("txtPlaque", "AL1");
		Device.Type("editMessage", "Your lights are on");
		Device.Tap("btnEnvoyer");
		// For a switched-off code, the status label is made visible.
		Assert.Equal(Android.Views.ViewStates.Visible, View<Android.Widget.TextView>("statuscode").Visibility);
	}

	[Fact]
	public void NetworkBackWhileTheConversationShowsSendsTheTextWrittenOfflineAndShowsTheNewOnes()
	{
		Open();
		BobWrites("Hello alice");
		Device.Network(false);
		Device.Type("editMessage", "Are you there?");
		Device.Tap("btnEnvoyer");
		Assert.Contains("Are you there?", Device.Screen());
		// Offline, the text is shown and stored but stays unsent.
		Assert.False(Stored()[0].msgsent);

		// When the network returns, the text reaches bob exactly once and is marked sent. Bob's
		// earlier text shows, the discussion stays read and no notification is posted.
		Device.Network(true);
		Assert.Single(BobReceived(), m => m.Contenu == "Are you there?");
		Assert.True(Stored().Single(m => m.CreateOnSending).msgsent);
		Assert.Contains("Hello alice", Device.Screen());
		Assert.True(LocalDatabase.Instance.getDiscussionDB(Pays).lu);
		Assert.Empty(Device.Notifications);
	}

	[Fact]
	public void NetworkBackWithTheAppClosedSendsTheTextWrittenOffline()
	{
		Open();
		Device.Network(false);
		Device.Type("editMessage", "Are you there?");
		Device.Tap("btnEnvoyer");
		Device.Back();
		// The signed-in account is replaced by a blank one after leaving the screen, yet the
		// offline text still goes out when the network returns.
		ServiceWeb.Utilisateur = new Account();
		Device.Network(true);
		Assert.Single(BobReceived(), m => m.Contenu == "Are you there?");
	}

	[Fact]
	public void NetworkBackWhileTheDiscussionsShowTellsThem()
	{
		// Puts the discussions list on screen with its receiver registered. The incoming message
		// then only sets the list's flag: the discussion stays unread and nothing is notified.
		StaticClass.currentActivity = "BoiteMailActivity";
		StaticClass.isVisibleT = true;
		Android.App.Application.Context.RegisterReceiver(new DetectNewMessageFromDatabase(), new IntentFilter("com.example.droid.newmessagereceived"));
		BobWrites("Hello alice");
		Device.Network(true);
		Assert.True(StaticClass.newmessageinsideboitemail);
		Assert.False(LocalDatabase.Instance.getDiscussionDB(Pays).lu);
		Assert.Empty(Device.Notifications);
	}

	[Fact]
	public void NetworkBackElsewhereNotifiesAndTheNotificationOpensTheConversation()
	{
		Open();
		var conversation = Device.Top;
		Device.Start("ReglagesActivity");
		// A third sender, carol, writes on the same code while the settings screen is on top.
		BobWrites("Hello from carol", "idcarol", "carol");
		Device.Network(true);
		var notification = Assert.Single(Device.Notifications).Value;
		Assert.Equal("carol - AL1", notification.Title);
		Assert.Equal("Hello from carol", notification.Text);

		Device.TapNotification(0);
		// Tapping the notification reuses the existing conversation screen. It now shows carol's
		// discussion, keyed by the code id and carol's id, and marks it read.
		Assert.Same(conversation, Device.Top);
		Assert.Contains("carol - AL1", Device.Screen());
		Assert.Contains("Hello from carol", Device.Screen());
		Assert.True(LocalDatabase.Instance.getDiscussionDB(code.id + "_idcarol").lu);
	}
}
