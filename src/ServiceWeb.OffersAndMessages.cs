using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace Bravarel
{
    public partial class ServiceWeb
    {
        /// <summary>
        /// Returns the account's nbcode, or "2" when the account exists but has no nbcode; a
        /// missing account or a query failure yields "-1". When no row matches, the else branch
        /// indexes an empty list, which throws, so the catch produces "-1".
        /// </summary>
        public static async Task<string> GetCodeOfFreelan(string id)
        {
            string result;
            try
            {
                List<Account> list = await MobileService.GetTable<Account>()
                    .Where(x => x.id == id)
                    .ToListAsync();
                if (list.Count != 0 && list[0].nbcode == null)
                {
                    result = "2";
                }
                else
                {
                    result = list[0].nbcode;
                }
            }
            catch
            {
                result = "-1";
            }
            return result;
        }

        /// <summary>
        /// Returns offers in the given language, excluding those whose importance is "0", sorted
        /// with the highest importance first; any failure yields an empty list rather than null.
        /// </summary>
        public static async Task<List<Offres>> GetOffres(string language)
        {
            List<Offres> result;
            try
            {
                IMobileServiceTable<Offres> table = MobileService.GetTable<Offres>();
                List<Offres> list =
                    await table.Where(x => x.langue == language && x.importance != "0")
                        .OrderByDescending(b => b.importance)
                        .ToListAsync();
                result = list;
            }
            catch 
            {
                result = new List<Offres>();
            }
            return result;
        }

        /// <summary>
        /// Deletes the token row whose id matches, returning "OK" on success or "IMP" when the
        /// delete throws.
        /// </summary>
        public static async Task<string> CleanTokenDB(string id)
        {
            string result;
            try
            {
                // The delete only needs the id, so a stub entity carrying just that key is enough.
                TokenDB card = new TokenDB
                {
                    id = id
                };
                await MobileService.GetTable<TokenDB>().DeleteAsync(card);
                result = "OK";
            }
            catch
            {
                result = "IMP";
            }
            return result;
        }

        public static async Task<string> RemovePhoto(Message photo)
        {
            string result;
            try
            {
                // Deletes the given message row; the result follows the same "OK"/"IMP" convention
                // as CleanTokenDB.
                await MobileService.GetTable<Message>().DeleteAsync(photo);
                result = "OK";
            }
            catch
            {
                result = "IMP";
            }
            return result;
        }

        public static async Task<string> AddPackage(Packagepaid p)
        {
            string result;
            try 
            {
                await MobileService.GetTable<Packagepaid>().InsertAsync(p);
                result = "OK";
            }
            catch (System.Exception ex)
            {
                // Callers receive the exception text instead of "IMP", so any value other than
                // "OK" means failure.
                result = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Because the method is async void, callers cannot await it or observe failures, and
        /// errors from the deleteallmessage API call are swallowed.
        /// </summary>
        public static async void DeleteDAllMessage(string Id)
        {
            try
            {
                JObject param = new JObject
                {
                    {
                        "id",
                        Id
                    }
                };
                await MobileService.InvokeApiAsync("deleteallmessage", param);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends a photo through one of two server APIs and normalises the reply to a JToken whose
        /// "message" field the caller inspects. Any exception gives {"message":"IMP"}, and an
        /// unrecognised reply gives {"message":"NON"}.
        /// </summary>
        public async Task<JToken> PushPhoto(bool isshared,string dateEnvoi,string idUtilisateur,string Pseudo, string image,string idrecepteur,string idPlaque,string pays,string idcodeazure)
        {
            JToken result;
            try
            {
                JObject param = new JObject();
                JToken response;
                // Shared photos go to pushphotoshared201701 with the recipient as "idr" and an
                // empty uniquephoneid. Other photos go to pushphoto201609, with the recipient as
                // "iduser" plus plaque and country.
                if(isshared)
                {
                    param.Add("dateenvoi", dateEnvoi);
                    param.Add("idutilisateur", idUtilisateur);
                    param.Add("pseudo", Pseudo);
                    param.Add("contenu", image);
                    param.Add("idr", idrecepteur);
                    param.Add("uniquephoneid", string.Empty);
                    param.Add("idcodeazure", idcodeazure);
                    response = await MobileService.InvokeApiAsync("pushphotoshared201701", param);
                }
                else
                {
                    param.Add("iduser", idrecepteur);
                    param.Add("plaque", idPlaque);
                    param.Add("dateenvoi", dateEnvoi);
                    param.Add("idutilisateur", idUtilisateur);
                    param.Add("pseudo", Pseudo);
                    param.Add("contenu", image);
                    param.Add("pays", pays);
                    param.Add("idcodeazure", idcodeazure);
                    response = await MobileService.InvokeApiAsync("pushphoto201609", param);
                }
                string returnedResponse = this.Parse(response, "message");
                // A "Status Changed" reply also carries a "status" field, which is applied to the
                // local discussion identified by idcodeazure before the raw response is returned.
                if (returnedResponse.Contains("Status Changed"))
                {
                    string statusReturned = this.Parse(response, "status");
                    this.updateNewStatusForThisDiscussion(statusReturned,idcodeazure);
                    result = response;
                }
                else if (returnedResponse.Contains("Message Sent"))
                {
                    result = response;
                }
                else
                {
                    // For example, a reply whose message matches neither expected phrase is
                    // replaced by {"message":"NON"}.
                    JObject noRes = new JObject();
                    noRes.Add("message", "NON");
                    result = noRes;
                }
            }
            catch (Exception exx)
            {
                JObject noResp = new JObject();
                noResp.Add("message", "IMP");
                result = noResp;
            }
            return result;
        }

        /// <summary>
        /// Fetches messages addressed to the given recipient with a Take(500) limit; on failure the
        /// error is logged to the Android log and an empty list is returned.
        /// </summary>
        public static async Task<List<Message>> GetAllMyMessage(string Id)
        {
            List<Message> result;
            try
            {
                result = await MobileService.GetTable<Message>()
                    .Take(500)
                    .Where(x => x.IdRecepteur == Id)
                    .ToListAsync();
            }
            catch (Exception exx)
            {

                Android.Util.Log.Info("Bravarel", "Error= " + exx);
                result = new List<Message>();
            }
            return result;
        }

        /// <summary>
        /// Re-reads a single message by Id from the server. If no row matches, indexing the empty
        /// list throws, and a new default Message is returned instead.
        /// </summary>
        public static async Task<Message> ForceUpdateMessage(string id)
        {
            Message result;
            try
            {
                List<Message> list = await MobileService.GetTable<Message>()
                    .Where(x => x.Id == id)
                    .ToListAsync();
                result = list[0];
            }
            catch (Exception ex)
            {
                result = new Message();
            }
            return result;
        }

        /// <summary>
        /// True only when CheckMotDePasse on the shared Instance returns exactly "OK" for this mail
        /// and password; any exception counts as false.
        /// </summary>
        public static async Task<bool> ValidateUser(string password,string salt,string mail)
        {
            bool result;
            try
            {
                result = await Instance.CheckMotDePasse(mail, password) == "OK";
            }
            catch
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Unlike the other methods, this one has no try/catch, so query failures propagate to the
        /// caller, and an email with no matching account throws on list[0].
        /// </summary>
        public static async Task<Account> TakeCurrentMail(string email)
        {
            List<Account> list = await MobileService.GetTable<Account>()
                .Where(x => x.email == email)
                .ToListAsync();
            return list[0];
        }
    }
}
