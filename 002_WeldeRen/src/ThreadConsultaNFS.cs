/*
 * Polls a MySQL table of service invoices and asks the municipal NFS web service about each one,
 * in two passes per loop cycle. initThread repeats initConsultaSituacaoLote and then
 * initConsultaLoteRpsEnvio while Sincronize.inExec() stays true. Each pass sleeps one second,
 * opens its own connection and handles every row whose CSTAT matches its list. Both passes build a
 * request from the row's CPF/CNPJ, municipal registration and protocol, attach the client
 * certificate configured for that CNPJ, and write the outcome back through dbNfe. The first pass
 * stores the lot situation (1 to 4) as CSTAT, and a '4' makes the row eligible for the second
 * pass, where a reply with no error code is recorded as authorised and exported as an XML file.
 */
using System;
using System.IO;
using System.Data.Odbc;
using BraroLio;
using System.Xml;
using System.Data;
using System.Xml.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using WeldeRen.NFSAparecida;
using System.Threading;

namespace WeldeRen
{
    public class ThreadConsultaNFS
    {
        /// <summary>
        /// Runs until Sincronize.inExec() returns false. Because each query sleeps one second
        /// before it starts, a cycle takes at least two seconds plus the time spent waiting on the
        /// web service.
        /// </summary>
        public static void initThread()
        {
            while (BraroLio.Sincronize.inExec())
            {
                initConsultaSituacaoLote();
                initConsultaLoteRpsEnvio();
            }
        }

        /// <summary>
        /// Asks the service for the situation of each pending lot and stores the reported situation
        /// code as the row's new status.
        /// </summary>
        public static void initConsultaSituacaoLote()
        {
            Configs config = Configs.getConfs();
            Certificado cert = null;
            string arquivoXML, cpfCnpj, inscrMunicipal, idNota, protocolo, inscrMunicipalPrestador, serieRpsPrestador, numeroRps = "";

            //Dormir 1 segundo
            Thread.Sleep(1000);

            Mysql conexao = null;
            try
            {
                // A new connection is opened on every pass. If it does not connect, the method
                // returns quietly and the caller's loop tries again on the next cycle.
                conexao = new Mysql(config.servidor_, config.portaBanco_, config.banco_, config.usuario_, config.senha_, config.protocoloBanco_);
                if (!conexao.Conectado)
                    return;

                // The list includes 1 to 4, the codes this method itself writes back. A lot
                // therefore keeps being polled until its CSTAT leaves this set, for example
                // through "5" or an error code returned by the service.
                string sSQL = " SELECT XMLNOTA, CPF_CNPJ, INSCRICAOMUNICIPAL, IDNOTA, PROTOCOLO FROM NFS WHERE CSTAT IN ( '103', '1', '3', '2', '4' ) ";

                DataView dv = conexao.RetornaDataSet(sSQL).Tables[0].DefaultView;
                if (dv != null)
                {
                    for (int zz = 0; zz < dv.Count; zz++)
                    {
                        // Each column is read as text, and a database null becomes an empty
                        // string.
                        arquivoXML = dv[zz]["XMLNOTA"].ToString();
                        cpfCnpj = dv[zz]["CPF_CNPJ"].ToString();
                        inscrMunicipal = dv[zz]["INSCRICAOMUNICIPAL"].ToString();
                        idNota = dv[zz]["IDNOTA"].ToString();
                        protocolo = dv[zz]["PROTOCOLO"].ToString();

                        XmlDocument doc = new XmlDocument();
                        doc.InnerXml = arquivoXML;
                        // Only the first IdentificacaoRps in the stored XML is read, and its first
                        // three child nodes are taken by position. If the element is absent, the
                        // indexer yields null and the access throws. The outer catch then ends the
                        // whole pass, so later rows wait for the next cycle.
                        XmlNodeList lst2 = doc.GetElementsByTagName("IdentificacaoRps", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd");
                        inscrMunicipalPrestador = lst2[0].ChildNodes[0].InnerText;
                        serieRpsPrestador = lst2[0].ChildNodes[1].InnerText;
                        numeroRps = lst2[0].ChildNodes[2].InnerText;



                        XNamespace n1 = "http://www.issnetonline.com.br/webserviceabrasf/vsd/servico_consultar_situacao_lote_rps_envio.xsd";
                        XNamespace n2 = "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_simples.xsd";
                        XNamespace n3 = "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd";

                        // The request uses the service namespace as its default and declares the
                        // ts and tc prefixes. Prestador and Protocolo sit in the default
                        // namespace, while CpfCnpj and InscricaoMunicipal go under tc.
                        XElement cc = new XElement(n1 + "ConsultarSituacaoLoteRpsEnvio");
                        cc.Add(new XAttribute("xmlns", "http://www.issnetonline.com.br/webserviceabrasf/vsd/servico_consultar_situacao_lote_rps_envio.xsd"));
                        cc.Add(new XAttribute(XNamespace.Xmlns + "ts", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_simples.xsd"));
                        cc.Add(new XAttribute(XNamespace.Xmlns + "tc", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd"));
                        XElement aa = new XElement(n1 + "Prestador");
                        XElement bb = new XElement(n3 + "CpfCnpj");

                        // A 14-character value is sent as Cnpj. Any other length, such as an
                        // 11-digit CPF, is sent as Cpf without further checks.
                        if (cpfCnpj.Length == 14)
                            bb.Add(new XElement(n3 + "Cnpj", cpfCnpj));
                        else
                            bb.Add(new XElement(n3 + "Cpf", cpfCnpj));

                        aa.Add(bb);
                        bb = new XElement(n3 + "InscricaoMunicipal", inscrMunicipal);
                        aa.Add(bb);
                        cc.Add(aa);
                        XElement dd = new XElement(n1 + "Protocolo", protocolo);
                        cc.Add(dd);

                        //Seleciona o certificado de assinatura digital
                        cert = Configs.getConfigCNPJ(cpfCnpj);

                        NFSAparecida.Servicos prov = new NFSAparecida.Servicos();
                        if (config.usaProxy_)
                        {
                            IWebProxy proxy = new WebProxy("http://" + config.endProxy_ + ":" + config.portaProxy_.ToString(), true);
                            NetworkCredential cred = new NetworkCredential(config.userProxy_, config.senhaProxy_);
                            proxy.Credentials = cred;
                            prov.Proxy = proxy;
                        }
                        // The endpoint depends on the environment and state stored with this
                        // CNPJ's certificate configuration, so different issuers can reach
                        // different servers.
                        string url = WebAddr.getAddrNFS(cert.ambienteCertificadoNFS_, cert.ufFNS_);

                        X509Certificate2 cert2 = null;
                        // The certificate chosen by its configured code is attached to every
                        // request made through prov.
                        cert2 = SignVerify.GetSelectedCertificate(cert.codCertificadoNFS_, cert);
                        prov.ClientCertificates.Add(cert2);
                        prov.Timeout = -1;
                        prov.Url = url;

                        // Unless temporary files are removed, the request is kept as
                        // <idNota>-cnfsporrps.xml in the input directory. The other pass uses the
                        // same name, so the last pass to run for a note overwrites it.
                        if (!config.removeArqTemps_)
                            cc.Save(config.dirInput_ + "\\" + idNota + "-cnfsporrps.xml");

                        // XElement.ToString omits the XML declaration, so it is prepended by hand
                        // before sending.
                        string a = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n" + cc.ToString();

                        //Envia para o WebService
                        a = prov.ConsultarSituacaoLoteRPS(a);

                        //Valida o XML retornado
                        XmlDocument xmlInput = new XmlDocument();
                        // Assigning InnerXml parses the reply. A reply that is not well-formed XML
                        // throws, and the outer catch ends the pass.
                        xmlInput.InnerXml = a;

                        if (!config.removeArqTemps_)
                            xmlInput.Save(config.dirInput_ + "\\" + idNota + "-rnfsporrps.xml");

                        string codErro = "";
                        string mensagemErro="";
                        string correcaoErro = "";

                        try
                        {
                            // A success reply carries NumeroLote and Situacao. If either is
                            // missing, the indexer yields null and the resulting exception routes
                            // the row to the error branch below. A Situacao that is not an integer
                            // goes there too.
                            string numeroLote = xmlInput.GetElementsByTagName("NumeroLote")[0].InnerText;
                            string situacao = xmlInput.GetElementsByTagName("Situacao")[0].InnerText;
                            
                            string textSituacao = "";

                            // An empty situation is stored as "5", which is outside the polled
                            // list, so the row stops being polled here.
                            if (situacao.Trim().Length==0)
                            {
                                situacao = "5";
                                textSituacao = "Erro não catalogado pela Prefeitura. Código da situação da nota inexistente";
                            }
                            else
                            {
                                // Codes 1 to 4 get a fixed description: "4" is stored with
                                // "Processado com Sucesso" and makes the row eligible for
                                // initConsultaLoteRpsEnvio. Any other number keeps its own value
                                // as the status, paired with a generic text.
                                switch (Convert.ToInt32(situacao))
                                {
                                    case 1:
                                        textSituacao = "Não Recebido";
                                        break;
                                    case 2:
                                        textSituacao = "Não Processado";
                                        break;
                                    case 3:
                                        textSituacao = "Processado com Erro";
                                        break;
                                    case 4:
                                        textSituacao = "Processado com Sucesso";
                                        break;
                                    default:
                                        textSituacao = "Erro não catalogado pela Prefeitura";
                                        break;
                                }
                            }

                            dbNfe.updateStatusNFS(idNota, situacao , textSituacao, config);
                        }
                        catch
                        {
                            // Error replies carry Codigo and Mensagem in the complex-types
                            // namespace. If these are missing as well, this catch throws, and the
                            // outer handler ends the pass.
                            string targetNamespace = "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd";
                            codErro = xmlInput.GetElementsByTagName("Codigo", targetNamespace)[0].InnerText;
                            mensagemErro = xmlInput.GetElementsByTagName("Mensagem", targetNamespace)[0].InnerText;
                            // correcaoErro is still empty here, so the stored message is Mensagem
                            // followed by a space. The error code becomes the status, and a text
                            // return is also generated with the protocol.
                            dbNfe.updateStatusNFS( idNota, codErro, mensagemErro + " " + correcaoErro, config);

                            dbNfe.geraRetornoTxtNfs(idNota, protocolo, codErro, mensagemErro + " " + correcaoErro, null);
                        }
                    }
                }
                // This cleanup runs only when the loop completes; on an exception, the outer catch
                // closes the connection instead.
                dv.Dispose();

                conexao.close();
            }
            catch (Exception ex)
            {
                // Any failure inside the loop lands here, so rows after the failing one wait for
                // the next cycle.
                Logs.addLog("ThreadConsultaNFS", "initConsultaSituacaoLote()", ex.Message, "");
                if (conexao != null)
                {
                    try { conexao.close(); } catch { }
                }
                return;
            }
        }

        /// <summary>
        /// Queries the processing result of each lot whose status is '4' or '99999', and records
        /// either the returned error or the authorisation.
        /// </summary>
        public static void initConsultaLoteRpsEnvio()
        {
            Configs config = Configs.getConfs();
            Certificado cert = null;
            string arquivoXML, cpfCnpj, inscrMunicipal, idNota, protocolo, inscrMunicipalPrestador, serieRpsPrestador, numeroRps = "";

            //Dormir 1 segundo
            Thread.Sleep(1000);

            Mysql conexao = null;
            try
            {
                conexao = new Mysql(config.servidor_, config.portaBanco_, config.banco_, config.usuario_, config.senha_, config.protocoloBanco_);
                if (!conexao.Conectado)
                    return;

                string sSQL = " SELECT XMLNOTA, CPF_CNPJ, INSCRICAOMUNICIPAL, IDNOTA, PROTOCOLO FROM NFS WHERE CSTAT IN ( '4', '99999' ) ";

                DataView dv = conexao.RetornaDataSet(sSQL).Tables[0].DefaultView;
                if (dv != null)
                {
                    for (int zz = 0; zz < dv.Count; zz++)
                    {
                        arquivoXML = dv[zz]["XMLNOTA"].ToString();
                        cpfCnpj = dv[zz]["CPF_CNPJ"].ToString();
                        inscrMunicipal = dv[zz]["INSCRICAOMUNICIPAL"].ToString();
                        idNota = dv[zz]["IDNOTA"].ToString();
                        protocolo = dv[zz]["PROTOCOLO"].ToString();

                        XmlDocument doc = new XmlDocument();
                        doc.InnerXml = arquivoXML;
                        XmlNodeList lst2 = doc.GetElementsByTagName("IdentificacaoRps", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd");
                        inscrMunicipalPrestador = lst2[0].ChildNodes[0].InnerText;
                        serieRpsPrestador = lst2[0].ChildNodes[1].InnerText;
                        numeroRps = lst2[0].ChildNodes[2].InnerText;



                        XNamespace n1 = "http://www.issnetonline.com.br/webserviceabrasf/vsd/servico_consultar_lote_rps_envio.xsd";
                        XNamespace n2 = "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_simples.xsd";
                        XNamespace n3 = "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd";

                        XElement cc = new XElement(n1 + "ConsultarLoteRpsEnvio");
                        cc.Add(new XAttribute("xmlns", "http://www.issnetonline.com.br/webserviceabrasf/vsd/servico_consultar_lote_rps_envio.xsd"));
                        cc.Add(new XAttribute(XNamespace.Xmlns + "ts", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_simples.xsd"));
                        cc.Add(new XAttribute(XNamespace.Xmlns + "tc", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd"));
                        XElement aa = new XElement(n1 + "Prestador");
                        XElement bb = new XElement(n3 + "CpfCnpj");

                        if (cpfCnpj.Length == 14)
                            bb.Add(new XElement(n3 + "Cnpj", cpfCnpj));
                        else
                            bb.Add(new XElement(n3 + "Cpf", cpfCnpj));

                        aa.Add(bb);
                        bb = new XElement(n3 + "InscricaoMunicipal", inscrMunicipal);
                        aa.Add(bb);
                        cc.Add(aa);
                        XElement dd = new XElement(n1 + "Protocolo", protocolo);
                        cc.Add(dd);

                        //Seleciona o certificado de assinatura digital
                        cert = Configs.getConfigCNPJ(cpfCnpj);

                        NFSAparecida.Servicos prov = new NFSAparecida.Servicos();
                        if (config.usaProxy_)
                        {
                            IWebProxy proxy = new WebProxy("http://" + config.endProxy_ + ":" + config.portaProxy_.ToString(), true);
                            NetworkCredential cred = new NetworkCredential(config.userProxy_, config.senhaProxy_);
                            proxy.Credentials = cred;
                            prov.Proxy = proxy;
                        }
                        string url = WebAddr.getAddrNFS( cert.ambienteCertificadoNFS_, cert.ufFNS_);

                        X509Certificate2 cert2 = null;
                        cert2 = SignVerify.GetSelectedCertificate(cert.codCertificadoNFS_, cert);
                        prov.ClientCertificates.Add(cert2);
                        prov.Timeout = -1;
                        prov.Url = url;

                        if (!config.removeArqTemps_)
                            cc.Save(config.dirInput_+"\\" + idNota + "-cnfsporrps.xml");

                        string a = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n" + cc.ToString();

                        //Valida o XML a ser enviado
                        ValidadorSchemaXML validador = new ValidadorSchemaXML();
                        // A non-null result is the validation error text. The row is logged and
                        // skipped with no status change, so it is validated again on every cycle.
                        string resultado = validador.validaXML_RPS(a, config.servidor_, config.portaBanco_, config.banco_, config.usuario_, config.senha_, config.protocoloBanco_);

                        if (resultado != null)
                        {
                            Logs.addLog("ThreadConsultaNFS", "initConsultaLoteRpsEnvio()", resultado, "");
                            continue;
                        }

                        //Envia para o WebService
                        a = prov.ConsultarLoteRps(a);

                        //Valida o XML retornado
                        XmlDocument xmlInput = new XmlDocument();
                        xmlInput.InnerXml = a;

                        if (!config.removeArqTemps_)
                            xmlInput.Save(config.dirInput_ + "\\" + idNota + "-rnfsporrps.xml");

                        string codErro = "";
                        string mensagemErro = "";
                        string correcaoErro = "";

                        try
                        {
                            // Codigo and Mensagem are looked up first in the complex-types
                            // namespace. If either is absent, the lookup is repeated without a
                            // namespace.
                            string targetNamespace = "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd";

                            try
                            {
                                codErro = xmlInput.GetElementsByTagName("Codigo", targetNamespace)[0].InnerText;
                                mensagemErro = xmlInput.GetElementsByTagName("Mensagem", targetNamespace)[0].InnerText;
                            }
                            catch
                            {
                                codErro = xmlInput.GetElementsByTagName("Codigo")[0].InnerText;
                                mensagemErro = xmlInput.GetElementsByTagName("Mensagem")[0].InnerText;
                            }

                            // When both are found, the code becomes the status and a text return
                            // is generated; nothing is written to the output directory.
                            dbNfe.updateStatusNFS(idNota, codErro, mensagemErro + " " + correcaoErro, config);
                            dbNfe.geraRetornoTxtNfs(idNota, protocolo, codErro, mensagemErro + " " + correcaoErro, null);
                        }
                        catch (Exception exRetorno)
                        {
                            // A reply that names an error code is not an authorisation.
                            if (codErro.Length > 0)
                            {
                                // Reached when Codigo was found but Mensagem was not, or when one
                                // of the two dbNfe calls failed. The row is logged and left
                                // unchanged, so it is queried again next cycle.
                                Logs.addLog("ThreadConsultaNFS", "initConsultaLoteRpsEnvio()", exRetorno.Message, idNota);
                                continue;
                            }
                            // With no Codigo in either namespace, the reply is taken as the
                            // authorised result: the status becomes "100" and the reply XML is
                            // stored for printing.
                            dbNfe.updateStatusNFS(idNota, "100", "Autorizado o uso da NFS", config);
                            dbNfe.updateXMLImpressaoNfs(idNota, a, config);

                            // The reply is written as .tmp and only then renamed to .xml, so
                            // anything reading the output directory never sees a half-written
                            // .xml. Existing files with either name are deleted first.
                            if (File.Exists(config.dirOutputValneno_ + "\\PS_NFs_FINAL_" + idNota + ".tmp"))
                                File.Delete(config.dirOutputValneno_ + "\\PS_NFs_FINAL_" + idNota + ".tmp");
                            xmlInput.Save(config.dirOutputValneno_ + "\\PS_NFs_FINAL_" + idNota + ".tmp");

                            if (File.Exists(config.dirOutputValneno_ + "\\PS_NFs_FINAL_" + idNota + ".xml"))
                                File.Delete(config.dirOutputValneno_ + "\\PS_NFs_FINAL_" + idNota + ".xml");
                            // RenameFile takes a bare new name, so the file stays in
                            // dirOutputValneno_.
                            Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(config.dirOutputValneno_ + "\\PS_NFs_FINAL_" + idNota + ".tmp", "PS_NFs_FINAL_" + idNota + ".xml");
                        }
                    }
                }
                dv.Dispose();

                conexao.close();
            }
            catch (Exception ex)
            {
                // Any failure inside the loop lands here, so the rows after it wait for the next
                // cycle.
                Logs.addLog("ThreadConsultaNFS", "initConsultaLoteRpsEnvio()", ex.Message, "");
                if (conexao != null)
                {
                    try { conexao.close(); } catch { }
                }
                return;
            }
        }
    }
}
