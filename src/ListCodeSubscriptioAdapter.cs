using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Bravarel
{
    /// <summary>
    /// List adapter for subscribed codes; long-pressing a row opens a menu whose delete item
    /// removes the subscription on the server, then locally.
    /// </summary>
    public class ListCodeSubscriptioAdapter : BaseAdapter<Subscription>
    {
        List<Subscription> listeSubscription;
        LinearLayout layoutScroll;
        Activity context;
        Dialog Dial;
        Langue langue = new Langue();

        public ListCodeSubscriptioAdapter(List<Subscription> lc, Activity activity, Dialog dialog)
        {
            this.listeSubscription = lc;
            this.context = activity;
            this.Dial = dialog;

        }


        public override long GetItemId(int position)
        {
            return position;
        }
        // override the Item property so that we can
        // retrieve objects from the underlying List
        // when an item is selected in the ListView
        public override Subscription this[int position]
        {
            get
            {
                return listeSubscription[position];
            }
        }
        // override the Count property and
        // base it off of the List.Count
        public override int Count
        {
            get
            {
                return listeSubscription.Count;
            }
        }
        /// <summary>
        /// Removes by position, so any position captured earlier for a later item becomes out of
        /// date.
        /// </summary>
        public void RemoveView(int position)
        {
            listeSubscription.RemoveAt(position);
            this.NotifyDataSetChanged();
        }
        public void updateList(List<Subscription> lc)
        {
            this.listeSubscription = lc;
            this.NotifyDataSetChanged();
        }
        /// <summary>
        /// Returns the layout of the most recently built row, not of any particular position.
        /// </summary>
        public LinearLayout GetlayoutScroll()
        {
            return layoutScroll;

        }
        // build a new view from scratch for the item
        // in the ListView
        public override View GetView(int position, View View, ViewGroup parent)
        {
            View view = View;
            try
            {
                // A new row is always inflated and the convertView passed in is ignored, so a
                // fresh long-click handler is attached each time GetView runs.
                view = context.LayoutInflater.Inflate(Resource.Layout.ListCodeSubscription, null);
                // retrieve the corresponding item from the List
                TextView tv = view.FindViewById<TextView>(Resource.Id.codeSubscription);
                // ToUpper throws on a null code; the empty catch below then hides the error and
                // returns the reused view unchanged.
                tv.Text = listeSubscription[position].code.ToUpper();




                layoutScroll = view.FindViewById<LinearLayout>(Resource.Id.subscriptionLayoutCode);

                // display a popup menu on long click
                Subscription subscription = listeSubscription[position];
                layoutScroll.LongClick += (sender, e) => {
                    PopupMenu menu = new PopupMenu(context, (View)sender);
                    if(langue.QuelleLangue() == "_fr")
                        menu.MenuInflater.Inflate(Resource.Menu.popup_menus_editonly_fr, menu.Menu);
                    else
                        menu.MenuInflater.Inflate(Resource.Menu.popup_menus_editonly, menu.Menu);


                    // Only the first menu item stays visible; this relies on the menu resource
                    // having at least four items.
                    menu.Menu.GetItem(1).SetVisible(false);
                    menu.Menu.GetItem(2).SetVisible(false);
                    menu.Menu.GetItem(3).SetVisible(false);
                    menu.Show();

                    menu.MenuItemClick += async (s1, arg1) =>
                    {
                        Console.WriteLine("{0} selected", arg1.Item.TitleFormatted);
                        String item = arg1.Item.TitleFormatted.ToString();

                        // The clicked item is matched by its title in the French or the other menu.
                        if (item.Equals("Supprimer le code") || item.Equals("Delete the code"))
                        {
                            ServiceWeb sw = ServiceWeb.Instance;
                            // The subscription of this row is kept rather than its position, which
                            // an earlier removal can shift.
                            bool isDeleted = await sw.deleteSubscriptionCodeUsingIdCodeAndIdUser(subscription.idcode, subscription.iduserwhosubscribes);
                            if (isDeleted)
                            {

                                // The local entry is removed only after the server confirms the
                                // delete, so a failed call leaves the list unchanged.
                                listeSubscription.Remove(subscription);
                                this.NotifyDataSetChanged();
                            }
                        }
                        

                     };



                };



               

            }
            catch { }

            return view;

        }

        /// <summary>
        /// Appends the subscription, refreshes the view and returns the new count, for example 3
        /// after adding to a list of 2.
        /// </summary>
        public int addNewSubscriptionIntoList(Subscription s) 
        {
            this.listeSubscription.Add(s);
            this.NotifyDataSetChanged();
            return this.listeSubscription.Count;
        
        
        }


    }
}
