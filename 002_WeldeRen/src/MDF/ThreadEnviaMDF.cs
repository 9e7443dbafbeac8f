/*
 * Sends pending MDF-e documents for authorization in a polling loop. Each pass reads unsent
 * documents from dbMDFE, wraps each one in an MDFe root and adds an infMDFeSupl QR-code block. It
 * signs the result with the emitter's certificate, stores the signed XML, wraps it in an enviMDFe
 * batch and posts it to the reception web service. The returned cStat and xMotivo are then stored.
 * initThread repeats the pass while Sincronize.inExec() is true, sleeping 15 seconds after a full
 * pass and 5 seconds after an exception, which also stops the rest of that batch.
 */
using System;
using System.ServiceProcess;
using System.Xml;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Data.SqlClient;
using BraroLio;

namespace WeldeRen.MDF
{
    public class ThreadEnviaMDF
    {
        /// <summary>
        /// No delay is needed here, because initEnviMDF sleeps before returning.
        /// </summary>
        public static void initThread()
        {
            while (Sincronize.inExec())
            {
                initEnviMDF();
            }
        }


        public static void initEnviMDF()
        {
            Configs c = Configs.getConfs();
            Certificado certificado = null;
            string chaveMDFe = "";
            XmlDocument documentoXML = new XmlDocument();
            string cnpjEmitente = "";
            string request = "";
            string enderecoWS = "";
            int tpAmb = 2;
            string versaoLayout = "3.00";
            XmlNode responseNode = null;
            XmlNode cloneNode = null;
            string msg = "";

            try
            {
                 
                // Obtem a nota para enviar
                XmlList listEnvi = dbMDFE.getAllMDfToEnvio();
                // A failed query aborts the pass before any document is read; the catch block then
                // logs an empty key.
                if (!listEnvi.isOK()) throw new Exception(listEnvi.getErro());

                // Each stored string holds MDF-e content without its root element, so the code
                // adds an MDFe root in the portal namespace before parsing.
                foreach (string xml in listEnvi.getXML()) {

                    // Seta o XML
                    documentoXML.InnerXml = "<MDFe xmlns=\"http://www.portalfiscal.inf.br/mdfe\">" + xml + "</MDFe>";

                    // Separa alguns dados do MDFe a ser assinado
                    chaveMDFe = documentoXML.GetElementsByTagName("infMDFe")[0].Attributes.GetNamedItem("Id").InnerText;
                    versaoLayout = "3.00";
                    XmlNode dadosemit = documentoXML.GetElementsByTagName("emit")[0];
                    // The CNPJ is taken from the first child of emit, so this depends on CNPJ
                    // being the first element there.
                    cnpjEmitente = dadosemit.FirstChild.InnerText;
                    // The null check happens later, just before signing, after the QR block has
                    // been built.
                    certificado = Configs.getConfigCNPJ(cnpjEmitente);
                    tpAmb = Convert.ToInt32(documentoXML.GetElementsByTagName("tpAmb")[0].InnerText);
                    XmlNodeList mdfe = documentoXML.GetElementsByTagName("MDFe");
                    XmlNodeList mdfeInf = documentoXML.GetElementsByTagName("infMDFe");

                    // Both new elements are created in the MDF-e namespace so that they match
                    // their parent. The block is inserted directly after infMDFe as a child of the
                    // root.
                    XmlElement qrCode = documentoXML.CreateElement("infMDFeSupl", "http://www.portalfiscal.inf.br/mdfe");
                    qrCode.RemoveAllAttributes();
                    var qr = documentoXML.CreateElement("qrCodMDFe", "http://www.portalfiscal.inf.br/mdfe");
                    qr.Attributes.RemoveAll();
                    // The key is uppercased and "MDFE" is removed, so Id "MDFe3519..." gives
                    // "3519...", followed by the tpAmb value.
                    qr.InnerText = "https://dfe-portal.svrs.rs.gov.br/mdfe/qrCode?chMDFe=" + chaveMDFe.ToUpper().Replace("MDFE", "") + "&tpAmb=" + tpAmb;
                    qrCode.AppendChild(qr);
                    mdfe[0].InsertAfter(qrCode, mdfeInf[0]);


                    // "#" plus the infMDFe Id is the signature reference, which ties the signature
                    // to that element.
                    enderecoWS = "#" + chaveMDFe;
                    // Assina o MDFe
                    if (certificado == null) throw new Exception("Certificado Inexistente");
                    SignVerify.SignXML(documentoXML, certificado.codCertificado_, enderecoWS, certificado.senhaCertificado_, certificado);

                    request = documentoXML.InnerXml;
                    // The declaration is removed so that the signed MDFe can be stored and then
                    // embedded inside the enviMDFe batch.
                    request = request.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", "");
                    msg = dbMDFE.updateXmlAssinadoMDFe(chaveMDFe.Replace("MDfe", ""), request);
                    // A non-null return from dbMDFE is treated as error text.
                    if (msg != null) throw new Exception(msg);

                    // Envia o lote com 1 MDFe1
                    // monta lote
                    var dataHoje = DateTime.Today;
                    // The date parts are concatenated without zero padding, so month 3 and day 7
                    // contribute "37". DateTime.Today has a zero time, so Hour, Minute, Second and
                    // Millisecond each add "0".
                    string idLote = Convert.ToString(dataHoje.Year) + Convert.ToString(dataHoje.Month) +
                                    Convert.ToString(dataHoje.Day) + Convert.ToString(dataHoje.Hour) +
                                    Convert.ToString(dataHoje.Minute) + Convert.ToString(dataHoje.Second) +
                                    Convert.ToString(dataHoje.Millisecond);
                    // The batch holds the declaration, idLote and exactly one signed MDFe.
                    request = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + "<enviMDFe xmlns=\"http://www.portalfiscal.inf.br/mdfe\" versao=\"" + versaoLayout + "\"><idLote>" + idLote + "</idLote>" + request + "</enviMDFe>";
                    // salva Arquivo
                    documentoXML.InnerXml = request;
                    // A copy is saved as key plus "-mdfe.xml" in dirInput_ only when
                    // removeArqTemps_ is false.
                    if(!c.removeArqTemps_)
                       documentoXML.Save(c.dirInput_ + "\\" + chaveMDFe + "-mdfe.xml");
                    // Envia o lote com 1 MDF para o SEFAZ
                    // Pega a URL para consumir o serviço WEB
                    enderecoWS = WebAddrMdf.getAddrWWW(1, Convert.ToInt32(tpAmb));
                    // Conecta com o serviço WEB
                      X509Certificate2 X509Cert = null;
                      // The client certificate is the one that matches the signing certificate.
                      X509Cert = SignVerify.GetSelectedCertificate(certificado.codCertificado_, certificado);

                    // Passing the parent of DocumentElement sends the whole enviMDFe document.
                    responseNode = documentoXML.DocumentElement.ParentNode;
                    WeldeRen.MDFeRecepcao.MDFeRecepcao recepcao = new WeldeRen.MDFeRecepcao.MDFeRecepcao();
                    if (c.usaProxy_)
                    {
                        // The proxy is built from host, port and credentials in the configuration.
                        WebProxy myProxy = new WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true); NetworkCredential myNetworkCredential = new NetworkCredential(c.userProxy_, c.senhaProxy_); myProxy.Credentials = myNetworkCredential;
                        recepcao.Proxy = myProxy;
                    }
                    recepcao.Url = enderecoWS;
                    recepcao.PreAuthenticate = true;
                    recepcao.ClientCertificates.Add(X509Cert);
                    WeldeRen.MDFeRecepcao.mdfeCabecMsg cUF = new WeldeRen.MDFeRecepcao.mdfeCabecMsg();
                    // The cUF header is taken from the certificate's UF.
                    cUF.cUF = Convert.ToString(WebAddr.getCodUf(certificado.uf_));
                    cUF.versaoDados = versaoLayout;
                    recepcao.mdfeCabecMsgValue = cUF;

                    cloneNode = recepcao.mdfeRecepcaoLote(responseNode);
                    
                    XmlDocument doc = new XmlDocument();
                    doc.InnerXml = cloneNode.OuterXml;
                    // Only the first cStat and xMotivo are read; if either is missing, the
                    // exception goes to the catch block.
                    string cStat = doc.GetElementsByTagName("cStat")[0].InnerText;
                    string xMotivo = doc.GetElementsByTagName("xMotivo")[0].InnerText;
                    // The response is stored for every cStat value; no status code is treated
                    // specially here.
                    msg = dbMDFE.updateRetornoEnviMDFe(chaveMDFe.Replace("mdfe", ""), cStat, xMotivo, doc.InnerXml);
                    if (msg != null) throw new Exception(msg);
                    

                }
               

                // Pausa antes de começar tudo novamente
                Thread.Sleep(15000);
            }
            catch (ThreadInterruptedException) { }
            catch (Exception e)
            {
                                
                // Newlines are flattened so the message stays on one log line.
                string mensagemErro = e.Message.Replace('\n', ' ');
                Logs.addLog("ThreadEnviaMDF", "initEnviMDF()", mensagemErro + "\ncnpjEmitente " + cnpjEmitente, chaveMDFe);
                // The return value is not checked, so a failure to record the error does not throw
                // again.
                BraroLio.dbMDFE.updateErroGenericoMDFe(chaveMDFe.Replace("MDfe", ""), mensagemErro);
                // The shorter pause after an exception speeds up the retry.
                Thread.Sleep(5000);
            }
        }
    }
}
