/*
 * Runs a polling loop that turns each *-envDPEC.xml file in the configured input folder into a
 * signed envDPEC request, sends it over SOAP with the emitter's client certificate, and records
 * the outcome. initThread repeats initDPEC while Sincronize.inExec() is true. Each pass waits a
 * second, lists the matching files and processes them one at a time inside their own try/catch, so
 * one bad file does not stop the rest. The certificate found by emitter CNPJ supplies the
 * environment, the signing key and the TLS client identity. The response's cStat then chooses
 * between storing the registration, querying it through consultaDPEC, or storing the failure.
 */
using System.Text;
using System.Xml;
using BraroLio;
using WeldeRen.SCERecepcaoRFB;
using System.IO;
using System.ServiceProcess;
using System;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;
using System.Resources;
using System.Security.Cryptography;
using System.Threading;
using WeldeRen.SCEConsultaRFB;

namespace WeldeRen
{
    /// <summary>
    /// Every member is static and works only on locals, so the only state shared between passes is
    /// the files on disk and the configuration returned by Configs.getConfs.
    /// </summary>
    public class ThreadEnviDPEC
    {
        //thread para envio de DPEC
        public static void initThread()
        {
            // The loop has no delay of its own; pacing comes from the one-second sleep at the
            // start of each initDPEC pass. An exception other than ThreadInterruptedException that
            // escapes initDPEC, for example from Directory.GetFiles, ends this loop and with it
            // the thread.
            while (BraroLio.Sincronize.inExec())
            {
                initDPEC();
            }
        }
        /// <summary>
        /// Runs one pass: every matching file present when the folder is listed is processed once,
        /// in the order Directory.GetFiles returns them.
        /// </summary>
        public static void initDPEC()
        {
            // The configuration supplies the input folder, the proxy settings and the
            // removeArqTemps_ flag that controls whether intermediate files are deleted.
            Configs cfg = Configs.getConfs();
            // Declared outside the loop together with fname, signTag and endpoint so the per-file
            // catch can report them. They keep the previous file's values until reassigned, and
            // cert is still null if the first file fails before the certificate lookup.
            Certificado cert = null;

            //arquivos de entrada e de saida
            string fileIn = "-envDPEC.xml";
            // fileIn is both the search suffix and the part replaced to build sibling names. For
            // example, 123-envDPEC.xml gives 123.dpec.signed.xml for the signed copy and
            // 123-retDPEC.xml for the response.
            string fileOut = "-retDPEC.xml";
            string fname = null;

            string xmlOriginal = "";
            string signTag = "";
            // This text appears in the log if a file fails before an endpoint has been chosen.
            string endpoint = "Não definida";

            try
            {
                // The pause comes once per pass, before the folder is listed, so the outer loop
                // does not spin when no files are waiting.
                Thread.Sleep(1000);

                //obtem os arquivos de controle na pasta de Input
                string[] arqs = Directory.GetFiles(cfg.dirInput_, "*" + fileIn);

                // Files are handled one after another. A file that throws is left on disk if it
                // still has its -envDPEC.xml name, so the next pass tries it again.
                foreach (string arq in arqs)
                {
                    try
                    {
                        #region carrega arquivo xml
                        //arquivo que está sendo manipulado
                        fname = arq;

                        //carrega o xml do arquivo como objeto XmlDocument
                        XmlDocument xmldoc = new XmlDocument();
                        // doc1 is a scratch document. Each section (emit, dest, enderDest,
                        // ICMSTot) is copied into it so that lookups of tags such as CNPJ or UF
                        // see only that section and not the same tag elsewhere in the invoice.
                        XmlDocument doc1 = new XmlDocument();

                        xmldoc.Load(arq);
                        // The original invoice text is kept for the contingency-table insert after
                        // the response has been evaluated.
                        xmlOriginal = xmldoc.InnerXml;

                        #endregion

                        #region leitura
                        string cnpjEmit = "";
                        string cnpjDest = "";
                        string cpfDest = "";                        
                        string ufDest = "";
                        string vNF = "";
                        string vICMS = "";
                        string vST = "";

                        // If an element is missing, the [0] index returns null and the next member
                        // access throws into the per-file catch; the same holds for every required
                        // tag read below.
                        XmlNode node = xmldoc.GetElementsByTagName("infNFe")[0];
                        // The second attribute of infNFe is taken by position, not by name, and
                        // "NFe" is stripped, so an Id of NFe followed by the key yields just the
                        // key. Changing the attribute order in the source file changes what is
                        // read here.
                        string chNFe = node.Attributes.Item(1).InnerText.Trim().Replace("NFe", "");
                        // cUF comes from the first cUF element anywhere in the document.
                        string cUF = xmldoc.GetElementsByTagName("cUF")[0].InnerText.Trim();

                        node = xmldoc.GetElementsByTagName("emit")[0];
                        doc1.InnerXml = node.OuterXml;
                        cnpjEmit = doc1.GetElementsByTagName("CNPJ")[0].InnerText.Trim();

                        // IE is read from the emit section copied into doc1 just above, so it is
                        // the emitter's IE.
                        string ie = doc1.GetElementsByTagName("IE")[0].InnerText.Trim();

                        //obtem um certificado através do código CNPJ contido no XML
                        cert = Configs.getConfigCNPJ(cnpjEmit);

                        // The certificate entry also carries the environment code, used here for
                        // tpAmb and below for choosing the endpoint.
                        string tpAmb = cert.ambiente_;

                        node = xmldoc.GetElementsByTagName("dest")[0];
                        doc1.InnerXml = node.OuterXml;
                        // A recipient with no CNPJ element is expected to have a CPF, otherwise
                        // the [0] lookup throws. Exactly one of cpfDest and cnpjDest ends up
                        // non-empty, and the request body relies on that.
                        if (doc1.GetElementsByTagName("CNPJ").Count == 0)
                        {
                            cpfDest = doc1.GetElementsByTagName("CPF")[0].InnerText.Trim();
                        }
                        else
                        {
                            cnpjDest = doc1.GetElementsByTagName("CNPJ")[0].InnerText.Trim();
                        }

                        // The recipient UF comes from enderDest, not directly from dest.
                        node = xmldoc.GetElementsByTagName("enderDest")[0];
                        doc1.InnerXml = node.OuterXml;
                        ufDest = doc1.GetElementsByTagName("UF")[0].InnerText.Trim();

                        node = xmldoc.GetElementsByTagName("ICMSTot")[0];
                        doc1.InnerXml = node.OuterXml;
                        vNF = doc1.GetElementsByTagName("vNF")[0].InnerText.Trim();
                        vICMS = doc1.GetElementsByTagName("vICMS")[0].InnerText.Trim();
                        vST = doc1.GetElementsByTagName("vST")[0].InnerText.Trim();

                        DateTime d = System.DateTime.Today;

                        #endregion  


                        // The same Id string becomes the infDPEC Id attribute and, with a leading
                        // #, the signature reference.
                        string id = "DPEC" + cnpjEmit;

                        #region monta dpec

                        // The request is built by string concatenation with a fixed namespace and
                        // versao 1.01, the same version sent later in the SOAP header.
                        string env = "";
                        env = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
                        env = env + "<envDPEC xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.01\">";

                        env = env + "<infDPEC Id=\"" + id + "\">";
                        env = env + "<ideDec>";
                        env = env + "<cUF>" + cUF + "</cUF>";
                        env = env + "<tpAmb>" + tpAmb + "</tpAmb>";
                        env = env + "<verProc>2.00</verProc>";
                        env = env + "<CNPJ>" + cnpjEmit + "</CNPJ>";
                        env = env + "<IE>" + ie + "</IE>";
                        env = env + "</ideDec>";
                        env = env + "<resNFe>";
                        env = env + "<chNFe>" + chNFe + "</chNFe>";
                        // An empty cpfDest means the CNPJ branch was taken above; a recipient CPF
                        // switches the tag to CPF.
                        if (cpfDest.Length == 0)
                            env = env + "<CNPJ>" + cnpjDest + "</CNPJ>";
                        else
                            env = env + "<CPF>" + cpfDest + "</CPF>";

                        env = env + "<UF>" + ufDest + "</UF>";
                        env = env + "<vNF>" + vNF + "</vNF>";
                        env = env + "<vICMS>" + vICMS + "</vICMS>";
                        env = env + "<vST>" + vST + "</vST>";
                        env = env + "</resNFe>";
                        env = env + "</infDPEC>";
                        env = env + "</envDPEC>";

                        // The # prefix turns the Id into a same-document reference that tells the
                        // signer which element to sign.
                        signTag = "#" + id;

                        // xmldoc is reused for the request; from here the original invoice
                        // survives only in xmlOriginal.
                        xmldoc.InnerXml = env;

                        // The steps below read the signed request from xmldoc, so the signature
                        // has to be applied to it in place.
                        SignVerify.SignXML(xmldoc, cert.codCertificado_, signTag, cert.senhaCertificado_, cert);
                        #endregion


                        #region valida envio xml

                        string xmlSigned = xmldoc.InnerXml;

                        ValidadorSchemaXML val = new ValidadorSchemaXML();
                        string msgVal;

                        // A validation failure does not stop the send; the message is only
                        // appended to xMotivo in the stored and returned results. A null result is
                        // turned into an empty string so that appending it is safe.
                        msgVal = val.validaXML_envDPEC(xmlSigned);
                        if (msgVal == null) msgVal = "";

                        //grava o xml assinado em arquivo temporario
                        string fileName = Path.GetFileName(arq);
                        fileName = fileName.Replace(fileIn, ".dpec.signed.xml");
                        fileName = cfg.dirInput_ + "\\" + fileName;

                        // The signed request is saved next to the input file. When removeArqTemps_
                        // is set, it is deleted again right after being read back.
                        xmldoc.Save(fileName);

                        //carrega o arquivo gravado
                        StreamReader SR = null;
                        string linha = "";
                        string xmlStr = "";
                        try
                        {
                            SR = new StreamReader(fileName, Encoding.UTF8);
                            while ((linha = SR.ReadLine()) != null)
                            {
                                xmlStr = xmlStr + linha;
                            }
                        }
                        finally
                        {
                            //Fechando o arquivo...
                            SR.Close();
                        }

                        if (cfg.removeArqTemps_) File.Delete(fileName);

                        #endregion

                        #region envio

                        // A new SOAP client is created for each file, so the proxy, address and
                        // certificate set below apply only to this request.
                        SCERecepcaoRFB.SCERecepcaoRFB wsdl = new SCERecepcaoRFB.SCERecepcaoRFB();

                        #region proxy

                        if (cfg.usaProxy_)
                        {
                            System.Net.IWebProxy oProxy = new System.Net.WebProxy("http://" + cfg.endProxy_ + ":" + cfg.portaProxy_, true);
                            System.Net.NetworkCredential cred;
                            cred = new System.Net.NetworkCredential(cfg.userProxy_, cfg.senhaProxy_);
                            oProxy.Credentials = cred;
                            wsdl.Proxy = oProxy;
                        }

                        #endregion

                        #region url

                        endpoint = "";
                        // An ambiente_ of 1 selects the first service address and any other number
                        // selects the second. A non-numeric value makes Convert.ToInt32 throw into
                        // the per-file catch.
                        if (Convert.ToInt32(cert.ambiente_) == 1)
                        {
                            endpoint = "https://www.nfe.fazenda.gov.br/SCERecepcaoRFB/SCERecepcaoRFB.asmx";
                        }
                        else
                        {
                            endpoint = "https://hom.nfe.fazenda.gov.br/SCERecepcaoRFB/SCERecepcaoRFB.asmx";
                        }
                        wsdl.Url = endpoint;
                        #endregion

                        // PreAuthenticate sends credentials with the first request instead of
                        // waiting for a challenge.
                        wsdl.PreAuthenticate = true;
                                    
                        X509Certificate2 cert2 = null;
                        // The same certificate used for signing is loaded again as an
                        // X509Certificate2 to authenticate the TLS connection.
                        cert2 = SignVerify.GetSelectedCertificate(cert.codCertificado_, cert);
                        wsdl.ClientCertificates.Add(cert2);

                        XmlNode ndRetCons = null;

                        // The ParentNode of the document element is the XmlDocument itself, so the
                        // whole request document is passed to the service.
                        XmlNode nodeDPEC = xmldoc.DocumentElement.ParentNode;

                        SCERecepcaoRFB.sceCabecMsg obSceCabecMsg = new SCERecepcaoRFB.sceCabecMsg();
                        // The header data version matches the versao attribute written into
                        // envDPEC.
                        obSceCabecMsg.versaoDados = "1.01";

                        wsdl.sceCabecMsgValue = obSceCabecMsg;

                        // Transport and SOAP faults throw here into the per-file catch, before any
                        // response file is written.
                        ndRetCons = wsdl.sceRecepcaoDPEC(nodeDPEC);

                        #endregion

                        #region grava xml em disco

                        fileName = Path.GetFileName(arq);
                        string fileName2 = fileName;

                        // The response is saved as the -retDPEC.xml sibling before it is
                        // evaluated, so the file exists even if reading cStat fails.
                        fileName = fileName.Replace(fileIn, fileOut);
                        
                        // Grava o arquivo
                        fileXMLObj retorno = fileXMLObj.writeXmlFile(cfg.dirInput_ + "\\" + fileName, ndRetCons.OuterXml);

                        #endregion

                        #region avaliacao do xml de retorno

                        XmlDocument xmldoc1 = new XmlDocument();

                        // Copying the response into a fresh document makes the tag lookups below
                        // search only the response.
                        xmldoc1.InnerXml = ndRetCons.OuterXml;

                        // cStat and xMotivo are the first occurrences in document order; a
                        // non-numeric cStat throws.
                        int cStat = Convert.ToInt32(xmldoc1.GetElementsByTagName("cStat")[0].InnerText);
                        string xMotivo = xmldoc1.GetElementsByTagName("xMotivo")[0].InnerText;
                        string dhRegDPEC = "";
                        string nRegDPEC = "";
                        string envDPEC = "";

                        string xml = ndRetCons.InnerXml;
                        // From here on chNFe carries the #NFe prefix for the contingency table,
                        // and each call to geraNFE_RET strips it again.
                        chNFe = "#NFe" + chNFe;
                        //salva nota na tabela de contingência
                        if (cStat == 124)
                        {
                            //pega os campos de retorno e xml do envDPEC
                            dhRegDPEC = xmldoc1.GetElementsByTagName("dhRegDPEC")[0].InnerText;
                            nRegDPEC = xmldoc1.GetElementsByTagName("nRegDPEC")[0].InnerText;
                            // On status 124 the stored record gets the registration time and
                            // number, the inner XML of the envDPEC element inside the response,
                            // and the full response. The input file is then renamed to -nfe.xml,
                            // replacing any existing one, so the deletion at the end of this block
                            // finds nothing to delete.
                            envDPEC = xmldoc1.GetElementsByTagName("envDPEC")[0].InnerXml;
                            //salva os dados na tabela de contigencia DPEC
                            BraroLio.dbNfe.insertNotaContigencia(chNFe, xmlOriginal, cStat, xMotivo, cfg, cnpjEmit, dhRegDPEC, nRegDPEC, envDPEC, xml);

                            //rotina para retirar o arquivo -nfe.xml de "GerNFe-Env"
                            //que ficou depois da conversao o sistema por algum detalhe deve excluir ou deixar registrado esse arq
                            //quando for pego a partir do sistema, tbm deve retirar o arq -nfe.xml depois de enviar
                            fileName2 = fname.Replace("-envDPEC.xml", "-nfe.xml");
                            //se existir o arq -nfe.xml, exclui
                            if (File.Exists(fileName2))
                                File.Delete(fileName2);
                            //depois renomeia o -envDPEC.xml para -nfe.xml para que o sistema determine a validacao
                            Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(fname, Microsoft.VisualBasic.FileIO.FileSystem.GetName(fileName2));

                            //colocado essa linha por causa do sistema, pode nao ser necesario futuramente
                            //msg de retorno true durante a contigencia
                            BraroLio.dbNfe.geraNFE_RET(chNFe.Replace("#NFe", ""), nRegDPEC, Convert.ToString(cStat), xMotivo + " " + msgVal, false);
                        }
                        else if (cStat == 485)
                        {
                            // On status 485 the key, without its prefix, goes to consultaDPEC,
                            // which does its own storing and renaming. If that call throws, this
                            // file's catch reports the error again and the cleanup below is
                            // skipped.
                            consultaDPEC(cfg, cert, chNFe.Replace("#NFe", ""), xmlOriginal, cnpjEmit, fname);
                        }
                        else
                        {
                            // Any other status is stored with empty registration fields. nRegDPEC
                            // is still empty here, so geraNFE_RET receives no registration number.
                            BraroLio.dbNfe.insertNotaContigencia(chNFe, xmlOriginal, cStat, xMotivo + " " + msgVal, cfg, cnpjEmit, "", "", "", "");
                            //colocado essa linha por causa do sistema, pode nao ser necesario futuramente
                            //msg de retorno true durante a contigencia
                            BraroLio.dbNfe.geraNFE_RET(chNFe.Replace("#NFe", ""), nRegDPEC, Convert.ToString(cStat), xMotivo + " " + msgVal, false);
                        }

                        // With removeArqTemps_ set, the -retDPEC.xml response written above and a
                        // .signed name built from the input path are deleted.
                        if (cfg.removeArqTemps_)
                        {
                            File.Delete(cfg.dirInput_ + "\\" + fileName);
                            File.Delete(fname + ".signed");
                        }

                        //exclui o arquivo de input
                        if (File.Exists(fname)) File.Delete(fname);

                        #endregion
                    }
                    catch (Exception ex)
                    {
                        // Newlines are replaced so the message fits on one line in the conversion
                        // return and in the log.
                        string errMsg = ex.Message.Replace('\n', ' ');
                        // The failure is reported with the fixed status 801 and the current
                        // signTag value.
                        BraroLio.dbNfe.geraRetornoConversaoTxt("", "", errMsg, "", 801, cfg, signTag);
                                                                        
                        Logs.addLog("ThreadEnviDPEC", "initThread()", errMsg, cfg, cert, fname + "\nurl " + endpoint);
                        fname = null;
                    }
                }
            }
            catch (ThreadInterruptedException)
            {
            }
        }

        /// <summary>
        /// metodo para consultar dpec qdo o status for 485
        /// </summary>
        private static void consultaDPEC(Configs cfg, Certificado cert, string chNFe, string xmlOriginal, string cnpjEmis, string fname)
        {
            // endpoint is declared outside the try so the catch can include the chosen address in
            // the log.
            string endpoint = "";
            try
            {
                string env = "";
                env = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
                // The query carries only the environment, the application version and the key;
                // chNFe arrives here without the #NFe prefix.
                env = env + "<consDPEC xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.01\">";

                env = env + "<tpAmb>" + cert.ambiente_ + "</tpAmb>";
                env = env + "<verAplic>2.00</verAplic>";
                env = env + "<chNFe>" + chNFe + "</chNFe>";

                env = env + "</consDPEC>";

                #region valida xml
                ValidadorSchemaXML val = new ValidadorSchemaXML();
                string msgVal;

                // As in the send path, the validation message only travels along in the stored
                // xMotivo and never blocks the query.
                msgVal = val.validaXML_consDPEC(env);
                if (msgVal == null) msgVal = "";
                #endregion

                #region envio


                XmlDocument xmldoc = new XmlDocument();
                xmldoc.InnerXml = env;
                                    
                // The query service uses its own client type, set up the same way as the sending
                // client: proxy, an address chosen by environment, pre-authentication and the
                // client certificate.
                SCEConsultaRFB.SCEConsultaRFB wsdl = new SCEConsultaRFB.SCEConsultaRFB();
                #region proxy
                if (cfg.usaProxy_)
                {
                    System.Net.IWebProxy oProxy = new System.Net.WebProxy("http://" + cfg.endProxy_ + ":" + cfg.portaProxy_, true);
                    System.Net.NetworkCredential cred;
                    cred = new System.Net.NetworkCredential(cfg.userProxy_, cfg.senhaProxy_);
                    oProxy.Credentials = cred;
                    wsdl.Proxy = oProxy;
                }
                #endregion

                #region url
                endpoint = "";
                // The environment rule is the same as for the send: 1 selects the first address
                // and any other number the second.
                if (Convert.ToInt32(cert.ambiente_) == 1)
                {
                    endpoint = "https://www.nfe.fazenda.gov.br/SCEConsultaRFB/SCEConsultaRFB.asmx";
                }
                else
                {
                    endpoint = "https://hom.nfe.fazenda.gov.br/SCEConsultaRFB/SCEConsultaRFB.asmx";
                }
                wsdl.Url = endpoint;
                #endregion

                wsdl.PreAuthenticate = true;

                X509Certificate2 cert2 = null;
                cert2 = SignVerify.GetSelectedCertificate(cert.codCertificado_, cert);
                wsdl.ClientCertificates.Add(cert2);

                XmlNode ndRetCons = null;

                // Passing the document node sends the whole consDPEC document.
                XmlNode node = xmldoc.DocumentElement.ParentNode;

                SCEConsultaRFB.sceCabecMsg obSceCabecMsg = new SCEConsultaRFB.sceCabecMsg();
                obSceCabecMsg.versaoDados = "1.01";

                wsdl.sceCabecMsgValue = obSceCabecMsg;

                ndRetCons = wsdl.sceConsultaDPEC(node);
                #endregion

                #region avalia retorno
                XmlDocument xmldoc1 = new XmlDocument();

                xmldoc1.InnerXml = ndRetCons.OuterXml;

                // These are the outer, query-level status and reason, the first occurrences in
                // document order.
                int cStat = Convert.ToInt32(xmldoc1.GetElementsByTagName("cStat")[0].InnerText);
                string xMotivo = xmldoc1.GetElementsByTagName("xMotivo")[0].InnerText;
                string dhRegDPEC = "";
                string nRegDPEC = "";
                string envDPEC = "";
                string retDPEC = "";

                chNFe = "#NFe" + chNFe;
                //salva nota na tabela de contingência
                if (cStat == 125)
                {
                    //carrega o retdpec
                    retDPEC = xmldoc1.GetElementsByTagName("retDPEC")[0].OuterXml;
                    // On status 125 the working document is narrowed to its retDPEC element, so
                    // the next cStat and xMotivo reads return the values inside retDPEC. Those
                    // replace the outer values for everything below, including the geraNFE_RET
                    // call.
                    xmldoc1.InnerXml = retDPEC;
                    //pega os campos de retorno e xml do envdpec
                    cStat = Convert.ToInt32(xmldoc1.GetElementsByTagName("cStat")[0].InnerText);
                    xMotivo = xmldoc1.GetElementsByTagName("xMotivo")[0].InnerText;

                    dhRegDPEC = xmldoc1.GetElementsByTagName("dhRegDPEC")[0].InnerText;
                    nRegDPEC = xmldoc1.GetElementsByTagName("nRegDPEC")[0].InnerText;
                    // The stored record gets the retDPEC XML as its response, not the whole query
                    // response, and the input file is renamed to -nfe.xml the same way as on a
                    // direct registration.
                    envDPEC = xmldoc1.GetElementsByTagName("envDPEC")[0].InnerXml;
                    //salva os dados na tabela de contigencia DPEC
                    BraroLio.dbNfe.insertNotaContigencia(chNFe, xmlOriginal, cStat, xMotivo, cfg, cnpjEmis, dhRegDPEC, nRegDPEC, envDPEC, retDPEC);

                    //rotina para retirar o arquivo -nfe.xml de "GerNFe-Env"
                    //que ficou depois da conversao o sistema por algum detalhe deve excluir ou deixar registrado esse arq
                    //quando for pego a partir do sistema, tbm deve retirar o arq -nfe.xml depois de enviar
                    string fileName2 = fname.Replace("-envDPEC.xml", "-nfe.xml");
                    //se existir o arq -nfe.xml, exclui
                    if (File.Exists(fileName2))
                        File.Delete(fileName2);
                    //depois renomeia o -envDPEC.xml para -nfe.xml para que o sistema determine a validacao
                    Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(fname, Microsoft.VisualBasic.FileIO.FileSystem.GetName(fileName2));
                }
                else
                {
                    // Without a nested retDPEC only the outer status is stored, with empty
                    // registration fields, and nRegDPEC stays empty for geraNFE_RET.
                    BraroLio.dbNfe.insertNotaContigencia(chNFe, xmlOriginal, cStat, xMotivo + " " + msgVal, cfg, cnpjEmis, "", "", "", "");
                    
                }
                //colocado essa linha por causa do sistema, pode nao ser necesario futuramente
                //msg de retorno true durante a contigencia
                BraroLio.dbNfe.geraNFE_RET(chNFe.Replace("#NFe", ""), nRegDPEC, Convert.ToString(cStat), xMotivo + " " + msgVal, false);

                #endregion
            }
            catch (Exception ex)
            {
                string errMsg = ex.Message.Replace('\n', ' ');
                BraroLio.dbNfe.geraRetornoConversaoTxt("", "", errMsg, "", 801, cfg, "");
                
                Logs.addLog("ThreadEnviDPEC", "consultaDPEC", errMsg, cfg, cert, fname + "\nurl " + endpoint);
                fname = null;
                // The rethrow means initDPEC's catch reports and logs the same failure a second
                // time and skips the cleanup for this file.
                throw;
            }
        }


    }
}
