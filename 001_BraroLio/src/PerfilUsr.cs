/*
 * Holds a user's login, type, allowed CNPJ list and one boolean permission per screen action, all
 * defaulting to false. isAdmin decides admin rights from tipo alone, whatever the flags hold.
 * getSqlCnpjs turns the pipe-separated cnpjs text into a quoted, comma-separated list for SQL
 * text.
 */
using System;

namespace BraroLio
{
    public class PerfilUsr
    {
        public string usr = "";
        public string pwd = "";
        public string tipo = "";
        /// <summary>
        /// Pipe-separated list of CNPJs, for example "111|222". Empty segments are ignored by
        /// getSqlCnpjs.
        /// </summary>
        public string cnpjs = "";

        public Boolean nfeacess = false;
        public Boolean nfeimp = false;
        public Boolean nfecons = false;
        public Boolean nfexml = false;
        public Boolean nfesave = false;
        public Boolean nfemail = false;

        public Boolean cceacess = false;
        public Boolean cceimp = false;
        public Boolean ccexml = false;
        public Boolean ccesave = false; //Gravacao
        public Boolean ccemail = false;

        public Boolean resnfensu = false;
        public Boolean resnfeacess = false;
        public Boolean resnfedetail = false;
        public Boolean resnfemanifesta = false;
        public Boolean resnfexml = false;
        public Boolean resnfesave = false;

        public Boolean emailacess = false;
        public Boolean emailclear = false;

        public Boolean resvelo = false;

        /// <summary>
        /// Compares tipo with "admin" ignoring case, so "Admin" and "ADMIN" also count as admin.
        /// </summary>
        public Boolean isAdmin()
        {
            if (tipo.Equals("admin", StringComparison.OrdinalIgnoreCase))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Splits cnpjs on "|", drops empty pieces, wraps each value in single quotes and joins
        /// them with commas. For example, "111||222|" gives "'111','222'", and an empty cnpjs gives
        /// "".
        /// </summary>
        public string getSqlCnpjs()
        {
            String retorno = "";
            string[] separator = new string[] { "|" };
            string[] values = cnpjs.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < values.Length; i++)
            {
                retorno += "'" + values[i] + "'";
                if (i < values.Length - 1)
                    retorno += ",";
            }
            return retorno;
        }

    }
}
