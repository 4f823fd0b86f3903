using Android.Content;

namespace Bravarel
{
    /// <summary>
    /// Receives "com.example.droid.newmessagereceived", sent once new messages are stored while the
    /// discussions show: it marks the mailbox as holding new messages and has MainActivity show them.
    /// </summary>
    public class DetectNewMessageFromDatabase : BroadcastReceiver
    {
        public DetectNewMessageFromDatabase()
            : base()
        {
        }

        public override void OnReceive(Context context, Intent intent)
        {
            StaticClass.newmessageinsideboitemail = true;
            (context as MainActivity)?.showNewMessages();
        }
    }
}
