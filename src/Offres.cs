/*
 * Holds offers as plain string records whose JSON keys are mapped by DataContract attributes, and
 * binds a list of them to rows through OffreAdapter. Each row shows title, price in euros, code
 * count and description. A tap opens the payment screen with that offer's fields as intent extras.
 * The positions dictionary maps each row's clickable layout to the position it was last bound to.
 * This lets the one click handler added when a row is first inflated still pick the right offer
 * after the row is recycled.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.App;

namespace Bravarel
{
    /// <summary>
    /// Every field is a string, including price and nbcode, so values are shown exactly as sent
    /// with no parsing or formatting.
    /// </summary>
    [DataContract]
    public class Offres
    {
        [DataMember(Name = "id")]
        public String id;
        [DataMember(Name = "title")]
        public String title;
        [DataMember(Name = "price")]
        public String price;
        [DataMember(Name = "promo")]
        public String promo;
        [DataMember(Name = "prestation")]
        public String prestation;
        [DataMember(Name = "langue")]
        public String langue;
        [DataMember(Name = "importance")]
        public String importance;
        [DataMember(Name = "nbcode")]
        public String nbcode;

        public Offres()
        {
        }
        /// <summary>
        /// For id "7", title "Pack", price "10", promo "0" and prestation "Wash" this gives
        /// "7/Pack/10/0/Wash"; langue, importance and nbcode are left out.
        /// </summary>
        public override String ToString()
        {
            return id + "/" + title + "/" + price + "/" + promo + "/" + prestation;
        }

        /// <summary>
        /// Names match the fields above except id.
        /// </summary>
        public enum ParametreOffres
        {
            title, price, promo, prestation, langue, importance, nbcode
        }
    }

        public class OffreAdapter : BaseAdapter<Offres>
        {
            List<Offres> listOffres;
            RelativeLayout layoutScroll;
            /// <summary>
            /// Keyed by the row's layout view; an entry is overwritten on every bind, so it always
            /// holds the row's current position.
            /// </summary>
            Dictionary<View, int> positions = new Dictionary<View, int>();
            readonly Activity context;
            /// <summary>
            /// The list is kept by reference, so RemoveView changes the caller's list too.
            /// </summary>
            public OffreAdapter(Activity activity, List<Offres> listoffres)
            {
                context = activity;
                listOffres = listoffres;
            }

            public override long GetItemId(int position)
            {
                return position;
            }

            public override Offres this[int index]
            {
                get { return listOffres[index]; }
            }
            public override int Count
            {
                get { return listOffres.Count; }
            }

            /// <summary>
            /// Removing shifts every later offer down one position; the refresh rebinds the rows so
            /// positions records the new indexes.
            /// </summary>
            public void RemoveView(int position)
            {
                listOffres.RemoveAt(position);
                this.NotifyDataSetChanged();
            }
            /// <summary>
            /// Returns the layout of the row bound most recently by GetView, not of a tapped row.
            /// </summary>
            public RelativeLayout GetlayoutScroll()
            {
                return layoutScroll;
            }

            public override Android.Views.View GetView(int position, Android.Views.View View, ViewGroup parent)
            {
                View view = View;
                if (view == null)
                {
                    view = context.LayoutInflater.Inflate(Resource.Layout.ListeOffres, null);
                }
                layoutScroll = view.FindViewById<RelativeLayout>(Resource.Id.layoutmodif);

                TextView titleTextView = view.FindViewById<TextView>(Resource.Id.titleoffre);
                titleTextView.Text = listOffres[position].title;

                TextView priceTextView = view.FindViewById<TextView>(Resource.Id.priceoffre);
                // For price "10" the row shows "10€".
                priceTextView.Text = listOffres[position].price + "€";

                TextView codeAmountTextView = view.FindViewById<TextView>(Resource.Id.codeamount);
                // The label is set again with the count on every bind, so a recycled view shows
                // only the count of the offer it now holds.
                codeAmountTextView.Text = "Codes : " + listOffres[position].nbcode;

                TextView Price = view.FindViewById<TextView>(Resource.Id.priceservice);
                Price.Text = listOffres[position].prestation;

                // The click handler is added only when a row view is made; a recycled row opens
                // payment for the offer it now shows.
                positions[layoutScroll] = position;
                // The convertView parameter is null only for a newly inflated row, so each row
                // view gets its click handler exactly once.
                if (View == null)
                    offreClicked(position);
                return view;
            }
            /// <summary>
            /// Uses the layoutScroll field, so it must be called right after GetView has set that
            /// field to this row's layout.
            /// </summary>
            private void offreClicked(int position)
            {
                layoutScroll.Click += (object a, EventArgs b) =>
                {
                    // The sender is the layout the handler is on; its current position replaces
                    // the captured one, which may be stale.
                    position = positions[(View)a];
                    Intent intentOffrePaid = new Intent();
                    intentOffrePaid.SetFlags(ActivityFlags.NoAnimation);
                    // The payment screen gets title, price, code count and description under these
                    // extra keys, all as the offer's strings.
                    intentOffrePaid.SetClass(context, typeof(PaiementOffreActivity));
                    intentOffrePaid.PutExtra("title", listOffres[position].title);
                    intentOffrePaid.PutExtra("priceoffre", listOffres[position].price);
                    intentOffrePaid.PutExtra("nbcodeoffre", listOffres[position].nbcode);
                    intentOffrePaid.PutExtra("descriptionoffre", listOffres[position].prestation);
                    context.StartActivity(intentOffrePaid);
                    // The shared static state is updated after the start request.
                    StaticClass.currentActivity = "PaiementOffreActivity";
                    StaticClass.testactivity = false;
                };

            }


        }


}
