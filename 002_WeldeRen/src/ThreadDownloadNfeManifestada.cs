/*
 * Polls the resnfe table for rows with a nonzero csitconf and no datadownload, and downloads each
 * one's NF-e from the NfeDownloadNF web service. Each request is a downloadNFe XML sent with the
 * CNPJ's client certificate and, if configured, a proxy. The reply's first cStat must be 139 and
 * its second 140; then updateSucessDownloadNFe stores procNFe and sets datadownload, and the reply
 * is saved under a per-CNPJ folder. Any other status goes to updateErroDownloadNFe, which leaves
 * datadownload null, so the row is requested again on the next pass. initThread repeats passes
 * while Sincronize.inExec is true, and downloadNotasByIDNOTA runs the same exchange for one key.
 */
using System;
using System.Web;
using System.Threading;
using System.Xml;
using System.Net;
using System.ServiceProcess;
using System.Configuration.Install;
using BraroLio;
using WeldeRen.NfeDownloadNF;

namespace WeldeRen
{
    public class ThreadDownloadNfeManifestada
    {


        /// <summary>
        /// Each iteration is one full pass. The loop itself never waits: the one-minute and
        /// five-second sleeps inside the pass set its pace. An interrupt is caught inside the pass,
        /// so it ends that pass, but the loop goes on while inExec stays true.
        /// </summary>
        public static void initThread()
        {
            while (BraroLio.Sincronize.inExec())
            {
                ThreadDownloadNfeManifestada.initdownloadNotasDestinadas();
            }
        }

        private static void initdownloadNotasDestinadas()
        {
            // These locals are declared outside the try so the outer catch can close the
            // connection and log the key of the last row reached.
            Configs confs = null;
            Certificado certConfig = null;
            string cnpj = "";
            string chNFe = "";
            ConvertLayoutTxtToXml converte = new ConvertLayoutTxtToXml();
            Mysql sql = null;
            try
            {
                confs = Configs.getConfs();
                sql = new Mysql(confs.servidor_, Convert.ToString(confs.portaBanco_), confs.banco_, confs.usuario_, confs.senha_, confs.protocoloBanco_);
                // Success sets datadownload and removes a row from this query for good. An error
                // only sets dataerrodownload, so failing rows come back on every pass.
                string stat = "select * from resnfe where csitconf <> 0 and datadownload is null";
                System.Data.DataView datas = sql.RetornaDataSet(stat).Tables[0].DefaultView;
                if (datas != null)
                {
                    for (int i = 0; i < datas.Count; i++)
                    {
                        // The per-row try lets a failure on one key, such as a missing
                        // certificate, malformed XML or a network error, be logged while the loop
                        // moves on to the next row.
                        try
                        {
                        cnpj = datas[i]["cnpj"].ToString();
                        chNFe = datas[i]["chnfe"].ToString();
                        // The configuration is looked up per row, so rows for different CNPJs can
                        // use different certificates, environments and states.
                        certConfig = Configs.getConfigCNPJ(cnpj);
                        string req = "";
                        // Values are concatenated in as stored. A CNPJ or key containing XML
                        // markup characters makes the parse below throw, and that row is only
                        // logged.
                        req = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<downloadNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\">\n" +
                            "<tpAmb>" + certConfig.ambiente_ + "</tpAmb>\n" +
                            "<xServ>DOWNLOAD NFE</xServ>\n" +
                            "<CNPJ>" + cnpj + "</CNPJ>\n" +
                            "<chNFe>" + chNFe + "</chNFe>\n" +
                            "</downloadNFe>\n";


                        NfeDownloadNF.NfeDownloadNF nfed = new NfeDownloadNF.NfeDownloadNF();
                        if (confs.usaProxy_)
                        {
                            // The second argument bypasses the proxy for local addresses.
                            // Credentials come from the same configuration.
                            WebProxy proxy_ = new WebProxy("http://" + confs.endProxy_ + ":" + confs.portaProxy_, true);
                            NetworkCredential credencial = new NetworkCredential(confs.userProxy_, confs.senhaProxy_);
                            proxy_.Credentials = credencial;
                            nfed.Proxy = proxy_;
                        }
                                                            
                        string urlNF_Download = "";
                                                // The endpoint is fixed; the environment travels
                                                // only as tpAmb in the request body.
                                                urlNF_Download = "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";

                        nfed.Url = urlNF_Download;
                        System.Security.Cryptography.X509Certificates.X509Certificate2 _cert = null;
                        // The selected certificate is attached to the service client for TLS
                        // client authentication.
                        _cert = SignVerify.GetSelectedCertificate(certConfig.codCertificado_, certConfig);
                        nfed.ClientCertificates.Add(_cert);
                        XmlNode x = null;
                        XmlDocument dados = new XmlDocument();
                        dados.InnerXml = req;

                        nfeCabecMsg prop = new nfeCabecMsg();
                        // cUF is the numeric state code that WebAddr.getCodUf derives from the
                        // certificate configuration's uf_.
                        prop.cUF = Convert.ToString(WebAddr.getCodUf(certConfig.uf_));
                        prop.versaoDados = "1.00";

                        nfed.nfeCabecMsgValue = prop;
                        // ParentNode of the root element is the XmlDocument itself, so the whole
                        // request document is passed.
                        x = nfed.nfeDownloadNF(dados.DocumentElement.ParentNode);


                        XmlDocument xRet = new XmlDocument();
                        // With no resolver, reparsing the reply cannot fetch external DTDs or
                        // entities.
                        xRet.XmlResolver = null;
                        xRet.InnerXml = x.OuterXml;

                        // GetElementsByTagName returns elements in document order, so index 0 is
                        // the outermost status. If it is missing, the indexer throws and the row
                        // is only logged.
                        int cStat = Convert.ToInt32(xRet.GetElementsByTagName("cStat")[0].InnerText);
                        string xMotivo = xRet.GetElementsByTagName("xMotivo")[0].InnerText;
                        // Trace: 139 then an inner 140 records success; 139 then, for example, 632
                        // records an error with the inner code and reason; any other outer code is
                        // recorded as an error with that code.
                        if (cStat == 139)
                        {
                            int cStat2 = Convert.ToInt32(xRet.GetElementsByTagName("cStat")[1].InnerText);
                            string xMotivo2 = xRet.GetElementsByTagName("xMotivo")[1].InnerText;
                            if (cStat2 == 140)
                            {
                                // If no procNFe element is present, this throws before any
                                // database update, and the row stays pending.
                                string procNFE = xRet.GetElementsByTagName("procNFe")[0].OuterXml;
                                // The database is updated before the file is written. If the save
                                // then fails, the row already has datadownload and is not retried.
                                ThreadDownloadNfeManifestada.updateSucessDownloadNFe(chNFe, cStat2, xMotivo2, req, procNFE, x.OuterXml);
                                NfeDestinada.salvaXmlDownloadNfeManifestada(chNFe, x.OuterXml, confs.dirOutputNfeEntrada_ + "\\" + cnpj + "\\");

                                if (confs.salvaTXTAutomaticoNotaManifestada_ == true)
                                {
                                    // This reads "<key>-procNFe.xml" from the folder passed to
                                    // salvaXmlDownloadNfeManifestada, so it relies on that file
                                    // name.
                                    converte.convertNfeToTxt(confs.dirOutputNfeEntrada_ + "\\" + cnpj + "\\" + chNFe + "-procNFe.xml", confs.dirOutputNfeEntrada_ + "\\" + cnpj + "\\NFe"+chNFe+".txt");
                                }
                            }
                            else
                            {
                                ThreadDownloadNfeManifestada.updateErroDownloadNFe(chNFe, cStat2, xMotivo2, req, x.OuterXml);
                            }
                        }
                        else
                        {
                            ThreadDownloadNfeManifestada.updateErroDownloadNFe(chNFe, cStat, xMotivo, req, x.OuterXml);
                        }
                        }
                        catch (ThreadInterruptedException)
                        {
                            // The interrupt is rethrown so the outer handler can close the
                            // connection and end the pass.
                            throw;
                        }
                        catch (Exception erLinha)
                        {
                            BraroLio.Logs.addLog("ThreadDownloadNfeManifestada", "initThread()", erLinha.Message, chNFe);
                        }
                    }
                }

                // The connection is closed before the one-minute sleep so it is not held while
                // idle.
                datas.Dispose();
                sql.close(); sql = null;
                Thread.Sleep(60000);
            }
            catch (ThreadInterruptedException)
            {
                // On interrupt, the connection is closed and the method returns without logging;
                // initThread decides whether another pass runs.
                if (sql != null) sql.close();
            }
            catch (Exception er)
            {
                if (sql != null) sql.close();
                BraroLio.Logs.addLog("ThreadDownloadNfeManifestada", "initThread()", er.Message,  chNFe);
                // An exception outside the per-row handling abandons the rest of the batch; the short pause keeps the outer
                // loop from spinning when the error repeats, and remaining rows wait for the next
                // pass.
                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// Runs the exchange and status branching of the polling pass for one caller-supplied key,
        /// without reading resnfe and without the TXT conversion. Errors are logged, and the
        /// calling thread then sleeps five seconds.
        /// </summary>
        public static void downloadNotasByIDNOTA(string idnota, string cnpj)
        {
            Configs confs = null;
            Certificado certConfig = null;
            // The id is used directly as the access key in the request and in the database
            // updates.
            string chNFe = idnota;          
            try
            {
                confs = Configs.getConfs();
                certConfig = Configs.getConfigCNPJ(cnpj);
                string req = "";
                req = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<downloadNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\">\n" +
                "<tpAmb>" + certConfig.ambiente_ + "</tpAmb>\n" +
                "<xServ>DOWNLOAD NFE</xServ>\n" +
                "<CNPJ>" + cnpj + "</CNPJ>\n" +
                "<chNFe>" + idnota + "</chNFe>\n" +
                "</downloadNFe>\n";

                NfeDownloadNF.NfeDownloadNF nfed = new NfeDownloadNF.NfeDownloadNF();
                if (confs.usaProxy_)
                {
                    WebProxy proxy_ = new WebProxy("http://" + confs.endProxy_ + ":" + confs.portaProxy_, true);
                    NetworkCredential credencial = new NetworkCredential(confs.userProxy_, confs.senhaProxy_);
                    proxy_.Credentials = credencial;
                    nfed.Proxy = proxy_;
                }

                string urlNF_Download = "";
                urlNF_Download = "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";

                nfed.Url = urlNF_Download;
                System.Security.Cryptography.X509Certificates.X509Certificate2 _cert = null;
                _cert = SignVerify.GetSelectedCertificate(certConfig.codCertificado_, certConfig);
                nfed.ClientCertificates.Add(_cert);
                XmlNode x = null;
                XmlDocument dados = new XmlDocument();
                dados.InnerXml = req;

                nfeCabecMsg prop = new nfeCabecMsg();
                prop.cUF = Convert.ToString(WebAddr.getCodUf(certConfig.uf_));
                prop.versaoDados = "1.00";

                nfed.nfeCabecMsgValue = prop;
                x = nfed.nfeDownloadNF(dados.DocumentElement.ParentNode);


                XmlDocument xRet = new XmlDocument();
                xRet.XmlResolver = null;
                xRet.InnerXml = x.OuterXml;

                int cStat = Convert.ToInt32(xRet.GetElementsByTagName("cStat")[0].InnerText);
                string xMotivo = xRet.GetElementsByTagName("xMotivo")[0].InnerText;
                // Same two-level check: outer 139 with inner 140 is success, and anything else is
                // stored as an error.
                if (cStat == 139)
                {
                    int cStat2 = Convert.ToInt32(xRet.GetElementsByTagName("cStat")[1].InnerText);
                    string xMotivo2 = xRet.GetElementsByTagName("xMotivo")[1].InnerText;
                    if (cStat2 == 140)
                    {
                        string procNFE = xRet.GetElementsByTagName("procNFe")[0].OuterXml;
                        ThreadDownloadNfeManifestada.updateSucessDownloadNFe(chNFe, cStat2, xMotivo2, req, procNFE, x.OuterXml);
                        NfeDestinada.salvaXmlDownloadNfeManifestada(chNFe, x.OuterXml, confs.dirOutputNfeEntrada_ + "\\" + cnpj + "\\");
                        
                    }
                    else
                    {
                        ThreadDownloadNfeManifestada.updateErroDownloadNFe(chNFe, cStat2, xMotivo2, req, x.OuterXml);
                    }
                }
                else
                {
                    ThreadDownloadNfeManifestada.updateErroDownloadNFe(chNFe, cStat, xMotivo, req, x.OuterXml);
                }
            }
            catch (ThreadInterruptedException)
            {
                
            }
            catch (Exception er)
            {
                BraroLio.Logs.addLog("ThreadDownloadNfeManifestada", "initThread()", er.Message, chNFe);
                // This sleep blocks whichever thread called the method.
                Thread.Sleep(5000);
            }
        }


        /// <summary>
        /// Records a failed attempt by filling dataerrodownload and the status fields while leaving
        /// datadownload null, which keeps the row in the polling query. It returns false on any
        /// exception; the callers here ignore the result.
        /// </summary>
        public static bool updateErroDownloadNFe(string chnfe, int cstat, string xMotivo, string xmlDownloadNFe, string xmlretDownloadNFe)
        {
            try
            {
                Configs confs = Configs.getConfs();
                Mysql sql = new Mysql(confs.servidor_, Convert.ToString(confs.portaBanco_), confs.banco_, confs.usuario_, confs.senha_, confs.protocoloBanco_);
                string str = " update resnfe set dataerrodownload = ?, cstatdownload = ?, xmotivodownload = ?,  xmldownload = ?, xmlretdownload = ?" +
                             "  where chnfe = ? ";
                // ODBC binds "?" placeholders by position, so the AddWithValue calls must follow
                // the column order in the statement. The parameter names are not used for
                // matching.
                System.Data.Odbc.OdbcCommand cmd = sql.getStatement(str);
                // DateTime.Now stores local server time.
                cmd.Parameters.AddWithValue("@dataerrodownload", DateTime.Now);
                cmd.Parameters.AddWithValue("@cstatdownload", cstat);
                cmd.Parameters.AddWithValue("@xmotivodownload", xMotivo);
                cmd.Parameters.AddWithValue("@xmldownload", xmlDownloadNFe);
                cmd.Parameters.AddWithValue("@xmlretdownload", xmlretDownloadNFe);
                cmd.Parameters.AddWithValue("@chnfe", chnfe);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                sql.close(); sql = null;
                return true;
            }
            catch (Exception er)
            {
                BraroLio.Logs.addLog("ThreadDownloadNfeManifestada", "updateSucessDownloadNFe()", er.Message, chnfe);
                return false;
            }
        }


        /// <summary>
        /// Sets datadownload, which takes the row out of the polling query, and stores the request,
        /// the procNFe fragment and the full reply. It returns false if anything throws.
        /// </summary>
        public static bool updateSucessDownloadNFe(string chnfe, int cstat, string xMotivo, string xmlDownloadNFe, string procnfedownload, string xmlretDownloadNFe)
        {
            try
            {
                Configs confs = Configs.getConfs();
                Mysql sql = new Mysql(confs.servidor_, Convert.ToString(confs.portaBanco_), confs.banco_, confs.usuario_, confs.senha_, confs.protocoloBanco_);
                // There are seven placeholders, bound by position. The procnfedownload value must
                // come fifth, between xmldownload and xmlretdownload.
                string str = " update resnfe set datadownload = ?, cstatdownload = ?, xmotivodownload = ?,  xmldownload = ?, procnfedownload = ?, xmlretdownload = ?" +
                             "  where chnfe = ? ";
                System.Data.Odbc.OdbcCommand cmd = sql.getStatement(str);
                cmd.Parameters.AddWithValue("@datadownload", DateTime.Now);
                cmd.Parameters.AddWithValue("@cstatdownload", cstat);
                cmd.Parameters.AddWithValue("@xmotivodownload", xMotivo);
                cmd.Parameters.AddWithValue("@xmldownload", xmlDownloadNFe);
                cmd.Parameters.AddWithValue("@procnfedownload", procnfedownload);
                cmd.Parameters.AddWithValue("@xmlretdownload", xmlretDownloadNFe);
                cmd.Parameters.AddWithValue("@chnfe", chnfe);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                sql.close(); sql = null;
                return true;
            }
            catch (Exception er)
            {
                BraroLio.Logs.addLog("ThreadDownloadNfeManifestada", "updateSucessDownloadNFe()", er.Message, chnfe);
                return false;
            }
        }
    }
}
