using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Bravarel
{
    [Activity(Label = "Bravarel", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyCustomTheme")]
    public class TextingActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }

        public bool isconnectedToInternet() { return false; }
        public void displayImageBigSize(string url) { }
        public void displayVideoBigSize(string path) { }
        public void istypingnotification(string pseudo, string code, string istyping) { }
        public void loadNewItemDownloaded(int action, string path, string type) { }
        public void UpdateConversation() { }
        public void newMsgReceivedButNotForThisCode() { }
        public void newStatusForThisCode(string statusForthisCode) { }
        public void userChangedStatus(string lastconnected) { }
        public void newCodeJustBeenShared(TextingActivity ta) { }
    }
}
