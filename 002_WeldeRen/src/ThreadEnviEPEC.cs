/*
 * Runs a polling loop that turns each *-envEPEC.xml file in the input folder into a signed EPEC
 * event wrapped in an envEvento batch, sends it to the event reception service and records the
 * result. initThread calls initDPEC while Sincronize.inExec() is true; each pass lists the files,
 * handles each one inside its own try/catch, then sleeps a minute. The source invoice supplies the
 * key, the emitter and recipient data and the totals. The certificate found by the emitter's
 * document number supplies the environment, the signing key and the TLS client identity. The outer
 * cStat, and the second cStat when the outer one is 128, decide whether the input is renamed to
 * -nfe.xml or only the failure is stored.
 */
using System.Text;
using System.Xml;
using BraroLio;
using WeldeRen.NfeRecepcaoEvento;
using System.IO;
using System.ServiceProcess;
using System;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;
using System.Resources;
using System.Security.Cryptography;
using System.Threading;

namespace WeldeRen
{
    /// <summary>
    /// Every member is static and works only on locals; passes share nothing but the files on disk
    /// and the configuration.
    /// </summary>
    public class ThreadEnviEPEC
    {
        //thread para envio de EPEC
        public static void initThread()
        {
            // Pacing comes from the 60-second sleep at the end of each pass. A
            // ThreadInterruptedException cuts that sleep short, and this loop then checks inExec
            // again at once.
            while (BraroLio.Sincronize.inExec())
            {
                initDPEC();
            }
        }

        /// <summary>
        /// Runs one EPEC pass: one scan of the input folder, each matching file processed once,
        /// then the sleep.
        /// </summary>
        public static void initDPEC()
        {
            Configs cfg = Configs.getConfs();
            // Declared outside the loop with signTag, fname and endpoint so the per-file catch can
            // report them. They keep the previous file's values until reassigned, and cert is null
            // before the first lookup.
            Certificado cert = null;

            //arquivos de entrada e de saida
            string fileIn = "-envEPEC.xml";
            // For example, 123-envEPEC.xml gives 123.epec.signed.xml for the signed batch and
            // 123-retEPEC.xml for the response.
            string fileOut = "-retEPEC.xml";
            string signTag = "";

            string fname = null;
            string xmlOriginal = "";
            string endpoint = "Não definida";

            try
            {
                //obtem os arquivos de controle na pasta de Input
                string[] arqs;
                try
                {
                    arqs = Directory.GetFiles(cfg.dirInput_, "*" + fileIn);
                }
                catch (Exception ex)
                {
                    // Only I/O and permission errors from listing the folder are logged and
                    // treated as an empty folder, so the pass still reaches its sleep. Any other
                    // exception leaves initDPEC, and because initThread catches nothing, it ends
                    // the thread.
                    if (!(ex is IOException) && !(ex is UnauthorizedAccessException)) throw;
                    Logs.addLog("ThreadEnviEPEC", "initThread()", ex.Message.Replace('\n', ' '), cfg, cert, cfg.dirInput_);
                    arqs = new string[0];
                }

                // Files are processed in sequence. A file that throws stays on disk under its
                // -envEPEC.xml name, unless it was already renamed, and is retried on the next
                // pass.
                foreach (string arq in arqs)
                {
                    try
                    {
                        #region carrega arquivo xml
                        //arquivo que está sendo manipulado
                        fname = arq;

                        //carrega o xml do arquivo
                        XmlDocument xmldoc = new XmlDocument();
                        // doc1 is a scratch document. Each section is copied into it so that
                        // lookups such as CNPJ, IE or UF see only that section.
                        XmlDocument doc1 = new XmlDocument();

                        xmldoc.Load(arq);
                        // The original invoice text is kept for the contingency-table insert.
                        xmlOriginal = xmldoc.InnerXml;

                        #endregion

                        #region leitura
                        #region leitura XML
                        string cnpjEmit = "";
                        string cnpjDest = "";
                        string cpfDest = "";                        
                        string ufDest = "";
                        string iest = "";
                        string vNF = "";
                        string vICMS = "";
                        string vST = "";
                        string cDest = "";

                        XmlNode node = xmldoc.GetElementsByTagName("infNFe")[0];
                        // The key comes from the second attribute of infNFe by position, with
                        // "NFe" removed.
                        string chNFe = node.Attributes.Item(1).InnerText.Trim().Replace("NFe", "");
                        string cUF = xmldoc.GetElementsByTagName("cUF")[0].InnerText.Trim();
                        // dhEmi is passed through unchanged as the event's dhEmi.
                        string dhEmi = xmldoc.GetElementsByTagName("dhEmi")[0].InnerText.Trim();
                        string sDhEmiLocal = dhEmi;
                        string tpNF = xmldoc.GetElementsByTagName("tpNF")[0].InnerText.Trim();

                        node = xmldoc.GetElementsByTagName("emit")[0];
                        doc1.InnerXml = node.OuterXml;
                        // An emitter without a CNPJ is read from CPF into the same variable, and
                        // the event later chooses the tag by length.
                        if (doc1.GetElementsByTagName("CNPJ").Count == 0)
                            cnpjEmit = doc1.GetElementsByTagName("CPF")[0].InnerText.Trim();
                        else
                            cnpjEmit = doc1.GetElementsByTagName("CNPJ")[0].InnerText.Trim();
                        string ie = doc1.GetElementsByTagName("IE")[0].InnerText.Trim();
                        // The emitter UF, read from inside emit, is converted with
                        // WebAddr.getCodUf for cOrgaoAutor.
                        string ufEmit = doc1.GetElementsByTagName("UF")[0].InnerText.Trim();

                        //obtem um certificado através do código CNPJ contido no XML
                        cert = Configs.getConfigCNPJ(cnpjEmit);

                        // The environment code from the certificate entry is used for tpAmb and
                        // for choosing the endpoint.
                        string tpAmb = cert.ambiente_;

                        node = xmldoc.GetElementsByTagName("dest")[0];
                        doc1.InnerXml = node.OuterXml;
                        // A recipient's CPF also lands in cnpjDest; the length test when the event
                        // is built tells the two apart.
                        if (doc1.GetElementsByTagName("CNPJ").Count == 0)
                            cnpjDest = doc1.GetElementsByTagName("CPF")[0].InnerText.Trim();
                        else
                            cnpjDest = doc1.GetElementsByTagName("CNPJ")[0].InnerText.Trim();
                        // The UF is the first one found anywhere inside dest, which includes its
                        // address block.
                        ufDest = doc1.GetElementsByTagName("UF")[0].InnerText.Trim();
                        // The recipient IE is optional. With none, iest stays empty and no IE tag
                        // is written under dest.
                        if (doc1.GetElementsByTagName("IE")!=null && doc1.GetElementsByTagName("IE").Count>0)
                            iest = doc1.GetElementsByTagName("IE")[0].InnerText.Trim();


                        node = xmldoc.GetElementsByTagName("ICMSTot")[0];
                        doc1.InnerXml = node.OuterXml;
                        vNF = doc1.GetElementsByTagName("vNF")[0].InnerText.Trim();
                        vICMS = doc1.GetElementsByTagName("vICMS")[0].InnerText.Trim();
                        vST = doc1.GetElementsByTagName("vST")[0].InnerText.Trim();

                        // The same local time is used for the event timestamp and for the batch
                        // id.
                        DateTime d = System.DateTime.Now;
                        #endregion
                        #region definicao eventos
                        string cs = "110140";//codigo do Evento epec
                        string ns = "1";//sequencial de eventos para o mesmo orgao
                        string cOrg = "91";//codigo orgao portal nacional
                        TimeZone zone = TimeZone.CurrentTimeZone;

                        // The timestamp is built from d itself: the "s" format gives local
                        // yyyy-MM-ddTHH:mm:ss and "zzz" appends the offset, such as -03:00, so the
                        // event carries local time with its offset.
                        TimeSpan timeSpan = zone.GetUtcOffset(d);

                        //data no formato UTC
                        string dh = d.ToString("s") + d.ToString("zzz");

                        string ve = "1.00";//versao

                        // With key K the Id becomes "ID110140" + K + "01". It serves both as the
                        // infEvento Id and, with a leading #, as the signature reference.
                        string id = "ID" + cs + chNFe + "01";
                        #endregion
                        #region monta evento
                        string evt = "";
                        // The event is built by string concatenation, with a newline after each
                        // element.
                        evt = "<evento xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\">\n" +
                              "<infEvento Id=\"" + id + "\">\n" +
                              "<cOrgao>" + cOrg + "</cOrgao>\n" +
                              "<tpAmb>" + tpAmb + "</tpAmb>\n";


                        // A document number of 14 or more characters is written as CNPJ, and a
                        // shorter one as CPF.
                        if (cnpjEmit.Length >= 14)
                            evt = evt + "<CNPJ>" + cnpjEmit + "</CNPJ>\n";
                        else
                            evt = evt + "<CPF>" + cnpjEmit + "</CPF>\n";

                        // cOrgaoAutor takes the code returned for the emitter UF and tpAutor is
                        // fixed at 1; dhEmi, tpNF and the emitter IE come from the source invoice.
                        evt = evt + "<chNFe>" + chNFe + "</chNFe>\n" +
                              "<dhEvento>" + dh + "</dhEvento>\n" +
                              "<tpEvento>" + cs + "</tpEvento>\n" +
                              "<nSeqEvento>" + ns + "</nSeqEvento>\n" +
                              "<verEvento>" + ve + "</verEvento>\n" +
                              "<detEvento versao=\"1.00\">\n" +
                              "<descEvento>EPEC</descEvento>\n" +
                              "<cOrgaoAutor>" + WebAddr.getCodUf(ufEmit) + "</cOrgaoAutor>\n" +
                              "<tpAutor>1</tpAutor>\n" +
                              "<verAplic>2.00</verAplic>\n" +
                              "<dhEmi>" + sDhEmiLocal + "</dhEmi>\n" +
                              "<tpNF>" + tpNF + "</tpNF>\n" +
                              "<IE>" + ie + "</IE>\n";

                        evt = evt + "<dest>\n";
                        evt = evt + "<UF>" + ufDest + "</UF>\n";
                        // Eleven characters are written as CPF and fourteen as CNPJ; any other
                        // length, including an empty value, is written as idEstrangeiro.
                        if (cnpjDest.Length == 11)
                            evt = evt + "<CPF>" + cnpjDest + "</CPF>\n";
                        else if (cnpjDest.Length == 14)
                            evt = evt + "<CNPJ>" + cnpjDest + "</CNPJ>\n";
                        else
                            evt = evt + "<idEstrangeiro>" + cnpjDest + "</idEstrangeiro>\n";

                        if (iest.Trim().Length > 0)
                            evt = evt + "<IE>" + iest.Trim() + "</IE>\n";

                        // The invoice totals are written inside the dest block of detEvento.
                        evt = evt + "<vNF>" + vNF + "</vNF>\n" +
                                    "<vICMS>" + vICMS + "</vICMS>\n" +
                                    "<vST>" + vST + "</vST>\n" +
                                    "</dest>\n";
                        
                        evt = evt + "</detEvento>\n" +
                              "</infEvento>\n" +
                              "</evento>\n";

                        signTag = "#" + id;

                        // The event alone is signed first, before it is placed in the batch, so
                        // the signature covers infEvento.
                        xmldoc.InnerXml = evt;

                        SignVerify.SignXML(xmldoc, cert.codCertificado_, signTag, cert.senhaCertificado_, cert);

                        evt = xmldoc.InnerXml;
                        // The XML declaration is stripped so the signed event can be embedded
                        // inside envEvento; a declaration in the middle of a document cannot be
                        // parsed.
                        evt = evt.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", "");

                        #endregion

                        #region monta envio evento

                        // The batch id joins year, month, day and hour without zero padding. For
                        // example, month 3, day 5 and hour 9 add "359" after the year digits, so
                        // the length of the id varies.
                        string nSeqEvento = System.Convert.ToString(d.Year) + System.Convert.ToString(d.Month) + System.Convert.ToString(d.Day) + System.Convert.ToString(d.Hour);

                        string env = "";
                        env = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                              "<envEvento xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\">\n" +
                              "<idLote>" + nSeqEvento + "</idLote>" +
                              evt +
                              "</envEvento>";

                        // Loading the batch text into xmldoc parses it again, so the signed event
                        // becomes part of the document that is sent.
                        xmldoc.InnerXml = env;

                        #endregion

                        #endregion
                        #region valida envio xml

                        // The batch text, with the signed event included, is kept for the
                        // contingency record.
                        string nfeEnvOriginal = env;

                        ValidadorSchemaXML val = new ValidadorSchemaXML();
                        string msgVal;

                        // A validation failure does not block the send; the message is only
                        // appended to the stored and returned reason, and null becomes an empty
                        // string.
                        msgVal = val.validaXML_envEPEC(env);
                        if (msgVal == null) msgVal = "";

                        //se config esta com true exclui os arquivos de env e ret depois da execucao
                        string fileName = Path.GetFileName(arq);
                        // The signed batch is saved in the input folder under a name derived from
                        // the input file.
                        fileName = fileName.Replace(fileIn, ".epec.signed.xml");

                        // Grava o arquivo
                        fileName = cfg.dirInput_ + "\\" + fileName;
                        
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

                        // With removeArqTemps_ set, the signed copy is deleted right after being
                        // read back.
                        if (cfg.removeArqTemps_) File.Delete(fileName);

                        #endregion

                        #region envio

                        // A new SOAP client is created for each file, so the settings below affect
                        // only this request.
                        NfeRecepcaoEvento.NFeRecepcaoEvento4 wsdl = new NfeRecepcaoEvento.NFeRecepcaoEvento4();

                        // The node is the XmlDocument itself, so the whole envEvento batch is
                        // sent.
                        XmlNode nodeEvento = xmldoc.DocumentElement.ParentNode;                        
                        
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
                        // An ambiente_ of 1 selects the first address and any other number the
                        // second; a non-numeric value throws into the per-file catch.
                        if (Convert.ToInt32(cert.ambiente_) == 1)
                        {
                            endpoint = "https://www.nfe.fazenda.gov.br/NFeRecepcaoEvento4/NFeRecepcaoEvento4.asmx";
                        }
                        else
                        {
                            endpoint = "https://hom.nfe.fazenda.gov.br/NFeRecepcaoEvento4/NFeRecepcaoEvento4.asmx";                                
                        }
                        #endregion

                        wsdl.PreAuthenticate = true;

                        X509Certificate2 cert2 = null;
                        cert2 = SignVerify.GetSelectedCertificate(cert.codCertificado_, cert);
                        wsdl.ClientCertificates.Add(cert2);

                        XmlNode retorno = null;

                        wsdl.Url = endpoint;
                        wsdl.ClientCertificates.Add(cert2);
                        // Soap12 makes this client use SOAP 1.2 for the call.
                        wsdl.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap12;

                        // ServicePointManager is static, so this sets TLS 1.2 for every later
                        // connection in the process; it runs before the call so that this
                        // connection uses it.
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                        retorno = wsdl.nfeRecepcaoEventoNF(nodeEvento);

                        #endregion

                        #region grava xml em disco

                        fileName = Path.GetFileName(arq);
                        string fileName2 = fileName;

                        // The response is written as the -retEPEC.xml sibling before it is
                        // evaluated.
                        fileName = fileName.Replace(fileIn, fileOut);
                        
                        // Grava o arquivo
                        fileXMLObj resposta =  fileXMLObj.writeXmlFile(cfg.dirInput_ + "\\" + fileName, retorno.OuterXml);

                        #endregion

                        #region avaliacao do xml de retorno
                        XmlDocument xmldoc2 = new XmlDocument();
                        xmldoc2.InnerXml = retorno.OuterXml;

                        // The full response text is kept for the contingency record.
                        string msgs = retorno.OuterXml;

                        // The first cStat and xMotivo in document order are the batch-level ones.
                        int cStat = Convert.ToInt32(xmldoc2.GetElementsByTagName("cStat")[0].InnerText);
                        string xMotivo = xmldoc2.GetElementsByTagName("xMotivo")[0].InnerText;
                        //pega os campos de retorno a nivel de nota
                        if (cStat == 128)
                        {
                            // When the batch status is 128, the second cStat and xMotivo in
                            // document order decide the outcome. On status 136, nProt and
                            // dhRegEvento are taken from their first occurrences, the registration
                            // is stored and the input file is renamed to -nfe.xml.
                            int cStat1 = System.Convert.ToInt32(xmldoc2.GetElementsByTagName("cStat")[1].InnerText);
                            string xMotivo1 = xmldoc2.GetElementsByTagName("xMotivo")[1].InnerText;

                            //salva nota na tabela de contingência
                            if (cStat1 == 136)
                            {
                                string nProt = xmldoc2.GetElementsByTagName("nProt")[0].InnerText;
                                string dhRegEvento = xmldoc2.GetElementsByTagName("dhRegEvento")[0].InnerText;
                                //salva os dados na tabela de contigencia EPEC
                                BraroLio.dbNfe.insertNotaContigencia("#NFe" + chNFe, xmlOriginal, cStat1, xMotivo1, cfg, cnpjEmit, dhRegEvento, nProt, nfeEnvOriginal, msgs);

                                //rotina para retirar o arquivo -nfe.xml de "GerNFe-Env"
                                //que ficou depois da conversao o sistema por algum detalhe deve excluir ou deixar registrado esse arq
                                //quando for pego a partir do sistema, tbm deve retirar o arq -nfe.xml depois de enviar
                                fileName2 = fname.Replace("-envEPEC.xml", "-nfe.xml");
                                //se existir o arq -nfe.xml, exclui
                                if (File.Exists(fileName2))
                                    File.Delete(fileName2);
                                //depois renomeia o -envEPEC.xml para -nfe.xml para que o sistema determine a validacao
                                Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(fname, Microsoft.VisualBasic.FileIO.FileSystem.GetName(fileName2));

                                //colocado essa linha por causa do sistema, pode nao ser necesario futuramente
                                //msg de retorno true durante a contigencia
                                BraroLio.dbNfe.geraNFE_RET(chNFe.Replace("#NFe", ""), nProt, Convert.ToString(cStat1), xMotivo1 + " " + msgVal, false);
                            }
                            else
                            {
                                //
                                //mesmo ocorrendo um erro devemos salvar a requisição de contingência
                                //o sistema tem que periodicamente, 
                                //pesquisar esses erros para identificar se possui alguma requisição que 
                                //voltou com erro para que possa se enviar de volta.
                                //
                                BraroLio.dbNfe.insertNotaContigencia("#NFe" + chNFe, xmlOriginal, cStat1, xMotivo1 + " " + msgVal, cfg, cnpjEmit, "", "", "", "");
                                //colocado essa linha por causa do sistema, pode nao ser necesario futuramente
                                //msg de retorno true durante a contigencia
                                BraroLio.dbNfe.geraNFE_RET(chNFe.Replace("#NFe", ""), "", Convert.ToString(cStat1), xMotivo1 + " " + msgVal, false);
                            }

                        }
                        else
                        {
                            // When the batch status is not 128, the outer status and reason are
                            // stored and returned, with empty registration fields and an empty
                            // protocol.
                            BraroLio.dbNfe.insertNotaContigencia(chNFe, xmlOriginal, cStat, xMotivo + " " + msgVal, cfg, cnpjEmit, "", "", "", "");
                            //colocado essa linha por causa do sistema, pode nao ser necesario futuramente
                            //msg de retorno true durante a contigencia
                            BraroLio.dbNfe.geraNFE_RET(chNFe.Replace("#NFe", ""), "", Convert.ToString(cStat), xMotivo + " " + msgVal, false);
                        }
                        // With removeArqTemps_ set, the -retEPEC.xml response and a .signed name
                        // built from the input path are deleted.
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
                        // Newlines are replaced so the message fits on one line in the return and
                        // the log.
                        string errMsg = ex.Message.Replace('\n', ' ');
                        // The failure is reported with the fixed status 801 and the current
                        // signTag value.
                        BraroLio.dbNfe.geraRetornoConversaoTxt("", "", errMsg, "", 801, cfg, signTag);
                        
                                                
                        Logs.addLog("ThreadEnviEPEC", "initThread()", errMsg, cfg, cert, fname + "\nurl " + endpoint);
                        fname = null;
                    }
                }

                // The one-minute wait runs after all files of the pass, even when none were found.
                // An interrupt during it ends the pass through the catch below.
                Thread.Sleep(60000);
            }
            catch (ThreadInterruptedException)
            {
            }
        }
    }
}
