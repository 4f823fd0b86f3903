/*
 * Shows the contact screen. It reloads the saved login into the shared ServiceWeb user fields,
 * fills its texts with strings chosen by a language suffix, and wires three controls. The send
 * button opens a mail app with a prepared message. The settings area records its localized name in
 * StaticClass.currentActivity and opens ReglagesActivity. The back button closes this screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Microsoft.WindowsAzure.MobileServices;
using System;

namespace Bravarel
{
    [Activity(Label = "Bravarel", Theme = "@style/MyCustomTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class NousContacterActivity : Activity
    {
        TextView nC;

        string additif;

        Button back;
        Button envoyerMail;
        Langue langue = new Langue();
        public NousContacterActivity()
        {

        }

        protected override void OnCreate(Bundle bundle)
        {
            // True only when the id, pseudo and registration id read back are all non-empty. If
            // any one is missing, the ServiceWeb user fields stay as they were.
            bool result;
            ConnecteOuPas connecteOuPas = new ConnecteOuPas();

            string id = string.Empty;
            string pseudo = string.Empty;
            string rid = string.Empty;

            id = connecteOuPas.DataReading();
            pseudo = connecteOuPas.DataReadingPseudo();
            rid = connecteOuPas.DataReadingRID();

            if (id != string.Empty && pseudo != string.Empty && rid != string.Empty)
            {

                result = true;
            }
            else
            {
                result = false;
            }

            if (result)
            {
                // The registration id is stored both on the user and on ServiceWeb itself.
                ServiceWeb.Utilisateur.id = id;
                ServiceWeb.Utilisateur.identifiant = pseudo;
                ServiceWeb.Utilisateur.registrationId = rid;
                ServiceWeb.registrationId = rid;
            }
            

            // Suffix added to resource names to pick the language. For example, a suffix "_en"
            // looks up "nC_en". If no such resource exists, GetIdentifier returns 0 and GetString
            // throws.
            additif = langue.QuelleLangue();
          
          

            base.OnCreate(bundle);
            // Must come before SetContentView, because Android rejects window features requested
            // after the content is set.
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.nousContacter);

            back = FindViewById<Button>(Resource.Id.btn_backNC);
            envoyerMail = FindViewById<Button>(Resource.Id.btn_envoyerMail);
            nC = FindViewById<TextView>(Resource.Id.txt_nC);
            LinearLayout reglage = FindViewById<LinearLayout>(Resource.Id.settings);

            nC.Text = Resources.GetString(Resources.GetIdentifier("nC" + additif, "string", PackageName));
            // The send button shows the same "nC" string as the title text.
            envoyerMail.Text = Resources.GetString(Resources.GetIdentifier("nC" + additif, "string", PackageName));

            TextView helpTitle = FindViewById<TextView>(Resource.Id.txt_codeehelp);
            TextView helpText = FindViewById<TextView>(Resource.Id.txt_phrcodeehelp);

            helpTitle.Text = Resources.GetString(Resources.GetIdentifier("codeehelp" + additif, "string", PackageName));
            helpText.Text = Resources.GetString(Resources.GetIdentifier("phrasecodeehelp" + additif, "string", PackageName));
            envoyerMail.Click += (object sender, EventArgs e) =>
            {
                // ActionSend with type message/rfc822 makes the system offer apps that handle
                // email. The recipient and subject are prefilled as extras.
                var intent = new Intent(Intent.ActionSend);
                intent.AddFlags(ActivityFlags.NoAnimation);
                intent.PutExtra(Intent.ExtraEmail, new[] { "contact@support.example" });
                intent.PutExtra(Intent.ExtraSubject, "Contact - Application Android");
                intent.SetType("message/rfc822");
                StartActivity(intent);
            };

            reglage.Click += delegate
            {
                Intent intent = new Intent();
                intent.SetClass(this, typeof(ReglagesActivity));
                // Stores the localized settings-screen name in a static field before the new
                // screen is started.
                StaticClass.currentActivity = Resources.GetString(Resources.GetIdentifier("reglagesactivity" + additif, "string", PackageName));
                intent.AddFlags(ActivityFlags.NoAnimation);
                StartActivity(intent);
            };
            back.Click += delegate
            {
                OnBackPressed();
            };
        }
        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }
    }
}
