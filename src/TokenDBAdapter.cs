/*
 * Binds the user's saved cards to rows that show only the last four digits. Rows can be tapped to
 * pick a single card for payment, which also enables the pay button. A long press offers to delete
 * the card. After confirmation, the card is first deleted on the payment server. Only when that
 * reply confirms the deletion is the record cleaned on the app's server and dropped from the list.
 * Dialog texts are string resources looked up by name plus a language suffix. Handlers read
 * positions to find the row's current card.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Bravarel
{
    public class TokenDBAdapter : BaseAdapter<TokenDB>
    {
        List<TokenDB> listtokenDB;
        RelativeLayout layoutScroll;
        readonly Activity context;
        /// <summary>
        /// Selection works only when this is true; pay is then used on every tap, so it must be
        /// given whenever clickable is set.
        /// </summary>
        private Boolean cliked;
        Button pay;
        string idcard;
        string id;
        /// <summary>
        /// Language suffix from Langue, appended to resource names such as "titledeletecode" to
        /// pick the text for the phone's language.
        /// </summary>
        string additif;
        private string PackageName;
        /// <summary>
        /// Check-mark view of the row tapped last, or null before any tap.
        /// </summary>
        RelativeLayout checklayoutselected = null;
        Dictionary<View, int> positions = new Dictionary<View, int>();

        Langue langue = new Langue();

        public TokenDBAdapter(Activity activity,List<TokenDB> listDB,string package,Button buttonpay = null, Boolean clickable = false)
        {
            context = activity;
            listtokenDB = listDB;
            cliked = clickable;
            pay = buttonpay;
            additif = langue.QuelleLangue();
            PackageName = package;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override TokenDB this[int index]
        {
            get { return listtokenDB[index]; }
        }
        public override int Count
        {
            get { return listtokenDB.Count; }
        }

        public void RemoveView(int position)
        {
            listtokenDB.RemoveAt(position);
            this.NotifyDataSetChanged();
        }
        public RelativeLayout GetlayoutScroll()
        {
            return layoutScroll;
        }

        public override Android.Views.View GetView(int position, Android.Views.View View, ViewGroup parent)
        {
            View view = View;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.CarteToken, null);
            }
            layoutScroll = view.FindViewById<RelativeLayout>(Resource.Id.layoutmodif);
            TextView text = view.FindViewById<TextView>(Resource.Id.textsize);
            // For lastfour "4242" the row shows "**** **** **** 4242".
            text.Text = "**** **** **** " + listtokenDB[position].lastfour;

            RelativeLayout checkbox = view.FindViewById<RelativeLayout>(Resource.Id.check);
            // Hidden on every bind, so a recycled row never keeps the mark of the card it showed
            // before.
            checkbox.Visibility = ViewStates.Invisible;

            // Handlers are added only when a row view is made; a recycled view keeps them, and they
            // act on the position that the view is bound to now.
            positions[view] = position;
            if (View == null)
            {
                activateClickableRow(view, position);
                activateLongClickRow(view, position);
            }

            return view;
        }

        private void activateLongClickRow(View view, int position)
        {
            // At this point layoutScroll is the layout of the row being created, so each row's
            // layout gets its own handler.
            layoutScroll.LongClick += (a,b) =>
            {
                position = positions[view];
                creationLongClickDisplayToDelete(position);
            };
            
        }
        
        /// <summary>
        /// The yes button starts the deletion for the given position; the no button only closes the
        /// dialog.
        /// </summary>
        public void creationLongClickDisplayToDelete(int position)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            AlertDialog alertDialog = builder.Create();
            alertDialog.SetTitle(context.GetString(context.Resources.GetIdentifier("titledeletecode" + additif, "string", PackageName)));
            alertDialog.SetMessage(context.GetString(context.Resources.GetIdentifier("textdeletecode" + additif, "string", PackageName)));
            alertDialog.SetButton(context.GetString(context.Resources.GetIdentifier("yesdeletecode" + additif, "string", PackageName)), (s, EventArgs) =>
            {
		deleteCardFromStripeAndDB(position);         
            });
            alertDialog.SetButton2(context.GetString(context.Resources.GetIdentifier("nodeletecode" + additif, "string", PackageName)), (s, EventArgs) =>
            {
                alertDialog.Cancel();
            });
            alertDialog.Show();

        }

        /// <summary>
        /// The card is taken from the list before any await, and the list later removes it by
        /// reference. The right card goes even if positions shift meanwhile. On a false result the
        /// list and the app's server are left unchanged.
        /// </summary>
        async private void deleteCardFromStripeAndDB(int position)
        {
            TokenDB tokenToDelete = listtokenDB[position];
            bool result = await deleteCardFromStripeAccount(tokenToDelete.idcard);
            if(result)
            {
                string answerFromServer = await ServiceWeb.CleanTokenDB(tokenToDelete.id);
                listtokenDB.Remove(tokenToDelete);
                this.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Only forwards to the base call, which asks the list to rebind its rows.
        /// </summary>
        public override void NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }

        async private Task<bool> deleteCardFromStripeAccount(string idcard)
        {
            HttpClient httpClient = new HttpClient();

            // The user's id and the card id are sent as form fields.
            var values = new FormUrlEncodedContent(new[]
             {
                    new KeyValuePair<string, string>("idstripe",ServiceWeb.Utilisateur.idstripe),
                    new KeyValuePair<string, string>("idcard",idcard)
                    });

            try
            {
                var response = await httpClient.PostAsync("https://payment-server.example/deletecard.php", values);

                // An empty reply body counts as a failed deletion.
                if (response.Content.ReadAsStringAsync().Result != String.Empty)
                {
                    var json = JObject.Parse(response.Content.ReadAsStringAsync().Result);
                    // A missing "id" or "deleted" key makes the indexer return null and ToString
                    // throw; that, like a reply that is not JSON or an unreachable server, is caught
                    // below and returns false.
                    if (json["id"].ToString() == idcard && json["deleted"].ToString().ToLower() == "true")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

       /// <summary>
       /// Selection is single-choice: the previous check mark is hidden first, then the tapped
       /// row's mark toggles. The pay button is green and enabled only while a mark is visible.
       /// The getters then give the card of the row tapped.
       /// </summary>
       private void activateClickableRow(View view, int position)
        {

            layoutScroll.Click += (a, b) =>
            {
                // When the adapter was made without clickable, taps do nothing.
                if(cliked)
                {
                    position = positions[view];
                    // The ids are stored even when this tap clears the mark.
                    idcard = listtokenDB[position].idcard;
                    id = listtokenDB[position].id;
                    // The previous mark is hidden only when another row is tapped, so a second tap
                    // on the same row finds its mark shown and clears it.
                    if (checklayoutselected != null && checklayoutselected != view.FindViewById<RelativeLayout>(Resource.Id.check)) checklayoutselected.Visibility = ViewStates.Gone;
                    checklayoutselected = view.FindViewById<RelativeLayout>(Resource.Id.check);
                    // Invisible is the state after binding and Gone the state after clearing; both
                    // count as unmarked.
                    if (checklayoutselected.Visibility == ViewStates.Invisible || checklayoutselected.Visibility == ViewStates.Gone)
                    {
                        checklayoutselected.Visibility = ViewStates.Visible;
                        pay.SetBackgroundColor(Android.Graphics.Color.ParseColor("#BCED91"));
                        pay.Enabled = true;
                    }
                    else
                    {
                        checklayoutselected.Visibility = ViewStates.Gone;
                        pay.SetBackgroundColor(Android.Graphics.Color.LightGray);
                        pay.Enabled = false;
                    }
                }         
            };          
        }
        /// <summary>
        /// Returns null until a row has been tapped.
        /// </summary>
        public string getIdCardSelected()
        {
            return idcard;
        }
        
        /// <summary>
        /// Returns the id of the card record tapped last, or null before any tap.
        /// </summary>
        public string getIdOffer()
        {
            return id;
        }


    }
}
