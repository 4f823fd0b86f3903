using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Bravarel
{
    /// <summary>
    /// Moves messages between the phone and the backend once the network is back: sends the ones
    /// written offline and stores the ones received meanwhile.
    /// </summary>
    public class EnvoieMessage
    {
        public static EnvoieMessage Instance { get; } = new EnvoieMessage();

        private EnvoieMessage()
        {
        }

        /// <summary>
        /// Sends every message written here and not sent yet; a message counts as sent on the
        /// backend's "Message Sent".
        /// </summary>
        public async Task letSendMessages()
        {
            ServiceWeb.Utilisateur.id = string.IsNullOrEmpty(ServiceWeb.Utilisateur.id) ? new ConnecteOuPas().getId() : ServiceWeb.Utilisateur.id;
            foreach (MessagesDB m in LocalDatabase.Instance.getMessagesNotSent())
            {
                await sendMessage(m);
            }
        }

        /// <summary>
        /// Sends one stored message written here; it counts as sent on the backend's "Message Sent".
        /// </summary>
        public async Task sendMessage(MessagesDB m)
        {
            ServiceWeb sw = ServiceWeb.Instance;
            Message message = m.convertMessageDBToMessage();
            message.idCodeAzure = m.codeDiscussion;
            message.shared = m.sharedcode;
            JToken reply = await sw.SendMessagePrivate(message, m.idrecepteur, m.uniquephoneid);
            if (sw.Parse(reply, "message").Contains("Message Sent"))
            {
                m.msgsent = true;
                LocalDatabase.Instance.updateMessagesDB(m);
            }
        }

        /// <summary>
        /// Fetches the user's messages from the backend and stores the ones not stored yet, with
        /// their code and discussion (marked unread), then clears them on the backend. Returns
        /// those new messages.
        /// </summary>
        public async Task<List<MessagesDB>> getAllMessageReceivedSinceThenBoiteMailAcitvityOn()
        {
            LocalDatabase db = LocalDatabase.Instance;
            string me = ServiceWeb.Utilisateur.id;
            List<MessagesDB> received = new List<MessagesDB>();
            foreach (Message m in await ServiceWeb.GetAllMyMessage(me))
            {
                if (db.isMessageStored(m.Id))
                {
                    continue;
                }
                if (db.getCodeDB(m.IdPlaque) == null)
                {
                    Plaque p = await ServiceWeb.Instance.GetPlaqueById(m.IdPlaque);
                    if (p != null && p.id != null)
                    {
                        db.addNewCodeInsideCodeDB(p.plaque, p.id, p.status, p.idUtilisateur, p.categorie, p.pays, p.nbsharedcode, false, false, p.idUtilisateur == me, me, false, p.isverified, m.shared, string.Empty);
                    }
                }
                DiscussionDB discussion = db.addNewDiscussionDB(db.getCodeUsingItsID(m.IdPlaque), m.IdPlaque, m.IdUtilisateur, m.Pseudo, m.shared);
                received.Add(db.addNewMsgInsideMessagesDB(m.IdPlaque, m.Id, m.Contenu, m.IdUtilisateur, m.Pseudo, m.DateEnvoi, me, discussion.Pays,
                    DateTime.UtcNow.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture), false, m.Type, 0, false, true));
                discussion = db.getDiscussionDB(discussion.Pays);
                discussion.lu = false;
                db.updateDiscussionDB(discussion);
            }
            ServiceWeb.DeleteDAllMessage(me);
            return received;
        }
    }
}
