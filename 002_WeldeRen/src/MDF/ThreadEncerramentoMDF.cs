/*
 * Closes pending MDF-e documents in a polling loop. Each pass reads the documents queued for
 * closing from dbMDFE and takes the emitter's CNPJ, UF and tpAmb from each one. It builds an event
 * XML around the stored event detail, signs and stores it, then sends it with the emitter's
 * certificate to the event web service and writes the returned status back. initThread repeats
 * initEncerramentoMDF while Sincronize.inExec() is true. Locals are reused across documents, so
 * the catch block logs and flags the key of the document that was being processed when the
 * exception occurred.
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
    public class ThreadEncerramentoMDF
    {
        /// <summary>
        /// The loop has no delay of its own, because each call to initEncerramentoMDF ends with its
        /// own 15-second or 5-second sleep.
        /// </summary>
        public static void initThread()
        {
            while (Sincronize.inExec())
            {
                initEncerramentoMDF();
            }
        }


        /// <summary>
        /// Handles one batch. An exception stops the rest of the batch, and the remaining documents
        /// wait for the next pass.
        /// </summary>
        public static void initEncerramentoMDF()
        {
            Configs c = Configs.getConfs();
            Certificado certificado = null;
            string chaveNfe = "";
            XmlDocument documentoXML1 = new XmlDocument();
            XmlDocument documentoXML2 = new XmlDocument();
            string enderecoWS = "";
            string cnpjEmitente = "";
            string ufEmitente = "";
            string request = "";
            // Overwritten for each document from its tpAmb element; the 2 here is only an initial
            // value.
            int tpAmb = 2;
            string versaoLayout = "3.00";
            XmlNode responseNode = null;
            XmlNode cloneNode = null;
            string idLote = "";
            string msg = "";
            try
            {
                XmlList listEnc = dbMDFE.getAllMDfToEncerramento();

                // A failed query aborts the pass before any document is read, so chaveNfe is still
                // empty when the catch block logs it.
                if (!listEnc.isOK()) throw new Exception(listEnc.getErro());

                foreach (string xml in listEnc.getXML()) {

                    // Separa os dados do MDFe a ser encerrado
                    documentoXML1.InnerXml = xml;
                    // The Id attribute of infMDFe serves as the key. The "MDFe" prefix is removed
                    // wherever the bare key is needed, for example "MDFe3519..." becomes
                    // "3519...".
                    chaveNfe = documentoXML1.GetElementsByTagName("infMDFe")[0].Attributes.GetNamedItem("Id").InnerText;

                    XmlNode dadosInfMDFe = documentoXML1.GetElementsByTagName("emit")[0];
                    // Only the direct CNPJ child and the UF inside enderEmit are read; any other
                    // children of emit are ignored.
                    foreach (XmlNode dados in dadosInfMDFe.ChildNodes)
                    {
                        switch (dados.Name)
                        {
                            case "CNPJ":
                                cnpjEmitente = dados.InnerText;
                                break;
                            case "enderEmit":
                                foreach (XmlNode dados2 in dados.ChildNodes)
                                {
                                    switch (dados2.Name)
                                    {
                                        case "UF":
                                            ufEmitente = dados2.InnerText;
                                            break;
                                    }
                                }
                                break;
                        }
                    }

                    versaoLayout = "3.00";
                    // tpAmb goes into the event body and also selects the web service address
                    // below. A non-numeric value throws and is handled by the catch block.
                    tpAmb = Convert.ToInt32(documentoXML1.GetElementsByTagName("tpAmb")[0].InnerText);


                    //Obtem dados do evento de encerramento
                    XmlList res = dbMDFE.obtemXmlEvEncMDFe(chaveNfe);
                    if (!res.isOK()) throw new Exception(res.getErro());
                    // The first entry is inserted verbatim as the detEvento content, so it must
                    // already be a well-formed XML fragment.
                    string justCanc = res.getXML()[0];


                    // The event Id is the prefix, the bare key and a fixed "01" sequence, for
                    // example "MDFe3519..." gives "ID1101123519...01". The same Id prefixed with
                    // "#" is the reference given to SignXML, which ties the signature to this
                    // infEvento.
                    idLote = "ID110112" + chaveNfe.Replace("MDFe", "") + "01";
                    enderecoWS = "#" + idLote;

                    XmlList cancList = dbMDFE.getMotivoCancelamentoMDF(chaveNfe);
                    if (!cancList.isOK()) throw new Exception(cancList.getErro());
                

                    // Inicia a solicitação de autorização
                    certificado = Configs.getConfigCNPJ(cnpjEmitente);
                    // A missing certificate for the emitter's CNPJ aborts the whole pass, not just
                    // this document.
                    if (certificado == null) throw new Exception("Certificado Inexistente");
                    // The format yyyy-MM-ddTHH:mm:sszzz writes local time followed by its UTC
                    // offset.
                    request = "<eventoMDFe xmlns=\"http://www.portalfiscal.inf.br/mdfe\" versao=\"" + versaoLayout + "\"><infEvento Id =\"" + idLote + "\"><cOrgao>" + dbMDFE.convertCodUFtoInt(ufEmitente) + "</cOrgao><tpAmb>" + tpAmb + "</tpAmb><CNPJ>" + cnpjEmitente + "</CNPJ><chMDFe>" + chaveNfe.Replace("MDFe", "") + "</chMDFe><dhEvento>" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz") + "</dhEvento><tpEvento>110112</tpEvento><nSeqEvento>01</nSeqEvento><detEvento versaoEvento=\"" + versaoLayout + "\">" + justCanc + "</detEvento></infEvento></eventoMDFe>";

                    // This replaces the MDF-e previously held in documentoXML1, so all MDF-e data
                    // must be read before this point.
                    documentoXML1.InnerXml = request;

                    SignVerify.SignXML(documentoXML1, certificado.codCertificado_, enderecoWS, certificado.senhaCertificado_, certificado);
                    request = documentoXML1.InnerXml;
                    // The XML declaration is removed so that only the signed element is stored.
                    request = request.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", "");

                    msg = dbMDFE.updateXmlevCancMDFe(chaveNfe, request);
                    // A non-null return from dbMDFE is treated as error text.
                    if (msg != null) throw new Exception(msg);

                    // Solicitação de autorização
                    enderecoWS = WebAddrMdf.getAddrWWW(3, Convert.ToInt32(tpAmb));
                    X509Certificate2 X509Cert = null;
                    X509Cert = SignVerify.GetSelectedCertificate(certificado.codCertificado_, certificado);

                    // The parent of DocumentElement is the XmlDocument itself, so the complete
                    // signed document is passed to the service call.
                    responseNode = documentoXML1.DocumentElement.ParentNode;

                    WeldeRen.MDFeRecepcaoEvento.MDFeRecepcaoEvento recepcaoEventoMDFe = new WeldeRen.MDFeRecepcaoEvento.MDFeRecepcaoEvento();
                    if (c.usaProxy_)
                    {
                        WebProxy myProxy = new WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true); NetworkCredential myNetworkCredential = new NetworkCredential(c.userProxy_, c.senhaProxy_); myProxy.Credentials = myNetworkCredential;
                        recepcaoEventoMDFe.Proxy = myProxy;
                    }
                    recepcaoEventoMDFe.Url = enderecoWS;
                    recepcaoEventoMDFe.PreAuthenticate = true;
                    recepcaoEventoMDFe.ClientCertificates.Add(X509Cert);
                    WeldeRen.MDFeRecepcaoEvento.mdfeCabecMsg cUF = new WeldeRen.MDFeRecepcaoEvento.mdfeCabecMsg();
                    // The cUF header comes from the certificate's UF, not from the UF read from
                    // the document.
                    cUF.cUF = Convert.ToString(WebAddr.getCodUf(certificado.uf_));
                    cUF.versaoDados = versaoLayout;
                    recepcaoEventoMDFe.mdfeCabecMsgValue = cUF;

                    cloneNode = recepcaoEventoMDFe.mdfeRecepcaoEvento(responseNode);

                    XmlDocument doc = new XmlDocument();
                    doc.InnerXml = cloneNode.OuterXml;
                    // Only the first cStat and xMotivo in the response are used. If either is
                    // missing, indexing throws and the catch block handles it.
                    string cStat = doc.GetElementsByTagName("cStat")[0].InnerText;
                    string xMotivo = doc.GetElementsByTagName("xMotivo")[0].InnerText;
                    // For 135 or 136, the status is stored as 132 with a fixed text. Any other
                    // code stores "100" and then writes an error text such as "TENTATIVA DE
                    // ENCERRAMENTO - 999-Texto" for cStat 999 and xMotivo "Texto".
                    if (cStat.Equals("135") || cStat.Equals("136"))
                    {
                        cStat = "132";
                        xMotivo = "ENCERRAMENTO DE MDF-E HOMOLOGADO";
                        msg = dbMDFE.updateRetornoevEncMDFe(chaveNfe.Replace("MDfe", ""), cStat, xMotivo, doc.InnerXml);
                        if (msg != null) throw new Exception(msg);
                        
                    }
                    else
                    {
                        msg = dbMDFE.updateRetornoevEncMDFe(chaveNfe.Replace("MDfe", ""), "100", "AUTORIZADO O USO", doc.InnerXml);
                        if (msg != null) throw new Exception(msg);
                        msg = dbMDFE.updateErroGenericoMDFe(chaveNfe.Replace("MDfe", ""), "TENTATIVA DE ENCERRAMENTO - " + cStat +"-"+ xMotivo);
                        if (msg != null) throw new Exception(msg);
                    }
                }

                // Pausa antes de começar tudo novamente
                Thread.Sleep(15000);
            }
            catch (ThreadInterruptedException) { }
            catch (Exception e)
            {

                // Newlines are flattened so the message stays on one line in the log.
                string mensagemErro = e.Message.Replace('\n', ' ');
                Logs.addLog("ThreadEncerramentoMDF", "initEncerramentoMDF()", mensagemErro + "\ncnpjEmitente " + cnpjEmitente, chaveNfe);
                // The return value is not checked here, so a failure to record the error does not
                // throw again.
                BraroLio.dbMDFE.updateErroGenericoMDFe(chaveNfe.Replace("MDfe", ""), mensagemErro);
                // The shorter pause lets the next pass retry sooner after a failure.
                Thread.Sleep(5000);
            }
        }
    }
}
