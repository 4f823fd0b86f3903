using System;
using System.Collections.Generic;

namespace Bravarel
{
    /// <summary>
    /// State the screens, adapters and receivers share. currentActivity and isVisibleT tell which
    /// screen shows ("BoiteMailActivity" for the discussions, "TextingActivity" for a conversation).
    /// </summary>
    public static class StaticClass
    {
        public static string currentActivity;
        public static bool testactivity;
        public static bool isVisibleT;
        public static bool isVisibleB;
        public static string idcodeazure;
        public static string idCodeSelected;
        public static string code;
        public static string paysTexting;
        public static bool issharedconversation;
        public static bool notloadnewdataPlaque = true;
        public static List<Message> listeMessageNotif = new List<Message>();
        public static bool newmessageinsideboitemail;
        public static bool newmessageinsidetexting;
        public static string iti;
        /// <summary>
        /// Two-letter code of the device language ("fr", "en" or "es"), as Langue picks it.
        /// </summary>
        public static string langueTel = new Langue().QuelleLangue().Substring(1);
        public static string loginImageAccess;
        public static string passwordImageAccess;
    }
}
