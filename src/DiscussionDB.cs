using System;
using System.Collections.Generic;
using SQLite;


namespace Bravarel
{
    /// <summary>
    /// One local conversation row. Pays is unique, so there is exactly one row per Pays value, and
    /// messages are looked up by it.
    /// </summary>
    public class DiscussionDB
    {
        public DiscussionDB()
        {
        }

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public string idAccountConnected { get; set; }

        public string PseudoInterlocuteur { get; set; }

        [Indexed]
        public string Code { get; set; }

        [Indexed]
        public string IdInterlocuteur { get; set; }

        [Unique]
        public string Pays { get; set; }

        public int status { get; set; }

        public Boolean lu { get; set; }
        public Boolean isverified { get; set; }
        public string DraftMessage { get; set; }
        public Boolean hasCreated { get; set; }

        //Added the 22/08/2016
        public String idCodeAzure { get; set; }
        public String lastMsg { get; set; }
        public String lastMsgDate { get; set; }
        public String lastMsgType { get; set; }
        public Boolean isSharedDiscussionDB { get; set; }
        /// <summary>
        /// Permet de récuperer la date de mise à jour du message pour une discussion (pour l'affichage dans la mailbox activity)
        /// </summary>
        /// <returns></returns>
        public string getLastMessageDateForDiscussion()
        {
            LocalDatabase db = LocalDatabase.Instance;
            MessagesDB dernierMessage = db.getLastMessageAddedForDiscussionDB(Pays);
            return dernierMessage.GetLastMessageDate().ToString();
        }

        public string getTypeLastMessageForDiscussion()
        {
            LocalDatabase db = LocalDatabase.Instance;
            MessagesDB dernierMessage = db.getLastMessageAddedForDiscussionDB(Pays);
            return dernierMessage.type;
        }

        public MessagesDB getLastMessageForDiscussion()
        {
            LocalDatabase db = LocalDatabase.Instance;
            return db.getLastMessageAddedForDiscussionDB(Pays);

        }

        /// <summary>
        /// Returns at most nbmessagetoreturn messages, 50 by default.
        /// </summary>
        public List<MessagesDB> getMessagesGavenAnNumber(int nbmessagetoreturn=50)
        {
            //On renvoie les derniers messages de la conversation dans un ordre décroissant (les derniers messages arrivant en premier) pour ensuite les afficher de manière proper
            LocalDatabase db = LocalDatabase.Instance;
            return db.getListOfAllMessagesForCodeAndIdInterlocuteur(Pays, nbmessagetoreturn); //retourne les derniers messages
        }
    }
}
