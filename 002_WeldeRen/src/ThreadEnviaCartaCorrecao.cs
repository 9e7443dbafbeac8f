/*
 * Sends NF-e correction-letter events to the SEFAZ event reception service and records the result.
 * initThread calls initEnviaCartaCorrecao repeatedly while BraroLio.Sincronize.inExec() is true.
 * Each call handles every file ending in "-cce.xml" in the input directory, then waits 15 seconds.
 * Per file, it signs the infEvento element and wraps it in an envEvento batch. It sends the batch
 * through the SVAN client for PA and MA and through the regular client otherwise. It then stores
 * the reply as "-retcce.xml", deletes the input file and writes the outcome to the database
 * through dbNfe. An error is logged and ends the call, so any remaining files wait for the next
 * call.
 */
using System;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using WeldeRen.NFeRecepcaoEvento4;
using BraroLio;
using System.Net;
using WeldeRen.NFeRecepcaoEvento4_SVAN;

namespace WeldeRen
{
    public class ThreadEnviaCartaCorrecao
    {
        /// <summary>
        /// Each call returns after one full pass or after an error, so this loop both restarts
        /// passes and resumes after failures. It ends when inExec() returns false.
        /// </summary>
        public static void initThread()
        {
            while (BraroLio.Sincronize.inExec())
            {
                initEnviaCartaCorrecao();
            }
        }
        
        /// <summary>
        /// vconf is read again on every call. fileProcess and vcert are declared here so the error
        /// log can name the file and certificate in use when the failure happened.
        /// </summary>
        public static void initEnviaCartaCorrecao()
        {
            BraroLio.Configs vconf = BraroLio.Configs.getConfs();
            string fileExt = "-cce.xml";
            string fileRet = "-retcce.xml";
            string fileProcess = null;
            BraroLio.Certificado vcert = null;
                   
            try
            {
                try
                {
                    string[] files = System.IO.Directory.GetFiles(vconf.dirInput_, "*" + fileExt);

                    foreach (string i in files)
                    {
                        fileProcess = i;


                        // Carrega o arquivo para assinar e enviar
                        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                        doc.Load(i);

                        // Recupera a chave de acesso da NFE que o evento vai ser direcionado

                        System.Xml.XmlNode node = doc.GetElementsByTagName("infEvento")[0];
                        // The upper-cased Id of infEvento serves three purposes: it is the
                        // signature reference ("#" + Id), the event key passed to dbNfe, and part
                        // of the final file name.
                        string id = node.Attributes["Id"].Value.ToUpper();
                  
                        string chaveNFe = doc.GetElementsByTagName("chNFe")[0].InnerText;
                    
                        // Seleciona UF de Conexão com webservices
                        string vcUF = chaveNFe.Substring(20, 2);




                        // recupero a versão usada pelo banco para cancelar a nota

                        string versaoXml = dbNfe.getVersaoNotabyIDNota("#NFe" + chaveNFe);

                        // Pega a origem do evento para determinar o grupo de eventos a ser vinculado

                        string[] tmp = { System.IO.Path.GetFileName(i) };
                        // The file name also supplies the issuer: the 14 characters starting at
                        // offset 6 are used as the CNPJ for getConfigCNPJ. Because a character at
                        // offset 34 is read as well, the name must be at least 35 characters long,
                        // or the call throws and logs.
                        string tray = tmp[tmp.Length - 1];
                        string orig_event = tray.Substring(34, 1).Trim();

                        // Recupera o cnpj origem do evento

                        tray = tray.Substring(6, 14);

                        if (tray == null)
                        {
                            System.IO.File.Copy(i, i + ".erro");
                            System.IO.File.Delete(i);
                            continue;
                        }
                        vcert = BraroLio.Configs.getConfigCNPJ(tray);



                        string signId = "#" + id;


                        // Signing uses the NF-e certificate fields codCertificado_ and
                        // senhaCertificado_, not the NFS certificate fields used by the NFS
                        // sender.
                        BraroLio.SignVerify.SignXML(doc, vcert.codCertificado_, signId, vcert.senhaCertificado_, vcert);

                        // monta evento para envio, formato servidor SEFAZ

                        string bodyXMLStr = doc.InnerXml;
                        // The signed XML's declaration is removed so the event can be embedded
                        // inside the envEvento root built below.
                        bodyXMLStr = bodyXMLStr.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", "");

                        // Cabeçalho do batch de envio

                        System.DateTime vdtHrNow = System.DateTime.Today;

                        // DateTime.Today has a midnight time part, so hour, minute, second and
                        // millisecond each add "0". idLote is therefore year, month and day
                        // without zero padding followed by "0000". For example, month 3 and day 7
                        // give the year followed by "370000".
                        string vnow = System.Convert.ToString(vdtHrNow.Year) + System.Convert.ToString(vdtHrNow.Month) + System.Convert.ToString(vdtHrNow.Day) +
                            System.Convert.ToString(vdtHrNow.Hour) + System.Convert.ToString(vdtHrNow.Minute) +
                            System.Convert.ToString(vdtHrNow.Second) + System.Convert.ToString(vdtHrNow.Millisecond);

                        bodyXMLStr = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><envEvento xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\">\n" +
                                    "<idLote>" + vnow + "</idLote>" +
                                    bodyXMLStr +
                                    "</envEvento>";

                        // Salva o documento assinado em local temporario

                        doc.InnerXml = bodyXMLStr;
                        string vfileassinado = System.IO.Path.GetFileName(i);
                        vfileassinado = vfileassinado.Replace(fileExt, ".cce.signed.xml");
                        vfileassinado = vconf.dirInput_ + "\\" + vfileassinado;

                        // The batch is saved as ".cce.signed.xml" and read back with its lines
                        // joined without separators. That text is loaded into doc before sending,
                        // so what is sent is the saved file without its line breaks.
                        doc.Save(vfileassinado);

                        // Recupera xml da NFe
                        System.IO.StreamReader file = null;
                        string line;
                        string xml = "";

                        try
                        {
                            file = new System.IO.StreamReader(vfileassinado, Encoding.UTF8);

                            while ((line = file.ReadLine()) != null)
                            {
                                xml = xml + line;
                            }
                        }
                        finally
                        {
                            file.Close();
                        }

                        if (vconf.removeArqTemps_) System.IO.File.Delete(vfileassinado);

                        // Cria ponte para WebServices VERSAO 2
                        string vAddrWs = "";
                        // The fixed modelo value 404 and vcUF, together with the certificate's
                        // ambiente_ and uf_, select the endpoint address.
                        int modelo = 404;
                        vAddrWs = BraroLio.WebAddr.getAddrWWW(vcert.ambiente_, vcert.uf_, modelo, vcUF);

                        X509Certificate2 x509;
                        x509 = null;
                        x509 = BraroLio.SignVerify.GetSelectedCertificate(vcert.codCertificado_, vcert);


                        System.Xml.XmlNode nodRSet = null;
                        doc.InnerXml = xml;

                        // Para PA e MA os eventos são enviados pelo serviço SVAN
                        if (vcert.uf_.Equals("PA")   || vcert.uf_.Equals("MA"))
                        {
                            // Both branches set proxy, URL, client certificate, SOAP 1.2 and TLS
                            // in the same way. They differ only in which generated client class
                            // they use.
                            NFeRecepcaoEvento4_SVAN.NFeRecepcaoEvento4 nfeWS = new NFeRecepcaoEvento4_SVAN.NFeRecepcaoEvento4();

                            // Caso a maquina precise de proxy setar aqui
                            if (vconf.usaProxy_)
                            {
                                IWebProxy proxy = new WebProxy("http://" + vconf.endProxy_ + ":" + vconf.portaProxy_, true);
                                NetworkCredential nwc = new NetworkCredential(vconf.userProxy_, vconf.senhaProxy_);
                                proxy.Credentials = nwc;
                                nfeWS.Proxy = proxy;
                            }

                            nfeWS.Url = vAddrWs;
                            nfeWS.ClientCertificates.Add(x509);
                            nfeWS.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap12;
                            // ServicePointManager.SecurityProtocol is process-wide. Setting it to
                            // TLS 1.2 alone here also affects connections made afterwards by every
                            // other worker thread in the service.
                            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                            // The XmlDocument itself, being the parent of its root element, is
                            // passed as the request body.
                            nodRSet = nfeWS.nfeRecepcaoEvento(doc.DocumentElement.ParentNode);
                        }
                        else
                        {
                            NFeRecepcaoEvento4.NFeRecepcaoEvento4 nfeWS = new NFeRecepcaoEvento4.NFeRecepcaoEvento4();

                            // Caso a maquina precise de proxy setar aqui
                            if (vconf.usaProxy_)
                            {
                                IWebProxy proxy = new WebProxy("http://" + vconf.endProxy_ + ":" + vconf.portaProxy_, true);
                                NetworkCredential nwc = new NetworkCredential(vconf.userProxy_, vconf.senhaProxy_);
                                proxy.Credentials = nwc;
                                nfeWS.Proxy = proxy;
                            }

                            nfeWS.Url = vAddrWs;
                            nfeWS.ClientCertificates.Add(x509);
                            nfeWS.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap12;
                            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                            nodRSet = nfeWS.nfeRecepcaoEvento(doc.DocumentElement.ParentNode);
                        }


                        // Grava o xml de volta

                        // Grava retorno Xml da SEFAZ em arquivo local
                        string vfiletmp = System.IO.Path.GetFileName(i);
                        vfiletmp = vfiletmp.Replace(fileExt, fileRet);
                        BraroLio.fileXMLObj file1 = BraroLio.fileXMLObj.writeXmlFile(vconf.dirInput_ + "\\" + vfiletmp + ".tmp", nodRSet.OuterXml);

                        // When writeXmlFile reports failure through ok_, the call waits five
                        // seconds and returns. The input file has not been deleted at that point,
                        // so the same event is sent again on the next call.
                        if (!file1.ok_) { System.Threading.Thread.Sleep(5000); return; }

                        if (Microsoft.VisualBasic.FileIO.FileSystem.FileExists(vconf.dirInput_ + "\\" + vfiletmp))
                            Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(vconf.dirInput_ + "\\" + vfiletmp);

                        Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(vconf.dirInput_ + "\\" + vfiletmp + ".tmp", vfiletmp);

                        // Apaga arquivo da chave
                        System.IO.File.Delete(i);

                        // Registra o retorno na base

                        System.Xml.XmlDocument vct = new System.Xml.XmlDocument();
                        vct.InnerXml = nodRSet.OuterXml;
                        // The input file is deleted before the reply is parsed. A reply with a
                        // missing or non-numeric cStat throws here and is only logged; the event
                        // is not sent again.
                        int resp = System.Convert.ToInt32(vct.GetElementsByTagName("cStat")[0].InnerText);
                        string respMsg = vct.GetElementsByTagName("xMotivo")[0].InnerText;

                        // cStat and xMotivo are read in document order. When the first cStat is
                        // 128, the second cStat and xMotivo pair decides the branch.
                        if (resp == 128)
                        {
                            int resp1 = System.Convert.ToInt32(vct.GetElementsByTagName("cStat")[1].InnerText);
                            string respMsg1 = vct.GetElementsByTagName("xMotivo")[1].InnerText;
                            // Only a second cStat of 135 reads nProt and writes the final file.
                            // Any other value goes through geraCCE_RET before the update. A first
                            // cStat other than 128 does the same, with -1 and an empty message
                            // stored as the second pair.
                            if (resp1 == 135)
                            {
                                string protocolo = vct.GetElementsByTagName("nProt")[0].InnerText;

                                dbNfe.updateCartaCorrecao(chaveNFe, id, doc.InnerXml, resp, respMsg, resp1, respMsg1, vct.InnerXml, vconf);

                                string finalXml = dbNfe.getXmlProcCCe(chaveNFe, id, vconf);
                                // grava o lote completo
                                System.IO.StreamWriter sw1 = new System.IO.StreamWriter(vconf.dirOutputValneno_ + "\\" + "CCe_FINAL_" + id + ".xml", false, Encoding.Default);
                                sw1.WriteLine(finalXml);
                                sw1.Close();
                            }
                            else
                            {
                                // Grava detalhes do motivo da rejeição
                                dbNfe.geraCCE_RET(chaveNFe, id, resp1, respMsg1);
                                // grava o evento na base 
                                dbNfe.updateCartaCorrecao(chaveNFe, id, doc.InnerXml, resp, respMsg, resp1, respMsg1, vct.InnerXml, vconf);
                            }
                        }
                        else
                        {
                            // Grava detalhes do motivo da rejeição
                            dbNfe.geraCCE_RET(chaveNFe, id, resp, respMsg);
                            // grava o evento na base 
                            dbNfe.updateCartaCorrecao(chaveNFe, id, doc.InnerXml, resp, respMsg, -1, "", vct.InnerXml, vconf);
                        }

                        // The local reply file is removed once its content is in the database. A
                        // "-retcce.xml" file therefore remains only when an error stopped
                        // processing after the rename.
                        System.IO.File.Delete(vconf.dirInput_ + "\\" + vfiletmp);
                    }

                    // The 15-second wait follows every pass, including one that found no files.
                    System.Threading.Thread.Sleep(15000);
                }
                catch (System.Exception e)
                {

                    // Any exception lands here, including an interrupt during the 15-second wait.
                    // It is logged, the call pauses five seconds and returns, and the remaining
                    // files wait for the next call.
                    BraroLio.Logs.addLog("ThreadEnviaCartaCorrecao", "initThread()", e.Message, vconf, vcert, fileProcess);
                    fileProcess = null;
                    System.Threading.Thread.Sleep(5000);
                    return;
                }
            }
            catch (System.Threading.ThreadInterruptedException)
            {
                // Reached only by an interrupt raised inside the error handler above, such as
                // during its five-second pause. The call simply returns, and initThread then
                // checks inExec() again.
                return;
            }
        }
    }
}
