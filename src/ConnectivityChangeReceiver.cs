/*
 * Reacts to Android connectivity-change broadcasts. Once the device is online, it asks the
 * EnvoieMessage singleton to send pending messages, then fetches the messages received since the
 * mailbox activity was last on and routes them by which screen is visible. When the texting or
 * mailbox screen is visible, it only sends an app-level broadcast so that screen can refresh
 * itself. Otherwise each fetched message goes through createNotification. Notifications build up
 * in the shared StaticClass.listeMessageNotif list, which drives both the inbox-style summary and
 * where a tap leads, and every one is posted under the same id, so each new one replaces the last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Util;
using Android.Widget;

namespace Bravarel
{
    /// <summary>
    /// The attributes let Xamarin register this receiver for the connectivity-change action in the
    /// generated manifest, so OnReceive also runs when the network drops, which is why the online
    /// check comes before any work.
    /// </summary>
    [BroadcastReceiver]
    [IntentFilter(new[] { "android.net.conn.CONNECTIVITY_CHANGE" })]
    public class ConnectivityChangeReceiver : BroadcastReceiver
    {
        // Set at the start of each OnReceive; createNotification and getActivityForNotification
        // read it to build PendingIntents and Intents, so they rely on a broadcast having arrived
        // first.
        public Context contextGlobal;

        // Being async void, OnReceive returns to the system at its first await, and the fetches,
        // broadcasts and notifications that follow run after that.
        public override async void OnReceive(Context context, Intent intent)
        {
            contextGlobal = context;

            ConnectivityManager connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
            NetworkInfo activeNetworkInfo = connectivityManager.ActiveNetworkInfo;
            // Online means an active network exists and reports itself connected; a null
            // ActiveNetworkInfo counts as offline, and the method then stops after logging.
            bool isOnline = (activeNetworkInfo != null && activeNetworkInfo.IsConnected);
            Log.Info("Bravarel", "this is an info message = " + isOnline);

            if (isOnline)
            {
                //Envoyer tous les messages contenu dans la table local 
                EnvoieMessage emp = EnvoieMessage.Instance;
                emp.letSendMessages();
                // The branches are tried in order: visible texting screen, visible mailbox screen,
                // then every other case (another screen or the app not visible), and only the last
                // builds system notifications.
                if (StaticClass.isVisibleT && StaticClass.currentActivity == "TextingActivity")
                {
                    // Only a non-empty result triggers the refresh broadcast; unlike the other two
                    // branches, this one does not make sure ServiceWeb.Utilisateur.id is filled
                    // first.
                    List<MessagesDB> listOfMessagesReceivedAfterThenMailActOn = await emp.getAllMessageReceivedSinceThenBoiteMailAcitvityOn();

                    if (listOfMessagesReceivedAfterThenMailActOn.Count > 0)
                    {
                        // The TextingActivity extra tells whichever receiver listens on this
                        // action which screen the broadcast is meant for.
                        Intent intentBroadcast = new Intent("com.example.droid.TEST");
                        intentBroadcast.PutExtra("TextingActivity", "TextingActivity");
                        context.SendBroadcast(intentBroadcast);
                    }
                }
                else if (StaticClass.isVisibleT && StaticClass.currentActivity == "BoiteMailActivity")
                {
                    String idAccountConnected = ServiceWeb.Utilisateur.id;

                    // An empty or null id is refilled from ConnecteOuPas and written back to
                    // ServiceWeb.Utilisateur.id, so code that runs later sees the resolved value.
                    if (idAccountConnected == String.Empty || idAccountConnected == null)
                    {
                        ConnecteOuPas isConnect = new ConnecteOuPas();
                        idAccountConnected = isConnect.getId();
                        ServiceWeb.Utilisateur.id = idAccountConnected;
                    }
                    List<MessagesDB> listOfMessagesReceivedAfterThenMailActOn = await emp.getAllMessageReceivedSinceThenBoiteMailAcitvityOn();
                    if (listOfMessagesReceivedAfterThenMailActOn.Count > 0)
                    {
                        Intent intentBroadcast = new Intent("com.example.droid.newmessagereceived");
                        context.SendBroadcast(intentBroadcast);
                    }
                    //Envoie le broadcastreceiver qui update la mailbox
                }
                else
                {
                    //Toutefois on fait un broadcast receiver pour envoyer une notification après
                    //Pour ceux qui sont sur l'application mais pas sur les activités où l'on envoie un message et pour ceux qui ne sont pas sur l'application

                    String idAccountConnected = ServiceWeb.Utilisateur.id;

                    // Resolved before the loop because the same id is passed to every notification
                    // as iduserphone and ends up in the tap intent.
                    if (idAccountConnected == String.Empty || idAccountConnected == null)
                    {
                        ConnecteOuPas isConnect = new ConnecteOuPas();
                        idAccountConnected = isConnect.getId();
                        ServiceWeb.Utilisateur.id = idAccountConnected;
                    }
                    List<MessagesDB> listOfMessagesReceivedAfterThenMailActOn = await emp.getAllMessageReceivedSinceThenBoiteMailAcitvityOn();
                    // One createNotification call per message; an empty list posts nothing and
                    // leaves newmessageinsidetexting unchanged.
                    foreach (MessagesDB m in listOfMessagesReceivedAfterThenMailActOn)
                    {
                        StaticClass.newmessageinsidetexting = true;
                        // The request code is taken from epoch milliseconds cast to int, so it
                        // wraps around, and messages handled within the same millisecond share it;
                        // the PendingIntent is then updated with the newer extras (UpdateCurrent).
                        // The argument d is not used.
                        int requestID = (int)currentTimeMillis(DateTime.Now);

                        // The user's default notification sound is looked up for each message, and
                        // a new Reglages is passed so createNotification can read the Vibrations
                        // and Sons settings from it.
                        Android.Net.Uri alarmSound = RingtoneManager.GetActualDefaultRingtoneUri(contextGlobal, RingtoneType.Notification);
                        Reglages reg = new Reglages();
                        createNotification(m.convertMessageDBToMessage(), requestID, alarmSound, reg, idAccountConnected, contextGlobal);
                    }
                }
            }
        }

        // Subtracts 1970-01-01 from the current UTC time and truncates TotalMilliseconds to a
        // whole number, giving milliseconds since the Unix epoch.
        public long currentTimeMillis(DateTime d)
        {
            DateTime dateobject = new DateTime(1970, 01, 1);
            DateTime now = DateTime.UtcNow;
            TimeSpan diff = now - dateobject;
            return (long)diff.TotalMilliseconds;
        }

        //check if messages already exists in the stack
        public Boolean checkIfMessageIsAlreadyInList(Message m)
        {
            // Uses List.Contains, so a match depends on Message.Equals, which is reference
            // equality unless Message overrides it.
            return StaticClass.listeMessageNotif.Contains(m);
        }

        // Adds m to the shared notification list unless it is already there, builds the text,
        // sound, style and tap target from that list, and posts the result under id 0; a message
        // already in the list produces no new notification.
        public void createNotification(Message m, int requestID, Android.Net.Uri alarmSound, Reglages r, string iduserphone, Context context)
        {
            Log.Info("Bravarel", "On créé une notification " + context);
            if (!checkIfMessageIsAlreadyInList(m))
            {
                // Added before the list-based decisions below, so the Count checks, the last-two
                // comparison and the inbox lines all include m itself.
                StaticClass.listeMessageNotif.Add(m);
                //Build notification
                Notification.Builder mBuilder = new Notification.Builder(context)
                     //set icon
                     .SetSmallIcon(Resource.Drawable.IconImageNotif)
                     //make vibration
                     .SetVibrate(new long[] { 0, 300 })
                     //set color
                     .SetColor(Android.Graphics.Color.ParseColor("#0E5152"))
                     .SetContentText(m.Contenu) // affiche le contenu du message
                     ;
                // Media types show a label instead of the raw content: "2"/"22" becomes Image,
                // "3"/"33" Audio and "7"/"77" Vidéo; any other type keeps m.Contenu, set above.
                if (String.Equals(m.Type, "2") || string.Equals(m.Type, "22"))
                {
                    mBuilder.SetContentText("Image");
                }
                else if (m.Type == "3" || m.Type == "33")
                {
                    mBuilder.SetContentText("Audio");
                }
                else if (m.Type == "7" || m.Type == "77")
                {
                    mBuilder.SetContentText("Vidéo");
                }



                // Settings are matched with Contains on the stored strings. Both true adds sound
                // and lengthens vibration to 400 ms; vibration only changes just the pattern;
                // sound only adds sound and keeps the 300 ms pattern. When none match, for example
                // both false, the builder keeps its default 300 ms vibration and plays no sound.
                if (r.GetColumnParam("Vibrations").Contains("true") && r.GetColumnParam("Sons").Contains("true"))
                {
                    mBuilder = mBuilder.SetSound(alarmSound).SetVibrate(new long[] { 0, 400 });
                }
                //Vibration seule
                else if (r.GetColumnParam("Vibrations").Contains("true") && r.GetColumnParam("Sons").Contains("false"))
                {
                    mBuilder = mBuilder.SetVibrate(new long[] { 0, 400 });
                }
                //Son seulement
                else if (r.GetColumnParam("Vibrations").Contains("false") && r.GetColumnParam("Sons").Contains("true"))
                {
                    mBuilder = mBuilder.SetSound(alarmSound);
                }

                PendingIntent resultPendingIntent;
                LocalDatabase lcd = LocalDatabase.Instance;
                // Looked up from the message's IdPlaque and used both in the notification title
                // and as the Code extra of the tap intent.
                String codeChiffrede = lcd.getCodeUsingItsID(m.IdPlaque);

                // Count is at least 1 here because m was just added. A single message opens its
                // discussion with Status "1". Several messages whose last two share discussion and
                // sender open that discussion with an empty Status. Any other case opens
                // MainActivity under a generic title.
                if (StaticClass.listeMessageNotif.Count > 1)
                {//Si y a plus d'un message
                    // Only the newest two entries are compared, so older entries from other
                    // discussions do not matter: a list A, B, B gives true, while B, B, A gives
                    // false.
                    if (checkIfMessageOnlyFromSameDiscussion())
                    {
                        resultPendingIntent =
                       PendingIntent.GetActivity(
                               contextGlobal, requestID, getActivityForNotification(m.IdPlaque, m.IdUtilisateur, m.Pseudo, string.Empty, iduserphone, codeChiffrede),
                       PendingIntentFlags.UpdateCurrent
                    );


                        Notification.InboxStyle inboxStyle = createMessageListNotification();
                        mBuilder.SetStyle(inboxStyle);
                        mBuilder.SetContentTitle(m.Pseudo + " - " + codeChiffrede);
                    }
                    else
                    {
                        resultPendingIntent =
                            PendingIntent.GetActivity(
                                    contextGlobal, requestID, new Intent(contextGlobal, typeof(MainActivity)),
                            PendingIntentFlags.UpdateCurrent
                         );


                        Notification.InboxStyle inboxStyle = createMessageListNotification();
                        mBuilder.SetStyle(inboxStyle);
                        mBuilder.SetContentTitle("Messages reçus");
                    }
                }
                else
                {//Si c'est le premier message
                    resultPendingIntent =
                    PendingIntent.GetActivity(
                            contextGlobal, requestID, getActivityForNotification(m.IdPlaque, m.IdUtilisateur, m.Pseudo, "1", iduserphone, codeChiffrede),
                    PendingIntentFlags.UpdateCurrent
                 );

                    Notification.InboxStyle inboxStyle = createMessageListNotification();
                    mBuilder.SetStyle(inboxStyle);
                    mBuilder.SetContentTitle(m.Pseudo + " - " + codeChiffrede);
                }

                mBuilder.SetContentIntent(resultPendingIntent);
                mBuilder.SetPriority(10);

                NotificationManager mNotificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                // The id is always 0, so each call replaces the previous notification instead of
                // adding one, and the inbox lines carry the history.
                mNotificationManager.Notify(0, mBuilder.Build());
            }
        }

        // Precondition: the list holds at least two messages, since indexes Count-1 and Count-2
        // are read; the only caller checks Count > 1 first. Returns true when the newest two share
        // both IdPlaque and Pseudo.
        private Boolean checkIfMessageOnlyFromSameDiscussion()
        {
            if (StaticClass.listeMessageNotif[StaticClass.listeMessageNotif.Count - 1].IdPlaque == StaticClass.listeMessageNotif[StaticClass.listeMessageNotif.Count - 2].IdPlaque
            &&
            StaticClass.listeMessageNotif[StaticClass.listeMessageNotif.Count - 1].Pseudo == StaticClass.listeMessageNotif[StaticClass.listeMessageNotif.Count - 2].Pseudo
            )
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Créer la notification à partir des derniers messages
        /// </summary>
        /// <returns></returns>
        private Notification.InboxStyle createMessageListNotification()
        {
            Notification.InboxStyle inboxstyle = new Notification.InboxStyle();
            // Adds one line per stored message in insertion order, with the code from a database
            // lookup upper-cased; media types get the same labels as the content text.
            foreach (Message m in StaticClass.listeMessageNotif)
            {
                String code = LocalDatabase.Instance.getCodeUsingItsID(m.IdPlaque);

                if (String.Equals(m.Type, "2") || string.Equals(m.Type, "22"))
                {
                    inboxstyle.AddLine(m.Pseudo + " " + code.ToUpper() + ": Image");
                }
                else if (m.Type == "3" || m.Type == "33")
                {
                    inboxstyle.AddLine(m.Pseudo + " " + code.ToUpper() + ": Audio");
                }
                else if (m.Type == "7" || m.Type == "77")
                {
                    inboxstyle.AddLine(m.Pseudo + " " + code.ToUpper() + ": Vidéo");
                }
                else
                {
                    inboxstyle.AddLine(m.Pseudo + " " + code.ToUpper() + ":" + m.Contenu);
                }

            }
            // A count above 1 takes the plural wording (3 gives "Vous avez reçu 3 messages!"); any
            // other count takes the singular.
            if (StaticClass.listeMessageNotif.Count > 1)
            {
                inboxstyle.SetSummaryText("Vous avez reçu " + StaticClass.listeMessageNotif.Count.ToString() + " messages!");
            }
            else
            {
                inboxstyle.SetSummaryText("Vous avez reçu " + StaticClass.listeMessageNotif.Count.ToString() + " message!");
            }

            return inboxstyle;// after that, create the notification as you normally do.
        }

        /// <summary>
        /// Register an intent we're going to call when we click on the notification linked to the right Activity
        /// On verifie d'abord si TextingActivity est sur idcodeazure  dans ce cas on veut ramener l'activité en premier plan avec le bon id
        /// Dans tout les autres cas on veut démarer une nouvelle activité avec le bon id
        /// </summary>
        /// <returns></returns>
        private Intent getActivityForNotification(String idcodeazure, String idEnvoyeur, String pseudo, String status, String iduserphone, String code)
        {
            Intent requestIntent = new Intent();
            // When the target equals StaticClass.idcodeazure, ClearTop with SingleTop brings an
            // existing TextingActivity forward to receive the new extras; for any other discussion
            // the task is cleared and TextingActivity starts fresh.
            if (StaticClass.idcodeazure == idcodeazure)
            {//Cas ou l'on est sur la bonne discussion
                requestIntent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            }
            else
            {//Autres cas
                requestIntent.SetFlags(ActivityFlags.ClearTask);
            }
            requestIntent.SetClass(contextGlobal, typeof(TextingActivity));
            requestIntent.PutExtra("IdUtilisateur", idEnvoyeur);
            requestIntent.PutExtra("Pseudo", pseudo);
            requestIntent.PutExtra("Status", status);
            requestIntent.PutExtra("shouldFocusMessageBox", "false");
            requestIntent.PutExtra("idcodeazure", idcodeazure);
            LocalDatabase lcd = LocalDatabase.Instance;
            // Whatever this returns for the code and sender is sent as the Pays extra, which
            // DiscussionDB uses as its unique discussion key.
            string idescussion = lcd.checkIfConversationExistsInDB(idcodeazure, idEnvoyeur);

            CodeDB c = lcd.getCodeDB(idcodeazure);
            // Defaults to "1" and becomes "0" only when a CodeDB row exists and is marked
            // isMyCode; a missing row keeps "1".
            requestIntent.PutExtra("discussionOtherCode", "1");
            if (c != null && c.isMyCode)
            {
                requestIntent.PutExtra("discussionOtherCode", "0");
            }
            // bool.ToString gives "True" or "False", and a missing CodeDB row gives "False".
            requestIntent.PutExtra("issharedcode", (c != null && c.isSharedCode).ToString());
            requestIntent.PutExtra("Code", code);
            requestIntent.PutExtra("Pays", idescussion);
            return requestIntent;
        }
    }
}
