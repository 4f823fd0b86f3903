/*
 * Lists the user's saved payment cards and links to the add-card screen. OnCreate sets the
 * language suffix, builds the recharge layout and wires both back controls, hooks the NewCard
 * button, then starts loading cards from ServiceWeb without awaiting. Loaded cards replace the
 * initial message with a list; with none, that message shows the no-card text.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System.Threading.Tasks;
using Java.Util;
using Microsoft.WindowsAzure.MobileServices;
using Android.Graphics;
using System.Net.Mail;

namespace Bravarel
{
    [Activity(Label = "Bravarel", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/MyCustomTheme", WindowSoftInputMode = SoftInput.AdjustResize)]
    public class PaiementActivity : ListActivity
    {

        Button newCardToAdd;
        LinearLayout linearBtn;
        Button backbtn;
        String additif;
        TextView TitreListeCarte;
        Langue langue = new Langue();

        protected override void OnCreate(Bundle bundle)
        {
                base.OnCreate(bundle);

            // Must come before initiliazePaiement, which builds the title from a resource name
            // ending in this suffix.
            additif = langue.QuelleLangue();

            initiliazePaiement();

            createButtonToAddNewCard();
            // Runs last because it uses TitreListeCarte and the views set up above; it is not
            // awaited, so OnCreate returns before the cards arrive.
            getDebitCardFromServer();
        }

        private async void getDebitCardFromServer()
        {
            List<TokenDB> listofCard = await getDebitCardsAdded();
            if (listofCard.Count > 0)
            {
                hideInitialMessage();
                TokenDBAdapter adapter = new TokenDBAdapter(this, listofCard, PackageName);
                ListView.Divider = null;
                ListAdapter = adapter;
                // Pluralises the title by appending "s": one card keeps the title as is, while two
                // or more add the letter once.
                if (listofCard.Count > 1)
                {
                    TitreListeCarte.Text = TitreListeCarte.Text + "s";
                }
            }
            else
            {
                TextView initialText = FindViewById<TextView>(Resource.Id.InitialText);
                initialText.Text = Resources.GetString(Resources.GetIdentifier("nocardadded" + additif, "string", PackageName));
            }
        }

        private void hideInitialMessage()
        {
            TextView initialText = FindViewById<TextView>(Resource.Id.InitialText);
            initialText.Visibility = ViewStates.Invisible;
        }

        private void initiliazePaiement()
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.RechargementActivity);
            Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            // This local is the AddCard button, hidden here; the newCardToAdd field holds a
            // different button, NewCard.
            Button newCardtoAdd = FindViewById<Button>(Resource.Id.AddCard);
            newCardtoAdd.Visibility = ViewStates.Invisible;
            linearBtn = FindViewById<LinearLayout>(Resource.Id.linearView);
            backbtn = FindViewById<Button>(Resource.Id.backBtn);
            TitreListeCarte = FindViewById<TextView>(Resource.Id.TitreListeCarte);
            TitreListeCarte.Text = Resources.GetString(Resources.GetIdentifier("titrecarte" + additif, "string", PackageName));
            linearBtn.Click += (object sender, EventArgs e) => { goback(); };
            backbtn.Click += (object sender, EventArgs e) => { goback(); };
        }


        private async Task<List<TokenDB>> getDebitCardsAdded()
        {
            return await ServiceWeb.Instance.GetCards();
        }

        private void createButtonToAddNewCard()
        {
            newCardToAdd = FindViewById<Button>(Resource.Id.NewCard);

            newCardToAdd.Click += (object sender, EventArgs e) =>
            {
                Intent intent = new Intent();
                intent.SetClass(this, typeof(NouvCardActivity));
                // Shared state is set around the start: the current activity name before
                // StartActivity, testactivity false after it.
                StaticClass.currentActivity = "NouvCardActivity";

                intent.AddFlags(ActivityFlags.NoAnimation);
                StartActivity(intent);
                StaticClass.testactivity = false;

                // Must follow StartActivity, because Android applies the pending transition to the
                // start just requested.
                OverridePendingTransition(Resource.Animation.slide_left, Resource.Animation.slide_back_right);
            };
        }

        private void goback()
        {
            // Goes straight to the base back handling, skipping any override of OnBackPressed in
            // this class.
            base.OnBackPressed();
        }
    }
}
