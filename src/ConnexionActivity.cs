using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json.Linq;

namespace Bravarel
{
    /// <summary>
    /// Login screen: signs a new user up, or logs one in, saves the session that the other screens
    /// restore and opens the main screen. Every answer other than a login is shown as a toast.
    /// </summary>
    [Activity(Label = "Bravarel", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyCustomTheme")]
    public class ConnexionActivity : Activity
    {
        EditText email;
        EditText pseudo;
        EditText mdp;
        string additif;
        ServiceWeb sw = ServiceWeb.Instance;

        protected override void OnCreate(Bundle bundle)
        {
            additif = new Langue().QuelleLangue();
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.Connexion);

            email = FindViewById<EditText>(Resource.Id.mail);
            pseudo = FindViewById<EditText>(Resource.Id.pseudo);
            mdp = FindViewById<EditText>(Resource.Id.password);
            Button inscription = FindViewById<Button>(Resource.Id.signup);
            Button connexion = FindViewById<Button>(Resource.Id.login);

            email.Hint = Label("connexionMail");
            pseudo.Hint = Label("connexionPseudo");
            mdp.Hint = Label("mdp");
            inscription.Text = Label("connexionInscription");
            connexion.Text = Label("connexionValider");

            inscription.Click += async delegate
            {
                Answer(await sw.InscriptionCar(email.Text, pseudo.Text, mdp.Text));
            };
            connexion.Click += btnConnexion;
        }

        /// <summary>
        /// Only a right password goes on: the backend's account reply fills ServiceWeb.Utilisateur
        /// and the session files, then the main screen opens.
        /// </summary>
        private async void btnConnexion(object sender, EventArgs e)
        {
            string check = await sw.CheckMotDePasse(email.Text, mdp.Text);
            if (check != "OK")
            {
                Answer(check);
                return;
            }
            string reply = await sw.updateCarUserEmailToCloud(email.Text, mdp.Text, ServiceWeb.registrationId);
            if (reply == "IMPOSSIBLE")
            {
                Answer(reply);
                return;
            }
            Account compte = JObject.Parse(reply).ToObject<Account>();
            compte.motdepasse = mdp.Text;
            compte.registrationId = ServiceWeb.registrationId;
            ServiceWeb.Utilisateur = compte;

            ConnecteOuPas session = new ConnecteOuPas();
            session.DataWritting(compte.id);
            session.DataWrittingPseudo(compte.identifiant);
            session.DataWrittingRID(ServiceWeb.registrationId);
            session.DataWrittingMail(email.Text);
            session.DataWrittingPass(mdp.Text);
            session.DataWrittingSalt(compte.salt);
            await storeCodes(compte.id);

            StartActivity(typeof(MainActivity));
            Finish();
        }

        /// <summary>
        /// Stores the user's codes and the codes shared with the user (marked shared) that this
        /// phone does not hold yet, so that they show among the user's codes.
        /// </summary>
        private async Task storeCodes(string id)
        {
            LocalDatabase db = LocalDatabase.Instance;
            List<Plaque> codes = await sw.GetPlaque(id);
            codes.AddRange(await ServiceWeb.GetAllPlaqueFromSharedUserAsync(id) ?? new List<Plaque>());
            foreach (Plaque p in codes)
            {
                if (db.getCodeDB(p.id) == null)
                {
                    db.addNewCodeInsideCodeDB(p.plaque, p.id, p.status, p.idUtilisateur, p.categorie, p.pays, p.nbsharedcode, false, p.isSharedCodeAccepted, true, id, false, p.isverified, p.isSharedCode, p.idCodeAzureSharedCode);
                }
            }
        }

        /// <summary>
        /// Shows the string "answer" + answer of the device language, or the raw answer when there
        /// is none.
        /// </summary>
        private void Answer(string answer)
        {
            int id = Resources.GetIdentifier("answer" + answer + additif, "string", PackageName);
            Toast.MakeText(ApplicationContext, id == 0 ? answer : Resources.GetString(id), ToastLength.Short).Show();
        }

        private string Label(string name)
        {
            return Resources.GetString(Resources.GetIdentifier(name + additif, "string", PackageName));
        }
    }
}
