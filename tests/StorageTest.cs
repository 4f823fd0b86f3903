/*
 * Tests the phone's local storage with xUnit facts. The LocalDatabase singleton covers codes,
 * discussions and messages. ConnecteOuPas, Reglages and TimerDate cover the session, settings and
 * timer, and each of those is read back through a new instance after it is written. The Code and
 * Text helpers fill the long argument lists of the database's add methods with fixed values, so
 * each fact varies only what it checks.
 */
using Bravarel;
using Xunit;

/// <summary>The phone's own storage: the local database, the session files, the settings file and the timer files.</summary>
public class StorageTest : AppTest
{
	LocalDatabase db => LocalDatabase.Instance;

	/// <summary>
	/// mine picks the owner argument, phoneUser when true and "bob" otherwise. phoneUser is also
	/// passed later beside mine, so a row can belong to a user other than the signed-in one.
	/// </summary>
	void Code(string code, string id, bool mine, string phoneUser = "me") => db.addNewCodeInsideCodeDB(code, id, 1, mine ? phoneUser : "bob", "", "", 0, false, false, mine, phoneUser, false, "0", false, "");

	/// <summary>
	/// Every message is stored on code c1, from me to alice, with one fixed date. Only the
	/// discussion key, the content and the type vary, and the type defaults to "1".
	/// </summary>
	MessagesDB Text(string pays, string content, string type = "1") => db.addNewMsgInsideMessagesDB("c1", "", content, "me", "alice", "05/03/2017 14:07:09", "bob", pays, "", true, type, 0, false, false);

	[Fact]
	public void CodesAreSplitBetweenMineAndOthersOfTheSignedInUser()
	{
		ServiceWeb.Utilisateur.id = "me";
		Code("AB123", "c1", true);
		Code("XY789", "c2", false);
		// The ann rows, mine or not, must appear in neither list below. So the queries filter by
		// the signed-in id set above and not by the mine flag alone.
		Code("ANN1", "c4", true, "ann");
		Code("ANN2", "c5", false, "ann");

		Assert.Equal(new[] { "AB123" }, db.getAllCodeSavedInsideLocalDBBelongsToUser().Select(c => c.Code));
		Assert.Equal(new[] { "XY789" }, db.getAllCodeSavedInsideLocalDBDontBelongToUser().Select(c => c.Code));
		Assert.Equal("XY789", db.getCodeUsingItsID("c2"));
		// For an unknown id, getCodeUsingItsID gives an empty string but getCodeDB gives null.
		Assert.Equal("", db.getCodeUsingItsID("c3"));
		Assert.Null(db.getCodeDB("c3"));
	}

	[Fact]
	public void AnUnreadDiscussionMarksItsCode()
	{
		var discussion = db.addNewDiscussionDB("AB123", "c1", "bob", "Bob", false);
		// A new discussion starts read. checkIfConversationExistsInDB returns its Pays key when
		// both the code id and the interlocutor match.
		Assert.False(db.isDisucssionUnread("c1"));
		Assert.Equal(discussion.Pays, db.checkIfConversationExistsInDB("c1", "bob"));

		discussion.lu = false;
		db.updateDiscussionDB(discussion);

		Assert.True(db.isDisucssionUnread("c1"));
		// An interlocutor with no discussion on that code gets an empty string.
		Assert.Equal("", db.checkIfConversationExistsInDB("c1", "carol"));
	}

	[Fact]
	public void ADiscussionGivesItsLatestMessagesNewestFirst()
	{
		var discussion = db.addNewDiscussionDB("AB123", "c1", "bob", "Bob", false);
		foreach (var text in new[] { "one", "two", "three" })
			Text(discussion.Pays, text);

		// With a limit of 2, the three stored messages yield only the two newest, newest first.
		Assert.Equal(new[] { "three", "two" }, db.getListOfAllMessagesForCodeAndIdInterlocuteur(discussion.Pays, 2).Select(m => m.contenuMessage));
		Assert.Equal("three", db.getDiscussionDB(discussion.Pays).getLastMessageForDiscussion().contenuMessage);
		Assert.Equal("three", db.getListOfAllDiscussionWithCode("AB123").Single().lastMsg);
	}

	[Fact]
	public void DeletingADiscussionLeavesTheOthers()
	{
		var first = db.addNewDiscussionDB("AB123", "c1", "bob", "Bob", false);
		var second = db.addNewDiscussionDB("AB123", "c1", "carol", "Carol", false);
		Text(first.Pays, "to bob", "4");
		Text(second.Pays, "to carol", "4");

		// Only messages of type "4" in the first discussion are rewritten to "44". The second
		// discussion is then emptied of messages and removed.
		db.updateMessageByChangingType("44", first.Pays, "4");
		db.deleteAllMessageUsingPays(second.Pays);
		db.deletediscussoonNotCodeUsingPays(second.Pays, "c1");

		Assert.Equal("44", db.getLastMessageAddedForDiscussionDB(first.Pays).type);
		// A discussion with no messages left yields null rather than an empty message.
		Assert.Null(db.getLastMessageAddedForDiscussionDB(second.Pays));
		Assert.Equal(new[] { "bob" }, db.getListOfAllDiscussionWithCode("AB123").Select(d => d.IdInterlocuteur));
	}

	[Fact]
	public void TheSessionIsSavedReadAndEnded()
	{
		var session = new ConnecteOuPas();
		session.DataWritting("id1");
		session.DataWrittingPseudo("alice");
		session.DataWrittingRID("rid1");
		session.DataWrittingMail("alice@mail.example");

		// A new instance finds all four values written separately above.
		var saved = new ConnecteOuPas();
		Assert.True(saved.isConnectedBefore());
		Assert.Equal(("id1", "alice", "rid1", "alice@mail.example"), (saved.getId(), saved.getIdentifiant(), saved.getRegistratonId(), saved.getEmail()));

		// TheEnd clears the whole session, so later instances see no sign-in and an empty mail.
		saved.TheEnd();
		Assert.False(new ConnecteOuPas().isConnectedBefore());
		Assert.Equal("", new ConnecteOuPas().DataReadingMail());
	}

	[Fact]
	public void SettingsKeepTheirDefaultsUntilWrittenThenReadBack()
	{
		var settings = new Reglages();
		// Before any write, the properties already read "true", while GetColumnParam still returns
		// "".
		Assert.Equal(("true", "true", ""), (settings.alertes, settings.Sons, settings.GetColumnParam("Sons")));

		settings.Sons = "false";
		settings.DataWritting("Ding", settings.alertes, settings.vibrations, settings.Sons, settings.AfficherAppercu, settings.Texte, settings.InfobulleMap, settings.InfobullePlaque, settings.InfobulleMessage);
		// Sons is set back only on this object, so the new instance below proves the written
		// "false" came from storage.
		settings.Sons = "true";

		var read = new Reglages();
		Assert.Equal(("false", "Ding"), (read.Sons, read.alertesMessages));
		// GetColumnParam returns the whole "Name:value" entry, not the bare value.
		Assert.Equal("Sons:false", read.GetColumnParam("Sons"));
		Assert.Equal("Alertes:true", read.GetColumnParam("Alertes"));
	}

	[Fact]
	public void TheTimerKeepsItsStartAndCounterUntilEnded()
	{
		var timer = new TimerDate();
		timer.DataWritting("05/03/2017 14:07:09");
		timer.DataWrittingCompteur("3");

		Assert.Equal("05/03/2017 14:07:09", new TimerDate().GetColumnParam("date debut"));
		// The counter comes back as the string "3" from a new instance and as the int 3 from
		// Compteur.
		Assert.Equal(("3", 3), (new TimerDate().GetColumnParamCompteur("compteur"), timer.Compteur));

		// TheEnd clears the start date, so a new instance reads "".
		timer.TheEnd();
		Assert.Equal("", new TimerDate().GetColumnParam("date debut"));
	}
}
