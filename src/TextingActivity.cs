/*
 * Shows one conversation. Intent extras choose it, and readExtras copies them into fields and into
 * StaticClass, so sending and receivers use the same discussion. OnResume marks the screen
 * visible, hands it to a newly registered DetectNewMessageFromPush, and reloads; OnPause
 * unregisters it. The public methods are callbacks for typing, status, downloads and other codes.
 * The static sendText stores a text first and sends it only when online; NouvMessageActivity uses
 * it too.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Bravarel
{
    /// <summary>
    /// One conversation: the messages of a discussion (a code and the other user), the box to write
    /// a text, the other user's last connection and typing, and a side list of codes.
    /// </summary>
    [Activity(Label = "Bravarel", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyCustomTheme")]
    public class TextingActivity : Activity
    {
        /// <summary>
        /// Language suffix for texte; set first in OnCreate.
        /// </summary>
        private string additif;
        /// <summary>
        /// The code shown; typing events for other codes are ignored by comparing with it.
        /// </summary>
        private string code;
        private string idInterlocuteur;
        /// <summary>
        /// Country from the extras; UpdateConversation also uses it as the key for finding the
        /// discussion.
        /// </summary>
        private string pays;
        private TextingAdapter adapter;
        /// <summary>
        /// A new receiver on each resume, unregistered on pause, so only one is registered at a
        /// time.
        /// </summary>
        private DetectNewMessageFromPush receiver;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.Texting);
            additif = new Langue().QuelleLangue();
            // Starts with an empty list; UpdateConversation refreshes it through resumeActivity.
            adapter = new TextingAdapter(this, new List<MessagesDB>(), null, PackageName);
            FindViewById<ListView>(Resource.Id.listMessages).Adapter = adapter;
            FindViewById<EditText>(Resource.Id.editMessage).Hint = texte("hintmessage");
            Button envoyer = FindViewById<Button>(Resource.Id.btnEnvoyer);
            envoyer.Text = texte("envoyer");
            envoyer.Click += async delegate
            {
                EditText edit = FindViewById<EditText>(Resource.Id.editMessage);
                // Only non-blank text is sent, but it goes untrimmed.
                if (edit.Text.Trim() != string.Empty)
                {
                    string text = edit.Text;
                    // Clearing before the await means a second tap during sending finds the box
                    // empty and sends nothing.
                    edit.Text = string.Empty;
                    // Uses the azure code id in StaticClass, the one readExtras stored last.
                    await sendText(this, StaticClass.idcodeazure, idInterlocuteur, pays, text, StaticClass.issharedconversation);
                    UpdateConversation();
                }
            };
            Button bloquer = FindViewById<Button>(Resource.Id.btnBloquer);
            bloquer.Text = texte("bloquer");
            bloquer.Click += async delegate
            {
                string answer = await ServiceWeb.Instance.blockAccount(ServiceWeb.Utilisateur.id, idInterlocuteur);
                // An "OK" reply shows "bloque"; any other reply shows "answerIMPOSSIBLE".
                Toast.MakeText(this, texte(answer == "OK" ? "bloque" : "answerIMPOSSIBLE"), ToastLength.Short).Show();
            };
            // Comes after the buttons are set up, since it writes views and starts the loads for
            // the first conversation.
            readExtras(Intent);
        }

        /// <summary>
        /// Opened again with ClearTop | SingleTop (a notification of this code): shows the
        /// conversation the new extras name.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // The new intent is passed in directly, because Activity.Intent still holds the first
            // one after OnNewIntent.
            readExtras(intent);
            UpdateConversation();
        }

        private void readExtras(Intent intent)
        {
            code = intent.GetStringExtra("Code");
            idInterlocuteur = intent.GetStringExtra("IdUtilisateur");
            pays = intent.GetStringExtra("Pays");
            // Shared with other classes through StaticClass, as is the azure code id below.
            StaticClass.paysTexting = pays;
            StaticClass.idcodeazure = intent.GetStringExtra("idcodeazure");
            // "True" (from bool.ToString) means shared; any other value, null included, means not
            // shared.
            StaticClass.issharedconversation = intent.GetStringExtra("issharedcode") == true.ToString();
            FindViewById<TextView>(Resource.Id.pseudoTexting).Text = intent.GetStringExtra("Pseudo") + " - " + code;
            // Restores the saved draft; a missing one leaves the box empty.
            FindViewById<EditText>(Resource.Id.editMessage).Text = intent.GetStringExtra("draftmsg") ?? string.Empty;
            // Hidden until a typing notification for this code comes in.
            FindViewById<TextView>(Resource.Id.istyping).Visibility = ViewStates.Gone;
            newStatusForThisCode(intent.GetStringExtra("Status"));
            // Async void and not awaited, so the last-seen text appears later, after this method
            // returns.
            showLastSeen();
            newCodeJustBeenShared(this);
        }

        private async void showLastSeen()
        {
            ServiceWeb sw = ServiceWeb.Instance;
            // Takes the "lastconnection" field of the reply and hands it to userChangedStatus.
            userChangedStatus(sw.Parse(await sw.getLastSeenData(idInterlocuteur), "lastconnection"));
        }

        protected override void OnResume()
        {
            base.OnResume();
            StaticClass.isVisibleT = true;
            // Receivers and other screens read these to know a conversation is on screen.
            StaticClass.currentActivity = "TextingActivity";
            receiver = new DetectNewMessageFromPush();
            receiver.setTaxtingActivity(this);
            RegisterReceiver(receiver, new IntentFilter("com.example.droid.TEST"));
            // Runs on each resume, the first one after OnCreate included.
            UpdateConversation();
        }

        protected override void OnPause()
        {
            base.OnPause();
            StaticClass.isVisibleT = false;
            UnregisterReceiver(receiver);
        }

        private string texte(string name)
        {
            return GetString(Resources.GetIdentifier(name + additif, "string", PackageName));
        }

        public bool isconnectedToInternet()
        {
            return isconnectedToInternet(this);
        }

        private static bool isconnectedToInternet(Context context)
        {
            // ActiveNetworkInfo is null with no network, which gives false.
            NetworkInfo info = ((ConnectivityManager)context.GetSystemService(ConnectivityService)).ActiveNetworkInfo;
            return info != null && info.IsConnected;
        }

        /// <summary>
        /// Stores a text this user writes to another user on a code, then sends it when the phone
        /// is online; a text left unsent goes with EnvoieMessage once the network is back.
        /// </summary>
        public static async Task sendText(Context context, string idcodeazure, string idrecepteur, string pays, string text, bool shared)
        {
            LocalDatabase db = LocalDatabase.Instance;
            // UTC in a fixed day/month/year pattern with the invariant culture, the same pattern
            // userChangedStatus parses.
            string now = DateTime.UtcNow.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            MessagesDB m = db.addNewMsgInsideMessagesDB(idcodeazure, string.Empty, text, ServiceWeb.Utilisateur.id, ServiceWeb.Utilisateur.identifiant, now, idrecepteur, pays, now, true, "1", 0, false, false);
            // Set after the insert, so a second write is needed to store the shared flag.
            m.sharedcode = shared;
            db.updateMessagesDB(m);
            // Offline, the message stays stored for EnvoieMessage to send later.
            if (isconnectedToInternet(context))
            {
                await EnvoieMessage.Instance.sendMessage(m);
            }
        }

        public void displayImageBigSize(string url)
        {
            StartActivity(new Intent(Intent.ActionView).SetDataAndType(Android.Net.Uri.Parse(url), "image/*"));
        }

        public void displayVideoBigSize(string path)
        {
            StartActivity(new Intent(Intent.ActionView).SetDataAndType(Android.Net.Uri.Parse("file://" + path), "video/*"));
        }

        public void istypingnotification(string pseudo, string code, string istyping)
        {
            if (code == this.code)
            {
                TextView typing = FindViewById<TextView>(Resource.Id.istyping);
                typing.Text = pseudo + " ...";
                // Shown only for "True"; "False" or anything else hides it.
                typing.Visibility = istyping == true.ToString() ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public void loadNewItemDownloaded(int action, string path, string type)
        {
            // The arguments are not read; the whole conversation reloads.
            UpdateConversation();
        }

        /// <summary>
        /// Reloads the messages of the discussion shown and marks it read.
        /// </summary>
        public void UpdateConversation()
        {
            adapter.resumeActivity();
            LocalDatabase db = LocalDatabase.Instance;
            // Looked up by the country; when none is found, nothing is marked.
            DiscussionDB discussion = db.getDiscussionDB(pays);
            // Writes only when the discussion is unread, so reloads of a read one cost no update.
            if (discussion != null && !discussion.lu)
            {
                discussion.lu = true;
                db.updateDiscussionDB(discussion);
            }
        }

        /// <summary>
        /// The side list of the other users' codes shows which codes hold unread messages.
        /// </summary>
        public void newMsgReceivedButNotForThisCode()
        {
            newCodeJustBeenShared(this);
        }

        public void newStatusForThisCode(string statusForthisCode)
        {
            TextView status = FindViewById<TextView>(Resource.Id.statuscode);
            status.Text = texte("codeinactif");
            // Shown only for "0"; "1", null or anything else hides the notice.
            status.Visibility = statusForthisCode == "0" ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// lastconnected is "online" or the UTC date of the other user's last connection.
        /// </summary>
        public void userChangedStatus(string lastconnected)
        {
            DateTime date;
            // "online" shows "enligne". A date in the fixed pattern is read as UTC and converted
            // to local time, since AssumeUniversal alone does that, then shown in short "g"
            // format. Anything else, null included, clears the text.
            FindViewById<TextView>(Resource.Id.lastconnection).Text = lastconnected == "online" ? texte("enligne")
                : DateTime.TryParseExact(lastconnected, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out date) ? texte("vule") + " " + date.ToString("g")
                : string.Empty;
        }

        public void newCodeJustBeenShared(TextingActivity ta)
        {
            // A new AllCodes each call, bound to the side list and its empty-list label.
            AllCodes codes = new AllCodes(ta, ta.FindViewById<ListView>(Resource.Id.listCodesTexting), ta.PackageName, ta.FindViewById<TextView>(Resource.Id.nocodeTexting));
            codes.changeIsMyCodeListShown(false);
            codes.getAllCodes(ta, true);
        }
    }
}
