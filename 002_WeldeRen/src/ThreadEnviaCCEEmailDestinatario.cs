/*
 * Emails correction letter events to the recipients of their notes and records when each one was
 * sent. Each pass opens its own database connection and selects events with CSTAT_CC 135 and no
 * DATA_EMAIL whose note already has a protocol response. For each row it reads the issuer CNPJ
 * from the signed XML, finds that issuer's certificate settings and builds the note and event XML.
 * It then sends the mail and stamps DATA_EMAIL on the event, so the row is not selected on later
 * passes. The connection is closed in finally, and each pass ends with a 20 second wait.
 */
using System;
using System.Xml;
using System.Threading;

namespace WeldeRen
{
    public class ThreadEnviaCCEEmailDestinatario
    {
        public static void initThread()
        {

            while (BraroLio.Sincronize.inExec())
                enviaCCeEmail();
        }

        /// <summary>
        /// Performs one complete pass. Every exit path goes through the finally block, which
        /// releases the view and the connection.
        /// </summary>
        public static void enviaCCeEmail()
        {
            BraroLio.Configs c = BraroLio.Configs.getConfs();
            XmlDocument doc = new XmlDocument();

            string idnota = "";
            string idevento = "";
            string xmlContigencia = "";
            string xmlProcRet = "";
            string email = "";

            BraroLio.Mysql banco = null;
            System.Data.DataView cons = null;
            System.Data.Odbc.OdbcCommand commandUp = null;            

            try
            {
                
                banco = new BraroLio.Mysql(c.servidor_, c.portaBanco_, c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);

                // An early return here skips the 20 second sleep, so initThread tries to connect
                // again at once.
                if(!banco.Conectado)
                    return;

                string sql = "";

                // The two queries differ only in how the LIKE pattern is concatenated: + for SQL
                // Native Client, concat() for the other servers. The pattern matches EMAIL_NOTAS
                // rows whose IDNOTA contains the event's IDNOTA.
                if (c.protocoloBanco_.Equals("SQL Native Client"))
                {
                    sql = " SELECT E.EMAIL, C.IDNOTA, C.IDEVENTO, N.XMLASSINADO, N.XMLPROCRET FROM EMAIL_NOTAS E ";
                    sql += " INNER JOIN CARTA_CORRECAO C ON (E.IDNOTA LIKE '%'+ C.IDNOTA +'%' ";
                    sql += " AND C.CSTAT_CC = 135 "; //evento vinculado
                    sql += " AND DATA_EMAIL IS NULL) ";
                    sql += " INNER JOIN NOTAS N ON (N.IDNOTA = E.IDNOTA AND NOT N.XMLPROCRET IS NULL)";
                }
                else
                {
                    sql = " SELECT E.EMAIL, C.IDNOTA, C.IDEVENTO, N.XMLASSINADO, N.XMLPROCRET FROM EMAIL_NOTAS E ";
                    sql += " INNER JOIN CARTA_CORRECAO C ON (E.IDNOTA LIKE concat(concat('%',C.IDNOTA),'%') ";
                    sql += " AND C.CSTAT_CC = 135 "; //evento vinculado
                    sql += " AND DATA_EMAIL IS NULL) ";
                    sql += " INNER JOIN NOTAS N ON (N.IDNOTA = E.IDNOTA AND NOT N.XMLPROCRET IS NULL)";


                }



                // The placeholders are positional ODBC markers. The parameters are bound in the
                // order they are added (date, IDNOTA, IDEVENTO), and their names play no part.
                string sqlUp = "UPDATE CARTA_CORRECAO SET DATA_EMAIL = ?  ";
                sqlUp += " WHERE IDNOTA = ? AND IDEVENTO = ? ";

                commandUp = banco.getStatement(sqlUp);

                cons = banco.RetornaDataSet(sql).Tables[0].DefaultView;
                if (cons == null)
                    return;

                for (int i = 0; i < cons.Count; i++)
                {

                     idnota = cons[i]["IDNOTA"].ToString();
                     idevento = cons[i]["IDEVENTO"].ToString();
                     xmlContigencia = cons[i]["XMLASSINADO"].ToString();
                     xmlProcRet = cons[i]["XMLPROCRET"].ToString();
                     email = cons[i]["EMAIL"].ToString();

                     XmlDocument doc1 = new XmlDocument();
                     string cnpj;
                     try
                     {
                         // The CNPJ is the text of the first child of the first emit element. Bad
                         // XML or a missing emit element logs the row and skips it without
                         // stamping it.
                         doc1.InnerXml = xmlContigencia;

                         XmlNode node = doc1.GetElementsByTagName("emit")[0];
                         cnpj = node.FirstChild.InnerText;
                     }
                     catch (Exception erroXml)
                     {
                         BraroLio.Logs.addLog("ThreadEnviaCCEEmailDestinatario", "enviaCCeEmail()", erroXml.Message, idnota);
                         continue;
                     }

                     BraroLio.Certificado cert = BraroLio.Configs.getConfigCNPJ(cnpj);

                     // A CNPJ with no certificate configuration is skipped without a stamp, so the
                     // same row is selected again on every pass.
                     if (cert == null)
                         continue;

                     string strXmlFormatoRemessa = BraroLio.GeraXmlNfe.geraFormatoRemessa(xmlContigencia, xmlProcRet);

                     string xmlcce = BraroLio.dbNfe.getXmlProcCCe(idnota, idevento, c);

                     // A row with a blank address is sent only when the certificate has
                     // enviaTodasNotas_ set. Otherwise it is neither sent nor stamped.
                     if (email.Trim().Length > 0 || cert.enviaTodasNotas_)
                     {
                         // A failed send is left unstamped and tried again on a later pass.
                         if (!BraroLio.Email.sendMailCCeMailBee(strXmlFormatoRemessa, email, idnota, idevento, xmlcce, cert))
                             continue;

                         // The update command is reused for every row, so the previous row's
                         // parameters must be cleared first.
                         commandUp.Parameters.Clear();

                         commandUp.Parameters.Add("@DATA_EMAIL", System.Data.Odbc.OdbcType.DateTime).Value = System.DateTime.Now;
                         commandUp.Parameters.Add("@IDNOTA", System.Data.Odbc.OdbcType.VarChar).Value = idnota;
                         commandUp.Parameters.Add("@IDEVENTO", System.Data.Odbc.OdbcType.VarChar).Value = idevento;
                         commandUp.ExecuteNonQuery();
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
                // Any exception ends the pass early, and the outer loop starts again after a
                // pause.
                BraroLio.Logs.addLog("ThreadEnviaCCEEmailDestinatario", "enviaCCeEmail()", erro.Message, idnota);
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
                // Runs after early returns as well, so the connection opened at the start of the
                // pass is closed on every path.
                if (cons != null)
                    cons.Dispose();

                if (banco != null)
                    banco.close();
            }
        }

    }
}
