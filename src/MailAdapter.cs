/*
 * Shows a list of discussions as Android list rows and handles taps and long presses on them.
 * GetView inflates a row the first time, keeps its child views in a ViewHolderMail stored in the
 * view's Tag, and refills the row for each position. A tap opens TextingActivity with the
 * discussion's fields as extras. A long press opens a dialog that deletes the discussion or only
 * its messages, through LocalDatabase and the in-memory list. The list and the status value are
 * shared by GetView, the handlers and the public methods, and handlers read them when they fire.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Bravarel
{
    public class MailAdapter : BaseAdapter<DiscussionDB>
    {
        /// <summary>
        /// Backing list for every row; removals and edits here change what the adapter reports.
        /// </summary>
        private List<DiscussionDB> listDiscussionDB;
        private readonly Activity context;
        private string plaqueExp;
        /// <summary>
        /// Text shown in a short toast after either delete choice in the long-press dialog.
        /// </summary>
        private string textsuppression = string.Empty;
        /// <summary>
        /// Language suffix from Langue.QuelleLangue, appended to resource names such as
        /// "titledeletemsg" and compared with "_fr" to pick the date layout.
        /// </summary>
        private string additif;
        private Langue langue = new Langue();
        /// <summary>
        /// Sent as the "Status" extra on tap; starts at 1 until updateStatusCodeDiscussion changes
        /// it.
        /// </summary>
        int statusDiscussion = 1;
        private string PackageName;
        EventHandler clickDiscussion;
        private float scale = Android.App.Application.Context.Resources.DisplayMetrics.Density;
        EventHandler<View.LongClickEventArgs> longClickDiscussion;

        public MailAdapter(Activity activity, List<DiscussionDB> discussions, string suppression, string package)
        {
            this.listDiscussionDB = discussions;
            this.context = activity;
            this.textsuppression = suppression;
            this.additif = langue.QuelleLangue();
            PackageName = package;
        }

        /// <summary>
        /// The id is the row position, so ids shift when a row is removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        public override DiscussionDB this[int index]
        {
            get
            {
                return listDiscussionDB[index];
            }
        }
        public override int Count
        {
            get
            {
                return listDiscussionDB.Count;
            }
        }
		/// <summary>
		/// Removes the row at position and redraws the list at once.
		/// </summary>
		public void RemoveView(int position)
		{
			listDiscussionDB.RemoveAt(position);
            NotifyDataSetChanged();
		}
        /// <summary>
        /// Replaces the backing list without calling NotifyDataSetChanged, so the rows change on
        /// the next notify.
        /// </summary>
        public void swapItems(List<DiscussionDB> items) {
            this.listDiscussionDB = items;
        }

		public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            // The holder is null when there is no recycled view or the view has no ViewHolderMail
            // in its Tag; only then are the view and its handlers created.
            ViewHolderMail holder = view?.Tag as ViewHolderMail;
          
            if (holder == null)
            {
                holder = new ViewHolderMail();
                view = context.LayoutInflater.Inflate(Resource.Layout.TextMailListView, null);
                holder.layoutScroll = view.FindViewById<RelativeLayout>(Resource.Id.RoundViewCenterRight);
                holder.heure = view.FindViewById<TextView>(Resource.Id.heure);
                holder.expediteur = view.FindViewById<TextView>(Resource.Id.ExpediteurText);
                holder.contenu = view.FindViewById<TextView>(Resource.Id.contenu);
                holder.notreadview = view.FindViewById<View>(Resource.Id.notreadview);        
                holder.cursorDiscussionCreated = view.FindViewById<Button>(Resource.Id.cursordiscussioncreated);
                holder.contenudate = view.FindViewById<LinearLayout>(Resource.Id.contenu_date);
                // Set here for the handlers and set again below, because a recycled view may now
                // show a different position.
                holder.positionGlobal = position;
                view.Tag = holder;

                // Reads holder.positionGlobal when the tap happens, so a recycled row opens the
                // discussion it currently shows, not the one it was created for.
                clickDiscussion = delegate {
                    var ParentLayout = view.FindViewById<RelativeLayout>(Resource.Id.roundimage);
                    // Greys the row's roundimage layout as feedback before the activity starts.
                    ParentLayout.SetBackgroundColor(Color.LightGray);
                    var intent = new Intent();
                    intent.SetFlags(ActivityFlags.NoAnimation);
                    intent.SetClass(context, typeof(TextingActivity));
                    intent.PutExtra("Code", listDiscussionDB[holder.positionGlobal].Code);
                    intent.PutExtra("IdUtilisateur", listDiscussionDB[holder.positionGlobal].IdInterlocuteur);
                    intent.PutExtra("Pseudo", listDiscussionDB[holder.positionGlobal].PseudoInterlocuteur);
                    intent.PutExtra("Status", statusDiscussion.ToString());
                    intent.PutExtra("Pays", listDiscussionDB[holder.positionGlobal].Pays);
                    intent.PutExtra("shouldFocusMessageBox", "false");
                    intent.PutExtra("draftmsg", listDiscussionDB[holder.positionGlobal].DraftMessage);
                    intent.PutExtra("idcodeazure", listDiscussionDB[holder.positionGlobal].idCodeAzure);
                    intent.PutExtra("issharedcode", listDiscussionDB[holder.positionGlobal].isSharedDiscussionDB.ToString());
                    // Every value is passed as a string, including issharedcode and Status, which
                    // are converted with ToString.
                    intent.PutExtra("discussionOtherCode", "0");
                    context.StartActivity(intent);

                    // Records in static state that the texting screen is now current.
                    StaticClass.currentActivity = "TextingActivity";
                    StaticClass.testactivity = false;
                };

                holder.layoutScroll.Click += clickDiscussion;

                longClickDiscussion = delegate
                {
                    // Passes the position the row shows at the moment of the long press.
                    creationLongClickDisplayToDelete(holder.positionGlobal);
                };

                holder.layoutScroll.LongClick += longClickDiscussion;
            }

            holder.positionGlobal = position;

            bool createdcodemailvisible = listDiscussionDB[position].hasCreated;
            bool codeverified = listDiscussionDB[position].isverified;
            string leCountry = listDiscussionDB[position].Pays;

            // The marker is Invisible rather than Gone, so it keeps its space in the row layout.
            if (listDiscussionDB[position].lu == true)
            {
                holder.notreadview.Visibility = ViewStates.Invisible;
            }
            else
            {
                holder.notreadview.Visibility = ViewStates.Visible;
            }

            plaqueExp = listDiscussionDB[position].Code;
            holder.expediteur.Text = UppercaseFirst(listDiscussionDB[position].PseudoInterlocuteur);
            // lastMsgDate is stored as UTC text in the invariant "dd/MM/yyyy HH:mm:ss" form (the
            // form that creationLongClickDisplayToDelete writes); it is parsed exactly here and then
            // shifted to device local time, so 14:30:00 UTC shows as 15:30 on a UTC+1 device.
            DateTime datetempfinal = DateTime.ParseExact(listDiscussionDB[position].lastMsgDate, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            // Converts to local time by going through strings in the device culture; if TryParse
            // fails, datetempfinal becomes DateTime.MinValue.
            DateTime.TryParse((Convert.ToDateTime(datetempfinal.ToString())).ToLocalTime().ToString(), out datetempfinal);

            // With "_fr", 15:30 on 5 March shows "05/03 15:30"; with any other suffix it shows
            // "03/05 15:30".
            if (additif == "_fr")
            {
                holder.heure.Text = datetempfinal.ToString("dd/MM HH:mm", new System.Globalization.CultureInfo("fr"));
            }
            else
            {
                holder.heure.Text = datetempfinal.ToString("MM/dd HH:mm", new System.Globalization.CultureInfo("en"));
            }
            // Type "6" is the marker that the delete-only-messages choice writes. The preview then
            // comes from a localized string resource instead of lastMsg.
            if (listDiscussionDB[position].lastMsgType == "6")
            {
                 // The string is found by name, for example "msgalldeleted_fr" when additif is
                 // "_fr".
                 holder.contenu.Text = context.GetString(context.Resources.GetIdentifier("msgalldeleted" + additif, "string", PackageName));
            }
            else if (listDiscussionDB[position].lastMsgType == "2" || listDiscussionDB[position].lastMsgType == "22")
            {
                holder.contenu.Text = "Image";
            }
            else if (listDiscussionDB[position].lastMsgType == "3" || listDiscussionDB[position].lastMsgType == "33")
            {
                holder.contenu.Text = "Audio";
            }
            else if (listDiscussionDB[position].lastMsgType == "7" || listDiscussionDB[position].lastMsgType == "77")
            {
                holder.contenu.Text = "Vidéo";
            }
            else
            {
                holder.contenu.Text = listDiscussionDB[position].lastMsg;         
            }
            return view;
        }

        /// <summary>
        /// position is fixed when the dialog is built, and both buttons act on that index when
        /// pressed. The first button removes the discussion row, and the second keeps the row and
        /// marks it as emptied.
        /// </summary>
        public void creationLongClickDisplayToDelete(int position) {
            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            AlertDialog alert = builder.Create();
            alert.SetTitle(context.GetString(context.Resources.GetIdentifier("titledeletemsg" + additif, "string", PackageName)));
            alert.SetMessage(context.GetString(context.Resources.GetIdentifier("textdeletemsg" + additif, "string", PackageName)));
            alert.SetButton(context.GetString(context.Resources.GetIdentifier("yesdeletemsg" + additif, "string", PackageName)), (s, EventArgs) =>
             {
                 Toast.MakeText(context, textsuppression, ToastLength.Short).Show();
                 LocalDatabase instanceDatabase = LocalDatabase.Instance;
                 // Messages are deleted by the discussion's Pays, then the discussion record by
                 // Pays and idCodeAzure.
                 instanceDatabase.deleteAllMessageUsingPays(listDiscussionDB[position].Pays);
                 instanceDatabase.deletediscussoonNotCodeUsingPays(listDiscussionDB[position].Pays, listDiscussionDB[position].idCodeAzure);
                 NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                 // Cancels all notifications posted by the app, not only those for this
                 // discussion.
                 notificationManager.CancelAll();
                 // The row is removed from memory after the database calls, which read its fields
                 // first.
                 listDiscussionDB.RemoveAt(position);
                 NotifyDataSetChanged();
             });
            alert.SetButton2(context.GetString(context.Resources.GetIdentifier("deletejustmessages" + additif, "string", PackageName)), (s,EventArgs) =>
            {
                Toast.MakeText(context, textsuppression, ToastLength.Short).Show();
                LocalDatabase instanceDatabase = LocalDatabase.Instance;
                instanceDatabase.deleteAllMessageUsingPays(listDiscussionDB[position].Pays);
                // The placeholder message has type "6" and a UTC time in the same "dd/MM/yyyy
                // HH:mm:ss" form that GetView parses, so the row sorts and shows as just emptied.
                instanceDatabase.addNewMsgInsideMessagesDB(listDiscussionDB[position].idCodeAzure, string.Empty, "allmessagesdeletedbyuser########", string.Empty, listDiscussionDB[position].PseudoInterlocuteur, DateTime.UtcNow.ToString("dd/MM/yyyy HH:mm:ss"), listDiscussionDB[position].IdInterlocuteur, listDiscussionDB[position].Pays, string.Empty, false, "6", 0, true, false);
                NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                notificationManager.CancelAll();
                // Changes the row in memory so the redraw shows the deleted-messages text without
                // reloading from the database.
                listDiscussionDB[position].lastMsg = context.GetString(context.Resources.GetIdentifier("msgalldeleted" + additif, "string", PackageName));
                listDiscussionDB[position].lastMsgType = "6";
		        NotifyDataSetChanged();
           });
            alert.Show();
        }

        /// <summary>
        /// Returns an empty string for null or empty input; "alice" becomes "Alice", and the rest
        /// of the text is left unchanged.
        /// </summary>
        public string UppercaseFirst(string s)
		{
			if (string.IsNullOrEmpty(s))
			{
                return string.Empty;
			}
			return char.ToUpper(s[0]) + s.Substring(1);
        }

        /// <summary>
        /// Taps read statusDiscussion when they fire, so a new status also applies to rows already
        /// on screen.
        /// </summary>
        public void updateStatusCodeDiscussion(int status) {
            statusDiscussion = status;
        }

	}
}
