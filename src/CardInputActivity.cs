/*
 * Collects card details in a Stripe card view, turns them into a Stripe token, links the resulting
 * card to the user's Stripe customer and records it through the app's web service. The submit
 * handler validates the card, creates the token, then calls checkIfUserHasStripeAccount, which
 * either creates a new customer or adds the card to the existing one. Each path yields a card id,
 * or an empty string on failure. A non-empty id is passed to SaveTokenIntoDB, and an "OK" reply
 * opens PaiementActivity. ServiceWeb.Utilisateur is shared state that these steps read and may
 * update.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Stripe;
using Android.Views;
using System;
using System.Dynamic;
using Newtonsoft.Json;
using Bravarel;
using System.Net.Http;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Android.Content;
using Android.Graphics;


namespace Bravarel
{
	[Activity(Label = "Bravarel", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
	public class CardInputActivity : Activity
	{
		StripeView stripeView;
		Button buttonToken;
		Button backbtn;
		EditText name;
		LinearLayout linearBtn;
		/// <summary>
		/// Language suffix appended to base resource key names so that each label loads its
		/// localized string variant.
		/// </summary>
		string additif;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// Sets the publishable key before any token request is made.
			StripeClient.DefaultPublishableKey = "pk_live_YOUR_PUBLISHABLE_KEY";

			Langue nouvlang = new Langue();
			// Get the language of the User
			this.additif = nouvlang.QuelleLangue();

			this.RequestWindowFeature(WindowFeatures.NoTitle); //will hide the title
			SetContentView(Resource.Layout.AccountInformation_Layout);

			stripeView = FindViewById<StripeView>(Resource.Id.StripeView);
			name = this.FindViewById<EditText>(Resource.Id.cardName);
			// The suffixed key is resolved at runtime with GetIdentifier; a key with no matching
			// string resource yields id 0, which GetString rejects.
			name.Hint = this.Resources.GetString(this.Resources.GetIdentifier("nameoncard"+this.additif, "string", this.PackageName));
			buttonToken = this.FindViewById<Button>(Resource.Id.buttonSendToken);
			buttonToken.Text = this.Resources.GetString(this.Resources.GetIdentifier("buttontoaddcard" + this.additif, "string", this.PackageName));
			linearBtn = this.FindViewById<LinearLayout>(Resource.Id.LayoutCardBtn);
			backbtn = this.FindViewById<Button> (Resource.Id.CardList_BackBtn);
			// ARGB hex: alpha b3 is 179 of 255, roughly 70% opaque, over a near-black colour.
			stripeView.SetBackgroundColor (Color.ParseColor("#b3010101"));	// Set the BackGround color and transparency


			TextView title = this.FindViewById<TextView>(Resource.Id.titlecardacc);
			title.Text = this.Resources.GetString(this.Resources.GetIdentifier("tittleaddacard" + this.additif, "string", this.PackageName));

			TextView tv = this.FindViewById<TextView>(Resource.Id.StripeView2);
			tv.Text = this.Resources.GetString(this.Resources.GetIdentifier("infoaboutsecurity" + this.additif, "string", this.PackageName));

			// The layout area and the back button both return through the same back-press path.
			this.linearBtn.Click += delegate {
				this.goback();
			};

			this.backbtn.Click += delegate {
				this.goback();
			};

			this.buttonToken.Click += async delegate
			{
				// The button is disabled for the whole asynchronous submit to block duplicate
				// tokens; every failure branch re-enables it.
				buttonToken.Enabled = false;

				var card = stripeView.Card;
				// The checks report only the first failing field, in order: number, expiry, then
				// CVC.
				if ((!card.IsCardValid)) {
					var invalid = "Invalid Card Information";
					if((!card.IsNumberValid))
						invalid = "Invalid Card Number";
					else if((!card.IsValidExpiryDate))
						invalid = "Invalid Card Expiry Date";
					else if((!card.IsValidCvc))
						invalid = "Invalid CVC";

					Toast.MakeText (this, invalid, ToastLength.Short).Show ();
					buttonToken.Enabled = true;
					return; // Invalid
				}

				card.Name = name.Text;

				try
				{
					Token token = await StripeClient.CreateToken (card, "pk_live_YOUR_PUBLISHABLE_KEY");
					if (token != null)
					{
						var idcard = await checkIfUserHasStripeAccount (token.Id);
						// An empty card id skips saving, so resultservice stays empty and the
						// error branch below runs.
						var resultservice = idcard == string.Empty ? string.Empty : await this.SaveTokenIntoDB (token, card.Last4, card.Type.ToString (), idcard, "android", card.Name);

						if (resultservice == "OK") // if a card details' has been well saved in azure, we go back to the activity
						{	
							Intent intent = new Intent();
							intent.SetClass(this, typeof(PaiementActivity));
							intent.AddFlags(ActivityFlags.NewTask);

							StartActivity(intent);

							// Finishing removes this screen from the back stack once the card is
							// stored.
							this.Finish ();
						} else 
						{
							var error = "Erreur! Suite à un problème technique, la carte n'a pas été sauvegardée. Nous sommes désolés!";
							Toast.MakeText (this, error, ToastLength.Long).Show ();
							buttonToken.Enabled = true;
						}
					}
					else
					{
						Toast.MakeText (this, "Failed to create Token", ToastLength.Short).Show ();
						buttonToken.Enabled = true;
					}
				}
				catch (Exception ex)
				{ 
					Toast.MakeText (this, "Failure: " + ex.Message, ToastLength.Short).Show (); 
					buttonToken.Enabled = true;

				}
			};
		}

		/// <summary>
		/// Returns the Stripe card id, or an empty string when account creation fails; a null or
		/// empty idstripe means the user has no customer yet.
		/// </summary>
		private async Task <string> checkIfUserHasStripeAccount(string id)
		{
			string result = string.Empty;
			if (ServiceWeb.Utilisateur.idstripe == string.Empty || ServiceWeb.Utilisateur.idstripe == null) {

				result = await this.createAccountUtilisateur (id);
			} else {

				result = await this.addCarToStripeAccount (id);
			}

			return result;
		}

		private async Task<string> addCarToStripeAccount(string tokenid)
		{
			var client = new HttpClient ();
			var content = new FormUrlEncodedContent (new [] {
				new KeyValuePair<string, string> ("idstripe", ServiceWeb.Utilisateur.idstripe),
				new KeyValuePair<string, string> ("stripetoken", tokenid)
			});

			var resultservice = await client.PostAsync ("https://cardpayments.example/newcard.php", content);
			// Reads the response body synchronously and returns its "id" field as the new card's
			// id.
			return JObject.Parse (resultservice.Content.ReadAsStringAsync().Result)["id"].ToString();
		}

		/// <summary>
		/// Creates a customer from the user's email and token, then saves the customer id into the
		/// user's account.
		/// </summary>
		private async Task<string> createAccountUtilisateur(string tokenid)
		{
			var client = new HttpClient ();
			var idcard = string.Empty;

			var content = new FormUrlEncodedContent (new [] {
				new KeyValuePair<string, string> ("emailuser", ServiceWeb.Utilisateur.email),
				new KeyValuePair<string, string> ("stripetoken", tokenid)
			});

			var result = await client.PostAsync ("https://cardpayments.example/createAccount.php", content);

			if ((int)result.StatusCode == 200) 
			{
				if (result.IsSuccessStatusCode)
				{
					var json = JObject.Parse (result.Content.ReadAsStringAsync().Result);

					var userId = json["id"].ToString();
					// The first entry of the customer's card sources is taken as the card just
					// added.
					idcard = json["sources"] ["data"] [0] ["id"].ToString ();

					if (userId != null) 
					{
						var service = ServiceWeb.Instance;
						Account utilisateur = ServiceWeb.Utilisateur;
						// The shared user object is updated before the service call so that the
						// new id is sent with it.
						utilisateur.idstripe = userId;

						var resultservice = await service.ServiceChangeIdStripeAccount (utilisateur);

						if (resultservice == "OK") 
						{
							return idcard;
						}
						// If the service does not answer "OK", the id is cleared so that the next
						// attempt creates a customer again.
						utilisateur.idstripe = string.Empty;
					}

				}
			} else { await result.Content.ReadAsStringAsync (); return idcard; }
			// Reached when the status is 200 but the service step did not succeed.
			return string.Empty;


		}

		/// <summary>
		/// Forwards the token, card details and the current user's id and email to the web service,
		/// passing its reply string through unchanged.
		/// </summary>
		private async Task <string> SaveTokenIntoDB(Token token, string last4, string type, string idcard, string firstname, string lastname)
		{
			var service = ServiceWeb.Instance;

			return await service.ServiceInsertCard (ServiceWeb.Utilisateur.id, token.Id, ServiceWeb.Utilisateur.email, last4, type, idcard, firstname, lastname);
		}

		/// <summary>
		/// Behaves like the hardware back key, closing this activity.
		/// </summary>
		void goback ()
		{
			this.OnBackPressed ();
		}

	}
}
