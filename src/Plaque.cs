/*
 * Plain data holder for one code. Its public field names match the backend columns, so the
 * parameterless constructor serves filling by name. The ten-argument constructor sets only the
 * fields the app builds itself.
 */
using System;

namespace Bravarel
{
    /// <summary>
    /// A code (plate) as the backend's Plaque table holds it; id is the table's key. code, iduser,
    /// idazure and codeowner carry the rows of the shared-code APIs.
    /// </summary>
    public class Plaque
    {
        /// <summary>
        /// Its member names repeat five of the field names below.
        /// </summary>
        public enum ParametrePalque
        {
            categorie, idUtilisateur, pays, plaque, id
        }

        public string id;
        public string plaque;
        public string categorie;
        public string pays;
        public string idUtilisateur;
        public string idcompte;
        public string pseudo;
        /// <summary>
        /// 0 means the code is off and 1 means on, as PlaquesAdapter toggles it and TextingActivity
        /// shows it.
        /// </summary>
        public int status;
        public string isverified;
        public string __updatedAt;
        /// <summary>
        /// Number of users the code is shared with; PlaquesAdapter resets it to the length of the
        /// server's user list.
        /// </summary>
        public int nbsharedcode;
        public bool istransfered;
        public string userwhotransfered;
        public bool isSharedCode;
        public bool isSharedCodeAccepted;
        public string idCodeAzureSharedCode;
        public string code;
        public string iduser;
        public string idazure;
        public string codeowner;

        public Plaque()
        {
        }

        /// <summary>
        /// Fields not passed keep their defaults: null strings, 0 and false. For example,
        /// nbsharedcode starts at 0 and code at null.
        /// </summary>
        public Plaque(string id, string idUtilisateur, string plaque, string categorie, string pays, string pseudo, int status, string isverified, bool istransfered, bool isSharedCode)
        {
            this.id = id;
            this.idUtilisateur = idUtilisateur;
            this.plaque = plaque;
            this.categorie = categorie;
            this.pays = pays;
            this.pseudo = pseudo;
            this.status = status;
            this.isverified = isverified;
            this.istransfered = istransfered;
            this.isSharedCode = isSharedCode;
        }
    }
}
