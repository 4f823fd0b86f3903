using System;

namespace Bravarel
{
    /// <summary>
    /// A user a code is shared with (usernickname, idu), as the backend's SharedCode table holds it;
    /// isaccepted is 1 once that user accepted.
    /// </summary>
    public class SharedCode
    {
        public string id;
        public long dateajout;
        public string idplaque;
        public string idcodeazure;
        public string usernickname;
        public string idu;
        public int isaccepted;

        public SharedCode()
        {
        }
    }
}
