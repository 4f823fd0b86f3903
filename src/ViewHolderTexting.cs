using System;
using Android.Views;
using Android.Widget;

namespace Bravarel
{
    /// <summary>
    /// The views of one ConversationLayout row, kept as the row's Tag for recycling.
    /// </summary>
    public class ViewHolderTexting : Java.Lang.Object
    {
        public ViewHolderTexting()
        {
        }

        public TextView heure { get; set; }
        public TextView statusmsg { get; set; }
        public TextView date { get; set; }
        public TextView contenu { get; set; }
        public TextView userName { get; set; }
        public Button contenuaudio { get; set; }
        public Button contenuaudio2 { get; set; }
        public Button playvideoimg { get; set; }
        public RelativeLayout sedesabonnerbuton { get; set; }
        public RelativeLayout linearLayoutMessage { get; set; }
        public RelativeLayout linearLayoutImage { get; set; }
        public RelativeLayout datemsglayout { get; set; }
        public LinearLayout dateFirstmsg { get; set; }
        public LinearLayout linearLayoutMsg { get; set; }
        public LinearLayout linearLayoutTime { get; set; }
        public ImageView _imageView { get; set; }
        public ProgressBar pbHeaderProgress { get; set; }

        /// <summary>
        /// The two audio buttons swap places on a tap, as play and stop. Playing the sound is the
        /// device's part, which is not rebuilt.
        /// </summary>
        public void setClickAudio()
        {
            contenuaudio.Click += (s, e) =>
            {
                contenuaudio.Visibility = ViewStates.Gone;
                contenuaudio2.Visibility = ViewStates.Visible;
            };
            contenuaudio2.Click += (s, e) =>
            {
                contenuaudio2.Visibility = ViewStates.Gone;
                contenuaudio.Visibility = ViewStates.Visible;
            };
        }
    }
}
