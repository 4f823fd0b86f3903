/*
 * Drives the login screen through Device and checks the result after each tap. Fill types all
 * three fields by name, and each test then taps signup or login. The tests check the toasts from
 * Shown, the activity on top, and what ConnecteOuPas reads back from the saved session. Each test
 * starts the screen itself. Any account or code it needs is set up first, through the AppTest
 * helpers or the service.
 */
using Android;
using Bravarel;
using Xunit;

public class ConnexionTest : AppTest
{
	static void Fill(string mail, string password, string pseudo = "")
	{
		Device.Type("mail", mail);
		// The nickname field is typed even when it is empty, so login callers that leave out
		// pseudo put an empty string in it.
		Device.Type("pseudo", pseudo);
		Device.Type("password", password);
	}

	[Fact]
	public void ANewUserSignsUpThenLogsInAndTheSessionIsSaved()
	{
		Device.Start("ConnexionActivity");
		Fill("bob@mail.example", "secret1", "bob");
		Device.Tap("signup");
		Assert.Contains("toast: Account created, you can log in.", Shown());

		Device.Tap("login");
		Assert.Equal("MainActivity", Device.Top.GetType().Name);
		var session = new ConnecteOuPas();
		// The saved id must match the in-memory user. The next line also rules out both being
		// empty, which this equality alone would let pass.
		Assert.Equal(ServiceWeb.Utilisateur.id, session.getId());
		Assert.NotEmpty(session.getId());
		// One tuple checks the saved nickname, mail, password and registration id together,
		// against the registration id ServiceWeb holds.
		Assert.Equal(("bob", "bob@mail.example", "secret1", ServiceWeb.registrationId), (session.getIdentifiant(), session.getEmail(), session.DataReadingPass(), session.getRegistratonId()));
		Assert.True(session.isConnected().Result);
	}

	[Fact]
	public void LoggingInOnANewPhoneShowsTheUsersCodesAndThoseSharedWithThem()
	{
		var bob = SignedIn("bob");
		Row(new Plaque { plaque = "BOB1", idUtilisateur = bob.id, status = 1 });
		var ann = SignedIn("ann");
		// The other user's code is shared with the first user by nickname before the first user
		// logs in. Row returns the stored row, whose id the share call takes.
		ServiceWeb.AddCodeToBeShared(Row(new Plaque { plaque = "ANN1", idUtilisateur = ann.id, status = 1 }).id, "bob").Wait();
		Device.Start("ConnexionActivity");
		Fill("bob@mail.example", "secret1");
		Device.Tap("login");
		// The regex takes every codeText label from the screen dump. The user's own code must come
		// first and the shared one second.
		Assert.Equal(new[] { "BOB1", "ANN1" }, System.Text.RegularExpressions.Regex.Matches(Device.Screen(), "codeText \"(.*)\"").Select(m => m.Groups[1].Value));
		// Index 1 is the shared code, in the same order as the screen list.
		Assert.True(LocalDatabase.Instance.getAllCodeSavedInsideLocalDBBelongsToUser()[1].isSharedCode);
	}

	[Theory]
	[InlineData("alice@mail.example", "wrong12", "toast: Wrong password.")]
	[InlineData("nobody@mail.example", "secret1", "toast: No account uses this e-mail address.")]
	public void AWrongPasswordOrAnUnknownMailIsRefusedWithItsMessage(string mail, string password, string toast)
	{
		// The account is created through the service first, so the wrong-password case has a mail
		// that exists. Checking "OK" keeps a failed signup from passing as the expected toast.
		Assert.Equal("OK", Service.InscriptionCar("alice@mail.example", "alice", "secret1").Result);
		Device.Start("ConnexionActivity");
		Fill(mail, password);
		Device.Tap("login");
		// Exactly two entries are expected: the login screen stays, and only the matching toast is
		// shown.
		Assert.Equal(new[] { "activity: ConnexionActivity", toast }, Shown());
		// A refused login must leave no saved session.
		Assert.False(new ConnecteOuPas().isConnectedBefore());
	}
}
