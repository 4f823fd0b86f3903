/*
 * Is the launcher entry point and hands off to MainActivity as soon as it is created, its splash
 * theme showing meanwhile.
 */
using Android.App;
using Android.OS;
using Android.Content.PM;

namespace Bravarel
{
    [Activity(Label = "Bravarel", Icon = "@drawable/Logo2", MainLauncher = true, NoHistory = true, Theme = "@style/MyTheme.Splash", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.RequestWindowFeature(Android.Views.WindowFeatures.NoTitle);

            // NoHistory keeps this activity off the back stack, so pressing back from MainActivity
            // does not return here.
            StartActivity(typeof(MainActivity));
            
        }
    }
}
