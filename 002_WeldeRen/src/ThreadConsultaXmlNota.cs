/*
 * Queries the NF-e distribution service once for each access key listed in a text file, one key
 * per line. initThread repeats initConsultaXmlNota while Sincronize.inExec() holds. For each line,
 * a distDFeInt request with a consChNFe block is built around the key. It uses the environment of
 * the certificate configured for a fixed CNPJ and is sent over SOAP 1.2 with that certificate. Any
 * exception ends the walk through the file: it writes a conversion return with code 801 and logs
 * the URL that was in use.
 */
using BraroLio;
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;

namespace WeldeRen
{
    public class ThreadConsultaXmlNota
    {
        #region initThread()
        public static void initThread()
        {
            while (Sincronize.inExec())
            {
                initConsultaXmlNota();
            }
        }
        #endregion

        #region initConsultaXmlNota()

        public static void initConsultaXmlNota()
        {
            Configs c = Configs.getConfs();
            Certificado cert = null;
            String xmlIn;
            string xmlNota = "";
            // The placeholder text stays in the log when the failure happens before an endpoint is
            // chosen.
            string url = "Não definida";

            try
            {
                using (StreamReader reader = new StreamReader(@"D:\nfe\remessa\chaves.txt"))
                {
                    string input;
                    while ((input = reader.ReadLine()) != null)
                    {
                        // The certificate is looked up again for every line with the same CNPJ.
                        // Its ambiente_ fills tpAmb and picks the endpoint below.
                        cert = Configs.getConfigCNPJ("11222333000181");

                        // The line read from the file goes into chNFe as it is, with no trimming
                        // or escaping. A blank line gives an empty chNFe.
                        xmlIn = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><distDFeInt xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.01\">\n" +
                                "<tpAmb>" + cert.ambiente_ + "</tpAmb>\n" +
                                "<cUFAutor>52</cUFAutor>\n" +
                                "<CNPJ>11222333000181</CNPJ>\n" +
                                "<consChNFe>\n" +
                                "<chNFe>" + input + "</chNFe>\n" +
                                "</consChNFe>\n" +
                                "</distDFeInt>";

                        XmlDocument xmldoc = new XmlDocument();
                        xmldoc.InnerXml = xmlIn;

                        NFeDistribuicaoDFe.NFeDistribuicaoDFe ws = new NFeDistribuicaoDFe.NFeDistribuicaoDFe();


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

                        //se for producao
                        if (Convert.ToInt32(cert.ambiente_) == 1)
                        {
                            url = "https://www1.nfe.fazenda.gov.br/NFeDistribuicaoDFe/NFeDistribuicaoDFe.asmx";
                        }
                        else
                        {
                            url = "https://hom.nfe.fazenda.gov.br/NFeDistribuicaoDFe/NFeDistribuicaoDFe.asmx";
                        }

                        ws.PreAuthenticate = true;

                        X509Certificate2 certificado = null;
                        certificado = SignVerify.GetSelectedCertificate(cert.codCertificado_, cert);

                        // Attach the certificate to the reference for the Web service object.
                        ws.ClientCertificates.Add(certificado);
                        XmlNode retEnviNFe;
                        retEnviNFe = null;

                        // The service method takes the document node, which holds the distDFeInt
                        // element as its root.
                        XmlNode NFeDadosMsg = xmldoc.DocumentElement.ParentNode;

                        ws.Url = url;

                        ws.ClientCertificates.Add(certificado);
                        ws.SoapVersion = SoapProtocolVersion.Soap12;
                        // This process-wide setting is applied right before the call so the
                        // request uses TLS 1.2.
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                        //envia a nota no XML retorna o resultado no mesmo objeto

                        retEnviNFe = ws.nfeDistDFeInteresse(NFeDadosMsg);
                    }
                }
            }
            catch (System.Threading.ThreadInterruptedException)
            {
            }
            catch (Exception ex)
            {
                // Newlines in the message are flattened so the return text and the log entry stay
                // on one line.
                string _erro = ex.Message.Replace('\n', ' ');
                // xmlNota is still empty at this point, so the return carries only the message and
                // code 801.
                dbNfe.geraRetornoConversaoTxt("", "", _erro, "", 801, c, xmlNota);
                Logs.addLog("ThreadConsultaXmlNota", "initConsultaXmlNota()", _erro, c, cert, "url " + url);
            }

        }
        #endregion initConsultaXmlNota()
    }
}
