/*
 * Polls the database for MDF-e documents queued for cancellation and handles each one in turn. For
 * each document it builds a cancellation event, signs it with the emitter's certificate, stores
 * it, sends it to the event reception web service and writes back the outcome. initThread repeats
 * initCancelamentoMDF while Sincronize.inExec() is true, and each pass pauses 15 seconds after
 * finishing its batch or 5 seconds after any error. The event is built from the stored MDF-e XML
 * (key, CNPJ, UF, environment), the stored consultation receipt (protocol) and the stored
 * cancellation reason, and the cStat of the service response decides which status is recorded.
 */
using System;
using System.Threading;
using System.Xml;
using BraroLio;
using WeldeRen.MDFeRecepcaoEvento;
using System.Security.Cryptography.X509Certificates;
using System.Net;

namespace WeldeRen.MDF
{
    public class ThreadCancelamentoMDF
    {
        /// <summary>
        /// Returns only once Sincronize.inExec() is false; an interrupted sleep inside a pass is
        /// swallowed there, so the condition is checked again right after.
        /// </summary>
        public static void initThread()
        {
            while (Sincronize.inExec())
            {
                initCancelamentoMDF();
            }
        }

        /// <summary>
        /// Runs one pass over the whole queue; locals are declared outside the try so the catch can
        /// log and flag the key and CNPJ of the item being handled when the failure happened, and
        /// they stay empty if it failed before the first item.
        /// </summary>
        public static void initCancelamentoMDF()
        {
            Configs c = Configs.getConfs();
            Certificado certificado = null;
            string chaveAcesso = "";
            XmlDocument doc = new XmlDocument();
            XmlDocument docRetConsulta = new XmlDocument();
            string cnpjEmit = "";
            string uf = "";
            string docXml = "";
            int tpAmbiente = 2;
            string versao = "3.00";
            string endereco = "";
            XmlNode retorno = null;
            XmlNode cabec = null;
            string ret = "";
            string idevCanc = "";
            string idLote = "";
            string nProt = "";
            XmlList res = null;

            try
            {
                XmlList xmlstr = dbMDFE.getAllMDfToCancelamento();
                if (!xmlstr.isOK()) throw new Exception(xmlstr.getErro());

                // Any exception thrown for one item ends the pass, so later items in the batch
                // wait until the next pass fetches the queue again.
                foreach (string s in xmlstr.getXML())
                {
                    doc.InnerXml = s;
                    // The Id attribute keeps its "MDFe" prefix here; the prefix is stripped
                    // wherever the bare key is written into the event.
                    chaveAcesso = doc.GetElementsByTagName("infMDFe")[0].Attributes.GetNamedItem("Id").InnerText;

                    // Only direct children of emit are scanned, taking CNPJ and the UF nested in
                    // enderEmit; the CNPJ selects the certificate and the UF becomes cOrgao.
                    XmlNode emitNode = doc.GetElementsByTagName("emit")[0];
                    foreach (XmlNode emitN in emitNode.ChildNodes)
                    {
                        switch (emitN.Name)
                        {
                            case "CNPJ":
                                cnpjEmit = emitN.InnerText;
                                break;
                            case "enderEmit":
                                foreach (XmlNode enderN in emitN.ChildNodes)
                                {
                                    switch (enderN.Name)
                                    {
                                        case "UF":
                                            uf = enderN.InnerText;
                                            break;
                                    }
                                }
                                break;
                        }
                    }

                    versao = "3.00";
                    tpAmbiente = Convert.ToInt32(doc.GetElementsByTagName("tpAmb")[0].InnerText);

                    XmlList retornoStr = dbMDFE.obtemXmlRetConsReciMDFe(chaveAcesso);
                    if (!retornoStr.isOK()) throw new Exception(retornoStr.getErro());
                    // Only the first row of the stored receipt is read, and its nProt is cited in
                    // the event as the protocol being cancelled.
                    docRetConsulta.InnerXml = retornoStr.getXML()[0].ToString();
                    nProt = docRetConsulta.GetElementsByTagName("nProt")[0].InnerText;

                    // Example: Id "MDFe123" gives idLote "ID11011112301", made of "ID", the 110111
                    // event type, the bare key and the sequence 01, matching tpEvento and
                    // nSeqEvento below; idevCanc is the same value with a leading '#'.
                    idLote = "ID110111" + chaveAcesso.Replace("MDFe", "") + "01";
                    idevCanc = "#" + idLote;

                    res = dbMDFE.getMotivoCancelamentoMDF(chaveAcesso);
                    if (!res.isOK()) throw new Exception(res.getErro());

                    certificado = Configs.getConfigCNPJ(cnpjEmit);
                    if (certificado == null) throw new Exception("Certificado Inexistente");

                    // dhEvento is local time with its UTC offset, for example a value ending in
                    // -03:00; only the justification text is XML-escaped, while the other values
                    // are concatenated into the markup as they are.
                    docXml = "<eventoMDFe xmlns=\"http://www.portalfiscal.inf.br/mdfe\" versao=\"" + versao + "\">" + "<infEvento Id =\"" + idLote + "\">" +
                        "<cOrgao>" + dbMDFE.convertCodUFtoInt(uf).ToString() + "</cOrgao>" +
                        "<tpAmb>" + tpAmbiente.ToString() + "</tpAmb>" +
                        "<CNPJ>" + cnpjEmit + "</CNPJ>" +
                        "<chMDFe>" + chaveAcesso.Replace("MDFe", "") + "</chMDFe>" +
                        "<dhEvento>" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz") + "</dhEvento>" +
                        "<tpEvento>110111</tpEvento>" +
                        "<nSeqEvento>01</nSeqEvento>" +
                        "<detEvento versaoEvento=\"" + versao + "\">" +
                        "<evCancMDFe><descEvento>Cancelamento</descEvento><nProt>" + nProt + "</nProt><xJust>" + System.Security.SecurityElement.Escape(res.getXML()[0].ToString()) + "</xJust></evCancMDFe></detEvento></infEvento></eventoMDFe>";

                    // The event replaces the MDF-e in doc, so doc is signed in place and later
                    // sent as the request body.
                    doc.InnerXml = docXml;
                    SignVerify.SignXML(doc, certificado.codCertificado_, idevCanc, certificado.senhaCertificado_, certificado);
                    docXml = doc.InnerXml;
                    // The stored copy is the signed event without the UTF-8 declaration, and it is
                    // saved before the service call, so it stays stored even if the request then
                    // fails.
                    docXml = docXml.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", "");

                    ret = dbMDFE.updateXmlevCancMDFe(chaveAcesso, docXml);
                    if (ret != null) throw new Exception(ret);

                    //serviço
                    endereco = WebAddrMdf.getAddrWWW(3, Convert.ToInt32(tpAmbiente));

                    X509Certificate2 certificate = null;

                    certificate = SignVerify.GetSelectedCertificate(certificado.codCertificado_, certificado);

                    // The parent of the root element is the XmlDocument itself, so the whole
                    // signed document is passed to the service.
                    cabec = doc.DocumentElement.ParentNode;

                    MDFeRecepcaoEvento.MDFeRecepcaoEvento ws = new MDFeRecepcaoEvento.MDFeRecepcaoEvento();

                    if (c.usaProxy_)
                    {
                        // The second argument makes local addresses bypass the proxy.
                        IWebProxy proxy = new WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
                        NetworkCredential ioCredential = new NetworkCredential(c.userProxy_, c.senhaProxy_);
                        proxy.Credentials = ioCredential;
                        ws.Proxy = proxy;
                    }

                    ws.Url = endereco;
                    ws.PreAuthenticate = true;
                    ws.ClientCertificates.Add(certificate);
                    mdfeCabecMsg cabMsg = new mdfeCabecMsg();
                    // cUF in the header comes from the certificate's configured UF, while cOrgao
                    // in the event comes from the emitter UF in the document.
                    cabMsg.cUF = Convert.ToString(WebAddr.getCodUf(certificado.uf_));
                    cabMsg.versaoDados = versao;
                    ws.mdfeCabecMsgValue = cabMsg;
                    retorno = ws.mdfeRecepcaoEvento(cabec);
                    XmlDocument ret1 = new XmlDocument();
                    ret1.InnerXml = retorno.OuterXml;

                    String cStat = ret1.GetElementsByTagName("cStat")[0].InnerText;
                    string motivo = ret1.GetElementsByTagName("xMotivo")[0].InnerText;

                    // Both 135 and 136 are recorded as status 101 with a fixed cancellation
                    // message in place of the service's own text; the full response XML is stored
                    // in either branch.
                    if ((cStat.Equals("135")) || (cStat.Equals("136")))
                    {
                        cStat = "101";
                        motivo = "CANCELAMENTO DE MDF-E HOMOLOGADO";
                        ret = dbMDFE.updateRetornoevCancMDFe(chaveAcesso.Replace("mdfe", ""), cStat, motivo, ret1.InnerXml);
                        if (ret != null) throw new Exception(ret);
                    }
                    else
                    {
                        // Any other cStat puts the document back to status 100 with the
                        // authorized-use message and then records the returned code and reason as
                        // a generic error.
                        ret = dbMDFE.updateRetornoevCancMDFe(chaveAcesso.Replace("mdfe", ""), "100", "AUTORIZADO O USO", ret1.InnerXml);
                        if (ret != null) throw new Exception(ret);
                        ret = dbMDFE.updateErroGenericoMDFe(chaveAcesso.Replace("MDfe", ""), "TENTATIVA DE CANCELAMENTO - " + cStat + "-" + motivo);
                        if (ret != null) throw new Exception(ret);
                    }
                }

                Thread.Sleep(15000);
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (Exception e)
            {
                // Newlines are flattened to spaces before the message is logged and stored against
                // the key of the item that failed.
                string erro = e.Message.Replace('\n', ' ');

                Logs.addLog("ThreadCancelamentoMDF", "initCancelamentoMDF()", erro + "\n" + "cnpjEmitente " + cnpjEmit, chaveAcesso);
                dbMDFE.updateErroGenericoMDFe(chaveAcesso.Replace("MDfe", ""), erro);
                // The 5 second pause after an error lets the next pass retry sooner than the
                // normal 15 seconds.
                Thread.Sleep(5000);
            }
        }
    }
}
