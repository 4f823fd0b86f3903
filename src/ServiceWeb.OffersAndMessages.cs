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

        public static async Task<string> CleanTokenDB(string id)
        {
            string result;
            try
            {
                TokenDB obj = new TokenDB
                {
                    id = id
                };
                await MobileService.GetTable<TokenDB>().DeleteAsync(obj);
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
                result = ex.Message;
            }
            return result;
        }

        public static async void DeleteDAllMessage(string Id)
        {
            try
            {
                JObject obj = new JObject
                {
                    {
                        "id",
                        Id
                    }
                };
                JToken obj2 = await MobileService.InvokeApiAsync("deleteallmessage", obj);
            }
            catch
            {
            }
        }

        public async Task<JToken> PushPhoto(bool isshared,string dateEnvoi,string idUtilisateur,string Pseudo, string image,string idrecepteur,string idPlaque,string pays,string idcodeazure)
        {
            JToken result;
            try
            {
                JObject obj = new JObject();
                JToken obj2;
                if(isshared)
                {
                    obj.Add("dateenvoi", dateEnvoi);
                    obj.Add("idutilisateur", idUtilisateur);
                    obj.Add("pseudo", Pseudo);
                    obj.Add("contenu", image);
                    obj.Add("idr", idrecepteur);
                    obj.Add("uniquephoneid", string.Empty);
                    obj.Add("idcodeazure", idcodeazure);
                    obj2 = await MobileService.InvokeApiAsync("pushphotoshared201701", obj);
                }
                else
                {
                    obj.Add("iduser", idrecepteur);
                    obj.Add("plaque", idPlaque);
                    obj.Add("dateenvoi", dateEnvoi);
                    obj.Add("idutilisateur", idUtilisateur);
                    obj.Add("pseudo", Pseudo);
                    obj.Add("contenu", image);
                    obj.Add("pays", pays);
                    obj.Add("idcodeazure", idcodeazure);
                    obj2 = await MobileService.InvokeApiAsync("pushphoto201609", obj);
                }
                string parse = this.Parse(obj2, "message");
                if (parse.Contains("Status Changed"))
                {
                    string p = this.Parse(obj2, "status");
                    this.updateNewStatusForThisDiscussion(p,idcodeazure);
                    result = obj2;
                }
                else if (parse.Contains("Message Sent"))
                {
                    result = obj2;
                }
                else
                {
                    JObject obj3 = new JObject();
                    obj3.Add("message", "NON");
                    result = obj3;
                }
            }
            catch (Exception exx)
            {
                JObject obj3 = new JObject();
                obj3.Add("message", "IMP");
                result = obj3;
            }
            return result;
        }

        public static async Task<List<Message>> GetAllMyMessage(string Id)
        {
            List<Message> result;
            try
            {
                List<Message> list = await MobileService.GetTable<Message>()
                    .Take(500)
                    .Where(x => x.IdRecepteur == Id)
                    .ToListAsync();
                result = list;
            }
            catch (Exception exx)
            {

                Android.Util.Log.Info("Bravarel", "Error= " + exx);
                result = new List<Message>();
            }
            return result;
        }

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
        public static async Task<Account> TakeCurrentMail(string email)
        {
            Account result;
            List<Account> list = await MobileService.GetTable<Account>()
                .Where(x => x.email == email)
                .ToListAsync();
            result = list[0];
            return result;
        }
    }
}
