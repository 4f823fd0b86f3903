/*
 * Wraps calls to a mobile backend for deleting messages, blocking and unblocking accounts,
 * checking credentials, and sharing codes between users. Most methods put their arguments into a
 * JObject under fixed key names, call a named custom API through MobileService, and pull one field
 * from the reply with Parse. The others query a typed table directly. Every method catches all
 * exceptions and returns its own fallback value ("IMP", null, false, an empty list or an empty
 * token), so callers must check for that value rather than catch errors. hasimageaccess writes
 * credentials into StaticClass, and GetSharedCodeStatus reads ServiceWeb.Utilisateur, so those
 * static members link this code to the rest of the app.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Provider;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Bravarel
{
    public partial class ServiceWeb
    {
        /// <summary>
        /// Sends the id under the key "idmessage" and returns the reply's "message" field; on any
        /// exception it returns "IMP" instead.
        /// </summary>
        public async Task<string> RemoveOneById (string id)
        {
            try {
                JObject param = new JObject();

                param.Add("idmessage", id);

                JToken result = await MobileService.InvokeApiAsync ("deletemessage", param);

                return Parse (result, "message");

            } catch (Exception) {
                return "IMP";
            }
        }

        /// <summary>
        /// Unlike RemoveOneById, a failure here returns null rather than "IMP".
        /// </summary>
        public async Task<string> blockAccount (string whoblocked, string hasbeenblocked)
        {
            try {
                JObject param = new JObject();

                param.Add("idwhoblocked", whoblocked);
                param.Add("idwhohasbeenblocked", hasbeenblocked);

                JToken ret = await MobileService.InvokeApiAsync("insertblocked", param);

                return Parse(ret, "message");

            } catch (Exception) {

                return null;

            }
        }

        /// <summary>
        /// Sends the same two keys as blockAccount but calls "deleteblocked".
        /// </summary>
        public async Task<string> unblockAccount(string whoblocked, string hasbeenblocked){
            try
            {
                JObject param = new JObject();

                param.Add("idwhoblocked", whoblocked);
                param.Add("idwhohasbeenblocked", hasbeenblocked);

                JToken ret = await MobileService.InvokeApiAsync("deleteblocked", param);

                return Parse(ret, "message");

            } catch (Exception){
                return null;
            }
        }

        public async static Task<bool> CheckAccountCredentials (string mail, string salt, string password)
        {
            try {

                // All three fields are filtered together in one query, so the result is true only
                // when a single row matches email, salt and password at once. A network or query
                // error also returns false, which callers cannot tell apart from a mismatch.
                List<Account> accounts = await MobileService.GetTable<Account>().Where( x => x.motdepasse == password && x.salt == salt && x.email == mail ).ToListAsync();   

                if (accounts.Count == 0) {
                    return false;
                } else {
                    return true;
                }

            } catch {
                return false;
            }
        }

        public async static Task<List<Plaque>> GetAllPlaqueFromSharedUserAsync (string userid)
        {
            try {
                JObject param = new JObject();
                param.Add("userid", userid);
                // The "iduser" key is always sent as an empty string next to "userid".
                param.Add("iduser", "");

                var result = await MobileService.InvokeApiAsync("getsharedcode201607", param);

                var data = new List<Plaque>();

                // Each row of "Results" is read by position: 0 id, 1 plaque, 2 status parsed as
                // Int16, 3 accepted flag (a string such as "True" goes through Convert.ToBoolean),
                // 4 shared-code id. If a row has too few entries or a value will not parse, the
                // exception drops the whole list and null is returned, never a partial list.
                foreach (var item in result["Results"]) {

                    Plaque code = new Plaque();
                    code.id = item[0].ToString();
                    code.plaque = item[1].ToString();
                    code.isSharedCode = true;
                    code.status = Int16.Parse(item[2].ToString());
                    // Every plaque built here gets pays set to the fixed value "nomemo".
                    code.pays = "nomemo";
                    code.isSharedCodeAccepted = Convert.ToBoolean(item[3].ToString());
                    code.idCodeAzureSharedCode = item[4].ToString();

                    data.Add(code);

                }

                return data;

            }
            catch
            {
                return null;
            }
        }

        public async static Task<bool> hasimageaccess () {
            try {
                JObject param = new JObject();

                var result = await MobileService.InvokeApiAsync("getserverinfos", param);

                // Indexing "user" or "pass" when the key is absent gives null, and ToString then
                // throws, so the method returns false without storing either value.
                if(result != null) {
                    StaticClass.loginImageAccess = result["user"].ToString(); 
                    StaticClass.passwordImageAccess = result["pass"].ToString();
                    return true;
                }

                return false;    
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Accepting hands off to the one-argument updateSharedCode overload and returns its
        /// result. Refusing deletes the SharedCode row whose id matches. Convert.ToInt32 maps true
        /// to 1 and false to 0.
        /// </summary>
        public async Task<bool> updateSharedCode(string id, bool isaccedpted)
        {
            try {
                
                SharedCode sharedCode = new SharedCode();
                sharedCode.id = id;
                sharedCode.isaccepted = Convert.ToInt32(isaccedpted);

                if (isaccedpted) {
                    return await updateSharedCode(id);
                } else {
                    await MobileService.GetTable<SharedCode>().DeleteAsync(sharedCode);
                }
                return true;
            } catch {
                return false;
            }
        }

        public async Task<bool> deleteSharedCodeUserAccepted(string idAzureSharedcode)
        {
            try {

                JObject param = new JObject();
                param.Add("idsharedcode", idAzureSharedcode);

                var result = await MobileService.InvokeApiAsync("deletecodeshareduser201607", param);

                // Only an exact "OK" counts as success; any other message, or an exception, gives
                // false.
                return Parse(result, "message") == "OK";

            } catch {
                return false;
            }
        }

        public async Task<string> deleteSharedCode(string id)
        {
            try {
                JObject param = new JObject();
                param.Add("idcodeazure", id);

                var result = await MobileService.InvokeApiAsync("deletesharedcode201607", param);

                // This API's result is read from "Response", not "message".
                return Parse(result, "Response");

            } catch {
                return "IMP";
            }
        }

        public async Task<string> GetSharedCodeStatus(string idCodeAzure)
        {
            try {
                JObject param = new JObject();
                param.Add("idCodeAzure", idCodeAzure);
                // If ServiceWeb.Utilisateur is null, the exception this throws is caught and the
                // method returns null.
                param.Add("iduser", ServiceWeb.Utilisateur.id);

                var result = await MobileService.InvokeApiAsync("checkstatussharedcode201607", param);

                return Parse(result, "Results");
            } catch {
                return null;
            }
        }

        public async static Task<JToken> AddCodeToBeShared(string idcodeazure, string usernickname)
        {
            try {
                
                JObject param = new JObject();
                param.Add("idcodeazure", idcodeazure);
                param.Add("usernickname", usernickname);

                // The raw reply is returned unparsed. On failure string.Empty converts implicitly
                // to an empty string JToken, so callers get a non-null token.
                var result = await MobileService.InvokeApiAsync("sharecode201607", param);

                return result;
            } catch {
                return string.Empty;
            }
        }

        public async static Task<List<SharedCode>> GetAnonymousUserSharedCode(string idcode)
        {
            try {
                var result = await MobileService.GetTable<SharedCode>().Where(x => x.idcodeazure == idcode).ToListAsync();

                // The caller always gets a list: the matches, or an empty list when nothing
                // matches or the query fails.
                if (result.Count != 0) {
                    return result;

                } else {
                    return new List<SharedCode>();
                }

            } catch (Exception) {
                return new List<SharedCode>();
            }
        }
    }
}
