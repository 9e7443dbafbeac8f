/*
 * Downloads the incoming-note mailbox by POP3 and saves each NF-e XML attachment to the
 * incoming-note folder. Each saved attachment is converted to the text layout, and the result is
 * reported by mail to the configured error addresses. initThread repeats checaMail while
 * Sincronize.inExec() holds, and checaMail waits tempoChecagemEmail_ minutes after each check.
 * redirMsgNotaEntrada sends the reports and signals a failed send through the shared envioFalhou
 * flag, which checaMail clears before an error report and reads afterwards. sendMailCancelamento
 * and montaHtmlCancelamento build and send an HTML notice of a cancelled note, while Decode and
 * DecodeQuotedPrintable turn encoded mail text into strings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using BraroLio;
using MailBee.Mime;
using System.Xml;

namespace WeldeRen
{
    public class ThreadConsultaNotaEntradaMail
    {
        public static string charSet = "";

        /// <summary>
        /// redirMsgNotaEntrada sets this to true whenever a send throws, and it never clears it.
        /// Callers clear it before a send whose outcome they need to check. Being static, it is
        /// shared by every caller in the process.
        /// </summary>
        private static bool envioFalhou = false;

        /// <summary>
        /// método que inicia la thread de consulta de notas no banco
        /// </summary>
        public static void initThread()
        {
            while (Sincronize.inExec())
            {
                checaMail();
            }
        }

        public static void checaMail()
        {
            Configs c = Configs.getConfs();
            string strIdNota = "";
            try
            {
                // With downloading switched off, the method only waits the check interval in
                // minutes and returns, and initThread then calls it again.
                if (!c.baixaNotas_)
                {
                    Thread.Sleep(c.tempoChecagemEmail_ * 60 * 1000);
                    return;
                }
                MailBee.Global.LicenseKey = "MAILBEE-LICENSE-KEY";

                MailBee.Pop3Mail.Pop3 pop = null;
                pop = new MailBee.Pop3Mail.Pop3();

                pop.Connect(c.popEntrada_, c.portaPopEntrada_, true);
                
                pop.Login(c.userEntrada_, c.passEntrada_, MailBee.AuthenticationMethods.Auto);

                // The timeout is set to Int32.MaxValue after login, so it governs the download
                // that follows.
                pop.Timeout = Int32.MaxValue;
                MailBee.Mime.MailMessageCollection msgsPop;
                // All messages are downloaded in full in one call, and each is then handled from
                // that in-memory collection.
                msgsPop = pop.DownloadEntireMessages();

                MailBee.Mime.MailMessage msg = null;
                
                MailBee.Mime.Attachment at = null;
                if (msgsPop != null)
                {
                    foreach (MailMessage mail in msgsPop)
                    {
                        msg = mail;
                        bool manterMensagem = false;

                        foreach (Attachment anexo in msg.Attachments)
                        {
                            at = anexo;
                            // Only file attachments whose name ends in ".xml" (case ignored) are
                            // read. A message without such attachments is still deleted
                            // afterwards.
                            if (at.IsFile)
                            {

                                if (System.IO.Path.GetExtension(at.Filename).ToLower().Equals(".xml"))
                                {
                                    try
                                    {
                                        // The bytes are decoded as UTF-8 whatever charset the mail
                                        // declares. Text that is not well-formed XML throws on
                                        // assignment and leads to the error report.
                                        UTF8Encoding decoder = new UTF8Encoding();
                                        string xml = decoder.GetString(at.GetData());
                                        XmlDocument xmldoc = new System.Xml.XmlDocument();
                                        xmldoc.InnerXml = xml;
                                        XmlNode idNode = xmldoc.GetElementsByTagName("infNFe")[0];
                                        // A document without an infNFe element is skipped with no
                                        // report.
                                        if (idNode == null)
                                            continue;

                                        // The id is infNFe's Id attribute in upper case with every
                                        // "NFE" removed, so "NFe123" becomes "123". A missing Id
                                        // attribute throws and leads to the error report.
                                        strIdNota = idNode.Attributes["Id"].Value.ToUpper();

                                        strIdNota = strIdNota.Replace("NFE", "");
                                        string arqNotaEntrada = caminhoNotaEntrada(c.dirOutputNfeEntrada_, strIdNota);
                                        try
                                        {
                                            // A failed save is ignored here, and the conversion
                                            // that follows reads the same path.
                                            xmldoc.Save(arqNotaEntrada);
                                        }
                                        catch { }

                                        ConvertLayoutTxtToXml conv = new ConvertLayoutTxtToXml();
                                        conv.convertNfeToTxt(arqNotaEntrada, null);

                                        string corpo = "Nota " + strIdNota + " processada com sucesso ";
                                        // The success report carries the original attachment. A
                                        // failed send here only sets envioFalhou and does not keep
                                        // the message on the server.
                                        redirMsgNotaEntrada(at, "Nota de Entrada Processada com sucesso!", c.emailErrosNotaEntrada_, corpo);
                                    }
                                    catch (Exception notaException)
                                    {
                                        // The error report repeats the sender, recipients, date,
                                        // subject and plain-text body of the original mail with
                                        // the exception message, and attaches the same file.
                                        string msgCorpo = "Remetente: " + msg.From.AsString + "\r\n" + "Para: " + msg.To.AsString + "\r\n" +
                                                      "Data: " + msg.Date.ToShortDateString() + "\r\n" + "Assunto Original: " + msg.Subject + "\r\n" +
                                                      "Texto Original: " + msg.BodyPlainText + "\r\n" + "Erro: " + notaException.Message;

                                        envioFalhou = false;
                                        redirMsgNotaEntrada(at, "Erro de Processamento de Nota de Entrada", c.emailErrosNotaEntrada_, msgCorpo);
                                        if (envioFalhou)
                                            manterMensagem = true;
                                    }
                                }
                            }
                        }
                        // Each message is deleted after all of its attachments have been handled,
                        // whether they succeeded or failed, so it is not processed again, unless an
                        // error report could not be sent; then it stays for the next check.
                        if (!manterMensagem)
                            pop.DeleteMessage(msg.IndexOnServer);
                    }
                }
                pop.Disconnect();
                Thread.Sleep(c.tempoChecagemEmail_ * 60 * 1000);
            }
            catch (Exception e)
            {
                // Any failure outside a single attachment, such as connecting, logging in or
                // downloading, is recorded with status 886 under the last note id seen (empty if
                // none) and logged. This path has no pause, so initThread calls the method again
                // at once.
                dbNfe.geraNFE_RET(strIdNota, "", "886", "Erro de conversão de Nota de entrada.\n" + e.Message, true);
                Logs.addLog("ThreadConsultaNotaEntradaMail", "initThread()", e.Message, "");
            }
        }

        /// <summary>
        /// Builds dir\&lt;id&gt;-nfe.xml and resolves both it and dir to full paths, comparing them
        /// without regard to case. If the file would not lie under dir, for example because the id
        /// holds "..\" segments, it throws instead of returning the path.
        /// </summary>
        private static string caminhoNotaEntrada(string dir, string idNota)
        {
            string arquivo = dir + @"\" + idNota + "-nfe.xml";
            string baseDir = System.IO.Path.GetFullPath(dir + @"\");
            string completo = System.IO.Path.GetFullPath(arquivo);
            if (!completo.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                throw new Exception("Identificador de nota inválido: " + idNota);
            return arquivo;
        }

        /// <summary>
        /// Decodes quoted-printable text to bytes and reads them as UTF-8. "=" followed by CR LF is
        /// a soft line break and is dropped, "=XX" becomes the byte with hex value XX, and any
        /// other character keeps the low byte of its code. For example, "caf=C3=A9" gives 63 61 66
        /// C3 A9, which reads as "café".
        /// </summary>
        private static string DecodeQuotedPrintable(string input)
        {
            int index = 0;
            List<byte> bytes = new List<byte>();

            while (index < input.Length)
            {
                if (input[index] == '=' && input[index + 1] == '\r' && input[index + 2] == '\n')
                    index += 3;
                else if (input[index] == '=')
                {
                    var sub = input.Substring(index + 1, 2);
                    int value = Convert.ToInt32(sub, 16);
                    byte b = Convert.ToByte(value);
                    bytes.Add(b);
                    index += 3;
                }
                else
                {
                    bytes.Add((byte)input[index]);
                    index++;
                }
            }

            return System.Text.Encoding.UTF8.GetString(bytes.ToArray());
        }

        /// <summary>
        /// Metodo para reinvia email para o remetente do grupo de email monitorado
        /// </summary>
        /// <param name="at"></param>
        /// <param name="subject"></param>
        /// <param name="addr"></param>
        /// <param name="body"></param>
        public static void redirMsgNotaEntrada(MailBee.Mime.Attachment at, string subject, string addr, string body)
        {
            MailBee.SmtpMail.Smtp oSmtp = null;

            try
            {
                Configs c = BraroLio.Configs.getConfs();
                MailBee.Global.LicenseKey = "MAILBEE-LICENSE-KEY";

                oSmtp = new MailBee.SmtpMail.Smtp();
                // After the DNS and server lists are cleared, only the incoming account's SMTP
                // server is used, with that account's user and password.
                oSmtp.DnsServers.Clear();
                // Define os servidores SMTP
                oSmtp.SmtpServers.Clear();
                oSmtp.SmtpServers.Add(c.smtpEntrada_, c.userEntrada_, c.passEntrada_, MailBee.AuthenticationMethods.Auto);
                oSmtp.From.AsString = c.addrEntrada_;
                oSmtp.SmtpServers[0].Timeout = Int32.MaxValue;

                // faz o tratamento no caso de haver multiplos destinatarios                      
                string[] recipients = addr.Split(';');
                foreach (string email in recipients)
                    oSmtp.To.Add(email);

                oSmtp.Subject = subject;
                oSmtp.BodyPlainText = body;
                // A null attachment sends the text alone.
                if (at != null)
                {
                    oSmtp.Message.Attachments.Add(at);
                }

                oSmtp.Send();
            }
            catch (Exception)
            {
                // Every exception, including a failed connection or an invalid address, is
                // absorbed here and reported only through envioFalhou.
                envioFalhou = true;
            }
        }

        /// <summary>
        /// Decodes encoded-word style text in the named charset, falling back to Encoding.Default
        /// when that name is unknown or unsupported. Each input character yields at most one byte,
        /// so a buffer of Src.Length bytes is large enough. On any error during decoding, it logs
        /// and returns null.
        /// </summary>
        public static string Decode(string Src, string Charset)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder(Src.Length);
            System.Text.StringBuilder tmpBuilder = new System.Text.StringBuilder(4);
            byte[] results = new byte[Src.Length];
            int resultIndex = 0;

            int i = 0;
            System.Text.Encoding encoding;

            
            try
            {
                encoding = System.Text.Encoding.GetEncoding(Charset);
            }
            catch (System.NotSupportedException)
            {
                encoding = System.Text.Encoding.Default;
            }
            catch (System.ArgumentException)
            {
                encoding = System.Text.Encoding.Default;
            }
            
            try
            {
                while (i < Src.Length)
                {
                    if (i == 96)
                        System.Threading.Thread.Sleep(1);
                    switch (Src[i])
                    {
                        // After "=", up to the next two characters are consumed, and only the hex
                        // digits among them are kept. So "=41" gives 0x41, "=\r\n" gives nothing,
                        // and "=4Z" gives 0x04 from its single digit.
                        case '=':
                            tmpBuilder.Length = 0;
                            int len = i + 1;
                            for (; len < Src.Length && len < i + 3; ++len)
                            {
                                if (System.Char.IsDigit(Src[len]) || Src[len] >= 'a' && Src[len] <= 'f'
                                     || Src[len] >= 'A' && Src[len] <= 'F')
                                {
                                    tmpBuilder.Append(Src[len]);
                                }
                            }
                            if (tmpBuilder.Length > 0)
                                results[resultIndex++] = System.Convert.ToByte(tmpBuilder.ToString(), 16);
                            i = len;
                            break;
                        // An underscore stands for a space (byte 0x20), so "a_b" decodes to "a b".
                        case '_':
                            results[resultIndex++] = 0x20;
                            i++;
                            break;

                        default:
                            // Any other character is stored as its low byte.
                            results[resultIndex++] = (byte)Src[i];
                            i++;
                            break;
                    }
                }

                return (encoding.GetString(results, 0, resultIndex));
            }
            catch(Exception ex)
            {
                Logs.addLog("ThreadConsultaNotaEntradaMail", "Decode()", ex.Message, "");
                return null;
            }
        }

        /// <summary>
        /// Builds the cancellation message and sends it with the monitoring account; true once
        /// sent. The pdf and cer parameters are not used.
        /// </summary>
        public static bool sendMailCancelamento(string xmlNota, string xmlCancelamento, string destinatario, string idNota, byte[] pdf, BraroLio.Certificado cer)
        {
            System.Net.Mail.MailAddress de = null;
            System.Net.Mail.MailMessage mensagem = null;
            System.Net.Mail.MailAddress para = null;

            Configs c = Configs.getConfs();

            try
            {
                MailBee.Global.LicenseKey = "MAILBEE-LICENSE-KEY";
                System.Net.Mail.MailAddress DeEndereco = new System.Net.Mail.MailAddress(c.addrMonitoramento_);

                //envia email
                if (destinatario.Trim().Length == 0)
                {
                    if (c.emailRedir_.Trim().Length > 0)
                    {
                        string[] rec = c.emailRedir_.Split(';');
                        para = new System.Net.Mail.MailAddress(rec[0]);
                        mensagem = new System.Net.Mail.MailMessage(DeEndereco, para);

                        for (int i = 1; i < rec.Length; i++)
                        {
                            para = new System.Net.Mail.MailAddress(rec[i]);
                            mensagem.CC.Add(para);
                        }
                    }
                }
                else
                {
                    // Given recipients are split on ';' and trimmed. The first goes to the
                    // constructor and the rest are added to To.
                    string[] rec = destinatario.Split(';');
                    para = new System.Net.Mail.MailAddress(rec[0].Trim());
                    mensagem = new System.Net.Mail.MailMessage(DeEndereco, para);
                    for (int i = 1; i < rec.Length; i++)
                        mensagem.To.Add(rec[i].Trim());
                }

                XmlDocument xmlNFe = new XmlDocument();
                xmlNFe.InnerXml = xmlNota;

                // Series and number come from the direct children of the first ide element, and
                // the issuer's and receiver's CNPJ and name from the first emit and dest elements.
                // A child that is not found leaves its value empty, while a missing parent element
                // throws.
                XmlNode no1 = xmlNFe.GetElementsByTagName("ide")[0];

                string serieNota = "";
                string numeroNota = "";
                for (int i = 0; i < no1.ChildNodes.Count; i++)
                {
                    if (no1.ChildNodes.Item(i).Name.Equals("serie"))
                        serieNota = no1.ChildNodes.Item(i).InnerText;
                    else if (no1.ChildNodes.Item(i).Name.Equals("nNF"))
                        numeroNota = no1.ChildNodes.Item(i).InnerText;
                }

                no1 = xmlNFe.GetElementsByTagName("emit")[0];
                string cnpjEmitente = "";
                string xNomeEmitente = "";
                for (int i = 0; i < no1.ChildNodes.Count; i++)
                {
                    if (no1.ChildNodes.Item(i).Name.Equals("CNPJ"))
                        cnpjEmitente = no1.ChildNodes.Item(i).InnerText;
                    else if (no1.ChildNodes.Item(i).Name.Equals("xNome"))
                        xNomeEmitente = no1.ChildNodes.Item(i).InnerText;
                }

                no1 = xmlNFe.GetElementsByTagName("dest")[0];
                string cnpjDest = "";
                string xNomeDest = "";
                for (int i = 0; i < no1.ChildNodes.Count; i++)
                {
                    if (no1.ChildNodes.Item(i).Name.Equals("CNPJ"))
                        cnpjDest = no1.ChildNodes.Item(i).InnerText;
                    else if (no1.ChildNodes.Item(i).Name.Equals("xNome"))
                        xNomeDest = no1.ChildNodes.Item(i).InnerText;
                }

                // The same XmlDocument is then reloaded with the cancellation XML, replacing the
                // note.
                xmlNFe.InnerXml = xmlCancelamento;                

                string motivoCancelamento = "";
                string protocoloCancelamento = "";
                // Handles both the event format (procEventoNFe/detEvento) and the older infCanc
                // format. Only the root element of the document is checked.
                if (xmlNFe.DocumentElement.Name.Equals("procEventoNFe"))
                {
                    no1 = xmlNFe.GetElementsByTagName("detEvento")[0];
                    for (int i = 0; i < no1.ChildNodes.Count; i++)
                    {
                        if (no1.ChildNodes.Item(i).Name.Equals("xJust"))
                            motivoCancelamento = no1.ChildNodes.Item(i).InnerText;
                        else if (no1.ChildNodes.Item(i).Name.Equals("nProt"))
                            protocoloCancelamento = no1.ChildNodes.Item(i).InnerText;
                    }
                }
                else
                {
                    no1 = xmlNFe.GetElementsByTagName("infCanc")[0];
                    for (int i = 0; i < no1.ChildNodes.Count; i++)
                    {
                        if (no1.ChildNodes.Item(i).Name.Equals("xJust"))
                            motivoCancelamento = no1.ChildNodes.Item(i).InnerText;
                        else if (no1.ChildNodes.Item(i).Name.Equals("nProt"))
                            protocoloCancelamento = no1.ChildNodes.Item(i).InnerText;
                    }
                }

                mensagem.Subject = "Cancelamento Nota " + idNota;

                mensagem.Body = montaHtmlCancelamento(cnpjEmitente, xNomeEmitente, cnpjDest, xNomeDest,
                                                   serieNota, numeroNota, idNota, c.texoMail_, motivoCancelamento, protocoloCancelamento);

                mensagem.IsBodyHtml = true;

                // When explicit recipients were given, each emailRedir_ address is also copied in
                // CC. When emailRedir_ already served as the recipient list, it is not added a
                // second time.
                if (destinatario.Trim().Length > 0)
                {
                    if (c.emailRedir_.Trim().Length > 0)
                    {
                        string[] rec = c.emailRedir_.Split(';');
                        for (int i = 0; i < rec.Length; i++)
                        {
                            para = new System.Net.Mail.MailAddress(rec[i]);
                            mensagem.CC.Add(para);
                        }
                    }
                }

                // The message is sent through System.Net.Mail using the monitoring account's
                // server, port and credentials, not the account used for incoming mail.
                System.Net.Mail.SmtpClient smtp = new System.Net.Mail.SmtpClient(c.smtpMonitoramento_, c.portaSmtpMonitoramento_);
                smtp.Credentials = new System.Net.NetworkCredential(c.userMonitoramento_, c.passMonitoramento_);
                smtp.Send(mensagem);
                return true;
            }
            catch (Exception ex)
            {
                Logs.addLog("ThreadConsultaNotaEntradaMail", "sendMailCancelamento()", ex.Message, idNota + "\n" + destinatario);
                return false;
            }
        }

        /// <summary>
        /// Builds a fixed-layout HTML table holding the issuer in the header, the receiver,
        /// series/number, access key, reason, protocol number and footer text. The values are
        /// inserted into the markup as given.
        /// </summary>
        static string montaHtmlCancelamento(string cnpjEmitente, string xNomeEmitente, string cnpjDest, string xNomeDest, 
                                            string serieNota, string numeroNota, string idNota, string textoRodape, string motivoCancelamento,
                                            string protocoloCancelamento)
        {
            // Line breaks in the configured footer become <br> tags so they show in the HTML body.
            textoRodape = textoRodape.Replace("\r\n", "<br>");

            string mensagem = "";

            // The access key is shown with "NFe" removed, so "NFe123" appears as "123". The
            // replacement is case-sensitive.
            idNota = idNota.Replace("NFe", "");

            mensagem += "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">";
            mensagem += "<HTML><HEAD>";
            mensagem += "<META content=\"text/html; charset=iso-8859-1\" http-equiv=Content-Type>";
            mensagem += "<META name=GENERATOR content=\"Microsoft FrontPage 5.0\">";
            mensagem += "<STYLE></STYLE>";
            mensagem += "</HEAD>";
            mensagem += "<BODY bgColor=#ffffff>";
            mensagem += "<CENTER>";
            mensagem += "<TABLE border=0 cellSpacing=0 borderColor=#006fdd cellPadding=0 width=850 bgColor=#006fdd align=\"left\">";
            mensagem += "<TBODY>";
            //cabecalho
            mensagem += "<TR align=middle>";
            mensagem += "<TD bgcolor=\"#000080\">";
            mensagem += "<FONT color=#FFFFFF face=\"Arial, Helvetica, sans-serif\"><B>" + xNomeEmitente + " CNPJ:" + cnpjEmitente + " </B></FONT></TD></TR>";
            // texto descritivo
            mensagem += "<TR align=left borderColor=#ffffff bgColor=#ffffff>";
            mensagem += "<TD><FONT size=-1 ";
            mensagem += "face=\"Arial, Helvetica, sans-serif\"><B>Esta mensagem refere-se ao Cancelamento da Nota ";
            mensagem += "Fiscal Eletrônica Nacional de série/número [" + serieNota + " / " + numeroNota + "] emitida para: ";
            mensagem += "</B></FONT></TD></TR>";
            mensagem += "<TR align=left borderColor=#ffffff bgColor=#ffffff>";
            mensagem += "<TD><FONT size=-1 ";
            mensagem += "face=\"Arial, Helvetica, sans-serif\"><B>Razão Social: " + xNomeDest + "</B> </FONT></TD></TR>";
            mensagem += "<TR align=left borderColor=#ffffff bgColor=#ffffff>";
            mensagem += "<TD><FONT size=-1 ";
            mensagem += "face=\"Arial, Helvetica, sans-serif\"><B>Cnpj: " + cnpjDest + "</B> </FONT></TD></TR>";
            mensagem += "<TR align=left borderColor=#ffffff bgColor=#ffffff>";
            mensagem += "<TD><B><FONT size=-1 ";
            mensagem += "face=\"Arial, Helvetica, sans-serif\">Para conferência da validade juridica dessa nota acesse </FONT></B>";
            mensagem += "<A style=\"TEXT-DECORATION: none\" href=\"http://www.nfe.fazenda.gov.br/portal \">http://www.nfe.fazenda.gov.br/portal</A></TD></TR>";
            mensagem += "<TR align=left borderColor=#ffffff bgColor=#ffffff>";
            mensagem += "<TD><FONT size=-1 ";
            mensagem += "face=\"Arial, Helvetica, sans-serif\"><B>Chave de acesso: " + idNota + "</B> </FONT></TD></TR>";
            mensagem += "<TR align=left borderColor=#ffffff bgColor=#ffffff>";
            mensagem += "<TD><b><font face=\"Arial, Helvetica, sans-serif\" size=\"-1\">Motivo de Cancelamento: " + motivoCancelamento + "</font></b><FONT size=-1 ";
            mensagem += "face=\"Arial, Helvetica, sans-serif\"></FONT></TD></TR>";
            mensagem += "<TR align=left borderColor=#ffffff bgColor=#ffffff>";
            mensagem += "<TD><b><font face=\"Arial, Helvetica, sans-serif\" size=\"-1\">Protocolo de Cancelamento: " + protocoloCancelamento + "</font></b><FONT size=-1 ";
            mensagem += "face=\"Arial, Helvetica, sans-serif\"></FONT></TD></TR>";
            mensagem += "<TR align=left borderColor=#ffffff bgColor=#ffffff><TD>&nbsp;</TD></TR>";
            mensagem += "<TR align=left borderColor=#ffffff bgColor=#ffffff><TD><font face=\"Arial\" SIZE=\"2\"><b>" + textoRodape + "</b></TD></TR>";
            mensagem += "</TBODY></TABLE>";
            mensagem += "<CENTER></CENTER></CENTER>";
            mensagem += "</BODY></HTML>";

            return mensagem;
        }

        
    }
}
