/*
 * Carries one record as a data contract, with four string fields serialized under the names in
 * their DataMember attributes.
 */
using System.Runtime.Serialization;

namespace Bravarel
{
    [DataContract]
    public class Pausemessage
    {
        /// <summary>
        /// Names three of the fields, id excluded.
        /// </summary>
        public enum ParametrePausemessage
        {
            idaccountcode, idaccountreach, idcode
        }


        [DataMember(Name = "id")]
        public string id;

        [DataMember(Name = "idaccountcode")]
        public string idaccountcode;

        [DataMember(Name = "idaccountreach")]
        public string idaccountreach;

        [DataMember(Name = "idcode")]
        public string idcode;


        public Pausemessage()
        {
        }

        public override string ToString()
        {
            // Joins the fields with "/"; null fields become empty text, so id "1" with other
            // fields null gives "1///".
            return id + "/" + idaccountcode + "/" + idaccountreach + "/" + idcode;
        }
    }
}
