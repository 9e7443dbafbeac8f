/*
 * Reads and writes the MDF-e settings kept in the mdfe_config table. Each getter opens its own
 * Mysql connection from registros.getConfs() and selects one column. It returns the first row's
 * value as a string, or a fixed default when the table has no rows. The finally block releases the
 * view and the connection even on the early default return. Getters do not catch errors, so
 * database failures reach the caller. gravaDados replaces the table's contents with one row of all
 * five settings. It reports failure as a returned message instead of an exception.
 */
using System;
using BraroLio;

namespace JalsaTo.cls_Manifesto
{
    public class ConfiguracoesMDF
    {
        public static string getModelo()
        {
            Mysql banco = null;
            System.Data.DataView dv = null;
            try
            {
                regConfig r = registros.getConfs();
                banco = new Mysql(r.servidor_, r.porta_.ToString(), r.banco_, r.usuario_,
                r.senha_, r.protocoloBanco_);
                // Only row 0 is read. gravaDados deletes every row before inserting one, which
                // keeps that row the only one.
                dv = banco.RetornaDataSet("SELECT modelo FROM mdfe_config").Tables[0].DefaultView;
                // An empty table yields the built-in default "58" rather than an error.
                if (dv.Count == 0)
                    return "58";
                // A NULL column arrives as DBNull, whose ToString() gives an empty string, not the
                // default.
                return dv[0]["modelo"].ToString();
            }
            finally
            {
                // This also runs after the return statements above, so an early default still
                // closes the connection.
                if (dv != null) dv.Dispose();
                if (banco != null)
                    banco.close();
            }
        }
        public static string getSerie()
        {
            Mysql banco = null;
            System.Data.DataView dv = null;
            try
            {
                regConfig r = registros.getConfs();
                banco = new Mysql(r.servidor_, r.porta_.ToString(), r.banco_, r.usuario_,
                r.senha_, r.protocoloBanco_);
                dv = banco.RetornaDataSet("SELECT serie FROM mdfe_config").Tables[0].DefaultView;
                // The default serie when no configuration row exists is "1".
                if (dv.Count == 0)
                    return "1";
                return dv[0]["serie"].ToString();
            }
            finally
            {
                if (dv != null) dv.Dispose();
                if (banco != null)
                    banco.close();
            }
        }
        public static string getTipoEmitente()
        {
            Mysql banco = null;
            System.Data.DataView dv = null;
            try
            {
                regConfig r = registros.getConfs();
                banco = new Mysql(r.servidor_, r.porta_.ToString(), r.banco_, r.usuario_,
                r.senha_, r.protocoloBanco_);
                dv = banco.RetornaDataSet("SELECT tipoemitente FROM mdfe_config").Tables[0].DefaultView;
                // The default tipoemitente is "2", unlike the other getters' "1".
                if (dv.Count == 0)
                    return "2";
                return dv[0]["tipoemitente"].ToString();
            }
            finally
            {
                if (dv != null) dv.Dispose();
                if (banco != null)
                    banco.close();
            }
        }
        public static string getModalidadeTransporte()
        {
            Mysql banco = null;
            System.Data.DataView dv = null;
            try
            {
                regConfig r = registros.getConfs();
                banco = new Mysql(r.servidor_, r.porta_.ToString(), r.banco_, r.usuario_,
                r.senha_, r.protocoloBanco_);

                dv = banco.RetornaDataSet("SELECT modalidadetransporte FROM mdfe_config").Tables[0].DefaultView;
                // The default modalidadetransporte when the table is empty is "1".
                if (dv.Count == 0)
                    return "1";
                return dv[0]["modalidadetransporte"].ToString();
            }
            finally
            {
                if (dv != null) dv.Dispose();
                if (banco != null)
                    banco.close();
            }
        }
        public static string getFormaEmissao()
        {
            Mysql banco = null;
            System.Data.DataView dv = null;
            try
            {
                regConfig r = registros.getConfs();
                banco = new Mysql(r.servidor_, r.porta_.ToString(), r.banco_, r.usuario_,
                r.senha_, r.protocoloBanco_);

                dv = banco.RetornaDataSet("SELECT formaemissao FROM mdfe_config").Tables[0].DefaultView;
                // The default formaemissao when the table is empty is "1".
                if (dv.Count == 0)
                    return "1";
                return dv[0]["formaemissao"].ToString();
            }
            finally
            {
                if (dv != null) dv.Dispose();
                if (banco != null)
                    banco.close();
            }
        }

        public static String gravaDados(string modelo, string serie,
        string tipoemitente, String modalidadetransporte,
        String formaemissao)
        {
            Mysql banco = null;
            System.Data.Odbc.OdbcCommand comm = null;
            try
            {
                string sql;
                regConfig r = registros.getConfs();
                banco = new Mysql(r.servidor_, r.porta_.ToString(), r.banco_, r.usuario_,
                r.senha_, r.protocoloBanco_);
                // Every existing row is removed first, so the table holds exactly the one row
                // inserted below.
                comm = banco.getStatement("DELETE FROM mdfe_config");
                comm.ExecuteNonQuery();
                // comm is reused for the insert, so this first command must be disposed here. The
                // finally block only sees the last command.
                comm.Dispose();
                sql = " INSERT INTO mdfe_config ";
                sql += " (modelo, serie, tipoemitente, modalidadetransporte, formaemissao)";
                sql += " values ";
                // ODBC binds ? markers by position and ignores the @ names. The AddWithValue calls
                // must therefore stay in the same order as the column list.
                sql += " (?, ?, ?, ?, ?) ";
                comm = banco.getStatement(sql);
                comm.Parameters.AddWithValue("@modelo", modelo);
                comm.Parameters.AddWithValue("@serie", serie);
                comm.Parameters.AddWithValue("@tipoemitente", tipoemitente);
                comm.Parameters.AddWithValue("@modalidadetransporte", modalidadetransporte);
                comm.Parameters.AddWithValue("@formaemissao", formaemissao);
                comm.ExecuteNonQuery();
                comm.Dispose();
                return null;
            }
            catch (Exception x)
            {
                // Any failure comes back as the exception's message text, while success returns
                // null. Callers tell the two apart by checking for null.
                return x.Message;
            }
            finally
            {
                if (comm != null) comm.Dispose();
                if (banco != null)
                    banco.close();
            }
        }
    }
}
