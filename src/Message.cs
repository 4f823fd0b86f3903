using System;

namespace Bravarel
{
    /// <summary>
    /// A message as the backend's Message table holds it (Id is the key, IdRecepteur the receiver)
    /// and as notifications list it. Two messages with the same code, sender, date, type and content
    /// are equal, so a notification lists a message once.
    /// </summary>
    public class Message
    {
        public string Id;
        public string IdPlaque;
        public string idCodeAzure;
        public string Contenu;
        public string DateEnvoi;
        public string IdUtilisateur;
        public string Pseudo;
        public string IdRecepteur;
        public string Type;
        public bool shared;
        public string audioelement;
        public string idMessage;
        public string dateViewed;

        public Message()
        {
        }

        public override bool Equals(object obj)
        {
            return obj is Message m && m.IdPlaque == IdPlaque && m.IdUtilisateur == IdUtilisateur && m.DateEnvoi == DateEnvoi && m.Type == Type && m.Contenu == Contenu;
        }

        public override int GetHashCode()
        {
            return (IdPlaque + IdUtilisateur + DateEnvoi + Contenu).GetHashCode();
        }
    }
}
