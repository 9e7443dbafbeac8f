/*
 * Moves work between an integration database and the input folder on a fixed cycle. initThread
 * runs six steps in order, then sleeps 10 s, and an interrupt ends the thread. The steps turn
 * unprocessed NFe XML rows and correction-letter rows into input files, clear print dates for rows
 * awaiting printing, and write cancellation and number-voiding request files. Each step returns at
 * once when c.usaBancoIntegracao_ is false and opens its own Mysql connection from the same
 * Configs fields. Files are written as ".tmp" and renamed afterwards, and the source row is
 * flagged only once its file is in place. Any exception is logged, ends that step's pass and
 * pauses it 5 s. initIntegracaoBancoNFeAntigas instead copies rows into a NOTAS table of a second
 * database.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Windows.Forms;
using BraroLio;
using System.Threading;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Text;

namespace WeldeRen
{
    public class ThreadIntegracaoBanco
    {
        public static void initThread()
        {
            while (Sincronize.inExec())
            {
                try
                {
                    initIntegracaoBancoNFe();
                    initIntegracaoBancoCCe();
                    initReimprimeNotaBancoIntegracao();
                    initReimprimeCCeBancoIntegracao();
                    initCancelamentoNotaBancoIntegracao();
                    initInutilizacaoNumeracaoBancoIntegracao();
                    // The pause comes only after all six steps; each step catches its own errors,
                    // so one failing step does not keep the others from running in the same cycle.
                    Thread.Sleep(10000);
                }
                catch (ThreadInterruptedException)
                {
                    // An interrupt during any sleep, including a step's 5 s error pause,
                    // propagates here and ends the thread even while Sincronize.inExec() is still
                    // true.
                    return;
                }
            }
        }

        /// <summary>
        /// Turns each FS_NFXML row with flg_processado = 0 into an input file named by key and
        /// emission type. Before writing, it sets tpAmb, moves extra e-mail addresses out of the
        /// XML and adds the MD-5 note, then sets the row's flag.
        /// </summary>
        public static void initIntegracaoBancoNFe()
        {
            Configs c = Configs.getConfs();
            String pFname = "";
            String chv_nfe = "";
            String ext_envio = "";
            String tpemis = "1";
            DataView view = null;
            OdbcCommand cprocessado = null;
            Mysql dbMy = null;

            // One document is reused for every row; assigning InnerXml replaces its whole content,
            // so nothing carries over between rows.
            XmlDocument xml = new XmlDocument();

            try
            {
                if (!c.usaBancoIntegracao_) return;
                dbMy = new Mysql(c.servidor_, c.portaBanco_, c.bancoIntegracao_, c.usuario_, c.senha_, c.protocoloBanco_);
 
                string sql_busca = " SELECT chv_nfe, xml_nfe from FS_NFXML where flg_processado = 0 ";

                // Prepared once and re-bound for each row; ODBC binds the single ? marker by
                // position, so the parameter name is not what matches it.
                cprocessado = dbMy.getStatement("update FS_NFXML set flg_processado = 1 where chv_nfe = ?");
                
                view = dbMy.RetornaDataSet(sql_busca).Tables[0].DefaultView;
                
                if (view == null)
                    return;

                for (int i = 0; i < view.Count; i++)
                {
                    chv_nfe = view[i]["chv_nfe"].ToString();
                    xml.InnerXml = view[i]["xml_nfe"].ToString();
                    tpemis = xml.GetElementsByTagName("tpEmis")[0].InnerText;

                    XmlDocument xmlEmit = new XmlDocument();
                    XmlNode em = xml.GetElementsByTagName("emit")[0];
                    // Copying emit into its own document makes the CNPJ lookup below find the
                    // emitter's element rather than a CNPJ elsewhere in the note.
                    xmlEmit.InnerXml = em.OuterXml;

                    string cnpj = xmlEmit.GetElementsByTagName("CNPJ")[0].InnerText.Trim();
                    Certificado cert = Configs.getConfigCNPJ(cnpj);
                    // Unlike the correction-letter step, an unknown emitter throws, so the
                    // remaining rows of this pass are left for later cycles and this row stays
                    // unflagged until its CNPJ is configured.
                    if (cert == null) throw new Exception("Cnpj "+cnpj+" não configurado no ArtNFeConf!");

                    // The certificate's configured environment replaces whatever tpAmb the stored
                    // XML carried.
                    xml.GetElementsByTagName("tpAmb")[0].InnerText = cert.ambiente_;

                    // The trimmed tpEmis picks the file suffix: "1" or any unlisted value gives
                    // "-nfe.xml", "4" gives "-envEPEC.xml" and "5" gives "-cont.xml"; for example
                    // " 5" yields chv_nfe + "-cont.xml".
                    if (tpemis.Trim().Equals("1"))
                    {
                        ext_envio = "-nfe.xml";
                    }
                    else if (tpemis.Trim().Equals("4"))
                    {
                        ext_envio = "-envEPEC.xml";
                    }
                    else if (tpemis.Trim().Equals("5"))
                    {
                        ext_envio = "-cont.xml";
                    }
                    else
                    {
                        ext_envio = "-nfe.xml";
                    }

                    //EMAIL
                    String email_obsCont = "";
                    XmlNodeList list = xml.GetElementsByTagName("infAdic");

                    if (list.Count > 0)
                    {
                        // ChildNodes is live, so after a RemoveChild the next node slides into
                        // index k; the k-- makes the loop test that index again instead of
                        // skipping it.
                        for (int k = 0; k < list[0].ChildNodes.Count; k++)
                        {
                            if (list[0].ChildNodes[k].Name.Equals("obsCont"))
                            {
                                // Only an obsCont's first attribute is compared. A later
                                // EMAIL_TRANS entry with non-empty text overrides earlier ones,
                                // and all EMAIL_TRANS and PAR_IMP_DANFE entries are removed from
                                // the XML written out.
                                if (list[0].ChildNodes[k].Attributes[0].Value.Equals("EMAIL_TRANS"))
                                {
                                    if (list[0].ChildNodes[k].FirstChild.InnerText.Length > 0)
                                        email_obsCont = list[0].ChildNodes[k].FirstChild.InnerText;
                                    list[0].RemoveChild(list[0].ChildNodes[k]);
                                    k--;
                                }
                                else if (list[0].ChildNodes[k].Attributes[0].Value.Equals("PAR_IMP_DANFE"))
                                {
                                    list[0].RemoveChild(list[0].ChildNodes[k]);
                                    k--;
                                }
                            }
                        }


                        // With a configured md5_, "MD-5: <md5_>;" is placed before the existing
                        // infCpl content, or a new infCpl holding only that text is appended as
                        // the last child of infAdic.
                        if (c.md5_.Trim().Length > 0)
                        {
                            XmlNodeList listDadosAdic = xml.GetElementsByTagName("infCpl");
                            if (listDadosAdic.Count > 0)
                            {
                                listDadosAdic[0].InnerXml = "MD-5: " + c.md5_ + ";" + listDadosAdic[0].InnerXml;
                            }
                            else
                            {
                                // Elements are created in the NFe namespace so they match their
                                // siblings and serialize without an empty xmlns declaration.
                                XmlNode x = xml.CreateElement("infCpl", "http://www.portalfiscal.inf.br/nfe");
                                x.InnerText = "MD-5: " + c.md5_ + ";";
                                list[0].AppendChild(x);
                            }
                        }

                    }
                    else
                    {

                        // Without infAdic, a new infAdic wrapping the MD-5 infCpl is appended as
                        // the last child of the first infNFe; with an empty md5_ the XML gets no
                        // addition.
                        if (c.md5_.Trim().Length > 0)
                        {
                            XmlNodeList infNFe = xml.GetElementsByTagName("infNFe");
                            XmlNode adic = xml.CreateElement("infAdic", "http://www.portalfiscal.inf.br/nfe");
                            XmlNode infCpl = xml.CreateElement("infCpl", "http://www.portalfiscal.inf.br/nfe");
                            infCpl.InnerText = "MD-5: " + c.md5_ + ";";
                            adic.AppendChild(infCpl);
                            infNFe[0].AppendChild(adic);
                        }
                    }

                    XmlDocument xmlDest = new XmlDocument();
                    XmlNode emi = xml.GetElementsByTagName("dest")[0];
                    xmlDest.InnerXml = emi.OuterXml;
                    XmlNodeList emails = xmlDest.GetElementsByTagName("email");
                    if (emails.Count > 0)
                    {
                        // The address list saved for e-mailing is the dest email text plus the
                        // EMAIL_TRANS text, while the XML keeps only the part before the first
                        // ';'. For example, "a@x;b@y" with "c@z" stores "a@x;b@y;c@z" and leaves
                        // "a@x" in dest.
                        String email_final = emails[0].InnerText;
                        if(email_obsCont.Trim().Length>0)
                            email_final = email_final + ";" + email_obsCont;

                        BraroLio.dbNfe.insertEMailNota("#NFe" + chv_nfe, email_final);
                        
                        char[] delimiter = { ';' };
                        string[] email = emails[0].InnerText.Split(delimiter);
                        emails[0].InnerText = email[0];
                    }
                    else
                    {
                        // Without a dest email only the EMAIL_TRANS address is stored, and nothing
                        // at all when that is empty too.
                        if (email_obsCont.Trim().Length > 0)
                            BraroLio.dbNfe.insertEMailNota("#NFe"+chv_nfe, email_obsCont);
                    }

                    pFname = c.dirInput_ + "\\" + chv_nfe + ext_envio;

                    // Encoding.UTF8 writes a byte-order mark at the start of the file.
                    using (StreamWriter outfile = new StreamWriter(pFname + ".tmp", false, Encoding.UTF8))
                    {
                        outfile.Write(xml.InnerXml.ToString());
                        outfile.Close();
                    }
                    // Rename fails when the target exists, so an earlier file for the same key and
                    // suffix is removed first and replaced.
                    if (System.IO.File.Exists(pFname))
                        System.IO.File.Delete(pFname);

                    Microsoft.VisualBasic.FileSystem.Rename(pFname + ".tmp", pFname);
                    // The flag is set only after the file is in place, so a failure before
                    // ExecuteNonQuery leaves the row at 0 and the next cycle writes the file
                    // again.
                    cprocessado.Parameters.Clear();
                    cprocessado.Parameters.AddWithValue("@chv_nfe", chv_nfe);
                    cprocessado.ExecuteNonQuery();
                }
                // These releases run when the loop finishes; on an exception the catch below
                // releases the command and the connection.
                cprocessado.Dispose();
                view.Dispose();
                dbMy.close();
            }
            catch (Exception ex)
            {
                if (cprocessado != null) cprocessado.Dispose();
                if (dbMy != null) dbMy.close();
                Logs.addLog("ThreadIntegracaoBanco", "initIntegracaoBancoNFe()", ex.Message, chv_nfe);
                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// Builds a pipe-delimited correction-letter text file for each FS_NFCCE row with
        /// flg_processado = 0, read in chv_nfe and Id_Evento order, and flags the key after writing
        /// it.
        /// </summary>
        public static void initIntegracaoBancoCCe()
        {
            Configs c = Configs.getConfs();
            Certificado cert = null;
            String pFname = "";
            String chv_nfe = "";
            String num_cnpj = "";
            String des_xtexto = "";
            String cSigla = "";
            String IDCCe = "";
            String senvEvento = "";
            String cIdEvento = "";
            String dhEvento = "";
            String cOrgao = "";
            String tpAmb = "";
            String conteudo = "";
            DataView view = null;
            OdbcCommand cprocessado = null;
            Mysql dbMy = null;
            ConvertLayoutTxtToXml oCFeConvert = new ConvertLayoutTxtToXml();
            try
            {
                if (!c.usaBancoIntegracao_) return;
                dbMy = new Mysql(c.servidor_, c.portaBanco_, c.bancoIntegracao_, c.usuario_, c.senha_, c.protocoloBanco_);
                
                string sql_busca = " SELECT chv_nfe, num_cnpj, des_xtexto, Id_Evento, dat_Evento from FS_NFCCE where flg_processado = 0 order by chv_nfe, Id_Evento";
                
                // The update flags every FS_NFCCE row sharing the key, not only the current event;
                // later rows of that key already loaded into view are still written in this pass.
                cprocessado = dbMy.getStatement("update FS_NFCCE set flg_processado = 1 where chv_nfe = ?");
                
                view = dbMy.RetornaDataSet(sql_busca).Tables[0].DefaultView;

                if (view == null)
                    return;

                for (int i = 0; i < view.Count; i++)
                {
                    chv_nfe = view[i]["chv_nfe"].ToString();
                    num_cnpj = view[i]["num_cnpj"].ToString();
                    // The correction text is passed through RemoveCaracteresInvalidos before it
                    // goes into the HP18 record.
                    des_xtexto = oCFeConvert.RemoveCaracteresInvalidos(view[i]["des_xtexto"].ToString());
                    cIdEvento = view[i]["Id_Evento"].ToString();

                    //Data Evento
                    DateTime data = DateTime.Now;

                    // A one-digit sequence is left-padded, so "3" becomes "03" in the Id and the
                    // file name, while HP07 turns it back into 3 with Convert.ToInt32.
                    if (cIdEvento.Length == 1)
                        cIdEvento = "0"+cIdEvento;


                    cert = Configs.getConfigCNPJ(num_cnpj);
                    // An unconfigured CNPJ only skips this row; it stays unflagged, so it is
                    // logged again on every cycle until the CNPJ is configured.
                    if (cert == null)
                    {
                        Logs.addLog("ThreadIntegracaoBanco", "initIntegracaoBancoCCe()", "Cnpj " + num_cnpj + " não configurado no ArtNFeConf!", chv_nfe);
                        continue;
                    }
                    // Components are joined without zero padding, so the length varies; month 3,
                    // day 7 and 9:05:02.045 add "3", "7", "9", "5", "2" and "45" after the year.
                    senvEvento = Convert.ToString(data.Year) + Convert.ToString(data.Month) + Convert.ToString(data.Day)+Convert.ToString(data.Hour)+Convert.ToString(data.Minute)+Convert.ToString(data.Second)+Convert.ToString(data.Millisecond);
                    // The Id joins the fixed prefix, the key and the two-digit sequence, so each
                    // event of one key gets its own Id.
                    IDCCe = "ID110110" + chv_nfe+cIdEvento;

                    // The first two characters of the key are sent as the cOrgao field.
                    cOrgao = chv_nfe.Substring(0,2);

                    tpAmb = cert.ambiente_;

                    // Adds the UTC offset to the local time in "-03:00" style, signed also when
                    // it is not negative ("+00:00").
                    dhEvento = data.ToString("s") + data.ToString("zzz");
                    
                    String tpEvento = "110110";

                    //Formação do Txt
                    conteudo = "HP02|1.00|\n";
                    // Each record is a tag followed by pipe-separated fields ending in "|\n"; HP18
                    // carries the cleaned correction text plus a fixed notice and ends without a
                    // newline.
                    conteudo = conteudo + "HP03|" + senvEvento + "|\n";
                    conteudo = conteudo + "HP05|1.00|\n";
                    conteudo = conteudo + "HP07|" + IDCCe + "|" + cOrgao + "|" + tpAmb + "|" + num_cnpj + "|" + chv_nfe + "|" + dhEvento + "|" + tpEvento + "|" + Convert.ToInt32(cIdEvento).ToString() + "|\n";
                    conteudo = conteudo + "HP18|Carta de Correcao|" + des_xtexto + "|A Carta de Correcao e disciplinada pelo paragrafo 1o-A do art. 7o do Convenio S/N, de 15 de dezembro de 1970 e pode ser utilizada para regularizacao de erro ocorrido na emissao de documento fiscal, desde que o erro nao esteja relacionado com: I - as variaveis que determinam o valor do imposto tais como: base de calculo, aliquota, diferenca de preco, quantidade, valor da operacao ou da prestacao; II - a correcao de dados cadastrais que implique mudanca do remetente ou do destinatario; III - a data de emissao ou de saida.|";

                    //Gravação do arquivo
                    pFname = c.dirInput_ + "\\CCe_" + chv_nfe + cIdEvento + ".txt";

                    // Encoding.Default is the platform's default encoding, not the UTF-8 used for
                    // the NFe XML files, so characters outside it are not written as in the source
                    // row.
                    using (StreamWriter outfile = new StreamWriter(pFname + ".tmp", false, Encoding.Default))
                    {
                        outfile.Write(conteudo);
                        outfile.Close();
                    }
                    if (System.IO.File.Exists(pFname))
                        System.IO.File.Delete(pFname);

                    // Same write-then-flag order as the NFe step: the row stays unflagged, and the
                    // file is rewritten, if anything fails before ExecuteNonQuery.
                    Microsoft.VisualBasic.FileSystem.Rename(pFname + ".tmp", pFname);
                    cprocessado.Parameters.Clear();
                    cprocessado.Parameters.AddWithValue("@chv_nfe", chv_nfe);
                    cprocessado.ExecuteNonQuery();
                }
                cprocessado.Dispose();
                view.Dispose();
                dbMy.close();
            }
            catch (Exception ex)
            {
                if (cprocessado != null) cprocessado.Dispose();
                if (dbMy != null) dbMy.close();
                Logs.addLog("ThreadIntegracaoBanco", "initIntegracaoBancoCCe()", ex.Message, chv_nfe);
                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// For each FS_NFXML row with des_cstat '100' and flg_impresso = 0, clears the print date
        /// kept by BraroLio.dbNfe under "#NFe" + key. It calls
        /// BancoIntegracao.UpdateReimpressaoDeNota only when that reports success; dbMy serves only
        /// the SELECT.
        /// </summary>
        public static void initReimprimeNotaBancoIntegracao()
        {
            Configs c = Configs.getConfs();
            String chv_nfe = "";
            DataView view = null;
            Mysql dbMy = null;

            try
            {
                if (!c.usaBancoIntegracao_) return;
                dbMy = new Mysql(c.servidor_, c.portaBanco_, c.bancoIntegracao_, c.usuario_, c.senha_, c.protocoloBanco_);
                string sql_busca = " SELECT chv_nfe from FS_NFXML where des_cstat = '100' and flg_impresso = 0 ";

                view = dbMy.RetornaDataSet(sql_busca).Tables[0].DefaultView;

                if (view == null)
                    return;

                for (int i = 0; i < view.Count; i++)
                {
                    chv_nfe = view[i]["chv_nfe"].ToString();

                    //Determina data de impressao da nota com null
                    if (BraroLio.dbNfe.zeraDataImpressaoNFE("#NFe" + chv_nfe, null))
                        BraroLio.BancoIntegracao.UpdateReimpressaoDeNota(chv_nfe, c);
                }

                view.Dispose();
                dbMy.close();

            }
            catch (Exception ex)
            {
                if (dbMy != null) dbMy.close();
                Logs.addLog("ThreadIntegracaoBanco", "initReimprimeNotaBancoIntegracao()", ex.Message, chv_nfe);
                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// Works like the NFe reprint step for FS_NFCCE rows with des_cstatcc '135', except the key
        /// goes to zeraDataImpressaoCCE without the "#NFe" prefix.
        /// </summary>
        public static void initReimprimeCCeBancoIntegracao()
        {
            Configs c = Configs.getConfs();
            String chv_nfe = "";
            DataView view = null;
            Mysql dbMy = null;

            try
            {
                if (!c.usaBancoIntegracao_) return;
                dbMy = new Mysql(c.servidor_, c.portaBanco_, c.bancoIntegracao_, c.usuario_, c.senha_, c.protocoloBanco_);
                string sql_busca = " SELECT chv_nfe from FS_NFCCE where des_cstatcc = '135' and flg_impresso = 0  ";

                view = dbMy.RetornaDataSet(sql_busca).Tables[0].DefaultView;

                if (view == null)
                    return;

                for (int i = 0; i < view.Count; i++)
                {
                    chv_nfe = view[i]["chv_nfe"].ToString();

                    //Determina data de impressao da nota com null
                    if (BraroLio.dbNfe.zeraDataImpressaoCCE(chv_nfe, null))
                        BraroLio.BancoIntegracao.UpdateReimpressaoDeCCE(chv_nfe, c);
                }

                view.Dispose();
                dbMy.close();

            }
            catch (Exception ex)
            {
                if (dbMy != null) dbMy.close();
                Logs.addLog("ThreadIntegracaoBanco", "initReimprimeCCeBancoIntegracao()", ex.Message, chv_nfe);
                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// Writes an "ACN_NPG_&lt;key&gt;.SPF" text file for each FS_NFXML row with flg_cancelado =
        /// 1 and des_cstat 100, built from the stored xml_nfeproc, then reports it through
        /// UpdateFlagDeCancelamentoDeNota.
        /// </summary>
        public static void initCancelamentoNotaBancoIntegracao()
        {
            Configs c = Configs.getConfs();
            String chv_nfe = "";
            String xml_nfe = "";
            String fileContent = "";
            String fileName = "";
            DataView view = null;
            Mysql dbMy = null;
            XmlDocument xml = new XmlDocument();

            try
            {
                if (!c.usaBancoIntegracao_) return;
                dbMy = new Mysql(c.servidor_, c.portaBanco_, c.bancoIntegracao_, c.usuario_, c.senha_, c.protocoloBanco_);
                
                string sql_busca = " SELECT chv_nfe, xml_nfeproc, des_xjust from FS_NFXML where flg_cancelado = 1 and des_cstat = 100 ";
                                
                view = dbMy.RetornaDataSet(sql_busca).Tables[0].DefaultView;

                if (view == null)
                    return;

                for (int i = 0; i < view.Count; i++)
                {
                    chv_nfe = view[i]["chv_nfe"].ToString();
                    xml_nfe = view[i]["xml_nfeproc"].ToString();
                                        xml.InnerXml = xml_nfe;

                    fileName = c.dirInput_ + "\\ACN_NPG_" + chv_nfe + ".SPF";
                    XmlNodeList versao = xml.GetElementsByTagName("infNFe");
                    // The version is read from the first infNFe; a missing versao attribute throws
                    // and ends the pass.
                    String strVersao = versao[0].Attributes["versao"].InnerText;
                    // One value per line: key, nProt, the first CNPJ element in document order,
                    // mod, serie and nNF, then the emission date, then the justification with no
                    // trailing newline.
                    fileContent = chv_nfe + "\n";
                    fileContent = fileContent + xml.GetElementsByTagName("nProt")[0].InnerText + "\n";
                    fileContent = fileContent + xml.GetElementsByTagName("CNPJ")[0].InnerText + "\n";
                    fileContent = fileContent + xml.GetElementsByTagName("mod")[0].InnerText + "\n";
                    fileContent = fileContent + xml.GetElementsByTagName("serie")[0].InnerText + "\n";
                    fileContent = fileContent + xml.GetElementsByTagName("nNF")[0].InnerText + "\n";
                    // Only an infNFe versao of exactly "2.00" reads dEmi; any other version reads
                    // dhEmi.
                    if (strVersao.Equals("2.00"))
                        fileContent = fileContent + xml.GetElementsByTagName("dEmi")[0].InnerText + "\n";
                    else
                        fileContent = fileContent + xml.GetElementsByTagName("dhEmi")[0].InnerText + "\n";
                    fileContent += view[i]["des_xjust"].ToString();

                    using (StreamWriter outfile = new StreamWriter(fileName + ".tmp", false, Encoding.Default))
                    {
                        outfile.Write(fileContent);
                        outfile.Close();
                    }
                    if (System.IO.File.Exists(fileName))
                        System.IO.File.Delete(fileName);
                    Microsoft.VisualBasic.FileSystem.Rename(fileName + ".tmp", fileName);
                    
                    // The file is complete under its final name before the integration database is
                    // updated, so a failure in between leaves the row selectable on the next
                    // cycle.
                    BraroLio.BancoIntegracao.UpdateFlagDeCancelamentoDeNota(chv_nfe, c);
                }

                view.Dispose();
                dbMy.close();
            }
            catch (Exception ex)
            {
                if (dbMy != null) dbMy.close();
                Logs.addLog("ThreadIntegracaoBanco", "initCancelamentoNotaBancoIntegracao()", ex.Message, chv_nfe);
                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// Writes an inutNFe request file for each fs_nfinu row with Flg_Processado = 0, then
        /// updates the integration row and records the Id through BraroLio.dbNfe.
        /// </summary>
        public static void initInutilizacaoNumeracaoBancoIntegracao()
        {
            Configs c = Configs.getConfs();
            String chv_inut = "";
            String strInut = "";
            String fileName = "";
            DataView view = null;
            Mysql dbMy = null;
            Certificado cert = null;
            XmlDocument xml = new XmlDocument();
            ConvertLayoutTxtToXml oCFeConvert = null;

            try
            {
                if (!c.usaBancoIntegracao_) return;

                oCFeConvert = new ConvertLayoutTxtToXml();
                dbMy = new Mysql(c.servidor_, c.portaBanco_, c.bancoIntegracao_, c.usuario_, c.senha_, c.protocoloBanco_);
                
                string sql_busca = " SELECT Seq_inu, Cod_uf, Des_Ano, Num_Cnpj, Des_Modelo, Ser_Nota, Num_NotaIni, Num_NotaFim, Tip_Nf, Des_Xtexto  from fs_nfinu where Flg_Processado = 0";
                
                view = dbMy.RetornaDataSet(sql_busca).Tables[0].DefaultView;

                if (view == null)
                    return;

                for (int i = 0; i < view.Count; i++)
                {
                    // The column names differ in case from the SELECT list; DataRow lookup by name
                    // falls back to a case-insensitive match.
                    String seq_inu = view[i]["Seq_Inu"].ToString();
                    String cUF = view[i]["Cod_uf"].ToString();
                    // Keeps characters 2 and 3, so "2031" becomes "31"; a value shorter than four
                    // characters throws and ends the pass.
                    String ano = view[i]["Des_Ano"].ToString().Substring(2, 2);
                    String num_cnpj = view[i]["Num_Cnpj"].ToString();
                    String cod_mod = view[i]["Des_Modelo"].ToString();
                    // Series and range limits are parsed as integers, so non-numeric text throws
                    // and leading zeros are dropped before the fixed-width formatting below.
                    int serie = Convert.ToInt32(view[i]["Ser_Nota"].ToString());
                    int nNFIni = Convert.ToInt32(view[i]["Num_NotaIni"].ToString());
                    int nNFFin = Convert.ToInt32(view[i]["Num_NotaFim"].ToString());
                    String Justificativa = oCFeConvert.RemoveCaracteresInvalidos(view[i]["Des_Xtexto"].ToString());
                    Justificativa = oCFeConvert.RemoveCaracteresInvalidos(Justificativa);
                    cert = Configs.getConfigCNPJ(num_cnpj);
                    if (cert == null)
                    {
                        Logs.addLog("ThreadIntegracaoBanco", "initInutilizacaoNumeracaoBancoIntegracao()", "Cnpj " + num_cnpj + " não configurado no ArtNFeConf!", seq_inu);
                        continue;
                    }

                    // Fields are packed at fixed widths: cUF "12", ano "31", mod "34", serie 1 and
                    // range 10..12 give "1231" + num_cnpj + "34" + "001" + "000000010" +
                    // "000000012"; the XML elements carry the unpadded numbers.
                    chv_inut = cUF + ano + num_cnpj + cod_mod + serie.ToString("D3") + nNFIni.ToString("D9") + nNFFin.ToString("D9");
                    // The request version is written as "4.00" regardless of the row's contents.
                    strInut = "<inutNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"4.00\">\n" +
                           "<infInut Id=\"ID" + chv_inut + "\">\n" +
                            "<tpAmb>" + cert.ambiente_ + "</tpAmb>\n" +
                            "<xServ>INUTILIZAR</xServ>\n" +
                            "<cUF>" + cUF + "</cUF>\n" +
                            "<ano>" + ano + "</ano>\n" +
                            "<CNPJ>" + num_cnpj + "</CNPJ>\n" +
                            "<mod>" + cod_mod + "</mod>\n" +
                            "<serie>" + serie.ToString() + "</serie>\n" +
                            "<nNFIni>" + nNFIni.ToString() + "</nNFIni>\n" +
                            "<nNFFin>" + nNFFin.ToString() + "</nNFFin>\n" +
                            "<xJust>" + Justificativa + "</xJust>\n" +
                          "</infInut>\n" +
                         "</inutNFe>";

                    // The file is named by the Id without its "ID" prefix plus "-ped-inu.xml".
                    fileName = c.dirInput_ + "\\" + chv_inut + "-ped-inu.xml";
                    using (StreamWriter outfile = new StreamWriter(fileName + ".tmp", false, Encoding.Default))
                    {
                        outfile.Write(strInut);
                        outfile.Close();
                    }
                    if (System.IO.File.Exists(fileName))
                        System.IO.File.Delete(fileName);
                    Microsoft.VisualBasic.FileSystem.Rename(fileName + ".tmp", fileName);

                    // Both records are made only after the rename, so a failure before them leaves
                    // the row unprocessed and the file is written again next cycle.
                    BraroLio.BancoIntegracao.UpdateFlagDeInutilizacaoDeNumeracao(seq_inu, chv_inut, c);
                    BraroLio.dbNfe.insertRegistroInutilizacao("#NFe" + chv_inut, c);

                }

                view.Dispose();
                dbMy.close();

            }
            catch (Exception ex)
            {
                if (dbMy != null) dbMy.close();
                Logs.addLog("ThreadIntegracaoBanco", "initInutilizacaoNumeracaoBancoIntegracao()", ex.Message, chv_inut);
                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// Copies integration rows missing from the NOTAS table of the c.banco_ database. It splits
        /// each stored XML into the protNFe content and two versions of the note, then inserts
        /// them, falling back to an update of the same IDNOTA.
        /// </summary>
        public static void initIntegracaoBancoNFeAntigas()
        {
            Configs c = Configs.getConfs();
            String chv_nfe = "";
            String xml_nfe = "";
            String xml_nfeProc = "";
            String xml_nfeNota = "";
            String dtEnvio = "";
            OdbcCommand insert = null;
            OdbcCommand update = null;
            Mysql dbMy = null;
            Mysql dbMyAntigo = null;
            DataView view = null;

            XmlDocument xml = new XmlDocument();

            try
            {
                if (!c.usaBancoIntegracao_) return;
                dbMy = new Mysql(c.servidor_, c.portaBanco_, c.bancoIntegracao_, c.usuario_, c.senha_, c.protocoloBanco_);
                dbMyAntigo = new Mysql(c.servidor_, c.portaBanco_, c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);

                // Rows are chosen by comparing "#NFe" + key with IDNOTA; COLLATE DATABASE_DEFAULT
                // gives both sides of the NOT IN a single collation.
                string sql_busca = " SELECT fs.chv_nfe, fs.xml_nfe, fs.Dat_Evento from DORDADEX.dbo.FS_NFXML fs  where '#NFe' + fs.Chv_Nfe COLLATE DATABASE_DEFAULT not in (select n.IDNOTA from ARTNFE.dbo.notas n) ";
                
                view = dbMy.RetornaDataSet(sql_busca).Tables[0].DefaultView;

                if (view == null)
                    return;


                // ODBC binds the ? markers by position, so the Parameters below must be added in
                // column order; their names play no part in matching.
                sql_busca = " INSERT INTO NOTAS (IDNOTA, XMLNOTA, XMLASSINADO, XMLPROCRET, DATA_ENVIO, DATA_RETRECIBO, DATA_IMPRESSAO, DATA_EMAIL, CSTAT, XMOTIVO) ";
                sql_busca += "VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
                insert = dbMyAntigo.getStatement(sql_busca);

                sql_busca = " UPDATE NOTAS SET XMLNOTA=?, XMLASSINADO=?, XMLPROCRET=?, DATA_ENVIO=?, DATA_RETRECIBO=?, DATA_IMPRESSAO=?, DATA_EMAIL=?, CSTAT=?, XMOTIVO=? ";
                         sql_busca += "WHERE IDNOTA = ?";
                update = dbMyAntigo.getStatement(sql_busca);

                for (int i = 0; i < view.Count; i++)
                {
                    // xml_nfeNota is set only when a protNFe exists, so resetting it keeps a
                    // previous row's value out of a row without one.
                    chv_nfe = "";
                    xml_nfe = "";
                    xml_nfeProc = "";
                    xml_nfeNota = "";
                    dtEnvio = "";

                    //XML da NOTA
                    chv_nfe = view[i]["chv_nfe"].ToString();
                    xml_nfe = view[i]["xml_nfe"].ToString();

                    dtEnvio = view[i]["Dat_Evento"].ToString();

                    xml.InnerXml = xml_nfe;

                    XmlNodeList nodeNota = xml.GetElementsByTagName("protNFe");
                    if (nodeNota.Count > 0)
                    {
                        // The protNFe inner XML, without its own tags, becomes XMLPROCRET; the
                        // nfeProc left after removing it is saved with its signature as
                        // XMLASSINADO and, once Signature is removed from NFe, as XMLNOTA.
                        xml_nfeNota = nodeNota[0].InnerXml;
                        xml.GetElementsByTagName("nfeProc")[0].RemoveChild(nodeNota[0]);

                    }
                    xml_nfe = xml.OuterXml;

                    XmlNodeList nodeSignature = xml.GetElementsByTagName("Signature");
                    if (nodeSignature.Count > 0)
                    {
                        xml.GetElementsByTagName("NFe")[0].RemoveChild(nodeSignature[0]);
                    }

                    xml_nfeProc = xml.OuterXml;

                    try
                    {
                        insert.Parameters.Clear();
                        insert.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = "#NFe" + chv_nfe.Trim();
                        insert.Parameters.Add("@XMLNOTA", OdbcType.VarChar).Value = xml_nfeProc;
                        insert.Parameters.Add("@XMLASSINADO", OdbcType.VarChar).Value = xml_nfe;
                        insert.Parameters.Add("@XMLPROCRET", OdbcType.VarChar).Value = xml_nfeNota;
                        // The same Dat_Evento text is bound for all four dates and converted by
                        // the driver; CSTAT and XMOTIVO are fixed values.
                        insert.Parameters.Add("@DATA_ENVIO", OdbcType.DateTime).Value = dtEnvio;
                        insert.Parameters.Add("@DATA_RETRECIBO", OdbcType.DateTime).Value = dtEnvio;
                        insert.Parameters.Add("@DATA_IMPRESSAO", OdbcType.DateTime).Value = dtEnvio;
                        insert.Parameters.Add("@DATA_EMAIL", OdbcType.DateTime).Value = dtEnvio;
                        insert.Parameters.Add("@CSTAT", OdbcType.Int).Value = 100;
                        insert.Parameters.Add("@XMOTIVO", OdbcType.VarChar).Value = "Autorizado o uso da NF-e";
                        insert.ExecuteNonQuery();
                    }
                    catch
                    {
                        // Any insert failure falls back to an update with the same values; if the
                        // update also fails the exception goes to the outer handler, which logs it
                        // and ends the pass.
                        try
                        {
                            update.Parameters.Clear();
                            update.Parameters.Add("@XMLNOTA", OdbcType.VarChar).Value = xml_nfeProc;
                            update.Parameters.Add("@XMLASSINADO", OdbcType.VarChar).Value = xml_nfe;
                            update.Parameters.Add("@XMLPROCRET", OdbcType.VarChar).Value = xml_nfeNota;
                            update.Parameters.Add("@DATA_ENVIO", OdbcType.DateTime).Value = dtEnvio;
                            update.Parameters.Add("@DATA_RETRECIBO", OdbcType.DateTime).Value = dtEnvio;
                            update.Parameters.Add("@DATA_IMPRESSAO", OdbcType.DateTime).Value = dtEnvio;
                            update.Parameters.Add("@DATA_EMAIL", OdbcType.DateTime).Value = dtEnvio;
                            update.Parameters.Add("@CSTAT", OdbcType.Int).Value = 100;
                            update.Parameters.Add("@XMOTIVO", OdbcType.VarChar).Value = "Autorizado o uso da NF-e";
                            // IDNOTA is added last so its position matches the marker in the WHERE
                            // clause.
                            update.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = "#NFe" + chv_nfe.Trim();
                            update.ExecuteNonQuery();
                        }
                        catch(Exception e2)
                        {
                            throw e2;
                        }
                    }
                }

                insert.Dispose();
                update.Dispose();
                view.Dispose();
                dbMy.close();
                dbMyAntigo.close();
            }
            catch (Exception ex)
            {
                if (dbMy != null) dbMy.close();
                if (dbMyAntigo != null) dbMyAntigo.close();
                Logs.addLog("ThreadIntegracaoBanco", "initIntegracaoBancoNFeAntigas()", ex.Message, chv_nfe);
                Thread.Sleep(5000);
            }
        }
    }
}
