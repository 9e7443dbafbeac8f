using System;
using System.Data;
using System.Data.Odbc;
using BraroLio;

namespace JalsaTo.cls
{
    /// <summary>
    /// Parameterised SQL (markers ?) on a connection of bellelin.conf opened for each call; errors are thrown.
    /// </summary>
    public static class Banco
    {
        public static DataTable consulta(string sql, params object[] valores)
        {
            DataTable dt = new DataTable();
            executa(sql, valores, dt);
            return dt;
        }

        public static int executa(string sql, params object[] valores)
        {
            return executa(sql, valores, null);
        }

        /// <summary>
        /// With dt the rows read fill it (and 0 is returned); without, the count of rows changed.
        /// </summary>
        private static int executa(string sql, object[] valores, DataTable dt)
        {
            regConfig r = registros.getConfs();
            if (r == null)
                throw new Exception("Parâmetros de banco não definidos!");
            Mysql banco = new Mysql(r.servidor_, r.porta_.ToString(), r.banco_, r.usuario_, r.senha_, r.protocoloBanco_);
            try
            {
                using (OdbcCommand c = banco.getStatement(sql))
                {
                    foreach (object v in valores)
                        c.Parameters.AddWithValue("?", v ?? DBNull.Value);
                    if (dt != null)
                    {
                        new OdbcDataAdapter(c).Fill(dt);
                        return 0;
                    }
                    return c.ExecuteNonQuery();
                }
            }
            finally
            {
                banco.close();
            }
        }
    }
}
