/*
 * Keeps a local record of which CNPJs are enabled in the liberacao table, with key, date and
 * counter stored AES-encrypted over ODBC. getListaHabilitaçãoCNPJs asks a SOAP service about each
 * configured certificate's CNPJ. On an answer of 1 it rewrites that CNPJ's row with today's date
 * and a zero counter. cnpjAtivado checks that a row exists, and updateTentativa grows the counter
 * by the days elapsed and deletes the row once the counter passes 4. Each database method opens
 * and closes its own connection and logs its failures instead of throwing them.
 */
using BraroLio.CNPJHabilitado;
using System;
using System.Data.Odbc;
using System.Linq;
using System.Net;
using System.Text;

namespace BraroLio
{
    /// <summary>
    /// Result for one configured certificate. CNPJ_ and razao_ are copied from the certificate as
    /// stored, and liberado_ is ATIVO, INATIVO, INEXISTENTE or ERRO. ex_ holds the exception
    /// message only in the ERRO case.
    /// </summary>
    public class listaCNPJ_STATUS
    {
        public String CNPJ_ = "";
        public String razao_ = "";
        public string liberado_ = "";
        public string ex_ = "";

        public listaCNPJ_STATUS()
        {

        }
    }
    public class Habilitacao
    {
        /// <summary>
        /// Assigned to the service client on every call to getListaHabilitaçãoCNPJs, so a new value
        /// takes effect on the next call.
        /// </summary>
        public static string URL_ = "http://ws.example/ws-server/serviceClienteNfe";
        /// <summary>
        /// Adds the days elapsed since the stored date to an enabled CNPJ's counter and removes the
        /// row once the total exceeds 4. A CNPJ with no row is left alone. Any failure, including a
        /// date or number that does not parse, is logged and the row stays as it was.
        /// </summary>
        public static void updateTentativa(String cnpj, String msgex)
        {
            Configs cfgs = Configs.getConfs();
            OdbcCommand cmdr = null;
            String SQL = "";
            try
            {
                Mysql conn = new Mysql(cfgs.servidor_, cfgs.portaBanco_, cfgs.banco_, cfgs.usuario_, cfgs.senha_, cfgs.protocoloBanco_);
                // The CNPJ loses its '.', '-' and '/' before encryption, so a formatted CNPJ and a
                // bare one map to the same key. The query compares encrypted bytes, so it finds
                // the row only when Cripto yields the same bytes for the same text.
                Byte[] c1 = Cripto.EncryptStringToBytes_Aes(cnpj.Replace(".", "").Replace("-", "").Replace("/", ""));
                Byte[] dataAux = new byte[500];
                Byte[] contadorAux = new byte[500];
                Byte[] data;
                Byte[] contador;

                SQL = "select c1, c2, c3 from liberacao where c1 = " + "?";
                cmdr = conn.getStatement(
                        SQL);
                cmdr.Parameters.Clear();
                cmdr.Parameters.Add("@c1", OdbcType.VarBinary, c1.Length).Value = c1;
                OdbcDataReader dr = cmdr.ExecuteReader();
                if (dr.HasRows && dr.Read())
                {
                    // GetBytes copies at most 500 bytes into the scratch buffers and returns the
                    // count copied. That count sizes the exact arrays handed to decryption.
                    long retval = dr.GetBytes(dr.GetOrdinal("c2"), 0, dataAux, 0, 500);
                    long retval2 = dr.GetBytes(dr.GetOrdinal("c3"), 0, contadorAux, 0, 500);

                    data = new byte[retval];
                    contador = new byte[retval2];

                    Array.Copy(dataAux, data, retval);
                    Array.Copy(contadorAux, contador, retval2);

                    String cc2 = Cripto.DecryptStringFromBytes_Aes(data);
                    String cc3 = Cripto.DecryptStringFromBytes_Aes(contador);

                    // Example: a row inserted on day D holds counter 0. A call on D+2 gives 0+2 =
                    // 2 and saves it. Because c2 still holds D, a call on D+3 gives 2+3 = 5, which
                    // exceeds 4 and deletes the row. DateTime.Parse uses the current culture,
                    // which must read the dd/MM/yyyy text written on insert.
                    DateTime d1 = DateTime.Today;
                    DateTime d2 = DateTime.Parse(cc2);
                    int d3 = Convert.ToInt32(cc3);
                    TimeSpan diferenca = d1.Subtract(d2);
                    d3 = d3 + diferenca.Days;

                    // The delete receives the plain CNPJ because deleteHabilitacaoInBanco encrypts
                    // it itself. updateContadorInBanco instead takes the already encrypted key and
                    // counter.
                    if (d3 > 4)
                        deleteHabilitacaoInBanco(cnpj.
                            Replace(".", "").
                            Replace("-", "").Replace("/", ""));
                    else
                        updateContadorInBanco(c1, Cripto.EncryptStringToBytes_Aes(
                            d3.ToString()
                            ), msgex
                        );
                }
                dr.Dispose();
                cmdr.Dispose();
                conn.close();

            }
            catch (Exception e)
            {
                Logs.addLog("Habilitacao", "updateTentativa()", e.Message);
            }
        }
        /// <summary>
        /// Returns true when at least one row matches the encrypted, punctuation-free CNPJ. No row,
        /// or any error (which is logged), yields false.
        /// </summary>
        public static bool cnpjAtivado(String cnpj)
        {
            Configs cfgs = Configs.getConfs();
            OdbcCommand cmdr = null;
            String SQL = null;
            Boolean ret = false;
            try
            {
                Mysql conn = new Mysql(cfgs.servidor_, cfgs.portaBanco_, cfgs.banco_, cfgs.usuario_, cfgs.senha_, cfgs.protocoloBanco_);
                Byte[] c1 = Cripto.EncryptStringToBytes_Aes(cnpj.Replace(".", "").Replace("-", "").Replace("/", ""));
                SQL = "select c1 from liberacao where c1 = ?";
                cmdr = conn.getStatement(
                        SQL);
                cmdr.Parameters.Clear();
                cmdr.Parameters.Add("@c1", OdbcType.VarBinary, c1.Length).Value = c1;
                OdbcDataReader dr = cmdr.ExecuteReader();
                if (dr.HasRows)
                    ret = true;
                dr.Dispose();
                cmdr.Dispose();
                conn.close();
                return ret;
            }
            catch (Exception e)
            {
                Logs.addLog("Habilitacao", "cnpjAtivado()", e.Message);
                return false;
            }
        }
        /// <summary>
        /// Queries the service once per certificate in cfgs.certs and returns one entry per
        /// certificate, in the same order. It returns null if setup fails before the array exists,
        /// and a partly filled array if a failure escapes the loop.
        /// </summary>
        public static listaCNPJ_STATUS[] getListaHabilitaçãoCNPJs()
        {
            listaCNPJ_STATUS[] vRet = null;
            Configs cfgs = Configs.getConfs();
            try
            {
                ClienteNfeServiceImplService ws = new ClienteNfeServiceImplService();
                ws.Url = URL_;
                // Int32.MaxValue milliseconds is about 24.8 days, which in practice leaves the
                // request without a time limit.
                ws.Timeout = Int32.MaxValue;
                if (cfgs.usaProxy_)
                {
                    // The true argument makes requests to local addresses bypass the proxy.
                    var proxyObject = new WebProxy("http://" + cfgs.endProxy_ + ":" + cfgs.portaProxy_, true);
                    var networkCredentials = new NetworkCredential(cfgs.userProxy_, cfgs.senhaProxy_);
                    proxyObject.Credentials = networkCredentials;
                    ws.Proxy = proxyObject;
                }
                vRet = new listaCNPJ_STATUS[cfgs.certs.Length];

                int z = 0;
                foreach (Certificado cert in cfgs.certs)
                {
                    String vRetStr = "";
                    vRet[z] = new listaCNPJ_STATUS();
                    vRet[z].CNPJ_ = cert.cnpjCliente_;
                    vRet[z].razao_ = cert.razaoCliente_;

                    // Each certificate gets its own try, so a failed call or a non-numeric answer
                    // marks only that entry ERRO and the loop moves on.
                    try
                    {
                        vRetStr = ws.processar(cert.cnpjCliente_.Replace(".", "")
                            .Replace("-", "").Replace("/", ""));
                        // Only 1 stores the CNPJ as enabled and restarts its counter. 0 reports
                        // INATIVO without touching an existing row, and -1 or any other number
                        // reports INEXISTENTE. A failure inside insertHabilitacaoInBanco is logged
                        // there and does not turn the entry into ERRO.
                        switch (Convert.ToInt32(vRetStr))
                        {
                            case 1:
                                vRet[z].liberado_ = "ATIVO";
                                insertHabilitacaoInBanco(vRet[z].CNPJ_.Replace(".", "")
                                    .Replace("-", "").Replace("/", ""));
                                break;
                            case 0:
                                vRet[z].liberado_ = "INATIVO";
                                break;
                            case -1:
                                vRet[z].liberado_ = "INEXISTENTE";
                                break;
                            default:
                                vRet[z].liberado_ = "INEXISTENTE";
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        vRet[z].liberado_ = "ERRO";
                        vRet[z].ex_ = ex.Message;
                    }
                    z++;
                }

                return vRet;
            }
            catch (Exception e)
            {
                Logs.addLog("Habilitacao", "getListaHabilitaçãoCNPJs()", e.Message);
                return vRet;
            }

        }
        /// <summary>
        /// Replaces any row for the CNPJ with a fresh one holding today's date as dd/MM/yyyy and a
        /// counter of "0", all encrypted. Delete and insert run without a transaction, so if the
        /// insert fails after the delete, the CNPJ is left with no row.
        /// </summary>
        public static void insertHabilitacaoInBanco(String cnpj)
        {
            Configs cfgs = Configs.getConfs();
            OdbcCommand cmdr = null;
            String SQL = null;
            try
            {
                Mysql conn = new Mysql(cfgs.servidor_, cfgs.portaBanco_, cfgs.banco_, cfgs.usuario_, cfgs.senha_, cfgs.protocoloBanco_);
                Byte[] c1 = Cripto.EncryptStringToBytes_Aes(cnpj.Replace(".", "")
                    .Replace("-", "").Replace("/", ""));
                Byte[] c2 = Cripto.EncryptStringToBytes_Aes(DateTime.Now.ToString("dd/MM/yyyy"));
                Byte[] c3 = Cripto.EncryptStringToBytes_Aes("0");

                SQL = "delete from liberacao where c1 = ?";
                cmdr = conn.getStatement(
                        SQL);
                cmdr.Parameters.Clear();
                cmdr.Parameters.Add("@c1", OdbcType.VarBinary, c1.Length).Value = c1;
                cmdr.ExecuteNonQuery();
                cmdr.Dispose();

                SQL = "insert into liberacao (c1, c2, c3) values (?, ?, ?)";
                cmdr = conn.getStatement(
                        SQL);
                cmdr.Parameters.Clear();
                cmdr.Parameters.Add("@c1", OdbcType.VarBinary, c1.Length).Value = c1;
                cmdr.Parameters.Add("@c2", OdbcType.VarBinary, c2.Length).Value = c2;
                cmdr.Parameters.Add("@c3", OdbcType.VarBinary, c3.Length).Value = c3;
                cmdr.ExecuteNonQuery();
                cmdr.Dispose();
                conn.close();
            }
            catch (Exception e)
            {
                Logs.addLog("Habilitacao", "insertHabilitacaoInBanco()", e.Message);
            }

        }
        /// <summary>
        /// Removes every row whose encrypted key matches the punctuation-free CNPJ. Finding no
        /// matching row is not an error.
        /// </summary>
        public static void deleteHabilitacaoInBanco(String cnpj)
        {
            Configs cfgs = Configs.getConfs();
            OdbcCommand cmdr = null;
            String SQL = null;
            try
            {
                Mysql conn = new Mysql(cfgs.servidor_, cfgs.portaBanco_, cfgs.banco_, cfgs.usuario_, cfgs.senha_, cfgs.protocoloBanco_);
                Byte[] c1 = Cripto.EncryptStringToBytes_Aes(cnpj.Replace(".", "")
                    .Replace("-", "").Replace("/", ""));
                
                SQL = "delete from liberacao where c1 = ?";
                cmdr = conn.getStatement(
                        SQL);
                cmdr.Parameters.Clear();
                cmdr.Parameters.Add("@c1", OdbcType.VarBinary, c1.Length).Value = c1;
                cmdr.ExecuteNonQuery();
                cmdr.Dispose();

                conn.close();
            }
            catch (Exception e)
            {
                Logs.addLog("Habilitacao", "deleteHabilitacaoInBanco()", e.Message);
            }
        }
        /// <summary>
        /// Writes a new encrypted counter and the message into ex for an existing row and leaves
        /// the date in c2 unchanged. That is why updateTentativa keeps counting days from the
        /// original date.
        /// </summary>
        private static void updateContadorInBanco(Byte[] c1, Byte[] c3, String msgex)
        {
            Configs cfgs = Configs.getConfs();
            OdbcCommand cmdr = null;
            String SQL = null;
            try
            {
                Mysql conn = new Mysql(cfgs.servidor_, cfgs.portaBanco_, cfgs.banco_, cfgs.usuario_, cfgs.senha_, cfgs.protocoloBanco_);
                SQL = "update liberacao set c3 = ?, ex = ? where c1 = ?";
                cmdr = conn.getStatement(
                        SQL);
                // ODBC binds '?' markers by position, so parameters must be added in the SQL's
                // order c3, ex, c1; their names play no part.
                cmdr.Parameters.Clear();
                cmdr.Parameters.Add("@c3", OdbcType.VarBinary, c1.Length).Value = c3;
                cmdr.Parameters.AddWithValue("@ex", msgex);
                cmdr.Parameters.Add("@c1", OdbcType.VarBinary, c1.Length).Value = c1;
                cmdr.ExecuteNonQuery();
                cmdr.Dispose();
                conn.close();
            }
            catch (Exception e)
            {
                Logs.addLog("Habilitacao", "updateContadorInBanco()", e.Message);
            }
        }
        public static Boolean podeRodar()
        {
            return true;
        }
        public static void verificaExpiracao(String cnpj)
        {
            Configs cfgs = Configs.getConfs();
            OdbcCommand cmdr = null;
            String SQL = null;
            try
            {
                Mysql conn = new Mysql(cfgs.servidor_, cfgs.portaBanco_, cfgs.banco_, cfgs.usuario_, cfgs.senha_, cfgs.protocoloBanco_);
                Byte[] c1 = Cripto.EncryptStringToBytes_Aes(cnpj.Replace(".", "").Replace("-", "").Replace("/", ""));
                SQL = "select c1, c2, c3 from liberacao where c1 = " + "?";
                cmdr = conn.getStatement(
                        SQL);
                cmdr.Parameters.Clear();
                cmdr.Parameters.Add("@c1", OdbcType.VarBinary, c1.Length).Value = c1;
                OdbcDataReader dr = cmdr.ExecuteReader();
                cmdr.Dispose();
                conn.close();
            }
            catch (Exception e)
            {
                Logs.addLog("Habilitacao", "verificaExpiracao()", e.Message);
            }
        }
    }
}
