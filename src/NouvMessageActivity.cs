using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Bravarel
{
    [Activity(Label = "Bravarel", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyCustomTheme")]
    public class NouvMessageActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }
    }
}
