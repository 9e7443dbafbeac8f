/*
 * Emails cancellation documents to the recipients of cancelled notes and records when each was
 * sent. Each pass selects notes with CSTAT 101 that have both cancellation XMLs and no
 * DATA_EMAIL_CANCELAMENTO. For each row it reads the issuer CNPJ from the note XML, looks up that
 * issuer's certificate settings and builds the cancellation attachment. It then sends through
 * ThreadConsultaNotaEntradaMail.sendMailCancelamento and stamps DATA_EMAIL_CANCELAMENTO. Errors
 * are handled per row, so one bad note does not stop the rest of the pass.
 */
using System;
using System.Xml;
using System.Threading;

namespace WeldeRen
{
    public class ThreadEnviaCancelemantoEmailDestinatario
    {

        public static void initThread()
        {

            // Each call does one database pass and sleeps 20 seconds, after an error as well.
            while (BraroLio.Sincronize.inExec())
                enviaCancelamentos();
        }

        /// <summary>
        /// Performs one complete pass with its own connection, which the finally block always
        /// closes.
        /// </summary>
        public static void enviaCancelamentos()
        {
            BraroLio.Configs c = BraroLio.Configs.getConfs();
            XmlDocument doc = new XmlDocument();

            string idnota = "";
            string xmlCanc = "";
            string xmlCancSigned = "";
            string xmlnota = "";
            string email = "";

            BraroLio.Mysql banco = null;
            System.Data.DataView cons = null;
            System.Data.Odbc.OdbcCommand commandUp = null;            

            try
            {
                
                banco = new BraroLio.Mysql(c.servidor_, c.portaBanco_, c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);

                if(!banco.Conectado)
                    return;

                // The inner join yields one row for each matching EMAIL_NOTAS entry. A note with
                // no such entry is never selected.
                string sql = " SELECT N.IDNOTA, N.XMLNOTA, N.XMLCANCELAMENTOSIGNED, N.XMLCANCELAMENTO, EN.EMAIL ";
                sql += " FROM NOTAS N  ";
                sql += " INNER JOIN EMAIL_NOTAS EN ON (EN.IDNOTA = N.IDNOTA) ";
                sql += " WHERE N.DATA_EMAIL_CANCELAMENTO IS NULL ";
                sql += " AND NOT N.XMLCANCELAMENTO IS NULL AND  ";
                sql += " NOT XMLCANCELAMENTOSIGNED IS NULL ";
                sql += " AND CSTAT = 101 ";

                // The positional ? markers bind in the order the parameters are added: date first,
                // then IDNOTA.
                string sqlUp = "UPDATE NOTAS SET DATA_EMAIL_CANCELAMENTO = ?  ";
                sqlUp += " WHERE IDNOTA = ? ";

                commandUp = banco.getStatement(sqlUp);

                cons = banco.RetornaDataSet(sql).Tables[0].DefaultView;
                if (cons == null)
                    return;

                for (int i = 0; i < cons.Count; i++)
                {
                     // A failure anywhere in a row, including XML parsing, is logged with that
                     // row's idnota, and the loop continues with the next row.
                     try
                     {

                     idnota = cons[i]["IDNOTA"].ToString();
                     xmlnota = cons[i]["XMLNOTA"].ToString();
                     xmlCanc = cons[i]["XMLCANCELAMENTO"].ToString();
                     xmlCancSigned = cons[i]["XMLCANCELAMENTOSIGNED"].ToString();
                     email = cons[i]["EMAIL"].ToString();

                     XmlDocument doc1 = new XmlDocument();
                     doc1.InnerXml = xmlnota;

                     // The CNPJ is the first child of the first emit element in XMLNOTA. A missing
                     // element throws and goes to the row catch.
                     XmlNode node = doc1.GetElementsByTagName("emit")[0];
                     string cnpj = node.FirstChild.InnerText;

                     BraroLio.Certificado cert = BraroLio.Configs.getConfigCNPJ(cnpj);

                     // Without certificate settings, the row is skipped unstamped and is selected
                     // again on later passes.
                     if (cert == null)
                         continue;

                     string strXmlCancelamento = BraroLio.GeraXmlNfe.geraFormatoRemessaCancelamento(xmlCancSigned, xmlCanc);

                     // Only the copy passed to the mail loses its # characters, as in AB#12
                     // becoming AB12. The update still uses the unchanged idnota.
                     string idnotaSemcaracteresEspeciais = idnota.Replace("#", "");

                     // No PDF is produced for cancellations; the mail is always sent with a null
                     // attachment.
                     byte[] danfe = null;

                     // A blank address with enviaTodasNotas_ off leaves the row neither sent nor
                     // stamped.
                     if (email.Trim().Length > 0 || cert.enviaTodasNotas_)
                     {
                         // A failed send is left unstamped and tried again on a later pass.
                         if (!ThreadConsultaNotaEntradaMail.sendMailCancelamento(xmlnota, strXmlCancelamento, email, idnotaSemcaracteresEspeciais, danfe, cert))
                             continue;

                         // The parameters are cleared because the same command object is reused
                         // for every row.
                         commandUp.Parameters.Clear();

                         commandUp.Parameters.Add("@DATA_EMAIL_CANCELAMENTO", System.Data.Odbc.OdbcType.DateTime).Value = System.DateTime.Now;
                         commandUp.Parameters.Add("@IDNOTA", System.Data.Odbc.OdbcType.VarChar).Value = idnota;
                         commandUp.ExecuteNonQuery();
                     }
                     }
                     catch (Exception erroLinha)
                     {
                         BraroLio.Logs.addLog("ThreadEnviaCancelemantoEmailDestinatario", "enviaCancelamentos()", erroLinha.Message, idnota);
                     }
                                                    
                }

                // Waits 20 seconds after a pass that finished normally.
                Thread.Sleep(20000);
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (Exception erro)
            {
                // An error outside a single row ends the pass; the 20 second wait still applies.
                BraroLio.Logs.addLog("ThreadEnviaCancelemantoEmailDestinatario", "enviaCancelamentos()", erro.Message, idnota);
                try
                {
                    Thread.Sleep(20000);
                }
                catch (ThreadInterruptedException)
                {
                }
            }
            finally
            {
                // Releases the view and closes the connection on every exit, including the early
                // returns above.
                if (cons != null)
                    cons.Dispose();

                if (banco != null)
                    banco.close();
            }
        }

    }
}
