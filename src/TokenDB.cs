/*
 * Describes one saved payment card as a data contract, the item type of the list shown by
 * PaiementActivity through TokenDBAdapter.
 */
using System.Runtime.Serialization;

namespace Bravarel
{
    [DataContract]
    public class TokenDB
    {
        /// <summary>
        /// Names six of the serialized fields; id, firstname and lastname are not among them.
        /// </summary>
        public enum ParametreTokenDB
        {
             idaccount,  token,  useremail,  lastfour,  type, idcard
        }

        [DataMember(Name = "id")]
        public string id;

        [DataMember(Name = "idaccount")]
        public string idaccount;

        [DataMember(Name = "token")]
        public string token;

        [DataMember(Name = "useremail")]
        public string useremail;

        [DataMember(Name = "lastfour")]
        public string lastfour;

        [DataMember(Name = "type")]
        public string type;

        [DataMember(Name = "idcard")]
        public string idcard;

        [DataMember(Name = "firstname")]
        public string firstname;

        [DataMember(Name = "lastname")]
        public string lastname;



        public TokenDB()
        {
        }

        public override string ToString()
        {
            // Joins all nine fields with "/" in declaration order; null fields become empty text
            // between the separators.
            return id+"/"+idaccount + "/" + token + "/" + useremail + "/" + lastfour + "/" + type + "/" + idcard + "/" + firstname + "/" + lastname;
        }
    }
}
