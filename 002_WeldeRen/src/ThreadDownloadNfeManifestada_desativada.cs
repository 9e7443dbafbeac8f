/*
 * Polls the resnfe table for manifested notes that have not yet been downloaded, requests each one
 * by key from the distribution web service for the recipient's certificate, and writes the outcome
 * back to the database. initThread repeats initdownloadNotasDestinadas once a minute while
 * Sincronize.inExec() holds, and each pass opens its own Mysql connection and closes it in
 * finally. When the service answers with cStat 138, each docZip entry is unpacked with
 * ThreadProcessaNFDestinada.Descompacta and recorded with updateSucessDownloadNFe; depending on
 * the configuration it is also saved to disk and converted to TXT. Every answered row is then
 * logged into cnpjchnfe by updateChnfe. downloadNotasByIDNOTA downloads a single key through the
 * NfeDownloadNF service and records the result with the two update methods.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using System.Data.Odbc;
using System.Web.Services.Protocols;


namespace WeldeRen
{
    public class ThreadDownloadNfeManifestada_desativada
    {
        /// <summary>
        /// Runs until Sincronize.inExec() returns false. The condition is checked only between
        /// passes, so a pass that has started works through all its rows first.
        /// </summary>
        public static void initThread()
        {
            while (BraroLio.Sincronize.inExec())
            {
                initdownloadNotasDestinadas();
                // Waits 60 seconds after every pass, successful or not.
                // initdownloadNotasDestinadas catches its own exceptions, so a failed pass waits
                // its own 5 seconds and then these 60.
                Thread.Sleep(1000 * 60);
            }


        }

        /// <summary>
        /// id is declared outside the try so the catch can log the key that was being processed.
        /// Any exception ends the whole pass, and the remaining rows wait for the next one.
        /// </summary>
        public static void initdownloadNotasDestinadas()
        {
            BraroLio.Configs c = null;
            BraroLio.Certificado cert = null;
            string id = "";
            string nsu = "";

            BraroLio.ConvertLayoutTxtToXml conv = new BraroLio.ConvertLayoutTxtToXml();

            // A single document serves every row: its content is replaced first by the request and
            // then by the service's answer.
            XmlDocument resDocDownload = new XmlDocument();
            BraroLio.Mysql m = null;

            try
            {
                c = BraroLio.Configs.getConfs();
                m = new BraroLio.Mysql(c.servidor_, Convert.ToString(c.portaBanco_), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);

                // Selects rows with a nonzero csitconf and no datadownload. A row leaves this set
                // once updateSucessDownloadNFe stamps datadownload for its key, so rows whose
                // download does not succeed are asked for again on every pass.
                string sql = "select * from resnfe where csitconf <> 0 and datadownload is null";
                System.Data.DataView dv = m.RetornaDataSet(sql).Tables[0].DefaultView;
                if (dv != null)
                {
                    for (int i = 0; i < dv.Count; i++)
                    {
                        string cnpj = dv[i]["cnpj"].ToString();
                        id = dv[i]["chnfe"].ToString();
                        nsu = dv[i]["nsu"].ToString();
                        cert = BraroLio.Configs.getConfigCNPJ(cnpj);
                        // A row whose CNPJ has no certificate configuration is skipped and stays
                        // pending.
                        if (cert == null) continue;
                        // Builds a distDFeInt request that asks for one note by key (consChNFe).
                        // tpAmb and the state code come from the certificate's configuration.
                        string xmlInterno = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                        "<distDFeInt xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.01\">" +
                        "<tpAmb>" + cert.ambiente_ + "</tpAmb>" +
                        "<cUFAutor>" + BraroLio.WebAddr.getCodUf(cert.uf_).ToString() + "</cUFAutor>";

                        // A 14-character trimmed value goes in CNPJ; any other length, an 11-digit
                        // value for example, is sent as CPF.
                        if (cnpj.Trim().Length == 14)
                            xmlInterno += "<CNPJ>" + cnpj + "</CNPJ>";
                        else
                            xmlInterno += "<CPF>" + cnpj + "</CPF>";
                        xmlInterno += "<consChNFe><chNFe>" + id + "</chNFe></consChNFe></distDFeInt>";

                        resDocDownload.InnerXml = xmlInterno;

                        // A new service client is created for each row, and each gets its own
                        // proxy, URL and client certificate.
                        WeldeRen.NFeDistribuicaoDFe.NFeDistribuicaoDFe nfeDistdownload = new WeldeRen.NFeDistribuicaoDFe.NFeDistribuicaoDFe();
                        if (c.usaProxy_)
                        {
                            System.Net.IWebProxy myProxy2 = new System.Net.WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
                            System.Net.NetworkCredential myCredentials2 = new System.Net.NetworkCredential(c.userProxy_, c.senhaProxy_);
                            myProxy2.Credentials = myCredentials2;
                            nfeDistdownload.Proxy = myProxy2;
                        }

                        String modPath = "55";
                        // Looks up the service address for the certificate's environment and
                        // state, passing the constant 20 and the model string "55".
                        string addr = BraroLio.WebAddr.getAddrWWW(cert.ambiente_, cert.uf_, 20, modPath);
                        nfeDistdownload.Url = addr;
                        //Adicionando certificado ao objeto
                        System.Security.Cryptography.X509Certificates.X509Certificate2 cert_ = null;
                        // The certificate chosen by codCertificado_ is presented as the TLS client
                        // certificate for this call.
                        cert_ = BraroLio.SignVerify.GetSelectedCertificate(cert.codCertificado_, cert);
                        nfeDistdownload.ClientCertificates.Add(cert_);

                        XmlNode nodeResultDownload = null;
                        nfeDistdownload.SoapVersion = SoapProtocolVersion.Soap12;
                        // SecurityProtocol is a process-wide setting, so this forces TLS 1.2 for
                        // every later ServicePointManager connection in the process, not just this
                        // client.
                        System.Net.ServicePointManager.SecurityProtocol =
                             System.Net.SecurityProtocolType.Tls12;
                        // DocumentElement.ParentNode is the XmlDocument itself, so the whole
                        // request document is sent. The answer then replaces the request in
                        // resDocDownload.
                        nodeResultDownload = nfeDistdownload.nfeDistDFeInteresse(resDocDownload.DocumentElement.ParentNode);
                        resDocDownload.InnerXml = nodeResultDownload.OuterXml;

                        // Each header field is read from the first matching tag. If a tag is
                        // missing, the indexer yields null, the InnerText access throws, and the
                        // outer catch ends the pass. The same happens if tpAmb or cStat does not
                        // parse as an integer.
                        int tpAmb = Convert.ToInt32(resDocDownload.GetElementsByTagName("tpAmb")[0].InnerText.Trim());
                        string verAplic = resDocDownload.GetElementsByTagName("verAplic")[0].InnerText.Trim();
                        int cStat = Convert.ToInt32(resDocDownload.GetElementsByTagName("cStat")[0].InnerText.Trim());
                        string xMotivo = resDocDownload.GetElementsByTagName("xMotivo")[0].InnerText;
                        string dhResp = resDocDownload.GetElementsByTagName("dhResp")[0].InnerText.Trim();
                        // Only cStat 138 leads to unpacking. Any other code goes straight to
                        // updateChnfe and leaves the row pending.
                        if (cStat == 138)
                        {
                            // docProc is reused for each docZip entry, with its content replaced
                            // by the unpacked XML.
                            XmlDocument docProc = new XmlDocument();
                            //pegar docProcs adicionais retornandos na dist DFe
                            XmlNodeList nodeAdditionalDocProc = resDocDownload.GetElementsByTagName("docZip");
                            foreach (XmlNode node in nodeAdditionalDocProc)
                            {
                                string descompactadoNode = ThreadProcessaNFDestinada.Descompacta(node.InnerText);
                                docProc.InnerXml = descompactadoNode;
                                // The key is taken from the Id attribute of infNFe in the unpacked
                                // note, not from the row. updateSucessDownloadNFe strips the NFe
                                // prefix from it, so an Id of NFe plus the key matches the bare
                                // key stored in chnfe.
                                string chave = docProc.GetElementsByTagName("infNFe")[0].Attributes.GetNamedItem("Id").InnerText;
                                // Stores the unpacked note in the request, procNFe and response
                                // columns together with code 140 and its message. The boolean
                                // result is ignored, so the saving steps below run even if the
                                // update failed.
                                updateSucessDownloadNFe(chave, 140, "Download disponibilizado", docProc.InnerXml.ToString(), docProc.InnerXml.ToString(), docProc.InnerXml.ToString());
                                // Option 2 (both) saves a note whose status is either
                                // acknowledgement (4) or confirmation (1).
                                int situacaoManifestoSalvarNota = -1;
                                // Turns the configured option into the manifest status a note
                                // needs in order to be saved: option 0 needs 1, option 1 needs 4,
                                // and any other option leaves -1. For option 2, a current status
                                // of 4 gives 4 and any other status gives 1; a note at status 2,
                                // for example, is then compared with 1 and not saved.
                                switch (c.tipoManifestoSalvaNotaDetinadaAutomaticamente_)
                                {
                                    case 0: situacaoManifestoSalvarNota = 1;//CONFIRMADA
                                        break;
                                    case 1: situacaoManifestoSalvarNota = 4;//CIENCIA
                                        break;
                                    case 2: situacaoManifestoSalvarNota = BraroLio.NfeDestinada.getSitConfOfNFe(c, id) == 4 ? 4 : 1;//AMBOS
                                        break;
                                }

                                // Saving needs all three: automatic saving switched on, the note
                                // not yet flagged as saved, and its current status equal to the
                                // one required. All three lookups use the row key id, not chave.
                                if (c.salvaNotaDestinadaAutomaticamente_)
                                    if (!BraroLio.NfeDestinada.notaJaSalvaAutomaticamente(id, c))
                                    {
                                        if (situacaoManifestoSalvarNota == BraroLio.NfeDestinada.getSitConfOfNFe(c, id))
                                        {
                                            // Writes the note under dirOutputNfeEntrada_\cnpj\ and
                                            // then flags the key. Later docZip entries and later
                                            // passes then skip it.
                                            BraroLio.NfeDestinada.salvaXmlDownloadNfeManifestada(id, docProc.InnerXml, c.dirOutputNfeEntrada_ + "\\" + cnpj + "\\");
                                            BraroLio.NfeDestinada.setNotaJaSalvaAutomaticamente(id, c);

                                            if (c.salvaTXTAutomaticoNotaManifestada_)
                                            {
                                                BraroLio.ConvertLayoutTxtToXml conv2 = new BraroLio.ConvertLayoutTxtToXml();
                                                // Converts <id>-procNFe.xml in that same folder into
                                                // NFe<id>.txt alongside it.
                                                conv2.convertNfeToTxt(c.dirOutputNfeEntrada_ + "\\" + cnpj + "\\" + id + "-procNFe.xml", c.dirOutputNfeEntrada_ + "\\" + cnpj + "\\NFe" + id + ".txt");
                                            }
                                        }
                                    }
                            }
                        }
                        // Runs for every answered row, whatever cStat was, with indcont always 0.
                        // updateChnfe rethrows its own failures; the catch below logs them and the
                        // pass ends.
                        updateChnfe(cnpj, tpAmb, verAplic, cStat, xMotivo, dhResp, 0, id, c);
                    }
                    dv.Dispose();
                }
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (Exception e)
            {
                // Logs the failing key, then waits 5 seconds before initThread's 60-second sleep.
                BraroLio.Logs.addLog("ThreadDownloadNfeManifestada", "initThread()", e.Message, id);
                Thread.Sleep(5000);
            }
            finally
            {
                // Closes the pass's connection even when a row has thrown.
                if (m != null)
                    m.close();
            }
        }


        /// <summary>
        /// Asks the older download service for one key; the answer is recorded on the row of that
        /// key and the note saved under it.
        /// </summary>
        public static void downloadNotasByIDNOTA(String idnota, String cnpj)
        {
            BraroLio.Configs c = null;
            BraroLio.Certificado cert = null;
            string chnfe = idnota;//chave da nfe

            try
            {
                c = BraroLio.Configs.getConfs();
                // If cnpj has no configuration, the first access to cert throws and the catch logs
                // it. No row is updated in that case.
                cert = BraroLio.Configs.getConfigCNPJ(cnpj);

                string xmlDownload = "";
                // This request always uses the CNPJ element, unlike the distribution request,
                // which switches to CPF by length.
                xmlDownload = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                "\n<downloadNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\">" +
                "\n<tpAmb>" + cert.ambiente_ + "</tpAmb>" +
                "\n<xServ>DOWNLOAD NFE</xServ>" +
                "\n<CNPJ>" + cnpj + "</CNPJ>" +
                "\n<chNFe>" + idnota + "</chNFe>"
                + "\n</downloadNFe>\n";

                NfeDownloadNF.NfeDownloadNF nfeDD = new NfeDownloadNF.NfeDownloadNF();
                if (c.usaProxy_)
                {
                    System.Net.IWebProxy myProxy = new System.Net.WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
                    System.Net.NetworkCredential myCredentials = new System.Net.NetworkCredential(c.userProxy_, c.senhaProxy_);
                    myProxy.Credentials = myCredentials;
                    nfeDD.Proxy = myProxy;
                }

                string addr = "";
                // A fixed national endpoint, whatever the environment or state.
                addr = "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                nfeDD.Url = addr;
                //Adicionando certificado ao objeto
                System.Security.Cryptography.X509Certificates.X509Certificate2 cert_ = null;
                cert_ = BraroLio.SignVerify.GetSelectedCertificate(cert.codCertificado_, cert);
                nfeDD.ClientCertificates.Add(cert_);

                XmlNode nodeRDownload = null;
                XmlDocument docDownload = new XmlDocument();
                docDownload.InnerXml = xmlDownload;

                // The SOAP header carries the certificate's state code and versaoDados 1.00, the
                // same version given in the body.
                NfeDownloadNF.nfeCabecMsg nfeCabecMsg = new NfeDownloadNF.nfeCabecMsg();
                nfeCabecMsg.cUF = Convert.ToString(BraroLio.WebAddr.getCodUf(cert.uf_));
                nfeCabecMsg.versaoDados = "1.00";
                nfeDD.nfeCabecMsgValue = nfeCabecMsg;

                nodeRDownload = nfeDD.nfeDownloadNF(docDownload.DocumentElement.ParentNode);

                XmlDocument resDocDownload = new XmlDocument();
                resDocDownload.InnerXml = nodeRDownload.OuterXml;

                // The first cStat and xMotivo in document order give the status of the whole
                // request.
                int statusDownload = Convert.ToInt32(resDocDownload.GetElementsByTagName("cStat")[0].InnerText);
                string motivoDownload = resDocDownload.GetElementsByTagName("xMotivo")[0].InnerText.ToString();

                if (statusDownload == 139)//sucesso só os que conseguiu conectar ou seja não conta o 137(sem documentos) e 138(boleanso)
                {
                    // With request status 139, the second cStat and xMotivo in document order hold
                    // the result for the key. On 140 the procNFe element is read and stored; any
                    // other code is recorded as an error.
                    int cStatR = Convert.ToInt32(resDocDownload.GetElementsByTagName("cStat")[1].InnerText);
                    string xMotivoR = resDocDownload.GetElementsByTagName("xMotivo")[1].InnerText.ToString();
                    if (cStatR == 140)
                    {
                        // Takes the first procNFe. If none is present this throws, and nothing is
                        // updated.
                        string procNfeDonwload = resDocDownload.GetElementsByTagName("procNFe")[0].OuterXml; //processo da nota solicitada

                        updateSucessDownloadNFe(chnfe, cStatR, xMotivoR, xmlDownload, procNfeDonwload, nodeRDownload.OuterXml);
                        // The file gets the full response, while the procnfedownload column gets
                        // only the procNFe element.
                        BraroLio.NfeDestinada.salvaXmlDownloadNfeManifestada(chnfe, nodeRDownload.OuterXml, c.dirOutputNfeEntrada_ + "\\" + cnpj + "\\");
                    }
                    else
                    {
                        updateErroDownloadNFe(chnfe, cStatR, xMotivoR, xmlDownload, nodeRDownload.OuterXml);
                    }
                }
                else
                {
                    // Records the request-level code and message, so the row stays pending.
                    updateErroDownloadNFe(chnfe, statusDownload, motivoDownload, xmlDownload, nodeRDownload.OuterXml);
                }
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (Exception e)
            {
                // Logs the key and sleeps 5 seconds, which blocks the calling thread.
                BraroLio.Logs.addLog("ThreadDownloadNfeManifestada", "initThread()", e.Message, chnfe);
                Thread.Sleep(5000);
            }
        }


        /// <summary>
        /// Records a failed attempt for chnfe: it stamps dataerrodownload, leaves datadownload
        /// empty so the polling query still selects the row, and stores the request and response.
        /// It logs and returns false if any step throws. ODBC placeholders are positional, so
        /// parameters must be added in the order of the question marks; their names play no part.
        /// </summary>
        public static bool updateErroDownloadNFe(string chnfe, int cstat, string xMotivo, string xmlDownloadNFe, string xmlretDownloadNFe)
        {
            try
            {
                BraroLio.Configs c = BraroLio.Configs.getConfs();
                BraroLio.Mysql m = new BraroLio.Mysql(c.servidor_, Convert.ToString(c.portaBanco_), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);
                string sql = " update resnfe set " +
                    " dataerrodownload = ?," +
                    " cstatdownload = ?," +
                    " xmotivodownload = ?, " +
                    " xmldownload = ?," +
                    " xmlretdownload = ? " +
                    " where chnfe = ? ";
                OdbcCommand cmd = m.getStatement(sql);
                cmd.Parameters.AddWithValue("@dataerrodownload", DateTime.Now);
                cmd.Parameters.AddWithValue("@cstatdownload", cstat);
                cmd.Parameters.AddWithValue("@xmotivodownload", xMotivo);
                cmd.Parameters.AddWithValue("@xmldownload", xmlDownloadNFe);
                cmd.Parameters.AddWithValue("@xmlretdownload", xmlretDownloadNFe);
                // chnfe is matched exactly as given, without the normalization that
                // updateSucessDownloadNFe applies.
                cmd.Parameters.AddWithValue("@chnfe", chnfe);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                m.close();
                m = null;
                return true;
            }
            catch (Exception e)
            {
                BraroLio.Logs.addLog("ThreadDownloadNfeManifestada", "updateSucessDownloadNFe()", e.Message, chnfe);
                return false;
            }
        }

        /// <summary>
        /// Records a successful download. Setting datadownload takes the row out of
        /// initdownloadNotasDestinadas' query; code, message, request, procNFe and the full
        /// response are stored alongside it. It logs and returns false if the update throws.
        /// </summary>
        public static bool updateSucessDownloadNFe(string chnfe, int cstat, string xMotivo, string xmlDownloadNFe, string procnfedownload, string xmlretDownloadNFe)
        {
            try
            {
                BraroLio.Configs c = BraroLio.Configs.getConfs();
                BraroLio.Mysql m = new BraroLio.Mysql(c.servidor_, Convert.ToString(c.portaBanco_), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);
                string sql = " update resnfe set " +
                    " datadownload = ?," +
                    " cstatdownload = ?," +
                    " xmotivodownload = ?, " +
                    " xmldownload = ?," +
                    " procnfedownload = ?," +
                    " xmlretdownload = ? " +
                    " where chnfe = ? ";
                OdbcCommand cmd = m.getStatement(sql);
                // The timestamp is passed as text in yyyy-MM-dd HH:mm:ss form, not as a DateTime.
                cmd.Parameters.AddWithValue("@datadownload", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                cmd.Parameters.AddWithValue("@cstatdownload", cstat);
                cmd.Parameters.AddWithValue("@xmotivodownload", xMotivo);
                cmd.Parameters.AddWithValue("@xmldownload", xmlDownloadNFe);
                cmd.Parameters.AddWithValue("@procnfedownload", procnfedownload);
                cmd.Parameters.AddWithValue("@xmlretdownload", xmlretDownloadNFe);
                // Upper-cases the key, then removes every NFE and every #. For example, NFe12#34
                // becomes NFE12#34, then 12#34, then 1234; a bare key is left unchanged.
                cmd.Parameters.AddWithValue("@chnfe", chnfe.ToUpper().Replace("NFE", "").Replace("#", ""));
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                m.close();
                m = null;
                return true;
            }
            catch (Exception e)
            {
                BraroLio.Logs.addLog("ThreadDownloadNfeManifestada", "updateSucessDownloadNFe()", e.Message, chnfe);
                return false;
            }
        }

        /// <summary>
        /// Replaces the cnpjchnfe entry for a CNPJ with the latest answer. It deletes every row for
        /// that CNPJ, then inserts one row with the response header fields and the key. The two
        /// statements run one after the other on the same connection.
        /// </summary>
        private static void updateChnfe(string cnpjDestinado, int tpamb, string veraplic, int cstat, string xmotivo,
                string dhResp, int indcont, string chnfe, BraroLio.Configs cfg)
        {
            string sql = "";

            try
            {
                BraroLio.Mysql m = new BraroLio.Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                OdbcCommand cmd = null;

                sql = "DELETE FROM cnpjchnfe WHERE CNPJ = ?";
                cmd = m.getStatement(sql);
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@cnpj", OdbcType.Text).Value = cnpjDestinado;
                cmd.ExecuteNonQuery();
                cmd.Dispose();


                sql = " INSERT INTO cnpjchnfe " +
                " (cnpj, tpamb, veraplic, cstat, xmotivo, dhresp, indcont, chnfe) " +
                " VALUES (?, ?, ?, ?, ?, ?, ?, ?)";

                cmd = m.getStatement(sql);
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@cnpj", OdbcType.Text).Value = cnpjDestinado;
                cmd.Parameters.Add("@tpamb", OdbcType.Int).Value = tpamb;
                cmd.Parameters.Add("@veraplic", OdbcType.Text).Value = veraplic;
                cmd.Parameters.Add("@cstat", OdbcType.Int).Value = cstat;
                cmd.Parameters.Add("@xmotivo", OdbcType.Text).Value = xmotivo;
                cmd.Parameters.Add("@dhresp", OdbcType.Text).Value = dhResp;
                cmd.Parameters.Add("@indcont", OdbcType.Int).Value = indcont;
                cmd.Parameters.Add("@chnfe", OdbcType.Text).Value = chnfe;

                cmd.ExecuteNonQuery();
                cmd.Dispose();


                m.close();

            }
            catch (Exception e)
            {
                // Newlines are turned into spaces so the message fits in one log entry. After a
                // 5-second sleep the exception is rethrown to the caller.
                string erro = e.Message.Replace('\n', ' ');
                BraroLio.Logs.addLog("ThreadDownloadNfeManifestada_desativada", "updateChnfe()", erro, cfg, null, cnpjDestinado + " - Chnfe: " + chnfe);
                Thread.Sleep(5000);
                throw;
            }
        }
    }
}
