/*
 * Holds a state/municipality code/name record and offers static lookups on the CODIGOSMUNICIPIOS
 * table. Each public lookup reads connection settings from BraroLio.registros.getConfs, opens a
 * new BraroLio.Mysql, runs one SELECT and closes the connection in a finally block, so no
 * connection or state is shared between calls. Text arguments pass through SqlTexto and numeric
 * arguments through SqlNumero before being concatenated into the SQL.
 */
using System;
using System.Collections.Generic;

namespace JalsaTo
{
    public class Municipios
    {
        private String uf_;
        private String cmun_;
        private String xmun_;

        public String UF { get { return uf_; } set { uf_=value; } }
        public String cMun { get { return cmun_; } set { cmun_ = value; } }
        public String xMun { get { return xmun_; } set { xmun_ = value; } }

        /**
         * construtor
         **/
        public Municipios(String uf, String cmun, String xmun)
        { 
            UF = uf;
            cMun = cmun;
            xMun = xmun;
        }

        /**
         * escapa um valor texto para uso entre aspas simples no SQL
         **/
        private static string SqlTexto(string valor)
        {
            // A null value becomes an empty literal, so a lookup by a null state name searches for
            // NOMEUF = ''.
            if (valor == null)
                return "";
            // Backslashes are doubled and single quotes doubled, so for example a\b'c becomes
            // a\\b''c and stays inside the surrounding quotes.
            return valor.Replace("\\", "\\\\").Replace("'", "''");
        }

        /**
         * converte um valor para número inteiro no SQL, ou NULL se inválido
         **/
        private static string SqlNumero(string valor)
        {
            long numero;
            // Any integer text the invariant culture accepts is re-formatted, so only digits and a
            // sign reach the SQL: " 35 " becomes 35, while "35a", "" or null give NULL, and a
            // comparison with NULL matches no rows.
            if (long.TryParse(valor, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out numero))
                return numero.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return "NULL";
        }

        /**
         * método para retornar os ufs 
         **/
        public static System.Data.DataView ObterListaUFS()
        {
            BraroLio.Mysql bd = null;

            try
            {
                BraroLio.regConfig cfg = BraroLio.registros.getConfs();
                bd = new BraroLio.Mysql(cfg.servidor_, cfg.porta_.ToString(), cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                
                // The return value is computed before the finally block closes the connection.
                return bd.RetornaDataSet("SELECT DISTINCT CODIGOUF, NOMEUF FROM CODIGOSMUNICIPIOS ORDER BY NOMEUF").Tables[0].DefaultView;
            }
            finally
            {
                // bd stays null if reading the settings or the constructor throws; the exception
                // still reaches the caller.
                if (bd != null)
                    bd.close();
            }
        }

        /**
         * método para retornar uma lista de ufs dos municipios
         **/
        public static List<Municipios> ObterListUF()
        {
            BraroLio.Mysql bd = null;
            System.Collections.Generic.List<Municipios> lista = new System.Collections.Generic.List<Municipios>();

            try
            {
                BraroLio.regConfig cfg = BraroLio.registros.getConfs();
                bd = new BraroLio.Mysql(cfg.servidor_, cfg.porta_.ToString(), cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);


                // Only the state name is selected, so no codes are available for the records built
                // below.
                System.Data.DataView dv = bd.RetornaDataSet("SELECT DISTINCT NOMEUF FROM CODIGOSMUNICIPIOS ORDER BY NOMEUF").Tables[0].DefaultView;

                for (int i = 0; i < dv.Count; i++)
                {
                    // All three fields get the same upper-cased state name, e.g. a row "Bahia"
                    // yields UF, cMun and xMun all equal to "BAHIA"; ToUpper uses the current
                    // culture.
                    lista.Add(new Municipios(dv[i]["NOMEUF"].ToString().ToUpper(), dv[i]["NOMEUF"].ToString().ToUpper(), dv[i]["NOMEUF"].ToString().ToUpper()));
                }

                dv.Dispose();

                return lista;
            }
            finally
            {
                if (bd != null)
                    bd.close();
            }
        }

        /**
         * método para retornar lista de municipios
         **/
        public static List<string> ObterListaMunicipiosByUF(string UF)
        {
            BraroLio.Mysql bd = null;
            System.Collections.Generic.List<string> lista = new System.Collections.Generic.List<string>();

            try
            {
                BraroLio.regConfig cfg = BraroLio.registros.getConfs();
                bd = new BraroLio.Mysql(cfg.servidor_, cfg.porta_.ToString(), cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);


                // The state name is matched as text after escaping; the returned names are
                // upper-cased below, but the input is not.
                System.Data.DataView dv = bd.RetornaDataSet("SELECT DISTINCT NOMEMUNICIPIO FROM CODIGOSMUNICIPIOS  WHERE NOMEUF = '" + SqlTexto(UF) + "' ORDER BY NOMEMUNICIPIO").Tables[0].DefaultView;

                for (int i = 0; i < dv.Count; i++)
                    lista.Add(dv[i]["NOMEMUNICIPIO"].ToString().ToUpper());

                dv.Dispose();

                return lista;
            }
            finally
            {
                if (bd != null)
                    bd.close();
            }
        }

        /**
         * método para retornar lista de municipios
         **/
        public static System.Data.DataView ObterListaMunicipios(string codUF)
        {
            BraroLio.Mysql bd = null;

            try
            {
                BraroLio.regConfig cfg = BraroLio.registros.getConfs();
                bd = new BraroLio.Mysql(cfg.servidor_, cfg.porta_.ToString(), cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                // codUF goes through SqlNumero, so a non-numeric code produces WHERE CODIGOUF =
                // NULL and an empty view instead of a malformed query.
                return bd.RetornaDataSet("SELECT DISTINCT CODIGOMUNICIPIO, NOMEMUNICIPIO FROM CODIGOSMUNICIPIOS  WHERE CODIGOUF = " + SqlNumero(codUF) + " ORDER BY NOMEMUNICIPIO").Tables[0].DefaultView;
            }
            finally
            {
                if (bd != null)
                    bd.close();
            }
        }

        /**
         * cobnsulta na tabela de municípios se retorna o nome do Estado
         * a partir de um codigo de munícipio
         * **/
        public static string ObterUFbyCodigoMunicipio(string codMunicipio)
        {
            
            BraroLio.Mysql bd = null;

            try
            {
                BraroLio.regConfig cfg = BraroLio.registros.getConfs();
                bd = new BraroLio.Mysql(cfg.servidor_, cfg.porta_.ToString(), cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);


                // Only the first matching row is read; the name is returned as stored, without the
                // upper-casing the list methods apply.
                System.Data.DataView dv = bd.RetornaDataSet("SELECT nomeuf FROM codigosmunicipios WHERE  codigomunicipio = " + SqlNumero(codMunicipio)).Tables[0].DefaultView;
                // An unknown or non-numeric municipality code yields no rows and therefore an
                // empty string.
                if (dv.Count > 0)
                    return dv[0]["nomeuf"].ToString();
                else
                    return "";
            }
            finally
            {
                if (bd != null)
                    bd.close();
            }
        }
    }
}
