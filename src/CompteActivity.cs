/*
 * Shows the account settings screen with three localized actions, after copying the stored session
 * into the shared ServiceWeb.Utilisateur fields when all four saved values are present. A tap on
 * an item maps its displayed text back to an action and opens a modal, and the btn handlers then
 * work on controls inside the dialog held in myDialog. Logging out and deleting the account both
 * clear stored data through ConnecteOuPas.TheEnd and start ConnexionActivity before they await
 * their server calls. Changing the password and deleting the account first check the current
 * password with CheckMotDePasse and go on only when the reply is exactly "OK".
 */
using System;
using System.Collections.Generic;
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
using System.Net.Http;

namespace Bravarel
{
	[Activity(Label = "Bravarel", ScreenOrientation=ScreenOrientation.Portrait, Theme = "@style/MyCustomTheme")]
	public partial class CompteActivity : Activity
	{

		private ListView listReglages;
		private Dialog myDialog;
		private Langue langue = new Langue ();
		/// <summary>
		/// Language suffix from Langue.QuelleLangue, appended to resource names so that one key
		/// resolves to its translated string; with "_fr", the key "mdp" becomes "mdp_fr".
		/// </summary>
		private string additif;

		private ServiceWeb sw;

		ProgressHandler Ph = new ProgressHandler(); 
		/// <summary>
		/// Shown or hidden by the password-change progress callback, which does nothing while this
		/// is null.
		/// </summary>
		ProgressBar Pb;
		private Button backbtn;

		protected override void OnCreate (Bundle bundle)
		{
			//AUTOCONNEXION
			ConnecteOuPas oueplusservice = new ConnecteOuPas();
			string id = "";
			string pseudo = "";
			string rid = "";
			string mail = "";
			id = oueplusservice.DataReading ();
			pseudo = oueplusservice.DataReadingPseudo ();
			rid = oueplusservice.DataReadingRID ();
			mail = oueplusservice.DataReadingMail ();

			bool isLoggable;
			// The session is restored only when all four values are non-empty; if any one is
			// empty, the static user fields keep whatever they already held.
			if (id != "" && pseudo != "" && rid != "" && mail != "") {
				isLoggable = true;
			} else {
				isLoggable = false;
			}
			if (isLoggable) {
				ServiceWeb.Utilisateur.id = id;
				ServiceWeb.Utilisateur.identifiant = pseudo;
				ServiceWeb.Utilisateur.registrationId = rid;
				ServiceWeb.registrationId = rid;
				ServiceWeb.Utilisateur.email = mail;
			}

			// Set before any resource lookup below, because every localized key is built from a
			// base name plus this suffix.
			additif = langue.QuelleLangue();

			base.OnCreate (bundle);

			sw = ServiceWeb.Instance;


			// Android requires the NoTitle feature to be requested before SetContentView;
			// requesting it afterwards throws.
			RequestWindowFeature (WindowFeatures.NoTitle);
			SetContentView(Resource.Layout.Compte);
			Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);

			listReglages = FindViewById<ListView> (Resource.Id.ListCompte);
			backbtn = FindViewById<Button> (Resource.Id.backbtn);
			LinearLayout linearGeneral = FindViewById<LinearLayout> (Resource.Id.linearLayout1);

		

			// The click handler reads values[e.Position], so this array must keep the same order
			// as the adapter's items.
			var values = new string[] {
				this.Resources.GetString(this.Resources.GetIdentifier("mdp" + additif, "string", this.PackageName)),
				this.Resources.GetString(this.Resources.GetIdentifier("deco" + additif, "string", this.PackageName)),
				this.Resources.GetString(this.Resources.GetIdentifier("supprCompte" + additif, "string", this.PackageName))
			};


			ReglageAdapter adaptater = new ReglageAdapter (this, values.ToList());
			listReglages.Adapter = adaptater;


			listReglages.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) => {

				var t = values[e.Position];

				// Each branch compares the displayed text with fixed French, English and Spanish
				// literals, so it runs only when the resource string equals one of them exactly;
				// if a translation changes, the tap does nothing.
				if(t == "Mot de Passe" || t == "Password" || t == "Contraseña")
				{
					DisplayModalMdp(string.Empty);
				}

				if(t == "Déconnexion" || t == "Log out" || t == "Iniciar Sesión")
				{
					DisplayModalDeco(string.Empty);
				}

				if(t == "Supprimer votre compte" || t == "Delete your account" || t == "Eliminar su cuenta")
				{
					DisplayModalSuppr(string.Empty);
				}
			};

			// A tap on the root layout and a tap on the back button both leave the screen the same
			// way the system back key does.
			linearGeneral.Click += delegate {
				OnBackPressed();
			};

			backbtn.Click += delegate {
				OnBackPressed();
			};

		}

		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
		}



		private void btnFermer(Object a, EventArgs b)
		{
			myDialog.Dismiss ();

		}

		private async void btnDeco(Object a, EventArgs b)
		{

			// All local logout steps run before the first await: the dialog closes, the client
			// logs out, stored data is cleared and ConnexionActivity starts; only the
			// registration-id update waits on the server, so the screen changes even if that call
			// is slow.
			myDialog.Dismiss ();

			ServiceWeb.MobileService.Logout();
			ConnecteOuPas oueplusservice = new ConnecteOuPas ();
			StaticClass.iti = "nope";
			oueplusservice.TheEnd ();
			StartActivity (typeof(ConnexionActivity));
			StaticClass.currentActivity = "ConnexionActivity";
			// The random number's text is sent as the new registration id.
			string randomstr = new Random ().Next ().ToString ();
			await sw.ModifierCompte (ServiceWeb.Utilisateur, Account.AccountParametre.registrationId, randomstr);

		}

		private async void btnChangeMdp(Object a, EventArgs b)
		{
			bool checkPass;
			EditText ancienMdp = myDialog.FindViewById<EditText>(Resource.Id.editMdp1);
			EditText nouvMdp = myDialog.FindViewById<EditText>(Resource.Id.editMdp2);
			EditText nouvMdp2 = myDialog.FindViewById<EditText>(Resource.Id.editMdp3);

			// While a field has focus, these handlers clear its hint and show the gold stroke;
			// when it loses focus they restore the localized hint and the grey stroke. They are
			// attached each time this handler runs.
			ancienMdp.FocusChange += (object sender, View.FocusChangeEventArgs e) => {
				if (e.HasFocus) {
					ancienMdp.Hint = string.Empty;
					ancienMdp.SetBackgroundResource(Resource.Drawable.ourgoldstroke);
				} else {
					ancienMdp.Hint =this.Resources.GetString(this.Resources.GetIdentifier("ancienMdp" + additif, "string", this.PackageName));
					ancienMdp.SetBackgroundResource(Resource.Drawable.ourgoldstrokegris);
				}
			};

			nouvMdp.FocusChange += (object sender, View.FocusChangeEventArgs e) => {
				if (e.HasFocus) {
					nouvMdp.Hint = string.Empty;
					nouvMdp.SetBackgroundResource(Resource.Drawable.ourgoldstroke);
				} else {
					nouvMdp.SetBackgroundResource(Resource.Drawable.ourgoldstrokegris);
					nouvMdp.Hint =this.Resources.GetString(this.Resources.GetIdentifier("nouvMdp" + additif, "string", this.PackageName));
				}
			};

			nouvMdp2.FocusChange += (object sender, View.FocusChangeEventArgs e) => {
				if (e.HasFocus) {
					nouvMdp2.SetBackgroundResource(Resource.Drawable.ourgoldstroke);
					nouvMdp2.Hint = string.Empty;
				} else {
					nouvMdp2.Hint =this.Resources.GetString(this.Resources.GetIdentifier("nouvMdp2" + additif, "string", this.PackageName));
					nouvMdp2.SetBackgroundResource(Resource.Drawable.ourgoldstrokegris);
				}
			};

			// Progress<T> captures the UI synchronization context when it is built, so its
			// callback runs on the UI thread even when progress is reported from awaited work.
			var progress = new Progress<bool>(busy =>     
				{
					if (Pb != null)
					{
						Pb.Visibility = busy? ViewStates.Visible : ViewStates.Invisible;    
					}
				});

			Ph.CreateDialog (this, progress);


			// This is plain string equality, so two empty fields also match and go on to the
			// server check; a mismatch shows msgNONmdp2 and makes no network call.
			if (nouvMdp.Text == nouvMdp2.Text) {

				// Only the exact reply "OK" counts as a correct current password; any other text
				// leads to the msgNONmdp1 toast.
				string checkasync = await sw.CheckMotDePasse (ServiceWeb.Utilisateur.email, ancienMdp.Text);

				if (checkasync == "OK") {
					checkPass = true;
				} else {
					checkPass = false;
				}

				if (checkPass) {

					// The new password is sent only after the old one is confirmed, and the
					// success toast needs the reply to be exactly "OK".
					string valid = await sw.ChangerMdp (ServiceWeb.Utilisateur.email, nouvMdp.Text);

					if (valid == "OK") 
					{
						Toast t = Toast.MakeText (this.ApplicationContext, this.Resources.GetString(this.Resources.GetIdentifier("msgOKmdp" + additif, "string", this.PackageName)), ToastLength.Short);
						t.Show ();
					}

					// The dialog closes once ChangerMdp returns, whether or not it answered "OK".
					// On the error toasts below it stays open so the user can retry.
					myDialog.Dismiss ();

				} else {
					Toast t = Toast.MakeText (this.ApplicationContext, this.Resources.GetString (this.Resources.GetIdentifier ("msgNONmdp1" + additif, "string", this.PackageName)), ToastLength.Short);
					t.Show ();
				}
			} else {
				Toast t = Toast.MakeText (this.ApplicationContext, this.Resources.GetString (this.Resources.GetIdentifier ("msgNONmdp2" + additif, "string", this.PackageName)), ToastLength.Short);
				t.Show ();
			}
		}

		/// <summary>
		/// Deletes the account after the current password is confirmed.
		/// </summary>
		async void btnSupprCompte(Object a, EventArgs b)
		{
			bool checkPass;

			EditText mdp = myDialog.FindViewById<EditText> (Resource.Id.editMdp1);
			// With focus, the text aligns left and the hint is cleared; without focus, the hint
			// comes back centered with the grey stroke.
			mdp.FocusChange += (object sender, View.FocusChangeEventArgs e) => {
				if (e.HasFocus) {
					mdp.SetBackgroundResource(Resource.Drawable.ourgoldstroke);
					mdp.Hint = string.Empty;
					mdp.Gravity = GravityFlags.Left;
				} else {
					mdp.Hint =this.Resources.GetString(this.Resources.GetIdentifier("mdp" + additif, "string", this.PackageName));
					mdp.SetBackgroundResource(Resource.Drawable.ourgoldstrokegris);
					mdp.Gravity = GravityFlags.Center;
				}
			};

			// An empty field shows msgNONsuppr2 without contacting the server.
			if (mdp.Text != string.Empty) {
				string checkasync = await sw.CheckMotDePasse (ServiceWeb.Utilisateur.email, mdp.Text);

				if (checkasync == "OK") {
					checkPass = true;
				} else {
					checkPass = false;
				}


				if (checkPass) {

					//suppression de toutes les données sauvegardées
					ConnecteOuPas oueplusservice = new ConnecteOuPas();
					oueplusservice.TheEnd ();

					// Copied into a local before the server calls, so the plate lookup below uses
					// the identifier as it is at this point.
					string pseudoACT = ServiceWeb.Utilisateur.identifiant;

					List<Plaque> listPlaqu = new List<Plaque> ();

					// The screen changes before any server work. The remaining calls then run in
					// order: account removal, then the plate lookup by pseudo, then each plate
					// deleted one at a time under its own await.
					StartActivity (typeof(ConnexionActivity));
					StaticClass.currentActivity = "ConnexionActivity";
					await sw.SupprCompte (Account.AccountParametre.id, ServiceWeb.Utilisateur.id);

					listPlaqu = await sw.GetPlaqueByPseudo (pseudoACT);

					for (int i = 0; i < listPlaqu.Count; i++)
					{
						await sw.DeletePlaque (listPlaqu [i]);
					}

					// Shown only after every plate deletion has completed; it uses the application
					// context because ConnexionActivity has already been started.
					Toast deleteOk = Toast.MakeText (this.ApplicationContext, this.Resources.GetString (this.Resources.GetIdentifier ("msgOKsuppr" + additif, "string", this.PackageName)), ToastLength.Short);
					deleteOk.Show ();

				} else {
					Toast deleteNOT1 = Toast.MakeText (this.ApplicationContext, this.Resources.GetString (this.Resources.GetIdentifier ("msgNONsuppr1" + additif, "string", this.PackageName)), ToastLength.Short);
					deleteNOT1.Show ();
				}
			} else {
				Toast deleteNOT2 = Toast.MakeText (this.ApplicationContext, this.Resources.GetString (this.Resources.GetIdentifier ("msgNONsuppr2" + additif, "string", this.PackageName)), ToastLength.Short);
				deleteNOT2.Show ();
			}

		}
	}
}
