/*
 * Sends subscription and video messages through custom APIs on MobileService: each method builds a
 * JObject of parameters, awaits InvokeApiAsync, then reads one field of the reply with Parse.
 * Errors are caught and turned into a plain result (false, null, or a JObject whose message is
 * "IMP"). The partial class shares the MobileService client and the current Utilisateur with these
 * methods.
 */
using System;
using System.Linq;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace Bravarel
{
    public partial class ServiceWeb
    {
        /// <summary>
        /// Returns true only when the "Response" field of the reply contains "OK". Any exception in
        /// the block also gives false, so a caller cannot tell a network failure from a refusal by
        /// the server.
        /// </summary>
        public async Task<bool> deleteIDSubscription(string idCode, string iduser)
        {
            try
            {
                JObject param = new JObject();
                param.Add("idcodeazure", idCode);
                param.Add("iduser", iduser);
                JToken response = await MobileService.InvokeApiAsync("deleteidsubscriptiowithoutId201610", param);
                return Parse(response, "Response").Contains("OK");
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The sender id and pseudo come from Utilisateur, so it must be set before this call.
        /// Returns the reply's "message" field, or null if anything throws.
        /// </summary>
        public async Task<string> sendsubscription(string code,string msg)
        {
            try
            {
            JObject param = new JObject();
            param.Add("code", code);
        param.Add("contenu", msg);
        param.Add("iduserwhocodebelongs", Utilisateur.id);
        param.Add("pseudo", Utilisateur.identifiant);
      // The time is taken in UTC and formatted day first on a 24-hour clock, so 5 March at
      // 14:07:09 UTC gives "05/03/2024 14:07:09". In a custom format the "/" is the current
      // culture's date separator.
      DateTime value = DateTime.UtcNow;
      var dateValue = value.ToString("dd/MM/yyyy HH:mm:ss");
    param.Add("dateenvoi",dateValue);
                   JToken response = await MobileService.InvokeApiAsync("sendsubscription", param);

                return Parse(response, "message");
                
                    }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// isshared only chooses the endpoint; both branches send the same seven parameters. The
        /// server reply is returned when its message contains "Status Changed" or "Message Sent";
        /// otherwise a JObject with message "NON" is returned.
        /// </summary>
        public async Task<JToken> pushvideo(bool isshared,string dateEnvoi, string idUtilisateur, string Pseudo, string image, string idrecepteur, string idcodeazure)
        {
            try
            {
                JObject param = new JObject();
                            if(isshared == true)
        {
                param.Add("dateenvoi", dateEnvoi);
                param.Add("idutilisateur", idUtilisateur);
                param.Add("pseudo", Pseudo);
                param.Add("contenu", image);
                param.Add("idr", idrecepteur);
                // uniquephoneid is always sent as an empty string.
                param.Add("uniquephoneid", string.Empty);
                param.Add("idcodeazure", idcodeazure);

                JToken response = await MobileService.InvokeApiAsync("pushvideoshared201701", param);

                var returnedResponse = Parse(response, "message");
                // "Status Changed" is tested first, so a reply that contains both phrases still
                // updates the status. The reply's "status" field is applied to this idcodeazure
                // before the reply is returned.
                if (returnedResponse.Contains("Status Changed"))
                {
var statusReturned = Parse(response, "status");
                    updateNewStatusForThisDiscussion(statusReturned, idcodeazure);
                    return response;
                }
                else if (returnedResponse.Contains("Message Sent"))
                {
                    return response;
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
                    param.Add("dateenvoi", dateEnvoi);
                    param.Add("idutilisateur", idUtilisateur);
                    param.Add("pseudo", Pseudo);
                    param.Add("contenu", image);
                    param.Add("idr", idrecepteur);
                    param.Add("uniquephoneid", string.Empty);
                    param.Add("idcodeazure", idcodeazure);

                    // The non-shared path posts to a different endpoint but handles the reply the
                    // same way.
                    JToken response = await MobileService.InvokeApiAsync("pushvideo201610", param);

                    var returnedResponse = Parse(response, "message");
                    if (returnedResponse.Contains("Status Changed"))
                    {
                        var statusReturned = Parse(response, "status");
                        updateNewStatusForThisDiscussion(statusReturned, idcodeazure);
                        return response;
                    }
                    else if (returnedResponse.Contains("Message Sent"))
                    {
                        return response;
                    }
                    else
                    {
                        JObject noRes = new JObject();
                        noRes.Add("message", "NON");
                        return noRes;
                    }
                }
            }
            catch (Exception)
            {
                // "IMP" marks an exception. "NON" marks an unrecognised reply, so callers can tell
                // the two apart.
                JObject noResp = new JObject();
                noResp.Add("message", "IMP");
                return noResp;
            }
           
        }
    }
}
