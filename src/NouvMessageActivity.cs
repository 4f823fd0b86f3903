/*
 * Lets the user write a first message to a code they type in. Empty fields stop early. The code is
 * then fetched through ServiceWeb.getPlaque and copied into the local database if it is new there.
 * A discussion record is made for it, and the text goes through TextingActivity.sendText, which
 * stores it before any sending. Finally TextingActivity opens on that discussion with its state in
 * string extras, and this screen finishes. Every label comes from texte, which needs additif set
 * first.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

namespace Bravarel
{
    /// <summary>
    /// A first message to a code: the code is looked up on the backend, the message stored and sent
    /// as in a conversation, then the conversation opens in place of this screen.
    /// </summary>
    [Activity(Label = "Bravarel", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyCustomTheme")]
    public class NouvMessageActivity : Activity
    {
        /// <summary>
        /// Suffix added to every string resource name, from Langue; it is set in OnCreate before
        /// the first texte call.
        /// </summary>
        private string additif;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.NouvMessage);
            // Must come before the texte calls below, since texte appends this suffix to each
            // resource name.
            additif = new Langue().QuelleLangue();
            EditText plaqueTxt = FindViewById<EditText>(Resource.Id.txtPlaque);
            EditText message = FindViewById<EditText>(Resource.Id.editMessage);
            Button envoyer = FindViewById<Button>(Resource.Id.btnEnvoyer);
            plaqueTxt.Hint = texte("plaque");
            message.Hint = texte("hintmessage");
            envoyer.Text = texte("envoyer");
            envoyer.Click += async delegate
            {
                // A blank code gets a toast and stops before any server call.
                if (plaqueTxt.Text.Trim() == string.Empty)
                {
                    Toast.MakeText(this, texte("pasdecode"), ToastLength.Short).Show();
                    return;
                }
                // A blank message stops silently, with no toast.
                if (message.Text.Trim() == string.Empty)
                {
                    return;
                }
                // The trimmed code is looked up on the server; a null reply is read as "no such
                // code".
                Plaque plaque = await ServiceWeb.Instance.getPlaque(plaqueTxt.Text.Trim());
                if (plaque == null)
                {
                    Toast.MakeText(this, texte("codeinconnu"), ToastLength.Short).Show();
                    return;
                }
                LocalDatabase db = LocalDatabase.Instance;
                // The code is written to the local code table only when no row with its id exists,
                // so a second first message does not duplicate it.
                if (db.getCodeDB(plaque.id) == null)
                {
                    db.addNewCodeInsideCodeDB(plaque.plaque, plaque.id, plaque.status, plaque.idUtilisateur, plaque.categorie, plaque.pays, plaque.nbsharedcode, false, false, false,
                        ServiceWeb.Utilisateur.id, false, plaque.isverified, plaque.isSharedCode, string.Empty);
                }
                // This discussion record supplies the country, shared flag, draft and ids that the
                // send and the extras below read.
                DiscussionDB discussion = db.addNewDiscussionDB(plaque.plaque, plaque.id, plaque.idUtilisateur, plaque.pseudo, plaque.isSharedCode);
                // Awaited, so the text is stored locally, and sent if online, before the
                // conversation opens. The text goes as typed; only the emptiness check above trims
                // it.
                await TextingActivity.sendText(this, plaque.id, plaque.idUtilisateur, discussion.Pays, message.Text, discussion.isSharedDiscussionDB);
                Intent intent = new Intent(this, typeof(TextingActivity));
                intent.PutExtra("Code", discussion.Code);
                intent.PutExtra("IdUtilisateur", discussion.IdInterlocuteur);
                intent.PutExtra("Pseudo", discussion.PseudoInterlocuteur);
                // Extras are all strings: the status as its number text, which TextingActivity
                // compares with "0".
                intent.PutExtra("Status", plaque.status.ToString());
                intent.PutExtra("Pays", discussion.Pays);
                intent.PutExtra("shouldFocusMessageBox", "false");
                intent.PutExtra("draftmsg", discussion.DraftMessage);
                intent.PutExtra("idcodeazure", discussion.idCodeAzure);
                // A bool's ToString gives "True" or "False", and TextingActivity compares with
                // true.ToString(), so both sides must keep using ToString.
                intent.PutExtra("issharedcode", discussion.isSharedDiscussionDB.ToString());
                intent.PutExtra("discussionOtherCode", "0");
                StartActivity(intent);
                // Finishing removes this screen, so going back from the conversation does not
                // return to the empty form.
                Finish();
            };
        }

        /// <summary>
        /// Resolves a string by resource name plus the language suffix, e.g. "envoyer" plus
        /// additif. GetIdentifier gives 0 for a missing name, and GetString(0) then throws.
        /// </summary>
        private string texte(string name)
        {
            return GetString(Resources.GetIdentifier(name + additif, "string", PackageName));
        }
    }
}
