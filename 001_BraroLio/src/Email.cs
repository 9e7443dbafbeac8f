/*
 * Builds and sends electronic-invoice e-mails over SMTP through MailBee, using server, sender and
 * redirect settings read from Configs. The three senders follow the same path. They work out the
 * To and Cc addresses, read series, number, issuer and recipient from the invoice XML, build the
 * HTML body with montaHtmlNota, attach the XML, PDF and any matching bank-slip PDFs, and call
 * Send. getSmtpToOneLogin opens one logged-in session that sendMailRemessaMailBeeOneLogin can
 * reuse across many invoices. On failure the senders log through Logs.addLog and return false; for
 * non-MailBee exceptions they may also e-mail a notice to the configured error address.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Xml;
using MailBee.Mime;


namespace BraroLio
{
    /// <summary>
    /// Has no instance state: every member is static, the only field is authMethodArray, and each
    /// sender calls Configs.getConfs() at its start.
    /// </summary>
    public class Email
    {
        public static bool isEmailValido(string email)
        {
            char[] splittersArr = { '@' };
            // A null email throws NullReferenceException here; the method does not catch it.
            string[] tmpSplit = email.Split(splittersArr);

            if (tmpSplit.Length != 2)
                return false;

            if (tmpSplit[0].Trim().Length == 0 || tmpSplit[1].Trim().Length == 0)
                return false;

            return true;
        }//Fim da função isEmailValido

        /// <summary>
        /// Sends one invoice on a connection of its own. xmlRemessa may be null, and then the
        /// message goes out with no subject, body or attachments, and no bank slips are added. The
        /// result is Send's return value, or false after any exception.
        /// </summary>
        public static  Boolean sendMailRemessaMailBee(String xmlRemessa, String destinatario, String idNota, byte[] pdf)
        {
            Configs conf = Configs.getConfs();
            MailBee.SmtpMail.Smtp mailer = null;
            String serie = "";
            String nNF = "";
            // The license key is set before any Smtp object is created, and each sender sets it
            // again on every call.
            MailBee.Global.LicenseKey = "<MAILBEE_LICENSE_KEY>";
            try
            {

                mailer = new MailBee.SmtpMail.Smtp();
                mailer.DnsServers.Clear();
                mailer.SmtpServers.Clear();
                // A null idNota becomes empty so the attachment names and log lines do not carry
                // null. With that value the XML attachment is named just ".xml".
                if (idNota == null)
                    idNota = "";
                mailer.MaxThreadCount = -1;
                // Index 1 of authMethodArray is AuthenticationMethods.All; each SMTP setup in this
                // class uses that same entry.
                mailer.SmtpServers.Add(conf.smtpMonitoramento_, conf.userMonitoramento_, conf.passMonitoramento_, authMethodArray[1]);
                mailer.SmtpServers[0].Timeout = 480000; /* 8 minutos */
                mailer.SmtpServers[0].Port = conf.portaSmtpMonitoramento_; /* Default 25 */

                mailer.From.AsString = conf.addrMonitoramento_;

                // With no explicit recipient, the redirect list takes its place. Its first entry
                // goes to To and the rest to Cc, untrimmed. If both are blank, no recipient is
                // set. A null destinatario throws here and ends up in the general catch.
                if (destinatario.Trim().Length == 0)
                {
                    if (conf.emailRedir_.Trim().Length > 0)
                    {
                        char[] splittersArr = { ';' };
                        String[] tmpSplit = conf.emailRedir_.Split(splittersArr);
                       
                        // AsString replaces To with this one address, so anything set on To
                        // earlier is overwritten.
                        mailer.To.AsString = tmpSplit[0];
                        for (int i = 1; i < tmpSplit.Length; i++)
                        {
                            mailer.Cc.Add(tmpSplit[i]);
                        }
                    }
                }
                else
                {
                    // Each ';'-separated entry is trimmed and added to To. For example, "a@x; b@y"
                    // gives To = a@x and b@y. An entry that is empty after trimming, as from a
                    // trailing ';', is still passed to Add.
                    char[] splittersArr = { ';' };
                    String[] tmpSplit = destinatario.Split(splittersArr);
                    mailer.To.Add(tmpSplit[0].Trim());
                    for (int i = 1; i < tmpSplit.Length; i++)
                        mailer.To.Add(tmpSplit[i].Trim());
                }

                // The XML is parsed only when present, so serie and nNF stay empty otherwise, and
                // the bank-slip step below is then skipped.
                if (xmlRemessa != null)
                {
                    XmlDocument tmpXMLDoc = new XmlDocument();
                    tmpXMLDoc.InnerXml = xmlRemessa;
                    // GetElementsByTagName returns matches in document order and [0] takes the
                    // first. If there is no such element the node is null, the ChildNodes access
                    // throws, and the general catch takes over. Malformed XML fails the same way
                    // one line earlier.
                    XmlNode no = tmpXMLDoc.GetElementsByTagName("ide")[0];
                    for (int i = 0; i < no.ChildNodes.Count; i++)
                    {
                        // Only direct children of the element are examined, and names must match
                        // exactly. If a child name repeats, the last one read wins.
                        if (no.ChildNodes.Item(i).Name.Equals("serie"))
                            serie = no.ChildNodes.Item(i).InnerText;
                        else if (no.ChildNodes.Item(i).Name.Equals("nNF"))
                            nNF = no.ChildNodes.Item(i).InnerText;
                    }

                    no = tmpXMLDoc.GetElementsByTagName("emit")[0];
                    String cnpjEmitente = "";
                    String xNomeEmitente = "";
                    for (int i = 0; i < no.ChildNodes.Count; i++)
                    {
                        if (no.ChildNodes.Item(i).Name.Equals("CNPJ"))
                            cnpjEmitente = no.ChildNodes.Item(i).InnerText;
                        else if (no.ChildNodes.Item(i).Name.Equals("xNome"))
                            xNomeEmitente = no.ChildNodes.Item(i).InnerText;
                    }
                    no = tmpXMLDoc.GetElementsByTagName("dest")[0];
                    String cnpjDest = "";
                    String xNomeDest = "";
                    for (int i = 0; i < no.ChildNodes.Count; i++)
                    {
                        if (no.ChildNodes.Item(i).Name.Equals("CNPJ"))
                            cnpjDest = no.ChildNodes.Item(i).InnerText;
                        else if (no.ChildNodes.Item(i).Name.Equals("xNome"))
                            xNomeDest = no.ChildNodes.Item(i).InnerText;
                    }

                    // The subject carries only the recipient's name from the XML. The body
                    // combines the parsed fields with the configured footer text.
                    mailer.Subject = "Nota para " + xNomeDest;
                    mailer.Charset = "UTF-8";
                    mailer.BodyHtmlText = montaHtmlNota(cnpjEmitente, xNomeEmitente, cnpjDest, xNomeDest, serie, nNF, idNota, conf.texoMail_);
                }
                //Adicionando Emails configurados pelo cliente se este estiver habilitado
                if (destinatario.Trim().Length > 0)
                {
                    // With an explicit recipient, every redirect address is added as Cc on top of
                    // the To list. Example: destinatario "a@x", emailRedir_ "c@z;d@w" gives To a@x
                    // and Cc c@z, d@w. Without an explicit recipient these addresses were already
                    // used above.
                    if (conf.emailRedir_.Trim().Length > 0)
                    {
                        char[] splittersArr = { ';' };
                        String[] tmpSplit = conf.emailRedir_.Split(splittersArr);

                        for (int i = 0; i < tmpSplit.Length; i++)
                        {
                            mailer.Cc.Add(tmpSplit[i]);
                        }
                    }
                }
                if (xmlRemessa != null)
                {
                    System.Text.Encoding codificador = System.Text.Encoding.UTF8;
                    // The XML string is encoded as UTF-8 bytes and attached under the name idNota
                    // + ".xml".
                    mailer.Message.Attachments.Add(codificador.GetBytes(xmlRemessa), idNota + ".xml", "");

                    // The PDF is attached only inside the xmlRemessa branch, so a PDF passed with
                    // a null XML is not sent.
                    if (pdf != null){
                        mailer.Message.Attachments.Add(pdf, idNota + ".pdf", "");
                    }
                }

                //Adiciona os boletos na pasta enviaBoletos caso esteja habilitado
                if (conf.enviaBoletosEmail_ && Directory.Exists(conf.dirEnviaBoletosEmail_) 
                    && serie.Trim().Length > 0 && nNF.Trim().Length > 0 )
                {
                    // The pattern is "<serie>-<nNF>*.pdf". With serie "1" and nNF "12" it picks
                    // "1-12.pdf" and "1-12_a.pdf", but not "1-123.pdf", because names with a digit
                    // right after the number are filtered out.
                    String [] boletos = boletosDaNota(conf.dirEnviaBoletosEmail_, serie, nNF);
                    foreach (String n in boletos)
                    {
                        // Only the file name is kept from the listed path and joined again to the
                        // configured folder with a backslash. The File.Exists check skips a file
                        // that is no longer there by the time it is reached.
                        String nomeBoleto = Path.GetFileName(n);
                        if (File.Exists(conf.dirEnviaBoletosEmail_ + @"\" + nomeBoleto))
                        {
                            byte[] file_boleto = File.ReadAllBytes(conf.dirEnviaBoletosEmail_ + @"\" + nomeBoleto);
                            mailer.Message.Attachments.Add(file_boleto, nomeBoleto, "");
                        }
                    }
                }
                // Send's own boolean is returned as is, so false can come either from Send or from
                // one of the catch blocks.
                Boolean retorno = mailer.Send();

                return retorno;
            }
            catch (MailBee.MailBeeException mailBeeEx)
            {
                // A MailBeeException, such as a connection, login or send failure, is only logged:
                // no error notice is e-mailed for it. Because this catch comes first, the general
                // catch below never sees these.
                Logs.addLog("Email", "sendMailRemessaMailBee()", mailBeeEx.Message, idNota + "\n" + destinatario );
                return false;
            }
            catch (Exception ex)
            {
                // The error notice goes out only when a redirect list is configured, and it is
                // addressed to addrErros_. It uses a new connection on the configured port with an
                // 8-minute timeout. If this Send throws, the error is logged and false is still
                // returned.
                if (conf.emailRedir_.Trim().Length > 0)
                {
                    try
                    {
                        MailBee.SmtpMail.Smtp mailer2 = new MailBee.SmtpMail.Smtp();
                        mailer2.DnsServers.Clear();
                        mailer2.SmtpServers.Clear();
                        mailer2.SmtpServers.Add(conf.smtpMonitoramento_, conf.userMonitoramento_, conf.passMonitoramento_, authMethodArray[1]);
                        mailer2.SmtpServers[0].Timeout = 480000; /* 8 minutos */
                        mailer2.SmtpServers[0].Port = conf.portaSmtpMonitoramento_;
                        mailer2.From.AsString = conf.addrMonitoramento_;
                        mailer2.To.AsString = conf.addrErros_;
                        mailer2.Subject = "Erro de envio da nota " + idNota;
                        mailer2.BodyPlainText = "Destinatario: " + destinatario + "\nErro: " + ex.Message;
                        mailer2.Send();
                    }
                    catch (Exception exAviso)
                    {
                        Logs.addLog("Email", "sendMailRemessaMailBee()", exAviso.Message, idNota + "\n" + destinatario);
                    }
                }

                // This log line is written whether or not the notice above was sent or failed.
                Logs.addLog("Email", "sendMailRemessaMailBee()", ex.Message, idNota + "\n" + destinatario);
                return false;
            }
        }
        /// <summary>
        /// Returns a session that is already connected, greeted and logged in, with the same server
        /// settings the other senders use. Connect, Hello and Login must run in that order, since
        /// the server expects the greeting before authentication. The session is meant to be passed
        /// to sendMailRemessaMailBeeOneLogin.
        /// </summary>
        public static MailBee.SmtpMail.Smtp getSmtpToOneLogin()
        {
            Configs conf = Configs.getConfs();
            MailBee.SmtpMail.Smtp mailer = null;

            MailBee.Global.LicenseKey = "<MAILBEE_LICENSE_KEY>";
            try
            {
                mailer = new MailBee.SmtpMail.Smtp();
                mailer.DnsServers.Clear();
                mailer.SmtpServers.Clear();
                mailer.MaxThreadCount = -1;
                mailer.SmtpServers.Add(conf.smtpMonitoramento_, conf.userMonitoramento_, conf.passMonitoramento_, authMethodArray[1]);
                mailer.SmtpServers[0].Timeout = 480000; /* 8 minutos */
                mailer.SmtpServers[0].Port = conf.portaSmtpMonitoramento_; /* Default 25 */
                mailer.Connect();
                mailer.Hello();
                mailer.Login();
                return mailer;
            }
            catch (Exception)
            {
                // Any failure in setup, connect, greeting or login is swallowed and gives null.
                // The caller has to check for null before reusing the session; a null passed on
                // makes the sender throw and return false.
                return null;
            }
        }
        /// <summary>
        /// Same flow as sendMailRemessaMailBee, but it sends on a session the caller supplies,
        /// normally from getSmtpToOneLogin, so several invoices can share one login. The license
        /// key and server settings come from that session.
        /// </summary>
        public static Boolean sendMailRemessaMailBeeOneLogin(MailBee.SmtpMail.Smtp mailer, String xmlRemessa, String destinatario, String idNota, byte[] pdf)
        {
            Configs conf = Configs.getConfs();
            String serie = "";
            String nNF = "";
            try
            {
                if (idNota == null)
                    idNota = "";
                mailer.From.AsString = conf.addrMonitoramento_;

                // The session keeps its message between calls. Recipients and attachments are
                // cleared first so earlier invoices' addresses and files are not sent again.
                mailer.To.Clear();
                mailer.Cc.Clear();
                mailer.Message.Attachments.Clear();
                if (destinatario.Trim().Length == 0) {
                    if (conf.emailRedir_.Trim().Length > 0) {
                        char[] splittersArr = { ';' };
                        String[] tmpSplit = conf.emailRedir_.Split(splittersArr);

                        mailer.To.AsString = tmpSplit[0];
                        for (int i = 1; i < tmpSplit.Length; i++)
                        {
                            mailer.Cc.Add(tmpSplit[i]);
                        }
                    }
                }
                else {
                    char[] splittersArr = { ';' };
                    String[] tmpSplit = destinatario.Split(splittersArr);
                    mailer.To.Add(tmpSplit[0].Trim());
                    for (int i = 1; i < tmpSplit.Length; i++)
                        mailer.To.Add(tmpSplit[i].Trim());
                }

                // The parsing and recipient rules match those of sendMailRemessaMailBee. Missing
                // elements or malformed XML end in the general catch, as there.
                if (xmlRemessa != null)
                {
                    XmlDocument tmpXMLDoc = new XmlDocument();
                    tmpXMLDoc.InnerXml = xmlRemessa;
                    XmlNode no = tmpXMLDoc.GetElementsByTagName("ide")[0];
                    for (int i = 0; i < no.ChildNodes.Count; i++)
                    {
                        if (no.ChildNodes.Item(i).Name.Equals("serie"))
                            serie = no.ChildNodes.Item(i).InnerText;
                        else if (no.ChildNodes.Item(i).Name.Equals("nNF"))
                            nNF = no.ChildNodes.Item(i).InnerText;
                    }

                    no = tmpXMLDoc.GetElementsByTagName("emit")[0];
                    String cnpjEmitente = "";
                    String xNomeEmitente = "";
                    for (int i = 0; i < no.ChildNodes.Count; i++)
                    {
                        if (no.ChildNodes.Item(i).Name.Equals("CNPJ"))
                            cnpjEmitente = no.ChildNodes.Item(i).InnerText;
                        else if (no.ChildNodes.Item(i).Name.Equals("xNome"))
                            xNomeEmitente = no.ChildNodes.Item(i).InnerText;
                    }
                    no = tmpXMLDoc.GetElementsByTagName("dest")[0];
                    String cnpjDest = "";
                    String xNomeDest = "";
                    for (int i = 0; i < no.ChildNodes.Count; i++)
                    {
                        if (no.ChildNodes.Item(i).Name.Equals("CNPJ"))
                            cnpjDest = no.ChildNodes.Item(i).InnerText;
                        else if (no.ChildNodes.Item(i).Name.Equals("xNome"))
                            xNomeDest = no.ChildNodes.Item(i).InnerText;
                    }

                    mailer.Subject = "Nota para " + xNomeDest;
                    mailer.Charset = "UTF-8";
                    mailer.BodyHtmlText = montaHtmlNota(cnpjEmitente, xNomeEmitente, cnpjDest, xNomeDest, serie, nNF, idNota, conf.texoMail_);
                }
                //Adicionando Emails configurados pelo cliente se este estiver habilitado
                if (destinatario.Trim().Length > 0)
                {
                    if (conf.emailRedir_.Trim().Length > 0)
                    {
                        char[] splittersArr = { ';' };
                        String[] tmpSplit = conf.emailRedir_.Split(splittersArr);

                        for (int i = 0; i < tmpSplit.Length; i++)
                        {
                            mailer.Cc.Add(tmpSplit[i]);
                        }
                    }
                }
                if (xmlRemessa != null)
                {
                    System.Text.Encoding codificador = System.Text.Encoding.UTF8;
                    mailer.Message.Attachments.Add(codificador.GetBytes(xmlRemessa), idNota + ".xml", "");

                    if (pdf != null)
                    {
                        mailer.Message.Attachments.Add(pdf, idNota + ".pdf", "");
                    }
                }

                //Adiciona os boletos na pasta enviaBoletos caso esteja habilitado
                if (conf.enviaBoletosEmail_ && Directory.Exists(conf.dirEnviaBoletosEmail_)
                    && serie.Trim().Length > 0 && nNF.Trim().Length > 0)
                {
                    // Bank slips come from the same folder and the same series-number filter as in
                    // sendMailRemessaMailBee.
                    String[] boletos = boletosDaNota(conf.dirEnviaBoletosEmail_, serie, nNF);
                    foreach (String n in boletos)
                    {
                        String nomeBoleto = Path.GetFileName(n);
                        if (File.Exists(conf.dirEnviaBoletosEmail_ + @"\" + nomeBoleto))
                        {
                            byte[] file_boleto = File.ReadAllBytes(conf.dirEnviaBoletosEmail_ + @"\" + nomeBoleto);
                            mailer.Message.Attachments.Add(file_boleto, nomeBoleto, "");
                        }
                    }
                }
                // The caller's session stays open after this Send so it can carry the next
                // invoice.
                Boolean retorno = mailer.Send();

                return retorno;
            }
            catch (MailBee.MailBeeException mailBeeEx)
            {
                // As in the other senders, a MailBeeException is logged without an error notice.
                Logs.addLog("Email", "sendMailRemessaMailBee()", mailBeeEx.Message, idNota + "\n" + destinatario);
                return false;
            }
            catch (Exception ex)
            {
                // This notice uses its own connection, so the shared session is left as it was. An
                // exception thrown here is logged and false is still returned.
                if (conf.emailRedir_.Trim().Length > 0)
                {
                    try
                    {
                        MailBee.SmtpMail.Smtp mailer2 = new MailBee.SmtpMail.Smtp();
                        mailer2.DnsServers.Clear();
                        mailer2.SmtpServers.Clear();
                        mailer2.SmtpServers.Add(conf.smtpMonitoramento_, conf.userMonitoramento_, conf.passMonitoramento_, authMethodArray[1]);
                        mailer2.SmtpServers[0].Timeout = 480000; /* 8 minutos */
                        mailer2.SmtpServers[0].Port = conf.portaSmtpMonitoramento_;
                        mailer2.From.AsString = conf.addrMonitoramento_;
                        mailer2.To.AsString = conf.addrErros_;
                        mailer2.Subject = "Erro de envio da nota " + idNota;
                        mailer2.BodyPlainText = "Destinatario: " + destinatario + "\nErro: " + ex.Message;
                        mailer2.Send();
                    }
                    catch (Exception exAviso)
                    {
                        Logs.addLog("Email", "sendMailRemessaMailBeeOneLogin()", exAviso.Message, idNota + "\n" + destinatario);
                    }
                }
                Logs.addLog("Email", "sendMailRemessaMailBeeOneLogin()", ex.Message, idNota + "\n" + destinatario);
                return false;
            }
        }
        /// <summary>
        /// Five authentication choices indexed by position. Every SMTP setup in this class reads
        /// index 1 (All), and the other entries are not read here.
        /// </summary>
        private static MailBee.AuthenticationMethods[] authMethodArray = new MailBee.AuthenticationMethods[] {
           MailBee.AuthenticationMethods.AutoSelect,
           MailBee.AuthenticationMethods.All,
           MailBee.AuthenticationMethods.UsePlainText,
           MailBee.AuthenticationMethods.UsePop3Auth,
           MailBee.AuthenticationMethods.UseLogin };

        //Função de envio de e-mail via MailBee
        public static  Boolean sendMailCCeMailBee(String xmlRemessa, String destinatario, String idNota, String idEvento, String xmlCCe, Certificado cer)
        {
            // Sends an invoice together with its correction event: two XML attachments, with no
            // PDF or bank slips. Unlike the other senders, xmlRemessa is always parsed here, so it
            // must hold XML with ide, emit and dest elements, or the general catch returns false.
            Configs conf = Configs.getConfs();
            MailBee.SmtpMail.Smtp mailer = null;

            MailBee.Global.LicenseKey = "<MAILBEE_LICENSE_KEY>";
            try
            {
                mailer = new MailBee.SmtpMail.Smtp();
                mailer.DnsServers.Clear();
                mailer.SmtpServers.Clear();
                mailer.SmtpServers.Add(conf.smtpMonitoramento_, conf.userMonitoramento_, conf.passMonitoramento_, authMethodArray[1]);
                mailer.SmtpServers[0].Port = conf.portaSmtpMonitoramento_; /* Default 25 */
                mailer.SmtpServers[0].Timeout = 480000; /* 8 minutos */
                mailer.From.AsString = conf.addrMonitoramento_;

                if (destinatario.Trim().Length == 0)
                {
                    if (conf.emailRedir_.Trim().Length > 0)
                    {
                        char[] splittersArr = { ';' };
                        String[] tmpSplit = conf.emailRedir_.Split(splittersArr);
                        mailer.To.AsString = tmpSplit[0];
                        for (int i = 1; i < tmpSplit.Length; i++)
                        {
                            mailer.Cc.Add(tmpSplit[i]);
                        }
                    }
                }
                else
                {
                    char[] splittersArr = { ';' };
                    String[] tmpSplit = destinatario.Split(splittersArr);
                    mailer.To.Add(tmpSplit[0].Trim());
                    for (int i = 1; i < tmpSplit.Length; i++)
                        mailer.To.Add(tmpSplit[i].Trim());
                }

                // Reads the same ide, emit and dest fields as the other senders, with the same
                // first-element and last-child-wins rules.
                XmlDocument tmpXMLDoc = new XmlDocument();
                tmpXMLDoc.InnerXml = xmlRemessa;
                String serie = "";
                String nNF = "";
                XmlNode no = tmpXMLDoc.GetElementsByTagName("ide")[0];
                for (int i = 0; i < no.ChildNodes.Count; i++)
                {
                    if (no.ChildNodes.Item(i).Name.Equals("serie"))
                        serie = no.ChildNodes.Item(i).InnerText;
                    else if (no.ChildNodes.Item(i).Name.Equals("nNF"))
                        nNF = no.ChildNodes.Item(i).InnerText;
                }

                no = tmpXMLDoc.GetElementsByTagName("emit")[0];
                String cnpjEmitente = "";
                String xNomeEmitente = "";
                for (int i = 0; i < no.ChildNodes.Count; i++)
                {
                    if (no.ChildNodes.Item(i).Name.Equals("CNPJ"))
                        cnpjEmitente = no.ChildNodes.Item(i).InnerText;
                    else if (no.ChildNodes.Item(i).Name.Equals("xNome"))
                        xNomeEmitente = no.ChildNodes.Item(i).InnerText;
                }
                no = tmpXMLDoc.GetElementsByTagName("dest")[0];
                String cnpjDest = "";
                String xNomeDest = "";
                for (int i = 0; i < no.ChildNodes.Count; i++)
                {
                    if (no.ChildNodes.Item(i).Name.Equals("CNPJ"))
                        cnpjDest = no.ChildNodes.Item(i).InnerText;
                    else if (no.ChildNodes.Item(i).Name.Equals("xNome"))
                        xNomeDest = no.ChildNodes.Item(i).InnerText;
                }

                String txtFinal = "";
                txtFinal += "Esta nota possui correção eletrônica em anexo.";
                mailer.Subject = "Nota para " + xNomeDest;
                mailer.Charset = "UTF-8";
                // The fixed correction sentence is joined straight to the configured footer with
                // no space or line break between them. montaHtmlNota then turns any CRLF in the
                // result into <br>.
                mailer.BodyHtmlText = montaHtmlNota(cnpjEmitente, xNomeEmitente, cnpjDest, xNomeDest, serie, nNF, idNota, txtFinal + conf.texoMail_);
                if (destinatario.Trim().Length > 0)
                {
                    if (conf.emailRedir_.Trim().Length > 0)
                    {
                        char[] splittersArr = { ';' };
                        String[] tmpSplit = conf.emailRedir_.Split(splittersArr);

                        for (int i = 0; i < tmpSplit.Length; i++)
                        {
                            mailer.Cc.Add(tmpSplit[i]);
                        }
                    }
                }

                System.Text.Encoding codificador = System.Text.Encoding.UTF8;
                // The invoice XML is named "NFe" + idNota and the event XML "procCCeNFe_" +
                // idEvento, both encoded as UTF-8. idNota is not replaced when null here, and
                // string concatenation then yields "NFe.xml".
                mailer.Message.Attachments.Add(codificador.GetBytes(xmlRemessa), "NFe" + idNota + ".xml", "");
                mailer.Message.Attachments.Add(codificador.GetBytes(xmlCCe), "procCCeNFe_" + idEvento + ".xml", "");
                Boolean retorno = mailer.Send();
                return retorno;
            }
            catch (MailBee.MailBeeException mailBeeEx)
            {
                // A MailBeeException is logged and gives false without an error notice.
                Logs.addLog("Email", "sendMailCCeMailBee()", mailBeeEx.Message, idNota + "\n" + destinatario);
                return false;
            }
            catch (Exception ex)
            {
                if (conf.emailRedir_.Trim().Length > 0)
                {
                    try
                    {
                        // The notice reuses the local mailer variable with a new Smtp object, so
                        // the failed message's recipients and attachments are not carried over.
                        mailer = new MailBee.SmtpMail.Smtp();
                        mailer.DnsServers.Clear();
                        mailer.SmtpServers.Clear();
                        mailer.SmtpServers.Add(conf.smtpMonitoramento_, conf.userMonitoramento_, conf.passMonitoramento_, authMethodArray[1]);
                        mailer.SmtpServers[0].Timeout = 480000; /* 8 minutos */
                        mailer.SmtpServers[0].Port = conf.portaSmtpMonitoramento_;
                        mailer.From.AsString = conf.addrMonitoramento_;
                        mailer.To.AsString = conf.addrErros_;
                        mailer.Subject = "Erro de envio da nota " + idNota;
                        mailer.BodyPlainText = "Destinatario: " + destinatario + "\nErro: " + ex.Message;
                        mailer.Send();
                    }
                    catch (Exception exAviso)
                    {
                        Logs.addLog("Email", "sendMailCCeMailBee()", exAviso.Message, idNota + "\n" + destinatario);
                    }
                }
                // The original error is logged after the notice attempt, whatever that attempt's
                // outcome.
                Logs.addLog("Email", "sendMailCCeMailBee()", ex.Message, idNota + "\n" + destinatario);
                return false;
            }
        }

        /// <summary>
        /// The note's bank slips, "<serie>-<nNF>*.pdf", less the names where a digit follows the
        /// number, such as "1-123.pdf" for note 12.
        /// </summary>
        private static String[] boletosDaNota(String dir, String serie, String nNF)
        {
            // The prefix joins series and number with a hyphen. Series "2" and number "7" give
            // "2-7", so the search pattern is "2-7*.pdf".
            String prefixo = serie + "-" + nNF;
            // The length check runs first so the character index is read only when a name is
            // longer than the prefix. Example with prefix "2-7": "2-7 boleto.pdf" is kept because
            // a space follows, while "2-70.pdf" is dropped because '0' follows. The result is an
            // array of full paths from Directory.GetFiles.
            return Directory.GetFiles(dir, prefixo + "*.pdf").Where(f => Path.GetFileName(f).Length <= prefixo.Length || !Char.IsDigit(Path.GetFileName(f)[prefixo.Length])).ToArray();
        }

        //Função de monta Nota HTML
        private static String montaHtmlNota(String cnpjEmitente, String xNomeEmitente, String cnpjDest, String xNomeDest, String serieNota, String numeroNota, String idNota, String textoRodape)
        {
            // Only CRLF pairs become <br>, so a lone LF or CR in the footer stays as it is and
            // does not break the line in HTML. A null footer throws here, and the caller's general
            // catch handles it.
            textoRodape = textoRodape.Replace("\r\n", "<br>");
            String html = "";
            html += "<HTML>";
            html += "<HEAD>";
            html += "<META content=\"text/html\"; charset=\"UTF-8\">";
            html += "</HEAD>";
            html += "<BODY bgColor=#ffffff>";
            html += "<CENTER>";
            html += "<TABLE border=0 cellSpacing=0 borderColor=#006fdd cellPadding=0 width=850 bgColor=#006fdd align=\"left\">";
            html += "<TBODY>";
            html += "<TR align=middle>";
            html += "<TD bgcolor=\"#000080\">";
            // The header row shows the issuer's name followed by its CNPJ in white on a dark blue
            // cell.
            html += "<FONT color=#FFFFFF face=\"Arial, Helvetica, sans-serif\"><B>" + xNomeEmitente + " CNPJ:" + cnpjEmitente + " </B></FONT></TD></TR>";
            html += "<TR align=left borderColor=#ffffff bgColor=#ffffff>";
            html += "<TD><FONT size=-1 ";
            html += "face=\"Arial, Helvetica, sans-serif\"><B>Esta mensagem refere-se a Nota ";
            // Series and number are shown as "[serie / numero]". Either one can be empty when the
            // XML lacked that child element.
            html += "Fiscal Eletrônica Nacional de série/número [" + serieNota + " / " + numeroNota + "] emitida para: ";
            html += "</B></FONT></TD></TR>";
            html += "<TR align=left borderColor=#ffffff bgColor=#ffffff>";
            html += "<TD><FONT size=-1 ";
            html += "face=\"Arial, Helvetica, sans-serif\"><B>Razão Social: " + xNomeDest + "</B> </FONT></TD></TR>";
            html += "<TR align=left borderColor=#ffffff bgColor=#ffffff>";
            html += "<TD><FONT size=-1 ";
            html += "face=\"Arial, Helvetica, sans-serif\"><B>Cnpj: " + cnpjDest + "</B> </FONT></TD></TR>";
            html += "<TR align=left borderColor=#ffffff bgColor=#ffffff>";
            html += "<TD><B><FONT size=-1 ";
            html += "face=\"Arial, Helvetica, sans-serif\">Para conferência da validade juridica dessa nota acesse o portal naciona da NF-e </FONT></B>";
            html += "</TD></TR>";
            html += "<TR align=left borderColor=#ffffff bgColor=#ffffff>";
            html += "<TD><FONT size=-1 ";
            // The access key shown here is the idNota passed by the caller, which is also the name
            // used for the XML and PDF attachments.
            html += "face=\"Arial, Helvetica, sans-serif\"><B>Chave de acesso: " + idNota + "</B> </FONT></TD></TR>";
            html += "<TR align=left borderColor=#ffffff bgColor=#ffffff>";
            html += "<TD><b><font face=\"Arial, Helvetica, sans-serif\" size=\"-1\">Situação: </font></b><FONT size=-1 ";
            // The status line is fixed text and is not read from the XML or any response.
            html += "face=\"Arial, Helvetica, sans-serif\"><B>Autorizado o uso da NF-e</B> </FONT></TD></TR>";
            html += "<TR align=left borderColor=#ffffff bgColor=#ffffff><TD>&nbsp;</TD></TR>";
            html += "<TR align=left borderColor=#ffffff bgColor=#ffffff><TD><font face=\"Arial\" SIZE=\"2\"><b>" + textoRodape + "</b></TD></TR>";
            html += "</TBODY></TABLE>";
            html += "<CENTER></CENTER></CENTER>";
            html += "</BODY></HTML>";

            // The result is one HTML string built by concatenation. Callers assign it to
            // BodyHtmlText after setting the UTF-8 charset.
            return html;
        }
    }
}
