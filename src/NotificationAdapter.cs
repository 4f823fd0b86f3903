/*
 * Builds the rows of a settings list. Each label string becomes an inflated row whose text shows
 * the label, and four known settings, spelled in French or English, also get a checkbox that
 * starts from the saved value and saves any change. All rows share one Reglages instance, created
 * with the adapter. Its values are static, so every Reglages object in the app sees the same
 * settings. A checkbox change updates one value in memory, then passes all nine current values to
 * DataWritting, which rewrites the whole file.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace Bravarel
{
    public class NotificationAdapter : BaseAdapter<string>
    {
        /// <summary>
        /// Row labels in display order. The caller's list is stored by reference, so RemoveView
        /// also shrinks the list the caller holds.
        /// </summary>
        List<string> listNotif;
        /// <summary>
        /// Activity whose LayoutInflater builds every row.
        /// </summary>
        readonly Activity context;
        /// <summary>
        /// Reassigned on each GetView call, so it only points at the text of the row built last.
        /// </summary>
        TextView textView;
        CheckBox checkAlertes, checkVibrations, checkSons, checkAppercu;

        /// <summary>
        /// Reads the saved file into the shared static values, so the boxes show what was saved.
        /// </summary>
        Reglages reglages = new Reglages();
        static Dictionary<string, int> lh;

        public NotificationAdapter(Activity activity, List<string> labels)
        {
            listNotif = labels;
            context = activity;
        }

        /// <summary>
        /// The row position doubles as its id, so ids shift when a row is removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override string this[int index]
        {
            get { return listNotif[index]; }
        }
        /// <summary>
        /// Tells the list how many rows to request from GetView. It follows listNotif, so it drops
        /// by one after RemoveView.
        /// </summary>
        public override int Count
        {
            get { return listNotif.Count; }
        }


        /// <summary>
        /// Removes the label at position and notifies the list so it rebuilds its rows. Later
        /// labels move up one place: removing 0 from [Alertes, Sons] leaves Sons at 0. A position
        /// outside the list makes RemoveAt throw ArgumentOutOfRangeException.
        /// </summary>
        public void RemoveView(int position)
        {
            listNotif.RemoveAt(position);
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Inflates a fresh row on every call and fills it from the label at position. The case is
        /// chosen by exact, case-sensitive label text. A label that matches no case gets only its
        /// text, and its checkbox keeps the layout's state with no handler.
        /// </summary>
        public override View GetView(int position, View View, ViewGroup parent)
        {
            View view = context.LayoutInflater.Inflate(Resource.Layout.lv_reglages, null);
            string param = listNotif[position];
            textView = view.FindViewById<TextView>(Resource.Id.txtv_reglages);

            switch (param)
            {
                case "Alertes":
                    // checkAlertes to checkAppercu are fields, so only the checkbox from the last
                    // row built for each setting stays referenced here. Each handler therefore
                    // reads the state from the box that raised it, and only changes its own setting.
                    checkAlertes = view.FindViewById<CheckBox>(Resource.Id.chck_reglages);

                    // Only the exact strings "true" and "false" set the box, and any other saved
                    // value leaves the layout's default state. This runs before the handler is
                    // attached, so filling the box here cannot fire CheckedChange or write the
                    // file.
                    if (reglages.alertes == "true")
                    {
                        checkAlertes.Checked = true;
                    }
                    else if (reglages.alertes == "false")
                    {
                        checkAlertes.Checked = false;
                    }

                    // On each toggle, the new state goes into the shared static value and the
                    // whole file is rewritten from all nine current values. For example,
                    // unchecking gives the line "Alertes:false" with the other eight lines
                    // unchanged.
                    checkAlertes.CheckedChange += (sender, e) =>
                    {
                        if (e.IsChecked)
                        {
                            reglages.alertes = "true";
                        }
                        else
                        {
                            reglages.alertes = "false";
                        }

                        reglages.DataWritting(reglages.alertesMessages,reglages.alertes, reglages.vibrations, reglages.Sons, reglages.AfficherAppercu, reglages.Texte, reglages.InfobulleMap, reglages.InfobullePlaque, reglages.InfobulleMessage);
                    };
                    break;

                // Same pattern as alerts: load the saved state first, then attach the handler that
                // stores and saves each change. "Vibrations" is spelled the same in both
                // languages, so this one case serves both.
                case "Vibrations":
                    checkVibrations = view.FindViewById<CheckBox>(Resource.Id.chck_reglages);
                    if (reglages.vibrations == "true")
                    {
                        checkVibrations.Checked = true;
                    }
                    else if (reglages.vibrations == "false")
                    {
                        checkVibrations.Checked = false;
                    }

                    checkVibrations.CheckedChange += (sender, e) =>
                    {
                        if (e.IsChecked)
                        {
                            reglages.vibrations = "true";
                        }
                        else
                        {
                            reglages.vibrations = "false";
                        }
                        reglages.DataWritting(reglages.alertesMessages,reglages.alertes, reglages.vibrations, reglages.Sons, reglages.AfficherAppercu, reglages.Texte, reglages.InfobulleMap, reglages.InfobullePlaque, reglages.InfobulleMessage);
                    };
                    break;

                case "Sons":
                    checkSons = view.FindViewById<CheckBox>(Resource.Id.chck_reglages);
                    if (reglages.Sons == "true")
                    {
                        checkSons.Checked = true;
                    }
                    else if (reglages.Sons == "false")
                    {
                        checkSons.Checked = false;
                    }

                    checkSons.CheckedChange += (sender, e) =>
                    {
                        if (e.IsChecked)
                        {
                            reglages.Sons = "true";
                        }
                        else
                        {
                            reglages.Sons = "false";
                        }
                        reglages.DataWritting(reglages.alertesMessages,reglages.alertes, reglages.vibrations, reglages.Sons, reglages.AfficherAppercu, reglages.Texte, reglages.InfobulleMap, reglages.InfobullePlaque, reglages.InfobulleMessage);
                    };
                    break;

                case "Afficher l'apperçu":
                    checkAppercu = view.FindViewById<CheckBox>(Resource.Id.chck_reglages);
                    if (reglages.AfficherAppercu == "true")
                    {
                        checkAppercu.Checked = true;
                    }
                    else if (reglages.AfficherAppercu == "false")
                    {
                        checkAppercu.Checked = false;
                    }

                    // Preview uses Click instead of CheckedChange and flips the stored string
                    // rather than reading checkAppercu.Checked. A value other than "true" or "false"
                    // becomes "false" on the first click, which can leave it out of step with the box.
                    checkAppercu.Click += (sender, e) =>
                    {
                        // Example: with "false" saved, a click stores "true" and writes
                        // "AfficherAppercu:true", and a second click stores "false" again.
                        if (reglages.AfficherAppercu == "false")
                        {
                            reglages.AfficherAppercu = "true";
                        }
                        else
                        {
                            reglages.AfficherAppercu = "false";
                        }
                        reglages.DataWritting(reglages.alertesMessages,reglages.alertes, reglages.vibrations, reglages.Sons, reglages.AfficherAppercu, reglages.Texte, reglages.InfobulleMap, reglages.InfobullePlaque, reglages.InfobulleMessage);
                    };
                    break;
                // English label for the same alert setting as "Alertes". Both cases write the same
                // Alertes line.
                case "Alerts":
                    checkAlertes = view.FindViewById<CheckBox>(Resource.Id.chck_reglages);

                    if (reglages.alertes == "true")
                    {
                        checkAlertes.Checked = true;
                    }
                    else if (reglages.alertes == "false")
                    {
                        checkAlertes.Checked = false;
                    }

                    checkAlertes.CheckedChange += (sender, e) =>
                    {
                        if (e.IsChecked)
                        {
                            reglages.alertes = "true";
                        }
                        else
                        {
                            reglages.alertes = "false";
                        }

                        reglages.DataWritting(reglages.alertesMessages,reglages.alertes, reglages.vibrations, reglages.Sons, reglages.AfficherAppercu, reglages.Texte, reglages.InfobulleMap, reglages.InfobullePlaque, reglages.InfobulleMessage);
                    };
                    break;

                // English label that shares the Sons value with the French "Sons" case.
                case "Sounds":
                    checkSons = view.FindViewById<CheckBox>(Resource.Id.chck_reglages);
                    if (reglages.Sons == "true")
                    {
                        checkSons.Checked = true;
                    }
                    else if (reglages.Sons == "false")
                    {
                        checkSons.Checked = false;
                    }

                    checkSons.CheckedChange += (sender, e) =>
                    {
                        if (e.IsChecked)
                        {
                            reglages.Sons = "true";
                        }
                        else
                        {
                            reglages.Sons = "false";
                        }
                        reglages.DataWritting( reglages.alertesMessages,reglages.alertes, reglages.vibrations, reglages.Sons, reglages.AfficherAppercu, reglages.Texte, reglages.InfobulleMap, reglages.InfobullePlaque, reglages.InfobulleMessage);
                    };
                    break;

                // English label for the preview setting. Like the French case, it flips the stored
                // string on Click rather than reading the box.
                case "Show Preview":
                    checkAppercu = view.FindViewById<CheckBox>(Resource.Id.chck_reglages);
                    if (reglages.AfficherAppercu == "true")
                    {
                        checkAppercu.Checked = true;
                    }
                    else if (reglages.AfficherAppercu == "false")
                    {
                        checkAppercu.Checked = false;
                    }

                    checkAppercu.Click += (sender, e) =>
                    {
                        if (reglages.AfficherAppercu == "false")
                        {
                            reglages.AfficherAppercu = "true";
                        }
                        else
                        {
                            reglages.AfficherAppercu = "false";
                        }
                        reglages.DataWritting( reglages.alertesMessages,reglages.alertes, reglages.vibrations, reglages.Sons, reglages.AfficherAppercu, reglages.Texte, reglages.InfobulleMap, reglages.InfobullePlaque, reglages.InfobulleMessage);
                    };
                    break;
            }

            // Shows the label itself as the row text, whichever case ran.
            textView.Text = listNotif[position];
            param = listNotif[position];
            return view;
        }

    }
}
