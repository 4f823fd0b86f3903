/*
 * Updates the status of discussions in the local database for a code, from values passed to the
 * constructor.
 */
using System;

namespace Bravarel
{
    public class PlaqueNotification
    {
        private String status;
        private String idcode;
        private String idaccountcode;
        LocalDatabase maBase;
        public PlaqueNotification(String status, String idaccountcode, String idcode)
        {
            this.status = status;
            this.idcode = idcode;
            maBase = LocalDatabase.Instance;
            this.idaccountcode = idaccountcode;
        }
        /// <summary>
        /// Leaves status and idcode null; Convert.ToInt32 then reads the null status as 0.
        /// </summary>
        public PlaqueNotification()
        {
            maBase = LocalDatabase.Instance;
        }

        public bool changeStatusInsideDatabaseToGetNewStatus()
        {
            // The status string must hold an integer: "3" becomes 3, and non-numeric text throws
            // FormatException before the update. The method returns true whenever no exception is
            // thrown.
            maBase.updateAllDiscussionStatusUsingCodeIduserconnectedAndNotDeleted(Convert.ToInt32(status), idcode);
            return true;
        }
    }
}
