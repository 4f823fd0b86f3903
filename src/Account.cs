/*
 * Holds one user account as string fields whose DataMember names match the field names, with a
 * nested enum whose members list the same eight names in the same order.
 */
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.Graphics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace Bravarel
{
    public class Account
    {
        [DataMember(Name = "id")]
        public string id;
        [DataMember(Name = "email")]
        public string email;
        [DataMember(Name = "motdepasse")]
        public string motdepasse;
        [DataMember(Name = "identifiant")]
        public string identifiant;
        [DataMember(Name = "salt")]
        public string salt;
        [DataMember(Name = "registrationId")]
        public string registrationId;
        [DataMember(Name = "idstripe")]
        public string idstripe;
        [DataMember(Name = "nbcode")]
        public string nbcode;
        public Account() { }
        /// <summary>
        /// Each member is named after the field declared above it, so renaming or reordering a
        /// field needs the same change here.
        /// </summary>
        public enum AccountParametre
        {
            id,
            email,
            motdepasse,
            identifiant,
            salt,
            registrationId,
            idstripe,
            nbcode
        }
    }
}
