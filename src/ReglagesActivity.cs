/*
 * Shows the settings hub: it copies the stored session into ServiceWeb.Utilisateur when id, pseudo
 * and registration id are all non-empty, displays the user's pseudo and email, and lists five
 * localized entries plus a notification list. A tap on an entry either starts the matching
 * activity or opens the recommendation modal, whose SMS and email handlers launch outside apps
 * with the localized invitation text. Resuming and pausing report the user's presence through
 * updateLastConnection. The adapter's tutorial flag is saved under "tutorialon" and restored when
 * the activity is recreated.
 */
using System;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.Res;
using Android.Util;
using Android.Graphics;

using Android.Media;
using System.Globalization;
using System.Net.Http;

namespace Bravarel
{
	[Activity(Label = "Bravarel",ScreenOrientation=ScreenOrientation.Portrait, Theme = "@style/MyCustomTheme")]
	public partial class ReglagesActivity : Activity
	{

		private LinearLayout linearBtn;
		private ListView listReglages;
		private Dialog myDialog;
		private Langue langue = new Langue ();
		private string additif;
		private ReglageAdapter adaptater;

		protected override void OnCreate (Bundle bundle)
		{

			//AUTOCONNEXION
			ConnecteOuPas oueplusservice = new ConnecteOuPas();
			string id = "";
			string pseudo = "";
			string rid = "";
			id = oueplusservice.DataReading ();
			pseudo = oueplusservice.DataReadingPseudo ();
			rid = oueplusservice.DataReadingRID ();
			bool isLoggable;
			// Email is not read from storage here, so textVMail shows whatever
			// ServiceWeb.Utilisateur.email already holds.
			if (id != "" && pseudo != "" && rid != "") {
				isLoggable = true;
			} else {
				isLoggable = false;
			}
			if (isLoggable) {
				ServiceWeb.Utilisateur.id = id;
				ServiceWeb.Utilisateur.identifiant = pseudo;
				ServiceWeb.Utilisateur.registrationId = rid;
				ServiceWeb.registrationId = rid;
			}

			additif = langue.QuelleLangue();

			base.OnCreate (bundle);
			RequestWindowFeature (WindowFeatures.NoTitle);
			SetContentView(Resource.Layout.Reglages);
			Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);

			listReglages = FindViewById<ListView> (Resource.Id.listReglages);
			Button backbtn = FindViewById<Button> (Resource.Id.backbtn);
			TextView textVPseudo = FindViewById<TextView>(Resource.Id.textVPseudo);
			TextView textVMail = FindViewById<TextView>(Resource.Id.textVMail);

			textVPseudo.Text = ServiceWeb.Utilisateur.identifiant;
			textVMail.Text = ServiceWeb.Utilisateur.email;

		

			var values = new string[] {
				this.Resources.GetString(this.Resources.GetIdentifier("compte" + additif, "string", this.PackageName)),
				this.Resources.GetString(this.Resources.GetIdentifier("paiement" + additif, "string", this.PackageName)),
				this.Resources.GetString(this.Resources.GetIdentifier("debloquer" + additif, "string", this.PackageName)),
				this.Resources.GetString(this.Resources.GetIdentifier("recommander" + additif, "string", this.PackageName)), 
				this.Resources.GetString(this.Resources.GetIdentifier("contact" + additif, "string", this.PackageName))
			};


			adaptater = new ReglageAdapter (this, values.ToList());

			// A non-null bundle means the activity is being recreated; the flag saved by
			// OnSaveInstanceState comes back as an object and is passed on in its text form.
			if (bundle != null) 
			{
				adaptater.setIsTuorilaOn (bundle.GetSerializable("tutorialon").ToString());
			}



			listReglages.Adapter = adaptater;
			// Only the "_fr" suffix gets French labels; any other suffix falls back to English.
			var notifications = additif == "_fr" ? new[] { "Alertes", "Vibrations", "Sons", "Afficher l'apperçu" } : new[] { "Alerts", "Vibrations", "Sounds", "Show Preview" };
			FindViewById<ListView> (Resource.Id.listNotifications).Adapter = new NotificationAdapter (this, notifications.ToList ());

			linearBtn = FindViewById<LinearLayout> (Resource.Id.linearLayout1);
			linearBtn.Click += delegate {
				OnBackPressed();
			};

			backbtn.Click += delegate {
				OnBackPressed();
			};




			listReglages.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) => {

				var t = values[e.Position];

				// Most branches compare the text with fixed literals in three languages and need
				// the resource text to match one exactly; the payment branch compares with the
				// same resource lookup that built values, so it matches whatever the suffix is.
				if(t == "Compte" || t == "Account" || t == "Cuenta")
				{
					Intent intentprofil = new Intent();
					intentprofil.SetClass(this, typeof(CompteActivity));
					intentprofil.AddFlags(ActivityFlags.NoAnimation);
					this.StartActivity(intentprofil);
				}

				if(t == this.Resources.GetString(this.Resources.GetIdentifier("paiement" + additif, "string", this.PackageName)))
				{
					Intent intentprofil = new Intent();
					intentprofil.SetClass(this, typeof(PaiementActivity));
					intentprofil.AddFlags(ActivityFlags.BroughtToFront);
					this.StartActivity(intentprofil);
				}

				if(t == "Nous Contacter" || t == "Contact Us" || t == "Contáctenos")
				{
					Intent intentprofil = new Intent();
					intentprofil.SetClass(this, typeof(NousContacterActivity));
					intentprofil.AddFlags(ActivityFlags.NoAnimation);
					this.StartActivity(intentprofil);
				}

				if(t == "Débloquer un utilisateur" || t == "Unblock an user" || t == "Desbloquear un usuario")
				{
					Intent intentprofil = new Intent();
					intentprofil.SetClass(this, typeof(DebloquerActivity));
					intentprofil.AddFlags(ActivityFlags.NoAnimation);
					this.StartActivity(intentprofil);
				}



				if(t == "Recommander à un ami" || t == "Recommand to a friend" || t == "Recommendar a un amigo")
				{
					// Recommendation is the only entry here that opens a modal instead of starting
					// an activity.
					DisplayModal(string.Empty);
				}

			};
		}

		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
		}

		protected override void OnResume()
		{
			base.OnResume ();

			// Marks the user "online" each time the screen comes back to the foreground; OnPause
			// replaces this with the time the user left.
			ServiceWeb.Instance.updateLastConnection ("online");

		}

		protected override void OnPause()
		{
			base.OnPause ();

			// UTC time in day/month/four-digit-year and 24-hour format, written with the invariant
			// culture so the text does not depend on the device's locale or time zone.
			ServiceWeb.Instance.updateLastConnection (DateTime.UtcNow.ToString ("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture));

		}

		protected override void OnSaveInstanceState(Bundle bundle)
		{
			// Stored as a boolean before the base call; OnCreate reads it back from the bundle
			// when the activity is recreated.
			bundle.PutBoolean ("tutorialon", adaptater.getIsTutorialOn ());
			base.OnSaveInstanceState (bundle);
		}

		private void btnFermer(Object a, EventArgs b)
		{
			myDialog.Dismiss ();
		}

		private void sendSMS(Object h, EventArgs i)
		{
			var smsIntent = new Intent (Intent.ActionView);
			// A bare "sms:" URI has no recipient, so the messaging app opens with only the body
			// filled in and the user chooses whom to send it to.
			smsIntent.SetData (Android.Net.Uri.Parse ("sms:"));
			smsIntent.PutExtra ("sms_body", this.Resources.GetString (this.Resources.GetIdentifier("mailTxt" + additif, "string", this.PackageName)));
			this.StartActivity (smsIntent);
		}

		private void sendMail(Object h, EventArgs i)
		{
			var email = new Intent (Android.Content.Intent.ActionSend);
			email.AddFlags (ActivityFlags.NoAnimation);
			email.PutExtra (Intent.ExtraSubject, this.Resources.GetString (this.Resources.GetIdentifier("venez" + additif, "string", this.PackageName)));
			email.PutExtra(Intent.ExtraText, this.Resources.GetString(this.Resources.GetIdentifier("mailTxt" + additif, "string", this.PackageName)));
			// The message/rfc822 type limits the chooser to apps that handle email; the subject
			// and body come from the localized venez and mailTxt strings.
			email.SetType ("message/rfc822");
			this.StartActivity (email);
		}
	}
}
