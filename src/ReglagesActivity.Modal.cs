/*
 * Builds a new recommend dialog in myDialog on each call and wires its SMS, e-mail and close
 * buttons to handlers elsewhere in ReglagesActivity.
 */
using Android.App;
using Android.Widget;

namespace Bravarel
{
	public partial class ReglagesActivity
	{
		/// <summary>
		/// The recommend dialog: by SMS or by e-mail.
		/// </summary>
		private void DisplayModal(string callType)
		{
			myDialog = new Dialog(this);
			myDialog.SetContentView(Resource.Layout.modal_recommander);
			// The title is the string resource named "recommander" plus the language suffix.
			myDialog.SetTitle(this.Resources.GetString(this.Resources.GetIdentifier("recommander" + additif, "string", this.PackageName)));
			myDialog.FindViewById<Button>(Resource.Id.btnSms).Click += sendSMS;
			myDialog.FindViewById<Button>(Resource.Id.btnMail).Click += sendMail;
			myDialog.FindViewById<Button>(Resource.Id.btnFermer).Click += btnFermer;
			myDialog.Show();
		}
	}
}
