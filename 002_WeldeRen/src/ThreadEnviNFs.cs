/*
 * Polls the input folder for RPS files of two kinds, *-nfsGYN.xml and *-nfsAPG.xml. Each file is
 * signed, checked against the schema and sent through the NFSGoiania.NFSe or NFSAparecida.Servicos
 * client. initThread alternates one pass of each kind while Sincronize.inExec() holds. Replies are
 * written to a .bck file and parsed either as a success block or as a Codigo/Mensagem/Correcao
 * error, and both outcomes are logged through dbNfe. The input file is deleted once a reply is
 * handled; an exception or an empty reply leaves it for the next pass.
 */
using BraroLio;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Data.Odbc;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

namespace WeldeRen
{
    public class ThreadEnviNFs
    {
        public static void initThread()
        {
            // Neither method is wrapped in a catch here. An exception outside their per-file try
            // ends this thread; a failing directory listing is caught where it is read.
            while (Sincronize.inExec())
            {
                // Each pass starts with a one-second sleep, so with no input files the loop cycles
                // about every two seconds; each failing file adds five seconds.
                initEnviNFS_GYN();
                initEnviNFS_APG();
            }
        }

        /// <summary>
        /// Handles one listing of *-nfsGYN.xml files. The reply is logged to the database but not
        /// kept as a reply file.
        /// </summary>
        public static void initEnviNFS_GYN()
        {
            Configs c = Configs.getConfs();
            Certificado cert = null;
            string sufixXmlEntr = "-nfsGYN.xml";
            string sufixXmlSaid = "-nfsGYN_rec.xml";
            string sufixXmlSa = "-nfsGYN_rec-bkp.xml";
            string temp = null;
            string xml = null;
            string idNota = "";
            string wsAddr = "Não definida";

            // The one-second pause runs even when no file is waiting.
            System.Threading.Thread.Sleep(1000);
            string[] arqsTemp;
            try
            {
                arqsTemp = Directory.GetFiles(c.dirInput_, "*" + sufixXmlEntr);
            }
            catch (Exception exDir)
            {
                // A failing listing, as with a missing input folder, is logged and the pass ends
                // instead of the thread.
                Logs.addLog("ThreadEnviNFs", "initThread()", exDir.Message);
                arqsTemp = new string[0];
            }
            foreach (string r in arqsTemp)
            {
                try
                {
                    temp = r;
                    
                    XmlDocument xmlTemp = new XmlDocument();
                    xmlTemp.Load(r);

                    xml = xmlTemp.InnerXml;
                    // Empty default-namespace declarations are removed from the text and the
                    // document is reparsed. Those elements then take their parent's namespace
                    // instead of none.
                    xml = xml.Replace(" xmlns=\"\"", "");
                    xmlTemp.InnerXml = xml;

                    XmlNodeList tag = xmlTemp.GetElementsByTagName("CpfCnpj");

                    // The first child of the first CpfCnpj gives the provider document.
                    // InscricaoMunicipal is read from its first occurrence only when that child is
                    // named Cnpj in any letter case.
                    string CpfCnpjName = tag[0].FirstChild.Name;
                    string prestadorCnpj = "";
                    string inscrMunicipal = "";

                    prestadorCnpj = tag[0].FirstChild.InnerText;
                    if (CpfCnpjName.ToLower().Equals("cnpj"))
                    {
                        tag = xmlTemp.GetElementsByTagName("InscricaoMunicipal");
                        inscrMunicipal = tag[0].InnerText;
                    }
                    //Used for signNNF
                    idNota = Path.GetFileNameWithoutExtension(r).ToLower();
                    idNota = idNota.Replace("nfse", "");
                    idNota = idNota.Replace("-nfs", "");
                    idNota = idNota.Replace("gyn", "");

                    cert = Configs.getConfigCNPJ(prestadorCnpj);
                    // The NFS certificate code and password are used, with an empty id and "Rps"
                    // passed to SignXMLNfs.
                    SignVerify.SignXMLNfs(xmlTemp, cert.codCertificadoNFS_, "", cert.senhaCertificadoNFS_, cert, "Rps");
                    idNota = "#NFs" + idNota;

                    string rTemp = Path.GetFileName(r);
                    rTemp = rTemp.Replace(sufixXmlEntr, ".nota.signed.xml");
                    rTemp = c.dirInput_ + "\\" + rTemp;
                    // The signed copy is kept on disk only when removeArqTemps_ is off. The send
                    // uses the document in memory.
                    xmlTemp.Save(rTemp);

                    if (c.removeArqTemps_)
                        File.Delete(rTemp);

                    #region GyN
                    NFSGoiania.NFSe eNFS = new NFSGoiania.NFSe();
                    if (c.usaProxy_)
                    {
                        IWebProxy prx = new System.Net.WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
                        NetworkCredential ntw = new System.Net.NetworkCredential(c.userProxy_, c.senhaProxy_);
                        prx.Credentials = ntw;
                        eNFS.Proxy = prx;
                    }
                    // The address comes from the NFS environment and state fields of the
                    // provider's settings.
                    wsAddr = WebAddr.getAddrNFS(cert.ambienteCertificadoNFS_, cert.ufFNS_);

                    X509Certificate2 certificado = null;
                    certificado = SignVerify.GetSelectedCertificate(cert.codCertificadoNFS_, cert);
                    
                    eNFS.ClientCertificates.Add(certificado);
                    // A timeout of -1 means no time limit, so the call waits until the service
                    // answers or the connection fails.
                    eNFS.Timeout = -1;
                    eNFS.Url = wsAddr;

                    var vS = new ValidadorSchemaXML();
                    string retV = null;
                    // Validation runs before the send, using the database connection settings from
                    // Configs.
                    retV = vS.validaXML_RPS(xmlTemp.InnerXml, c.servidor_, c.portaBanco_, c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);
                    
                    // A null or blank reply skips the file without deleting it, so it is sent
                    // again on the next pass with no 5-second pause.
                    string lote = eNFS.GerarNfse(xmlTemp.InnerXml);
                    if (lote == null)
                    {
                        continue;
                    }
                    if (lote.Trim().Length == 0)
                    {
                        continue;
                    }
                    string xmlr = Path.GetFileName(r);
                    string xmlerr = xmlr;
                    xmlr = xmlr.Replace(sufixXmlEntr, sufixXmlSaid);
                    xmlerr = xmlerr.Replace(sufixXmlEntr, sufixXmlSa);
                    // The reply is written to -nfsGYN_rec.xml.bck, loaded back from disk, and
                    // removed when removeArqTemps_ is on.
                    fileXMLObj tmp = fileXMLObj.writeXmlFile(c.dirInput_ + "\\" + xmlr + ".bck", lote);
                    XmlDocument receiveRetorn = new XmlDocument();
                    receiveRetorn.Load(c.dirInput_ + "\\" + xmlr + ".bck");

                    string nota = "";
                    string codver = "";
                    string EmissaoNFe = "";
                    string statusCode = "";
                    string statusText = "";
                    string Correcao = "";

                    if (c.removeArqTemps_)
                        File.Delete(c.dirInput_ + "\\" + xmlr + ".bck");

                    try
                    {
                        // The success path needs Numero, CodigoVerificacao, DataEmissao, Codigo
                        // and Mensagem. A missing one throws into the catch below, which then
                        // treats the reply as a rejection; so does an exception from the log call.
                        nota = receiveRetorn.GetElementsByTagName("Numero")[0].InnerText;
                        codver = receiveRetorn.GetElementsByTagName("CodigoVerificacao")[0].InnerText;
                        EmissaoNFe = receiveRetorn.GetElementsByTagName("DataEmissao")[0].InnerText;
                        statusCode = receiveRetorn.GetElementsByTagName("Codigo")[0].InnerText;
                        statusText = receiveRetorn.GetElementsByTagName("Mensagem")[0].InnerText;
                        dbNfe.insertLogLotNfsEnviado(idNota, xml, nota, statusCode,
                            "NFs Autorizada - " + statusText, c, prestadorCnpj, xmlTemp.InnerXml,
                            codver, inscrMunicipal, receiveRetorn.InnerXml);
                    }
                    catch
                    {
                        // The rejection path needs Codigo, Mensagem and Correcao. If any is
                        // missing, the exception reaches the outer catch and the input is kept.
                        statusCode = receiveRetorn.GetElementsByTagName("Codigo")[0].InnerText;
                        statusText = receiveRetorn.GetElementsByTagName("Mensagem")[0].InnerText;
                        Correcao = receiveRetorn.GetElementsByTagName("Correcao")[0].InnerText;
                        dbNfe.geraRetornoTxtNfs(idNota, "", statusCode, statusText + " " + Correcao, null);
                        dbNfe.insertLogLotNfsEnviado(idNota, xml, "", statusCode,
                                statusText + " " + Correcao, c, prestadorCnpj, xmlTemp.InnerXml,
                                "", inscrMunicipal , receiveRetorn.InnerXml);
                    }

                    // The input is deleted after either an accepted or a rejected reply.
                    File.Delete(r);

                    #endregion

                }
                catch (Exception ex)
                {
                    // Conversion mode writes a return file with code 801, using whatever idNota
                    // holds at the time of the failure.
                    string xml2 = ex.Message.Replace('\n', ' ');
                    if (c.versao_ == Configs.VERSAO_CONVERSAO)
                        dbNfe.geraRetornoConversaoTxt("", "", xml2, "", 801, c, idNota);
                    Logs.addLog("ThreadEnviNFs", "initEnviNFS_GYN()", ex.Message, c, cert, temp + "\nurl " + wsAddr);
                    temp = null;
                    // Each failing file adds a 5-second pause.
                    System.Threading.Thread.Sleep(5000);
                }
            }
        }

        /// <summary>
        /// Same flow as initEnviNFS_GYN for *-nfsAPG.xml files. It differs in the namespaced
        /// lookups, the SignXML signer, a batch-reception reply, and a -nfsAPG_rec.xml reply file
        /// kept on success.
        /// </summary>
        public static void initEnviNFS_APG()
        {
            Configs c = Configs.getConfs();
            Certificado cert = null;
            string sufixXmlEntr = "-nfsAPG.xml";
            string sufixXmlSaid = "-nfsAPG_rec.xml";
            string sufixXmlSa = "-nfsAPG_rec-bkp.xml";
            string temp = null;
            string xml = null;
            string idNota = "";
            string wsAddr = "Não definida";

            System.Threading.Thread.Sleep(1000);
            string[] arqsTemp;
            try
            {
                arqsTemp = Directory.GetFiles(c.dirInput_, "*" + sufixXmlEntr);
            }
            catch (Exception exDir)
            {
                // A failing listing, as with a missing input folder, is logged and the pass ends
                // instead of the thread.
                Logs.addLog("ThreadEnviNFs", "initThread()", exDir.Message);
                arqsTemp = new string[0];
            }
            foreach (string r in arqsTemp)
            {
                try
                {
                    temp = r;

                    XmlDocument xmlTemp = new XmlDocument();
                    xmlTemp.Load(r);

                    xml = xmlTemp.InnerXml;

                    // Lookups use the tipos_complexos namespace. Name includes the prefix, so the
                    // Cnpj test below holds only when the document uses the tc prefix.
                    XmlNodeList tag = xmlTemp.GetElementsByTagName("CpfCnpj", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd");

                    string CpfCnpjName = tag[0].FirstChild.Name;
                    string prestadorCnpj = "";
                    string inscrMunicipal = "";

                    prestadorCnpj = tag[0].FirstChild.InnerText;
                    if (CpfCnpjName.ToLower().Equals("tc:cnpj"))
                    {
                        tag = xmlTemp.GetElementsByTagName("InscricaoMunicipal", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd");
                        inscrMunicipal = tag[0].InnerText;
                    }
                    //Used for signNNF
                    idNota = Path.GetFileNameWithoutExtension(r).ToLower();
                    idNota = idNota.Replace("nfse", "");
                    idNota = idNota.Replace("-nfs", "");
                    idNota = idNota.Replace("apg", "");

                    cert = Configs.getConfigCNPJ(prestadorCnpj);
                    SignVerify.SignXML(xmlTemp, cert.codCertificadoNFS_, "", cert.senhaCertificadoNFS_, cert);
                    idNota = "#NFs" + idNota;

                    string rTemp = Path.GetFileName(r);
                    rTemp = rTemp.Replace(sufixXmlEntr, ".nota.signed.xml");
                    rTemp = c.dirInput_ + "\\" + rTemp;
                    xmlTemp.Save(rTemp);

                    // The signed file is read back with its lines joined without line breaks.
                    StreamReader sr = null;
                    string xmls_enviado = "";
                    string xmls_enviado_a = "";
                    try
                    {
                        sr = new StreamReader(rTemp, Encoding.UTF8);
                        while ((xmls_enviado_a = sr.ReadLine()) != null)
                        {
                            xmls_enviado += xmls_enviado_a;
                        }
                    }
                    finally
                    {
                        sr.Close();
                    }
                    if (c.removeArqTemps_)
                        File.Delete(rTemp);

                    #region APG
                    NFSAparecida.Servicos eNFS = new NFSAparecida.Servicos();
                    if (c.usaProxy_)
                    {
                        IWebProxy prx = new System.Net.WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
                        NetworkCredential ntw = new System.Net.NetworkCredential(c.userProxy_, c.senhaProxy_);
                        prx.Credentials = ntw;
                        eNFS.Proxy = prx;
                    }
                    wsAddr = WebAddr.getAddrNFS(cert.ambienteCertificadoNFS_, cert.ufFNS_);

                    X509Certificate2 certificado = null;
                    certificado = SignVerify.GetSelectedCertificate(cert.codCertificadoNFS_, cert);

                    eNFS.ClientCertificates.Add(certificado);
                    eNFS.Timeout = -1;
                    eNFS.Url = wsAddr;

                    var vS = new ValidadorSchemaXML();
                    string retV = null;
                    retV = vS.validaXML_RPS(xmlTemp.InnerXml, c.servidor_, c.portaBanco_, c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);

                    // As with GYN, a null or blank reply keeps the input for the next pass.
                    string lote = eNFS.RecepcionarLoteRps(xmlTemp.InnerXml);
                    if (lote == null)
                    {
                        continue;
                    }
                    if (lote.Trim().Length == 0)
                    {
                        continue;
                    }
                    string xmlr = Path.GetFileName(r);
                    string xmlerr = xmlr;
                    xmlr = xmlr.Replace(sufixXmlEntr, sufixXmlSaid);
                    xmlerr = xmlerr.Replace(sufixXmlEntr, sufixXmlSa);
                    fileXMLObj tmp = fileXMLObj.writeXmlFile(c.dirInput_ + "\\" + xmlr + ".bck", lote);
                    XmlDocument receiveRetorn = new XmlDocument();
                    receiveRetorn.Load(c.dirInput_ + "\\" + xmlr + ".bck");

                    string NumeroLote = "";
                    string DataRecebimento = "";
                    string protocolo = "";
                    string statusCode = "";
                    string statusText = "";
                    string Correcao = "";
                    bool recebido = false;

                    if (c.removeArqTemps_)
                        File.Delete(c.dirInput_ + "\\" + xmlr + ".bck");
                    
                    try
                    {
                        // recebido turns true only after NumeroLote, DataRecebimento and Protocolo
                        // are all read. The log then records status "4", and the reply replaces
                        // -nfsAPG_rec.xml through a .tmp file and a rename.
                        NumeroLote = receiveRetorn.GetElementsByTagName("NumeroLote")[0].InnerText;
                        DataRecebimento = receiveRetorn.GetElementsByTagName("DataRecebimento")[0].InnerText;
                        protocolo = receiveRetorn.GetElementsByTagName("Protocolo")[0].InnerText;
                        recebido = true;
                        dbNfe.insertLogLotNfsEnviado(idNota, xml, NumeroLote, "4",
                            "Lote Recebido com Sucesso", c, prestadorCnpj, xmlTemp.InnerXml,
                            protocolo, inscrMunicipal, receiveRetorn.InnerXml);
                        tmp = fileXMLObj.writeXmlFile(c.dirInput_ + "\\" + xmlr + ".tmp", lote);
                        if (FileSystem.FileExists(c.dirInput_ + "\\" + xmlr))
                        {
                            FileSystem.DeleteFile(c.dirInput_ + "\\" + xmlr);
                        }
                        FileSystem.RenameFile(c.dirInput_ + "\\" + xmlr + ".tmp", xmlr);
                    }
                    catch
                    {
                        // An accepted batch is not sent again: its input file is removed and the
                        // error goes to the outer catch to be logged.
                        if (recebido) { File.Delete(r); throw; }

                        // protocolo is still empty here. recebido is false only when one of the
                        // three reads threw, and Protocolo is the last of them.
                        statusCode = receiveRetorn.GetElementsByTagName("Codigo")[0].InnerText;
                        statusText = receiveRetorn.GetElementsByTagName("Mensagem")[0].InnerText;
                        Correcao = receiveRetorn.GetElementsByTagName("Correcao")[0].InnerText;
                        dbNfe.geraRetornoTxtNfs(idNota, protocolo, statusCode, statusText + " " + Correcao, null);
                        dbNfe.insertLogLotNfsEnviado(idNota, xml, "", statusCode,
                                statusText + " " + Correcao, c, prestadorCnpj, xmlTemp.InnerXml,
                                "", inscrMunicipal, receiveRetorn.InnerXml);
                    }

                    // The input is removed after either outcome.
                    File.Delete(r);
                    #endregion

                }
                catch (Exception ex)
                {
                    // The outer catch logs and pauses like the GYN pass, and the input file stays
                    // for the next pass.
                    string xml2 = ex.Message.Replace('\n', ' ');
                    if (c.versao_ == Configs.VERSAO_CONVERSAO)
                        dbNfe.geraRetornoConversaoTxt("", "", xml2, "", 801, c, idNota);
                    Logs.addLog("ThreadEnviNFs", "initEnviNFS_APG()", ex.Message, c, cert, temp + "\nurl " + wsAddr);
                    temp = null;
                    System.Threading.Thread.Sleep(5000);
                }
            }
        }
    }
}
