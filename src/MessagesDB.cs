/*
 * A sqlite-net row for one chat message kept in the local database, with helpers that parse its
 * send date for display and convert it to the Message type used for notifications. The conversion
 * carries over six fields; the row id, Azure id, recipient, sent flag and display fields are left
 * out.
 */
using System;
using SQLite;

namespace Bravarel
{
    public class MessagesDB
    {
        public MessagesDB()
        {
        }

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        /// <summary>
        /// The unique index makes SQLite reject a second row that repeats an existing
        /// idMessageInAzureDb.
        /// </summary>
        [Unique]
        public string idMessageInAzureDb { get; set; }

        [Indexed]
        public string codeDiscussion { get; set; }
        public string contenuMessage { get; set; }

        [Indexed]
        public string idUtilisateur { get; set; }
        public string Pseudo { get; set; }
        public string dateenvoie { get; set; }
        public string idrecepteur { get; set; }

        [Indexed]
        public string pays { get; set; }
        public string date_ajout_utc { get; set; }
        public Boolean CreateOnSending { get; set; }
        //Data
        public string type { get; set; }
        //new Data for texting activity listView
        public float heightbubble { get; set; }
        public Boolean showdate { get; set; }
        public Boolean msgsent { get; set; }
        public string uniquephoneid { get; set; }

        public Boolean sharedcode { get; set; }

        /// <summary>
        /// Parses dateenvoie with a fixed day/month/year pattern and a culture chosen from
        /// StaticClass.langueTel; a null or unparsable value returns DateTime.MinValue instead of
        /// throwing.
        /// </summary>
        public DateTime GetLastMessageDate()
        {
            //On renvoie la bonne date en fonction de la langue
            String pattern = "dd/MM/yyyy HH:mm:ss";//Recuperation la mise en forme de la date de l'enregistrement
            System.Globalization.CultureInfo provider;
            if (StaticClass.langueTel == "en")
            {
                provider = new System.Globalization.CultureInfo("en-US");
            }
            else
            {
                provider = new System.Globalization.CultureInfo("fr-FR");
            }
            if (dateenvoie == null)
            {
                return new DateTime();
            }
            try
            {
                DateTime resultat = DateTime.ParseExact(dateenvoie, pattern, provider);
                // ParseExact returns a DateTime of Unspecified kind, which ToLocalTime treats as
                // UTC, so the stored string is read as UTC and shifted to device time.
                resultat = resultat.ToLocalTime();
                return resultat;
            }
            catch
            {
                return new DateTime();
            }
        }

        public string GetLastMessageDateForBoiteMail()
        {
            DateTime resultat = GetLastMessageDate();
            // "t" is the current culture's short time pattern, so only hours and minutes appear; a
            // failed parse shows as midnight.
            return resultat.ToString("t");
        }

        public Message convertMessageDBToMessage()
        {
            return new Message()
            {
                IdPlaque = codeDiscussion,
                Contenu = contenuMessage,
                DateEnvoi = dateenvoie,
                IdUtilisateur = idUtilisateur,
                Pseudo = Pseudo,
                Type = type
            };
        }
    }
}
