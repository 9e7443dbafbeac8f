/*
 * Turns request files dropped in the configured input folder into CT-e distribution queries and
 * writes each answer back to the same folder. initThread calls initCTEDestinado again and again
 * while Sincronize.inExec() holds. Each pass lists the files ending in -consCTEDest.xml and sends
 * each file's XML, unchanged, to the CTeDistribuicaoDFe service. It signs the call with the
 * certificate configured for the CNPJ or CPF the file carries, then waits 15 seconds. A request
 * file is deleted only after its answer is in place, so a request that fails stays in the folder
 * and is sent again on a later pass.
 */
using BraroLio;
using Microsoft.VisualBasic;
using FileIO = Microsoft.VisualBasic.FileIO;
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Web.Services.Protocols;
using System.Xml;

namespace WeldeRen
{
    public class ThreadConsultaCTEDestinado
    {
        #region initThread()
        public static void initThread()
        {
            while (Sincronize.inExec())
            {
                initCTEDestinado();
            }
        }
        #endregion

        #region initCTEDestinado()

        public static void initCTEDestinado()
        {
            Configs c = null;
            Certificado cert = null;
            string file_cons = "-consCTEDest.xml";
            string file_ret = "-resCTEDest.xml";
            String caminhoErro = null;
            String xmlIn;
            string url = "";

            try
            {

                // Configs is read again on every pass, so a change to the input folder or the
                // proxy settings takes effect on the next pass.
                c = Configs.getConfs();

                //Verifica a cada 15 segundos se existe algum arquivo .xml na Pasta Input de Entrada.
                string[] nomeArquivos = Directory.GetFiles(c.dirInput_, "*" + file_cons);

                foreach (string arqConsCTEDest in nomeArquivos)
                {
                    try
                    {
                        // The path is kept outside the inner try so the catch can log which
                        // request file failed.
                        caminhoErro = arqConsCTEDest;

                        //carrega arquivo em uma variavel xml para retornar o cnpj do xml
                        XmlDocument xmldoc = new XmlDocument();
                        xmldoc.Load(arqConsCTEDest);
                        xmlIn = xmldoc.InnerXml;
                        XmlElement raiz = xmldoc.DocumentElement;
                        XmlNode cnpj = null;

                        // XmlNodeList gives null for an index past its end, and that is what lets
                        // the CPF fallback run. If the file has neither element, cnpj.FirstChild
                        // throws and the catch logs the file.
                        cnpj = raiz.GetElementsByTagName("CNPJ")[0];
                        if (cnpj == null)
                            cnpj = raiz.GetElementsByTagName("CPF")[0];

                        // FirstChild is the element's text node, so this is the bare identifier
                        // text. It picks the certificate and names the answer file.
                        string cnpjNfe = cnpj.FirstChild.InnerText;

                        cert = Configs.getConfigCNPJ(cnpjNfe);


                        CTeDistribuicaoDFe.CTeDistribuicaoDFe ws = new CTeDistribuicaoDFe.CTeDistribuicaoDFe();
                        string versaoXML = "";
                        X509Certificate2 certificado;
                        XmlNode retEnviNFe;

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

                        versaoXML = "55";
                        // The environment and state come from the certificate found for the file's
                        // identifier. The fixed 30 and "55" go to the lookup as they are, and the
                        // URL is kept for the error log.
                        url = WebAddr.getAddrWWW(cert.ambiente_, cert.uf_, 30, versaoXML);
                        ws.Url = url;

                        //carrega o certificado
                        certificado = null;
                        certificado = SignVerify.GetSelectedCertificate(cert.codCertificado_, cert);
                        ws.ClientCertificates.Add(certificado);
                        retEnviNFe = null;
                        ws.SoapVersion = SoapProtocolVersion.Soap12;
                        // SecurityProtocol is a process-wide setting. It is set before each call
                        // so this request goes out over TLS 1.2 whatever another thread set.
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                        //envia a nota no XML retorna o resultado no mesmo objeto
                        retEnviNFe = ws.cteDistDFeInteresse(xmldoc.DocumentElement.ParentNode);
                        //grava arquivo pra ser enviado pro cliente
                        string nomeArqRetLote = cnpjNfe + file_ret;
                        // The answer is written to a .tmp name first and renamed afterwards, so a
                        // reader of the folder never sees a half-written
                        // <identifier>-resCTEDest.xml. Two requests with the same identifier in
                        // one pass leave only the later answer.
                        fileXMLObj f = fileXMLObj.writeXmlFile(c.dirInput_ + "\\" + nomeArqRetLote + ".tmp", retEnviNFe.OuterXml);
                        // On a failed write the foreach ends here. This file and every file after
                        // it in the list wait for the next pass, and the current file is not
                        // deleted.
                        if (!f.ok_)
                            break;

                        // RenameFile does not replace an existing file, so an older answer under
                        // the final name is removed first.
                        if (FileIO.FileSystem.FileExists(c.dirInput_ + "\\" + nomeArqRetLote))
                            FileIO.FileSystem.DeleteFile(c.dirInput_ + "\\" + nomeArqRetLote);

                        FileIO.FileSystem.RenameFile(c.dirInput_ + "\\" + nomeArqRetLote + ".tmp", nomeArqRetLote);

                        //apaga o arquivo usado
                        File.Delete(arqConsCTEDest);

                    }
                    catch (Exception ex)
                    {
                        // Newlines are flattened so each log entry stays on one line.
                        string _erro = ex.Message.Replace('\n', ' ');
                        Logs.addLog("ThreadConsultaCTEDestinado", "initThread()", _erro, c, cert, caminhoErro + "\nurl " + url);
                        caminhoErro = null;
                        // A failed file adds a five-second pause before the next file in the list.
                        Thread.Sleep(1000 * 5);
                    }
                }

                Thread.Sleep(15000);
            }
            catch (System.Threading.ThreadInterruptedException)
            {
            }
            catch (Exception ex)
            {
                // A failing directory listing, as with a missing input folder, is logged and the
                // pass waits as usual instead of ending the thread.
                BraroLio.Logs.addLog("ThreadConsultaCTEDestinado", "initCTEDestinado()", ex.Message);
                // The pause has its own try because the outer catch cannot catch an interruption
                // thrown from inside itself.
                try
                {
                    Thread.Sleep(15000);
                }
                catch (ThreadInterruptedException)
                {
                }
            }
        }
        #endregion
    }
}
