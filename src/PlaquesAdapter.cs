/*
 * Binds a list of PlaqueWithMsg to code rows and carries the actions on them. The owner sets the
 * list, the selected id and the own-codes flag through swapItems, setIdCodeSelected and
 * setIsMyCodeListShown. Status and share-count changes go to the item and then to its CodeDB row
 * through saveCode, which also redraws. A status toggle is accepted by the server first. The
 * shared-users dialog fetches the users, resets the count from them, and adds a user by nickname.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Bravarel
{
    /// <summary>
    /// Rows of a code list: the code, its unread and selected marks, and, on the user's own codes,
    /// the number of users it is shared with (a tap lists them).
    /// </summary>
    public class PlaquesAdapter : BaseAdapter<PlaqueWithMsg>
    {
        /// <summary>
        /// Replaced as a whole by swapItems, which does not redraw, so the caller must notify.
        /// </summary>
        List<PlaqueWithMsg> list;
        readonly Activity activity;
        readonly ServiceWeb sw;
        /// <summary>
        /// Compared with each row's id to show the selected mark; the toggle acts on this code.
        /// </summary>
        string idCodeSelected;
        /// <summary>
        /// False until set. While false, the share button is hidden and userWantToChangeStatus does
        /// nothing.
        /// </summary>
        bool isMyCodeListShown;

        public PlaquesAdapter(Activity activity, List<PlaqueWithMsg> list, ServiceWeb sw, string packageName, string idCodeSelected)
        {
            this.list = list;
            this.activity = activity;
            this.sw = sw;
            this.idCodeSelected = idCodeSelected;
        }

        /// <summary>
        /// The position doubles as the row id.
        /// </summary>
        public override long GetItemId(int position) { return position; }
        public override PlaqueWithMsg this[int position] { get { return list[position]; } }
        public override int Count { get { return list.Count; } }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A fresh row each time, so the shared-users button gets its handler once.
            View view = activity.LayoutInflater.Inflate(Resource.Layout.PlaqueRow, null);
            PlaqueWithMsg code = list[position];
            view.FindViewById<TextView>(Resource.Id.codeText).Text = code.plaque;
            // Invisible rather than Gone, so the mark keeps its space on unselected rows.
            view.FindViewById<View>(Resource.Id.selectedMark).Visibility = code.id == idCodeSelected ? ViewStates.Visible : ViewStates.Invisible;
            view.FindViewById<View>(Resource.Id.statusOff).Visibility = code.status == 0 ? ViewStates.Visible : ViewStates.Gone;
            // The unread mark shows while msgRead is false.
            view.FindViewById<View>(Resource.Id.unreadMark).Visibility = code.msgRead ? ViewStates.Invisible : ViewStates.Visible;
            Button shared = view.FindViewById<Button>(Resource.Id.btnSharedUsers);
            shared.Text = code.nbsharedcode.ToString();
            shared.Visibility = isMyCodeListShown ? ViewStates.Visible : ViewStates.Gone;
            // Captures the position, not the item, so the tap acts on whatever item the list holds
            // at that index then.
            shared.Click += delegate { showSharedUsers(position); };
            return view;
        }

        /// <summary>
        /// Turns the selected own code off (status 0) or on (1) on the server, then on the phone.
        /// </summary>
        public async void userWantToChangeStatus()
        {
            // Find gives null when no item has the selected id, and the toggle then stops.
            PlaqueWithMsg code = isMyCodeListShown ? list.Find(p => p.id == idCodeSelected) : null;
            if (code == null)
            {
                return;
            }
            // 1 becomes 0 and any other value becomes 1; e.g. status 0 turns into 1.
            int status = code.status == 1 ? 0 : 1;
            // Only an "OK" reply goes on; on any other reply neither the item nor the local row
            // changes.
            if (await sw.ServiceChangeCode(code.plaque, status) == "OK")
            {
                // The notification call is awaited before the local save, so the row shows the new
                // status only after both calls.
                await sw.ServiceNotification(code.plaque, code.idUtilisateur, status);
                code.status = status;
                saveCode(code);
            }
        }

        public void swapItems(List<PlaqueWithMsg> items) { list = items; }
        public void setIsMyCodeListShown(bool shown) { isMyCodeListShown = shown; }

        public void setIdCodeSelected(string id)
        {
            idCodeSelected = id;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// One user less on the code at that position; returns how many remain.
        /// </summary>
        public int updateNbSharedCodeWhenDeletedOneUser(int positionPlaque)
        {
            // Changes only the item and its local row: 3 becomes 2, and 2 is returned.
            PlaqueWithMsg code = list[positionPlaque];
            code.nbsharedcode--;
            saveCode(code);
            return code.nbsharedcode;
        }

        /// <summary>
        /// Copies only status and nbsharedcode into the stored row. It expects a CodeDB row for
        /// code.id; if none exists, codeDB is null.
        /// </summary>
        void saveCode(PlaqueWithMsg code)
        {
            LocalDatabase localdb = LocalDatabase.Instance;
            CodeDB codeDB = localdb.getCodeDB(code.id);
            codeDB.Status = code.status;
            codeDB.nbsharedcode = code.nbsharedcode;
            localdb.updateCodeDB(codeDB);
            NotifyDataSetChanged();
        }

        /// <summary>
        /// The users the code is shared with, and a nickname field to share it with one more.
        /// </summary>
        async void showSharedUsers(int position)
        {
            PlaqueWithMsg code = list[position];
            List<SharedCode> users = await sw.getAllUserWhoHaveSharedCode(code.id);
            // The server list wins over the local count, e.g. a stored 3 with two users returned
            // saves 2.
            code.nbsharedcode = users.Count;
            saveCode(code);
            Dialog dialog = new Dialog(activity);
            dialog.SetContentView(Resource.Layout.modal_main_list);
            dialog.SetTitle(code.plaque);
            // The dialog's adapter shares the users list, so adding to it below and notifying
            // shows the new user.
            ListSharedCodeAdapter adapter = new ListSharedCodeAdapter(users, activity, dialog, this, position);
            dialog.FindViewById<ListView>(Resource.Id.listDialog).Adapter = adapter;
            EditText nickname = dialog.FindViewById<EditText>(Resource.Id.editDialog);
            nickname.Hint = texte("pseudodebloquer");
            dialog.FindViewById<Button>(Resource.Id.btnDialog).Click += async delegate
            {
                string pseudo = nickname.Text.Trim();
                var reply = await ServiceWeb.AddCodeToBeShared(code.id, pseudo);
                // The reply's "message" field chooses the case: "NOUSER" toasts, "OK" adds, and
                // any other answer does nothing.
                string answer = sw.Parse(reply, "message");
                if (answer == "NOUSER")
                {
                    Toast.MakeText(activity, texte("pseudoinconnu"), ToastLength.Short).Show();
                }
                else if (answer == "OK")
                {
                    // The new entry is built from the reply's id and the typed nickname instead of
                    // fetching the list again.
                    users.Add(new SharedCode { id = sw.Parse(reply, "id"), idplaque = code.id, usernickname = pseudo });
                    nickname.Text = string.Empty;
                    // Keeps the count equal to the list length after the add.
                    code.nbsharedcode = users.Count;
                    saveCode(code);
                    adapter.NotifyDataSetChanged();
                }
            };
            dialog.Show();
        }

        string texte(string name)
        {
            // The language suffix is worked out again on each call, since this adapter keeps none.
            return activity.GetString(activity.Resources.GetIdentifier(name + new Langue().QuelleLangue(), "string", activity.PackageName));
        }
    }
}
