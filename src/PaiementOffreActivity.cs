/*
 * Shows an offer whose details arrive as Intent extras, lists the user's saved cards, and charges
 * the selected card when the pay button is pressed. OnCreate copies the extras into fields first,
 * and only then builds the screen, because initialization writes those fields into the views. The
 * card list comes from the web service and its adapter, adapterDB, later supplies the card id and
 * offer id used for payment. A successful charge raises the user's code count, pushes the updated
 * account, then records the purchase as a Packagepaid. The pay button starts disabled and stays
 * disabled while a charge is running.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using System.Net.Http;
using Stripe;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Globalization;


namespace Bravarel
{
    [Activity(Label = "Bravarel",ScreenOrientation = ScreenOrientation.Portrait,WindowSoftInputMode = SoftInput.StateHidden,Theme = "@style/MyCustomTheme")]
    public class PaiementOffreActivity : ListActivity
    {
        private Button newCardToAdd;
        private string title;
        private string priceoffre;
        private string nbcodeoffre;
        private string descriptionoffre;
        private Button buttonPayOffre;
        private OffreAdapter adapter;
        /// <summary>
        /// Adapter over the saved cards; payment reads the selected card id and the offer id from
        /// it, so it must exist before the pay button is used.
        /// </summary>
        TokenDBAdapter adapterDB;
        ServiceWeb sw;
        /// <summary>
        /// Same view as EmptyCardsMessage; hidden once at least one card is loaded.
        /// </summary>
        TextView ExplanationListeCarte;


        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Must run before initialization, which copies these fields into the text views.
            getallinfoSentFormOfferActivity();
            initiliazePaiementOffre();

        }

        private void getallinfoSentFormOfferActivity()
        {
             title = Intent.GetStringExtra("title");
             priceoffre = Intent.GetStringExtra("priceoffre");
             nbcodeoffre = Intent.GetStringExtra("nbcodeoffre");
             descriptionoffre = Intent.GetStringExtra("descriptionoffre");

        }

        private async Task<List<TokenDB>> getDebitCardsAdded()
        {
            // Relies on sw being set in initiliazePaiementOffre before this is awaited.
            var listTokens= await sw.GetCards();
            adapterDB = new TokenDBAdapter(this, listTokens,this.PackageName,buttonPayOffre, true);
            // A null divider removes the separator lines between list rows.
            ListView.Divider = null;
            ListAdapter = adapterDB;
            return listTokens;
        }

        /// <summary>
        /// Replaces the list adapter with the offer list and hides the empty-list message.
        /// </summary>
        private async void getOffreFromServer()
        {
            List<Offres> listoffres = await getOfferAdded();
            hideInitialMessage();
            adapter = new OffreAdapter(this, listoffres);
            ListView.Divider = null;
            ListAdapter = adapter;
        }

         

        private void hideInitialMessage()
        {
            TextView textViewEmpty = FindViewById<TextView>(Resource.Id.EmptyCardsMessage);
            textViewEmpty.Visibility = ViewStates.Invisible;
        }

        private async void initiliazePaiementOffre()
        {
            // Android requires window features to be requested before SetContentView, so this
            // order must stay.
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.PaiementOffreActivity);
            Window.AddFlags(WindowManagerFlags.Fullscreen);
            sw = ServiceWeb.Instance;
            buttonPayOffre = FindViewById<Button>(Resource.Id.buttonToPayThisOffre);
            buttonPayOffre.SetBackgroundColor(Color.LightGray);
            // Starts greyed and disabled; the button is passed to the card adapter below.
            buttonPayOffre.Enabled = false;

            buttonPayOffre.Click += ButtonPayOffreClick;

            TextView TitreTextView = this.FindViewById<TextView>(Resource.Id.blabla);
            TitreTextView.Text = "Votre offre";

            TextView titleOffreTextView = this.FindViewById<TextView>(Resource.Id.titleoffre);
            titleOffreTextView.Text = title;

             TextView priceoffreTextView = this.FindViewById<TextView>(Resource.Id.priceoffre);
             priceoffreTextView.Text = priceoffre + "€";

             TextView nbcodeoffreTextView = this.FindViewById<TextView>(Resource.Id.nbcodeoffre);
             // Appends to the label text already set by the layout rather than replacing it.
             nbcodeoffreTextView.Text += nbcodeoffre;

             TextView descriptionoffreTextView = this.FindViewById<TextView>(Resource.Id.descriptionoffre);
             descriptionoffreTextView.Text = descriptionoffre;

            ExplanationListeCarte = this.FindViewById<TextView>(Resource.Id.EmptyCardsMessage);


            LinearLayout AddNewCard=FindViewById<LinearLayout>(Resource.Id.AddNewCardLayout);
            Button CheckAddNewCard = FindViewById<Button>(Resource.Id.AddNewCardChecked);

            AddNewCard.Click += NouvelleCarte;

            CheckAddNewCard.Click += PaiementOffreActivity_Click;

            // Waits for the card list; with zero cards the empty-list explanation stays visible.
            List<TokenDB> listTokens = await getDebitCardsAdded();
            if (listTokens.Count > 0)
            {
                ExplanationListeCarte.Visibility = ViewStates.Invisible;
            }
            updateIdstripe();
        }


        public override void OnBackPressed()
        {
            base.OnBackPressed();
           
        }

        async void chargeCardAndAddOffer()
        {
            string nbcodeoffre = this.nbcodeoffre;
            string myIdCardSelected = adapterDB.getIdCardSelected();
            bool result = await chargethecreditcard(myIdCardSelected);
            if (result)
            {
                //on a charger la Carte et on ajoute l'offre sur notre server
                int newnbcode = 0;
                // With no stored count the user gets 2 plus the offer, so an offer of "10" gives
                // 12; otherwise a stored "5" plus "10" gives 15.
                if (ServiceWeb.Utilisateur.nbcode == null)
                {
                    newnbcode = 2 + int.Parse(nbcodeoffre);
                }
                else
                {
                    newnbcode = int.Parse(ServiceWeb.Utilisateur.nbcode);
                    newnbcode = newnbcode + int.Parse(nbcodeoffre);
                }

                Account newAccount = ServiceWeb.Utilisateur;
                newAccount.nbcode = newnbcode.ToString();
                // Keeps the local code limit in step with the value sent to the server.
                Quarerio.Constants.nbMaxCode = int.Parse(newAccount.nbcode);
                await sw.ServiceChangeIdStripeAccount(newAccount);

                // The toast appears only when both the charge and the purchase record succeed.
                bool savePackageBoutOk = await savePackageBought();
                if(savePackageBoutOk)
                    Toast.MakeText(this, "La carte a ete prelevee et votre compte mis a jour", ToastLength.Short).Show();
            }
            // Re-enabled whatever the outcome, so the user can try again after a failed charge.
            buttonPayOffre.Enabled = true;

        }

        private async Task<bool> savePackageBought()
        {
            string idoffre = adapterDB.getIdOffer();
            string idaccount = ServiceWeb.Utilisateur.id;
            string emailaccount = ServiceWeb.Utilisateur.email;
            Packagepaid newPackagePaid = new Packagepaid() { idoffre = idoffre, idaccount = idaccount, emailaccount = emailaccount };
            string result = await ServiceWeb.AddPackage(newPackagePaid);
            // True only when the server replies with exactly "OK".
            return (result == "OK");
            
        }

        private async Task<bool> chargethecreditcard(string cardid)
        {

            try
            {
                HttpClient client = new HttpClient();
                // The price is turned into whole cents: "12.50" becomes "12,50", parses under
                // fr-FR as 12.50, times 100 gives 1250, sent as "1250". Any fraction of a cent is
                // dropped by the int cast, so 9.999 gives 999.
                string _priceofferfloat = priceoffre.Replace(".", ",");
                decimal _priceoffer = decimal.Parse(_priceofferfloat, new CultureInfo("fr-FR"))*100;
                string args = ((int)_priceoffer).ToString(CultureInfo.InvariantCulture);//prix en string

                //si n'a pas d'id stripe?
                if(ServiceWeb.Utilisateur.idstripe==null || ServiceWeb.Utilisateur.idstripe== string.Empty)
                {
                    // The charge form needs the idstripe, so a missing or empty one is fetched
                    // first.
                    await updateIdstripe();
                }

                // Form fields for the charge: customer id, amount in cents, currency, card, and a
                // description built from the offer title and price.
                var values = new[]
                {
                     new KeyValuePair<string, string>("idstripe", ServiceWeb.Utilisateur.idstripe),
                     new KeyValuePair<string, string>("amount", args),
                     new KeyValuePair<string, string>("currency", "eur"),
                     new KeyValuePair<string, string>("cardid", cardid),
                     new KeyValuePair<string, string>("description", "Paiement offre "+title+" pour "+priceoffre)
                };

                var content = new FormUrlEncodedContent(values);
                HttpResponseMessage response;
                try
                {
                    // A network failure returns false, so no account update or purchase record
                    // happens.
                    response = await client.PostAsync("https://payments.example/charge.php", content);

                }
                catch
                {
                    return false;
                }

                // Only status 200 reaches the branch that returns true; any other status calls
                // displayMessageErreur and falls through to return false.
                if ((int)response.StatusCode != 200)
                {
                    string content2 = response.Content.ReadAsStringAsync().Result;
                    displayMessageErreur();

                }
                else if (response.IsSuccessStatusCode)
                {
                    string content2 = response.Content.ReadAsStringAsync().Result;
                    byte[] bytes = response.Content.ReadAsByteArrayAsync().Result;

                    return true;
                }

            }
           catch(Exception ex){
            }

            return false;
        }

        async Task updateIdstripe()
        {
            ServiceWeb webService = ServiceWeb.Instance;
            // Stores the idstripe looked up from the user's id on the shared user object, where
            // chargethecreditcard reads it.
            ServiceWeb.Utilisateur.idstripe = await webService.GetIdStripeAccountDriver(ServiceWeb.Utilisateur.id);

        }

        void displayMessageErreur()
        {
        }

         
        private async Task<List<Offres>> getOfferAdded()
        {
            return await ServiceWeb.GetOffres(StaticClass.langueTel);
        }

        private void createButtonToAddNewCard()
        {
            newCardToAdd = FindViewById<Button>(Resource.Id.newCardToAdd);
            // Opens the new-card screen without the default animation and records it as the
            // current activity in StaticClass.
            newCardToAdd.Click += (sender, e) => {

                Intent NouvelleCarte = new Intent();
                NouvelleCarte.SetClass(this, typeof(NouvCardActivity));
                StaticClass.currentActivity = "NouvCardActivity";
                NouvelleCarte.AddFlags(ActivityFlags.NoAnimation);
                this.StartActivity(NouvelleCarte); // on va vers l'autre activite
                StaticClass.testactivity = false;
                this.OverridePendingTransition(Resource.Layout.FadeIn, Resource.Layout.FadeOut);
            };
        }



        private void ButtonPayOffreClick(object sender, EventArgs e)
        {
            buttonPayOffre.Text = "En cours de payement";
            // Disabled before charging so a second tap cannot start another charge while one is in
            // flight.
            buttonPayOffre.Enabled = false;
            chargeCardAndAddOffer();
            
        }

        /// <summary>
        /// Both the new-card layout and its check button simply return to the previous screen.
        /// </summary>
        private void NouvelleCarte(object sender, EventArgs e)
        {
            OnBackPressed();
        }

        private void PaiementOffreActivity_Click(object sender, EventArgs e)//retour
        {
            OnBackPressed();
        }
    }

    /// <summary>
    /// DataMember names fix the keys used when this purchase record is serialized.
    /// </summary>
    [DataContract]
    public class Packagepaid
    {
        [DataMember(Name = "id")]
        public string id;

        [DataMember(Name = "idoffre")]
        public string idoffre;

        [DataMember(Name = "idaccount")]
        public string idaccount;

        [DataMember(Name = "emailaccount")]
        public string emailaccount;

        /// <summary>
        /// Joins the fields with "/"; a null field becomes an empty segment, e.g. "/7/42/x".
        /// </summary>
        public override string ToString()
        {
            return id + "/" + idoffre + "/" + idaccount + "/" + emailaccount;
        }

        public enum ParametrePackagepaid
        {
            title, price, promo, prestation, langue, importance, nbcode
        }

    }
}
