/*
 * Builds the account screen's dialogs from one shared layout: each entry method passes a title
 * key, the handler for the OK button and the hints for as many password fields as it needs.
 * DisplayModalCompte fills the layout, hides the spare fields and shows the dialog held in
 * myDialog. Titles and hints are string resources looked up by name plus additif.
 */
using Android.App;
using Android.Views;
using Android.Widget;

namespace Bravarel
{
	/// <summary>
	/// The account screen's dialogs: each one's OK button runs the handler of its row.
	/// </summary>
	public partial class CompteActivity
	{
		private void DisplayModalMdp(string callType)
		{
			DisplayModalCompte("mdp", btnChangeMdp, "ancienMdp", "nouvMdp", "nouvMdp2");
		}

		private void DisplayModalDeco(string callType)
		{
			DisplayModalCompte("deco", btnDeco);
		}

		private void DisplayModalSuppr(string callType)
		{
			DisplayModalCompte("supprCompte", btnSupprCompte, "mdp");
		}

		/// <summary>
		/// One password field per hint given, the others hidden.
		/// </summary>
		private void DisplayModalCompte(string title, System.EventHandler ok, params string[] hints)
		{
			myDialog = new Dialog(this);
			myDialog.SetContentView(Resource.Layout.modal_compte);
			myDialog.SetTitle(Label(title));
			int[] fields = { Resource.Id.editMdp1, Resource.Id.editMdp2, Resource.Id.editMdp3 };
			// The loop runs over the three field ids, so hints past the third are ignored; "mdp"
			// passes three hints and shows all fields, "supprCompte" passes "mdp" and shows only
			// editMdp1, and "deco" passes none and hides all three.
			for (int i = 0; i < fields.Length; i++)
			{
				EditText field = myDialog.FindViewById<EditText>(fields[i]);
				if (i < hints.Length)
					field.Hint = Label(hints[i]);
				else
					field.Visibility = ViewStates.Gone;
			}
			myDialog.FindViewById<Button>(Resource.Id.btnOk).Click += ok;
			myDialog.FindViewById<Button>(Resource.Id.btnFermer).Click += btnFermer;
			myDialog.Show();
		}

		private string Label(string name)
		{
			return this.Resources.GetString(this.Resources.GetIdentifier(name + additif, "string", this.PackageName));
		}
	}
}
