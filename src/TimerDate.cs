using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Android.Util;


namespace Bravarel
{
    /// <summary>
    /// Holds a start date and a counter in memory and stores each as a single "name : value" line,
    /// in timer.txt and compteur.txt in the Personal folder.
    /// </summary>
    public class TimerDate
    {
        private DateTime dateDebut;
        private int compteur = 0;
        public int Compteur { get { return compteur; } set { compteur = value;} }
        public DateTime DateDebut { get { return dateDebut; } set { dateDebut = value; } }
     
        public TimerDate (DateTime dateDebut)
        {
            this.dateDebut = dateDebut;
        }

        public TimerDate()
        {
        }

        /// <summary>
        /// Save the starting date of the counter
        /// </summary>
        /// <param name="dateDebut"> Starting date</param>
        public void DataWritting(string dateDebut)
        {
            // An empty argument keeps the in-memory date, yet the file still gets the raw
            // argument. The resulting "date debut : " line is skipped by DataReading. A non-empty
            // string that DateTime.Parse rejects throws before the file is touched.
            if (dateDebut != string.Empty)
                this.dateDebut = DateTime.Parse(dateDebut);

            string FolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            var fichier = Path.Combine(FolderPath, "timer.txt");
            // The file is deleted before the append-mode writer opens it, so it always ends up
            // with exactly one line.
            if (File.Exists(fichier))
            {
                File.Delete(fichier);
                using (StreamWriter outputFile = new StreamWriter(fichier, true))
                {
                    outputFile.WriteLine("date debut : " + dateDebut);
                }
            }
            else
            {
                using (StreamWriter outputFile = new StreamWriter(fichier, true))
                {
                    outputFile.WriteLine("date debut : " + dateDebut);
                }
            }
        }

        /// <summary>
        /// Remove the file timer.txt from the personal folder
        /// </summary>
        public void TheEnd()
        {
            // Only timer.txt is removed here; compteur.txt and the in-memory values are left as
            // they are.
            string FolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            var fichier = Path.Combine(FolderPath, "timer.txt");
            if (File.Exists(fichier))
                File.Delete(fichier);
            else
                return;
        }

        /// <summary>
        /// Save the counter value in the personal folder file compteur.txt
        /// </summary>
        /// <param name="compteur">the counter value</param>
        public void DataWrittingCompteur(string compteur)
        {
            // A value that does not parse sets the in-memory counter to 0, while the raw string is
            // still written to the file.
            Int32.TryParse(compteur, out this.compteur);
            string FolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            var fichier = Path.Combine(FolderPath, "compteur.txt");
            if (File.Exists(fichier))
            {
                File.Delete(fichier);
                using (StreamWriter outputFile = new StreamWriter(fichier, true))
                {
                    outputFile.WriteLine("compteur : " + compteur);
                }
            }
            else
            {
                using (StreamWriter outputFile = new StreamWriter(fichier, true))
                {
                    outputFile.WriteLine("compteur : " + compteur);
                }
            }
        }

        /// <summary>
        /// Returns the value of the parameter passed as argument.
        /// Reads the personal folder file timer.txt in order to recover its counting date.
        /// </summary>
        /// <param name="paramName">Name of the parameter to be retrieved</param>
        /// <returns>The value of the parameter passed as argument</returns>
        public string GetColumnParam(string paramName)
        {
            string val = string.Empty;
            List<string> lignes = DataReading();
            
            for (int i = 0; i < lignes.Count; i++)
            {
                if (lignes[i].Contains(paramName) && lignes[i] != string.Empty)
                  val =  lignes[i].Substring(paramName.Length + 3);//Prendre le date time entier
            }
            return val;
           
        }

        /// <summary>
        /// Returns the value of the parameter passed as argument.
        /// Reads the personal folder file compteur.txt in order to recover the counter value.
        /// </summary>
        /// <param name="paramName">Name of the parameter to be retrieved</param>
        /// <returns>The value of the parameter passed as argument</returns>
        public string GetColumnParamCompteur(string paramName)
        {
            string val = string.Empty;
            List<string> lignes = DataReadingCompteur();
            
            for (int i = 0; i < lignes.Count; i++)
            {
                if (lignes[i].Contains(paramName) && lignes[i] != string.Empty)
                  val =  lignes[i].Substring(paramName.Length + 3);
            }
            return val;
           
        }

        /// <summary>
        /// Read the personal folder file timer.txt to retrieve the starting date
        /// </summary>
        /// <returns>List of all the lines of the file (only one)</returns>
        public List<string> DataReading()
        {
            string Ligne;
            List<string> lignes = new List<string>();
            // A missing or unreadable file yields an empty list instead of an exception.
            try
            {
                string FolderPath = System.Environment.GetFolderPath
                (System.Environment.SpecialFolder.Personal);
                var fichier = Path.Combine(FolderPath, "timer.txt");
                using (StreamReader inputFile = new StreamReader(fichier))
                {
                    while ((Ligne = inputFile.ReadLine()) != null)
                    {
                        // A line written with an empty value is skipped, so GetColumnParam then
                        // returns an empty string.
                        if (Ligne != "date debut : ")
                            lignes.Add(Ligne);
                    }
                }
            }
            catch
            {
            }
            return lignes;
        }

        /// <summary>
        /// Read the personal folder file compteur.txt to retrieve the counter value
        /// </summary>
        /// <returns>List of all the lines of the file (only one)</returns>
        public List<string> DataReadingCompteur()
        {
            string Ligne;
            List<string> lignes = new List<string>();
            try
            {
                string FolderPath = System.Environment.GetFolderPath
                (System.Environment.SpecialFolder.Personal);
                var fichier = Path.Combine(FolderPath, "compteur.txt");
                using (StreamReader inputFile = new StreamReader(fichier))
                {
                    while ((Ligne = inputFile.ReadLine()) != null)
                    {
                        // The line written for an empty counter value is skipped, so
                        // GetColumnParamCompteur then returns an empty string.
                        if (Ligne != "compteur : ")
                            lignes.Add(Ligne);
                    }
                }
            }
            catch
            {
            }
            return lignes;
        }
    }
}
