/*
 * Sends distribution queries, read from *-consNFDest.xml files in the input folder, to the
 * NFeDistribuicaoDFe SOAP 1.2 service. Each query uses the certificate configured for the CNPJ or
 * CPF named in the request. Each reply is staged as .tmp and renamed to that number plus
 * -resNFDest.xml, and then the request file is deleted. initThread repeats passes while
 * BraroLio.Sincronize.inExec holds, and each pass ends with a 15-second wait.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Xml;

using System.Net;
using System.Security.Cryptography.X509Certificates;
using Microsoft.VisualBasic.FileIO;

using System.Web.Services.Protocols;

using WeldeRen.NFeDistribuicaoDFe;

namespace WeldeRen
{
    public class ThreadConsultaNFDestinada
    {

        public static void initThread()
        {
            while(BraroLio.Sincronize.inExec())
            {
                initNFDestinada();
            }
        }

        public static void initNFDestinada()
        {
            BraroLio.Configs confs = null;
            BraroLio.Certificado cert = null;
            String consNf = "-consNFDest.xml";
            String resNf = "-resNFDest.xml";
            String filename = null;
            String xmlstr = "";

            String urlTest = "";
            try
            {
                confs = BraroLio.Configs.getConfs();
                String[] arquivos = Directory.GetFiles(confs.dirInput_, "*" + consNf);
                foreach (String arquivo in arquivos)
                {
                    try
                    {
                        filename = arquivo;
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.Load(arquivo);
                        xmlstr = xmlDoc.InnerXml;

                        XmlElement root = xmlDoc.DocumentElement;

                        XmlNode node = null;
                        // The first CNPJ element anywhere under the root is taken, with the first
                        // CPF as fallback. If neither exists, node is null and the next line
                        // throws, sending the file to the catch below.
                        node = root.GetElementsByTagName("CNPJ")[0];
                        if (node == null)
                            node = root.GetElementsByTagName("CPF")[0];

                        // FirstChild is the element's text node, so this is the bare number that
                        // finds the certificate and names the reply file.
                        String cnpjOrCpf = node.FirstChild.InnerText;

                        cert = BraroLio.Configs.getConfigCNPJ(cnpjOrCpf);
                        NFeDistribuicaoDFe.NFeDistribuicaoDFe serv = new NFeDistribuicaoDFe.NFeDistribuicaoDFe();

                        if (confs.usaProxy_)
                        {
                            IWebProxy proxyObject = new WebProxy("http://" + confs.endProxy_ + ":" + confs.portaProxy_.ToString(), true);
                            NetworkCredential myNetworkCredential = new NetworkCredential(confs.userProxy_, confs.senhaProxy_);
                            proxyObject.Credentials = (ICredentials)myNetworkCredential;
                            serv.Proxy = proxyObject;
                        }

                        String uf = "55";
                        // The fixed 55 and a timeout of 20 go to the shared address lookup, and
                        // the certificate supplies the environment and the state.
                        urlTest = BraroLio.WebAddr.getAddrWWW(cert.ambiente_, cert.uf_, 20, uf);

                        serv.Url = urlTest;

                        X509Certificate2 x509 = null;
                        x509 = BraroLio.SignVerify.GetSelectedCertificate(cert.codCertificado_, cert);
                        serv.ClientCertificates.Add(x509);

                        XmlNode resn = null;
                        serv.SoapVersion = SoapProtocolVersion.Soap12;
                        // This setting is process-wide, so it also applies to connections made by
                        // other threads.
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                        resn = serv.nfeDistDFeInteresse(xmlDoc.DocumentElement.ParentNode);

                        // Replies to requests with the same CNPJ or CPF share one file name, so a
                        // later reply in the same pass replaces an earlier one that is still
                        // present.
                        String fileRet = cnpjOrCpf + resNf;

                        BraroLio.fileXMLObj arqret = BraroLio.fileXMLObj.writeXmlFile(confs.dirInput_ + "\\" + fileRet + ".tmp", resn.OuterXml);
                        // A write failure ends the pass, which still waits 15 seconds before
                        // initThread starts a new one; the request file is kept.
                        if (!arqret.ok_)
                            break;

                        if (FileSystem.FileExists(confs.dirInput_ + "\\" + fileRet))
                            FileSystem.DeleteFile(confs.dirInput_ + "\\" + fileRet);

                        FileSystem.RenameFile(confs.dirInput_ + "\\" + fileRet + ".tmp", fileRet);
                        File.Delete(arquivo);

                        continue;
                    }
                    catch (Exception ex)
                    {
                        // The message is flattened to one line and logged with the file path and
                        // the URL tried. The request file stays, and the next file is handled
                        // after 5 seconds. An interrupt during that wait ends the pass.
                        String exMsg = ex.Message.Replace('\n', ' ');
                        BraroLio.Logs.addLog("ThreadConsultaNFDestinada", "initThread()", exMsg, confs, cert, filename + "\nurl " + urlTest);
                        filename = null;
                        Thread.Sleep(5000);
                    }
                }

                // An interrupt here is caught by the first handler below and ends the pass without
                // logging.
                Thread.Sleep(15000);
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (Exception ex)
            {
                // A failing directory listing, as with a missing input folder, is logged and the
                // pass waits as usual instead of ending the thread.
                BraroLio.Logs.addLog("ThreadConsultaNFDestinada", "initNFDestinada()", ex.Message);
                try
                {
                    Thread.Sleep(15000);
                }
                catch (ThreadInterruptedException)
                {
                }
            }
        }
    }
}
