/*
 * Polls the database for MDF-e documents awaiting a protocol consultation. For each one it sends a
 * situation query for the access key to the consultation web service, using the emitter's
 * certificate, and stores the returned cStat, xMotivo and full response. initThread repeats
 * initConsultaProtocoloMDF while Sincronize.inExec() is true, pausing 15 seconds after a full
 * batch or 5 seconds after an error. The query is not signed, and every status returned is written
 * back without branching.
 */
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

using System.Windows.Forms;
using System.Xml;
using WeldeRen.MDFeConsulta;

using BraroLio;

namespace WeldeRen.MDF
{
    public class ThreadConsultaProtocoloMDF
    {
        public static void initThread()
        {
            while (Sincronize.inExec())
            {
                initConsultaProtocoloMDF();
            }
        }
        /// <summary>
        /// Locals sit outside the try so the catch can report the key and CNPJ of the item that
        /// failed; any failure ends the pass for all remaining items.
        /// </summary>
        public static void initConsultaProtocoloMDF()
        {
            Configs c = Configs.getConfs();
            Certificado certificado = null;
            string chaveAcesso = "";
            XmlDocument doc = new XmlDocument();
            string cnpjEmit = "", docXml = "";
            int tpAmbiente = 2;
            string versao = "3.00";            
            string endereco = "";
            XmlNode retorno = null;
            XmlNode cabec = null;
            string ret = "";


            try
            {
                XmlList xmlstr = dbMDFE.getAllToConsultaProtocolo();
                if (!xmlstr.isOK()) throw new Exception(xmlstr.getErro());

                foreach (string s in xmlstr.getXML())
                {
                    doc.InnerXml = s;
                    chaveAcesso = doc.GetElementsByTagName("infMDFe")[0].Attributes.GetNamedItem("Id").InnerText;
                    versao = "3.00";
                    tpAmbiente = Convert.ToInt32(doc.GetElementsByTagName("tpAmb")[0].InnerText);
                    XmlNode emitNode = doc.GetElementsByTagName("emit")[0];
                    // The first child of emit is taken as the CNPJ, so this depends on CNPJ being
                    // the first element under emit.
                    cnpjEmit = emitNode.FirstChild.InnerText;

                    certificado = Configs.getConfigCNPJ(cnpjEmit);
                    if (certificado == null) throw new Exception("Certificado Inexistente");

                    // The key is sent without its "MDFe" prefix, and the declaration becomes part
                    // of the document, so it is carried in the request body.
                    docXml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                        "<consSitMDFe xmlns=\"http://www.portalfiscal.inf.br/mdfe\" versao=\"" + versao + "\">" +
                        "<tpAmb>" + tpAmbiente + "</tpAmb>" +
                        "<xServ>CONSULTAR</xServ>" +
                        "<chMDFe>" + chaveAcesso.Replace("MDFe", "") + "</chMDFe></consSitMDFe>";

                    doc.InnerXml = docXml;

                    //serviço
                    endereco = WebAddrMdf.getAddrWWW(4, Convert.ToInt32(tpAmbiente));

                    X509Certificate2 certificate = null;

                    certificate = SignVerify.GetSelectedCertificate(certificado.codCertificado_, certificado);

                    // The root element's parent is the XmlDocument, so the whole query document
                    // becomes the request body.
                    cabec = doc.DocumentElement.ParentNode;

                    //---- faça sua conexão
                    MDFeConsulta.MDFeConsulta ws = new MDFeConsulta.MDFeConsulta();

                    if (c.usaProxy_)
                    {
                        // Local addresses bypass the proxy because of the second argument.
                        IWebProxy proxy = new WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
                        NetworkCredential ioCredential = new NetworkCredential(c.userProxy_, c.senhaProxy_);
                        proxy.Credentials = ioCredential;
                        ws.Proxy = proxy;
                    }
                    ws.Url = endereco;
                    ws.PreAuthenticate = true;
                    ws.ClientCertificates.Add(certificate);
                    mdfeCabecMsg cabMsg = new mdfeCabecMsg();
                    // cUF in the header comes from the certificate's configured UF rather than
                    // from the document.
                    cabMsg.cUF = Convert.ToString(WebAddr.getCodUf(certificado.uf_));
                    cabMsg.versaoDados = versao;
                    ws.mdfeCabecMsgValue = cabMsg;
                    retorno = ws.mdfeConsultaMDF(cabec);
                    XmlDocument ret1 = new XmlDocument();
                    ret1.InnerXml = retorno.OuterXml;
                    String cStat = ret1.GetElementsByTagName("cStat")[0].InnerText;
                    string motivo = ret1.GetElementsByTagName("xMotivo")[0].InnerText;

                    // The service's cStat and xMotivo are stored exactly as received, together
                    // with the full response, for every outcome.
                    ret = dbMDFE.updateRetornoRetConsSitMDF(chaveAcesso.Replace("mdfe", ""), cStat, motivo, ret1.InnerXml);
                    if (ret != null) throw new Exception(ret);

                }

                Thread.Sleep(15000);
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (Exception e)
            {
                string erro = e.Message.Replace('\n', ' ');

                // Newlines become spaces before the message is logged and stored as the error of
                // the key being processed, which is empty if the failure came before the first
                // item.
                Logs.addLog("ThreadConsultaProtocoloMDF", "initConsultaProtocoloMDF()", erro + "\n" + "cnpjEmitente " + cnpjEmit, chaveAcesso);
                dbMDFE.updateErroGenericoMDFe(chaveAcesso.Replace("MDfe", ""), erro);
                Thread.Sleep(5000);
            }
        }
    }
}
