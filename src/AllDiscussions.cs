/*
 * Holds a ListView whose adapter must be a MailAdapter, and fills it with the discussions stored
 * locally for a selected code. newDisucssionSelected reads the rows from LocalDatabase.Instance,
 * shows or hides the no-discussion message, and hands the rows to the adapter before recording the
 * code in StaticClass. State is shared through static fields: StaticClass for the selected code
 * and notification flags, and ServiceWeb for the signed-in user's session values.
 */
using System;
using System.Collections.Generic;


using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using Newtonsoft.Json;
using Android.Preferences;
using Android.Support.V4.Widget;

namespace Bravarel
{
    public class AllDiscussions
    {
       

        private List<Conversation> listeDeConversation;
        private Button buttonNewMessage;
        private Button buttonSettings;
        private Button buttonFilter;
        private Activity MainActivity;
        private ListView ListViewDiscussion;
        private List<DiscussionDB> listeDiscussionDB;
        private TextView msgNoDiscussion;
        private Langue langue = new Langue();
        public AllDiscussions(Activity ma,ListView lv,TextView msgNoDiscussion)
        {
            this.MainActivity = ma;
            this.ListViewDiscussion = lv;
            this.msgNoDiscussion = msgNoDiscussion;
            
        }

        private DetectNewMessageFromDatabase _recevier = new DetectNewMessageFromDatabase();
        
        /// <summary>
        /// The adapter is cast on every call, so an adapter of another type throws
        /// InvalidCastException and a missing adapter throws NullReferenceException.
        /// </summary>
        public void CodeDiscussionChanged(int status) 
        {
            ((MailAdapter)ListViewDiscussion.Adapter).updateStatusCodeDiscussion(status);
        }

        public void newDisucssionSelected(String CodeSelected) 
        {
            // The pending notification messages are cleared before the new code's discussions
            // load.
            StaticClass.listeMessageNotif = new List<Message>();
            StaticClass.isVisibleB = true;
            LocalDatabase localdb = LocalDatabase.Instance;
            listeDiscussionDB = localdb.getListOfAllDiscussionWithCode(CodeSelected);

            // An empty result shows the message instead of the list, while the adapter still
            // receives the empty list.
            if (listeDiscussionDB.Count == 0)
            {
                msgNoDiscussion.Visibility = ViewStates.Visible;
            }
            else 
            {
               
                msgNoDiscussion.Visibility = ViewStates.Gone;
            }
            // StaticClass.code changes only after the adapter holds the new rows.
            displayListConversation();
            StaticClass.code = CodeSelected;
        }

        void showTutorialIfNeeded() 
        {
            
        }

        void displayListConversation() 
        {
            
            
            ((MailAdapter)ListViewDiscussion.Adapter).swapItems(listeDiscussionDB);
            
            ((MailAdapter)ListViewDiscussion.Adapter).NotifyDataSetChanged();
            // The new-message flag is lowered only once the adapter has been told to redraw.
            StaticClass.newmessageinsideboitemail = false;
        }

        String formatMotionEventAttributes(MotionEvent first, MotionEvent second)
        {
            return "First MotionEvent[ x= " + first.GetX() + ", y= " + first.GetY() + "] Second MotionEvent[ x= " + second.GetX() + ", y= " + second.GetY() + "]";
        }
        void cleanNotification() { 
            NotificationManager nManager = (NotificationManager)MainActivity.GetSystemService(Context.NotificationService);
            // CancelAll removes every notification this app has posted, not just those for one
            // discussion.
            nManager.CancelAll();
        }



        /// <summary>
        /// Being async void, this returns to its caller at the first await, before the session
        /// values are copied.
        /// </summary>
        private async void checkIfUserConnected() {
            ConnecteOuPas session = new ConnecteOuPas();
            bool isConnecte = await session.isConnected();
            if (isConnecte)
            {
                ServiceWeb.Utilisateur.id = session.getId();
                ServiceWeb.Utilisateur.identifiant = session.getIdentifiant();
                ServiceWeb.Utilisateur.registrationId = session.getRegistratonId();
                // The registration id is written both on the user object and on ServiceWeb itself.
                ServiceWeb.registrationId = session.getRegistratonId();


            }
            else 
            {
               
            }


        }
        
    }



}
