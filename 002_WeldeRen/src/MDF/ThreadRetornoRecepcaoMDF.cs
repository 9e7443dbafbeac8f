using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Xml;
using BraroLio;

namespace WeldeRen.MDF
{
    /// <summary>
    /// Asks the receipt of every manifest whose batch was accepted (cstat 103/105) and stores the
    /// reply, which holds protMDFe when the manifest was processed.
    /// </summary>
    public class ThreadRetornoRecepcaoMDF
    {
        public static void initThread()
        {
            // Each call handles the whole pending list and does its own sleeping, so this loop
            // needs no pause.
            while (Sincronize.inExec())
            {
                initRetornoRecepcaoMDF();
            }
        }

        public static void initRetornoRecepcaoMDF()
        {
            Configs c = Configs.getConfs();
            // Declared outside the try so the catch can log and mark the manifest that failed.
            // Both stay empty if the failure comes before the first item.
            string chaveMDFe = "";
            string cnpjEmitente = "";

            try
            {
                XMLRetRecepcao lista = dbMDFE.getAllToRetRecepcao();
                if (!lista.isOK()) throw new Exception(lista.getErro());

                foreach (xmlAndId item in lista.getXML())
                {
                    chaveMDFe = item.Id_;
                    cnpjEmitente = item.Cnpj_;
                    XmlDocument retEnvi = new XmlDocument();
                    retEnvi.InnerXml = item.Xml_;
                    // The stored reply must hold tpAmb and nRec. If either is missing this throws,
                    // and the rest of the list waits for the next pass.
                    string tpAmb = retEnvi.GetElementsByTagName("tpAmb")[0].InnerText;
                    string nRec = retEnvi.GetElementsByTagName("nRec")[0].InnerText;

                    XmlDocument doc = new XmlDocument();
                    doc.InnerXml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                        "<consReciMDFe xmlns=\"http://www.portalfiscal.inf.br/mdfe\" versao=\"3.00\">" +
                        "<tpAmb>" + tpAmb + "</tpAmb><nRec>" + nRec + "</nRec></consReciMDFe>";
                    // The query is stored before the call, so the record holds it even if sending
                    // fails.
                    string msg = dbMDFE.updateXmlConsReciMDFe(chaveMDFe, doc.DocumentElement.OuterXml);
                    if (msg != null) throw new Exception(msg);

                    Certificado certificado = Configs.getConfigCNPJ(cnpjEmitente);
                    if (certificado == null) throw new Exception("Certificado Inexistente");
                    X509Certificate2 X509Cert = SignVerify.GetSelectedCertificate(certificado.codCertificado_, certificado);

                    MDFeRetRecepcao.MDFeRetRecepcao ws = new MDFeRetRecepcao.MDFeRetRecepcao();
                    if (c.usaProxy_)
                    {
                        WebProxy myProxy = new WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
                        myProxy.Credentials = new NetworkCredential(c.userProxy_, c.senhaProxy_);
                        ws.Proxy = myProxy;
                    }
                    // tpAmb from the stored reply picks the environment, so the query goes to the
                    // environment that issued nRec.
                    ws.Url = WebAddrMdf.getAddrWWW(WebAddrMdf.MDFERETRECEPCAO, Convert.ToInt32(tpAmb));
                    ws.PreAuthenticate = true;
                    ws.ClientCertificates.Add(X509Cert);
                    MDFeRetRecepcao.mdfeCabecMsg cabMsg = new MDFeRetRecepcao.mdfeCabecMsg();
                    cabMsg.cUF = Convert.ToString(WebAddr.getCodUf(certificado.uf_));
                    cabMsg.versaoDados = "3.00";
                    ws.mdfeCabecMsgValue = cabMsg;
                    XmlNode resposta = ws.mdfeRetRecepcao(doc.DocumentElement.ParentNode);

                    XmlDocument ret = new XmlDocument();
                    ret.InnerXml = resposta.OuterXml;
                    // A processed batch (104) carries the manifest's own status in protMDFe.
                    XmlNodeList cStat = ret.GetElementsByTagName("cStat");
                    XmlNodeList xMotivo = ret.GetElementsByTagName("xMotivo");
                    // Example: a reply with cStat 104 for the batch and a second cStat inside
                    // protMDFe gives i = 1. With no protMDFe, i = 0 and the batch status is
                    // stored.
                    int i = ret.GetElementsByTagName("protMDFe").Count > 0 ? cStat.Count - 1 : 0;
                    msg = dbMDFE.updateRetornoConsReciMDFe(chaveMDFe, cStat[i].InnerText, xMotivo[i].InnerText, ret.InnerXml);
                    if (msg != null) throw new Exception(msg);
                }

                // Reached only when every item succeeds. An exception skips the remaining items
                // and sleeps 5 s instead.
                Thread.Sleep(15000);
            }
            catch (ThreadInterruptedException) { }
            catch (Exception e)
            {
                string mensagemErro = e.Message.Replace('\n', ' ');
                Logs.addLog("ThreadRetornoRecepcaoMDF", "initRetornoRecepcaoMDF()", mensagemErro + "\ncnpjEmitente " + cnpjEmitente, chaveMDFe);
                dbMDFE.updateErroGenericoMDFe(chaveMDFe, mensagemErro);
                Thread.Sleep(5000);
            }
        }
    }
}
