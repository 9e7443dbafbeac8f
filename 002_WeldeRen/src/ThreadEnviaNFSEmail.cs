/*
 * Emails issued service notes to their recipients. initThread calls enviaNFSEmail repeatedly while
 * Sincronize.inExec() holds. Each pass selects notes with CSTAT 100, an NFS_EMAIL entry and no
 * DATA_EMAIL, loads each note's XML through dbNfe.getXmlNFS, and hands it to sendNFSMailBee. That
 * method builds an SMTP message from the monitoring settings, with an HTML body from montaHtmlNFS
 * and the XML attached, and reports success as a bool. The pass stamps DATA_EMAIL on a note only
 * when that result is true.
 */
using System;
using System.Text;
using System.Data.Odbc;
using System.Threading;
using System.Xml;
using BraroLio;


namespace WeldeRen
{
    public class ThreadEnviaNFSEmail
    {
        /// <summary>
        /// Candidate SMTP authentication methods; sendNFSMailBee uses the entry at index 1,
        /// AllAvailable.
        /// </summary>
        private static MailBee.AuthenticationMethods[] authMethodArray = {
                                                                            MailBee.AuthenticationMethods.Auto,
                                                                            MailBee.AuthenticationMethods.AllAvailable,
                                                                            MailBee.AuthenticationMethods.Plain,
                                                                            MailBee.AuthenticationMethods.Login,
                                                                            MailBee.AuthenticationMethods.Cram5
                                                                         };

        /// <summary>
        /// No wait between passes here; enviaNFSEmail sleeps 20 seconds after each pass, one that
        /// fails as well.
        /// </summary>
        public static void initThread()
        {
            while (BraroLio.Sincronize.inExec())
            {
                enviaNFSEmail();
            }

        }

        public static void enviaNFSEmail()
        {
            BraroLio.Configs c = BraroLio.Configs.getConfs();
            // config copies c's database settings into the regConfig form that dbNfe.getXmlNFS
            // takes.
            BraroLio.regConfig config = new BraroLio.regConfig();
            string idnota = "";
            string destinatario = "";
            string xmlRetSalvo = "";
            string razaodest = "";
            BraroLio.Mysql m = null;
            System.Data.DataView dv = null;
            OdbcCommand cmdupdateum = null;
            try
            {
                config.servidor_ = c.servidor_;
                config.porta_ = Convert.ToInt32(c.portaBanco_);
                config.banco_ = c.banco_;
                config.usuario_ = c.usuario_;
                config.senha_ = c.senha_;
                config.protocoloBanco_ = c.protocoloBanco_;
                m = new BraroLio.Mysql(c.servidor_, c.portaBanco_, c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);

                // If there is no connection, this returns before the 20-second sleep, so
                // initThread calls again at once; finally still closes m.
                if (!(m.Conectado))
                    return;
                // RAZO_SOCIAL is passed to sendNFSMailBee as the issuer name shown in the message
                // header, and EMAIL as the recipient list.
                String sql = " SELECT I.RAZO_SOCIAL,  N.IDNOTA, E.EMAIL  FROM NFS N, NFS_IMP_DADOS I, NFS_EMAIL E  WHERE N.CSTAT = '100' AND E.IDNOTA = N.IDNOTA AND N.DATA_EMAIL IS NULL ";
                // Prepared once per pass and reused for each row, with its parameters cleared
                // before each use.
                cmdupdateum = m.getStatement("UPDATE NFS SET DATA_EMAIL = ? WHERE IDNOTA = ?");
                dv = m.RetornaDataSet(sql).Tables[0].DefaultView;
                if (dv == null) return;
                for (int i = 0; i < dv.Count; i = i + 1)
                {
                    idnota = dv[i]["IDNOTA"].ToString();
                    // The NFS-e itself, stored with CSTAT 100 by the batch query; XMLRETORNO holds
                    // only the receipt of the batch.
                    xmlRetSalvo = BraroLio.dbNfe.getXmlNFS(idnota, config);

                    destinatario = dv[i]["EMAIL"].ToString();
                    razaodest = dv[i]["RAZO_SOCIAL"].ToString();
                    // DATA_EMAIL is set only when sendNFSMailBee succeeds, so a failed send is
                    // retried on a later pass; rows with a blank address stay pending forever.
                    if (destinatario.Trim().Length > 0)
                    {
                        // A failed send skips the update, so the note stays selected and is tried
                        // again on a later pass.
                        if (!sendNFSMailBee(xmlRetSalvo, razaodest, destinatario, idnota))
                            continue;
                        cmdupdateum.Parameters.Clear();
                        // The parameters go in the order of the question marks, DATA_EMAIL first
                        // and then IDNOTA, because ODBC placeholders are positional.
                        cmdupdateum.Parameters.Add("@DATA_EMAIL", OdbcType.DateTime).Value = DateTime.Now;
                        cmdupdateum.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idnota;
                        cmdupdateum.ExecuteNonQuery();
                    }
                }
                // A 20-second pause ends a pass that went through every row.
                Thread.Sleep(20000);
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (Exception ee)
            {
                // Any exception, whether from getXmlNFS, the query or the update, ends the pass,
                // and the remaining rows wait for the next one.
                BraroLio.Logs.addLog("ThreadEnviaNFSEmail", "enviaNFSEmail()", ee.Message, idnota);
                try
                {
                    // The pause is wrapped in its own try, so an interrupt during it is swallowed
                    // too.
                    Thread.Sleep(20000);
                }
                catch (ThreadInterruptedException)
                {
                }
            }
            finally
            {
                // Runs on every path, the early return included, releasing the view and the
                // connection.
                if (dv != null)
                { dv.Dispose(); }
                if (m != null)
                { m.close(); }
            }
        }

        /// <summary>
        /// Builds the HTML body: a header line with the issuer name and CNPJ, then the note number
        /// and the recipient's name. The values are inserted as given.
        /// </summary>
        private static string montaHtmlNFS(string cnpjEmitente, string xNomeEmitente, string xNomeDest, string numeroNota, string idNota)
        {

            string msgHtml = "";

            idNota = idNota.Replace("NFe", "");

            msgHtml += "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">";

            msgHtml += "<HTML><HEAD>";
            msgHtml += "<META content=\"text/html; charset=iso-8859-1\" http-equiv=Content-Type>";
            msgHtml += "<META name=GENERATOR content=\"Microsoft FrontPage 5.0\">";
            msgHtml += "<STYLE></STYLE>";
            msgHtml += "</HEAD>";

            msgHtml += "<BODY bgColor=#ffffff>";
            msgHtml += "<CENTER>";
            msgHtml += "<TABLE border=0 cellSpacing=0 borderColor=#006fdd cellPadding=0 width=850 bgColor=#006fdd align=\"left\">";
            msgHtml += "<TBODY>";
            msgHtml += "<TR align=middle>";
            msgHtml += "<TD bgcolor=\"#000080\">";

            msgHtml += "<FONT color=#FFFFFF face=\"Arial, Helvetica, sans-serif\"><B>" + xNomeEmitente + " CNPJ:" + cnpjEmitente + " </B></FONT></TD></TR>";
            msgHtml += "<TR align=left borderColor=#ffffff bgColor=#ffffff>";
            msgHtml += "<TD><FONT size=-1 ";
            msgHtml += "face=\"Arial, Helvetica, sans-serif\"><B>Esta mensagem refere-se a Nota ";
            msgHtml += "Fiscal de Serviço Eletrônica de número [" + numeroNota + "] emitida para: ";
            msgHtml += "</B></FONT></TD></TR>";
            msgHtml += "<TR align=left borderColor=#ffffff bgColor=#ffffff>";
            msgHtml += "<TD><FONT size=-1 ";
            msgHtml += "face=\"Arial, Helvetica, sans-serif\"><B>Razão Social: " + xNomeDest + "</B> </FONT></TD></TR>";
            msgHtml += "<TR align=left borderColor=#ffffff bgColor=#ffffff>";
            msgHtml += "<TD><FONT size=-1 ";
            msgHtml += "face=\"Arial, Helvetica, sans-serif\">Segue em anexo o XML da Nota </FONT></TD></TR>";
            msgHtml += "</TBODY></TABLE>";
            msgHtml += "<CENTER></CENTER></CENTER>";

            msgHtml += "</BODY></HTML>";

            return msgHtml;
        }

        /// <summary>
        /// Sends one note by SMTP with the monitoring account and returns the result of Send. Any
        /// MailBee or other exception is logged with the note id and the addresses and returns
        /// false. The configuration is read again and a new Smtp object is created on each call.
        /// </summary>
        public static bool sendNFSMailBee(string xmlNFS, string razaoEmitente, string destinatario, string idNota)
        {
            BraroLio.Configs c = BraroLio.Configs.getConfs();
            MailBee.SmtpMail.Smtp mailer = null;
            MailBee.Global.LicenseKey = "YOUR-MAILBEE-LICENSE-KEY";
            try
            {

                mailer = new MailBee.SmtpMail.Smtp();

                mailer.DnsServers.Clear();
                mailer.SmtpServers.Clear();
                // A null idNota becomes empty so the attachment name and the log text can still be
                // built.
                if (idNota == null) idNota = "";

                mailer.MaxThreadCount = -1;

                // A single server from the monitoring settings, with credentials and AllAvailable
                // authentication. Its timeout and port are then set on that same entry.
                mailer.SmtpServers.Add(c.smtpMonitoramento_, c.userMonitoramento_, c.passMonitoramento_, authMethodArray[1]);
                mailer.SmtpServers[0].Timeout = 120000;
                mailer.SmtpServers[0].Port = c.portaSmtpMonitoramento_;
                mailer.From.AsString = c.addrMonitoramento_;

                // With no recipient, the redirect list takes over: for c@z;d@w, c@z goes to To and
                // d@w to Cc. If that list is blank as well, no address is added.
                if (destinatario.Trim().Length == 0)
                {
                    if (c.emailRedir_.Trim().Length > 0)
                    {
                        string[] recips1 = c.emailRedir_.Split(';');
                        mailer.To.AsString = recips1[0];
                        for (int i = 1; i < recips1.Length; i++)
                        {
                            mailer.Cc.Add(recips1[i]);

                        }
                    }
                }
                else
                {
                    // Each address separated by ; is trimmed and added to To, so a@x; b@y gives
                    // two To recipients.
                    string[] recips1 = destinatario.Split(';');
                    mailer.To.Add(recips1[0].Trim());

                    for (int i = 1; i < recips1.Length; i++)
                        mailer.To.Add(recips1[i].Trim());

                }

                // Subject, body and attachment are built only when XML is given; with null XML the
                // message is sent without any of them.
                if (xmlNFS != null)
                {
                    XmlDocument xdXmlNFS = new XmlDocument();
                    xdXmlNFS.InnerXml = xmlNFS;
                    // The elements are looked up in this namespace. If Numero, Cnpj, RazaoSocial
                    // or DataEmissao is missing, the [0] access throws and the method returns
                    // false.
                    string schema = "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd";

                    String numeroNota = xdXmlNFS.GetElementsByTagName("Numero", schema)[0].InnerText;
                    String cnpjEmitente = xdXmlNFS.GetElementsByTagName("Cnpj", schema)[0].InnerText;
                    String xNomeEmitente = razaoEmitente;
                    String xNomeDest = xdXmlNFS.GetElementsByTagName("RazaoSocial", schema)[0].InnerText;
                    String dhEmi = xdXmlNFS.GetElementsByTagName("DataEmissao", schema)[0].InnerText;

                    mailer.Subject = "Nota para " + xNomeDest;
                    mailer.Charset = "UTF-8";
                    mailer.BodyHtmlText = montaHtmlNFS(cnpjEmitente, xNomeEmitente, xNomeDest, numeroNota, idNota);

                    System.Text.Encoding enc = System.Text.Encoding.UTF8;
                    // Attaches the XML as UTF-8 bytes named <idNota>.xml.
                    mailer.Message.Attachments.Add(enc.GetBytes(xmlNFS),
                                        idNota + ".xml", "", null, null,
                                        MailBee.Mime.NewAttachmentOptions.None,
                                        MailBee.Mime.MailTransferEncoding.None);

                }


                // When there is a real recipient, every redirect address is also added as Cc,
                // untrimmed.
                if (destinatario.Trim().Length > 0)
                {
                    if (c.emailRedir_.Trim().Length > 0)
                    {
                        string[] recips2 = c.emailRedir_.Split(';');
                        for (int i = 0; i < recips2.Length; i++)
                        {
                            mailer.Cc.Add(recips2[i]);
                        }
                    }
                }

                // Send's result is returned as is, and enviaNFSEmail stamps DATA_EMAIL only when
                // it is true.
                bool r = mailer.Send();
                return r;
            }
            catch (MailBee.MailBeeException e)
            {
                Logs.addLog("Email", "sendNFSMailBee()", e.Message, idNota + "\n" + destinatario);
                return false;
            }
            catch (Exception e)
            {
                Logs.addLog("Email", "sendNFSMailBee()", e.Message, idNota + "\n" + destinatario);
                return false;
            }
        }




    }
}
