/*
 * Wraps calls to an Azure Mobile Apps backend for plate records (Plaque), account lookups and
 * message sending. Each method catches exceptions and returns a sentinel value instead of
 * throwing. Plate reads, updates and deletes go through the typed Plaque table. Inserts and
 * message sends call named custom APIs with hand-built JSON bodies. Callers must check returned
 * strings such as "OK", "IMP" or "NOTFIND", or a JSON "message" field, because errors never reach
 * them as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;
using Android.Content;
using Android.Support.V7.App;
using System.Linq.Expressions;
using System.Linq;

namespace Bravarel
{
    public partial class ServiceWeb
    {
        /// <summary>
        /// Builds the request body one field at a time, so any Plaque property not added here is
        /// not sent to "insertplaque". On any exception it returns an object whose "message" is
        /// "ERROR" instead of a server reply.
        /// </summary>
        public async Task<JToken> InsertPlaque(Plaque p)
        {
            try
            {
                JObject jObject = new JObject();
                jObject.Add("pays", p.pays);
                jObject.Add("categorie", p.categorie);
                jObject.Add("plaque", p.plaque);
                jObject.Add("idUtilisateur", p.idUtilisateur);
                jObject.Add("pseudo", p.pseudo);
                jObject.Add("status", p.status);
                JToken result =
                await MobileService.
                InvokeApiAsync("insertplaque", jObject);
                return result;
            }
            catch
            {
                JObject jObject = new JObject();
                jObject.Add("message", "ERROR");
                return jObject;
            }
        }

        /// <summary>
        /// Finds rows whose plaque equals p.plaque and changes only the field named by parametre on
        /// the first one. If several rows share the plate, only list[0] is updated. Returns "OK",
        /// "NOTFIND" when nothing matches, "CANTID" for the id field (which is never changed) and
        /// "IMP" on any exception. A parametre value with no case here also returns "OK", with
        /// nothing written.
        /// </summary>
        public async Task<string> UpdatePlaque(Plaque p,Plaque.ParametrePalque parametre,string value)
        {
            try
            {
                var list = 
                    await MobileService.GetTable<Plaque>().
                    Where(x => x.plaque == p.plaque).ToListAsync();
                if (list.Count > 0)
                {
                    switch (parametre)
                    {
                        case Plaque.ParametrePalque.categorie:
                            list[0].categorie = value;
                            await MobileService.GetTable<Plaque>().UpdateAsync(list[0]);
                            break;
                        case Plaque.ParametrePalque.idUtilisateur:
                            list[0].idUtilisateur = value;
                            await MobileService.GetTable<Plaque>().UpdateAsync(list[0]);
                            break;
                        case Plaque.ParametrePalque.pays:
                            list[0].pays = value;
                            await MobileService.GetTable<Plaque>().UpdateAsync(list[0]);
                            break;
                        // Rows are found by plate text, so after this change later lookups must
                        // use the new value.
                        case Plaque.ParametrePalque.plaque:
                            list[0].plaque = value;
                            await MobileService.GetTable<Plaque>().UpdateAsync(list[0]);
                            break;
                        case Plaque.ParametrePalque.id:
                            return "CANTID";
                    }
                    return "OK";
                }
                else
                {
                    return "NOTFIND";
                }
            }
            catch
            {
               return "IMP";
            }
        }


        /// <summary>
        /// Deletion happens only when the plate's idUtilisateur equals Utilisateur.id. Otherwise
        /// "IMP" is returned and the server is never called.
        /// </summary>
        public async Task<string> DeletePlaque(Plaque p)
        {
            try
            {
                if (p.idUtilisateur == Utilisateur.id)
                {
                    await MobileService.GetTable<Plaque>().DeleteAsync(p);
                    return "OK";
                }
                else
                {
                    return "IMP";
                }
            }
            catch (Exception ex)
            {
                // The server's error text separates an already-deleted row from other failures.
                // Both substrings must appear, or the result is "IMP".
                if (ex.Message.Contains("Error: An item with id ") &&
                    ex.Message.Contains("does not exist."))
                {
                    return "Code has been deleted";
                }
                else
                {
                    return "IMP";
                }
            }
        }

        /// <summary>
        /// Returns every plate whose idUtilisateur equals id. An empty list means either no match
        /// or a failed request, and callers cannot tell which.
        /// </summary>
        public async Task<List<Plaque>> GetPlaque(string id)
        {
            try
            {
                var list =
                   await MobileService.GetTable<Plaque>().
                           Where(x => x.idUtilisateur == id).ToListAsync();

                return list;
            }
            catch
            {
                return new List<Plaque>();
            }
        }

        /// <summary>
        /// Exact match on the plate text. A failure also yields an empty list.
        /// </summary>
        public async Task<List<Plaque>> GetPlaqueByImmatriculation(string immatriculation)
        {
            try
            {
                var list =
                   await MobileService.GetTable<Plaque>().
                           Where(x => x.plaque == immatriculation).ToListAsync();

                return list;
            }
            catch
            {
                return new List<Plaque>();
            }
        }

        /// <summary>
        /// Exact match on pseudo. A failure also yields an empty list.
        /// </summary>
        public async Task<List<Plaque>> GetPlaqueByPseudo(string pseudo)
        {
            try
            {
                var list =
                   await MobileService.GetTable<Plaque>().
                           Where(x => x.pseudo == pseudo).ToListAsync();

                return list;
            }
            catch
            {
                return new List<Plaque>();
            }
        }

        /// <summary>
        /// Returns the id of the first Account whose identifiant equals pseudo. With no match,
        /// list[0] throws and is caught, so "NON" covers both a missing account and a server
        /// failure.
        /// </summary>
        public async Task<string> GetIdUser(string pseudo)
        {
            try
            {
                var list =
                    await MobileService.GetTable<Account>().
                    Where(x => x.identifiant == pseudo).ToListAsync();

                return list[0].id;
            }
            catch
            {
              return "NON";
            }
        }

        /// <summary>
        /// Sends the message to "pushsharedmsg201607" when m.shared is set, otherwise to
        /// "push201607". idr and uniquephoneid are passed through unchanged. The server reply is
        /// returned when its "message" contains "Status Changed" or "Message Sent". Any other reply
        /// gives an object with message "NON", a null m gives "MSGNULL", and an exception gives
        /// message "IMP".
        /// </summary>
        public async Task<JToken> SendMessagePrivate(Message m,string idr,string uniquephoneid)
        {
            try
            {
                if (m != null)
                {
                    JObject jObject = new JObject();
                    jObject.Add("dateenvoi", m.DateEnvoi);
                    jObject.Add("idutilisateur", m.IdUtilisateur);
                    jObject.Add("pseudo", m.Pseudo);
                    jObject.Add("contenu", m.Contenu);
                    jObject.Add("idr", idr);
                    jObject.Add("uniquephoneid", uniquephoneid);
                    jObject.Add("idcodeazure", m.idCodeAzure);
                    JToken result;
                    if (m.shared)
                    {
                        result =
                 await MobileService.
                 InvokeApiAsync("pushsharedmsg201607", jObject);
                    }
                    else
                    {
                        result =
                await MobileService.
                InvokeApiAsync("push201607", jObject);
                    }
                    string rep = Parse(result, "message");
                    // "Status Changed" is tested first, so a reply containing both phrases takes
                    // this branch.
                    if (rep.Contains("Status Changed"))
                    {
                        string status = Parse(result, "status");
                        // Applies the reply's "status" to the discussion keyed by m.idCodeAzure
                        // before returning the reply.
                        updateNewStatusForThisDiscussion(status, m.idCodeAzure);
                        return result;
                    }
                    else if (rep.Contains("Message Sent"))
                    {
                        return result;
                    }
                    else{ 
                        JObject noRes = new JObject();
                        noRes.Add("message", "NON");
                        return noRes;
                    }
                }
                else
                {
                    // The string converts implicitly to a JToken string value, so this result has
                    // no "message" field, unlike the other branches.
                    return "MSGNULL";
                }
            }
            catch(Exception ex)
            {
                string a = ex.ToString();
                JObject noResp = new JObject();
                noResp.Add("message", "IMP");
                return noResp;
            }
        }

        /// <summary>
        /// Asks "sendmsgpush" to push the stored message with this id. Returns true only when the
        /// reply's "message" contains "Message Sent", and false for any other reply or exception.
        /// </summary>
        public async Task<bool> SendMessagePushToRecever(string idMessageInAzure)
        {
            try
            {

                JObject jObject = new JObject();
                jObject.Add("id", idMessageInAzure);
                JToken result =
                await MobileService.
                InvokeApiAsync("sendmsgpush", jObject);
                if (Parse(result, "message").Contains("Message Sent"))
                    return true;
                else
                    return false; 
            }
            catch (Exception ex)
            {
                string a = ex.ToString();
                return false;
            }
        }
    }
}
