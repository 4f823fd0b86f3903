/*
 * Adds a last message, an ownership flag, a read flag and the local row id to a Plaque. The CodeDB
 * constructor copies a stored row field by field, and the other constructor fills only the fields
 * a listing needs. Under DataContract rules, the four added properties carry no DataMember, so a
 * data-contract serializer leaves them out.
 */
using System;
using System.Runtime.Serialization; 

namespace Bravarel
{
    [DataContract]
    public class PlaqueWithMsg : Plaque
    {
        public String lastMsg { get; set; }
        public bool isMyCode { get; set; }

        /// <summary>
        /// Fields not passed keep their defaults: lastMsg stays null and isMyCode stays false.
        /// </summary>
        public PlaqueWithMsg(String code, String pays, String idUtilisateur, String identifiant, int status, bool msgread) 
        {
            this.plaque = code;
            this.pays = pays;
            this.idUtilisateur = idUtilisateur;
            this.pseudo = identifiant;
            this.status = status;
            this.msgRead = msgread;
        }


        public PlaqueWithMsg() 
        { 
        
        }

        public PlaqueWithMsg(CodeDB p) 
        {
            this.id = p.IdCodeAzure;
            this.isverified=p.isverified;
            // The update time is reset to empty, because CodeDB holds no server timestamp.
            this.__updatedAt=String.Empty;
            this.categorie=p.Categorie;
            this.pays=p.Pays;
            this.plaque=p.Code;
            this.idUtilisateur=p.IdUser;
            this.pseudo=p.PseudoUser;
            this.status=p.Status;
            this.nbsharedcode=p.nbsharedcode;
            this.istransfered=p.istransfered;
            this.userwhotransfered=p.PseudoUserWhoTransfered;
            this.isSharedCode = p.isSharedCode;
            this.isSharedCodeAccepted = p.isSharedCodeAccepted;
            this.isMyCode = p.isMyCode;
            // A plaque built from a stored row always starts as read.
            this.msgRead = true;
            this.idCodeAzureSharedCode = p.idcodeAzureSharedcode;
            // idCodeDB keeps the local SQLite ID, while id holds IdCodeAzure.
            this.idCodeDB = p.ID;
        
        }

        public bool msgRead { get; set; }

        public int idCodeDB 
        { get; set; }
    }
}
