/*
 * Wraps calls to an Azure Mobile Services backend for the current user's account, subscriptions,
 * plates and audio messages. Some methods query typed tables through GetTable, and others post a
 * JObject to a named custom API with InvokeApiAsync and return or inspect the JSON reply. Every
 * method except saveAudioMAJArkAzure catches all exceptions and turns them into a sentinel result
 * (false, null, or a JSON message), so callers must check what comes back. Methods that send
 * Utilisateur.id need it set before they run.
 */
using Bravarel;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Bravarel
{
    public partial class ServiceWeb
    {
        /// <summary>
        /// Being async void, this cannot be awaited, and callers never learn whether it failed. It
        /// posts the given date and the current user's id.
        /// </summary>
        public async void updateLastConnection(string date)
        {
            try
            {
                var param = new JObject();
                param.Add("datelastconnection", date);
                param.Add("iduser", Utilisateur.id);
                JToken result = await MobileService.InvokeApiAsync("updatelastconnection201611", param);
            }
            catch (Exception)
            {
            }
        }

        public async Task<bool> updateAccount(string email, string value)
        {
            try
            {
                // Only the first account with this email is updated. Any further matches keep
                // their old registrationId.
                var resultdb = await MobileService.GetTable<Account>().Where(x => x.email == email).ToListAsync();
                if (resultdb.Count > 0)
                {
                    resultdb[0].registrationId = value;
                    await MobileService.GetTable<Account>().UpdateAsync(resultdb[0]);
                    // This call is fire-and-forget, so true is returned before the last-connection
                    // update has finished. Its errors never reach this method.
                    this.updateLastConnection("online");
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public async Task<bool> checkIfCodeIsAvailable(string idregistration)
        {
            try
            {
                var resultdb = await MobileService.GetTable<Account>().Where(x => x.registrationId == idregistration).ToListAsync();
                // Returns true only when no account holds this registration id. A failed query
                // returns false, so a network error looks the same as "code taken".
                return resultdb.Count == 0;
            } catch
            {
                return false;
            }
        }

       


        public async Task<Plaque> getPlaqueSubscription(string code)
        {
            try
            {
                var resultdb = await MobileService.GetTable<Plaque>().Where(x => x.plaque == code).ToListAsync();
                // If no plate matches, the result is a new empty Plaque. A failed query gives
                // null, so callers can tell the two apart.
                if (resultdb.Count == 0)
                {
                    return new Plaque();
                } else
                {
                    return resultdb[0];
                }
            } catch (Exception)
            {
                return null;
            }
        }

        public async Task<List<Subscription>> getAllAbos(string id)
        {
            try
            {
                var resultdb = await MobileService.GetTable<Subscription>().Where(x => x.iduserwhosubscribes == id).ToListAsync();
                // No subscriptions gives an empty list, while a failure gives null.
                if (resultdb.Count > 0)
                {
                    return resultdb;
                } else
                {
                    return new List<Subscription>();
                }
            } catch (Exception)
            {
                return null;
            }
        }

        
        /// <summary>
        /// Exceptions from the API call propagate, because there is no try here. The result is true
        /// when the reply's message field contains "OK".
        /// </summary>
        public async Task<bool> saveAudioMAJArkAzure(string id, string code)
        {
            var param = new JObject();
            param.Add("idsharedcodeazure", id);
            JToken result = await MobileService.InvokeApiAsync("updatesharedcode201607", param);
            return Parse(result, "message").Contains("OK");
        }

        public async Task<JToken> saveAudioRecord(Message m, string idinterlocuteur, string uniquephoneid)
        {
            try
            {
                if (m != null)
                {
                    JObject param = new JObject();
                    param.Add("dateenvoi", m.DateEnvoi);
                    param.Add("idutilisateur", m.IdUtilisateur);
                    param.Add("pseudo", m.Pseudo);
                    param.Add("contenu", m.Contenu);
                    param.Add("idr", idinterlocuteur);
                    param.Add("uniquephoneid", uniquephoneid);
                    param.Add("idcodeazure", m.idCodeAzure);
                    JToken result;
                    // The shared flag decides which of the two push APIs receives the same
                    // parameters.
                    if (m.shared)
                    {
                        result = await MobileService.InvokeApiAsync("pushaudioshared201607", param);
                    }
                    else
                    {
                        result = await MobileService.InvokeApiAsync("pushaudio201607", param);
                    }

                    // The reply is classified by a substring of its message field. "Status
                    // Changed" passes the returned status and the message's idCodeAzure on to
                    // updateNewStatusForThisDiscussion. "Message Sent" is returned unchanged.
                    // Anything else becomes {"message":"NON"}.
                    string pars = Parse(result, "message");
                    if(pars.Contains("Status Changed"))
                    {
                        string statusReturned = Parse(result, "status");
                        updateNewStatusForThisDiscussion(statusReturned, m.idCodeAzure);
                        return result;
                    } else if(pars.Contains("Message Sent"))
                    {
                        return result;
                    }
                    else
                    {
                        JObject noRes = new JObject();
                        noRes.Add("message", "NON");
                        return noRes;
                    }
                }
                else
                {
                    // A null message returns a bare JSON string token rather than an object with a
                    // message field. Callers reading "message" must handle both shapes.
                    return "MSGNULL";
                }
            }
            catch
            {
                // Any exception, from either API call or from parsing, becomes {"message":"IMP"}.
                JObject result = new JObject();
                result.Add("message", "IMP");
                return result;
            }


        }

        public async Task<JToken> getLastSeenData(string id)
        {
            try
            {
                var param = new JObject();
                param.Add("idusertalkingto", id);
                // The raw reply is returned unparsed, and null is returned on failure.
                JToken result = await MobileService.InvokeApiAsync("getLastSeenData201611", param);
                return result;
            }
            catch
            {
                return null;
            }
        }

        public async Task<JToken> insertSubscription(string code)
        {
            try
            {
                var param = new JObject();
                param.Add("code", code);
                // The subscriber is always the current user, not a caller-supplied id.
                param.Add("iduserwhosubscribes", Utilisateur.id);
                JToken result = await MobileService.InvokeApiAsync("insertsubscription", param);
                return result;
            }
            catch
            {
                return null;
            }
        }

        public async Task<Plaque> getPlaque(string code)
        {
            try
            {
                // This runs the same lookup as getPlaqueSubscription, but returns null both when
                // nothing matches and when the query fails.
                var resultdb = await MobileService.GetTable<Plaque>().Where(x => x.plaque == code).ToListAsync();
                if (resultdb.Count != 0)
                {
                    return resultdb[0];
                }
                return null;
            }
            catch
            {
                return null;
            }
        }
    }
}
