/*
 * Processes NF-e cancellation requests dropped as *-ped-canc.xml files in the input folder. Each
 * one is signed with the certificate configured for the identifier in its file name, then wrapped
 * in an envEvento batch. The batch is sent over SOAP 1.2 to an event reception service, and the
 * reply drives status updates in the local database and, when enabled, in the integration
 * database. The reply is staged as .tmp and renamed to *-ret-canc.xml, and the request file is
 * deleted after that rename. initThread runs passes back to back while BraroLio.Sincronize.inExec
 * holds, each ending with a 15-second wait.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Threading;

using Microsoft.VisualBasic.FileIO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using BraroLio;

using System.Web.Services.Protocols;

using WeldeRen.NFeRecepcaoEvento4;

namespace WeldeRen
{
    public class ThreadCancelaNota
    {
        public static void initThread()
        {
            while (BraroLio.Sincronize.inExec())
            {
                initCancelaNota();
            }
        }

        public static void initCancelaNota()
        {
            BraroLio.Configs confs = BraroLio.Configs.getConfs();

            String pedido = "-ped-canc.xml";
            String retorno = "-ret-canc.xml";

            string filenames = null;
            BraroLio.Certificado cert = null;
            String chave = "";
            try
            {
                try
                {
                    // Only the files listed at the start of the pass are handled; files that
                    // arrive later wait for the next pass.
                    String[] arquivos = Directory.GetFiles(confs.dirInput_, "*" + pedido);
                    foreach (String arquivo in arquivos)
                    {
                        try
                        {
                        filenames = arquivo;
                        // chave is reset for each file so the catch below reports the current key,
                        // and it stays empty if loading the XML fails.
                        chave = "";
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.Load(arquivo);

                        XmlNode node = xmlDoc.GetElementsByTagName("infEvento")[0];
                        String Id = node.Attributes["Id"].Value.ToUpper();

                        chave = xmlDoc.GetElementsByTagName("chNFe")[0].InnerText;
                        // The two characters at offset 20 of the access key are passed as the last
                        // argument of getAddrWWW below. A key shorter than 22 characters throws,
                        // and only that file is skipped.
                        String uf = chave.Substring(20, 2);
                        String[] servicename = { Path.GetFileName(arquivo) };
                        String filename = servicename[servicename.Length - 1];
                        // The file name must be at least 35 characters long, or Substring throws.
                        // That exception ends the work on this file, and the file stays in place to be
                        // retried later.
                        String cUF = filename.Substring(34, 1).Trim();

                        // Characters 6 through 19 of the file name form the identifier used to
                        // look up the certificate configuration.
                        filename = filename.Substring(6, 14);

                        if (filename == null)
                        {
                            File.Copy(@arquivo, @arquivo + ".erro");
                            File.Delete(@arquivo);
                            continue;
                        }

                        cert = Configs.getConfigCNPJ(filename);

                        String reference = Path.GetFileNameWithoutExtension(arquivo);
                        reference = reference.Replace("-ped-canc", "");
                        reference = reference.Replace("xml", "");
                        reference = reference.Replace("-", "");
                        reference = "#" + Id;

                        SignVerify.SignXML(xmlDoc, cert.codCertificado_, reference, cert.senhaCertificado_, cert);

                        // The signed event is stored under the key prefixed with #NFe before the
                        // batch wrapper is added.
                        dbNfe.updateXMLCancelamentoSigned("#NFe" + chave, xmlDoc.InnerXml, confs);
                        String chaveStr = chave;

                        String xmlDocIES = xmlDoc.InnerXml;
                        xmlDocIES = xmlDocIES.Replace(@"<?xml version=""1.0"" encoding=""UTF-8""?>", "");
                        DateTime data = DateTime.Today;
                        // Today has a zero time of day and no field is zero-padded, so hour,
                        // minute, second and millisecond each add a single 0. Every request made
                        // on the same day therefore gets the same idLote.
                        String idlote = Convert.ToString(data.Year) + Convert.ToString(data.Month) + Convert.ToString(data.Day) + Convert.ToString(data.Hour) +
                            Convert.ToString(data.Minute) + Convert.ToString(data.Second) + Convert.ToString(data.Millisecond);
                        // The declaration is stripped from the signed XML first, so the batch
                        // carries exactly one declaration, at its top.
                        xmlDocIES = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + @"<envEvento xmlns=""http://www.portalfiscal.inf.br/nfe"" versao=""1.00"">" + "\n" + @"<idLote>" + idlote + "</idLote>" + xmlDocIES + @"</envEvento>";

                        xmlDoc.InnerXml = xmlDocIES;

                        string cancelFile = Path.GetFileName(arquivo);
                        cancelFile = cancelFile.Replace(pedido, ".cancelamento.signed.xml");
                        cancelFile = confs.dirInput_ + "\\" + cancelFile;
                        // The batch is saved, then read back line by line with the line breaks
                        // dropped, and that joined text is what gets sent.
                        xmlDoc.Save(cancelFile);

                        StreamReader oldFile = null;
                        String str = "";
                        String newXml = "";

                        try
                        {
                            oldFile = new StreamReader(cancelFile, Encoding.UTF8);
                            while ((str = oldFile.ReadLine()) != null)
                            {
                                newXml += str;
                            }
                        }finally
                        {
                            oldFile.Close();
                        }

                        if (confs.removeArqTemps_)
                            File.Delete(@cancelFile);

                        Int32 timeOut = 404;
                        string url = "";

                        // cUF, the single character at index 34 of the file name, picks the
                        // endpoint. The values 3, 6 and 7 each select a dedicated address lookup,
                        // and anything else uses the regular lookup with the certificate's state
                        // and the code taken from the key.
                        if (cUF.Equals("3"))
                            url = WebAddr.getAddrWWW_SCAN(cert.ambiente_, timeOut);
                        else if (cUF.Equals("6"))
                            url = WebAddr.getAddrWWW_SVC_AN(cert.ambiente_, timeOut);
                        else if (cUF.Equals("7"))
                            url = WebAddr.getAddrWWW_SVC_RS(cert.ambiente_, timeOut);
                        else
                            url = WebAddr.getAddrWWW(cert.ambiente_, cert.uf_, timeOut, uf);

                        
                        XmlNode resn = null;
                        xmlDoc.InnerXml = newXml;
                        X509Certificate2 x509 = null;
                        x509 = SignVerify.GetSelectedCertificate(cert.codCertificado_, cert);
                        // Certificates whose state is PA or MA use a separately generated proxy
                        // class; the request and its settings are otherwise the same.
                        if(cert.uf_.Equals("PA") || cert.uf_.Equals("MA"))
                        {
                            WeldeRen.NFeRecepcaoEvento4_SVAN.NFeRecepcaoEvento4 serv = new WeldeRen.NFeRecepcaoEvento4_SVAN.NFeRecepcaoEvento4();
                            if (confs.usaProxy_)
                            {
                                IWebProxy proxyObject = new WebProxy("http://" + confs.endProxy_ + ":" + confs.portaProxy_.ToString(), true);
                                NetworkCredential myNetworkCredential = new NetworkCredential(confs.userProxy_, confs.senhaProxy_);
                                proxyObject.Credentials = (ICredentials)myNetworkCredential;
                                serv.Proxy = proxyObject;
                            }
                            serv.Url = url;
                            serv.ClientCertificates.Add(x509);
                            serv.SoapVersion = SoapProtocolVersion.Soap12;
                            // ServicePointManager.SecurityProtocol is process-wide, so this also
                            // applies TLS 1.2 to later connections made by other threads.
                            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                            resn = serv.nfeRecepcaoEvento(xmlDoc.DocumentElement.ParentNode);
                        }
                        else
                        {
                            WeldeRen.NFeRecepcaoEvento4.NFeRecepcaoEvento4 serv = new WeldeRen.NFeRecepcaoEvento4.NFeRecepcaoEvento4();
                            if (confs.usaProxy_)
                            {
                                IWebProxy proxyObject = new WebProxy("http://" + confs.endProxy_ + ":" + confs.portaProxy_.ToString(), true);
                                NetworkCredential myNetworkCredential = new NetworkCredential(confs.userProxy_, confs.senhaProxy_);
                                proxyObject.Credentials = (ICredentials)myNetworkCredential;
                                serv.Proxy = proxyObject;
                            }
                            serv.Url = url;
                            serv.ClientCertificates.Add(x509);
                            serv.SoapVersion = SoapProtocolVersion.Soap12;
                            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                            resn = serv.nfeRecepcaoEvento(xmlDoc.DocumentElement.ParentNode);
                        }

                        string fileRet = Path.GetFileName(arquivo);
                        fileRet = fileRet.Replace(pedido, retorno);

                        // If staging the reply fails, break leaves the file loop and the request
                        // file stays for the next pass.
                        fileXMLObj arqret = fileXMLObj.writeXmlFile(confs.dirInput_ + "\\" + fileRet + ".tmp", resn.OuterXml);
                        if (!arqret.ok_)
                            break;

                        if (FileSystem.FileExists(confs.dirInput_ + "\\" + fileRet))
                            FileSystem.DeleteFile(confs.dirInput_ + "\\" + fileRet);

                        FileSystem.RenameFile(confs.dirInput_ + "\\" + fileRet + ".tmp", fileRet);
                        // From here on the request file is gone, so any exception below is logged
                        // and reported but the request is not retried.
                        File.Delete(@arquivo);

                        XmlDocument xmlDocRes = new XmlDocument();
                        xmlDocRes.InnerXml = resn.OuterXml;

                        Int32 cStat = Convert.ToInt32(xmlDocRes.GetElementsByTagName("cStat")[0].InnerText);
                        String xMotivo = xmlDocRes.GetElementsByTagName("xMotivo")[0].InnerText;
                        String protocoloCanc = "";

                        // For 128 or 155, the first cStat is the batch result and the second, at
                        // index 1, is the event's own result. An event result of 135 is recorded
                        // as 101 with a fixed message, and its nProt becomes the protocol. For
                        // example, batch 128 with event 135 stores 101, while batch 128 with event
                        // 573 stores 573 with the event's message.
                        if (cStat == 128 || cStat == 155)
                        {
                            Int32 cStat2 = Convert.ToInt32(xmlDocRes.GetElementsByTagName("cStat")[1].InnerText);
                            String xMotivo2 = xmlDocRes.GetElementsByTagName("xMotivo")[1].InnerText;
                            if(cStat2 == 135)
                            {
                                protocoloCanc = xmlDocRes.GetElementsByTagName("nProt")[0].InnerText;
                                dbNfe.updateXMLCancelamento("#NFe" + chaveStr, resn.OuterXml, confs);
                                xMotivo2 = "Cancelamento de NF-e homologado";
                                cStat2 = 101;
                            }

                            dbNfe.updateStatusNota("#NFe" + chaveStr, cStat2, xMotivo2, confs);
                            dbNfe.geraNFE_RET(chaveStr, protocoloCanc, Convert.ToString(cStat2), xMotivo2, false);
                        }
                        else
                        {
                            dbNfe.updateStatusNota("#NFe" + chaveStr, cStat, xMotivo, confs);
                            dbNfe.geraNFE_RET(chaveStr, protocoloCanc, Convert.ToString(cStat), xMotivo, false);
                        }

                        if (confs.usaBancoIntegracao_)
                        {
                            BraroLio.BancoIntegracao.UpdateXmlRespostaCancelamento(chaveStr, resn.OuterXml, confs);
                            // At this point xmlDoc holds the joined envEvento batch that was sent,
                            // not only the signed event.
                            BraroLio.BancoIntegracao.UpdateXmlCancelamento(chaveStr, xmlDoc.InnerXml, confs);
                        }

                        File.Delete(confs.dirInput_ + "\\" + fileRet);
                        }
                        catch (Exception ex)
                        {
                            // A failure on one file is logged with that file's path. With an
                            // integration database it is also reported as status 999 for its key,
                            // and the loop continues with the next file.
                            Logs.addLog("ThreadCancelaNota", "initThread()", ex.Message, confs, cert, filenames);

                            if (confs.usaBancoIntegracao_)
                                BancoIntegracao.UpdateRetornoBancoIntegracao(chave.Replace("#NFe", ""), "999", ex.Message, confs);
                        }
                    }
                    // An interrupt during this wait is caught below as an ordinary Exception,
                    // logged, and followed by the 5-second wait. Only an exception escaping that
                    // handler reaches the ThreadInterruptedException catch.
                    Thread.Sleep(15000);
                }
                catch (Exception ex)
                {
                    Logs.addLog("ThreadCancelaNota", "initThread()", ex.Message, confs, cert, filenames);
                    filenames = null;

                    if (confs.usaBancoIntegracao_)
                        BancoIntegracao.UpdateRetornoBancoIntegracao(chave.Replace("#NFe", ""), "999", ex.Message, confs);

                    Thread.Sleep(5000);
                }
            }
            catch (ThreadInterruptedException)
            {
            }
        }
    }

}
