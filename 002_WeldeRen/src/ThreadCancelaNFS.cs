/*
 * Polls the input folder for service-invoice cancellation requests, signs each one, sends it to
 * the invoice web service and records the answer on disk and in the database. initThread repeats
 * initCancelaNFS while Sincronize.inExec() holds, and each pass lists every "*-can-nfs.xml" file
 * and handles them one at a time. A request file is deleted only after its answer has been
 * recorded, so a failed send or an empty answer leaves it for a later pass. Each per-file failure
 * is logged and followed by a five-second pause, and the loop goes on to the next file.
 */
using System;
using System.Text;
using System.Net;

using BraroLio;
using System.IO;
using System.Threading;
using WeldeRen.NFSAparecida;
using System.Xml;

namespace WeldeRen
{
    public class ThreadCancelaNFS
    {
        public static void initThread()
        {
            while (Sincronize.inExec())
            {
                initCancelaNFS();
            }
        }
        public static void initCancelaNFS()
        {
            Configs c = Configs.getConfs();
            Certificado cer = null;
            string sufix = "-can-nfs.xml";
            string sufix_canc = "-can-nfs_rec.xml";
            string sufix_bkp = "-can-nfs_rec-bkp.xml";

            string arq = null;
            string xml;
            string strIdNota = "";
            string url = "Não definida";

            // The one-second pause keeps an empty folder from being listed in a tight loop, since
            // initThread calls this method again straight away.
            Thread.Sleep(1000);
            string[] arqs;
            try
            {
                arqs = Directory.GetFiles(c.dirInput_, "*" + sufix);
            }
            catch (Exception ex)
            {
                // A failing listing, as with a missing input folder, is logged and the pass ends
                // instead of the thread.
                Logs.addLog("ThreadCancelaNFS", "initCancelaNFS()", ex.Message);
                arqs = new string[0];
            }
            foreach (string arquivo in arqs)
            {
                try
                {
                    arq = arquivo;
                    XmlDocument dXml = new System.Xml.XmlDocument();
                    dXml.Load(arquivo);
                    xml = dXml.InnerXml;

                    // recupera o cnpj da nota para cancelar
                    XmlNodeList cn = dXml.GetElementsByTagName("Cnpj", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd");
                    // The CNPJ comes from the first child of the first Cnpj element in the ISSnet
                    // complex-types namespace. A document without that element throws here, and
                    // the file is kept.
                    string cnpjNode = cn[0].FirstChild.Name;
                    string cnpjCanc = "";

                    cnpjCanc = cn[0].FirstChild.InnerText;

                    strIdNota = Path.GetFileNameWithoutExtension(arquivo).ToLower();
                    strIdNota = strIdNota.Replace("-can", "");
                    strIdNota = strIdNota.Replace("-nfs", "");
                    strIdNota = strIdNota.Replace(".xml", "");

                    // The certificate configuration chosen by that CNPJ supplies the signing
                    // certificate, its password, the environment and the state used to pick the
                    // service address.
                    cer = Configs.getConfigCNPJ(cnpjCanc);

                    // assina o xml
                    SignVerify.SignXML(dXml, cer.codCertificadoNFS_, "", cer.senhaCertificadoNFS_, "Pedido", cer);

                    strIdNota = "#NFs" + strIdNota;

                    string filename = Path.GetFileName(arquivo);
                    // The signed document is saved next to the request as "-can-nfs.signed.xml"
                    // and read back as UTF-8 with its lines joined. The copy is removed when
                    // removeArqTemps_ is set.
                    filename = filename.Replace(sufix, "-can-nfs.signed.xml");
                    filename = c.dirInput_ + @"\"+ filename;

                    dXml.Save(filename);

                    StreamReader sr = null;
                    string linha = "";
                    string strxml = "";
                    try
                    {
                        sr = new System.IO.StreamReader(filename, System.Text.Encoding.UTF8);
                        while ((linha = sr.ReadLine()) != null)
                        {
                            strxml += (linha);
                        }
                    }
                    finally
                    {
                        sr.Close();
                    }

                    if (c.removeArqTemps_)
                        File.Delete(filename);

                    //enviando a nota para servidor com o validado caso não ocorra exceção
                    Servicos servicoCanceNFSe = new Servicos();

                    //define proxy
                    if (c.usaProxy_)
                    {
                        IWebProxy wp = new WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_, true);
                        NetworkCredential wpc = new NetworkCredential(c.userProxy_, c.senhaProxy_);
                        wp.Credentials = wpc;
                        servicoCanceNFSe.Proxy = wp;
                    }

                    url = WebAddr.getAddrNFS(cer.ambienteCertificadoNFS_, cer.ufFNS_);
                    servicoCanceNFSe.Url = url;
                    // buscando o certificado do repositório do S.O
                    System.Security.Cryptography.X509Certificates.X509Certificate2 x509Cert = null;
                    // Seleção do certificado
                    x509Cert = SignVerify.GetSelectedCertificate(cer.codCertificadoNFS_, cer);
                    // The certificate is attached as a client certificate of the call, and the
                    // request sent is the document as it stands after signing.
                    servicoCanceNFSe.ClientCertificates.Add(x509Cert);
                    string xmlCancelado = servicoCanceNFSe.CancelarNfse(dXml.InnerXml);

                    // A blank answer skips all recording and leaves the request file in place, so
                    // it is sent again on the next pass.
                    if (xmlCancelado == null || xmlCancelado.Trim().Length == 0)
                        continue;

                    // The answer's file name comes from the request's name: "123-can-nfs.xml"
                    // gives "123-can-nfs_rec.xml".
                    string canBanco = Path.GetFileName(arquivo);
                    string canBanco2 = canBanco;
                    canBanco = canBanco.Replace(sufix, sufix_canc);
                    canBanco2 = canBanco2.Replace(sufix, sufix_bkp);


                    //backup do retorno de cancelamento
                    fileXMLObj xmlFile = fileXMLObj.writeXmlFile(c.dirInput_ + @"\" + canBanco + ".bck", xmlCancelado);

                    XmlDocument cancelamentoNota = new XmlDocument();
                    cancelamentoNota.Load(c.dirInput_ + @"\" + canBanco + ".bck");

                    string sucesso = "";
                    string dataHora = "";
                    string codigo = "";
                    string mensagem = "";
                    string correcao = "";

                    if (c.removeArqTemps_)
                        File.Delete(c.dirInput_ + @"\" + canBanco + ".bck");

                    // faz a gravação do xml de retorno
                    try
                    {
                        // A successful answer must carry both Sucesso and DataHora. If either is
                        // missing, the indexer yields null, the property access throws, and the
                        // catch below reads the error fields instead.
                        sucesso = cancelamentoNota.GetElementsByTagName("Sucesso")[0].InnerText;
                        dataHora = cancelamentoNota.GetElementsByTagName("DataHora")[0].InnerText;

                        //salvando cancelamento no disco
                        xmlFile = fileXMLObj.writeXmlFile(c.dirInput_ + @"\" + canBanco + ".tmp", xmlCancelado);

                        if (Microsoft.VisualBasic.FileIO.FileSystem.FileExists(c.dirInput_ + @"\" + canBanco))
                            Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(c.dirInput_ + @"\" + canBanco);
                        Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(c.dirInput_ + @"\" + canBanco + ".tmp", canBanco);

                        //salva no banco
                        dbNfe.geraRetornoTxtNfs(strIdNota, dataHora, "", "", xmlCancelado);
                        // salva status no banco
                        dbNfe.updateStatusNFS(strIdNota, "101", "Cancelamento Homologado " + dataHora + " Sucesso = " + sucesso, c);
                    }
                    catch
                    {
                        // On the error path, the service's Codigo is stored as the note status,
                        // with Mensagem and Correcao joined as the text. If any of the three is
                        // missing, the exception reaches the outer catch and the request file is
                        // kept.
                        codigo = cancelamentoNota.GetElementsByTagName("Codigo")[0].InnerText;
                        mensagem = cancelamentoNota.GetElementsByTagName("Mensagem")[0].InnerText;
                        correcao = cancelamentoNota.GetElementsByTagName("Correcao")[0].InnerText;
                        dbNfe.geraRetornoTxtNfs(strIdNota, "",  codigo, mensagem + " " + correcao, null);
                        dbNfe.updateStatusNFS(strIdNota, codigo, mensagem + " " + correcao, c);
                    }

                    //deleta a nota do diretório inicial para não reprocessar

                    File.Delete(arquivo);
                }
                catch (Exception e)
                {
                    // Line breaks are flattened for the conversion return file, which is written
                    // with code 801 only in the conversion version. The log gets the file name and
                    // the last service address.
                    string erro = e.Message.Replace('\n', ' ');
                    if (c.versao_ == Configs.VERSAO_CONVERSAO)
                        dbNfe.geraRetornoConversaoTxt("", "", erro, "", 801, c, strIdNota);
                    Logs.addLog("ThreadEnviNFs", "initCancelaNFS()", e.Message, c, cer, arq + "\nurl " + url);
                    arq = null;
                    Thread.Sleep(5000);
                }
            }
        }
    }
}
