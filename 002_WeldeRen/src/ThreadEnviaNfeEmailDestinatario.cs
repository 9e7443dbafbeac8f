/*
 * Emails authorized notes (CSTAT 100 with a protocol response and no DATA_EMAIL) to their
 * recipients, optionally with a PDF rendering. initThread picks one of two pass methods each time,
 * based on usaLoginUnicoEnvioEmail_. enviaNotas sends each mail on its own and waits 20 seconds
 * after a pass. enviaNotasOneLogin shares one Smtp session across all rows and waits the
 * configured number of minutes. Both apply the same per-row rules: check the addresses, read the
 * issuer CNPJ, look up its certificate settings, possibly build the PDF with getPdfByNota, send,
 * and stamp DATA_EMAIL on success. getPdfByNota writes temporary XML files, runs an external
 * renderer and reads the resulting PDF back.
 */
using System;
using System.Xml;
using System.Threading;
using MailBee.SmtpMail;

namespace WeldeRen
{
    public class ThreadEnviaNfeEmailDestinatario
    {

        /// <summary>
        /// The configuration is read again on every iteration, so a change to
        /// usaLoginUnicoEnvioEmail_ applies from the next pass. All exceptions are swallowed so the
        /// loop keeps running.
        /// </summary>
        public static void initThread()
        {
            while (BraroLio.Sincronize.inExec())
            {
                try
                {
                    BraroLio.Configs c = BraroLio.Configs.getConfs();

                    if (c.usaLoginUnicoEnvioEmail_)
                        enviaNotasOneLogin();
                    else
                        enviaNotas();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Performs one pass that sends each mail on its own; the connection is opened and closed
        /// within the pass.
        /// </summary>
        public static void enviaNotas()
        {

            BraroLio.Configs c = BraroLio.Configs.getConfs();
            XmlDocument doc = new XmlDocument();

            string idnota = "";
            string xmlContigencia = "";
            string xmlProcRet = "";
            string email = "";

            BraroLio.Mysql banco = null;
            System.Data.DataView cons = null;
            System.Data.Odbc.OdbcCommand commandUp = null;            

            try
            {
                
                banco = new BraroLio.Mysql(c.servidor_, c.portaBanco_, c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);

                // An early return skips the sleep, so initThread immediately starts another
                // attempt.
                if(!banco.Conectado)
                    return;

                // Selects authorized notes (CSTAT 100) that have a protocol response and no
                // DATA_EMAIL. There is one row for each matching EMAIL_NOTAS entry.
                string sql = " SELECT N.IDNOTA, N.XMLASSINADO, N.XMLPROCRET, EN.EMAIL ";
                sql += " FROM NOTAS N  ";
                sql += " INNER JOIN EMAIL_NOTAS EN ON (EN.IDNOTA = N.IDNOTA) ";
                sql += " WHERE N.DATA_EMAIL IS NULL ";
                sql += " AND NOT N.XMLPROCRET IS NULL AND  ";                
                sql += " CSTAT = 100";

                // Positional ODBC markers: the date is bound first and IDNOTA second, in the order
                // of the Add calls.
                string sqlUp = "UPDATE NOTAS SET DATA_EMAIL = ?  ";
                sqlUp += " WHERE IDNOTA = ? ";

                // A single prepared command is reused for every stamp in the pass, so each use
                // starts with Parameters.Clear.
                commandUp = banco.getStatement(sqlUp);

                cons = banco.RetornaDataSet(sql).Tables[0].DefaultView;
                if (cons == null)
                    return;

                for (int i = 0; i < cons.Count; i++)
                {

                     idnota = cons[i]["IDNOTA"].ToString();
                     xmlContigencia = cons[i]["XMLASSINADO"].ToString();
                     xmlProcRet = cons[i]["XMLPROCRET"].ToString();
                     email = cons[i]["EMAIL"].ToString();

                     // The address field may hold several addresses separated by semicolons. For
                     // example, a;b gives two entries, and a trailing semicolon gives an empty
                     // last entry, which is checked like the others.
                     string[] emails = email.Split(';');
                     foreach (string emailvalid in emails)
                     {
                         if (emails.Length > 0)
                         {
                             // Each entry that fails isEmailValido runs the DATA_EMAIL update for
                             // this note, once per failing entry. Processing of the row then
                             // carries on below.
                             if (!BraroLio.Email.isEmailValido(emailvalid))
                             {
                                 commandUp.Parameters.Clear();

                                 commandUp.Parameters.Add("@DATA_EMAIL", System.Data.Odbc.OdbcType.DateTime).Value = System.DateTime.Now;
                                 commandUp.Parameters.Add("@IDNOTA", System.Data.Odbc.OdbcType.VarChar).Value = idnota;
                                 commandUp.ExecuteNonQuery();
                             }
                         }
                     }

                     XmlDocument doc1 = new XmlDocument();
                     string cnpj;
                     try
                     {
                         // The CNPJ is read from the combined remessa XML, from the first child of
                         // the first emit element. A parse failure logs the row and skips it
                         // without a stamp.
                         doc1.InnerXml = BraroLio.GeraXmlNfe.geraFormatoRemessa(xmlContigencia, xmlProcRet);

                         XmlNode node = doc1.GetElementsByTagName("emit")[0];
                         cnpj = node.FirstChild.InnerText;
                     }
                     catch (Exception erroXml)
                     {
                         BraroLio.Logs.addLog("ThreadEnviaNfeEmailDestinatario", "enviaNotas()", erroXml.Message, idnota);
                         continue;
                     }

                     BraroLio.Certificado cert = BraroLio.Configs.getConfigCNPJ(cnpj);

                     // Without certificate settings for the CNPJ, the row is skipped unstamped and
                     // is selected again on every pass.
                     if (cert == null)
                         continue;

                     // When there is no address and enviaTodasNotas_ is off, there is nothing to
                     // send. The row is stamped anyway so it drops out of later queries.
                     if ((email.Trim().Length == 0) && (!cert.enviaTodasNotas_))
                     {
                         commandUp.Parameters.Clear();

                         commandUp.Parameters.Add("@DATA_EMAIL", System.Data.Odbc.OdbcType.DateTime).Value = System.DateTime.Now;
                         commandUp.Parameters.Add("@IDNOTA", System.Data.Odbc.OdbcType.VarChar).Value = idnota;
                         commandUp.ExecuteNonQuery();
                         continue;
                     }

                     // danfe stays null unless enviaPdf_ is set. getPdfByNota also returns null on
                     // any failure, so the mail then goes out without a PDF.
                     byte[] danfe = null;

                     if (cert.enviaPdf_)
                     {
                         danfe = getPdfByNota(cnpj, idnota, xmlContigencia, xmlProcRet, c);
                     }

                     string strXmlFormatoRemessa = BraroLio.GeraXmlNfe.geraFormatoRemessa(xmlContigencia, xmlProcRet);

                     // Only the value passed to the mail loses its # characters; the stamp still
                     // uses the unchanged idnota.
                     string idnotaSemcaracteresEspeciais = idnota.Replace("#", "");

                     if (email.Trim().Length > 0 || cert.enviaTodasNotas_)
                     {
                         // The stamp is written only when the send returns true. A failed send
                         // leaves DATA_EMAIL null, so the note is tried again on the next pass.
                         if (BraroLio.Email.sendMailRemessaMailBee(strXmlFormatoRemessa, email, idnotaSemcaracteresEspeciais, danfe))
                         {
                             commandUp.Parameters.Clear();

                             commandUp.Parameters.Add("@DATA_EMAIL", System.Data.Odbc.OdbcType.DateTime).Value = System.DateTime.Now;
                             commandUp.Parameters.Add("@IDNOTA", System.Data.Odbc.OdbcType.VarChar).Value = idnota;
                             commandUp.ExecuteNonQuery();
                         }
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
                // An error ends the pass; the loop starts again after a pause.
                BraroLio.Logs.addLog("ThreadEnviaNfeEmailDestinatario", "enviaNotas()", erro.Message, idnota);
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
                // Runs on every exit path, including the early returns, and closes the view and
                // the connection.
                if (cons != null)
                    cons.Dispose();

                if (banco != null)
                    banco.close();                
            }

        }

        /// <summary>
        /// Follows the same selection and per-row rules as enviaNotas, but all sends in a pass
        /// share one Smtp session, and the pause after a successful pass comes from
        /// minutosEnvioEmails_.
        /// </summary>
        public static void enviaNotasOneLogin()
        {
            BraroLio.Configs c = BraroLio.Configs.getConfs();
            XmlDocument doc = new XmlDocument();

            string idnota = "";
            string xmlContigencia = "";
            string xmlProcRet = "";
            string email = "";

            BraroLio.Mysql banco = null;
            System.Data.DataView cons = null;
            System.Data.Odbc.OdbcCommand commandUp = null;
            Smtp smtp = null;

            try
            {

                banco = new BraroLio.Mysql(c.servidor_, c.portaBanco_, c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);

                if (!banco.Conectado)
                    return;

                string sql = " SELECT N.IDNOTA, N.XMLASSINADO, N.XMLPROCRET, EN.EMAIL ";
                sql += " FROM NOTAS N  ";
                sql += " INNER JOIN EMAIL_NOTAS EN ON (EN.IDNOTA = N.IDNOTA) ";
                sql += " WHERE N.DATA_EMAIL IS NULL ";
                sql += " AND NOT N.XMLPROCRET IS NULL AND  ";
                sql += " CSTAT = 100";

                string sqlUp = "UPDATE NOTAS SET DATA_EMAIL = ?  ";
                sqlUp += " WHERE IDNOTA = ? ";

                commandUp = banco.getStatement(sqlUp);

                cons = banco.RetornaDataSet(sql).Tables[0].DefaultView;
                if (cons == null)
                    return;

                // The SMTP session is opened only when there are rows to send, so an empty pass
                // makes no SMTP connection.
                if(cons.Count > 0)
                    smtp = BraroLio.Email.getSmtpToOneLogin();

                for (int i = 0; i < cons.Count; i++)
                {

                    idnota = cons[i]["IDNOTA"].ToString();
                    xmlContigencia = cons[i]["XMLASSINADO"].ToString();
                    xmlProcRet = cons[i]["XMLPROCRET"].ToString();
                    email = cons[i]["EMAIL"].ToString();

                    string[] emails = email.Split(';');
                    foreach (string emailvalid in emails)
                    {
                        if (emails.Length > 0)
                        {
                            if (!BraroLio.Email.isEmailValido(emailvalid))
                            {
                                commandUp.Parameters.Clear();

                                commandUp.Parameters.Add("@DATA_EMAIL", System.Data.Odbc.OdbcType.DateTime).Value = System.DateTime.Now;
                                commandUp.Parameters.Add("@IDNOTA", System.Data.Odbc.OdbcType.VarChar).Value = idnota;
                                commandUp.ExecuteNonQuery();
                            }
                        }
                    }

                    XmlDocument doc1 = new XmlDocument();
                    string cnpj;
                    try
                    {
                        doc1.InnerXml = BraroLio.GeraXmlNfe.geraFormatoRemessa(xmlContigencia, xmlProcRet);

                        XmlNode node = doc1.GetElementsByTagName("emit")[0];
                        cnpj = node.FirstChild.InnerText;
                    }
                    catch (Exception erroXml)
                    {
                        BraroLio.Logs.addLog("ThreadEnviaNfeEmailDestinatario", "enviaNotasOneLogin()", erroXml.Message, idnota);
                        continue;
                    }

                    BraroLio.Certificado cert = BraroLio.Configs.getConfigCNPJ(cnpj);

                    if (cert == null)
                        continue;

                    // When there is no address and enviaTodasNotas_ is off, the row is stamped
                    // without sending so it drops out of the next query.
                    if ((email.Trim().Length == 0) && (!cert.enviaTodasNotas_))
                    {
                        commandUp.Parameters.Clear();

                        commandUp.Parameters.Add("@DATA_EMAIL", System.Data.Odbc.OdbcType.DateTime).Value = System.DateTime.Now;
                        commandUp.Parameters.Add("@IDNOTA", System.Data.Odbc.OdbcType.VarChar).Value = idnota;
                        commandUp.ExecuteNonQuery();
                        continue;
                    }

                    byte[] danfe = null;

                    if (cert.enviaPdf_)
                    {
                        danfe = getPdfByNota(cnpj, idnota, xmlContigencia, xmlProcRet, c);
                    }

                    string strXmlFormatoRemessa = BraroLio.GeraXmlNfe.geraFormatoRemessa(xmlContigencia, xmlProcRet);

                    string idnotaSemcaracteresEspeciais = idnota.Replace("#", "");

                    if (email.Trim().Length > 0 || cert.enviaTodasNotas_)
                    {
                        // Every row uses the same smtp object; a false return leaves the row
                        // unstamped for a later pass.
                        if (BraroLio.Email.sendMailRemessaMailBeeOneLogin(smtp, strXmlFormatoRemessa, email, idnotaSemcaracteresEspeciais, danfe))
                        {                            
                            commandUp.Parameters.Clear();

                            commandUp.Parameters.Add("@DATA_EMAIL", System.Data.Odbc.OdbcType.DateTime).Value = System.DateTime.Now;
                            commandUp.Parameters.Add("@IDNOTA", System.Data.Odbc.OdbcType.VarChar).Value = idnota;
                            commandUp.ExecuteNonQuery();
                        }
                    }

                }

                // Resources are released here, before the long sleep, so neither the database
                // connection nor the SMTP session stays open during the wait.
                if (cons != null)
                    cons.Dispose();

                if (banco != null)
                    banco.close();

                if (smtp != null)
                {
                    smtp.Disconnect();
                    // Setting smtp to null keeps the finally block from disconnecting the session
                    // a second time.
                    smtp = null;
                }

                    
                // Converts minutes to milliseconds with int arithmetic; for example, 5 minutes
                // gives 5*60*1000 = 300000. Values above 35791 minutes overflow the int product.
                Thread.Sleep(c.minutosEnvioEmails_ * 60 * 1000);
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (Exception erro)
            {
                // An error ends the pass; the loop starts again after a pause.
                BraroLio.Logs.addLog("ThreadEnviaNfeEmailDestinatario", "enviaNotasOneLogin()", erro.Message, idnota);
                try
                {
                    // After an error, the wait is a fixed 20 seconds rather than the configured
                    // number of minutes.
                    Thread.Sleep(20000);
                }
                catch (ThreadInterruptedException)
                {
                }
            }
            finally
            {
                // Covers the error and interrupt paths; on those paths the resources have not been
                // released yet.
                if (cons != null)
                    cons.Dispose();

                if (banco != null)
                    banco.close();

                if (smtp != null)
                    smtp.Disconnect();
            }

        }

        public static byte[] getPdfByNota(string cnpj, string idnota, string xmlnota, string xmlprocret, BraroLio.Configs cfg)
        {
            string param = "";
            string danfeexe = "";
            try
            {
                string razao = null;

                
                // The certificate settings are looked up again here. A null result throws later,
                // where pathLogo_ is read, and the method returns null.
                BraroLio.Certificado cert = BraroLio.Configs.getConfigCNPJ(cnpj);

                string path = System.Windows.Forms.Application.StartupPath;

                

                XmlDocument doc = new XmlDocument();
                XmlDocument doc1 = new XmlDocument();

                doc1.InnerXml = xmlnota;

                // Only the first NFe element is copied into its own document, so the file given to
                // the renderer holds just that element.
                XmlNode nodNfe = doc1.GetElementsByTagName("NFe")[0];

                doc.InnerXml = nodNfe.OuterXml;

                // The temporary file names are built from idnota as it is, inside the
                // application's startup folder.
                string fileXml = path + "\\" + idnota + "_pdf.xml";
                     
                string pdfFile = path + "\\" + idnota + "_mail.pdf";
                
                doc.Save(fileXml);

                //chamando o programa que gera a danfe.
                danfeexe = path + "\\danfe\\unidanfe.exe";

                
                //imprimir = 0 - nao imprime
                //visualizar = 0 - nao visualiza
                //SaidaErros=A - salva os erros no mesmo arquivo de saida
                //Delete=1 - para deletar o arquivo que ja nao esta sendo usado
                param = "arquivo=\"" + fileXml + "\"";

                
                param += " configuracao=RETRATO";

                param += " imprimir=0";
                param += " visualizar=0";
                param += " NomePDF=\"" + pdfFile + "\"";
                param += " PastaPDF=\"" + path + "\"";

                param += " SaidaErros=A";
                param += " Delete=1 ";
                param += " impressora=\"PADRAO\"";


                  ////////////////    informacoes adicionais    ///////////////////
                if (cert.pathLogo_.Trim().Length > 0)
                    param += " Logotipo=\"" + cert.pathLogo_ + "\"";


                string param1 = null;

                // The integration fragment has its XML declaration and OutrasInf wrapper removed,
                // so its child elements can be placed directly inside the outrasInf root built
                // below.
                if (cfg.usaBancoIntegracao_)
                {
                    param1 = BraroLio.BancoIntegracao.getXMLAuxilizarDeColunasDeDanfe(idnota, cfg);

                    if (param1 != null)
                    {
                        if (param1.Length > 0)
                        {
                            param1 = param1.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>", "");

                            param1 = param1.Replace("<OutrasInf>", "");
                            param1 = param1.Replace("</OutrasInf>", "");
                        }
                    }
                }

                                
                // razao stays null if emit has no xNome child. The concatenation into the stub
                // text then puts nothing at that spot.
                XmlNode nodIde = doc.GetElementsByTagName("emit")[0];

                for (int nodes = 0; nodes < nodIde.ChildNodes.Count; nodes++)
                {
                    if (nodIde.ChildNodes[nodes].Name.Equals("xNome"))
                    {
                        razao = nodIde.ChildNodes[nodes].InnerText;
                        break;
                    }
                }

                XmlNodeList nodIdes = doc.GetElementsByTagName("infNFe");
                string vers = nodIdes[0].Attributes["versao"].InnerText;

                string dhEmi = "";
                string[] dhEmi1 = null;
                // Version 2.00 keeps a date-only dEmi in yyyy-MM-dd form, which is reordered to
                // dd/MM/yyyy. Other versions use dhEmi, and only the part before T is reordered in
                // the same way.
                if (vers.Equals("2.00"))
                {
                    dhEmi = doc.GetElementsByTagName("dEmi")[0].InnerText;
                    dhEmi1 = dhEmi.Split('-');

                    dhEmi = dhEmi1[2] + "/" + dhEmi1[1] + "/" + dhEmi1[0];
                }
                else
                {
                    dhEmi = doc.GetElementsByTagName("dhEmi")[0].InnerText;

                    dhEmi1 = dhEmi.Split('T')[0].Split('-');

                    dhEmi = dhEmi1[2] + "/" + dhEmi1[1] + "/" + dhEmi1[0];
                }

                // The note total is taken as plain text from the first vNF element, without any
                // formatting.
                string valorTotal = doc.GetElementsByTagName("vNF")[0].InnerText;


                /////******************MONTANDO CAMPOS OUTRASINF***********************/////

                string toWriteStr = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n";
                toWriteStr += "<outrasInf>\n";


                XmlDocument docProt = new XmlDocument();
                // The protocol number is added only when a protocol response is present; a blank
                // xmlprocret leaves protocolonfe out.
                if (xmlprocret.Trim().Length > 0)
                {
                    docProt.InnerXml = xmlprocret;

                    string nProt = docProt.GetElementsByTagName("nProt")[0].InnerText;

                    toWriteStr += "<protocolonfe>" + nProt + "</protocolonfe>\n";
                }
                

                // The print date and time are formatted with the thread's current culture through
                // ToShortDateString and ToShortTimeString.
                toWriteStr += "<textocanhoto>RECEBEMOS DE " + razao + " OS PRODUTOS E/OU SERVICOS CONSTANTES DA NOTA FISCAL "
                        + "ELETRONICA INDICADA AO LADO. EMISSAO: " + dhEmi + " VALOR TOTAL: " + valorTotal + " DATA IMPRESSAO: "
                        + System.DateTime.Now.ToShortDateString() + " - " + System.DateTime.Now.ToShortTimeString()
                        + "   " + cert.informacoesAdcionaisObsRodape_.ToUpper() + "</textocanhoto>\n";


                if (param1 != null)
                    if (param1.Length > 0)
                        toWriteStr += param1;

                toWriteStr += "</outrasInf>";

                /////******************MONTANDO CAMPOS OUTRASINF***********************/////

                BraroLio.ConvertLayoutTxtToXml xml = new BraroLio.ConvertLayoutTxtToXml();
                // Invalid characters are removed before the text is parsed. doc1 is reused here,
                // and the note XML it held is replaced by the auxiliary document.
                toWriteStr = xml.RemoveCaracteresInvalidos(toWriteStr);

                doc1.InnerXml = toWriteStr;

                string auxlFile = path + "\\" + idnota + "_pdf_danfe.xml";

                doc1.Save(auxlFile);

                // auxlFile is never null at this point, so the arguments always include
                // arquivoauxiliar.
                if (auxlFile != null)
                    param += " arquivoauxiliar=\"" + auxlFile + "\"";

                System.Diagnostics.Process proc = System.Diagnostics.Process.Start(danfeexe, param);

                // Waits for the renderer for up to Int32.MaxValue milliseconds, which in practice
                // means until it exits.
                proc.WaitForExit(Int32.MaxValue);

                // After the process exits there is a further 10 second pause before the PDF is
                // read.
                System.Threading.Thread.Sleep(10000);

                // ReadAllBytes throws if the renderer produced no PDF. The catch then returns
                // null, and the temporary XML files are left behind.
                byte[] pdfArray = System.IO.File.ReadAllBytes(pdfFile);

                // Each temporary file is deleted in its own try block, so one failed delete does
                // not stop the others or lose the PDF bytes.
                try
                {
                    System.IO.File.Delete(pdfFile);
                }
                catch
                {

                }

                try
                {
                    System.IO.File.Delete(fileXml);
                }
                catch
                {

                }

                try
                {
                    System.IO.File.Delete(auxlFile);
                }
                catch
                {

                }

                return pdfArray;
            }
            catch (Exception ex)
            {
                // The log entry includes the executable path and the full argument string, so a
                // failed render can be rerun by hand.
                BraroLio.Logs.addLog("WeldeRen", "getPdfByNota()", ex.Message+"\n"+danfeexe+" "+param, idnota);

                return null;
            }
        }

    }
}
