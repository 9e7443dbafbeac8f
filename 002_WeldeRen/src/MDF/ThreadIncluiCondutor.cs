/*
 * Sends driver-inclusion events for MDF-e documents in a polling loop. Each pass reads the
 * documents queued by dbMDFE.getAllCondutorToInclusao and takes the emitter's CNPJ, UF and tpAmb
 * from each. It then fetches the event's sequence number and driver detail, builds and signs the
 * event XML, stores it and sends it to the event web service. The returned status is recorded per
 * key and sequence. initThread repeats the pass while Sincronize.inExec() is true, sleeping 15
 * seconds after a full pass and 5 seconds after an exception, which skips the rest of that batch.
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
    public class ThreadIncluiCondutor
    {
        /// <summary>
        /// There is no delay here; initIncluiCondutor sleeps before it returns.
        /// </summary>
        public static void initThread()
        {
            while (Sincronize.inExec())
            {
                initIncluiCondutor();
            }
        }

        /// <summary>
        /// Processes one batch; the key, CNPJ and nSeq kept outside the try are what the catch
        /// block records.
        /// </summary>
        public static void initIncluiCondutor()
        {
            Configs c = Configs.getConfs();
            Certificado certificado = null;
            string chaveNfe = "", idInc = "";
            XmlDocument documentoXML1 = new XmlDocument();
            XmlDocument documentoXML2 = new XmlDocument();
            string enderecoWS = "";
            string cnpjEmitente = "";
            string ufEmitente = "";
            string request = "";
            int tpAmb = 2;
            string versaoLayout = "3.00";
            XmlNode responseNode = null;
            XmlNode cloneNode = null;
            string msg = "";
            // Declared outside the try so that errors are recorded against the sequence. It is
            // still empty if the failure happens before the sequence is read.
            string nSeq = "";
          
            try
            {
                XmlList listCanc = dbMDFE.getAllCondutorToInclusao();

                // A failed query aborts the pass before any document is read.
                if (!listCanc.isOK()) throw new Exception(listCanc.getErro());

                foreach (string xml in listCanc.getXML()) {

                    // Separa os dados do MDFe
                    documentoXML1.InnerXml = xml;
                    // The Id of infMDFe is the key, for example "MDFe3519...". The "MDFe" prefix
                    // is removed where the bare key is needed.
                    chaveNfe = documentoXML1.GetElementsByTagName("infMDFe")[0].Attributes.GetNamedItem("Id").InnerText;

                    XmlNode dadosInfMDFe = documentoXML1.GetElementsByTagName("emit")[0];
                    // Only the direct CNPJ child and enderEmit/UF are read; other children of emit
                    // are ignored.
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
                    // tpAmb goes into the event and selects the web service address. A non-numeric
                    // value throws.
                    tpAmb = Convert.ToInt32(documentoXML1.GetElementsByTagName("tpAmb")[0].InnerText);


                    //Obtem dados do evento de inclusão de condutor
                    XmlList res = dbMDFE.obtemXmlEvIncCondutorMdfe(chaveNfe);
                    if (!res.isOK()) throw new Exception(res.getErro());
                    // The first entry is the sequence number, formatted to at least two digits:
                    // "3" becomes "03", while 100 stays "100". A non-numeric value throws.
                    nSeq = Convert.ToInt32(res.getXML()[0]).ToString("D2");
                    // The second entry is inserted verbatim into detEvento, so it must be a
                    // well-formed XML fragment.
                    string taginfoTransp =  res.getXML()[1];


                    // For key "MDFe3519..." and nSeq "03", the Id is "ID1101143519...03". The same
                    // Id prefixed with "#" is the signature reference.
                    idInc = "ID110114" + chaveNfe.Replace("MDFe", "") + nSeq;
                    enderecoWS = "#" + idInc;
                   
               
                    // Inicia a solicitação de autorização
                    certificado = Configs.getConfigCNPJ(cnpjEmitente);
                    // A missing certificate for the CNPJ aborts the whole pass.
                    if (certificado == null) throw new Exception("Certificado Inexistente");
                    // dhEvento is local time with its UTC offset, and nSeqEvento repeats the
                    // padded sequence used in the Id.
                    request = "<eventoMDFe xmlns=\"http://www.portalfiscal.inf.br/mdfe\" versao=\"" + versaoLayout + "\"><infEvento Id =\"" + idInc + "\"><cOrgao>" + dbMDFE.convertCodUFtoInt(ufEmitente) + "</cOrgao><tpAmb>" + tpAmb + "</tpAmb><CNPJ>" + cnpjEmitente + "</CNPJ><chMDFe>" + chaveNfe.Replace("MDFe", "") + "</chMDFe><dhEvento>" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz") + "</dhEvento><tpEvento>110114</tpEvento><nSeqEvento>" + nSeq + "</nSeqEvento><detEvento versaoEvento=\"" + versaoLayout + "\">" + taginfoTransp + "</detEvento></infEvento></eventoMDFe>";


                    // This replaces the MDF-e in documentoXML1, so all of its data must already
                    // have been read.
                    documentoXML1.InnerXml = request;

                    SignVerify.SignXML(documentoXML1, certificado.codCertificado_, enderecoWS, certificado.senhaCertificado_, certificado);
                    request = documentoXML1.InnerXml;
                    // The declaration is removed before storing.
                    request = request.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", "");

                    
                    // The signed event is stored through updateXmlevCancMDFe, keyed by the full Id
                    // with its prefix.
                    msg = dbMDFE.updateXmlevCancMDFe(chaveNfe, request);
                    if (msg != null) throw new Exception(msg);

                    // Solicitação de autorização
                    enderecoWS = WebAddrMdf.getAddrWWW(3, Convert.ToInt32(tpAmb));
                    X509Certificate2 X509Cert = null;
                    // The client certificate matches the signing certificate.
                    X509Cert = SignVerify.GetSelectedCertificate(certificado.codCertificado_, certificado);

                    // The parent of DocumentElement is the document itself, so the entire signed
                    // event is sent.
                    responseNode = documentoXML1.DocumentElement.ParentNode;

                   

                    WeldeRen.MDFeRecepcaoEvento.MDFeRecepcaoEvento recepcaoEventoMDFe = new WeldeRen.MDFeRecepcaoEvento.MDFeRecepcaoEvento();
                    if (c.usaProxy_)
                    {
                        // The proxy is built from host, port and credentials in the configuration.
                        WebProxy myProxy = new WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true); NetworkCredential myNetworkCredential = new NetworkCredential(c.userProxy_, c.senhaProxy_); myProxy.Credentials = myNetworkCredential;
                        recepcaoEventoMDFe.Proxy = myProxy;
                    }
                    recepcaoEventoMDFe.Url = enderecoWS;
                    recepcaoEventoMDFe.PreAuthenticate = true;
                    recepcaoEventoMDFe.ClientCertificates.Add(X509Cert);
                    WeldeRen.MDFeRecepcaoEvento.mdfeCabecMsg cUF = new WeldeRen.MDFeRecepcaoEvento.mdfeCabecMsg();
                    // The cUF header uses the certificate's UF rather than the document's UF.
                    cUF.cUF = Convert.ToString(WebAddr.getCodUf(certificado.uf_));
                    cUF.versaoDados = versaoLayout;
                    recepcaoEventoMDFe.mdfeCabecMsgValue = cUF;

                    
                    cloneNode = recepcaoEventoMDFe.mdfeRecepcaoEvento(responseNode);

                    XmlDocument doc = new XmlDocument();
                    doc.InnerXml = cloneNode.OuterXml;
                    // Only the first cStat and xMotivo are read; if either is missing, the
                    // exception is handled below.
                    string cStat = doc.GetElementsByTagName("cStat")[0].InnerText;
                    string xMotivo = doc.GetElementsByTagName("xMotivo")[0].InnerText;
                    // Both branches store cStat, xMotivo and the response for this key and
                    // sequence. Only the else branch also writes an error text.
                    if ((cStat.Equals("135")) || (cStat.Equals("136")))
                    {
                         
                        msg = dbMDFE.updateStatusInclusaoCondutorMDF(chaveNfe.Replace("MDfe", ""), nSeq, cStat, xMotivo, doc.InnerXml);
                        if (msg != null) throw new Exception(msg);
                    }
                    else
                    {
                       
                        msg = dbMDFE.updateStatusInclusaoCondutorMDF(chaveNfe.Replace("MDfe", ""), nSeq, cStat, xMotivo, doc.InnerXml);
                        if (msg != null) throw new Exception(msg);
                        // The error text has the form prefix, cStat, "-", xMotivo, for example
                        // "... - 999-Texto".
                        msg = dbMDFE.updateErroGenericoInclusaoCondutorMDF(chaveNfe.Replace("MDfe", ""), nSeq, "TENTATIVA DE ENCERRAMENTO - " + cStat + "-" + xMotivo);
                        if (msg != null) throw new Exception(msg);
                    }

                   
                }

                // Pausa antes de começar tudo novamente
                Thread.Sleep(15000);
            }
            catch (ThreadInterruptedException) { }
            catch (Exception e)
            {

                // Newlines are flattened for a single-line log entry.
                string mensagemErro = e.Message.Replace('\n', ' ');
                Logs.addLog("ThreadIncluiCondutor", "initIncluiCondutor()", mensagemErro + "\ncnpjEmitente " + cnpjEmitente, chaveNfe);
                // The error is recorded against the key and sequence; the return value is not
                // checked.
                BraroLio.dbMDFE.updateErroGenericoInclusaoCondutorMDF(chaveNfe.Replace("MDfe", ""), nSeq, mensagemErro);
                // The shorter pause lets the next pass retry sooner after a failure.
                Thread.Sleep(5000);
            }
        }
    }
}
