/*
 * Holds the views of one mailbox list row so they are looked up once and reused; it derives from
 * Java.Lang.Object so an instance can be stored as an Android view tag.
 */
using System;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace Bravarel
{
   public  class ViewHolderMail: Java.Lang.Object
    {
        public ViewHolderMail()
        {
        }

        public RelativeLayout layoutScroll { get; set; }
         public TextView heure { get; set; }
        public TextView expediteur { get; set; }
        public TextView contenu { get; set; }
        public TextView exPlaque { get; set; }
        public View notreadview { get; set; }
        public Button cursorDiscussionCreated { get; set; }
        public Button isverified { get; set; }
        public Button statuscode { get; set; }
        public View line { get; set; }
        public LinearLayout contenudate { get; set; }

        public int positionGlobal;
    }
}
