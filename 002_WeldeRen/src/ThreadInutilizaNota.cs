/*
 * Processes inutilization request files that appear in the input folder, one pass at a time. Each
 * pass lists files ending in "-ped-inu.xml". For each one it picks the certificate by CNPJ, signs
 * the request, saves a signed copy and records it in dbNfe, then sends the re-read copy over SOAP
 * 1.2. It writes the reply as a "-ret-inu.xml" file through a ".tmp" rename, deletes the request,
 * and updates the database, the integration database or the conversion outputs. A failure on one
 * file is logged, followed by a 5-second pause and the next file. Every completed pass ends with a
 * 15-second sleep.
 */
namespace WeldeRen
{
    #region Using NameSpaces
    using System;
    using System.Threading;
    using System.Xml;
    using System.Security.Cryptography.X509Certificates;
    using System.IO;
    using BraroLio;
    using System.Web.Services.Protocols;

    #endregion

    /// <summary>
    /// Componente Serviço que controla a thread que gera os arquivos de inutilizacao.
    /// </summary>
    /// <version>1.00</version>
    public class ThreadInutilizaNota
    {
        /// <summary>
        /// Método que Inicia uma nova Thread ThreadInutilizaNota.
        /// </summary>
        public static void initThread()
        {
            // Each call of initInutilizaNota is one pass that ends with its own sleep.
            while (Sincronize.inExec())
            {
                initInutilizaNota();
            }
        }

        /// <summary>
        /// Método responsável por fazer a inutilização dos números de notas fiscais.
        /// </summary>
        public static void initInutilizaNota()
        {
            Configs c = Configs.getConfs();
            // Requests are found by this suffix, and the reply name is formed by swapping it for
            // padraoRet.
            string padrao = "-ped-inu.xml";
            string padraoRet = "-ret-inu.xml";

            #region "Controle de erros"
            // These live outside the per-file loop so the catch can log the file and certificate
            // of the iteration that failed.
            string nomeArquivoInutilizacao = null;
            Certificado certificado = null;
            #endregion

            try
            {
                //Identificar arquivo com as caracteristicas acima.	
                String[] resArqInu;
                try
                {
                    // A listing failure, such as a missing folder, is logged and treated as an
                    // empty list, so the pass still ends with its usual 15-second sleep.
                    resArqInu = Directory.GetFiles(c.dirInput_, "*" + padrao);
                }
                catch (Exception ex)
                {
                    Logs.addLog("ThreadInutilizaNota",
                                                "initThread()",
                                                ex.Message,
                                                c,
                                                null,
                                                null);
                    resArqInu = new String[0];
                }
                foreach (String fileXML in resArqInu)
                {
                    try
                    {
                        nomeArquivoInutilizacao = fileXML;
                        XmlDocument _XMLRequest = new XmlDocument();
                        _XMLRequest.Load(fileXML);
                        // The first CNPJ element of the request selects the Certificado used both
                        // for signing and for the TLS client certificate.
                        string cnpj = _XMLRequest.GetElementsByTagName("CNPJ")[0].InnerText;
                        certificado = Configs.getConfigCNPJ(cnpj);
                        XmlNodeList _elementXMLRequest = _XMLRequest.GetElementsByTagName("infInut");
                        // The value of the first attribute of the first infInut element, with "#"
                        // added below, is passed to SignXML as the reference of the signed
                        // element.
                        string _tagRequest = _elementXMLRequest[0].Attributes[0].Value;
                        // Trace: "12345-ped-inu.xml" loses its extension to become
                        // "12345-ped-inu". The replaces below then remove "ped", "inu", "xml" and
                        // every hyphen anywhere in the name, leaving "12345".
                        string nomeArqTemp = Path.GetFileNameWithoutExtension(fileXML);
                        // The text of the mod element is read here and later passed as the last
                        // argument of WebAddr.getAddrWWW.
                        string uf = _XMLRequest.GetElementsByTagName("mod")[0].InnerText;
                        nomeArqTemp = nomeArqTemp.Replace("ped", "");
                        nomeArqTemp = nomeArqTemp.Replace("inu", "");
                        nomeArqTemp = nomeArqTemp.Replace("xml", "");
                        nomeArqTemp = nomeArqTemp.Replace("-", "");
                        _tagRequest = "#" + _tagRequest;
                        // The request document is signed in place, so everything saved or sent
                        // from here on carries the signature.
                        SignVerify.SignXML(_XMLRequest, certificado.codCertificado_, _tagRequest, certificado.senhaCertificado_, certificado);
                       
                        // ADAPTAÇÃO PARA FUNCIONAR COM O "WELDEREN"
                        _tagRequest = "#NFe" + nomeArqTemp;

                        #region Assinar o XML de Inutilização

                        // For example, "12345-ped-inu.xml" gets a signed copy named
                        // "12345-ped-inu.signed.xml" in the input folder. That name does not end
                        // in the searched suffix, so later passes ignore it.
                        String arquivoXMLBkp = Path.GetFileName(fileXML);
                        arquivoXMLBkp = arquivoXMLBkp.Replace(padrao, "-ped-inu.signed.xml");
                        arquivoXMLBkp = c.dirInput_ + "\\" + arquivoXMLBkp;
                        _XMLRequest.Save(arquivoXMLBkp);

                        // The signed XML is stored before transmission, so it is recorded even
                        // when the send fails.
                        dbNfe.updateXMLInutilizacaoSigned(_tagRequest, _XMLRequest.InnerXml, c);

                        String lineString = null;

                        StreamReader _ArqRequest = null;
                        String _ArqRequestString = "";
                        // The declaration is prepended and the file's lines are joined with no
                        // separator, so line breaks in the saved copy are dropped from the text
                        // sent.
                        String xmlInutilizacao = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
                        try
                        {
                            _ArqRequest = new StreamReader(arquivoXMLBkp);
                            //Ler o arquivo linha por linha
                            while ((lineString = _ArqRequest.ReadLine()) != null)
                            {
                                xmlInutilizacao += lineString;
                            }
                        }
                        finally
                        {
                            _ArqRequest.Close();
                        }

                        // Without removeArqTemps_, the signed copy stays in the input folder.
                        if (c.removeArqTemps_)
                            File.Delete(arquivoXMLBkp);
                        
                        #endregion

                        #region Transmitir a Inutilizacao de Notas
                        // The endpoint comes from the certificate's environment and UF, the fixed
                        // code 401, and the mod value read above.
                        string _URLNfe = WebAddr.getAddrWWW(certificado.ambiente_, certificado.uf_, 401, uf);
                        X509Certificate2 _cert = null;
                        _cert = SignVerify.GetSelectedCertificate(certificado.codCertificado_, certificado);

                        #region Criação da Class para comunicacao SoapUI
                        XmlNode _RetXmlInutilizacao = null;

                        // The request is rebuilt from the re-read text, so what is sent matches
                        // the signed copy as saved.
                        _XMLRequest.InnerXml = xmlInutilizacao;

                        // Certificates with UF "PA" or "MA" use the SVAN client; every other UF
                        // uses the default one. Both branches set the same proxy, URL, certificate
                        // and SOAP version.
                        if (certificado.uf_.Equals("PA") || certificado.uf_.Equals("MA"))
                        {
                            WeldeRen.NFeInutilizacao4_SVAN.NFeInutilizacao4 _NFeInutilizacao = new WeldeRen.NFeInutilizacao4_SVAN.NFeInutilizacao4();

                            if (c.usaProxy_)
                            {
                                System.Net.WebProxy proxy = new System.Net.WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
                                System.Net.NetworkCredential credentials = new System.Net.NetworkCredential(c.userProxy_, c.senhaProxy_);
                                proxy.Credentials = credentials;
                                _NFeInutilizacao.Proxy = proxy;
                            }

                            _NFeInutilizacao.Url = _URLNfe;
                            _NFeInutilizacao.ClientCertificates.Add(_cert);
                            _NFeInutilizacao.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap12;
                            // ServicePointManager.SecurityProtocol is process-wide, so this also
                            // limits later connections made by other threads to TLS 1.2.
                            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                            // The document node, which is the root's parent, is passed as the
                            // message body.
                            _RetXmlInutilizacao = _NFeInutilizacao.nfeInutilizacaoNF(_XMLRequest.DocumentElement.ParentNode);
                        }
                        else
                        {
                            WeldeRen.NfeInutilizacao4.NFeInutilizacao4 _NFeInutilizacao = new WeldeRen.NfeInutilizacao4.NFeInutilizacao4();

                            if (c.usaProxy_)
                            {
                                System.Net.WebProxy proxy = new System.Net.WebProxy("http://" + c.endProxy_ + ":" + c.portaProxy_.ToString(), true);
                                System.Net.NetworkCredential credentials = new System.Net.NetworkCredential(c.userProxy_, c.senhaProxy_);
                                proxy.Credentials = credentials;
                                _NFeInutilizacao.Proxy = proxy;
                            }

                            _NFeInutilizacao.Url = _URLNfe;
                            _NFeInutilizacao.ClientCertificates.Add(_cert);
                            _NFeInutilizacao.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap12;
                            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                            _RetXmlInutilizacao = _NFeInutilizacao.nfeInutilizacaoNF(_XMLRequest.DocumentElement.ParentNode);
                        }


                        #endregion
                        #endregion

                        #region "Salvar o retorno da Inutilizacao na pasta input"
                        String nomeArqRetInutilizacao = Path.GetFileName(fileXML);
                        // For example, "12345-ped-inu.xml" gets its reply in "12345-ret-inu.xml".
                        nomeArqRetInutilizacao = nomeArqRetInutilizacao.Replace(padrao, padraoRet);
                        String tmpRetInu = _RetXmlInutilizacao.OuterXml;
                        // The reply is written under a ".tmp" name first and renamed afterwards,
                        // so the final file never appears half-written.
                        fileXMLObj file = fileXMLObj.writeXmlFile(c.dirInput_ + "\\" + nomeArqRetInutilizacao + ".tmp", tmpRetInu);

                        //verificar o resultado da escrita do arquivo
                        if (!file.ok_)
                        {
                            // A failed write ends the whole pass: the remaining files and the
                            // 15-second sleep are skipped. The request file is kept, so it is
                            // picked up and sent again on the next pass.
                            return;
                        }

                        //renomear para xml
                        if (Microsoft.VisualBasic.FileIO.FileSystem.FileExists(c.dirInput_ + "\\" + nomeArqRetInutilizacao))
                            Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(c.dirInput_ + "\\" + nomeArqRetInutilizacao);
                        
                        // RenameFile throws when the target already exists, which is why an older
                        // reply is deleted first. Its second argument is a bare name, not a path.
                        Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(c.dirInput_ + "\\" + nomeArqRetInutilizacao + ".tmp", nomeArqRetInutilizacao);

                        //apagar o xml da inutilizacao
                        File.Delete(fileXML);
                        #endregion

                        #region Atualiza o status da Inutilizacao no BD
                        XmlDocument retInutilizacao = new XmlDocument();
                        retInutilizacao.InnerXml = tmpRetInu;
                        // The request file is already deleted at this point. A missing or
                        // non-numeric cStat throws to the catch, and the request is not picked up
                        // again.
                        int cStat = Convert.ToInt32(retInutilizacao.GetElementsByTagName("cStat")[0].InnerText);
                        string xMotivo = retInutilizacao.GetElementsByTagName("xMotivo")[0].InnerText;
                        String nProtInu = "";
                        String tagRequest = _tagRequest;
                        // A protocol number is read only when cStat is 102; for any other status
                        // it stays empty.
                        if (cStat == 102)
                        {
                            nProtInu = retInutilizacao.GetElementsByTagName("nProt")[0].InnerText;
                        }

                        dbNfe.updateStatusNota(_tagRequest, cStat, xMotivo, c);

                        // With the integration database on, it receives the stripped name, the
                        // signed request and the reply. Otherwise conversion outputs are produced
                        // only when versao_ equals VERSAO_CONVERSAO, and other versions get
                        // neither.
                        if (c.usaBancoIntegracao_)
                        {
                            BancoIntegracao.UpdateRetornoDeInutilizacaoDeNumeracao(nomeArqTemp, _XMLRequest.InnerXml, retInutilizacao.InnerXml, cStat.ToString(), xMotivo, c);
                        }
                        else
                        {
                            if (c.versao_ == Configs.VERSAO_CONVERSAO)
                            {
                                dbNfe.geraNFE_RET(nomeArqTemp, nProtInu, System.Convert.ToString(cStat), xMotivo, false);
                                dbNfe.geraRetornoConversaoTxt(null, null, xMotivo, nProtInu, cStat, c, tagRequest);

                                if (c.removeArqTemps_)
                                    File.Delete(c.dirInput_ + "\\" + nomeArqRetInutilizacao);

                                // Removes a leftover "-ped-inu.xml.tmp" file built from the
                                // stripped name, if one exists.
                                if (File.Exists(c.dirInput_ + "\\" + nomeArqTemp + "-ped-inu.xml.tmp"))
                                    File.Delete(c.dirInput_ + "\\" + nomeArqTemp + "-ped-inu.xml.tmp");
                            }
                        }
                        
                        // Criar o procInutilizacao
                        if (cStat == 102)
                        {
                            // The reply XML is stored against the note only when cStat is 102.
                            dbNfe.updateXMLInutilizacao(tagRequest, tmpRetInu, c);
                        }

                        File.Delete(nomeArqRetInutilizacao);
                        #endregion
                    }
                    catch (Exception e)
                    {                        
                        
                        // The log carries the certificate and file name of the failing iteration.
                        Logs.addLog("ThreadInutilizaNota",
                                                    "initThread()",
                                                    e.Message,
                                                    c,
                                                    certificado,
                                                    nomeArquivoInutilizacao);

                        nomeArquivoInutilizacao = null;

                        // Pauses 5 seconds after a failure before moving on to the next file in
                        // the list.
                        Thread.Sleep(5000);
                    }
                }
                // Sets the interval between passes of initThread.
                Thread.Sleep(15000);
            }
            catch (ThreadInterruptedException)
            {
                /* Nothing */
            }
        }
    }
}
