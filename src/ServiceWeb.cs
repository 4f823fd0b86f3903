/*
 * Wraps the app's calls to its mobile backend. Most methods pack their arguments into a JObject
 * and post it to a named custom API through the shared static MobileServiceClient. They then
 * either hand back the raw JToken reply, read one field such as status, message or count from it,
 * or turn each child object of an array reply into a SharedCode, Plaque or Subscription. Account
 * lookups instead query the Account table with an expression tree built at run time. The client,
 * the current Utilisateur and registrationId are static, so every caller shares one login and one
 * push id through the single Instance.
 */
using System.Threading.Tasks;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Widget;
using Microsoft.WindowsAzure.MobileServices;
using Java.Util;
using Java.Net;
using SQLite;
using Java.Security.Cert;
using Java.Util.Concurrent.Atomic;
using Newtonsoft.Json.Linq;

namespace Bravarel
{
    public partial class ServiceWeb
    {
        /// <summary>
        /// Sends the code's backend id under the key idplaque, together with the nickname, and
        /// returns the reply unread, so its meaning is left to the caller.
        /// </summary>
        public async Task<JToken> addCodeIntoSharedCodeTable(String idcodeazure, String usernickname)
        {
            JObject jsonObject = new JObject();

            jsonObject["idplaque"] = idcodeazure;
            jsonObject["usernickname"] = usernickname;

            return await MobileService.InvokeApiAsync("addcodeintosharedcodetable", jsonObject);
        }

        public async Task<List<SharedCode>> getAllUserWhoHaveSharedCode(string idcode)
        {
            JObject jsonObject = new JObject();

            jsonObject["idcode"] = idcode;
            var retour = await MobileService.InvokeApiAsync("getallthesharedcodeofuser", jsonObject);
            List<SharedCode> mylist = new List<SharedCode>();

            // A null reply gives an empty list. Each child object becomes one SharedCode: a
            // missing string field becomes null, but the long and int casts throw when dateajout
            // or isaccepted is missing or null, and that failure ends the whole call.
            if (retour != null)
                mylist = retour.Children<JObject>().Select(x => new SharedCode()
                {
                    id = (string)x["id"],
                    dateajout = (long)x["dateajout"],
                    idplaque = (string)x["idplaque"],
                    usernickname = (string)x["usernickname"],
                    idu = (string)x["idu"],
                    isaccepted = (int)x["isaccepted"]
                }).ToList();

            return mylist;
        }

        /// <summary>
        /// The reply is ignored and true is returned once the call completes, so a backend failure
        /// only shows up as an exception from the await.
        /// </summary>
        public async Task<bool> deleteUserForSharedCode(string id)
        {
            JObject jsonObject = new JObject();

            jsonObject["id"] = id;

            var retour = await MobileService.InvokeApiAsync("deletecodesharedwithid", jsonObject);

            return true;
        }

        public async Task<string> DeleteCodeAndSharedOne(string id)
        {
            JObject jsonObject = new JObject();

            jsonObject["id"] = id;

            var retour = await MobileService.InvokeApiAsync("deletecodeandsharedone", jsonObject);

            // Reads the reply's status key as text; if the key is absent, the cast gives null
            // rather than throwing.
            return (string)retour["status"];
        }

        public async Task<List<Plaque>> GetSharedCodes(string userid)
        {
            JObject jsonObject = new JObject();

            jsonObject["userid"] = userid;

            var retour = await MobileService.InvokeApiAsync("getallsharedcode", jsonObject);

            List<Plaque> mylist = new List<Plaque>();

            // A field absent from a row becomes null.
            if (retour != null)
                mylist = retour.Children<JObject>().Select(x => new Plaque()
                {
                    id = (string)x["id"],
                    code = (string)x["code"],
                    iduser = (string)x["iduser"],
                    idazure = (string)x["idazure"],
                    codeowner = (string)x["codeowner"]
                }).ToList();

            return mylist;
        }

        public async Task<string> GetStatusCodeSharedUsingIdAzure(string idCodeAzure)
        {
            JObject jsonObject = new JObject();

            jsonObject["idcodeazure"] = idCodeAzure;
            var retour = await MobileService.InvokeApiAsync("getstatussharedusingcodeazure", jsonObject);

            // The backend's status for the shared code is passed through as text, with null when
            // the reply has no status key.
            return (string)retour["status"];
        }

        public async Task<bool> updateSharedCodeTableWithIsAccepted(bool isaccedpted, string id)
        {
            JObject jsonObject = new JObject();

            jsonObject["id"] = id;
            // Sent as a JSON boolean under the key isaccedpted, spelled exactly as it is here.
            jsonObject["isaccedpted"] = isaccedpted;

            var retour = await MobileService.InvokeApiAsync("updatesharedaccepted", jsonObject);

            return true;
        }

        /// <summary>
        /// Same pattern as deleteUserForSharedCode: posts the id, ignores the reply and returns
        /// true when the call does not throw.
        /// </summary>
        private async Task<bool> updateSharedCode(string id)
        {
            JObject jsonObject = new JObject();

            jsonObject["id"] = id;

            var retour = await MobileService.InvokeApiAsync("updatesharedcodeafterdeleteofme", jsonObject);

            return true;
        }

        ////////////////////// envoi d'audio à un utilisateur
        public async Task<JToken> AddAudio(Message m, string idinterlocuteur, string pays, string uniquephoneid)
        {
            // Copies the audio element and its metadata from the message, then adds the
            // interlocutor and the phone id for the backend call.
            JObject jsonObject = new JObject
            {
                ["audioelement"] = m.audioelement,
                ["Pseudo"] = m.Pseudo,
                ["idUtilisateur"] = m.IdUtilisateur,
                ["idPlaque"] = m.IdPlaque,
                ["idMessage"] = m.idMessage,
                ["idinterlocuteur"] = idinterlocuteur,
                ["dateEnvoi"] = m.DateEnvoi,
                ["dateViewed"] = m.dateViewed,
                ["uniquephoneid"] = uniquephoneid
            };

            return await MobileService.InvokeApiAsync("addaudiomessage", jsonObject);
        }


        public async Task<Plaque> GetStatusCodeUsingJustCode(string code)
        {
            JObject jsonObject = new JObject();

            jsonObject["code"] = code;

            var retour = await MobileService.InvokeApiAsync("getstatuscodeusingjustcode", jsonObject);
            // The status is read from the reply's message key as an int, and a missing or
            // non-numeric value throws. Only status is filled on the returned Plaque; its other
            // fields stay at their defaults.
            Plaque plaque = new Plaque
            {
                status = (int)retour["message"]
            };

            return plaque;
        }

        /// <summary>
        /// Sends the push preference value for the account's email with the password field fixed to
        /// 0, and returns true whatever the reply says.
        /// </summary>
        public async Task<bool> UpdateTagPushNotification(string email, string value)
        {
            JObject jsonObject = new JObject();

            jsonObject["email"] = email;
            jsonObject["motdepasse"] = "0";
            jsonObject["value"] = value;

            var retour = await MobileService.InvokeApiAsync("updatepushpreferences", jsonObject);
            return true;
        }

        public async Task<bool> checkIFIdRegistrationExistsInAzure(string idregistration)
        {
            JObject jsonObject = new JObject();

            jsonObject["idregistration"] = idregistration;

            var retour = await MobileService.InvokeApiAsync("checkifregistrationexists", jsonObject);
            // The result depends only on the reply's count: a count of 3 gives true and 0 gives
            // false; a missing count makes the int cast throw.
            if (((int)retour["count"]) > 0) return true;
            else return false;
        }

        public async Task<string> mdpoublie(string email, string td, string langue)
        {
            try
            {
                // The backend makes the new password and mails it, so none is sent from here.
                JObject jsonObject = new JObject();

                jsonObject["email"] = email;
                jsonObject["langue"] = langue;
                
                var retour = await MobileService.InvokeApiAsync("motdepasseoublie", jsonObject);
                // Maps the reply's message: KEYINV becomes NOK, MDP6 and MAIL pass through
                // unchanged, and anything else, including a missing message, is OK. Any exception,
                // such as a network failure, gives IMPOSSIBLE.
                if ((string)retour["message"] == "KEYINV")
                {
                    return "NOK";
                }
                if ((string)retour["message"] == "MDP6")
                {
                    return "MDP6";
                }
                if ((string)retour["message"] == "MAIL")
                {
                    return "MAIL";
                }
                return "OK";
            }
            catch
            {
                return "IMPOSSIBLE";
            }
        }

        public async Task<string> updateCarUserEmailToCloud(String email, String motdepasse, String registrationIdstr)
        {
            try
            {

                var json = new JObject
                {
                    ["email"] = email,
                    ["motdepasse"] = motdepasse,
                    ["registrationid"] = registrationIdstr
                };

                // Posts the credentials together with the given registration id to the connection
                // API.
                var retour = await MobileService.InvokeApiAsync("connection", json);
                if (retour != null)
                {
                    // When a reply comes back, the shared client's CurrentUser is set from userId,
                    // so calls made later on MobileService go out as that user.
                    ServiceWeb.MobileService.CurrentUser = new MobileServiceUser((string)retour["userId"]);
                }


                // The whole reply is returned as JSON text for the caller to parse; any exception
                // along the way is caught and yields IMPOSSIBLE.
                return retour.ToString();

            }
            catch
            {
                return "IMPOSSIBLE";
            }

        }

        public async Task<string> InscriptionCar(String email, String identifiant, String motdepasse)
        {
            try
            {
                // Checks run in a fixed order: the email format first, which gives MAIL, then
                // whether the identifiant is unused, which gives PSEUDO. Only after both pass is
                // the account created, with the shared registrationId, and the reply's message
                // returned as text, or empty if it is absent.
                if (CheckEmail(email))
                {
                    if (await IdentifiantLibre(identifiant))
                    {
                            var json = new JObject
                            {
                                ["email"] = email,
                                ["motdepasse"] = motdepasse,
                                ["registrationid"] = registrationId,
                                ["identifiant"] = identifiant
                            };

                            var retour = await MobileService.InvokeApiAsync("inscription", json);
                            return Parse(retour, "message");

                    }
                    else
                    {
                        return "PSEUDO";
                    }
                }
                else
                {
                    return "MAIL";
                }
            }
            catch
            {
                return "IMPOSSIBLE";
            }
        }

        public async Task<bool> IdentifiantLibre(string identifiant)
        {

            List<Account> pseudo;
            // Builds the predicate a => a.identifiant == identifiant as an expression tree, so
            // that the table query can turn it into a filter. The name passed to PropertyOrField
            // must match a member of Account exactly, or building the expression throws.
            var account = Expression.Parameter(typeof(Account));
            var parameter = Expression.Lambda<Func<Account, bool>>(
                 Expression.Equal(
                   Expression.PropertyOrField(account, "identifiant"),
                   Expression.Constant(identifiant)
                 ),
                 account);
            pseudo = await MobileService.GetTable<Account>().Where(parameter).ToListAsync();
            // A single matching row is enough to count the identifiant as taken.
            if (pseudo.Count != 0)
            {
                return false;
            }
            return true;
        }

        public async Task<string> changerMdpCar(string email, string identifiant, string ancienmdp, string nouveaumdp)
        {
            try
            {
                // Returns IDEX when IdentifiantLibre reports the identifiant as already used,
                // before any email or password check runs.
                if (!await IdentifiantLibre(identifiant))
                {
                    return "IDEX";
                }

                var account = Expression.Parameter(typeof(Account));
                var parameter = Expression.Lambda<Func<Account, bool>>(
                      Expression.Equal(
                        Expression.PropertyOrField(account, "email"),
                        Expression.Constant(email)
                      ),
                      account);
                // Collects the accounts with this email; an empty result leads to MAIL.
                List<Account> existUer = await MobileService.GetTable<Account>().Where(parameter).ToListAsync();

                if (existUer != null)
                {
                    if (existUer.Count > 0)
                    {
                        // The old password goes through CheckMotDePasse, and any answer other than
                        // OK is returned unchanged, so nothing is written.
                        string check = await CheckMotDePasse(email, ancienmdp);
                        if (check != "OK")
                        {
                            return check;
                        }

                        // Only the first match is changed: the new identifiant, the new password
                        // and the current registrationId are set, and then that row is updated on
                        // the backend.
                        existUer[0].identifiant = identifiant;
                        existUer[0].motdepasse = nouveaumdp;
                        existUer[0].registrationId = registrationId;
                        await MobileService.GetTable<Account>().UpdateAsync(existUer[0]);
                        return "OK";
                    }
                    else
                    {
                        return "MAIL";
                    }
                }
                else
                {
                    return "MAIL";
                }
            }
            catch (Exception e)
            { return "IMPOSSIBLE " + e; }
        }

        public async Task<Plaque> checkIfCodeExistsForSubscription(string code)
        {
            JObject jsonObject = new JObject();

            jsonObject["code"] = code;

            var retour = await MobileService.InvokeApiAsync("checkifcodeforsub", jsonObject);

            // Any status other than NOCOD counts as found, and only idazure is filled, from the
            // reply's idplaque. NOCOD gives null.
            if ((string)retour["status"] != "NOCOD")
            {
                Plaque plaque = new Plaque
                {
                    idazure = (string)retour["idplaque"]
                };
                return plaque;
            }

            return null;
        }


        public async Task<List<Subscription>> getAllYourSubsciption(string id)
        {
            try
            {
  
                JObject jsonObject = new JObject();

                jsonObject["id"] = id;

                var retour = await MobileService.InvokeApiAsync("getallyoursubscription", jsonObject);

                List<Subscription> mylist = new List<Subscription>();

                // Same mapping as the other lists: a null reply gives an empty list, the reply's
                // iduser fills iduserwhosubscribes, and a missing or null date makes the long cast
                // throw.
                if (retour != null)
                    mylist = retour.Children<JObject>().Select(x => new Subscription()
                    {
                        id = (string)x["id"],
                        date = (long)x["date"],
                        iduserwhosubscribes = (string)x["iduser"],
                        code = (string)x["code"],
                        status = (string)x["status"]
                    }).ToList();

                return mylist;
            }

            catch (Exception w)
            {
                throw w;
            }
        }

        public async Task<JToken> addSubscriptionIntoDB(string code)
        {
            JObject jsonObject = new JObject();

            jsonObject["code"] = code;

            return await MobileService.InvokeApiAsync("abonnementcode", jsonObject);
        }

        public bool isconnectedToInternet()
        {
            try
            {
                // Counts a name lookup that returns without throwing as being online, and any
                // exception gives false. The lookup is synchronous, so it holds the calling thread
                // until it ends.
                var adresses = InetAddress.GetByName("google.com");
                return (!adresses.Equals(""));
            }
            catch (Exception e) { return false; }
        }

        public async Task<bool> deleteSubscriptionCodeUsingIdCodeAndIdUser(string idCode, string iduser)
        {
            JObject jsonObject = new JObject();

            jsonObject["codeid"] = idCode;
            jsonObject["iduser"] = iduser;

            try
            {
                // Any completed call gives true, whatever the reply holds; only an exception gives
                // false.
                var retour = await MobileService.InvokeApiAsync("deletesubscriptioncodeuserid", jsonObject);
                return true;
            }
            catch { return false; }
        }


        public async Task<string> sendSubscriptionMessageToAll(string code, string msg)
        {
            JObject jsonObject = new JObject();

            jsonObject["plaque"] = code;
            jsonObject["msg"] = msg;
            try
            {
                // Returns the reply's status text, and any exception, including one from a null
                // reply, gives NOK.
                return (string)(await MobileService.InvokeApiAsync("sendsubscriptionmessagetoall", jsonObject))["status"];
            }
            catch { return "NOK"; }
        }

        public async Task<JToken> AddVideo(string Pseudo, string idUtilisateur, string idPlaque, string pays, string image, string date_ajout_utc,
            string dateEnvoi, string idrecepteur, string idcodeazure, bool isshared)
        {
            JObject jsonObject = new JObject();

            jsonObject["Pseudo"] = Pseudo;
            jsonObject["idUtilisateur"] = idUtilisateur;
            jsonObject["image"] = image;
            jsonObject["dateEnvoi"] = dateEnvoi;
            jsonObject["idrecepteur"] = idrecepteur;
            jsonObject["idcodeazure"] = idcodeazure;

            // isshared travels as the text true or false, not as a JSON boolean.
            if (isshared) jsonObject["isshared"] = "true"; else jsonObject["isshared"] = "false";

            return await MobileService.InvokeApiAsync("addvideo", jsonObject);
        }

     
        /// <summary>
        /// The logged-in account shared by the whole app. It starts with an empty email and
        /// password, and updateNewStatusForThisDiscussion reads its id at the moment it is called.
        /// </summary>
        public static Account Utilisateur = new Account {
            email = string.Empty,
            motdepasse = string.Empty
        };

        /// <summary>
        /// Created once with a null context; the private constructor keeps anything outside this
        /// class from making further instances.
        /// </summary>
        private static readonly ServiceWeb instance = new ServiceWeb(null);

        public static ServiceWeb Instance => instance;

        /// <summary>
        /// The backend's client, built from the app's setting Quarerio.Constants.mobileServiceUrl.
        /// </summary>
        public static MobileServiceClient MobileService = new MobileServiceClient(Quarerio.Constants.mobileServiceUrl);

        /// <summary>
        /// The push registration id. The push service is not rebuilt: a new value is made at each
        /// start, and a saved session gives back the one that it keeps.
        /// </summary>
        public static string registrationId = Guid.NewGuid().ToString("N");

        private ServiceWeb(Context context)
        {
        }

        /// <summary>
        /// The text of one key of a backend reply; an empty string when the reply is no object or
        /// lacks the key.
        /// </summary>
        public string Parse(JToken token, string key)
        {
            return (token as JObject)?[key]?.ToString() ?? string.Empty;
        }

        public bool CheckEmail(string email)
        {
            return email != null && System.Text.RegularExpressions.Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// Stores the status the backend gave for a code on every local discussion of that code.
        /// </summary>
        public void updateNewStatusForThisDiscussion(string status, string idcodeazure)
        {
            // Hands the status, the current Utilisateur id and the code id to a PlaqueNotification
            // and asks it to write the change, so Utilisateur should be filled before this call.
            new PlaqueNotification(status, Utilisateur.id, idcodeazure).changeStatusInsideDatabaseToGetNewStatus();
        }
    }
}
