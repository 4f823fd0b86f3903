/*
 * Binds a list of MessagesDB records to chat rows in an Android list. GetView reuses each row's
 * ViewHolderTexting through the view Tag. It then sets visibility, backgrounds, margins, gravity
 * and text from the message's type string, its showdate flag and whether it was created on
 * sending. The adapter keeps the caller's list by reference: swapItems, setDataTexting, RemoveView
 * and resumeActivity replace or change it and refresh, while addintolist adds without refreshing.
 * Row click actions go through setClick, which keeps one handler per view. The unsubscribe action
 * calls the web service and, on success, turns type "4" into "44" in the local database and in
 * memory.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Provider;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Com.Nostra13.Universalimageloader.Core;
using System.Globalization;
using Android.Support.V7.Widget;

namespace Bravarel
{
	public class TextingAdapter : BaseAdapter<MessagesDB>
	{
		/// <summary>
		/// Held by reference, not copied, so the caller's later edits show at the next refresh;
		/// resumeActivity clears and refills this same instance.
		/// </summary>
		List<MessagesDB> data;
		readonly Activity context;
		string PackageName;
		/// <summary>
		/// Left paddings for statusmsg in pixels, worked out once from 35 and 22
		/// density-independent units; at density 2.0 they become 70 and 44.
		/// </summary>
		int pixelsStatusEn;
		int pixelsStatusFr;
		AudioRecord ar = new AudioRecord();
		private ImageLoader imageLoader;
		private DisplayImageOptions imgDisplayOptions;
		private ImageLoaderConfiguration config;
		/// <summary>
		/// Gives each pseudo one colour for as long as this adapter lives, so the same sender keeps
		/// a matching name colour across rows.
		/// </summary>
		public Dictionary<string,Color> dict= new Dictionary<string,Color>();
		/// <summary>
		/// Remembers the handler setClick last attached to each view, so it can be removed when the
		/// view is bound again.
		/// </summary>
		Dictionary<View,EventHandler> clickHandlers = new Dictionary<View,EventHandler>();

		public TextingAdapter (Activity activity,  List<MessagesDB> messages, TextView tv,string package)
		{
			data = messages;
			context = activity;
			PackageName = package;
			var scale = context.Resources.DisplayMetrics.Density;
			pixelsStatusEn = (int)(35 * scale );
			pixelsStatusFr = (int)(22 * scale );

			// Images are cached in memory and on disk, with EXIF orientation applied; these
			// options also become the loader's defaults below.
			imgDisplayOptions = new DisplayImageOptions.Builder ().ConsiderExifParams(true).CacheInMemory (true).CacheOnDisk (true).Build();
			// 41943040 bytes is a 40 MB memory cache and 104857600 bytes is a 100 MB disk cache,
			// loaded on up to 10 threads.
			config = new ImageLoaderConfiguration.Builder (context).MemoryCacheSize(41943040).DiskCacheSize(104857600).DefaultDisplayImageOptions(imgDisplayOptions).ThreadPoolSize(10).Build ();
			// ImageLoader.Instance is the library's shared loader, so this configuration is given
			// to the one loader the whole app uses.
			imageLoader = ImageLoader.Instance;
			imageLoader.Init (config);
		}
		/// <summary>
		/// Does the same as setDataTexting: swaps the list reference and refreshes.
		/// </summary>
		public void swapItems(List<MessagesDB> items) {
			data = items;
			NotifyDataSetChanged();
		}
		public override long GetItemId (int position)
		{
			
			// The row position is the id, so ids move when items are inserted or removed.
			return position;
		}
		/// <summary>
		/// Static, so every adapter instance draws name colours from this one generator.
		/// </summary>
		private static Random rand = new Random();
		public void setDataTexting(List<MessagesDB> ldb){
			this.data = ldb;
			this.NotifyDataSetChanged ();
		}
		public override MessagesDB this [int position] {
			get { return data[position]; }
		}

		public override int Count {
			get { return data.Count; }
		}

		/// <summary>
		/// Doesn't call NotifyDataSetChanged; the caller has to refresh for the new row to appear.
		/// </summary>
		public void addintolist(MessagesDB m){
			data.Add(m);

		}
		/// <summary>
		/// RemoveAt throws ArgumentOutOfRangeException for a position outside 0 to Count minus 1.
		/// </summary>
		public void RemoveView(int position){
			data.RemoveAt (position);
			NotifyDataSetChanged ();
		}
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var view = convertView;
			ViewHolderTexting holder = null;
			if (view != null)
				holder = view.Tag as ViewHolderTexting;

			// Also covers a recycled view whose Tag isn't a ViewHolderTexting: a new row is
			// inflated so the holder fields always point into the returned view.
			if (holder == null)
			{
				holder = new ViewHolderTexting ();
				view = context.LayoutInflater.Inflate (Resource.Layout.ConversationLayout, null);
				holder.heure = view.FindViewById<TextView>(Resource.Id.heure);
				holder.statusmsg = view.FindViewById<TextView> (Resource.Id.statusmsg);
				holder.date = view.FindViewById<TextView> (Resource.Id.date);
				holder.contenu = view.FindViewById<TextView> (Resource.Id.msgContenu);
				holder.contenuaudio = view.FindViewById<Button> (Resource.Id.linearLayoutMsg_audio);
				holder.sedesabonnerbuton = view.FindViewById<RelativeLayout> (Resource.Id.sedesabonnerbuton);
				holder.contenuaudio2 = view.FindViewById<Button> (Resource.Id.linearLayoutMsg_audio_2);
				holder.setClickAudio ();
				holder.dateFirstmsg = view.FindViewById<LinearLayout> (Resource.Id.dateFirstmsg);
				holder.linearLayoutMessage = view.FindViewById<RelativeLayout> (Resource.Id.linearLayoutMessage);
				holder.linearLayoutMsg = view.FindViewById<LinearLayout>(Resource.Id.linearLayoutMsg);
				holder.linearLayoutTime = view.FindViewById<LinearLayout> (Resource.Id.linearLayoutTime);
				holder.linearLayoutImage = view.FindViewById<RelativeLayout> (Resource.Id.linearLayoutImage);
				holder.playvideoimg = view.FindViewById<Button> (Resource.Id.playvideoimg);
				holder._imageView = view.FindViewById<ImageView> (Resource.Id.realImage);
				holder.datemsglayout = view.FindViewById<RelativeLayout> (Resource.Id.datemsglayout);
				holder.pbHeaderProgress = view.FindViewById<ProgressBar> (Resource.Id.pbHeaderProgress);
				holder.userName = view.FindViewById<TextView> (Resource.Id.userName);
				// Storing the holder on the view lets later binds of this row skip every
				// FindViewById lookup.
				view.Tag = holder;
			}
			MessagesDB message = data[position];
            // Type "6" rows only hide the text, date, time and status parts; every other type goes
            // through the full binding below.
            if (message.type != "6") {
				Langue lg = new Langue();
				var langue = lg.QuelleLangue();
				// dt stays at the default DateTime when dateenvoie is empty or parsing throws, and
				// the date and time labels then show that value.
				DateTime dt = new DateTime();
				try{
                    // dateenvoie must be day/month/year with 24-hour time, or ParseExact throws
                    // and the empty catch keeps dt. The parsed value has Unspecified kind, which
                    // ToLocalTime treats as UTC, so the stored time is shifted to the device's
                    // zone.
                    if(message.dateenvoie!=string.Empty)
					DateTime.TryParse(Convert.ToDateTime( DateTime.ParseExact(message.dateenvoie,"dd/MM/yyyy HH:mm:ss",CultureInfo.InvariantCulture).ToString()).ToLocalTime().ToString(), out dt);
                    
				}catch(Exception){
				}
				// With no date header, the message block's margins are reset to zero, because a
				// recycled row may still hold the larger margins set below.
				if(!message.showdate){
					holder.datemsglayout.Visibility = ViewStates.Gone;
					RelativeLayout.LayoutParams LayoutParameters = (RelativeLayout.LayoutParams)holder.linearLayoutMessage.LayoutParameters;
					LayoutParameters.SetMargins(0,0,0,0);
					holder.linearLayoutMessage.LayoutParameters  = LayoutParameters;
					// Types "4" and "44" show the unsubscribe bar with white text; "44" is the
					// state after a successful unsubscribe, shown as "Désabonné" with the button
					// background removed.
					if(message.type == "4" || message.type == "44")
					{
                        holder.contenu.SetTextColor (Color.White);
						holder.linearLayoutMsg.SetBackgroundResource (Resource.Drawable.msgunsubriberetour);
						holder.sedesabonnerbuton.Visibility = ViewStates.Visible;
						RelativeLayout.LayoutParams LayoutParameter = (RelativeLayout.LayoutParams)holder.linearLayoutMessage.LayoutParameters;
						LayoutParameters.SetMargins(0,80,0,50);
						holder.linearLayoutMessage.LayoutParameters  = LayoutParameter;
						view.FindViewById<TextView>(Resource.Id.buttonSEdesabonnertextview).Text = "Se désabonner";
						if(message.type== "44")
						{
							view.FindViewById<TextView>(Resource.Id.buttonSEdesabonnertextview).Text = "Désabonné";
							holder.sedesabonnerbuton.SetBackgroundResource (0); 
						}
						// Rebinds the unsubscribe action through setClick, so a recycled row never
						// keeps the action from an earlier message.
						addActionClickOnlinearLayoutUnsubsribe (holder.sedesabonnerbuton,position);
					}
				}else{
					holder.datemsglayout.Visibility = ViewStates.Visible;
					holder.date.Visibility = ViewStates.Visible;
	                holder.date.Text = message.dateenvoie;
					// French rows show the weekday, then day/month; any other language shows the
					// weekday, then month/day.
					if (langue == "_fr") {
						holder.date.Text = dt.ToString ("dddd dd/MM", new CultureInfo ("fr"));
					} else {
						holder.date.Text = dt.ToString ("dddd MM/dd", new CultureInfo ("en"));
					}
					// French weekday names come out lowercase, so the first character is
					// upper-cased and the rest lower-cased; "lundi" becomes "Lundi".
					var upperdate = holder.date.Text [0].ToString ().ToUpper () + holder.date.Text.Substring (1).ToLower (); 
					holder.date.Text = upperdate;
					// Under a date header, unsubscribe rows get a top margin of 150 and their
					// button a top margin of 85; other rows get 50.
					if (message.type == "4" || message.type == "44") {
						RelativeLayout.LayoutParams LayoutParameters = (RelativeLayout.LayoutParams)holder.linearLayoutMessage.LayoutParameters;
						LayoutParameters.SetMargins (0, 150, 0, 50);
						holder.linearLayoutMessage.LayoutParameters = LayoutParameters;
						holder.contenu.SetTextColor (Color.White);
						holder.linearLayoutMsg.SetBackgroundResource (Resource.Drawable.msgunsubriberetour);
						holder.sedesabonnerbuton.Visibility = ViewStates.Visible;
						RelativeLayout.LayoutParams LayoutParametersBouton = (RelativeLayout.LayoutParams)holder.sedesabonnerbuton.LayoutParameters;
						LayoutParametersBouton.SetMargins (0, 85, 0, 50);
						holder.sedesabonnerbuton.LayoutParameters = LayoutParametersBouton;
						view.FindViewById<TextView> (Resource.Id.buttonSEdesabonnertextview).Text = "Se désabonner";
						if (message.type == "44") {
							view.FindViewById<TextView> (Resource.Id.buttonSEdesabonnertextview).Text = "Désabonné";
							holder.sedesabonnerbuton.SetBackgroundResource (0);
						}
						addActionClickOnlinearLayoutUnsubsribe (holder.sedesabonnerbuton, position);
					} else {
                        //MODIFIE UNIQUEMENT MARGIN TOP
                        RelativeLayout.LayoutParams LayoutParameters = (RelativeLayout.LayoutParams)holder.linearLayoutMessage.LayoutParameters;
						LayoutParameters.SetMargins (0, 50, 0, 50);
						holder.linearLayoutMessage.LayoutParameters = LayoutParameters;
					}

				}

				holder.heure.Visibility = ViewStates.Visible;
				// Time is 24-hour for French and 12-hour with AM/PM otherwise.
				if (langue == "_fr") {
					holder.heure.Text = dt.ToString("HH:mm", new CultureInfo("fr"));
				}else{
					holder.heure.Text = dt.ToString("hh:mm tt", new CultureInfo("en"));
				}

				// Messages created on sending are right-aligned with white text, and the
				// unsubscribe bar is hidden.
				if (message.CreateOnSending )//Message envoyé
				{
					holder.linearLayoutMessage.SetGravity (GravityFlags.Right);
					holder.linearLayoutTime.SetGravity (GravityFlags.Right);
					holder.statusmsg.Visibility = ViewStates.Gone;
					holder.contenu.SetTextColor  (Color.White);
					holder.userName.Visibility = ViewStates.Gone;
					holder.sedesabonnerbuton.Visibility = ViewStates.Gone;
					// For the current user's own messages, the status shows a grey check once
					// msgsent is set and a red check until then; messages from other senders show
					// their pseudo instead.
					if (message.idUtilisateur == ServiceWeb.Utilisateur.id) {
						holder.statusmsg.Text = string.Empty;
						holder.linearLayoutMsg.SetBackgroundResource (Resource.Drawable.msgmoiretour);
						if (message.msgsent) {
							holder.statusmsg.SetBackgroundResource (Resource.Drawable.checkgris);
						} else {
							holder.statusmsg.SetBackgroundResource (Resource.Drawable.checkrouge);
						}	
					} else {
						holder.linearLayoutMsg.SetBackgroundResource (Resource.Drawable.msgmoimemesiretour);
						holder.statusmsg.Text = message.Pseudo;
					}
					holder.statusmsg.Visibility = ViewStates.Visible;
					// The check here is for "_en", so any language other than "_en" gets the
					// French padding.
					if (langue == "_en") {
						holder.statusmsg.SetPadding (pixelsStatusEn, 0, 0, 0);
					} else {
						holder.statusmsg.SetPadding (pixelsStatusFr, 0, 0, 0);
					}
				}else //Message reçu
				{
					holder.linearLayoutMessage.SetGravity (GravityFlags.Left);
					holder.linearLayoutTime.SetGravity (GravityFlags.Left);
					holder.statusmsg.Visibility = ViewStates.Visible;
					// Received unsubscribe rows ("4", "44") keep the white-on-coloured styling set
					// above; every other received row gets the plain background and black text.
					if (message.type != "4" && message.type != "44") 
						{
							holder.linearLayoutMsg.SetBackgroundResource (Resource.Drawable.msgunbound);
							holder.contenu.SetTextColor (Color.Black);
					    	holder.sedesabonnerbuton.Visibility = ViewStates.Gone;
						}
					holder.statusmsg.Visibility = ViewStates.Gone;

					// In shared conversations, the sender's pseudo is title-cased in the current
					// culture and coloured through addColorForUser.
					if (StaticClass.issharedconversation)
					{
						
						holder.userName.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(message.Pseudo);
						holder.userName.Visibility = ViewStates.Visible;
						holder.userName.SetTextColor(addColorForUser(message.Pseudo));
					}else{
						holder.userName.Visibility = ViewStates.Gone;
					}
				}

                // Audio rows get their play backgrounds and a white message background before the
                // content branch below sets visibility.
                if (message.type == "3")//message audio
                {
                    holder.contenuaudio.SetBackgroundResource(Resource.Drawable.playbackgroundback);
                    holder.contenuaudio2.SetBackgroundResource(Resource.Drawable.playicondown);
                        holder.linearLayoutMsg.SetBackgroundColor(Color.White);
                }
					holder.contenu.Text = message.contenuMessage;

                if (message.contenuMessage != string.Empty && message.type == "2")
                {
                    imageLoader.DisplayImage("file://" + message.contenuMessage, holder._imageView);
                    holder.contenu.Visibility = ViewStates.Gone;
                    holder.playvideoimg.Visibility = ViewStates.Invisible;
					holder.linearLayoutMsg.Visibility = ViewStates.Gone;
					holder.linearLayoutImage.Visibility = ViewStates.Visible;
					// The handler captures this row's message and opens it full size through
					// TextingActivity; it replaces the one set for the message the row showed before.
					setClick (holder.linearLayoutImage, delegate {
						var urlishere = "file://" + message.contenuMessage;
						((TextingActivity)context).displayImageBigSize(urlishere);                    
					});

                }
				else if (message.contenuMessage != string.Empty && message.type=="7")//video
				{
					imageLoader.DisplayImage("file://" + message.contenuMessage, holder._imageView);
					holder.playvideoimg.Visibility = ViewStates.Visible;
					holder.contenu.Visibility = ViewStates.Gone;
					holder.linearLayoutMsg.Visibility = ViewStates.Gone;
					holder.linearLayoutImage.Visibility = ViewStates.Visible;
					setClick (holder.linearLayoutImage, delegate { 
                        ((TextingActivity)context).displayVideoBigSize(message.contenuMessage);
					});                    
                
            	}
                else if (message.type == "3")//audio
                {
                        holder.contenu.Visibility = ViewStates.Gone;
                        holder.contenuaudio.Visibility = ViewStates.Visible;
                        holder.contenuaudio2.Visibility = ViewStates.Visible;
                        holder.contenuaudio2.SetBackgroundResource(Resource.Drawable.playicondown);
                        holder.linearLayoutImage.Visibility = ViewStates.Gone;
                        holder.linearLayoutMsg.Visibility = ViewStates.Visible;
						holder.pbHeaderProgress.Visibility = ViewStates.Gone;
                }
                else if(message.type == "22" || message.type == "77")//pdf word excel...
                {
						holder.contenu.Visibility = ViewStates.Gone;
						holder.contenuaudio.Visibility = ViewStates.Gone;
						holder.contenuaudio2.Visibility = ViewStates.Visible;
						holder.contenuaudio2.SetBackgroundResource(Resource.Drawable.pdfpreview);
						holder.linearLayoutImage.Visibility = ViewStates.Gone;
						holder.linearLayoutMsg.Visibility = ViewStates.Visible;
						holder.pbHeaderProgress.Visibility = ViewStates.Visible;
                }
                else if(message.type == "33")
                {
						holder.contenu.Visibility = ViewStates.Gone;
						holder.contenuaudio.Visibility = ViewStates.Gone;
						holder.contenuaudio2.Visibility = ViewStates.Visible;
						holder.contenuaudio2.SetBackgroundResource(Resource.Drawable.playicondown);
						holder.linearLayoutImage.Visibility = ViewStates.Gone;
						holder.linearLayoutMsg.Visibility = ViewStates.Visible;
						holder.pbHeaderProgress.Visibility = ViewStates.Visible;
                }
				else
				{
						holder.contenu.Visibility = ViewStates.Visible;
						holder.linearLayoutMsg.Visibility = ViewStates.Visible;
						holder.linearLayoutImage.Visibility = ViewStates.Gone;
						holder.contenuaudio.Visibility = ViewStates.Gone;
						holder.contenuaudio2.Visibility = ViewStates.Gone;
						holder.pbHeaderProgress.Visibility = ViewStates.Gone;
				}

				


			}else{ //Message invitation
					// Invitation rows hide only these parts; the others keep whatever a recycled
					// row last showed.
					holder.contenu.Visibility = ViewStates.Gone;
					holder.date.Visibility = ViewStates.Gone;
					holder.heure.Visibility = ViewStates.Gone;
					holder.statusmsg.Visibility = ViewStates.Gone;
					holder.datemsglayout.Visibility = ViewStates.Gone;

			}
           
			return view;
		}

		/// <summary>
		/// The handler reads StaticClass.idcodeazure and the current user id when tapped, not when
		/// bound. If the call returns false, nothing changes.
		/// </summary>
		void addActionClickOnlinearLayoutUnsubsribe(RelativeLayout sedesabonnerbuton,int position){
			setClick (sedesabonnerbuton, async delegate {
				ServiceWeb sw = ServiceWeb.Instance;
				bool result = await sw.deleteSubscriptionCodeUsingIdCodeAndIdUser(StaticClass.idcodeazure,ServiceWeb.Utilisateur.id);

				if(result){
					LocalDatabase ldb = LocalDatabase.Instance;
					// Uses the same StaticClass.paysTexting that resumeActivity loads from, so the
					// database agrees with the in-memory change made next.
					ldb.updateMessageByChangingType("44",StaticClass.paysTexting,"4");
					// Every in-memory "4" message becomes "44", not only the tapped one, so after
					// the refresh all unsubscribe bars show "Désabonné".
					data.FindAll(m=>m.type == "4").ForEach(m=>
						{m.type = "44";});
					this.NotifyDataSetChanged();
				}
			});
		}

		/// <summary>
		/// A recycled row is bound again to another message, so the click handler set on the view
		/// for the message it showed before is taken off first; a tap then runs only the current one.
		/// </summary>
		void setClick(View v, EventHandler handler){
			EventHandler old;
			if (clickHandlers.TryGetValue (v, out old))
				v.Click -= old;
			// The indexer overwrites the entry, so each view has exactly one tracked handler;
			// entries stay for the adapter's lifetime.
			clickHandlers [v] = handler;
			v.Click += handler;
		}

		/// <summary>
		/// Adds nothing to the base behaviour; refresh calls still reach the base adapter.
		/// </summary>
		public override void NotifyDataSetChanged ()
		{
			base.NotifyDataSetChanged ();
			return;
		}

		public void resumeActivity(){
			// Clears and refills the same list instance, so any caller holding it sees the
			// reloaded messages too.
			data.Clear();
			LocalDatabase ldb = LocalDatabase.Instance;
			// Reloads from the local database for StaticClass.paysTexting, passing 50.
			data.AddRange(ldb.getListOfAllMessagesForCodeAndIdInterlocuteur(StaticClass.paysTexting,50)) ;
			NotifyDataSetChanged ();
		}

		/// <summary>
		/// A new pseudo gets a random colour that is stored for later rows; a null pseudo makes the
		/// Dictionary throw ArgumentNullException.
		/// </summary>
		private Color addColorForUser(string user){
			var color = Color.Black;

			if (!dict.ContainsKey (user)) {
				color = GetRandomColor ();
				dict.Add(user,color);
			} else{
				color = dict [user];
			}
			return color;
		}

		public static Android.Graphics.Color GetRandomColor() 
		{
			// Next(255) returns 0 to 254, while HSV hue runs to 360 degrees, so only hues up to
			// 254 occur. With saturation 1 and value 0.5, hue 120 gives a half-bright pure green
			// of about (0, 128, 0).
			var hue = rand.Next(255);
			return Android.Graphics.Color.HSVToColor (new Single[]{hue , 1, 0.5f});
		}
	}
}
