/*
 * Shows an explanation for adding a new card and opens card entry. It reuses the recharge layout
 * with the list title and button row hidden. On creation it also refreshes the signed-in user's
 * Stripe account id from the server in the background. The add-card button sets the Stripe
 * publishable key just before starting CardInputActivity.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Stripe;
using Android.Views.InputMethods;
using Android.Text;

namespace Bravarel
{
	[Activity (Label = "Bravarel", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
	public class NouvCardActivity : Activity
	{
		/// <summary>
		/// Assigned to StripeClient.DefaultPublishableKey on every add-card click, before the card
		/// input screen starts.
		/// </summary>
		public const string STRIPE_PUBLISHABLE_KEY = "pk_live_YOUR_PUBLISHABLE_KEY";

		LinearLayout linearBtn;
		Button backbtn;

		String additif;
		Langue langue = new Langue();

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			// The language suffix is appended to resource names, so it must be set before any text
			// lookup: for a suffix X, the description comes from the string named
			// DescriptionNewCardX.
			additif = langue.QuelleLangue();

			initiliazePaiement();
		}

		private void initiliazePaiement()
		{
			// Android requires window features to be requested before SetContentView.
			RequestWindowFeature(WindowFeatures.NoTitle);
			SetContentView(Resource.Layout.RechargementActivity);
			Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);

			TextView Description = FindViewById<TextView>(Resource.Id.InitialText);
			Description.Text = Resources.GetString(Resources.GetIdentifier("DescriptionNewCard" + additif, "string", PackageName));

			TextView TitreListeCarte = FindViewById<TextView>(Resource.Id.TitreListeCarte);
			TitreListeCarte.Visibility = ViewStates.Invisible;

			LinearLayout secondLayout = FindViewById<LinearLayout>(Resource.Id.Buttons);
			secondLayout.Visibility = ViewStates.Invisible;

			linearBtn = FindViewById<LinearLayout>(Resource.Id.linearView);
			backbtn = FindViewById<Button>(Resource.Id.backBtn);

			linearBtn.Click += (object sender, EventArgs e) => { goback(); };
			backbtn.Click += (object sender, EventArgs e) => { goback(); };

			createButtonToAddNewCard();
			updateIdstripe();
		}

		/// <summary>
		/// Nothing awaits this async void, so idstripe on the shared user object changes some time
		/// after the screen is shown.
		/// </summary>
		private async void updateIdstripe()
		{
			ServiceWeb.Utilisateur.idstripe = await ServiceWeb.Instance.GetIdStripeAccountDriver(ServiceWeb.Utilisateur.id);
		}

		private void createButtonToAddNewCard()
		{
			Button createPaymentMethodButton = FindViewById<Button>(Resource.Id.AddCard);
			createPaymentMethodButton.Visibility = ViewStates.Visible;
			createPaymentMethodButton.Text = Resources.GetString(Resources.GetIdentifier("addacardbutton" + additif, "string", PackageName));
			createPaymentMethodButton.Click += (object sender, EventArgs e) =>
			{
				StripeClient.DefaultPublishableKey = STRIPE_PUBLISHABLE_KEY;
				StartActivity(typeof(CardInputActivity));
			};
		}

		private void goback()
		{
			base.OnBackPressed();
		}
	}
}
