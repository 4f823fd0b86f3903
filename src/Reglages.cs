/*
 * Keeps the app's nine settings as static strings shared by every Reglages object and stores them
 * as a text file in the device's personal folder. The parameterless constructor loads the file
 * into the statics. The constructor taking an Account writes out the current statics, so if no
 * file has been read yet, the defaults are saved. Each file line has the form Name:value, for
 * example "Sons:true". Callers change a value through its property, then pass all nine values to
 * DataWritting. GetColumnParam rereads the file and returns one raw line.
 */
using Android.OS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace Bravarel
{
    public class Reglages
    {


        /// <summary>
        /// Defaults used until a saved file is read. They are static, so a value set through any
        /// instance is seen by all.
        /// </summary>
        static string AlertesMessages = "Bing";
        static string Alertes = "true";
        static string Vibrations = "true";
        static string sons = "true";
        static string afficherAppercu = "true";
        static string texte = "12";
        static string infobulleMap = "true";
        static public string infobullePlaque = "false";
        static public string infobulleMessage = "false";

        /// <summary>
        /// Writes the values held now. The Account argument does not reach the file.
        /// </summary>
        public Reglages(Account Utilisateur)
        {
            DataWritting(alertesMessages, alertes, vibrations, sons, AfficherAppercu, Texte, infobulleMap, infobullePlaque, infobulleMessage);

        }
        public Reglages()
        {
            // The returned lines are discarded; only the static values it sets matter here.
            DataReading();
        }

        public string alertesMessages
        {
            get { return AlertesMessages; }
            set { AlertesMessages = value; }
        }

        public string alertes
        {
            get { return Alertes; }
            set { Alertes = value; }
        }
        public string Texte
        {
            get { return texte; }
            set { texte = value; }
        }

        public string AfficherAppercu
        {
            get { return afficherAppercu; }
            set { afficherAppercu = value; }
        }

        public string vibrations
        {
            get { return Vibrations; }
            set { Vibrations = value; }
        }
        public string Sons
        {
            get { return sons; }
            set { sons = value; }
        }
        public string InfobulleMap
        {
            get{ return infobulleMap; }
            set { infobulleMap = value; }
        }
        public string InfobullePlaque
        {
            get { return infobullePlaque; }
            set { infobullePlaque = value; }
        }
        public string InfobulleMessage
        {
            get { return infobulleMessage; }
            set { infobulleMessage = value; }
        }

        /// <summary>
        /// Saves the values passed in, not the statics, so callers pass the current properties to
        /// keep the other settings unchanged. Deleting first and then opening with append true
        /// leaves a file holding only these nine lines. Without the delete, append would add the
        /// new lines after the old ones.
        /// </summary>
        public void DataWritting( string alerteMessage, string alertes, string vibrations, string sons, string afficherAppercu, string texte, string infoBullesMap, string infoBullesPlaque, string infoBullesMessage)
        {
            //On detecte la totalité du chemin d'acces à notre dossier personnel du device
            string folder = System.Environment.
                            GetFolderPath(System.Environment.SpecialFolder.Personal);

            //On crée un fichier texte nommé "mesReglages.txt" dans le dossier specifié
            string filePath = System.IO.Path.Combine(folder, "mesReglages.txt");

            //On détermine si le fichié existe déjà
            if (System.IO.File.Exists(filePath))
            {
                //Si il existe on le supprime
                System.IO.File.Delete(filePath);

                //on le ré-écrit avec les infos que l'on donne en parametre
                using (StreamWriter writer = new StreamWriter(filePath, true))
                {
                    writer.WriteLine("AlertesMessage:" + alerteMessage);
                    writer.WriteLine("Alertes:" + alertes);
                    writer.WriteLine("Vibrations:" + vibrations);
                    writer.WriteLine("Sons:" + sons);
                    writer.WriteLine("AfficherAppercu:" + afficherAppercu);
                    writer.WriteLine("Texte:" + texte);
                    writer.WriteLine("InfoBulleMap:" + infoBullesMap);
                    writer.WriteLine("InfoBullePlaque:" + infoBullesPlaque);
                    writer.WriteLine("InfoBulleMessage:" + infoBullesMessage);
                }
            }
            else
            {
                //Sinon on l'écrit directement
                using (StreamWriter writer = new StreamWriter(filePath, true))
                {
                    writer.WriteLine("AlertesMessage:" + alerteMessage);
                    writer.WriteLine("Alertes:" + alertes);
                    writer.WriteLine("Vibrations:" + vibrations);
                    writer.WriteLine("Sons:" + sons);
                    writer.WriteLine("AfficherAppercu:" + afficherAppercu);
                    writer.WriteLine("Texte:" + texte);
                    writer.WriteLine("InfoBulleMap:" + infoBullesMap);
                    writer.WriteLine("InfoBullePlaque:" + infoBullesPlaque);
                    writer.WriteLine("InfoBulleMessage:" + infoBullesMessage);
                }
            }
        }

        /// <summary>
        /// Returns the whole last line containing paramName, prefix included, or an empty string if
        /// there is none or the file can't be read. Matching is by substring, so "Alertes" also
        /// matches "AlertesMessage:Bing", but "Alertes:true" comes later in the file and wins.
        /// Calling this also reloads the statics from the file.
        /// </summary>
        public string GetColumnParam(string paramName)
        {
            String textParam = String.Empty;

            List<string> params_ = DataReading();
            for (int i = 0; i < params_.Count; i++)
            {
                if (params_[i].Contains(paramName))
                {
                    textParam = params_[i];
                }
            }
            return textParam;
        }
        public List<string> DataReading()
        {
            List<string> result = new List<string>();
            try
            {
                // Any error, such as a missing file or a line with no colon, ends reading in the
                // empty catch. The lines read so far are returned, and values not yet reached keep
                // their previous contents.
                string folder = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                //On lit le fichier texte nommé "mesReglages.txt" dans le dossier specifié
                string filePath = System.IO.Path.Combine(folder, "mesReglages.txt");

                string line;
                using (StreamReader reader = new StreamReader(filePath))
                {
                    while ((line = reader.ReadLine()) != null)
                    {
                        result.Add(line);
                        if (line.Contains("AlertesMessage"))
                        {
                            // Split(':')[1] keeps only the text between the first and second
                            // colon, so "Texte:12" gives "12".
                            alertesMessages = line.Split(':')[1];
                        }
                        // The colon keeps this test from matching the "AlertesMessage:" line,
                        // where "Alertes" is followed by "M".
                        if (line.Contains("Alertes:"))
                        {
                            alertes = line.Split(':')[1];
                        }
                        if (line.Contains("Vibrations"))
                        {
                            vibrations = line.Split(':')[1];
                        }
                        if (line.Contains("AlertesMessage"))
                        {
                            alertesMessages = line.Split(':')[1];
                        }
                        if (line.Contains("Sons"))
                        {
                            Sons = line.Split(':')[1];
                        }

                        if (line.Contains("AfficherAppercu"))
                        {
                            AfficherAppercu = line.Split(':')[1];
                        }
                        if (line.Contains("Texte"))
                        {
                            Texte = line.Split(':')[1];
                        }
                        if (line.Contains("InfoBulleMap"))
                        {
                            InfobulleMap = line.Split(':')[1];
                        }
                        if (line.Contains("InfoBullePlaque"))
                        {
                            InfobullePlaque = line.Split(':')[1];
                        }
                        if (line.Contains("InfoBulleMessage"))
                        {
                            InfobulleMessage = line.Split(':')[1];
                        }
                    }
                }
            }
            catch { }
            return result;
        }


        /// <summary>
        /// Produces the same "true"/"false" spelling that the file and checkbox code compare
        /// against.
        /// </summary>
        public static string BoolToSTring(bool value)
        {
            string result = "false";
            if (value)
            {
                result = "true";
            }
            return result;
        }

        /// <summary>
        /// Only the exact lowercase "true" gives true. "True", null and the empty string all give
        /// false.
        /// </summary>
        public static bool SringToBool(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return value == "true";
            }
            return false;
        }

    }
}
