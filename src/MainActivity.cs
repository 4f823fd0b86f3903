/*
 * Restores the saved session into ServiceWeb.Utilisateur, builds the main screen and wires its
 * buttons, then checks the session with the server in the background. Tapping a code records it in
 * StaticClass.idcodeazure and codeSelected and loads its discussions through AllDiscussions. While
 * the screen is resumed, the new-message broadcast and each OnResume reload both lists through
 * showNewMessages. Labels and hints are string resources with the language suffix.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json.Linq;

namespace Bravarel
{
    /// <summary>
    /// The main screen: the user's codes or the codes the user contacted (AllCodes) over the
    /// discussions of the selected code (AllDiscussions). With no saved session it opens the login
    /// screen.
    /// </summary>
    [Activity(Label = "Bravarel", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyCustomTheme")]
    public class MainActivity : Activity
    {
        private AllCodes allCodes;
        private AllDiscussions allDiscussions;
        private DetectNewMessageFromDatabase receiver = new DetectNewMessageFromDatabase();
        private string codeSelected;
        private string additif;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            //AUTOCONNEXION
            ConnecteOuPas session = new ConnecteOuPas();
            // Returning before SetContentView leaves allCodes and allDiscussions null; because
            // Finish is called inside OnCreate, Android destroys the activity without running
            // OnResume or OnPause, so showNewMessages and UnregisterReceiver never run on it.
            if (!session.isConnectedBefore())
            {
                openConnexion();
                return;
            }
            // LocalDatabase's per-user queries read ServiceWeb.Utilisateur.id, so the session must
            // be restored before the code lists are loaded below.
            ServiceWeb.Utilisateur.id = session.getId();
            ServiceWeb.Utilisateur.identifiant = session.getIdentifiant();
            ServiceWeb.Utilisateur.registrationId = session.getRegistratonId();
            ServiceWeb.Utilisateur.email = session.getEmail();
            ServiceWeb.registrationId = session.getRegistratonId();

            additif = new Langue().QuelleLangue();
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.Main);

            ListView listCodes = FindViewById<ListView>(Resource.Id.listCodes);
            ListView listDiscussions = FindViewById<ListView>(Resource.Id.listDiscussions);
            TextView nodiscussion = FindViewById<TextView>(Resource.Id.nodiscussion);
            nodiscussion.Text = text("mainnodiscussion");
            // The discussion list gets an empty adapter so it has one before any code is selected.
            listDiscussions.Adapter = new MailAdapter(this, new List<DiscussionDB>(), text("msgalldeleted"), PackageName);
            allDiscussions = new AllDiscussions(this, listDiscussions, nodiscussion);
            allCodes = new AllCodes(this, listCodes, PackageName, FindViewById<TextView>(Resource.Id.nocode));
            allCodes.getAllCodes(this, false);

            setButton(Resource.Id.btnMyCodes, "mainmycodes", () => allCodes.showMyCodes(true));
            setButton(Resource.Id.btnOthersCodes, "mainotherscodes", () => allCodes.showOthersCodes(false));
            setButton(Resource.Id.btnStatus, "mainstatus", allCodes.changeStatusMyCodes);
            setButton(Resource.Id.btnSubscriptions, "mainsubscriptions", showSubscriptions);
            setButton(Resource.Id.btnOffers, "mainoffers", () => StartActivity(typeof(OfferActivity)));
            setButton(Resource.Id.btnSettings, "mainsettings", () => StartActivity(typeof(ReglagesActivity)));
            FindViewById<Button>(Resource.Id.btnAdd).Click += delegate { allCodes.NewButtonClicked(); };
            EditText message = FindViewById<EditText>(Resource.Id.editMessage);
            message.Hint = text("hintmessage");
            setButton(Resource.Id.btnEnvoyer, "envoyer", () => sendToSubscribers(message));

            // codeSelected keeps the code's text, which showNewMessages and sendToSubscribers use
            // later; the status is passed to AllDiscussions before the discussions of the code are
            // loaded.
            listCodes.ItemClick += (sender, e) =>
            {
                PlaquesAdapter adapter = (PlaquesAdapter)listCodes.Adapter;
                PlaqueWithMsg code = adapter[e.Position];
                StaticClass.idcodeazure = code.id;
                adapter.setIdCodeSelected(code.id);
                allDiscussions.CodeDiscussionChanged(code.status);
                codeSelected = code.plaque;
                allDiscussions.newDisucssionSelected(codeSelected);
            };

            // Runs once the screen is built; it is async void, so OnCreate returns before the
            // server answers.
            checkSession(session);
        }

        /// <summary>
        /// Ends the session when the password was changed or another phone took the account. Offline
        /// the server cannot answer, so the session is kept.
        /// </summary>
        private async void checkSession(ConnecteOuPas session)
        {
            // Offline, both server checks are skipped. Online, the registration id is compared
            // only after isConnected returns true; for example, when another phone holds the
            // account, the ids differ and the session is ended.
            if (isconnectedToInternet() && (!await session.isConnected() || !await session.checkIfRegistrationIdIsTheSamAsInTheDB()))
            {
                session.TheEnd();
                openConnexion();
            }
        }

        private void openConnexion()
        {
            StartActivity(typeof(ConnexionActivity));
            // Finishing removes this screen from the back stack, so Back on the login screen does
            // not return to it.
            Finish();
        }

        private string text(string name)
        {
            // For example, "mainmycodes" with additif "_fr" looks up "mainmycodes_fr";
            // GetIdentifier gives 0 for a missing name and GetString then throws.
            return GetString(Resources.GetIdentifier(name + additif, "string", PackageName));
        }

        private void setButton(int id, string label, Action click)
        {
            Button button = FindViewById<Button>(id);
            button.Text = text(label);
            button.Click += delegate { click(); };
        }

        private async void showSubscriptions()
        {
            // A null reply becomes an empty list, so the dialog still opens with no subscriptions.
            List<Subscription> abos = await ServiceWeb.Instance.getAllAbos(ServiceWeb.Utilisateur.id) ?? new List<Subscription>();
            Dialog dialog = new Dialog(this);
            dialog.SetContentView(Resource.Layout.modal_main_list);
            dialog.SetTitle(text("mainsubscriptions"));
            ListCodeSubscriptioAdapter adapter = new ListCodeSubscriptioAdapter(abos, this, dialog);
            dialog.FindViewById<ListView>(Resource.Id.listDialog).Adapter = adapter;
            EditText code = dialog.FindViewById<EditText>(Resource.Id.editDialog);
            code.Hint = text("plaque");
            dialog.FindViewById<Button>(Resource.Id.btnDialog).Click += async delegate
            {
                JToken reply = await ServiceWeb.Instance.insertSubscription(code.Text.Trim());
                string answer = ServiceWeb.Instance.Parse(reply, "message");
                // Only "NOCOD" and "OK" are handled; on "OK" the reply itself is read as the new
                // Subscription and added to the open list, and the field is cleared. Any other
                // answer leaves the dialog unchanged.
                if (answer == "NOCOD")
                {
                    Toast.MakeText(this, text("codeinconnu"), ToastLength.Short).Show();
                }
                else if (answer == "OK")
                {
                    adapter.addNewSubscriptionIntoList(reply.ToObject<Subscription>());
                    code.Text = string.Empty;
                }
            };
            dialog.Show();
        }

        /// <summary>
        /// Sends the text to the subscribers of the selected code, when it is one of the user's own.
        /// </summary>
        private async void sendToSubscribers(EditText message)
        {
            // The conditions short-circuit: blank text, or a code that is not among the user's
            // own, sends nothing. The trimmed text is only tested; the untrimmed text is what gets
            // sent. On a reply other than "OK" the text stays in the field.
            if (message.Text.Trim() != string.Empty && allCodes.getListOfCodesAzure().Exists(p => p.plaque == codeSelected)
                && await ServiceWeb.Instance.sendsubscription(codeSelected, message.Text) == "OK")
            {
                message.Text = string.Empty;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            StaticClass.currentActivity = "BoiteMailActivity";
            StaticClass.isVisibleT = true;
            // The receiver is registered here and unregistered in OnPause, so the broadcast
            // reaches this screen only while it is resumed; the showNewMessages call right after
            // it picks up messages stored while the screen was paused.
            RegisterReceiver(receiver, new IntentFilter("com.example.droid.newmessagereceived"));
            showNewMessages();
        }

        protected override void OnPause()
        {
            base.OnPause();
            StaticClass.isVisibleT = false;
            UnregisterReceiver(receiver);
        }

        public bool isconnectedToInternet()
        {
            // With no network, ActiveNetworkInfo is null and the result is false.
            NetworkInfo activeNetworkInfo = ((ConnectivityManager)GetSystemService(ConnectivityService)).ActiveNetworkInfo;
            return activeNetworkInfo != null && activeNetworkInfo.IsConnected;
        }

        /// <summary>
        /// Reloads the code lists and the selected code's discussions from the local database.
        /// </summary>
        public void showNewMessages()
        {
            allCodes.updateListAzureCode();
            // codeSelected stays null until a code is tapped, so until then only the code lists
            // are reloaded.
            if (codeSelected != null)
            {
                allDiscussions.newDisucssionSelected(codeSelected);
            }
        }
    }
}
