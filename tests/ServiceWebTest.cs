/*
 * Calls the service layer directly and checks the short answer codes its callers branch on, such
 * as OK, IMP, MDP, NOTFIND or DEL. Insert, Code and Send wrap the calls used most often. Several
 * calls act for the user held in ServiceWeb.Utilisateur, which each SignedIn replaces, so the
 * order of SignedIn calls decides who acts.
 */
using Android;
using Bravarel;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>The service layer against the backend replacement, one test per purpose, on the answers its callers branch on.</summary>
public class ServiceWebTest : AppTest
{
	/// <summary>
	/// The whole JSON answer is returned, so callers can read either "message" or "plaqueid" from
	/// it.
	/// </summary>
	static JToken Insert(Account owner, string text) =>
		Service.InsertPlaque(new Plaque("", owner.id, text, "", "", owner.identifiant, 1, "false", false, false)).Result;

	/// <summary>A code of that owner stored through the service; its id.</summary>
	static string Code(Account owner, string text) => (string)Insert(owner, text)["plaqueid"];

	/// <summary>A private text from one user to another about a code: the backend's answer.</summary>
	static string Send(Account from, string to, string code) =>
		Service.Parse(Service.SendMessagePrivate(new Message { IdUtilisateur = from.id, Pseudo = from.identifiant, Contenu = "hello", DateEnvoi = "01/02/2024 10:00:00", idCodeAzure = code }, to, "").Result, "message");

	[Fact]
	public void Accounts()
	{
		// A mail with no "@" is answered MAIL before any account exists.
		Assert.Equal("MAIL", Service.InscriptionCar("alice.mail.example", "alice", "secret1").Result);
		var alice = SignedIn();
		// A taken nickname is answered PSEUDO, even with a new mail.
		Assert.Equal("PSEUDO", Service.InscriptionCar("other@mail.example", "alice", "secret1").Result);
		Assert.Equal("MDP", Service.CheckMotDePasse(alice.email, "wrong12").Result);
		// An unknown mail gives ERREUR, which is distinct from MDP for a wrong password.
		Assert.Equal("ERREUR", Service.CheckMotDePasse("nobody@mail.example", "secret1").Result);

		Assert.Equal("OK", Service.ChangerMdp(alice.email, "another1").Result);
		Assert.Equal("OK", Service.CheckMotDePasse(alice.email, "another1").Result);
		// This change checks the old password first and answers MDP when it is wrong.
		Assert.Equal("MDP", Service.changerMdpCar(alice.email, "alice2", "wrong12", "newpass1").Result);
		Assert.Equal("OK", Service.changerMdpCar(alice.email, "alice2", "another1", "newpass1").Result);
		Assert.Equal("OK", Service.CheckMotDePasse(alice.email, "newpass1").Result);
		Assert.Equal("OK", Service.ModifierCompte(alice, Account.AccountParametre.identifiant, "alicia").Result);
		// After the rename, the new nickname blocks a signup.
		Assert.Equal("PSEUDO", Service.InscriptionCar("other@mail.example", "alicia", "secret1").Result);
		Assert.Equal("NOTFIND", Service.ModifierCompte(new Account { email = "nobody@mail.example" }, Account.AccountParametre.identifiant, "x").Result);

		// Deletion answers DEL; afterwards the login fails and a second deletion answers NOTFIND.
		Assert.Equal("DEL", Service.SupprCompte(Account.AccountParametre.id, alice.id).Result);
		Assert.Equal("ERREUR", Service.CheckMotDePasse(alice.email, "newpass1").Result);
		Assert.Equal("NOTFIND", Service.SupprCompte(Account.AccountParametre.id, alice.id).Result);
	}

	[Fact]
	public void Codes()
	{
		var alice = SignedIn();
		Assert.Equal("OK", (string)Insert(alice, "AL1")["message"]);
		Insert(alice, "AL2");
		// The same code text inserted by another user is answered IMP.
		Assert.Equal("IMP", (string)Insert(SignedIn("bob"), "AL1")["message"]);

		// The status is changed by the code text, and an unknown text gives IMP.
		Assert.Equal("OK", Service.ServiceChangeCode("AL2", 0).Result);
		Assert.Equal("IMP", Service.ServiceChangeCode("NONE", 0).Result);
		var codes = Service.GetPlaqueByPseudo("alice").Result.OrderBy(p => p.plaque).ToList();
		Assert.Equal(new[] { ("AL1", 1), ("AL2", 0) }, codes.Select(p => (p.plaque, p.status)));

		// The deletion is refused while the other account is current, and succeeds once the owner
		// is current. A repeat gets its own text answer.
		Assert.Equal("IMP", Service.DeletePlaque(codes[0]).Result);
		ServiceWeb.Utilisateur = alice;
		Assert.Equal("OK", Service.DeletePlaque(codes[0]).Result);
		Assert.Equal("Code has been deleted", Service.DeletePlaque(codes[0]).Result);
		Assert.Equal("AL2", Assert.Single(Service.GetPlaqueByPseudo("alice").Result).plaque);
	}

	[Fact]
	public void MessagesAndPushes()
	{
		var bob = SignedIn("bob");
		string code = Code(bob, "BOB1");
		var alice = SignedIn();
		Assert.Equal("Message Sent", Send(alice, bob.id, code));
		var received = Assert.Single(ServiceWeb.GetAllMyMessage(bob.id).Result);
		Assert.Equal(("hello", alice.id, code), (received.Contenu, received.IdUtilisateur, received.IdPlaque));

		Service.ServiceChangeCode("BOB1", 0).Wait();
		// With the code turned off, the send answers "Status Changed" and nothing new is
		// delivered. Offline, it answers IMP; afterwards the mailbox still holds only the first
		// message.
		Assert.Equal("Status Changed", Send(alice, bob.id, code));
		Device.Online = false;
		Assert.Equal("IMP", Send(alice, bob.id, code));
		Device.Online = true;
		Assert.Single(ServiceWeb.GetAllMyMessage(bob.id).Result);
	}

	[Fact]
	public void Sharing()
	{
		SignedIn("bob");
		string code = Code(SignedIn(), "AL1");
		Assert.Equal("OK", (string)ServiceWeb.AddCodeToBeShared(code, "bob").Result["message"]);
		var shared = Assert.Single(Service.getAllUserWhoHaveSharedCode(code).Result);
		// A new share starts with isaccepted at 0.
		Assert.Equal(("bob", 0), (shared.usernickname, shared.isaccepted));

		Assert.True(Service.deleteUserForSharedCode(shared.id).Result);
		Assert.Empty(Service.getAllUserWhoHaveSharedCode(code).Result);
	}

	[Fact]
	public void Subscriptions()
	{
		var alice = SignedIn();
		string code = Code(alice, "AL1");
		var bob = SignedIn("bob");
		// The subscription is made for the current user by code text; an unknown code is answered
		// NOCOD.
		Assert.Equal("OK", (string)Service.insertSubscription("AL1").Result["message"]);
		Assert.Equal("NOCOD", (string)Service.insertSubscription("NONE").Result["message"]);
		var abo = Assert.Single(Service.getAllAbos(bob.id).Result);
		// The subscription links the code text, its id and its owner.
		Assert.Equal(("AL1", code, alice.id), (abo.code, abo.idcode, abo.iduserwhocodebelongs));

		Assert.True(Service.deleteSubscriptionCodeUsingIdCodeAndIdUser(abo.idcode, bob.id).Result);
		Assert.Empty(Service.getAllAbos(bob.id).Result);
	}

	[Fact]
	public void BlockingKeepsTheBlockedUsersPushesAway()
	{
		var bob = SignedIn("bob");
		string code = Code(bob, "BOB1");
		var alice = SignedIn();
		Assert.Equal("OK", Service.blockAccount(bob.id, alice.id).Result);
		// With the pair blocked, the send answers NON and nothing reaches the mailbox; after
		// unblocking, it is sent again.
		Assert.Equal("NON", Send(alice, bob.id, code));
		Assert.Empty(ServiceWeb.GetAllMyMessage(bob.id).Result);

		Assert.Equal("OK", Service.unblockAccount(bob.id, alice.id).Result);
		Assert.Equal("Message Sent", Send(alice, bob.id, code));
	}

	[Fact]
	public void Presence()
	{
		var alice = SignedIn();
		// The time is recorded for the current user. Switching user afterwards shows that the read
		// goes by id and not by the current user.
		Service.updateLastConnection("01/02/2024 10:00:00");
		SignedIn("bob");
		Assert.Equal("01/02/2024 10:00:00", (string)Service.getLastSeenData(alice.id).Result["lastconnection"]);
	}

	[Fact]
	public void Cards()
	{
		var alice = SignedIn();
		Assert.Equal("OK", Service.ServiceInsertCard(alice.id, "tok_1", alice.email, "4242", "Visa", "card_1", "Alice", "Smith").Result);
		var card = Assert.Single(Service.GetCards().Result);
		Assert.Equal(("4242", "tok_1"), (card.lastfour, card.token));
		SignedIn("bob");
		// GetCards returns only the current user's cards.
		Assert.Empty(Service.GetCards().Result);

		// Deleting by card id answers OK once and IMP the second time; the owner then has no card.
		Assert.Equal("OK", ServiceWeb.CleanTokenDB(card.id).Result);
		Assert.Equal("IMP", ServiceWeb.CleanTokenDB(card.id).Result);
		ServiceWeb.Utilisateur = alice;
		Assert.Empty(Service.GetCards().Result);
	}

	[Fact]
	public void OffersAndPackages()
	{
		foreach (var (title, langue, importance) in new[] { ("low", "en", "1"), ("hidden", "en", "0"), ("top", "en", "5"), ("french", "fr", "9"), ("mid", "en", "3") })
			Row(new Offres { title = title, langue = langue, importance = importance });
		// Only "en" offers are listed, the importance "0" offer is dropped, and the rest come by
		// falling importance: 5, 3, 1.
		Assert.Equal(new[] { "top", "mid", "low" }, ServiceWeb.GetOffres("en").Result.Select(o => o.title));

		Assert.Equal("OK", ServiceWeb.AddPackage(new Packagepaid { idoffre = "o1", idaccount = "a1", emailaccount = "alice@mail.example" }).Result);
		var stored = Assert.Single(ServiceWeb.MobileService.GetTable<Packagepaid>().ToListAsync().Result);
		Assert.Equal(("o1", "a1"), (stored.idoffre, stored.idaccount));
	}
}
