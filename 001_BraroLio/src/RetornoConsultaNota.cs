/*
 * Queries the status of an electronic invoice by its 44-character access key and parses the
 * service's reply into simple string fields. The static consultaNota normalizes the key, pulls the
 * CNPJ and tpEmis out of it, and looks up the certificate configuration. It then builds a
 * consSitNFe request document and picks the endpoint URL and SOAP client class from tpEmis, uf_
 * and the data version. The raw reply goes to the constructor that takes XML. Any failure is
 * logged, optionally written to the integration database with status "999", and rethrown to the
 * caller.
 */
using BraroLio.NFeConsultaProtocolo4_SVAN;
using BraroLio.NfeConsultaNota;
using BraroLio.NfeConsultaNota4;
using BraroLio.NfeConsultaNota_BA;
using BraroLio.NfeConsultaNota_PR;
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services.Protocols;
using System.Xml;

namespace BraroLio
{
    public class RetornoConsultaNota
    {
        /// <summary>
        /// Holds the raw reply exactly as received. The other four fields start empty and stay
        /// empty when the reply lacks the matching element.
        /// </summary>
        public string xml_ = "";
        public string cStat_ = "";
        public string xMotivo_ = "";
        public string chNFe_ = "";
        public string nProt_ = "";

        public RetornoConsultaNota()
        {
        }

        /// <summary>
        /// Each field takes the text of the first element with that tag name at any depth, in
        /// document order. So when a reply nests a tag at several levels, the one met first wins.
        /// Setting InnerXml throws XmlException on malformed input, before any field is filled.
        /// </summary>
        public RetornoConsultaNota(string xml)
        {
            xml_ = xml;

            XmlDocument x = new XmlDocument();
            x.InnerXml = xml;

            XmlNodeList xnl = null;

            xnl = x.GetElementsByTagName("cStat");
            if (xnl.Count > 0)
                cStat_ = xnl[0].InnerText;

            xnl = x.GetElementsByTagName("xMotivo");
            if (xnl.Count > 0)
                xMotivo_ = xnl[0].InnerText;

            xnl = x.GetElementsByTagName("chNFe");
            if (xnl.Count > 0)
                chNFe_ = xnl[0].InnerText;

            xnl = x.GetElementsByTagName("nProt");
            if (xnl.Count > 0)
                nProt_ = xnl[0].InnerText;
        }

        /// <summary>
        /// Returns the parsed reply or throws. Every error inside the try, including validation
        /// failures raised here, passes through the catch below before reaching the caller.
        /// </summary>
        public static RetornoConsultaNota consultaNota(string idNota, string xmlNota)
        {
            Configs c = Configs.getConfs();
            Certificado certSel = null;
            string url = "";
            int webVersao = -1;
            string tpEmis = "";

            try
            {
                // Uppercasing first lets the "NFE" removal also strip a mixed-case "NFe" prefix.
                // For example, "NFe3519…" becomes "NFE3519…" and then the bare 44 characters.
                idNota = idNota.ToUpper();
                idNota = idNota.Replace("#", "");
                idNota = idNota.Replace("NFE", "");
                if (idNota.Length != 44)
                    throw new Exception("Id inválido");

                // The CNPJ is characters 6 through 19 of the key (zero-based), and tpEmis is the
                // single character at index 34. Both rely on the exact 44-character length checked
                // above.
                string cnpj = idNota.Substring(6, 14).Trim();
                tpEmis = idNota.Substring(34, 1).Trim();

                // A null result means no certificate configuration exists for this CNPJ. That
                // stops the query before any XML or network work is done.
                certSel = Configs.getConfigCNPJ(cnpj);
                if (certSel == null)
                    throw new Exception("CNPJ inválido " + cnpj);

                XmlDocument x = new XmlDocument();
                x.InnerXml = xmlNota;

                XmlNodeList xnl = x.GetElementsByTagName("infNFe");
                // XmlNodeList returns null for a missing index, so a note without a mod element
                // ends here in a NullReferenceException, which the catch logs.
                string mod = x.GetElementsByTagName("mod")[0].InnerText;

                string versaoDados = "4.00";

                // Only the root consSitNFe document is sent. Its body always carries tpAmb from
                // the certificate configuration, the fixed CONSULTAR service and the normalized
                // key; just the versao attribute differs between branches.
                XmlDocument doc = new XmlDocument();

                //Criar o cabeçalho da consulta
                if (versaoDados.Equals("3.10"))
                {
                    string conteudo = "";

                    conteudo += "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n";
                    conteudo += "<consSitNFe versao=\"3.10\" xmlns=\"http://www.portalfiscal.inf.br/nfe\">\n";
                    conteudo += "<tpAmb>" + certSel.ambiente_ + "</tpAmb>";
                    conteudo += "<xServ>CONSULTAR</xServ>";
                    conteudo += "<chNFe>" + idNota + "</chNFe>";
                    conteudo += "</consSitNFe>";

                    doc.InnerXml = conteudo;
                }
                else if (versaoDados.Equals("4.00"))
                {
                    string conteudo = "";

                    conteudo += "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n";
                    conteudo += "<consSitNFe versao=\"4.00\" xmlns=\"http://www.portalfiscal.inf.br/nfe\">\n";
                    conteudo += "<tpAmb>" + certSel.ambiente_ + "</tpAmb>";
                    conteudo += "<xServ>CONSULTAR</xServ>";
                    conteudo += "<chNFe>" + idNota + "</chNFe>";
                    conteudo += "</consSitNFe>";

                    doc.InnerXml = conteudo;
                }
                else
                {
                    string conteudo = "";
                    conteudo = "";
                    conteudo += "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n";
                    conteudo += "<consSitNFe versao=\"2.01\" xmlns=\"http://www.portalfiscal.inf.br/nfe\">\n";
                    conteudo += "<tpAmb>" + certSel.ambiente_ + "</tpAmb>";
                    conteudo += "<xServ>CONSULTAR</xServ>";
                    conteudo += "<chNFe>" + idNota + "</chNFe>";
                    conteudo += "</consSitNFe>";

                    doc.InnerXml = conteudo;
                }

                // Selects the address table version. "3.10" gives 13, and any other value gives
                // 402, so the "4.00" set above yields 402.
                webVersao = versaoDados.Trim().Equals("3.10") ? 13 : 402;

                // tpEmis "3", "6" and "7" each map to their own address lookup, taking only the
                // environment and version. Every other value uses the regular lookup, which also
                // depends on the state and the model.
                if (tpEmis.Equals("3"))
                    url = WebAddr.getAddrWWW_SCAN(certSel.ambiente_, webVersao);
                else if (tpEmis.Equals("6"))
                    url = WebAddr.getAddrWWW_SVC_AN(certSel.ambiente_, webVersao);
                else if (tpEmis.Equals("7"))
                    url = WebAddr.getAddrWWW_SVC_RS(certSel.ambiente_, webVersao);
                else
                    url = WebAddr.getAddrWWW(certSel.ambiente_, certSel.uf_, webVersao, mod);

                X509Certificate2 x509_ = null;
                x509_ = SignVerify.GetSelectedCertificate(certSel.codCertificado_, certSel);

                // The branch order matters, because the first match wins. BA with "3.10" and a
                // model other than "65" gets its own client, and PR with "3.10" gets another.
                if (certSel.uf_.Equals("BA") && versaoDados.Trim().Equals("3.10") && !mod.Equals("65"))
                {
                    NfeConsultaNota_BA.NfeConsulta nf = new NfeConsultaNota_BA.NfeConsulta();
                    if (c.usaProxy_)
                    {
                        // The proxy is rebuilt from the current Configs on every call. The second
                        // WebProxy argument makes local addresses bypass it.
                        IWebProxy wp_ = new WebProxy("http://" + c.endProxy_ + ":" + Convert.ToString(c.portaProxy_), true);
                        NetworkCredential ncr = new NetworkCredential(c.userProxy_, c.senhaProxy_);
                        wp_.Credentials = ncr;
                        nf.Proxy = wp_;
                    }

                    nf.Url = url;
                    nf.PreAuthenticate = true;
                    nf.ClientCertificates.Add(x509_);

                    XmlNode retorno = null;
                    NfeConsultaNota_BA.nfeCabecMsg ncm = new NfeConsultaNota_BA.nfeCabecMsg();
                    // The SOAP header carries the numeric state code from WebAddr.getCodUf and the
                    // same data version as the body.
                    ncm.cUF = Convert.ToString(WebAddr.getCodUf(certSel.uf_));
                    ncm.versaoDados = versaoDados;

                    nf.nfeCabecMsgValue = ncm;
                    // DocumentElement.ParentNode is the XmlDocument itself, so the whole request
                    // document is passed as the message node.
                    retorno = nf.nfeConsultaNF(doc.DocumentElement.ParentNode);

                    return new RetornoConsultaNota(retorno.OuterXml);
                }

                else if (certSel.uf_.Equals("PR") && versaoDados.Trim().Equals("3.10"))
                {
                    NfeConsultaNota_PR.NfeConsulta3 nf = new NfeConsultaNota_PR.NfeConsulta3();
                    if (c.usaProxy_)
                    {
                        IWebProxy wp_ = new WebProxy("http://" + c.endProxy_ + ":" + Convert.ToString(c.portaProxy_), true);
                        NetworkCredential ncr = new NetworkCredential(c.userProxy_, c.senhaProxy_);
                        wp_.Credentials = ncr;
                        nf.Proxy = wp_;
                    }

                    nf.Url = url;
                    nf.PreAuthenticate = true;
                    nf.ClientCertificates.Add(x509_);

                    XmlNode retorno = null;
                    NfeConsultaNota_PR.nfeCabecMsg ncm = new NfeConsultaNota_PR.nfeCabecMsg();
                    ncm.cUF = Convert.ToString(WebAddr.getCodUf(certSel.uf_));
                    ncm.versaoDados = versaoDados;

                    nf.nfeCabecMsgValue = ncm;
                    retorno = nf.nfeConsultaNF(doc.DocumentElement.ParentNode);

                    return new RetornoConsultaNota(retorno.OuterXml);
                }
                else if (versaoDados.Trim().Equals("4.00")
                    && (certSel.uf_.Equals("PA") || certSel.uf_.Equals("MA")))
                {
                    // PA and MA on "4.00" must be tested before the generic "4.00" branch below.
                    // Otherwise they would fall into it and use the other client class.
                    NFeConsultaProtocolo4_SVAN.NFeConsultaProtocolo4 nf = new NFeConsultaProtocolo4_SVAN.NFeConsultaProtocolo4();
                    if (c.usaProxy_)
                    {
                        IWebProxy wp_ = new WebProxy("http://" + c.endProxy_ + ":" + Convert.ToString(c.portaProxy_), true);
                        NetworkCredential ncr = new NetworkCredential(c.userProxy_, c.senhaProxy_);
                        wp_.Credentials = ncr;
                        nf.Proxy = wp_;
                    }

                    nf.Url = url;
                    nf.PreAuthenticate = true;
                    nf.ClientCertificates.Add(x509_);

                    XmlNode retorno = null;

                    // The version 4 clients send no custom header object. Instead they use SOAP
                    // 1.2.
                    nf.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap12;
                    // ServicePointManager.SecurityProtocol is process-wide, so this setting also
                    // applies to every later HTTPS connection in the process, not just this call.
                    System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    retorno = nf.nfeConsultaNF(doc.DocumentElement.ParentNode);
                    return new RetornoConsultaNota(retorno.OuterXml);
                }
                else if (versaoDados.Trim().Equals("4.00"))
                {
                    NfeConsultaNota4.NFeConsultaProtocolo4 nf = new NfeConsultaNota4.NFeConsultaProtocolo4();
                    if (c.usaProxy_)
                    {
                        IWebProxy wp_ = new WebProxy("http://" + c.endProxy_ + ":" + Convert.ToString(c.portaProxy_), true);
                        NetworkCredential ncr = new NetworkCredential(c.userProxy_, c.senhaProxy_);
                        wp_.Credentials = ncr;
                        nf.Proxy = wp_;
                    }

                    nf.Url = url;
                    nf.PreAuthenticate = true;
                    nf.ClientCertificates.Add(x509_);

                    XmlNode retorno = null;

                    nf.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap12;
                    // Same process-wide TLS 1.2 setting as in the SVAN branch, applied before the
                    // generic version 4 call.
                    System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    retorno = nf.nfeConsultaNF(doc.DocumentElement.ParentNode);
                    return new RetornoConsultaNota(retorno.OuterXml);
                }
                else
                {
                    // Fallback client for every case not matched above. It calls nfeConsultaNF2
                    // instead of nfeConsultaNF.
                    NfeConsultaNota.NfeConsulta2 nf = new NfeConsultaNota.NfeConsulta2();
                    if (c.usaProxy_)
                    {
                        IWebProxy wp_ = new WebProxy("http://" + c.endProxy_ + ":" + Convert.ToString(c.portaProxy_), true);
                        NetworkCredential ncr = new NetworkCredential(c.userProxy_, c.senhaProxy_);
                        wp_.Credentials = ncr;
                        nf.Proxy = wp_;
                    }

                    nf.Url = url;
                    nf.PreAuthenticate = true;
                    nf.ClientCertificates.Add(x509_);

                    XmlNode retorno = null;
                    NfeConsultaNota.nfeCabecMsg ncm = new NfeConsultaNota.nfeCabecMsg();
                    ncm.cUF = Convert.ToString(WebAddr.getCodUf(certSel.uf_));
                    
                    // The header version is reduced to "3.10" or "2.01", matching the only other
                    // request versions this method builds.
                    if (versaoDados.Trim().Equals("3.10"))
                        ncm.versaoDados = "3.10";
                    else
                        ncm.versaoDados = "2.01";

                    nf.nfeCabecMsgValue = ncm;
                    retorno = nf.nfeConsultaNF2(doc.DocumentElement.ParentNode);

                    return new RetornoConsultaNota(retorno.OuterXml);
                }

            }
            catch (Exception ex)
            {
                // tpEmis, webVersao and url are declared outside the try, so the log shows how far
                // the query got. A failure before the URL step logs webVersao -1 and an empty url.
                Logs.addLog("RetornoConsultaNota", "consultaNota()", ex.Message + "\ntpEmis - " + tpEmis + "\nversaoweb - " + webVersao.ToString() + "\nUrl - " + url, c, certSel, idNota);
                if (c.usaBancoIntegracao_)
                    BancoIntegracao.UpdateRetornoBancoIntegracao(idNota.Replace("#NFe", ""), "999", ex.Message, c); //Gravar o erro no banco

                throw ex;
            }
        }
    }
}
