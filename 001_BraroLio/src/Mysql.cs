/*
 * Wraps one ODBC connection, opened in the constructor, with helpers that run SQL text on it.
 * Failures go through the OnError event, whose built-in handler stores the message for
 * UltimaMensagemDeErro. The constructor then rethrows, and the helpers return null, or -1 for
 * ExecutaSQL. Callers such as Habilitacao use getStatement for parameterized commands and call
 * close when done.
 */
using System;
using System.Data.Odbc;
using System.Data;
namespace BraroLio
{
    public class Mysql
    {
        /// <summary>
        /// Set true only after Open succeeds.
        /// </summary>
        private Boolean _CONECTADO = false;
        public OdbcConnection _CONN;
        private String _ULTIMO_MSG_ERRO;

        public delegate void OnError_EVENTHANDLER(Exception ex);

        public event OnError_EVENTHANDLER OnError;

        /// <summary>
        /// DRIVER is the ODBC driver name placed in the connection string. "SQL Native Client" gets
        /// server, database, uid and Pwd with no port. Any other driver gets uid, PASSWORD,
        /// database and port. Server and database names are lowercased in both forms.
        /// </summary>
        public Mysql(
            String SERVIDOR,
            String PORTA,
            String DATABASE,
            String USUARIO,
            String SENHA,
            String DRIVER
            )
        {
            // Subscribing the built-in handler before anything can fail keeps OnError non-null, so
            // the OnError(e) calls in the catches do not throw themselves.
            OnError += new OnError_EVENTHANDLER(mysql_OnError);

            try
            {
                String strcon = "";
                if (DRIVER.Equals("SQL Native Client"))
                    strcon = "DRIVER={" + DRIVER +
                        "};server=" + SERVIDOR.ToLower() +
                        ";database=" + DATABASE.ToLower() +
                        ";uid=" + USUARIO + ";Pwd=" + SENHA + ";";
                else
                    strcon = "DRIVER={" + DRIVER +
                        "};server=" + SERVIDOR.ToLower() + ";uid=" + USUARIO + ";PASSWORD=" + SENHA +
                        ";database=" + DATABASE.ToLower() +
                        ";port=" + PORTA;

                _CONN = new OdbcConnection(strcon);
                // ConnectionTimeout is in seconds, so Int32.MaxValue leaves opening with no
                // practical time limit.
                _CONN.ConnectionTimeout = Int32.MaxValue;
                _CONN.Open();
                _CONECTADO = true;
            }
            catch (Exception e)
            {
                _CONECTADO = false;
                OnError(e);
                // After the message is recorded the exception is rethrown, so a caller never
                // receives an object whose connection failed to open.
                throw;
            }
        }

        public Boolean Conectado
        {
            get { return _CONECTADO; }
        }

        public String UltimaMensagemDeErro
        {
            get { return _ULTIMO_MSG_ERRO; }
        }

        /// <summary>
        /// The helpers from here through ExecutaSQL run raw SQL text without parameters. On failure
        /// they pass the exception to OnError and return null, or -1 for ExecutaSQL, with the
        /// reason left in UltimaMensagemDeErro.
        /// </summary>
        public DataSet RetornaDataSet(String SQL)
        {
            try
            {
                DataSet ds = new DataSet();
                OdbcDataAdapter da = new OdbcDataAdapter(SQL, _CONN);

                da.Fill(ds);

                return ds;
            }
            catch (Exception e)
            {
                OnError(e);
            }
            return null;
        }

        public OdbcDataAdapter RetornaDataAdapter(String SQL)
        {
            try
            {
                OdbcDataAdapter da = new OdbcDataAdapter(SQL, _CONN);

                return da;
            }
            catch (Exception e)
            {
                OnError(e);
            }
            return null;
        }

        public OdbcDataReader RetornaDataReader(String SQL)
        {
            try
            {
                OdbcCommand cmd = new OdbcCommand(SQL, _CONN);

                return cmd.ExecuteReader();
            }
            catch (Exception e)
            {
                OnError(e);
            }
            return null;
        }

        public String RetornaString(String SQL)
        {
            try
            {
                OdbcCommand cmd = new OdbcCommand(SQL, _CONN);
                return Convert.ToString(cmd.ExecuteScalar());
            }
            catch (Exception e)
            {
                OnError(e);
            }
            return null;
        }

        public int ExecutaSQL(String SQL)
        {
            try
            {
                OdbcCommand cmd = new OdbcCommand(SQL, _CONN);
                return cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                OnError(e);
                return -1;
            }
        }

        public void close()
        {
            _CONN.Close();
            _CONN.Dispose();
        }

        /// <summary>
        /// Returns an unexecuted command on this connection for callers that bind '?' parameters
        /// themselves. The caller disposes the command, and close should come after the command and
        /// any reader are finished.
        /// </summary>
        public OdbcCommand getStatement(String SQL)
        {
            return new OdbcCommand(SQL, _CONN);
        }

        private void mysql_OnError(Exception ex)
        {
            _ULTIMO_MSG_ERRO = ex.Message;
        }
    }
}
