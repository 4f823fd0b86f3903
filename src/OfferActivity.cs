/*
 * Shows a full-screen list of offers that the web service returns for the phone's language, with a
 * back control and the pay button hidden. OnCreate first builds the layout and wires the back
 * handlers, then starts the fetch. The fetch is awaited, so OnCreate returns at once and the list
 * stays empty until the offers arrive and the adapter is attached.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Net.Http;
using Android.Net;
using Android.Net.Wifi;
using System.Threading.Tasks;
using Android.Provider;
using Newtonsoft.Json.Linq;

namespace Bravarel
{
    [Activity(Label = "Bravarel", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/MyCustomTheme", WindowSoftInputMode 
= SoftInput.AdjustResize)]
    public class OfferActivity : ListActivity
    {
        Button newCardToAdd;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The layout must be set here before the fetch completes and touches ListView and
            // ListAdapter.
            initiliazePaiement();
            getOffreFromServer(); 
        }

        /// <summary>
        /// Runs past OnCreate; a null Divider removes the separator lines between offer rows.
        /// </summary>
        async private void getOffreFromServer()
        {
            List<Offres> offres = await getOfferAdded();
            OffreAdapter offreAdapter = new OffreAdapter(this, offres);
            ListView.Divider = null;
            ListAdapter = offreAdapter;
        }

        private void hideInitialMessage()
        {
            TextView textinitial = FindViewById<TextView>(Resource.Id.initialOffre);
            textinitial.Visibility = ViewStates.Invisible;
        }

        private void initiliazePaiement()
        {
            // Android requires window features to be requested before SetContentView adds the
            // content.
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.ActivityOffre);

            Button paybutton = FindViewById<Button>(Resource.Id.buttoncb);
            // Offers are paid for on a later screen, so this screen's pay button is hidden.
            paybutton.Visibility = ViewStates.Invisible;
            LinearLayout retourlayout = FindViewById<LinearLayout>(Resource.Id.retourlayout);
            Button retourbouton = FindViewById<Button>(Resource.Id.buttonretour);

            // The whole back layout and its button both call Retour, so a tap anywhere on that
            // area goes back.
            retourlayout.Click += delegate
            {  Retour(); };
            retourbouton.Click += delegate
            { Retour(); };
            
        }

        async private Task<List<Offres>> getOfferAdded()
        {
            return await ServiceWeb.GetOffres(StaticClass.langueTel);
        }

        private void createButtonToAddNewCard()
        {
            newCardToAdd = FindViewById<Button>(Resource.Id.addnewcard);
            newCardToAdd.Click += (object sender, EventArgs e) =>
            {
                Intent intentNew = new Intent();
                intentNew.SetClass(this, typeof(NouvCardActivity));
                StaticClass.currentActivity = "NouvCardActivity";
                intentNew.AddFlags(ActivityFlags.NoAnimation);
                StartActivity(intentNew);
                StaticClass.testactivity = false;
                OverridePendingTransition(Resource.Animation.pushleftin, Resource.Animation.pushleftout);
            };
        }
        private void Retour()
        {
            // Calls the base back handling directly, which by default finishes this activity and
            // returns to the previous one.
            base.OnBackPressed();
        }
    }
}
