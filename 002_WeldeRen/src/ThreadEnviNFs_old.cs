/*
 * Polls the input directory for NFS batch files, signs each one, sends it to the municipal
 * RecepcionarLoteRps web service and records the reply. initThread loops while
 * BraroLio.Sincronize.inExec() is true, waiting one second per pass. Each file ending in
 * "-nfs.xml" goes through loading, issuer lookup, signing, transmission and reply handling. A
 * reply with NumeroLote, DataRecebimento and Protocolo is logged as received and saved as
 * "-nfs_rec.xml"; otherwise its Codigo, Mensagem and Correcao are recorded as an error. An
 * exception leaves the file for the next pass unless the batch had already been accepted.
 */
using System;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using WeldeRen.NFSAparecida;
using System.Net;
using System.Xml;

namespace WeldeRen
{
    public class ThreadEnviNFs_old
    {
        /// <summary>
        /// Configuration is read once when the thread starts. vcert, chaveNFS, fileProcess and
        /// versaoXml are declared outside the loops so the catch block can include them in its log.
        /// </summary>
        public static void initThread()
        {
            BraroLio.Configs vconf = BraroLio.Configs.getConfs();
            BraroLio.Certificado vcert = null;
            string fileNFS = "-nfs.xml";
            string fileRec = "-nfs_rec.xml";
            string fileBackup = "-nfs_rec-bkp.xml";
            string fileProcess = null;
            string xmlNota;
            string responseXml, chaveNFS = "";
            string versaoXml = "Não definida";

            while (BraroLio.Sincronize.inExec())
            {
                System.Threading.Thread.Sleep(1000);

                // Seleciona arquivos a enviar para receita
                string[] files = System.IO.Directory.GetFiles(vconf.dirInput_, "*" + fileNFS);

                foreach (string i in files)
                {
                    try
                    {
                        fileProcess = i;

                        // Carrega o arquivo para assinar e transmitir
                        System.Xml.XmlDocument docXml = new System.Xml.XmlDocument();
                        docXml.Load(i);
                        xmlNota = docXml.InnerXml;

                        // Localiza o CNPJ do Arquivo
                        XmlNodeList vNodeLst = docXml.GetElementsByTagName("CpfCnpj", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd");
                        // The element name of the first child under CpfCnpj tells a CNPJ apart
                        // from other document types. The lower-cased name must equal "tc:cnpj",
                        // prefix included. Only in that case is InscricaoMunicipal read; otherwise
                        // vIm stays empty.
                        string tipoDoc = vNodeLst[0].FirstChild.Name;
                        string vCnpj = "";
                        string vIm = "";
                        vCnpj = vNodeLst[0].FirstChild.InnerText;
                        if (tipoDoc.ToLower().Equals("tc:cnpj"))
                        {
                            vNodeLst = docXml.GetElementsByTagName("InscricaoMunicipal", "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd");
                            vIm = vNodeLst[0].InnerText;
                        }

                        // Recupero a chave da NFS da nota

                        chaveNFS = System.IO.Path.GetFileNameWithoutExtension(i).ToLower();
                        // Example: the file "NFSe123-nfs.xml" gives "nfse123-nfs", then "123-nfs"
                        // after removing "nfse", then "123" after removing "-nfs".
                        chaveNFS = chaveNFS.Replace("nfse", "");
                        chaveNFS = chaveNFS.Replace("-nfs", "");

                        // Recupera configurações do CNPJ da NFS

                        vcert = BraroLio.Configs.getConfigCNPJ(vCnpj);

                        // Assina o documento

                        BraroLio.SignVerify.SignXML(docXml, vcert.codCertificadoNFS_, "", vcert.senhaCertificadoNFS_, vcert);

                        // The "#NFs" prefix is added only after signing. This prefixed key is what
                        // both database calls and the conversion return receive.
                        chaveNFS = "#NFs" + chaveNFS;

                        // Salva o documento assinado em local temporario
                        string vfileassinado = System.IO.Path.GetFileName(i);
                        vfileassinado = vfileassinado.Replace(fileNFS, ".nota.signed.xml");
                        vfileassinado = vconf.dirInput_ + "\\" + vfileassinado;
                        // The signed document is saved with "-nfs.xml" replaced by
                        // ".nota.signed.xml", read back line by line, and deleted when
                        // removeArqTemps_ is set. The send below uses docXml.InnerXml, not this
                        // text.
                        docXml.Save(vfileassinado);

                        // Recupera xml da NFe

                        System.IO.StreamReader file = null;
                        string line;
                        string xml = "";

                        try
                        {
                            file = new System.IO.StreamReader(vfileassinado, Encoding.UTF8);

                            while ((line = file.ReadLine()) != null)
                            {
                                xml = xml + line;
                            }
                        }
                        finally
                        {
                            file.Close();
                        }

                        if (vconf.removeArqTemps_) System.IO.File.Delete(vfileassinado);

                        // Inicializa ponte de acesso ao WebServices
                        Servicos ws = new Servicos();

                        // Caso a maquina precise de proxy setar aqui
                        if (vconf.usaProxy_)
                        {
                            IWebProxy proxy = new WebProxy("http://" + vconf.endProxy_ + ":" + vconf.portaProxy_, true);
                            NetworkCredential nwc = new NetworkCredential(vconf.userProxy_, vconf.senhaProxy_);
                            proxy.Credentials = nwc;
                            ws.Proxy = proxy;
                        }

                        // getAddrNFS supplies the endpoint URL. It is kept in versaoXml so that a
                        // failure log can report which URL was called.
                        versaoXml = BraroLio.WebAddr.getAddrNFS(vcert.ambienteCertificadoNFS_, vcert.ufFNS_);
                        X509Certificate2 x509;
                        x509 = null;
                        x509 = BraroLio.SignVerify.GetSelectedCertificate(vcert.codCertificadoNFS_, vcert);
                        // The TLS client certificate comes from the same NFS certificate code used
                        // for signing.
                        ws.ClientCertificates.Add(x509);

                        ws.Url = versaoXml;
                        // Vaclida o schema XSD
                        BraroLio.ValidadorSchemaXML validadorXMLXSILocal = new BraroLio.ValidadorSchemaXML();
                        string mensagemValidaSchema = null;
                        mensagemValidaSchema = validadorXMLXSILocal.validaXML_RPS(docXml.InnerXml, vconf.servidor_, vconf.portaBanco_, vconf.banco_, vconf.usuario_, vconf.senha_, vconf.protocoloBanco_);

                        // Transmite XML para webservice

                        responseXml = ws.RecepcionarLoteRps(docXml.InnerXml);

                        // A null or blank reply skips the rest of this file without deleting it,
                        // so the same batch is sent again on the next pass.
                        if (responseXml == null) continue;
                        if (responseXml.Trim().Length == 0) continue;

                        // Grava retorno Xml da prefeitura em arquivo local

                        string vfiletmp = System.IO.Path.GetFileName(i);
                        string vfileBackup = vfiletmp;
                        vfiletmp = vfiletmp.Replace(fileNFS, fileRec);
                        vfileBackup = vfileBackup.Replace(fileNFS, fileBackup);


                        // The reply is written to "<name>-nfs_rec.xml.bck" and parsed back from
                        // disk. That copy is deleted right after loading when removeArqTemps_ is
                        // set.
                        BraroLio.fileXMLObj file1 = BraroLio.fileXMLObj.writeXmlFile(vconf.dirInput_ + "\\" + vfiletmp + ".bck", responseXml);

                        // Grava o retorno no banco
                        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                        doc.Load(vconf.dirInput_ + "\\" + vfiletmp + ".bck");

                        string nrlote = "";
                        string datrec = "";
                        string protocolo = "";
                        string codError = "";
                        string msgError = "";
                        string corError = "";
                        bool recebido = false;

                        if (vconf.removeArqTemps_) System.IO.File.Delete(vconf.dirInput_ + "\\" + vfiletmp + ".bck");

                        try
                        {
                            // GetElementsByTagName returns an empty list for an absent tag, and
                            // indexing [0] then gives null. A missing NumeroLote, DataRecebimento
                            // or Protocolo therefore throws and moves to the error branch before
                            // recebido is set.
                            nrlote = doc.GetElementsByTagName("NumeroLote")[0].InnerText;
                            datrec = doc.GetElementsByTagName("DataRecebimento")[0].InnerText;
                            protocolo = doc.GetElementsByTagName("Protocolo")[0].InnerText;
                            recebido = true;
                            BraroLio.dbNfe.insertLogLotNfsEnviado(chaveNFS, xmlNota, nrlote, "103", "Lote Recebido com Sucesso",
                                vconf, vCnpj, docXml.InnerXml, protocolo, vIm, doc.InnerXml);


                            // The reply is written to a .tmp file first and then renamed over any
                            // existing "-nfs_rec.xml". The final name only appears once the write
                            // has finished.
                            file1 = BraroLio.fileXMLObj.writeXmlFile(vconf.dirInput_ + "\\" + vfiletmp + ".tmp", responseXml);

                            if (Microsoft.VisualBasic.FileIO.FileSystem.FileExists(vconf.dirInput_ + "\\" + vfiletmp))
                                Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(vconf.dirInput_ + "\\" + vfiletmp);

                            Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(vconf.dirInput_ + "\\" + vfiletmp + ".tmp", vfiletmp);
                        }
                        catch
                        {
                            // An accepted batch is not sent again: its input file is removed and
                            // the error goes to the outer catch to be logged.
                            if (recebido) { System.IO.File.Delete(i); throw; }

                            // If Codigo, Mensagem or Correcao is also missing, the exception
                            // leaves this catch. The input file is kept, and the outer catch logs
                            // the error.
                            codError = doc.GetElementsByTagName("Codigo")[0].InnerText;
                            msgError = doc.GetElementsByTagName("Mensagem")[0].InnerText;
                            corError = doc.GetElementsByTagName("Correcao")[0].InnerText;

                            BraroLio.dbNfe.geraRetornoTxtNfs(chaveNFS, protocolo, codError, msgError + " " + corError, null);
                            BraroLio.dbNfe.insertLogLotNfsEnviado(chaveNFS, xmlNota, "", codError, msgError + " " + corError, vconf, vCnpj, docXml.InnerXml, "", vIm, doc.InnerXml);
                        }


                        // Apaga arquivo da chave
                        System.IO.File.Delete(i);
                    }
                    catch (Exception e)
                    {
                        // Line breaks are turned into spaces for the conversion return; the log
                        // receives the original message.
                        string m = e.Message.Replace('\n', ' ');
                        // A conversion return is written only when versao_ equals
                        // Configs.VERSAO_CONVERSAO. It carries the fixed code 801 and the prefixed
                        // key.
                        if (vconf.versao_ == BraroLio.Configs.VERSAO_CONVERSAO)
                            BraroLio.dbNfe.geraRetornoConversaoTxt("", "", m, "", 801, vconf, chaveNFS);

                        BraroLio.Logs.addLog("ThreadEnviNFs", "initThread()", e.Message, vconf, vcert, fileProcess + "\nurl " + versaoXml);
                        fileProcess = null;
                        // After a failure, the thread waits five seconds before moving to the next
                        // file.
                        System.Threading.Thread.Sleep(5000);
                    }
                }
            }
        }
    }
}
