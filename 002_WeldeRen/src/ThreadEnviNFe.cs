/*
 * Polls the configured input folder for files ending in -nfe.xml; for each one it signs the note,
 * adds a QR-code block when the model is 65, wraps the note in an enviNFe batch and sends it to
 * the authorization service picked by version, emission type and state. initThread calls
 * initEnviNFe repeatedly while Sincronize.inExec() holds. Each pass walks one directory listing
 * and then pauses 15 seconds. The reply is saved beside the input as a -rec.xml file and logged
 * through dbNfe, and only then is the input deleted. A failure on one file is logged and leaves
 * that file in place for the next pass.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web.Services.Protocols;
using System.Xml;
using BraroLio;

namespace WeldeRen
{
    public class ThreadEnviNFe
    {
        /// <summary>
        /// Runs until Sincronize.inExec() turns false; any exception from one pass is logged and
        /// the loop keeps polling after a pause.
        /// </summary>
        public static void initThread()
        {
            while (Sincronize.inExec())
            {
                // An interrupt raised during a pass is swallowed without the pause, so the loop
                // goes straight back to the inExec() check.
                try
                {
                    initEnviNFe();
                }
                catch (System.Threading.ThreadInterruptedException)
                {
                }
                catch (Exception ex)
                {
                    Logs.addLog("ThreadEnviNFe", "initThread()", ex.Message);
                    try
                    {
                        // The 15-second pause after a failed pass can itself be interrupted; that
                        // only cuts the pause short.
                        System.Threading.Thread.Sleep(15000);
                    }
                    catch (System.Threading.ThreadInterruptedException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Runs one pass over one listing of the input folder. Per-file failures are caught inside
        /// the loop. A failing listing escapes to initThread, and an interrupt during any sleep
        /// here ends the pass quietly through the outer catch.
        /// </summary>
        public static void initEnviNFe()
        {
            Configs c = Configs.getConfs();
            Certificado cert = null;
            // Input files match *-nfe.xml, and the reply file name swaps that suffix for -rec.xml.
            string sufixXmlEntr = "-nfe.xml";
            string sufixXmlSaid = "-rec.xml";
            string sufixXmlSa = "-rec-bkp.xml";
            // These live outside the loop so the per-file catch can log the current path, note id
            // and service address; wsAddr keeps its placeholder text until an address is chosen.
            string temp = null;
            string xml = null;
            string idNota = "";
            string wsAddr = "Não definida";
            try
            {
                // The listing is taken once, so a file that arrives later waits for the next pass.
                string[] arqsTemp = Directory.GetFiles(c.dirInput_, "*" + sufixXmlEntr);
                foreach (string r in arqsTemp)
                {
                    try
                    {
                        // A listed file may have been removed since the listing; it is skipped
                        // rather than raising an error.
                        if (!File.Exists(r))
                            continue;
                        FileInfo fiTemp = new FileInfo(r);
                        // An empty file is renamed to name-nfe.xml.erro. That name no longer
                        // matches the listing pattern, so the file is set aside instead of failing
                        // on every pass.
                        if (fiTemp.Length <= 0)
                        {
                            File.Move(r, r + ".erro");
                            continue;
                        }
                        temp = r;
#region init sendXML
                        XmlDocument xmlTemp = new XmlDocument();
                        xmlTemp.Load(r);
                        // xml keeps the note text as loaded, before signing; it is this text that
                        // insertLogNovaEnviada receives later.
                        xml = xmlTemp.InnerXml;
                        XmlNodeList lstVersao = xmlTemp.GetElementsByTagName("infNFe");
                        XmlNodeList lstNFe = xmlTemp.GetElementsByTagName("NFe");
                        // The first infNFe supplies versao and Id, and the first mod gives the
                        // model. A missing element or attribute throws, and the per-file catch
                        // handles it. Every "NFe" is removed from Id, so Id "NFe123" gives key
                        // "123".
                        string versao = lstVersao[0].Attributes["versao"].InnerText;
                        string modelo = xmlTemp.GetElementsByTagName("mod")[0].InnerText;
                        string chaveNota = lstVersao[0].Attributes["Id"].InnerText.Replace("NFe", "");

                        //Used for signNNF
                        idNota = Path.GetFileNameWithoutExtension(r);
                        // Every occurrence of each piece is removed, case-sensitively. For
                        // example, "123-nfe.xml" becomes "123-nfe", then "123-", then "123", and
                        // finally "#NFe123".
                        idNota = idNota.Replace("nfe", "");
                        idNota = idNota.Replace("xml", "");
                        idNota = idNota.Replace("-", "");
                        idNota = "#NFe" + idNota;

                        XmlElement root = xmlTemp.DocumentElement;
                        XmlNode eNode = root.GetElementsByTagName("emit")[0];
                        // The first child of emit is taken as the emitter's CNPJ or CPF.
                        // getConfigCNPJ maps it to the settings used below: certificate and
                        // password, environment, state and CSC values.
                        string CNPJCPFEmmit = eNode.FirstChild.InnerText;

                        cert = Configs.getConfigCNPJ(CNPJCPFEmmit);


                        // The emission type is read before signing and later picks the service
                        // address; text that is not numeric throws.
                        int tpEmissao = Convert.ToInt32(xmlTemp.GetElementsByTagName("tpEmis")[0].InnerText.Trim());
                        
                        // Signing comes before the model-65 block, because that block reads the
                        // first DigestValue element in the document, so the element must exist by
                        // then.
                        SignVerify.SignXML(xmlTemp, cert.codCertificado_, idNota, cert.senhaCertificado_, cert);

                        string aux = "";
                        // Model 65 notes get an infNFeSupl block holding the QR-code URL, plus a
                        // urlChave element when the version is 4.00.
                        if (modelo.Trim().Equals("65"))
                        {
                            aux = WebAddrNFCe.getUrlQrCode(cert.ambiente_, cert.uf_);
                            string pnp = "2";
                            string ambie = cert.ambiente_;
                            string cdde = null;
                            XmlNodeList xnl = xmlTemp.GetElementsByTagName("dest");
                            if (xnl.Count > 0)
                                cdde = xnl[0].FirstChild.InnerText;
                            string dhe = xmlTemp.GetElementsByTagName("dhEmi")[0].InnerText;
                            XmlDocument xdicms = new XmlDocument();
                            // ICMSTot is copied into its own document so that vNF and vICMS are
                            // read from the totals block, not from the first match anywhere in the
                            // note.
                            xdicms.InnerXml = xmlTemp.GetElementsByTagName("ICMSTot")[0].OuterXml;
                            string vFe = xdicms.GetElementsByTagName("vNF")[0].InnerText;
                            string vbce = xdicms.GetElementsByTagName("vICMS")[0].InnerText;
                            string digVal = xmlTemp.GetElementsByTagName("DigestValue")[0].InnerText;
                            string cIdT = cert.idCSC_;
                            string csct = cert.CSC_;

                            string _dhe = "";
                            // Each character becomes its lowercase hex code without padding: '2'
                            // gives "32", '-' gives "2d" and ':' gives "3a".
                            foreach (char i in dhe)
                            {
                                _dhe += ((int)i).ToString("x");
                            }
                            string stdhe = _dhe;

                            string _vbce = "";
                            foreach (char i in digVal)
                            {
                                _vbce += ((int)i).ToString("x");
                            }
                            string vfst = _vbce;

                            // Take key K, environment "2" and idCSC "000001". concate1 becomes
                            // "p=K|2|2|1", because Convert.ToInt32 drops the leading zeros. The
                            // hash input is "K|2|2|1" followed directly by the CSC with no
                            // separator, and the final text is URL?p=K|2|2|1|hash.
                            string concate1 = "p=" + chaveNota;
                            concate1 = concate1 + "|" + pnp;
                            concate1 = concate1 + "|" + ambie;
                            concate1 = concate1 + "|" + Convert.ToInt32(cIdT).ToString();
                            string concate2 = chaveNota + "|" + pnp + "|" + ambie + "|" + Convert.ToInt32(cIdT).ToString() + csct;
                            concate2 = WebAddrNFCe.GetHashString(concate2);
                            aux = aux + "?" + concate1 + "|" + concate2;

                            // Both new elements are created in the same namespace as the NF-e
                            // elements, so they belong to the document's vocabulary rather than
                            // the empty namespace.
                            XmlElement Elemento = xmlTemp.CreateElement("infNFeSupl", "http://www.portalfiscal.inf.br/nfe");
                            Elemento.Attributes.RemoveAll();

                            XmlElement Elemento2 = xmlTemp.CreateElement("qrCode", "http://www.portalfiscal.inf.br/nfe");
                            Elemento2.Attributes.RemoveAll();
                            Elemento2.InnerText = aux;

                            Elemento.AppendChild(Elemento2);

                            
                            if (versao.Trim().Equals("4.00"))
                            {
                                XmlElement Elemento3 = xmlTemp.CreateElement("urlChave", "http://www.portalfiscal.inf.br/nfe");
                                Elemento3.Attributes.RemoveAll();
                                Elemento3.InnerText = WebAddrNFCe.getUrlQrCode(cert.ambiente_, cert.uf_);
                                Elemento.AppendChild(Elemento3);
                            }

                            // The block is placed directly after infNFe inside the first NFe
                            // element.
                            lstNFe[0].InsertAfter(Elemento, lstVersao[0]);
                        }
                        //fim


                        string xml_ = xmlTemp.InnerXml;
                        // Only this exact declaration text is stripped before the note is embedded
                        // in the batch wrapper.
                        xml_ = xml_.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", "");
                        System.DateTime time = System.DateTime.Today;
                        // DateTime.Today is midnight, so Hour, Minute, Second and Millisecond each
                        // give "0". The id is the unpadded year, month and day followed by "0000".
                        // For example, year Y, month 3 and day 5 give Y followed by "350000".
                        string idLot = System.Convert.ToString(time.Year) + System.Convert.ToString(time.Month) + System.Convert.ToString(time.Day) + System.Convert.ToString(time.Hour) + System.Convert.ToString(time.Minute) + System.Convert.ToString(time.Second) + System.Convert.ToString(time.Millisecond);
                        // indSinc is 1 for model 65 and 0 for any other model.
                        string sinc = "<indSinc>0</indSinc>";
                        if (modelo.Trim().Equals("65"))
                            sinc = "<indSinc>1</indSinc>";
                        xml_ = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><enviNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"" + versao + "\"><idLote>" + idLot + "</idLote>" + sinc + xml_ + "</enviNFe>";
                        // Reparsing makes enviNFe the root, so everything saved, validated or sent
                        // from here on is the whole batch.
                        xmlTemp.InnerXml = xml_;

                        string rTemp = Path.GetFileName(r);
                        rTemp = rTemp.Replace(sufixXmlEntr, ".nota.signed.xml");
                        rTemp = c.dirInput_ + "\\" + rTemp;
                        // The signed batch is saved as name.nota.signed.xml and read back. Its
                        // lines are joined without line breaks, and that text is what gets logged
                        // as sent. The file is deleted afterwards only when removeArqTemps_ is on.
                        xmlTemp.Save(rTemp);

                        StreamReader sr = null;
                        string xmls_enviado = "";
                        string xmls_enviado_a = "";
                        try
                        {
                            sr = new StreamReader(rTemp, Encoding.UTF8);
                            while ((xmls_enviado_a = sr.ReadLine()) != null)
                            {
                                xmls_enviado += xmls_enviado_a;
                            }
                        }
                        finally
                        {
                            sr.Close();
                        }
                        if (c.removeArqTemps_)
                            File.Delete(rTemp);

                        // Version "3.10" maps to 10 and every other version to 405; WebAddr
                        // receives this number.
                        int versaoInt = versao.Trim().Equals("3.10") ? 10 : 405;
                        // tpEmis 3, 6 and 7 each have their own address lookup that ignores the
                        // state. Any other value uses the state- and model-specific address.
                        if (tpEmissao == 3)
                            wsAddr = WebAddr.getAddrWWW_SCAN(cert.ambiente_, versaoInt);
                        else if (tpEmissao == 6)
                            wsAddr = WebAddr.getAddrWWW_SVC_AN(cert.ambiente_, versaoInt);
                        else if (tpEmissao == 7)
                            wsAddr = WebAddr.getAddrWWW_SVC_RS(cert.ambiente_, versaoInt);
                        else
                            wsAddr = WebAddr.getAddrWWW(cert.ambiente_, cert.uf_, versaoInt, modelo);

                        X509Certificate2 certificado = null;
                        certificado = SignVerify.GetSelectedCertificate(cert.codCertificado_, cert);

                        // With the integration database on, the schema result is stored first; a
                        // null result from the validator is recorded as "Schema Válido". The full
                        // batch XML is stored next, all before the send.
                        if (c.usaBancoIntegracao_)
                        {
                            var vS = new ValidadorSchemaXML();
                            string retV = null;
                            retV = vS.validaXML_NFE2(xmlTemp.InnerXml);
                            if (retV == null) retV = "Schema Válido";
                            BancoIntegracao.UpdateDesStaXmlNota(idNota, retV, c);
                            BancoIntegracao.UpdateXmlAutorizado(idNota, xmlTemp.DocumentElement.ParentNode.InnerXml, c);
                        }
                        XmlNode resposta = null;
                        // The parent of the root element is the XmlDocument itself, so the whole
                        // enviNFe document is passed to the service call.
                        XmlNode sendConnection = xmlTemp.DocumentElement.ParentNode;
                        // The client is chosen by version: "2.00" uses NfeRecepcao2 with a header
                        // message, and "4.00" uses NFeAutorizacao4, with PA and MA on a separate
                        // client.
                        if (versao.Trim().Equals("2.00"))
                        {
                            NfeRecepcao.NfeRecepcao2 ws = new NfeRecepcao.NfeRecepcao2();
                            if (c.usaProxy_)
                            {
                                // Each client gets the same proxy setup: an HTTP proxy that
                                // bypasses local addresses, with the configured user and password.
                                System.Net.IWebProxy prx = new System.Net.WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
                                System.Net.NetworkCredential ntw = new System.Net.NetworkCredential(c.userProxy_, c.senhaProxy_);
                                prx.Credentials = ntw;
                                ws.Proxy = prx;
                            }
                            ws.Url = wsAddr;
                            ws.PreAuthenticate = true;
                            ws.ClientCertificates.Add(certificado);
                            NfeRecepcao.nfeCabecMsg cabimsg = new NfeRecepcao.nfeCabecMsg();
                            cabimsg.cUF = Convert.ToString(WebAddr.getCodUf(cert.uf_));
                            cabimsg.versaoDados = versao;
                            ws.nfeCabecMsgValue = cabimsg;
                            resposta = ws.nfeRecepcaoLote2(sendConnection);
                        }
                        else if (versao.Trim().Equals("4.00"))
                        {
                            if (cert.uf_.Equals("PA") || cert.uf_.Equals("MA"))
                            {
                                NFeAutorizacao4_SVAN.NFeAutorizacao4 ws = new NFeAutorizacao4_SVAN.NFeAutorizacao4();
                                if (c.usaProxy_)
                                {
                                    System.Net.IWebProxy prx = new System.Net.WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
                                    System.Net.NetworkCredential ntw = new System.Net.NetworkCredential(c.userProxy_, c.senhaProxy_);
                                    prx.Credentials = ntw;
                                    ws.Proxy = prx;
                                }
                                ws.Url = wsAddr;
                                ws.PreAuthenticate = true;
                                ws.SoapVersion = SoapProtocolVersion.Soap12;
                                // ServicePointManager.SecurityProtocol is process-wide, so this
                                // assignment also governs every later connection in the process,
                                // including the other branches and the NFS threads.
                                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                                ws.ClientCertificates.Add(certificado);
                                resposta = ws.nfeAutorizacaoLote(sendConnection);
                            }
                            else
                            {
                                NfeAutorizacao4.NFeAutorizacao4 ws = new NfeAutorizacao4.NFeAutorizacao4();
                                if (c.usaProxy_)
                                {
                                    System.Net.IWebProxy prx = new System.Net.WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
                                    System.Net.NetworkCredential ntw = new System.Net.NetworkCredential(c.userProxy_, c.senhaProxy_);
                                    prx.Credentials = ntw;
                                    ws.Proxy = prx;
                                }
                                ws.Url = wsAddr;
                                ws.PreAuthenticate = true;
                                ws.SoapVersion = SoapProtocolVersion.Soap12;
                                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                                ws.ClientCertificates.Add(certificado);
                                resposta = ws.nfeAutorizacaoLote(sendConnection);
                            }
                        }
                        else
                        {
                            // Any version other than 2.00 and 4.00, including 3.10, goes to the
                            // 3.10 clients; PR has its own client with its own header type.
                            if (cert.uf_.Equals("PR"))
                            {
                                NFeAutorizacao310_PR.NfeAutorizacao3 ws = new NFeAutorizacao310_PR.NfeAutorizacao3();
                                if (c.usaProxy_)
                                {
                                    System.Net.IWebProxy prx = new System.Net.WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
                                    System.Net.NetworkCredential ntw = new System.Net.NetworkCredential(c.userProxy_, c.senhaProxy_);
                                    prx.Credentials = ntw;
                                    ws.Proxy = prx;
                                }
                                ws.Url = wsAddr;
                                ws.PreAuthenticate = true;
                                ws.ClientCertificates.Add(certificado);
                                NFeAutorizacao310_PR.nfeCabecMsg cabimsg = new NFeAutorizacao310_PR.nfeCabecMsg();
                                cabimsg.cUF = Convert.ToString(WebAddr.getCodUf(cert.uf_));
                                cabimsg.versaoDados = versao;
                                ws.nfeCabecMsgValue = cabimsg;
                                resposta = ws.nfeAutorizacaoLote(sendConnection);
                            }
                            else
                            {
                                NFeAutorizacao310.NfeAutorizacao ws = new NFeAutorizacao310.NfeAutorizacao();
                                if (c.usaProxy_)
                                {
                                    System.Net.IWebProxy prx = new System.Net.WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
                                    System.Net.NetworkCredential ntw = new System.Net.NetworkCredential(c.userProxy_, c.senhaProxy_);
                                    prx.Credentials = ntw;
                                    ws.Proxy = prx;
                                }
                                ws.Url = wsAddr;
                                ws.PreAuthenticate = true;
                                ws.ClientCertificates.Add(certificado);
                                NFeAutorizacao310.nfeCabecMsg cabimsg = new NFeAutorizacao310.nfeCabecMsg();
                                cabimsg.cUF = Convert.ToString(WebAddr.getCodUf(cert.uf_));
                                cabimsg.versaoDados = versao;
                                ws.nfeCabecMsgValue = cabimsg;
                                resposta = ws.nfeAutorizacaoLote(sendConnection);
                            }
                        }

                        string xmlr = Path.GetFileName(r);
                        string xmlerr = xmlr;
                        xmlr = xmlr.Replace(sufixXmlEntr, sufixXmlSaid);
                        xmlerr = xmlerr.Replace(sufixXmlEntr, sufixXmlSa);
                        // The reply is written first as -rec.xml.bck and then parsed. cStat and
                        // xMotivo must be present, while nRec is optional and leaves the receipt
                        // empty when absent.
                        fileXMLObj tmp = fileXMLObj.writeXmlFile(c.dirInput_ + "\\" + xmlr + ".bck", resposta.OuterXml);
                        XmlDocument receiveRetorn = new XmlDocument();
                        receiveRetorn.InnerXml = resposta.OuterXml;
                        string xrecib = "";

                        int statusCod = Convert.ToInt32(receiveRetorn.GetElementsByTagName("cStat")[0].InnerText);
                        string statusText = receiveRetorn.GetElementsByTagName("xMotivo")[0].InnerText;

                        if (receiveRetorn.GetElementsByTagName("nRec").Count > 0)
                            xrecib = receiveRetorn.GetElementsByTagName("nRec")[0].InnerText;

                        if (c.removeArqTemps_)
                            File.Delete(c.dirInput_ + "\\" + xmlr + ".bck");
                        // The reply goes to a .tmp file, then any existing -rec.xml is deleted and
                        // the .tmp is renamed onto that name. RenameFile takes only the new file
                        // name and keeps the folder.
                        tmp = fileXMLObj.writeXmlFile(c.dirInput_ + "\\" + xmlr + ".tmp", resposta.OuterXml);
                        if (Microsoft.VisualBasic.FileIO.FileSystem.FileExists(c.dirInput_ + "\\" + xmlr))
                        {
                            Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(c.dirInput_ + "\\" + xmlr);
                        }
                        Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(c.dirInput_ + "\\" + xmlr + ".tmp", xmlr);

                        // The log call receives the note as loaded before signing, the receipt,
                        // the status and the signed batch text read back earlier.
                        dbNfe.insertLogNovaEnviada(idNota, xml, xrecib, statusCod, statusText, c, CNPJCPFEmmit, xmls_enviado);
                        if (modelo.Trim().Equals("65"))
                            dbNfe.updateStatusNota(idNota, 887, "Consultando status da nota no servidor", c);
                        // The input is deleted only here, so any exception above leaves it for the
                        // next pass.
                        File.Delete(r);

                        // tmp refers to the .tmp write. If it did not succeed, the whole pass
                        // ends: the remaining files and the 15-second pause are skipped, and the
                        // input is already gone.
                        if (tmp.ok_ == false)
                            return;
#endregion

                    }
                    catch (Exception ex)
                    {
                        // Line breaks are flattened so the message fits on one log line. The
                        // integration row gets status "999" under the id without its "#NFe"
                        // prefix, and conversion mode writes a return file with code 801.
                        string xml2 = ex.Message.Replace('\n', ' ');
                        Logs.addLog("ThreadEnviNFe", "initThread()", xml2, c, cert, temp + "\nurl " + wsAddr);
                        if (c.usaBancoIntegracao_)
                            BancoIntegracao.UpdateRetornoBancoIntegracao(idNota.Replace("#NFe", ""), "999", xml2, c);
                        if (c.versao_ == Configs.VERSAO_CONVERSAO)
                            dbNfe.geraRetornoConversaoTxt("", "", xml2, "", 801, c, idNota);
                        temp = null;
                        // Each failing file adds a 5-second pause before the next file is tried.
                        System.Threading.Thread.Sleep(5000);
                    }
                }
                // The 15-second pause runs after the whole listing, whether or not any file was
                // found.
                System.Threading.Thread.Sleep(15000);
            }
            catch (System.Threading.ThreadInterruptedException)
            {

            }
        }
    }
}
