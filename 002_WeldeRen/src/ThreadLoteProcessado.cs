/*
 * Processes lot reply files ending in "-pro-rec.xml" found in the input folder. It reads cStat,
 * nRec and xMotivo from each file and branches on the first cStat. For 105 it only records the
 * receipt status. For 104 it takes the second cStat and xMotivo. For 202 or 290, as the outer
 * status or as the inner one under 104, it rewrites "<key>-nfe.xml" from the stored note. Any
 * other status is a rejection; for 215, 225 or 242 the schema check result of the stored signed
 * XML is appended to the message. Processed files are deleted; a failing file is logged, left in
 * place and tried again on the next pass.
 */
namespace WeldeRen
{
    #region Using NameSpaces

    using System;
    using System.Threading;
    using System.Xml;
    using System.IO;
    using Microsoft.VisualBasic;
    using System.Security.Cryptography.X509Certificates;
    using BraroLio;
	#endregion

    /// <summary>
    /// Componente Serviço que controla a thread que vaifica se um lote foi processado utilizando webservice RetAutorizacao.
    /// </summary>
    /// <version>1.00</version>
    public class ThreadLoteProcessado
    {
        /// <summary>
        /// Método que Inicia uma nova Thread ThreadLoteProcessado.
        /// </summary>
        public static void initThread()
        {
            // Each call of initLoteProcessado is one pass that ends with its own sleep.
            while (Sincronize.inExec())
            {
                initLoteProcessado();
            }
        }

        /// <summary>
        /// Método responsável por fazer e validação dos recibococnsumindo o web service RetAutorizacao.
        /// </summary> 
        public static void initLoteProcessado()
        {
            Configs c = Configs.getConfs();
            string padrao = "-pro-rec.xml";
            string padraoPedido = "-ped-rec.xml";
            string padraoWS = "-pro-rec-bkp.xml";

            #region "Controle de erros"
            // Kept outside the loop so the catch can log which file failed.
            string nomeArquivoLoteProcessado = null;
            #endregion

            try
            {
                // The listing has no catch of its own; a failure goes to the general catch at the
                // end of the method.
                String[] resFilePedRet = Directory.GetFiles(c.dirInput_, "*" + padrao);
                foreach (String filePath in resFilePedRet)
                {
                    try
                    {
                        nomeArquivoLoteProcessado = filePath;
                        XmlDocument _XMLRetorno = new XmlDocument();
                        _XMLRetorno.Load(filePath);
                        // The first cStat, nRec and xMotivo elements are read. A missing element
                        // throws to the catch, so the file stays in place and is retried.
                        int cStat = Convert.ToInt32(_XMLRetorno.GetElementsByTagName("cStat")[0].InnerText);
                        string nRec = _XMLRetorno.GetElementsByTagName("nRec")[0].InnerText;

                        string xMotivo = _XMLRetorno.GetElementsByTagName("xMotivo")[0].InnerText;
                        // For 105 only the receipt status is recorded, and the file is then
                        // deleted like any other.
                        if (cStat == 105)
                        {
                            String nomeArqXMLPedRet = filePath.Replace(padrao, padraoPedido);

                            string[] auxPath = { Path.GetFileName(filePath) };

                            string auxCNPJ = auxPath[auxPath.Length - 1];
                            // Characters 6 through 19 of the file name are taken as the CNPJ. For
                            // example, "abcdef12345678901234-pro-rec.xml" gives "12345678901234".
                            // A name shorter than 20 characters makes Substring throw.
                            auxCNPJ = auxCNPJ.Substring(6, 14);

                            if (auxCNPJ == null) 
                            {
                                File.Copy(filePath, filePath + ".erro");
                                File.Delete(filePath);
                                continue;
                            }
                            Certificado _certificado = Configs.getConfigCNPJ(auxCNPJ);

                            dbNfe.updateRetornoRecibo(nRec, cStat, xMotivo, c);
                        }
                        else if (cStat == 104)
                        {
                            // For 104 the second cStat and xMotivo, at index 1, replace the first
                            // ones. These values drive the protocol choice and every update below.
                            cStat = Convert.ToInt32(_XMLRetorno.GetElementsByTagName("cStat")[1].InnerText);
                            xMotivo = _XMLRetorno.GetElementsByTagName("xMotivo")[1].InnerText;
                            nRec = _XMLRetorno.GetElementsByTagName("nRec")[0].InnerText;
                            string chaveNota = _XMLRetorno.GetElementsByTagName("chNFe")[0].InnerText;
                            String nomeArqXMLPedRet = Path.GetFileName(filePath);
                            String nomeArqXMLWS = nomeArqXMLPedRet;
                            nomeArqXMLPedRet = nomeArqXMLPedRet.Replace(padrao, padraoPedido);
                            nomeArqXMLWS = nomeArqXMLWS.Replace(padrao, padraoWS);
                            
                            nomeArqXMLPedRet = c.dirInput_ + "\\" + nomeArqXMLPedRet;
                            nomeArqXMLWS = c.dirInput_ + "\\" + nomeArqXMLWS;
                            string strProtocolo = "";
                            // A protocol number is passed on only for inner status 100 or 302;
                            // every other status sends an empty string.
                            if (cStat == 100 || cStat == 302)
                            {
                                strProtocolo = _XMLRetorno.GetElementsByTagName("nProt")[0].InnerText;
                            }
                            else if (cStat == 202 || cStat == 290)
                            {
                                chaveNota = _XMLRetorno.GetElementsByTagName("chNFe")[0].InnerText;
                                // The stored note is looked up as "#NFe" plus the key. It is
                                // rewritten to "<key>-nfe.xml" through a ".tmp" file so the final
                                // file appears whole.
                                String xml = dbNfe.getXmlNotabyIDNota("#NFe" + chaveNota);
                                // For key K, the file is "K-nfe.xml" in the input folder, written
                                // through "K-nfe.xml.tmp".
                                string fileName = c.dirInput_ + "\\" + chaveNota + "-nfe.xml";
                                // Encoding.Default writes with the runtime's default encoding, not
                                // necessarily UTF-8.
                                using (StreamWriter sw = new StreamWriter(fileName + ".tmp", false, System.Text.Encoding.Default))
                                {
                                    sw.Write(xml);
                                    sw.Close();
                                }
                               
                                // An existing target is deleted first, since Rename fails when the
                                // new name is already taken.
                                if (File.Exists(fileName))
                                    File.Delete(fileName);
                                Microsoft.VisualBasic.FileSystem.Rename(fileName + ".tmp", fileName);
                            }

                            // The conversion return receives the whole reply document along with
                            // the inner status and message. The receipt record is updated
                            // afterwards.
                            dbNfe.geraRetornoConversaoTxt(_XMLRetorno.InnerXml, nRec, xMotivo, strProtocolo, cStat, c, null);

                            dbNfe.updateRetornoRecibo(nRec, cStat, xMotivo, c);
                        }
                        else if (cStat == 202 || cStat == 290) // retorno de recibo (nao pode concatenar a validacao do schema do xml)
                        {

                            // Performs the same rewrite as the inner 202/290 case, but sends an
                            // empty protocol.
                            String chaveNota = _XMLRetorno.GetElementsByTagName("chNFe")[0].InnerText;
                            String xml = dbNfe.getXmlNotabyIDNota("#NFe" + chaveNota);
                            String fileName = c.dirInput_ + "\\" + chaveNota + "-nfe.xml";
                            using (StreamWriter sw = new StreamWriter(fileName + ".tmp", false, System.Text.Encoding.Default))
                            {
                                sw.Write(xml);
                                sw.Close();
                            }
                            if (File.Exists(fileName))
                            {
                                File.Delete(fileName);
                            }
                            Microsoft.VisualBasic.FileSystem.Rename(fileName + ".tmp", fileName);

                            dbNfe.geraRetornoConversaoTxt(_XMLRetorno.InnerXml, nRec, xMotivo, "", cStat, c, null);

                            dbNfe.updateRetornoRecibo(nRec, cStat, xMotivo, c);
                        }                        
                        else // rejeicao (pode acontecer erro do schema que deve ser concatenado)
                        {
                            // Stays null unless the schema check below runs and returns text.
                            String validacao = null;

                            // Validation runs only for 215, 225 or 242, and only when a signed XML
                            // is found for the receipt.
                            if (cStat == 215 || cStat == 225 || cStat == 242)
                            {
                                String XMLNfe = dbNfe.getXmlAssinadoNotabynRec(nRec);
                                if (XMLNfe != null)
                                {
                                    ValidadorSchemaXML validador = new ValidadorSchemaXML();
                                    validacao = validador.validaXML_NFE(XMLNfe);
                                    // The null-conditional operators keep a null result null.
                                    // Newlines are flattened so the combined message stays on one
                                    // line.
                                    validacao = validacao?.Trim();
                                    validacao = validacao?.Replace('\n', ' ');
                                }
                            }

                            // For example, xMotivo "Rejeicao" with validation text "Campo
                            // invalido" becomes "Rejeicao. Campo invalido".
                            if (validacao != null)
                                xMotivo = xMotivo + ". " + validacao;

                            dbNfe.geraRetornoConversaoTxt(_XMLRetorno.InnerXml, nRec, xMotivo, "", cStat, c, null);

                            dbNfe.updateRetornoRecibo(nRec, cStat, xMotivo, c);
                        }

                        //apagar o arquivo atual pois ja foi processado.
                        File.Delete(filePath);      
                    }
                    catch (Exception e)
                    {
                        // The log always names the first configured certificate, whichever file
                        // failed.
                        Logs.addLog("ThreadLoteProcessado",
                                                    "initThread()",
                                                    e.Message,
                                                    c,
                                                    c.certs[0],
                                                    nomeArquivoLoteProcessado);

                        nomeArquivoLoteProcessado = null;

                        // Pauses 5 seconds after a failure, then moves on to the next file.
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
            catch (Exception ex)
            {
                // A failing directory listing, as with a missing input folder, is logged and the
                // pass waits as usual instead of ending the thread.
                BraroLio.Logs.addLog("ThreadLoteProcessado", "initLoteProcessado()", ex.Message);
                // This wait has its own try, so an interrupt during it ends the pass quietly
                // instead of escaping the method.
                try
                {
                    Thread.Sleep(15000);
                }
                catch (ThreadInterruptedException)
                {
                }
            }
        }
    }
}
