/*
 * Downloads the full XML of notes whose recipient status in resnfe is non-zero and that have no
 * download date yet. initThread repeats initdownloadNotasDestinadas while Sincronize.inExec()
 * holds. Each pass sends one downloadNFe request per selected key to the national download
 * endpoint, signed with the certificate configured for that row's CNPJ. A successful answer is
 * recorded in the database, saved as a file under the entry output folder and, if configured,
 * converted to TXT; other answers are recorded as errors. downloadNotasByIDNOTA runs the same
 * request for a single key, and the two update methods write the outcome to the resnfe row of the
 * key.
 */
using BraroLio;
using System;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Web.Services.Protocols;
using System.Xml;

namespace WeldeRen
{
    //desativada
    public class ThreadDownloadNfeManifestada_old
    {
        #region initThread()
        public static void initThread()
        {
            while (Sincronize.inExec())
            {
                initdownloadNotasDestinadas();
            }
        }
        #endregion

        #region initdownloadNotasDestinadas()

        public static void initdownloadNotasDestinadas()
        {
            Configs c = null;
            Certificado cert = null;
            string chave = "";
            // One converter is created for the whole pass and used only when TXT output is
            // configured.
            ConvertLayoutTxtToXml ccnfe = new ConvertLayoutTxtToXml();
            Mysql banco = null;
            try
            {
                c = Configs.getConfs();

                banco = new Mysql(c.servidor_, System.Convert.ToString(c.portaBanco_), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);
                // Rows leave this selection once datadownload is filled. The local
                // updateSucessDownloadNFe sets that column, while updateErroDownloadNFe sets only
                // dataerrodownload, so keys that fail are asked for again on the next pass.
                string strSql = "select * from resnfe where csitconf <> 0 and datadownload is null";

                DataView dataview = banco.RetornaDataSet(strSql).Tables[0].DefaultView;
                if (dataview != null)
                {
                    for (int k = 0; k < dataview.Count; k++)
                    {
                        try
                        {
                        string cnpj = dataview[k]["cnpj"].ToString();
                        // The key is kept in the outer variable so that both catch blocks can log
                        // it.
                        chave = dataview[k]["chnfe"].ToString();
                        cert = Configs.getConfigCNPJ(cnpj);

                        string xmlDownloadNFe = "";

                        //gera xml para pedido de NfeDestinada
                        xmlDownloadNFe = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" +
                            "<downloadNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\">\n" +
                            "<tpAmb>" + cert.ambiente_ + "</tpAmb>\n" +
                            "<xServ>DOWNLOAD NFE</xServ>\n" +
                            "<CNPJ>" + cnpj + "</CNPJ>\n" +
                            "<chNFe>" + chave + "</chNFe>\n" +
                            "</downloadNFe>\n";

                        // The endpoint below is the same for every state and environment. Only
                        // tpAmb in the request follows the certificate's environment.
                        NfeDownloadNF.NfeDownloadNF ws = new NfeDownloadNF.NfeDownloadNF();

                        #region proxy
                        //se tiver proxy ativo
                        if (c.usaProxy_)
                        {
                            IWebProxy proxyObject = new WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
                            NetworkCredential networkCredential = new NetworkCredential(c.userProxy_, c.senhaProxy_);
                            proxyObject.Credentials = networkCredential;
                            ws.Proxy = proxyObject;
                        }
                        #endregion proxy

                        string url = "";

                        url = "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        ws.Url = url;

                        //carrega o certificado
                        X509Certificate2 certificado = null;
                        certificado = SignVerify.GetSelectedCertificate(cert.codCertificado_, cert);
                        ws.ClientCertificates.Add(certificado);

                        XmlNode retornoDownloadNFe = null;
                        XmlDocument xmldoc = new XmlDocument();
                        xmldoc.InnerXml = xmlDownloadNFe;

                        NfeDownloadNF.nfeCabecMsg cabecS = new NfeDownloadNF.nfeCabecMsg();
                        // The header carries the numeric code that WebAddr gives for the
                        // certificate's state. Its version "1.00" matches the versao attribute of
                        // the request.
                        cabecS.cUF = Convert.ToString(WebAddr.getCodUf(cert.uf_));
                        // The header version here is "1.00", as downloadNotasByIDNOTA sends
                        // for the same request.
                        cabecS.versaoDados = "1.00";
                        ws.nfeCabecMsgValue = cabecS;

                        // The service method takes the document node, which holds the downloadNFe
                        // element as its root.
                        retornoDownloadNFe = ws.nfeDownloadNF(xmldoc.DocumentElement.ParentNode);

                        XmlDocument retorno = new XmlDocument();
                        retorno.InnerXml = retornoDownloadNFe.OuterXml;

                        // The code reads the inner result only when the outer status is 139. The
                        // second cStat and xMotivo in document order are the per-note result, and
                        // 140 is the only value treated as a completed download.
                        if (Convert.ToInt32(retorno.GetElementsByTagName("cStat")[0].InnerText) == 139 )
                        {
                            int cstat = Convert.ToInt32(retorno.GetElementsByTagName("cStat")[1].InnerText);
                            string xmotivo = retorno.GetElementsByTagName("xMotivo")[1].InnerText;
                            if (cstat == 140)
                            {
                                // The first procNFe element of the answer is stored by itself,
                                // next to the full return.
                                string procnfedownload = retorno.GetElementsByTagName("procNFe")[0].OuterXml;
                                ThreadDownloadNfeManifestada_desativada.updateSucessDownloadNFe(chave, cstat, xmotivo, xmlDownloadNFe, procnfedownload, retornoDownloadNFe.OuterXml);
                                // The return is saved under dirOutputNfeEntrada_\<cnpj>\. When
                                // salvaTXTAutomaticoNotaManifestada_ is set, the TXT step reads
                                // <key>-procNFe.xml from that folder and writes NFe<key>.txt
                                // beside it.
                                NfeDestinada.salvaXmlDownloadNfeManifestada(chave, retornoDownloadNFe.OuterXml, c.dirOutputNfeEntrada_ + "\\" + cnpj + "\\");
                                if (c.salvaTXTAutomaticoNotaManifestada_)
                                    ccnfe.convertNfeToTxt(c.dirOutputNfeEntrada_ + "\\" + cnpj + "\\" + chave + "-procNFe.xml" , c.dirOutputNfeEntrada_ + "\\" + cnpj + "\\NFe" + chave + ".txt" );
                            }
                            else
                            {
                                ThreadDownloadNfeManifestada_desativada.updateErroDownloadNFe(chave, cstat, xmotivo, xmlDownloadNFe, retornoDownloadNFe.OuterXml);
                            }
                        }
                        else
                        {
                            // Any outer status other than 139 is recorded with the outer cStat and
                            // xMotivo.
                            ThreadDownloadNfeManifestada_desativada.updateErroDownloadNFe(chave, Convert.ToInt32(retorno.GetElementsByTagName("cStat")[0].InnerText), retorno.GetElementsByTagName("xMotivo")[0].InnerText, xmlDownloadNFe, retornoDownloadNFe.OuterXml);
                        }
                        }
                        catch (System.Threading.ThreadInterruptedException)
                        {
                            // The interruption is rethrown so that it ends the whole pass quietly
                            // instead of being logged as a failure of one key.
                            throw;
                        }
                        catch (Exception ex)
                        {
                            // A failure on one key is logged and the loop goes on with the next
                            // row.
                            Logs.addLog("ThreadDownloadNfeManifestada", "initThread()", ex.Message, chave);
                        }
                    }

                }
                dataview.Dispose();
                banco.close();

                // The next pass starts one minute after this one finishes.
                Thread.Sleep(1000 * 60 * 1);
            }
            catch (System.Threading.ThreadInterruptedException)
            {

            }
            catch (Exception ex)
            {
                // A failure outside a single key aborts the pass; the next pass starts after five
                // seconds.
                Logs.addLog("ThreadDownloadNfeManifestada", "initThread()", ex.Message, chave);
                // The connection is closed here only when it was opened before the failure.
                if (banco != null)
                    banco.close();
                Thread.Sleep(1000 * 5);
            }
        }
        #endregion
        /// <summary>
        /// Sends the same download request as the loop, for one key, with the caller's CNPJ
        /// choosing the certificate and the output folder. Unlike the loop, it writes no TXT copy.
        /// An interruption returns without logging. Other failures are logged, and the calling
        /// thread then sleeps five seconds.
        /// </summary>
        public static void downloadNotasByIDNOTA(string idnota , string cnpj )
        {
            Configs c = null;
            Certificado cert = null;
            string chave = idnota;
            try
            {
                c = Configs.getConfs();
                cert = Configs.getConfigCNPJ(cnpj);
                string xmlDownloadNFe = "";

                //gera xml para pedido de NfeDestinada
                xmlDownloadNFe = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" +
                    "<downloadNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\">\n" +
                    "<tpAmb>" + cert.ambiente_ + "</tpAmb>\n" +
                    "<xServ>DOWNLOAD NFE</xServ>\n" +
                    "<CNPJ>" + cnpj + "</CNPJ>\n" +
                    "<chNFe>" + idnota + "</chNFe>\n" +
                    "</downloadNFe>\n";

                NfeDownloadNF.NfeDownloadNF ws = new NfeDownloadNF.NfeDownloadNF();

                #region proxy
                //se tiver proxy ativo
                if (c.usaProxy_)
                {
                    IWebProxy proxyObject = new WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
                    NetworkCredential networkCredential = new NetworkCredential(c.userProxy_, c.senhaProxy_);
                    proxyObject.Credentials = networkCredential;
                    ws.Proxy = proxyObject;
                }
                #endregion proxy

                string url = "";

                url = "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                ws.Url = url;

                //carrega o certificado
                X509Certificate2 certificado = null;
                certificado = SignVerify.GetSelectedCertificate(cert.codCertificado_, cert);
                ws.ClientCertificates.Add(certificado);

                XmlNode retornoDownloadNFe = null;
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.InnerXml = xmlDownloadNFe;

                NfeDownloadNF.nfeCabecMsg cabecS = new NfeDownloadNF.nfeCabecMsg();
                cabecS.cUF = Convert.ToString(WebAddr.getCodUf(cert.uf_));
                cabecS.versaoDados = "1.00";
                ws.nfeCabecMsgValue = cabecS;

                retornoDownloadNFe = ws.nfeDownloadNF(xmldoc.DocumentElement.ParentNode);

                XmlDocument retorno = new XmlDocument();
                retorno.InnerXml = retornoDownloadNFe.OuterXml;

                

                // Status handling follows the loop: outer 139, then inner 140 for success, and an
                // error record with the status that decided it in every other case.
                if (Convert.ToInt32(retorno.GetElementsByTagName("cStat")[0].InnerText) == 139)
                {
                    int cstat = Convert.ToInt32(retorno.GetElementsByTagName("cStat")[1].InnerText);
                    string xmotivo = retorno.GetElementsByTagName("xMotivo")[1].InnerText;
                    if (cstat == 140)
                    {
                        string procnfedownload = retorno.GetElementsByTagName("procNFe")[0].OuterXml;
                        ThreadDownloadNfeManifestada_desativada.updateSucessDownloadNFe(chave, cstat, xmotivo, xmlDownloadNFe, procnfedownload, retornoDownloadNFe.OuterXml);
                        NfeDestinada.salvaXmlDownloadNfeManifestada(chave, retornoDownloadNFe.OuterXml, c.dirOutputNfeEntrada_ + "\\" + cnpj + "\\");

                    }
                    else
                    {
                        ThreadDownloadNfeManifestada_desativada.updateErroDownloadNFe(chave, cstat, xmotivo, xmlDownloadNFe, retornoDownloadNFe.OuterXml);
                    }
                }
                else
                {
                    ThreadDownloadNfeManifestada_desativada.updateErroDownloadNFe(chave, Convert.ToInt32(retorno.GetElementsByTagName("cStat")[0].InnerText), retorno.GetElementsByTagName("xMotivo")[0].InnerText, xmlDownloadNFe, retornoDownloadNFe.OuterXml);
                }
            }
            catch (System.Threading.ThreadInterruptedException)
            {

            }
            catch (Exception ex)
            {
                Logs.addLog("ThreadDownloadNfeManifestada", "initThread()", ex.Message, chave);
                Thread.Sleep(1000 * 5);
            }
        }
        /// <summary>
        /// Records a failed attempt on the resnfe row of chnfe: the current time goes to
        /// dataerrodownload, together with the status, message, request and return. datadownload is
        /// left untouched, so the row stays in the loop's selection. Returns true after the update
        /// runs, and false after logging when the connection or the update throws.
        /// </summary>
        public static bool updateErroDownloadNFe(string chnfe, int cstat, string xMotivo,string xmlDownloadNFe, string xmlretDownloadNFe )
        {
            try
            {
                Configs c = Configs.getConfs();
                Mysql banco = new Mysql(c.servidor_, System.Convert.ToString(c.portaBanco_), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);
                //update correspondente
                string strSql = " update resnfe set dataerrodownload = ?, cstatdownload = ?, xmotivodownload = ?,  xmldownload = ?, xmlretdownload = ?  where chnfe = ? ";

                OdbcCommand com = banco.getStatement(strSql);

                // ODBC parameters are positional. The names are ignored, so these AddWithValue
                // calls must stay in the same order as the ? marks, with chnfe last for the WHERE.
                com.Parameters.AddWithValue("@dataerrodownload", DateTime.Now);
                com.Parameters.AddWithValue("@cstatdownload", cstat);
                com.Parameters.AddWithValue("@xmotivodownload", xMotivo);
                com.Parameters.AddWithValue("@xmldownload", xmlDownloadNFe);
                com.Parameters.AddWithValue("@xmlretdownload", xmlretDownloadNFe);
                com.Parameters.AddWithValue("@chnfe", chnfe);

                com.ExecuteNonQuery();
                com.Dispose();
                // Each call opens and closes its own connection, separate from the one used by the
                // loop.
                banco.close();
                banco = null;


                return true;
            }
            catch (Exception e)
            {
                Logs.addLog("ThreadDownloadNfeManifestada", "updateSucessDownloadNFe()", e.Message, chnfe);
                return false;
            }
        }
        /// <summary>
        /// Records a completed download on the resnfe row of chnfe: datadownload is set to now,
        /// which takes the row out of the loop's selection, and the extracted procNFe is stored
        /// with the request and the full return. Returns true after the update runs, and false
        /// after logging when it throws.
        /// </summary>
        public static bool updateSucessDownloadNFe( string chnfe, int cstat, string xMotivo, string xmlDownloadNFe, string procnfedownload, string xmlretDownloadNFe )
        {
            try
            {
                Configs c = Configs.getConfs();
                Mysql banco = new Mysql(c.servidor_, System.Convert.ToString(c.portaBanco_), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);
                //update correspondente
                string strSql = " update resnfe set datadownload = ?, cstatdownload = ?, xmotivodownload = ?,  xmldownload = ?, procnfedownload = ?, xmlretdownload = ?  where chnfe = ? ";

                OdbcCommand com = banco.getStatement(strSql);

                // The seven values follow the order of the ? marks in strSql, with chnfe last for
                // the WHERE.
                com.Parameters.AddWithValue("@datadownload", DateTime.Now);
                com.Parameters.AddWithValue("@cstatdownload", cstat);
                com.Parameters.AddWithValue("@xmotivodownload", xMotivo);
                com.Parameters.AddWithValue("@xmldownload", xmlDownloadNFe);
                com.Parameters.AddWithValue("@procnfedownload", procnfedownload);
                com.Parameters.AddWithValue("@xmlretdownload", xmlretDownloadNFe);
                com.Parameters.AddWithValue("@chnfe", chnfe);

                com.ExecuteNonQuery();
                com.Dispose();
                banco.close();
                banco = null;


                return true;
            }
            catch (Exception e)
            {
                Logs.addLog("ThreadDownloadNfeManifestada", "updateSucessDownloadNFe()", e.Message, chnfe);
                return false;
            }
        }
    }
}
