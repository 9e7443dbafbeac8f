/*
 * Polls the configured input directory for request files ending in "-consNFDest.xml" and sends
 * each one to the web service for destined invoice queries. For each file, the request's CNPJ or
 * CPF selects the certificate settings, and those settings give the service address, UF code and
 * client certificate. The response is written as a ".tmp" file and then renamed to the final name.
 * The request file is deleted only after that rename. A failure on one file is logged and followed
 * by a five-second pause, and processing then moves to the next file.
 */
using System;
using System.Xml;
using System.Threading;
using System.Security.Cryptography.X509Certificates;

namespace WeldeRen
{
    public class ThreadConsultaNFDestinada_old
    {
        /// <summary>
        /// Repeats scan passes as long as inExec() reports true, and checks it again after each
        /// pass.
        /// </summary>
        public static void initThread()
        {
            while (BraroLio.Sincronize.inExec())
            {
                initNFDestinada();
            }
        }

        public static void initNFDestinada()
        {
            BraroLio.Configs c = null;
            BraroLio.Certificado certificado = null;
            string consNFDest = "-consNFDest.xml";
            string resNFDest = "-resNFDest.xml";

            string arquivo = null;
            string xmlIn = null;
            string url_ = "";

            try
            {
                // Each pass starts with a five-second wait, which sets the polling interval.
                Thread.Sleep(5000);
                c = BraroLio.Configs.getConfs();
                string[] arqs = System.IO.Directory.GetFiles(c.dirInput_, "*" + consNFDest);
                for (int i = 0; i < arqs.Length; i++)
                {
                    try
                    {
                        arquivo = arqs[i];
                        var doc = new XmlDocument();
                        doc.Load(arqs[i]);

                        xmlIn = doc.InnerXml;
                        XmlElement root = doc.DocumentElement;
                        XmlNode node = null;

                        node = root.GetElementsByTagName("CNPJ")[0];

                        if (node == null)
                            node = root.GetElementsByTagName("CPF")[0];

                        string id = node.FirstChild.InnerText;
                        certificado = BraroLio.Configs.getConfigCNPJ(id);

                        WeldeRen.NfeConsultaDest.NfeConsultaDest wseven = new WeldeRen.NfeConsultaDest.NfeConsultaDest();

                        if (c.usaProxy_)
                        {
                            System.Net.IWebProxy wp = new System.Net.WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_, true);
                            System.Net.NetworkCredential credentials = new System.Net.NetworkCredential(c.userProxy_, c.senhaProxy_);
                            wp.Credentials = credentials;
                            wseven.Proxy = wp;
                        }

                        string modelo_ = "55";

                        url_ = BraroLio.WebAddr.getAddrWWW(certificado.ambiente_, certificado.uf_, BraroLio.Webservices.NFeConsultaDestinadas, modelo_);
                        wseven.Url = url_;

                        X509Certificate2 x509 = null;
                        x509 = BraroLio.SignVerify.GetSelectedCertificate(certificado.codCertificado_, certificado);
                        wseven.ClientCertificates.Add(x509);

                        XmlNode xmlRet = null;

                        WeldeRen.NfeConsultaDest.nfeCabecMsg cab = new WeldeRen.NfeConsultaDest.nfeCabecMsg();
                        cab.cUF = Convert.ToString(BraroLio.WebAddr.getCodUf(certificado.uf_));
                        cab.versaoDados = "1.01";
                        wseven.nfeCabecMsgValue = cab;

                        // The root's parent is the XmlDocument itself, so the whole loaded request
                        // is sent.
                        xmlRet = wseven.nfeConsultaNFDest(doc.DocumentElement.ParentNode);

                        // For example, id "123" gives "123-resNFDest.xml".
                        string nomeAr = id + resNFDest;

                        BraroLio.fileXMLObj result = BraroLio.fileXMLObj.writeXmlFile(c.dirInput_ + "\\" + nomeAr + ".tmp", xmlRet.OuterXml);
                        // This ends the entire pass, not only this file. The request file stays in
                        // place and is read again on the next pass.
                        if (!result.ok_)
                            return;

                        // RenameFile refuses an existing target, so an older response for the same
                        // id is removed first.
                        if (Microsoft.VisualBasic.FileIO.FileSystem.FileExists(System.IO.Path.Combine(c.dirInput_, nomeAr)))
                            Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(System.IO.Path.Combine(c.dirInput_, nomeAr));

                        Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(System.IO.Path.Combine(c.dirInput_, nomeAr + ".tmp"), nomeAr);

                        System.IO.File.Delete(arqs[i]);
                    }
                    catch (System.Exception error)
                    {
                        // Newlines are flattened so the message stays on one log line.
                        string send = error.Message.Replace('\n', ' ');
                        BraroLio.Logs.addLog("ThreadConsultaNFDestinada", "initThread()", send, c, certificado, arquivo + "\nurl " + url_);
                        // Cleared so the next file's failure is not logged under this file's name.
                        arquivo = null;
                        Thread.Sleep(5000);
                    }
                }
            }
            catch (ThreadInterruptedException)
            {
            }
        }
    }
}
