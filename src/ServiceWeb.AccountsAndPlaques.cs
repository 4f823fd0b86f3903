using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Ext;
using Newtonsoft.Json.Linq;

namespace Bravarel
{
    /**
     * Le service web de l'application
     **/
    public partial class ServiceWeb
    {
        #region Parties Compte
        /**
         * permet de s'identifier
         * @return MDP6, MDP, ERREUR, OK ou une chaîne vide
         **/
        public async Task<string> CheckMotDePasse(string email, string mdp)
        {
            JObject jo = new JObject();
            jo.Add("email", email);
            jo.Add("motdepasse", mdp);
            JToken result = await MobileService.InvokeApiAsync("motdepasse", jo);
            if (Parse(result, "message") == "MDP6")
                return "MDP6";
            else if (Parse(result, "message") == "MDP")
                return "MDP";
            else if (Parse(result, "message") == "MAIL")
                return "ERREUR";
            else if (Parse(result, "message") == "OK")
                return "OK";
            else
                return string.Empty;
        }

        /**
         * permet de changer le mdp si le email est bon et la key est bonne
         * @return MDP6, MAIL, OK ou NOK
         **/

        public async Task<string> ChangerMdp(string email, string mdp)
        {
            JObject jo = new JObject();
            jo.Add("email", email);
            jo.Add("motdepasse", mdp);
            jo.Add("getemail", "false");
            JToken result = await MobileService.InvokeApiAsync("motdepasseoublie", jo);
            if (Parse(result, "message") != "KEYINV" && Parse(result, "message") == "MDP6")
                return "MDP6";
            else if (Parse(result, "message") != "KEYINV" && Parse(result, "message") == "MAIL")
                return "MAIL";
            else if (Parse(result, "message") == "OK")
                return "OK";
            else
                return "NOK";
        }

        /**
         * Permet de modifier un compte
         * @param compte : le compte ?? modifier
         * @param parametre : le paramêtre ?? modifier
         * @param value : la valeur du nouveau param
         * @return OK ou NOTFIND ou CANTID ou IMP
         **/
        public async Task<string> ModifierCompte(Account compte, Account.AccountParametre parametre, string value)
        {
            try
            {

                List<Account> items = await MobileService.GetTable<Account>().Where(x => x.email == compte.email).ToListAsync();
                if (items.Count > 0)
                { 
                    switch (parametre)
                    {
                        case Account.AccountParametre.email:
                            items[0].email = value;
                            await MobileService.GetTable<Account>().UpdateAsync(items[0]);
                            break;
                        case Account.AccountParametre.id:
                            return "CANTID";
                        case Account.AccountParametre.identifiant:
                            items[0].identifiant = value;
                            await MobileService.GetTable<Account>().UpdateAsync(items[0]);
                            break;
                        case Account.AccountParametre.motdepasse:
                            items[0].motdepasse = value;
                            await MobileService.GetTable<Account>().UpdateAsync(items[0]);
                            break;
                        case Account.AccountParametre.salt:
                            items[0].salt = value;
                            await MobileService.GetTable<Account>().UpdateAsync(items[0]);
                            break;
                        case Account.AccountParametre.registrationId:
                            items[0].registrationId = value;
                            await MobileService.GetTable<Account>().UpdateAsync(items[0]);
                            break;
                    }
                    return "OK";
                }
                else
                    return "NOTFIND";
            }
            catch  { return "IMP";}
        }

        /**
         * Permet de supprimer un compte
         * @param parametre : le paramêtre utilisé pour la suppr
         * @param value : la valeur du param
         * @return DEL ou NOTFIND ou IMP
         **/
        public async Task<string> SupprCompte(Account.AccountParametre parametre, string value)
        {
            try
            {
                List<Account> items = new List<Account>();
                switch (parametre)
                {
                    case Account.AccountParametre.email:
                        items = await MobileService.GetTable<Account>().Where(x => x.email == value).ToListAsync();
                        break;
                    case Account.AccountParametre.id:
                        items = await MobileService.GetTable<Account>().Where(x => x.id == value).ToListAsync();
                        break;
                    case Account.AccountParametre.identifiant:
                        items = await MobileService.GetTable<Account>().Where(x => x.identifiant == value).ToListAsync();
                        break;
                    case Account.AccountParametre.motdepasse:
                        items = await MobileService.GetTable<Account>().Where(x => x.motdepasse == value).ToListAsync();
                        break;
                    case Account.AccountParametre.salt:
                        items = await MobileService.GetTable<Account>().Where(x => x.salt == value).ToListAsync();
                        break;
                }
                if (items.Count > 0)
                {
                    await MobileService.GetTable<Account>().DeleteAsync(items[0]);
                    return "DEL";
                }
                else
                    return "NOTFIND";
            }
            catch  { return "IMP"; }
        }

        /**
         * Permet de supprimer le compte donné
         * @param utilisateur : le compte a supprimer
         * @return OK ou IMP
         **/
        public async Task<string> SupprCompte(Account utilisateur)
        {
            try
            {
                await MobileService.GetTable<Account>().DeleteAsync(utilisateur);
                return "OK";
            }
            catch { return "IMP"; }
        }

        /**
         * Obtient l'id du compte a partir de son pseudo
         * @param str : pseudo a chercher
         * @return l'id du compte
         **/
        public async Task<string> GetIdCompte(string str)
        {
            try
            {
                JObject jo = new JObject();
                jo.Add("pseudo", str);
                JToken result = await MobileService.InvokeApiAsync("getIdUtilisateur", jo);
                return Parse(result, "id");
            }catch { return "IMP";}

        }
        #endregion

        #region Parties Plaques
        /**
         * Modifi?? une plaque
         * @param pOriginale : la plaque a modifi??
         * @param p : la nouvelle version de la plaque
         * @return OK ou CANTFIND ou IMP
         **/
        public async Task<string> ModifierPlaque(Plaque pOriginale, Plaque p)
        {
            try
            {
                List<Plaque> items = await MobileService.GetTable<Plaque>().Where(x => x.plaque == pOriginale.plaque).ToListAsync();
                if (items.Count > 0)
                {
                    items[0].categorie = p.categorie;
                    items[0].pays = p.pays;
                    items[0].plaque = p.plaque;
                    await MobileService.GetTable<Plaque>().UpdateAsync(items[0]);
                    return "OK";
                }
                else
                    return "CANTFIND";
            }
            catch { return "IMP";}
        }

        /**
         * recup toutes les plaques d'un utilisateur
         * @param id : l'id de l'utilisateur
         * @return une instance de List<Plaque>
         **/
        private async Task<List<Plaque>> RecupPlaques(string id)
        {
            try
            {
                List<Plaque> items = await MobileService.GetTable<Plaque>().Where(x => x.idcompte == id).ToListAsync();
                return items;
            }catch { throw new Exception("IMP");}
        }
        #endregion
    }
}
