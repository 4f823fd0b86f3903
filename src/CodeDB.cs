/*
 * Maps one code to a row in a local SQLite table, with the ID assigned by the database on insert;
 * PlaqueWithMsg copies these fields into a plaque.
 */
using System;


using SQLite;


namespace Bravarel
{
    public class CodeDB
    {
        

        public CodeDB()
        {

        }

        [PrimaryKey,AutoIncrement]
        public int ID { get; set; }

        [SQLite.Indexed]
        public String Code{ get; set; }

        /// <summary>
        /// Unique makes a second insert with the same IdCodeAzure fail with a constraint error.
        /// </summary>
        [Unique]
        public String IdCodeAzure { get; set; }

        public String IdUser { get; set; }
        public String Categorie { get; set; }
        public String Pays { get; set; }

        public int Status { get; set; }
        public String isverified { get; set; }

        public int nbsharedcode { get; set; }

        public bool istransfered { get; set; }
        public bool isSharedCodeAccepted { get; set; }
        public bool isSharedCode { get; set; }
        public bool isMyCode { get; set; }

        public String PseudoUser { get; set; }
        public String PseudoUserWhoTransfered { get; set; }

        public String idUserWhoReceivedMsg { get; set; }

        public bool thisCodeIsLastSelection { get; set; }

        public String idcodeAzureSharedcode { get; set; }

        /// <summary>
        /// The index speeds queries that filter or sort by lastupdate.
        /// </summary>
        [SQLite.Indexed]
        public DateTime lastupdate { get; set; }

    }
}
