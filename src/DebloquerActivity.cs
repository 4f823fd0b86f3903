/*
 * A screen with one pseudo field and one button. A tap turns the pseudo into an account id, asks
 * the backend to unblock that account for the signed-in user and picks the label for the result.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Bravarel
{
    /// <summary>
    /// Unblocks the user whose pseudo is typed; a toast gives the answer (unknown pseudo, unblocked
    /// or not blocked).
    /// </summary>
    [Activity(Label = "Bravarel", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyCustomTheme")]
    public class DebloquerActivity : Activity
    {
        string additif = new Langue().QuelleLangue();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.Debloquer);

            EditText pseudo = FindViewById<EditText>(Resource.Id.editPseudo);
            Button debloquer = FindViewById<Button>(Resource.Id.btnDebloquer);
            pseudo.Hint = Label("pseudodebloquer");
            debloquer.Text = Label("debloquer");

            debloquer.Click += async delegate
            {
                ServiceWeb sw = ServiceWeb.Instance;
                // GetIdUser answers "NON" when no account has this pseudo.
                string id = await sw.GetIdUser(pseudo.Text);
                // A "NON" id gives "pseudoinconnu" without calling unblockAccount; otherwise an
                // "OK" reply gives "debloque" and any other reply gives "pasbloque". Label then
                // adds the language suffix, so each key needs a string per suffix.
                string answer = id == "NON" ? "pseudoinconnu" : await sw.unblockAccount(ServiceWeb.Utilisateur.id, id) == "OK" ? "debloque" : "pasbloque";
                Toast.MakeText(this, Label(answer), ToastLength.Short).Show();
            };
        }

        private string Label(string name)
        {
            return Resources.GetString(Resources.GetIdentifier(name + additif, "string", PackageName));
        }
    }
}
