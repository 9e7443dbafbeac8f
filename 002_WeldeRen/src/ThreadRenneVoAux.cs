/*
 * Decides, for each certificate in the configuration, whether to generate new requests for
 * distributed NF-e through NfeDestinada.geraArquivosdePedidodeNfeDestinada. initThread repeats
 * initRenneVoAux while Sincronize.inExec() holds. Each pass opens one connection, checks the
 * cnpjnsu row for every certificate's CNPJ, waits five minutes and closes the connection in
 * finally.
 */
using BraroLio;
using System;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using System.Threading;

namespace WeldeRen
{
    public class ThreadRenneVoAux
    {
        #region initThread()
        public static void initThread()
        {
            while (Sincronize.inExec())
            {
                initRenneVoAux();
            }

        }
        #endregion

        #region initRenneVoAux()

        public static void initRenneVoAux()
        {
            Configs c = null;
            string strSql = "";
            Mysql banco = null;
            try
            {
                c = Configs.getConfs();

                banco = new Mysql(c.servidor_, System.Convert.ToString(c.portaBanco_), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);

                foreach (Certificado cer in c.certs)
                {
                    // The MySQL and PostgreSQL forms differ only in date arithmetic. In both, roda
                    // is 1 when DHRESP is more than one hour in the past.
                    if (c.protocoloBanco_.ToUpper().Contains("MYSQL"))
                        strSql = " SELECT cnpj, ultnsu,  case when timestamp(ADDDATE(current_timestamp, INTERVAL -1 HOUR)) > timestamp(DHRESP) then 1 else 0 end as roda " +
                                  " FROM cnpjnsu ";
                    else if (c.protocoloBanco_.ToUpper().Contains("POSTGRESQL"))
                        strSql = " SELECT cnpj, ultnsu,  case when cast((NOW() -INTERVAL '1' HOUR) as timestamp) > cast(DHRESP as timestamp) then 1 else 0 end as roda " +
                                  " FROM cnpjnsu ";

                    strSql = strSql + " WHERE cnpj in (?)";
                    strSql += " group by cnpj, ultnsu, DHRESP";
                    OdbcCommand com = banco.getStatement(strSql);
                    // Punctuation is stripped before matching, so 12.345.678/0001-95 is looked up
                    // as 12345678000195.
                    com.Parameters.AddWithValue("@cnpj", cer.cnpjCliente_.Replace(".", "").Replace("/", "").Replace("-", "").Trim());
                    DataSet ds = new DataSet();
                    using (OdbcDataAdapter adapter = new OdbcDataAdapter(com))
                        adapter.Fill(ds);
                    com.Dispose();
                    DataView dataview = ds.Tables[0].DefaultView;
                    if (dataview.Count > 0)
                    {
                        // Only the first row counts. When roda is 0, nothing is generated for this
                        // CNPJ until an hour after DHRESP.
                        if (dataview[0]["roda"].ToString().Trim().Equals("1"))
                            NfeDestinada.geraArquivosdePedidodeNfeDestinada(c, cer, dataview[0]["cnpj"].ToString(), dataview[0]["ultnsu"].ToString());
                    }
                    else
                    {
                        // A CNPJ with no cnpjnsu row starts from NSU "0".
                        NfeDestinada.geraArquivosdePedidodeNfeDestinada(c, cer, cer.cnpjCliente_.Replace(".", "").Replace("/", "").Replace("-", "").Trim(), "0");
                    }
                    dataview.Dispose();
                }
                //sleeps a cada 5 minutos
                Thread.Sleep(1000 * 60 * 5);
            }
            catch (System.Threading.ThreadInterruptedException)
            {

            }
            catch (Exception ex)
            {
                Logs.addLog("ThreadRenneVoAux", "initThread()", ex.Message);
                // After a failure, the next pass starts in five seconds instead of five minutes.
                Thread.Sleep(1000 * 5);
            }
            finally
            {
                if (banco != null)
                    banco.close();
            }
        }
        #endregion
    }
}
