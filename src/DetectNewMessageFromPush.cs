/*
 * Forwards broadcasts matching the intent filter to the TextingActivity registered through
 * setTaxtingActivity; until that call every broadcast is ignored. OnReceive tests the extras for
 * marker keys in a fixed order and calls only the first matching handler, so an intent carrying
 * several keys reaches just one.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Bravarel
{
    [BroadcastReceiver(Enabled = true)]
    [IntentFilter(new[] { "dk.ostebaronen.droid.TEST" })]
    public class DetectNewMessageFromPush : BroadcastReceiver
    {
        // Stays null until setTaxtingActivity is called, and OnReceive does nothing while it is
        // null.
        private TextingActivity ta = null;

        public DetectNewMessageFromPush()
            : base()
        {
        }

        public void setTaxtingActivity(TextingActivity textingactivity)
        {
            ta = textingactivity;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            if (ta != null)
            {
                // Order matters: an intent holding both "istyping" and "action" is handled only as
                // a typing notification.
                if (intent.Extras.ContainsKey("istyping"))
                {
                    string pseudo = intent.Extras.GetString("pseudo");
                    string code = intent.Extras.GetString("code");
                    string istyping = intent.Extras.GetString("istyping");
                    ta.istypingnotification(pseudo, code, istyping);
                }
                else if (intent.Extras.ContainsKey("action"))
                {
                    string action = intent.Extras.GetString("action");
                    string path = intent.Extras.GetString("path");
                    string type = intent.Extras.GetString("type");
                    int val ;
                    // The parse result is not checked, so a non-numeric action such as "abc"
                    // leaves val at 0 and loadNewItemDownloaded is still called with 0.
                    Int32.TryParse(action, out val);
                    ta.loadNewItemDownloaded(val, path, type);
                }
                else if (intent.Extras.ContainsKey("TextingActivity"))
                {
                    ta.UpdateConversation();
                }
                else if (intent.Extras.ContainsKey("newMesgCode"))
                {
                    ta.newMsgReceivedButNotForThisCode();
                }
                else if (intent.Extras.ContainsKey("newStatusChanged"))
                {
                    // The status is read from "statusForthisCode", not from the "newStatusChanged"
                    // key that selected this branch.
                    string statusInBase = intent.Extras.GetString("statusForthisCode");
                    ta.newStatusForThisCode(statusInBase);
                }
                else if (intent.Extras.ContainsKey("userchangedislastconnection"))
                {
                    string lastconnected = intent.Extras.GetString("lastconnected");
                    ta.userChangedStatus(lastconnected);
                }
                else if (intent.Extras.ContainsKey("newCodeShared"))
                    ta.newCodeJustBeenShared(ta);
            }
        }
    }
}
