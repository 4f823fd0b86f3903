/*
 * Android list adapter that shows each shared code's user nickname. Tapping a row's scroll area
 * reveals its trash button; clicking it asks the web service to delete that user from the shared
 * code. On success the entry is removed locally, the plaques adapter updates its count at the
 * stored position, and the list refreshes.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Content;


namespace Bravarel
{
	public class ListSharedCodeAdapter : BaseAdapter<SharedCode>
	{
		List<SharedCode> listeSharedCode;
		LinearLayout layoutScroll;
		readonly Activity context;
		readonly Dialog Dial;
		PlaquesAdapter plaqueAdapter;
		/// <summary>
		/// Index handed to the plaques adapter after each successful deletion.
		/// </summary>
		int positionPlaque;

		public ListSharedCodeAdapter(List<SharedCode> lc, Activity activity, Dialog dialog, PlaquesAdapter pa, int position)
		{
			listeSharedCode = lc;
			context = activity;
			Dial = dialog;
			plaqueAdapter = pa;
			positionPlaque = position;

		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override SharedCode this[int index]
		{
			get { return listeSharedCode[index]; }
		}
		public override int Count
		{
			get { return listeSharedCode.Count; }
		}

		public void RemoveView(int position)
		{
			listeSharedCode.RemoveAt(position);
			NotifyDataSetChanged();
		}

		public LinearLayout GetlayoutScroll()
		{
			return layoutScroll;
		}

		public override View GetView(int position, View View, ViewGroup parent)
		{
			View view = View;
			try
			{


				// A new row is inflated on every call, so its handlers attach only to this view.
				view = context.LayoutInflater.Inflate(Resource.Layout.AdapterListeBornesSharedCode, null);
				TextView nom = view.FindViewById<TextView>(Resource.Id.nom);
				nom.Text = listeSharedCode[position].usernickname;
				// The field keeps the most recently built row's layout, which GetlayoutScroll
				// returns.
				layoutScroll = view.FindViewById<LinearLayout>(Resource.Id.scroll);
				// Keeps repeated taps from adding more trash click handlers to the same row.
				bool trashHooked = false;
				layoutScroll.Click += (a, b) =>
				{
					
					Button trash = view.FindViewById<Button>(Resource.Id.trash);
					trash.Visibility = ViewStates.Visible;
					if (trashHooked)
						return;
					trashHooked = true;
					trash.Click += (d, e) =>
					{
						askIfWantoRemoveUserFromSharingCode(listeSharedCode[position], position);

					};



				};

			}
			catch { }
			

			return view;
		}

		async void askIfWantoRemoveUserFromSharingCode(SharedCode sc, int position)
		{
			ServiceWeb sw = ServiceWeb.Instance;
			bool result = await sw.deleteUserForSharedCode(sc.id);
			// The list changes only when the service reports success.
			if(result == true)
			{
				listeSharedCode.Remove(sc);
				plaqueAdapter.updateNbSharedCodeWhenDeletedOneUser(positionPlaque);
				NotifyDataSetChanged();
			}
		}

			

	}

}
