/*
 * Describes a user's subscription to another user's code, with each field given its wire name
 * through DataMember. The enum names the first five fields. ToString joins the four ids with
 * slashes.
 */
using System;

using System.Runtime.Serialization; 

namespace Bravarel
{
    [DataContract]
    public class Subscription
    {
        [DataMember(Name = "id")]
       public String id;

       [DataMember(Name = "iduserwhosubscribes")]
       public String iduserwhosubscribes;

       [DataMember(Name = "iduserwhocodebelongs")]
       public String iduserwhocodebelongs;

       [DataMember(Name="idcode")]
        public String idcode;
       
       [DataMember(Name = "code")]
       public String code;

       [DataMember(Name = "date")]
       public long date;

       [DataMember(Name = "status")]
       public String status;

       /// <summary>
       /// Values 0 to 3 follow the order of the fields in ToString; code (4) is not part of that
       /// string.
       /// </summary>
       public enum SubscriptionCodeParametre
        {
            id=0,
            iduserwhosubscribes=1,
            iduserwhocodebelongs=2,
            idcode=3,
            code=4
            
        }

       public Subscription() { 
       
       }

       /// <summary>
       /// For id "s1", subscriber "u1", owner "u2" and idcode "c9" this gives "s1/u1/u2/c9"; a null
       /// part becomes empty, as in "s1///c9".
       /// </summary>
       public override String ToString()
        {
            String str = id + "/" +
                iduserwhosubscribes + "/" +
                iduserwhocodebelongs + "/" +
                idcode ;
                                
            return str;
        }

    }
}
