using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Bravarel
{
    [Activity(Label = "Bravarel", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyCustomTheme")]
    public class MainActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }

        public bool isconnectedToInternet()
        {
            return false;
        }

        public void showNewMessages()
        {
        }
    }
}
