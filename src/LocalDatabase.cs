using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SQLite;

namespace Bravarel
{
    /// <summary>
    /// The phone's own SQLite database (a file in the Personal folder) over the tables CodeDB,
    /// DiscussionDB and MessagesDB. A discussion is keyed by its Pays: the code's service id and the
    /// other user's id.
    /// </summary>
    public class LocalDatabase
    {
        private static LocalDatabase instance;
        private readonly SQLiteConnection db;

        public static LocalDatabase Instance
        {
            get { return instance ?? (instance = new LocalDatabase()); }
        }

        private LocalDatabase()
        {
            db = new SQLiteConnection(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Bravarel.db3"));
            db.CreateTable<CodeDB>();
            db.CreateTable<DiscussionDB>();
            db.CreateTable<MessagesDB>();
        }

        /// <summary>
        /// The signed-in user's own codes among the rows stored for that user.
        /// </summary>
        public List<CodeDB> getAllCodeSavedInsideLocalDBBelongsToUser()
        {
            string me = ServiceWeb.Utilisateur.id;
            return db.Table<CodeDB>().Where(c => c.isMyCode && c.idUserWhoReceivedMsg == me).ToList();
        }

        public List<CodeDB> getAllCodeSavedInsideLocalDBDontBelongToUser()
        {
            string me = ServiceWeb.Utilisateur.id;
            return db.Table<CodeDB>().Where(c => !c.isMyCode && c.idUserWhoReceivedMsg == me).ToList();
        }

        public CodeDB getCodeDB(string idcodeazure)
        {
            return db.Table<CodeDB>().Where(c => c.IdCodeAzure == idcodeazure).FirstOrDefault();
        }

        /// <summary>
        /// The code's text, from the codes or else from a discussion of it; empty when unknown.
        /// </summary>
        public string getCodeUsingItsID(string idCodeAzure)
        {
            return getCodeDB(idCodeAzure)?.Code ?? db.Table<DiscussionDB>().Where(d => d.idCodeAzure == idCodeAzure).FirstOrDefault()?.Code ?? string.Empty;
        }

        public void addNewCodeInsideCodeDB(string code, string idCodeAzure, int status, string idUser, string categorie, string pays, int nbsharedcode, bool istransfered,
            bool isSharedCodeAccepted, bool isMyCode, string idUserWhoReceivedMsg, bool thisCodeIsLastSelection, string isverified, bool isSharedCode, string idcodeAzureSharedcode)
        {
            db.Insert(new CodeDB
            {
                Code = code,
                IdCodeAzure = idCodeAzure,
                Status = status,
                IdUser = idUser,
                Categorie = categorie,
                Pays = pays,
                nbsharedcode = nbsharedcode,
                istransfered = istransfered,
                isSharedCodeAccepted = isSharedCodeAccepted,
                isMyCode = isMyCode,
                idUserWhoReceivedMsg = idUserWhoReceivedMsg,
                thisCodeIsLastSelection = thisCodeIsLastSelection,
                isverified = isverified,
                isSharedCode = isSharedCode,
                idcodeAzureSharedcode = idcodeAzureSharedcode,
                lastupdate = DateTime.UtcNow
            });
        }

        public void updateCodeDB(CodeDB code)
        {
            db.Update(code);
        }

        /// <summary>
        /// True when a discussion of this code holds messages not read yet.
        /// </summary>
        public bool isDisucssionUnread(string idCodeAzure)
        {
            return db.Table<DiscussionDB>().Where(d => d.idCodeAzure == idCodeAzure && !d.lu).Count() > 0;
        }

        /// <summary>
        /// The discussions of a code, the one with the latest message first.
        /// </summary>
        public List<DiscussionDB> getListOfAllDiscussionWithCode(string code)
        {
            return db.Table<DiscussionDB>().Where(d => d.Code == code).ToList()
                .OrderByDescending(d => DateTime.ParseExact(d.lastMsgDate, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture)).ToList();
        }

        /// <summary>
        /// The Pays of the discussion of this code with this user; empty when there is none.
        /// </summary>
        public string checkIfConversationExistsInDB(string idcodeazure, string idEnvoyeur)
        {
            return db.Table<DiscussionDB>().Where(d => d.idCodeAzure == idcodeazure && d.IdInterlocuteur == idEnvoyeur).FirstOrDefault()?.Pays ?? string.Empty;
        }

        public DiscussionDB getDiscussionDB(string pays)
        {
            return db.Table<DiscussionDB>().Where(d => d.Pays == pays).FirstOrDefault();
        }

        /// <summary>
        /// The discussion of this code with this user, made (read, with no message yet) when absent.
        /// </summary>
        public DiscussionDB addNewDiscussionDB(string code, string idCodeAzure, string idInterlocuteur, string pseudoInterlocuteur, bool isShared)
        {
            DiscussionDB discussion = getDiscussionDB(idCodeAzure + "_" + idInterlocuteur);
            if (discussion == null)
            {
                discussion = new DiscussionDB
                {
                    Pays = idCodeAzure + "_" + idInterlocuteur,
                    Code = code,
                    idCodeAzure = idCodeAzure,
                    IdInterlocuteur = idInterlocuteur,
                    PseudoInterlocuteur = pseudoInterlocuteur,
                    idAccountConnected = ServiceWeb.Utilisateur.id,
                    isSharedDiscussionDB = isShared,
                    status = 1,
                    lu = true,
                    lastMsg = string.Empty,
                    lastMsgDate = DateTime.UtcNow.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture)
                };
                db.Insert(discussion);
            }
            return discussion;
        }

        public void updateDiscussionDB(DiscussionDB discussion)
        {
            db.Update(discussion);
        }

        public void updateAllDiscussionStatusUsingCodeIduserconnectedAndNotDeleted(int status, string idcode)
        {
            db.Execute("UPDATE DiscussionDB SET status = ? WHERE idCodeAzure = ?", status, idcode);
        }

        public void deletediscussoonNotCodeUsingPays(string pays, string idCodeAzure)
        {
            db.Table<DiscussionDB>().Delete(d => d.Pays == pays && d.idCodeAzure == idCodeAzure);
        }

        /// <summary>
        /// Stores a message and makes it the preview of its discussion. An empty service id is kept
        /// as null, since that column is unique.
        /// </summary>
        public MessagesDB addNewMsgInsideMessagesDB(string codeDiscussion, string idMessageInAzureDb, string contenuMessage, string idUtilisateur, string pseudo, string dateenvoie,
            string idrecepteur, string pays, string date_ajout_utc, bool createOnSending, string type, float heightbubble, bool showdate, bool msgsent)
        {
            MessagesDB message = new MessagesDB
            {
                codeDiscussion = codeDiscussion,
                idMessageInAzureDb = string.IsNullOrEmpty(idMessageInAzureDb) ? null : idMessageInAzureDb,
                contenuMessage = contenuMessage,
                idUtilisateur = idUtilisateur,
                Pseudo = pseudo,
                dateenvoie = dateenvoie,
                idrecepteur = idrecepteur,
                pays = pays,
                date_ajout_utc = date_ajout_utc,
                CreateOnSending = createOnSending,
                type = type,
                heightbubble = heightbubble,
                showdate = showdate,
                msgsent = msgsent
            };
            db.Insert(message);
            db.Execute("UPDATE DiscussionDB SET lastMsg = ?, lastMsgDate = ?, lastMsgType = ? WHERE Pays = ?", contenuMessage, dateenvoie, type, pays);
            return message;
        }

        public void updateMessagesDB(MessagesDB message)
        {
            db.Update(message);
        }

        public bool isMessageStored(string idMessageInAzureDb)
        {
            return db.Table<MessagesDB>().Where(m => m.idMessageInAzureDb == idMessageInAzureDb).Count() > 0;
        }

        public MessagesDB getLastMessageAddedForDiscussionDB(string pays)
        {
            return db.Table<MessagesDB>().Where(m => m.pays == pays).OrderByDescending(m => m.ID).FirstOrDefault();
        }

        /// <summary>
        /// The latest count messages of a discussion, newest first.
        /// </summary>
        public List<MessagesDB> getListOfAllMessagesForCodeAndIdInterlocuteur(string pays, int count)
        {
            return db.Table<MessagesDB>().Where(m => m.pays == pays).OrderByDescending(m => m.ID).Take(count).ToList();
        }

        /// <summary>
        /// The messages this user wrote here that the backend has not taken yet.
        /// </summary>
        public List<MessagesDB> getMessagesNotSent()
        {
            string me = ServiceWeb.Utilisateur.id;
            return db.Table<MessagesDB>().Where(m => m.CreateOnSending && !m.msgsent && m.idUtilisateur == me).OrderBy(m => m.ID).ToList();
        }

        public void deleteAllMessageUsingPays(string pays)
        {
            db.Table<MessagesDB>().Delete(m => m.pays == pays);
        }

        public void updateMessageByChangingType(string newType, string pays, string oldType)
        {
            db.Execute("UPDATE MessagesDB SET type = ? WHERE pays = ? AND type = ?", newType, pays, oldType);
        }
    }
}
