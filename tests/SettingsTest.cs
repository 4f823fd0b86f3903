/*
 * Drives the settings, account, contact, card and offer screens as a user does. Requests hooks the
 * HttpClient diagnostics to record each outgoing request's URL and form body, so the payment tests
 * can check what would be sent even though no answer comes. Saved reads the settings file the app
 * writes, and Boxes reads the checkbox states from the screen dump. Tests clear Sent before
 * acting; that first touch of Requests runs its static constructor, which installs the hook.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using Android;
using Android.Widget;
using Bravarel;
using Xunit;

/// <summary>
/// Settings, account, contact, cards and offers, driven as a user does.
/// </summary>
public class SettingsTest : AppTest
{
	/// <summary>
	/// The settings file sits in the Personal folder.
	/// </summary>
	static string Saved => File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "mesReglages.txt"));

	/// <summary>The notification boxes as shown, "x" checked, " " not.</summary>
	static string Boxes => string.Concat(Regex.Matches(Device.Screen(), @"chck_reglages \[(.)\]").Select(m => m.Groups[1].Value));

	static List<T> Stored<T>() => ServiceWeb.MobileService.GetTable<T>().ToListAsync().Result;

	/// <summary>
	/// The card id is "card_" plus the last four digits, which the payment tests expect as cardid.
	/// </summary>
	static TokenDB Card(Account owner, string lastfour) => Row(new TokenDB { idaccount = owner.id, useremail = owner.email, lastfour = lastfour, idcard = "card_" + lastfour });

	/// <summary>The requests the app sent to the payment servers (which never answer), as "URL form".</summary>
	static List<string> Sent => Requests.Sent;

	sealed class Requests : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
	{
		internal static readonly List<string> Sent = new List<string>();
		/// <summary>
		/// Subscribing to every DiagnosticListener happens once, when the class is first used.
		/// </summary>
		static Requests() => DiagnosticListener.AllListeners.Subscribe(new Requests());
		/// <summary>
		/// Of all listeners, only the HTTP handler's events are followed.
		/// </summary>
		public void OnNext(DiagnosticListener listener) { if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this); }
		public void OnNext(KeyValuePair<string, object> e)
		{
			// The event payload's type is not public, so its Request property is read by
			// reflection. The body is read at once, and the lock guards the list against requests
			// made on other threads.
			if (e.Key == "System.Net.Http.Request" && e.Value.GetType().GetProperty("Request").GetValue(e.Value) is HttpRequestMessage r)
				lock (Sent) Sent.Add(r.RequestUri + " " + r.Content.ReadAsStringAsync().Result);
		}
		public void OnCompleted() { }
		public void OnError(Exception error) { }
	}

	[Theory]
	[InlineData("fr-FR")]
	[InlineData("en-US")]
	[InlineData("es-ES")]
	public void EachSettingsRowOpensItsScreenInEveryLanguage(string culture)
	{
		Language(culture);
		Device.Start("ReglagesActivity");
		// Row 3 is left out of the loop because it opens a dialog rather than a screen; it is
		// checked after the loop.
		foreach (var (row, screen) in new[] { (0, "CompteActivity"), (1, "PaiementActivity"), (2, "DebloquerActivity"), (4, "NousContacterActivity") })
		{
			Device.Item("listReglages", row);
			Assert.Equal(screen, Device.Top.GetType().Name);
			Device.Back();
		}
		Device.Item("listReglages", 3);
		Assert.NotNull(Device.TopDialog);
	}

	[Fact]
	public void RecommendingSendsAnSmsOrAMailThenCloses()
	{
		Device.Start("ReglagesActivity");
		Device.Item("listReglages", 3);
		Shown();
		Device.Tap("btnSms");
		Device.Tap("btnMail");
		// Two intents are expected: an SMS view with the body, then a mail send with subject and
		// text.
		Assert.Equal(new[] {
			"intent: android.intent.action.VIEW sms: sms_body=Try Bravarel: tag a plate and write to its owner.",
			"intent: android.intent.action.SEND message/rfc822 android.intent.extra.SUBJECT=Join me on Bravarel! android.intent.extra.TEXT=Try Bravarel: tag a plate and write to its owner." }, Shown());
		Device.Tap("btnFermer");
		Assert.Null(Device.TopDialog);
	}

	[Fact]
	public void UnblockingByPseudoTellsEachAnswer()
	{
		var bob = SignedIn("bob", "secret2");
		var me = SignedIn();
		Service.blockAccount(me.id, bob.id).Wait();
		Device.Start("ReglagesActivity");
		Device.Item("listReglages", 2);
		Shown();
		foreach (var pseudo in new[] { "carol", "bob", "bob" })
		{
			Device.Type("editPseudo", pseudo);
			Device.Tap("btnDebloquer");
		}
		// The unknown nickname is refused, the blocked user is unblocked, and a second try finds
		// that user no longer blocked.
		Assert.Equal(new[] { "toast: This nickname does not exist.", "toast: User unblocked.", "toast: This user is not blocked." }, Shown());
	}

	[Theory]
	[InlineData("fr-FR")]
	[InlineData("en-US")]
	public void NotificationBoxesAreSavedAndShownAgain(string culture)
	{
		Language(culture);
		Device.Start("ReglagesActivity");
		// All four boxes start checked. Tapping each one writes false into the file, and reopening
		// the screen shows them all off.
		Assert.Equal("xxxx", Boxes);
		for (int row = 0; row < 4; row++)
			Device.Row("listNotifications", row, "chck_reglages");
		Assert.Contains("Alertes:false\nVibrations:false\nSons:false\nAfficherAppercu:false\n", Saved);
		Device.Back();
		Device.Start("ReglagesActivity");
		Assert.Equal("    ", Boxes);
	}

	[Fact]
	public void SettingsSavedByAnEarlierRunShowAndStay()
	{
		string saved = "AlertesMessage:Bing\nAlertes:false\nVibrations:true\nSons:false\nAfficherAppercu:false\nTexte:12\nInfoBulleMap:true\nInfoBullePlaque:false\nInfoBulleMessage:false\n";
		File.WriteAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "mesReglages.txt"), saved);
		Device.Start("ReglagesActivity");
		// Only Vibrations is true in the file, so only the second box is checked. Opening the
		// screen must leave the file unchanged.
		Assert.Equal(" x  ", Boxes);
		Assert.Equal(saved, Saved);
	}

	[Fact]
	public void TheLastConnectionIsOnlineWhileTheSettingsShowAndATimeOnceLeft()
	{
		var me = SignedIn();
		Device.Start("ReglagesActivity");
		// The last connection reads "online" while the settings show. Opening the account screen
		// records a timestamp instead.
		Assert.Equal("online", (string)Service.getLastSeenData(me.id).Result["lastconnection"]);
		Device.Item("listReglages", 0);
		Assert.Matches(@"^\d\d/\d\d/\d{4} \d\d:\d\d:\d\d$", (string)Service.getLastSeenData(me.id).Result["lastconnection"]);
	}

	[Fact]
	public void ChangingThePasswordChecksTheOldOneAndTheCopy()
	{
		var me = SignedIn();
		Device.Start("CompteActivity");
		Device.Item("ListCompte", 0);
		Shown();
		// Three tries: a wrong old password, then a copy that does not match, then a correct
		// change.
		foreach (var (old, copy) in new[] { ("wrong12", "newpass1"), ("secret1", "other12"), ("secret1", "newpass1") })
		{
			Device.Type("editMdp1", old);
			Device.Type("editMdp2", "newpass1");
			Device.Type("editMdp3", copy);
			Device.Tap("btnOk");
		}
		Assert.Equal(new[] { "toast: The old password is wrong.", "toast: The new passwords do not match.", "toast: Password changed." }, Shown());
		Assert.Null(Device.TopDialog);
		Assert.Equal("OK", Service.CheckMotDePasse(me.email, "newpass1").Result);
	}

	[Fact]
	public void LoggingOutForgetsTheSessionAndShowsTheLoginScreen()
	{
		SignedIn();
		Device.Start("CompteActivity");
		Device.Item("ListCompte", 1);
		Device.Tap("btnOk");
		Assert.Equal("ConnexionActivity", Device.Top.GetType().Name);
		Assert.Equal("", new ConnecteOuPas().DataReading());
		Assert.Equal("", new ConnecteOuPas().DataReadingPseudo());
		// No connecteOuPas file remains in the Personal folder.
		Assert.Empty(Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "connecteOuPas*"));
	}

	[Fact]
	public void DeletingTheAccountAsksItsPasswordThenRemovesItAndItsCodes()
	{
		var bob = SignedIn("bob", "secret2");
		var me = SignedIn();
		Row(new Plaque { plaque = "AB123", idUtilisateur = me.id, pseudo = me.identifiant, status = 1 });
		Row(new Plaque { plaque = "CD456", idUtilisateur = bob.id, pseudo = bob.identifiant, status = 1 });
		Device.Start("CompteActivity");
		Device.Item("ListCompte", 2);
		Shown();
		// Three tries: an empty password, a wrong one, then the right one.
		foreach (var password in new[] { "", "wrong12", "secret1" })
		{
			Device.Type("editMdp1", password);
			Device.Tap("btnOk");
		}
		Assert.Equal(new[] { "toast: Please enter your password.", "toast: Wrong password.", "toast: Your account has been deleted.", "activity: ConnexionActivity" }, Shown());
		// Only the user's own account and code are removed; the other account and its code stay.
		Assert.Equal(new[] { bob.id }, Stored<Account>().Select(a => a.id));
		Assert.Equal(new[] { "CD456" }, Stored<Plaque>().Select(p => p.plaque));
		Assert.Equal("", new ConnecteOuPas().DataReading());
	}

	[Fact]
	public void ContactSendsAMailToSupportAndLinksToTheSettings()
	{
		Device.Start("NousContacterActivity");
		Shown();
		Device.Tap("btn_envoyerMail");
		Assert.Equal("intent: android.intent.action.SEND message/rfc822 android.intent.extra.EMAIL=contact@support.example android.intent.extra.SUBJECT=Contact - Application Android", Shown().Single());
		Device.Tap("settings");
		Assert.Equal("ReglagesActivity", Device.Top.GetType().Name);
	}

	[Fact]
	public void TheCardsScreenListsOnlyTheUsersCardsOrSaysThereAreNone()
	{
		var bob = SignedIn("bob", "secret2");
		var me = SignedIn();
		Card(bob, "1111");
		Device.Start("PaiementActivity");
		// Another user's card is not listed, so the empty text shows. Once the user has cards, the
		// list shows them and the text turns invisible.
		Assert.Contains("InitialText \"No card added.\"", Device.Screen());
		Card(me, "4242");
		Card(me, "4444");
		Device.Start("PaiementActivity");
		string screen = Device.Screen();
		Assert.Contains("TitreListeCarte \"Cards\"", screen);
		Assert.Contains("**** **** **** 4242", screen);
		Assert.Contains("**** **** **** 4444", screen);
		Assert.DoesNotContain("1111", screen);
		Assert.Contains("InitialText (invisible)", screen);
	}

	[Fact]
	public void AddingACardRefusesEachWrongFieldAndGetsNoTokenFromBilling()
	{
		SignedIn();
		Device.Start("PaiementActivity");
		Device.Tap("NewCard");
		Device.Tap("AddCard");
		Assert.Equal("CardInputActivity", Device.Top.GetType().Name);
		Shown();
		// Each string gives number, expiry and CVC. The first has a bad last digit, the second an
		// expiry in the past, and the third a two-digit CVC. The fourth is valid but gets no
		// token.
		foreach (var card in new[] { "4242424242424241 12/40 123", "4242424242424242 01/20 123", "4242424242424242 12/40 12", "4242424242424242 12/40 123" })
		{
			Device.Type("StripeView", card);
			Device.Tap("buttonSendToken");
		}
		Assert.Equal(new[] { "toast: Invalid Card Number", "toast: Invalid Card Expiry Date", "toast: Invalid CVC", "toast: Failed to create Token" }, Shown());
		// The send button is enabled again after the failure, and no card is stored.
		Assert.True(View<Button>("buttonSendToken").Enabled);
		Assert.Empty(Stored<TokenDB>());
	}

	[Fact]
	public void DeletingACardAsksThenKeepsItWhenThePaymentServerIsUnreachable()
	{
		Card(SignedIn(), "4242");
		Device.Start("PaiementActivity");
		// A long click on the card row opens the delete dialog, and button 1 confirms. With the
		// payment server not answering, no toast shows and the card stays both on screen and
		// stored.
		Device.Row("list", 0, "layoutmodif", longClick: true);
		Assert.Contains("dialog: Delete the card", Device.Screen());
		Shown();
		Device.Button(1);
		Assert.Empty(Shown());
		Assert.Null(Device.TopDialog);
		Assert.Contains("**** **** **** 4242", Device.Screen());
		Assert.Single(Stored<TokenDB>());
	}

	[Fact]
	public void AddingACardForAUserWithAPaymentAccountSendsItToThatAccount()
	{
		var me = SignedIn();
		Service.ServiceChangeIdStripeAccount(new Account { email = me.email, idstripe = "cus_1" }).Wait();
		// With tokens issued, the request carries the user's payment account id and the new token.
		// Nothing is stored, since no answer comes back.
		Stripe.StripeClient.IssuesTokens = true;
		Sent.Clear();
		Device.Start("PaiementActivity");
		Device.Tap("NewCard");
		Device.Tap("AddCard");
		Device.Type("StripeView", "4242424242424242 12/40 123");
		Device.Tap("buttonSendToken");
		Assert.StartsWith("https://cardpayments.example/newcard.php idstripe=cus_1&stripetoken=tok_", Sent.Single());
		Assert.Empty(Stored<TokenDB>());
	}

	[Fact]
	public void PayingAnOfferSendsOneChargeInCentsOverHttpsHoweverFastThePayButtonIsTapped()
	{
		var me = SignedIn();
		Service.ServiceChangeIdStripeAccount(new Account { email = me.email, idstripe = "cus_1" }).Wait();
		Card(me, "4242");
		Row(new Offres { title = "Small pack", price = "4.99", prestation = "3 more codes", langue = "en", importance = "3", nbcode = "3" });
		Device.Start("OfferActivity");
		// The first tap opens the pay screen for the offer; the second selects the card there,
		// which enables the pay button.
		Device.Row("list", 0, "layoutmodif");
		Device.Row("list", 0, "layoutmodif");
		var pay = View<Button>("buttonToPayThisOffre");
		Sent.Clear();
		// Both taps run in one Device.Run, so the second sees the state the first left. Only one
		// charge may be sent, with 4.99 as 499 cents, and the button is enabled again afterwards.
		Device.Run(() => { for (int tap = 0; tap < 2; tap++) if (pay.Enabled) pay.PerformClick(); });
		Assert.Equal("https://payments.example/charge.php idstripe=cus_1&amount=499&currency=eur&cardid=card_4242&description=Paiement+offre+Small+pack+pour+4.99", Sent.Single());
		Assert.True(pay.Enabled);
	}

	[Fact]
	public void OffersListThoseOfTheDeviceLanguageMostImportantFirst()
	{
		Language("fr-FR");
		Row(new Offres { title = "Petit pack", price = "2.99", prestation = "2 codes", langue = "fr", importance = "1", nbcode = "2" });
		Row(new Offres { title = "Grand pack", price = "9.99", prestation = "10 codes", langue = "fr", importance = "3", nbcode = "10" });
		Row(new Offres { title = "Retiré", price = "1.99", langue = "fr", importance = "0", nbcode = "1" });
		Row(new Offres { title = "Big pack", price = "9.99", langue = "en", importance = "3", nbcode = "10" });
		Device.Start("OfferActivity");
		// The importance "0" offer and the other language's offer are left out; importance 3 comes
		// before importance 1.
		Assert.Equal(new[] { "Grand pack", "Petit pack" }, Regex.Matches(Device.Screen(), "titleoffre \"(.*)\"").Select(m => m.Groups[1].Value));
	}

	[Fact]
	public void PayingAnOfferWithACardChargesAndCreditsNothing()
	{
		var me = SignedIn();
		Card(me, "4242");
		Card(me, "1881");
		Row(new Offres { id = "o1", title = "Big pack", price = "9.99", prestation = "10 more codes", langue = "en", importance = "3", nbcode = "10" });
		Device.Start("OfferActivity");
		Device.Row("list", 0, "layoutmodif");
		string screen = Device.Screen();
		Assert.Equal("PaiementOffreActivity", Device.Top.GetType().Name);
		foreach (var shown in new[] { "titleoffre \"Big pack\"", "priceoffre \"9.99€\"", "nbcodeoffre \"Codes : 10\"", "descriptionoffre \"10 more codes\"", "**** **** **** 4242" })
			Assert.Contains(shown, screen);
		// The pay button stays disabled until a card row is tapped.
		Assert.False(View<Button>("buttonToPayThisOffre").Enabled);
		Device.Row("list", 0, "layoutmodif");
		Assert.True(View<Button>("buttonToPayThisOffre").Enabled);
		Assert.Equal("card_4242", ((TokenDBAdapter)View<ListView>("list").Adapter).getIdCardSelected());
		Device.Tap("buttonToPayThisOffre");
		// The user's code count stays at 2, no package is stored, and the maximum stays at 2.
		Assert.Equal("2", ServiceWeb.GetCodeOfFreelan(me.id).Result);
		Assert.Empty(Stored<Packagepaid>());
		Assert.Equal(2, Quarerio.Constants.nbMaxCode);
	}

	[Fact]
	public void NotificationBoxesSaveTheStateOfTheBoxTappedWhenTheListBuiltItsRowsAgain()
	{
		Device.Start("ReglagesActivity");
		Assert.Equal("xxxx", Boxes);
		var list = View<ListView>("listNotifications");
		// The list's height wraps its rows, so measuring it builds each row once more, unshown.
		for (int row = 0; row < 4; row++)
			list.Adapter.GetView(row, null, list);
		// The taps come after the extra builds, and each box must still save and show its new
		// state.
		for (int row = 0; row < 4; row++)
			Device.Row("listNotifications", row, "chck_reglages");
		Assert.Equal("    ", Boxes);
		Assert.Contains("Alertes:false\nVibrations:false\nSons:false\nAfficherAppercu:false\n", Saved);
	}
}
