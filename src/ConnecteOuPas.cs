/*
 * Stores a signed-in session on the device as six one-line text files in the documents folder (id,
 * pseudo, registration id, mail, password, salt), and decides from them whether the user is still
 * connected. The constructor reads every file once into fields. The DataWritting* methods only
 * rewrite files, so a new instance is needed to see what they wrote. All readers are gated on the
 * id file alone. isConnected adds a server check of the stored credentials, and the registration
 * check logs out and wipes the files when the server holds a different registration id.
 */
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Bravarel
{
    public class ConnecteOuPas
    {


        /// <summary>
        /// Each field is filled once by the constructor and stays empty when its file is missing or
        /// unreadable; registrationId is the only one changed afterwards, by
        /// checkIfRegistrationIdIsTheSamAsInTheDB.
        /// </summary>
        string id = string.Empty;
        string identifiant = string.Empty;
        string registrationId = string.Empty;
        string email = string.Empty;
        string password = string.Empty;
        string salt = string.Empty;

        /// <summary>
        /// The readers are independent of each other: each opens its own file, and all of them
        /// return empty when connecteOuPas.txt is absent.
        /// </summary>
        public ConnecteOuPas()
        {
            id= DataReading();
            identifiant = DataReadingPseudo();
            registrationId = DataReadingRID();
            email = DataReadingMail();
            password = DataReadingPass();
            salt = DataReadingSalt();
        }

        /// <summary>
        /// Returns false at once, without a network call, unless id, pseudo and registration id
        /// were all loaded. Otherwise the result is the server check of the stored mail, salt and
        /// password. Those three are not tested here, so empty values reach the server as they are.
        /// </summary>
        public Task<bool> isConnected()
        {
            if (id != string.Empty && identifiant != string.Empty && registrationId != string.Empty)
            {
                return checkIfMdpHasBeenChanged();
            }
            return Task.FromResult(false);
        }

        /// <summary>
        /// Uses the same field test as isConnected but never contacts the server, so it can report
        /// true for credentials the server would reject.
        /// </summary>
        public bool isConnectedBefore()
        {
            if (id != string.Empty && identifiant != string.Empty && registrationId != string.Empty)
            {
                return true;
            }
            return false;
        }

        private async Task<bool> checkIfMdpHasBeenChanged()
        {
            // The saved credentials no longer matching the account means the password has changed.
            return await ServiceWeb.CheckAccountCredentials(email, salt, password);
        }

        /// <summary>
        /// Returns true with no server call when no email was loaded. Otherwise it compares
        /// registration ids: stored "A" against server "A" gives true. Stored "A" against server
        /// "B" logs out, clears the field, sets StaticClass.iti to "nope", deletes the session
        /// files through TheEnd and returns false.
        /// </summary>
        public async Task<bool> checkIfRegistrationIdIsTheSamAsInTheDB()
        {

            if (email != string.Empty)
            {
                // TakeCurrentMail throws when no account has this email. Nothing in this method
                // catches that.
                Account monCompte = await ServiceWeb.TakeCurrentMail(email);
                if (monCompte.registrationId != registrationId)
                {
                    // This instance keeps id, identifiant, email, password and salt in memory
                    // after the files go; isConnectedBefore now returns false only because
                    // registrationId is cleared next.
                    ServiceWeb.MobileService.Logout();
                    registrationId = string.Empty;
                    StaticClass.iti = "nope";
                    TheEnd();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The getters return values loaded at construction, or the cleared registration id, not
        /// the current file contents; no getter exposes password or salt.
        /// </summary>
        public string getId()
        {
            return this.id;
        }
        public string getIdentifiant()
        {
            return this.identifiant;
        }
        public string getRegistratonId()
        {
            return this.registrationId;
        }
        public string getEmail()
        {
            return this.email;
        }


        /// <summary>
        /// Writes id as the single line of connecteOuPas.txt, the file FileExistOrNot and every
        /// reader depend on. Both branches give the same result: the delete empties the path first,
        /// so the append-mode writer never leaves an old value above the new one. The id field
        /// itself is not updated.
        /// </summary>
        public void DataWritting(string id)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string filename = Path.Combine(path, "connecteOuPas.txt");
            if (File.Exists(filename))
            {
                File.Delete(filename);
                using (StreamWriter outputFile = new StreamWriter(filename, true))
                {
                    outputFile.WriteLine(id);
                }
            }
            else
            {
                using (StreamWriter outputFile = new StreamWriter(filename, true))
                {
                    outputFile.WriteLine(id);
                }
            }
        }

        /// <summary>
        /// Same delete-then-write pattern for connecteOuPasMail.txt; it is only read back while
        /// connecteOuPas.txt also exists.
        /// </summary>
        public void DataWrittingMail(string mail)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string filename = Path.Combine(path, "connecteOuPasMail.txt");
            if (File.Exists(filename))
            {
                File.Delete(filename);
                using (StreamWriter outputFile = new StreamWriter(filename, true))
                {
                    outputFile.WriteLine(mail);
                }
            }
            else
            {
                using (StreamWriter outputFile = new StreamWriter(filename, true))
                {
                    outputFile.WriteLine(mail);
                }
            }
        }

        /// <summary>
        /// Same pattern for connecteOuPasPass.txt; what is stored here is what
        /// checkIfMdpHasBeenChanged later sends along with the mail and salt.
        /// </summary>
        public void DataWrittingPass(string pass)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string filename = Path.Combine(path, "connecteOuPasPass.txt");
            if (File.Exists(filename))
            {
                File.Delete(filename);
                using (StreamWriter outputFile = new StreamWriter(filename, true))
                {
                    outputFile.WriteLine(pass);
                }
            }
            else
            {
                using (StreamWriter outputFile = new StreamWriter(filename, true))
                {
                    outputFile.WriteLine(pass);
                }
            }
        }

        /// <summary>
        /// Same pattern for connecteOuPasSalt.txt, read back into the salt field by the
        /// constructor.
        /// </summary>
        public void DataWrittingSalt(string salt)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string filename = Path.Combine(path, "connecteOuPasSalt.txt");
            if (File.Exists(filename))
            {
                File.Delete(filename);
                using (StreamWriter outputFile = new StreamWriter(filename, true))
                {
                    outputFile.WriteLine(salt);
                }
            }
            else
            {
                using (StreamWriter outputFile = new StreamWriter(filename, true))
                {
                    outputFile.WriteLine(salt);
                }
            }
        }

        /// <summary>
        /// Same pattern for connecteOuPasPseudo.txt, whose value becomes identifiant and must be
        /// non-empty for isConnected to reach the server.
        /// </summary>
        public void DataWrittingPseudo(string pseudo)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string filename = Path.Combine(path, "connecteOuPasPseudo.txt");
            if (File.Exists(filename))
            {
                File.Delete(filename);
                using (StreamWriter outputFile = new StreamWriter(filename, true))
                {
                    outputFile.WriteLine(pseudo);
                }
            }
            else
            {
                using (StreamWriter outputFile = new StreamWriter(filename, true))
                {
                    outputFile.WriteLine(pseudo);
                }
            }
        }
        /// <summary>
        /// Same pattern for connecteOuPasRID.txt, the local copy that is compared against the
        /// server's registration id.
        /// </summary>
        public void DataWrittingRID(string rid)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string filename = Path.Combine(path, "connecteOuPasRID.txt");
            if (File.Exists(filename))
            {
                File.Delete(filename);
                using (StreamWriter outputFile = new StreamWriter(filename, true))
                {
                    outputFile.WriteLine(rid);
                }
            }
            else
            {
                using (StreamWriter outputFile = new StreamWriter(filename, true))
                {
                    outputFile.WriteLine(rid);
                }
            }
        }


        /// <summary>
        /// Removing connecteOuPas.txt is enough to make every reader return empty. The other
        /// deletes clear the disk, the password and salt included.
        /// </summary>
        public void TheEnd()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string filename = Path.Combine(path, "connecteOuPas.txt");
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
            else
            {

            }
            filename = Path.Combine(path, "connecteOuPasMail.txt");
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
            else
            {

            }
            filename = Path.Combine(path, "connecteOuPasPseudo.txt");
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
            else
            {

            }
            filename = Path.Combine(path, "connecteOuPasRID.txt");
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
            else
            {

            }
            // Unlike the four files above, these two are deleted without an Exists test;
            // File.Delete does nothing when the named file is absent.
            File.Delete(Path.Combine(path, "connecteOuPasPass.txt"));
            File.Delete(Path.Combine(path, "connecteOuPasSalt.txt"));
        }

        /// <summary>
        /// Tests only connecteOuPas.txt; the other five files are never checked here, so this one
        /// file switches all readers on or off.
        /// </summary>
        public bool FileExistOrNot()
        {


            string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string filename = Path.Combine(path, "connecteOuPas.txt");

            if (File.Exists(filename))
            {
                return true;
            }
            else
            {
                return false;
            }


        }


        /// <summary>
        /// Returns the last non-empty line of connecteOuPas.txt, or empty when the file is absent,
        /// empty or unreadable, since every exception is swallowed. The writer stores "42" plus a
        /// newline, so ReadLine yields "42" then null, and the result is "42".
        /// </summary>
        public string DataReading()
        {
            string id = string.Empty;
            try
            {
                if (FileExistOrNot() == true)
                {
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    String filename = Path.Combine(path, "connecteOuPas.txt");
                    using (StreamReader sr = new StreamReader(filename))
                    {
                        string line;
                        // Scans to the end so a later non-empty line replaces an earlier one;
                        // blank lines are skipped and never overwrite a value.
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (line != string.Empty)
                            {
                                id = line;
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            return id;
        }

        /// <summary>
        /// Gated on the id file, not its own. If connecteOuPas.txt exists but connecteOuPasMail.txt
        /// does not, opening the reader throws, the catch swallows it, and the result is empty.
        /// </summary>
        public string DataReadingMail()
        {
            string mail = string.Empty;
            try
            {
                if (FileExistOrNot() == true)
                {
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    String filename = Path.Combine(path, "connecteOuPasMail.txt");
                    using (StreamReader sr = new StreamReader(filename))
                    {
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (line != string.Empty)
                            {
                                mail = line;
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            return mail;
        }

        /// <summary>
        /// Same last-non-empty-line rule and id-file gate, applied to the password file.
        /// </summary>
        public string DataReadingPass()
        {
            string pass = string.Empty;
            try
            {
                if (FileExistOrNot() == true)
                {
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    String filename = Path.Combine(path, "connecteOuPasPass.txt");
                    using (StreamReader sr = new StreamReader(filename))
                    {
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (line != string.Empty)
                            {
                                pass = line;
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            return pass;
        }

        /// <summary>
        /// Same rule and gate for the salt file.
        /// </summary>
        public string DataReadingSalt()
        {
            string salt = string.Empty;
            try
            {
                if (FileExistOrNot() == true)
                {
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    String filename = Path.Combine(path, "connecteOuPasSalt.txt");
                    using (StreamReader sr = new StreamReader(filename))
                    {
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (line != string.Empty)
                            {
                                salt = line;
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            return salt;
        }

        /// <summary>
        /// Same rule and gate for the pseudo file.
        /// </summary>
        public string DataReadingPseudo()
        {
            string pseudo = string.Empty;
            try
            {
                if (FileExistOrNot() == true)
                {
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    String filename = Path.Combine(path, "connecteOuPasPseudo.txt");
                    using (StreamReader sr = new StreamReader(filename))
                    {
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (line != string.Empty)
                            {
                                pseudo = line;
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            return pseudo;
        }

        /// <summary>
        /// Same rule and gate for the registration id file.
        /// </summary>
        public string DataReadingRID()
        {
            string rid = string.Empty;
            try
            {
                if (FileExistOrNot() == true)
                {
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    String filename = Path.Combine(path, "connecteOuPasRID.txt");
                    using (StreamReader sr = new StreamReader(filename))
                    {
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (line != string.Empty)
                            {
                                rid = line;
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            return rid;
        }
    }
}
