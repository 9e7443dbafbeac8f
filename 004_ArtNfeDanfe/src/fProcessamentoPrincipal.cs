/*
 * Runs a polling loop that prints documents for pending notes, correction letters and service
 * notes, each read per configured CNPJ from a database. A click on btnInit, or the timer when
 * initAutomatico_ is set, starts a thread running initThreadDanfes; it calls printDanfes over and
 * over and moves the progress bar through BeginInvoke. printDanfes finds rows whose DATA_IMPRESSAO
 * is null, writes their XML to files in the startup folder and runs unidanfe.exe on them, waiting
 * for it to exit. After each row it queues a grid line and stamps DATA_IMPRESSAO, so the next pass
 * skips that row. Stop aborts the thread, and minimizing hides the form to the tray icon.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using VB = Microsoft.VisualBasic;
using BraroLio;
using ArtNFsDanfe;
using System.Xml;
using System.IO;
using System.Data.Odbc;

namespace ArtNfeDanfe {
    public partial class fProcessamentoPrincipal : Form {
        /// <summary>
        /// Worker thread for the printing loop. It is null until btnInit_Click creates it and set
        /// back to null by btnCancelar_Click; the stop button and a confirmed close abort it.
        /// </summary>
        Thread thImprimeDanfes = null;

        public fProcessamentoPrincipal()
        {
            InitializeComponent();

            // The designer makes the tray icon visible but sets no image for it, so the image is
            // assigned here after InitializeComponent has created iconTray.
            iconTray.Icon = Imagens.printer_icon;
            
           
        }

        /// <summary>
        /// Shows a Yes/No prompt before closing. Answering No sets e.Cancel, which keeps the form
        /// and the running thread as they are.
        /// </summary>
        private void fProcessamentoPrincipal_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (MessageBox.Show("Deseja fechar o aplicativo?", "Pergunta", MessageBoxButtons.YesNo) == DialogResult.No)
                e.Cancel = true;
            // Answering Yes also stops the printing loop, whose thread would keep the program running.
            else if (thImprimeDanfes != null)
                thImprimeDanfes.Abort();
        }

        private void sairToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Goes through Close, so this menu item raises the same FormClosing confirmation as
            // the window's close button.
            this.Close();
        }

        private void configuraçõesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the system settings form as a modal dialog. The main form stays blocked until
            // it closes.
            fLocalizadorDanfePrincipal local = new fLocalizadorDanfePrincipal();
            local.ShowDialog();
        }


        /// <summary>
        /// Fires every 500 ms from the start, as set in the designer. It reads the registry config
        /// on each tick. While the config is null or initAutomatico_ is false, nothing happens and
        /// the timer keeps polling.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            regConfig conf = registros.getConfs();
            if (conf != null)
            {
         
                if (conf.initAutomatico_)
                {
                    // The timer is turned off before starting, so the automatic start happens
                    // once. If it stayed on, every later tick would create one more printing
                    // thread.
                    timer.Enabled = false;
                    // Calls the button handler directly, so an automatic start creates the thread
                    // and sets the controls exactly as a manual click does.
                    btnInit_Click(sender, e);
                }
            }
        }

        private void btnInit_Click(object sender, EventArgs e)
        {
            thImprimeDanfes = new Thread(new ThreadStart(initThreadDanfes));
            // Marked as a background thread, so the runtime does not wait for this endless loop
            // when the process exits.
            thImprimeDanfes.IsBackground = true;
            thImprimeDanfes.Start();
            // Puts the form in the running state: Iniciar and the menu are disabled, Parar is
            // enabled and the label reads "Iniciado".
            habilitaControles(false);
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            // The null check makes a second Parar click, or one made before any start, a no-op.
            // Clearing the field lets the next Iniciar create a new thread.
            if (thImprimeDanfes != null)
            {
                thImprimeDanfes.Abort();
                thImprimeDanfes = null;
            }
            habilitaControles(true);
        }

        /// <summary>
        /// state true means idle: Iniciar and the menu are enabled, Parar is disabled and the label
        /// reads "Parado". false is the opposite. The progress bar goes back to 0 in both cases.
        /// </summary>
        private void habilitaControles(bool state)
        {
            btnInit.Enabled = state;
            menuStrip1.Enabled = state;
            btnEnd.Enabled = !state;
            progressBar.Value = 0;

            if (!state)
                lblStatus.Text = "Iniciado";
            else
                lblStatus.Text = "Parado";
        }

        private void fProcessamentoPrincipal_Load(object sender, EventArgs e)
        {
            // Replaces the "00.00.00" placeholder text set in the designer with the version string
            // from Versao.
            lblVersao.Text = Versao.versaoNfe_;
            this.Refresh();
            // Starts in the idle state, so Parar stays disabled until a thread exists.
            habilitaControles(true);        

        }

        /// <summary>
        /// Tray menu "Abrir". It brings back the form that the Resize handler hid when it was
        /// minimized.
        /// </summary>
        private void iconMenuAbrir_Click(object sender, EventArgs e)
        {
            this.Activate();
            this.Show();
            this.Refresh();
        }

        /// <summary>
        /// These delegate types let the worker thread hand control updates to the UI thread through
        /// BeginInvoke. WinForms controls may only be touched from the thread that created them.
        /// </summary>
        private delegate void addValueProgressBarDelegate(int value);

        private void addValueProgressBar(int value)
        {
            // Adds to the current value. ProgressBar throws if Value goes past Maximum, so
            // initThreadDanfes checks Maximum before it queues this call.
            progressBar.Value += value;
        }

        private delegate void setValueProgressBarDelegate(int value);

        private void setValueProgressBar(int value)
        {
            progressBar.Value = value;
        }

        private delegate void addNotaImpressaDelegate(string data, string hora, string idnota, string impressora);

        /// <summary>
        /// The first string becomes the item text and the rest become subitems. The argument order
        /// must match the column order set in the designer: Data, Hora, Nota, Impressora.
        /// </summary>
        private void addNotaImpressa(string data, string hora, string idnota, string impressora)
        {
            ListViewItem lvi = gridNotas.Items.Add(data);
            lvi.SubItems.Add(hora);
            lvi.SubItems.Add(idnota);
            lvi.SubItems.Add(impressora);
        }

        /// <summary>
        /// Body of the worker thread. It resets the bar, then loops with no exit of its own, so
        /// only Thread.Abort ends it. Each pass through printDanfes takes at least one second
        /// because of the sleep at its start.
        /// </summary>
        private void initThreadDanfes()
        {
            addValueProgressBarDelegate addProgress = new addValueProgressBarDelegate(addValueProgressBar);
            setValueProgressBarDelegate setProgress = new setValueProgressBarDelegate(setValueProgressBar);

            BeginInvoke(setProgress, 0);
            while (true)
            {
                printDanfes();
                // The designer sets no Maximum, so it keeps the default of 100. The bar steps 0,
                // 10, … 90, 100, one step per pass. At 100, Maximum > Value is false, so the bar
                // goes back to 0 instead of overflowing.
                if (progressBar.Maximum > progressBar.Value)
                    this.BeginInvoke(addProgress, 10);
                else
                    this.BeginInvoke(setProgress, 0);
            }
        }




        /// <summary>
        /// Makes one pass in three sections: notes in NOTAS, correction letters in CARTA_CORRECAO
        /// joined to NOTAS, and service notes in NFS joined to NFS_CAB_IMP. Each section loops over
        /// conf.cnpjs_ and opens its own connection for each CNPJ. Within a section, a failed row
        /// is logged and the loop goes on. An exception outside a row, or a failed connection, ends
        /// the whole pass.
        /// </summary>
        private void printDanfes()
        {
            regConfig conf = registros.getConfs();
            // Reads the integration settings once per pass with the same connection data. The null
            // case only arises when conf is null, and then the method returns before configs is
            // used.
            Configs configs = conf == null ? null : Configs.getConfsBanco(conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
            // A single XmlDocument serves every row of the first section. Each InnerXml assignment
            // replaces its whole content.
            XmlDocument documenento = new XmlDocument();
            string dir = Application.StartupPath;
            string arqNfe = "";
            // Set to the id of the note being worked on just before it is printed, so the outer
            // catch can log which item failed.
            string notaImpressa = "";

            addNotaImpressaDelegate addNota = new addNotaImpressaDelegate(addNotaImpressa);

            // This one-second pause runs before the null checks as well, so the loop polls about
            // once a second even when no config or CNPJ is set.
            System.Threading.Thread.Sleep(1000);
            if (conf == null)
                return;

            if (conf.cnpjs_.Length == 0)
                return;

            // Points to the connection opened last, so the outer catch can close whichever one was
            // open when the exception happened.
            Mysql bancoAtual = null;
            try
            {
                foreach (regCNPJ cnpj in conf.cnpjs_)
                {
                    #region Impressão de danfes normais

                    Mysql banco = new Mysql(conf.servidor_, Convert.ToString(conf.porta_), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                    bancoAtual = banco;

                    // A failed connection is logged and ends the whole pass, so correction letters
                    // and service notes are not reached either. The next pass tries again after
                    // its one-second pause.
                    if (!banco.Conectado)
                    {
                        Logs.addLog("ArtNfeDanfe", "ImprimeDanfes()", "Impossível conectar no banco " + banco.UltimaMensagemDeErro, "");
                        return;
                    }

                    // Reduces the CNPJ to letters and digits. For example, "12.345.678/0001-90"
                    // becomes "12345678000190". That form is used in the id filter and in the
                    // certificate lookup.
                    string cnpjCertificado = cnpj.cnpj_;
                    cnpjCertificado = cnpjCertificado.Replace("/", "");
                    cnpjCertificado = cnpjCertificado.Replace(".", "");
                    cnpjCertificado = cnpjCertificado.Replace("-", "");
                    cnpjCertificado = new string(cnpjCertificado.Where(char.IsLetterOrDigit).ToArray());

                    // Settings for this CNPJ. A null result chooses the plain canhoto text further
                    // down.
                    Certificado certificado = Configs.getConfigCNPJ(cnpjCertificado, conf.servidor_, conf.porta_.ToString(), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                    // Selects only unprinted rows with one of the four CSTAT values listed. The
                    // LIKE keeps ids that begin with "#NFe" and contain the normalized CNPJ.
                    string sql = " SELECT IDNOTA, XMLNOTA, XMLASSINADO, XMLPROCRET, CSTAT, RETDPEC FROM NOTAS WHERE DATA_IMPRESSAO IS NULL AND (CSTAT = 100 OR CSTAT = 888 OR CSTAT = 124 OR CSTAT = 136) ";
                    sql += " AND IDNOTA LIKE '#NFe%" + cnpjCertificado + "%'";

                    OdbcCommand comando = null;

                    DataView notas = banco.RetornaDataSet(sql).Tables[0].DefaultView;
                    if (notas != null)
                    {
                        // When this CNPJ has nothing to print, an extra five-second pause is added
                        // to the pass, once for each such CNPJ.
                        if (notas.Count == 0)
                        {
                            System.Threading.Thread.Sleep(5000);
                        }

                        // Each row runs in its own try block. A failure is logged with the row's
                        // IDNOTA, the row keeps DATA_IMPRESSAO null, and it is selected again on
                        // every later pass.
                        for (int i = 0; i < notas.Count; i++)
                        {
                            try
                            {
                            string codnota = notas[i]["IDNOTA"].ToString();
                            string xmlNota = notas[i]["XMLNOTA"].ToString();
                            string xmlAssinado = notas[i]["XMLASSINADO"].ToString();
                            // A CSTAT that is not numeric throws here and goes to the row's catch.
                            int cstat = Convert.ToInt32(notas[i]["CSTAT"].ToString());

                            string xmlProcretNfe = "";

                            // For CSTAT 124 the protocol column is ignored, so xmlProcretNfe stays
                            // empty and the stored XMLNOTA is what gets printed. A database NULL
                            // comes back as DBNull, which is not null, and its ToString gives an
                            // empty string, which has the same effect.
                            if (cstat != 124)
                                if (notas[i]["XMLPROCRET"] != null)
                                {
                                    xmlProcretNfe = notas[i]["XMLPROCRET"].ToString();
                                }

                            string emitente_emit = null;
                            // With no protocol, the stored note XML is used as it is. Otherwise
                            // GeraXmlNfe.geraFormatoRemessa combines the signed XML with the
                            // protocol.
                            if (xmlProcretNfe.Trim().Length==0)
                            {
                                documenento.InnerXml = xmlNota;
                            }
                            else
                            {
                                documenento.InnerXml = GeraXmlNfe.geraFormatoRemessa(xmlAssinado, xmlProcretNfe);
                            }

                            arqNfe = dir + "\\" + codnota + ".xml";

                            // The file path, startup folder plus IDNOTA plus ".xml", is what
                            // unidanfe receives as arquivo=.
                            documenento.Save(arqNfe);

                            // tpEmis and mod come from the first matching element. If one is
                            // missing, indexing the list gives null and the row fails in its
                            // catch.
                            int tpEmis = Convert.ToInt32(documenento.GetElementsByTagName("tpEmis")[0].InnerText);
                            
                                string mod = documenento.GetElementsByTagName("mod")[0].InnerText;

                                #region Seleciona Impressora

                                // Looks up a printer override for this note. Its settings, checked
                                // below, take precedence over the CNPJ defaults.
                                ImpressoraEspecifica imp_esp = dbNfe.getImpressoraEspecifica(codnota);

                                string impressora = "";
                                int copias = 1;
                                // mod "55" takes the NFe printer and copy count. Any other value
                                // takes the NFCe settings.
                                if (mod.Trim().Equals("55"))
                                {
                                    impressora = cnpj.impressoraNFe_;
                                    copias = cnpj.numcopiasNFe_;
                                }
                                else
                                {
                                    impressora = cnpj.impressoraNFCe_;
                                    copias = cnpj.numcopiasNFCe_;
                                }

                                // A non-blank override printer replaces the default.
                                if (imp_esp.impressora_.Trim().Length > 0)
                                    impressora = imp_esp.impressora_;

                                // Any override count of zero or more replaces the default. For
                                // example, a CNPJ default of 2 with copias_ 0 gives 0, and the
                                // launch check further down then skips printing.
                                if (imp_esp.copias_ >= 0)
                                    copias = imp_esp.copias_;

                                #endregion

                                #region Auxiliares da Nfe no banco de integração
                                string xml_auxiliares = null;

                            // Auxiliary XML is fetched only when the integration database is in
                            // use. The declaration and the OutrasInf tags are removed so its inner
                            // elements can be placed inside the outrasInf root built below. Only a
                            // declaration written exactly like the one in the string is removed.
                            if (configs.usaBancoIntegracao_)
                                {

                                    xml_auxiliares = BancoIntegracao.getXMLAuxilizarDeColunasDeDanfe(codnota, configs);
                                    if (xml_auxiliares != null)
                                    {
                                        if (xml_auxiliares.Length > 0)
                                        {
                                            xml_auxiliares = xml_auxiliares.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>", "");
                                            xml_auxiliares = xml_auxiliares.Replace("<OutrasInf>", "");
                                            xml_auxiliares = xml_auxiliares.Replace("</OutrasInf>", "");
                                        }
                                    }

                                }

                                #endregion

                                #region mod quando for 65

                                string caminho = dir + "\\danfe\\unidanfe.exe";
                                // unidanfe takes key=value arguments, with file paths and the
                                // printer name in quotes. Everything after this point is appended
                                // to this one string.
                                string parametros = " arquivo=\"" + arqNfe + "\" configuracao=RETRATO impressora=\"" + impressora + "\" copias=" + copias + " visualizar=0  SaidaErros=A  Delete=1 ";

                                if (cnpj.img_.Length > 0)
                                    parametros = parametros + " Logotipo=\"" + cnpj.img_ + "\"";

                            // This flag is applied to every model, not only to 65.
                            if (conf.somenteGeraPdf_)
                                parametros += " imprimir=0 ";
                            else
                                parametros += " imprimir=1 ";

                            #endregion



                            string outrasInf = "";


                                // The emit node is copied into its own document, so that searching
                                // for xNome finds the emitter's name and not another xNome further
                                // down, such as the one under dest.
                                XmlNode emit = documenento.GetElementsByTagName("emit")[0];
                                XmlDocument _doc_emitente = new XmlDocument();
                                _doc_emitente.InnerXml = emit.OuterXml;
                                emitente_emit = _doc_emitente.GetElementsByTagName("xNome")[0].InnerText;

                                XmlNodeList infNfe = documenento.GetElementsByTagName("infNFe");
                            // The infNFe version chooses the date tag: "2.00" reads dEmi, and any
                            // other version reads dhEmi. Parsing and short-date formatting both
                            // use the current culture.
                            string versao = infNfe[0].Attributes["versao"].InnerText;

                            string pedido = "";

                                string emissao = "";
                                if (versao.Equals("2.00"))
                                {
                                    emissao = DateTime.Parse(documenento.GetElementsByTagName("dEmi")[0].InnerText).ToShortDateString();
                                }
                                else
                                {
                                    emissao = DateTime.Parse(documenento.GetElementsByTagName("dhEmi")[0].InnerText).ToShortDateString();
                                }

                            string valorNota = documenento.GetElementsByTagName("vNF")[0].InnerText;

                                // Builds the auxiliary document: an outrasInf root, then
                                // protocolonfe when a protocol exists, then textocanhoto depending
                                // on the settings, then any elements from the integration
                                // database.
                                string textoOutrasinformacoes = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n";

                                textoOutrasinformacoes += "<outrasInf>\n"; // primeira linha do xml

                                XmlDocument prot_cupom = new XmlDocument();

                                if (xmlProcretNfe.Trim().Length > 0)
                                {
                                    prot_cupom.InnerXml = xmlProcretNfe;
                                    // Takes the first nProt in the protocol XML. If there is none,
                                    // the row fails in its catch.
                                    string _nprot = prot_cupom.GetElementsByTagName("nProt")[0].InnerText;
                                    textoOutrasinformacoes += "<protocolonfe>" + _nprot + "</protocolonfe>\n";
                                }

                                // With no certificate settings, the basic receipt text is used for
                                // every model. With settings, mod 65 gets no textocanhoto at all,
                                // and other models get either the basic text plus the footer note
                                // or the extended text.
                                if (certificado == null)
                                {
                                    textoOutrasinformacoes += "<textocanhoto>RECEBEMOS DE " + emitente_emit + " OS PRODUTOS E/OU SERVICOS CONSTANTES DA NOTA FISCAL ELETRONICA INDICADA ACIMA. EMISSAO: " + emissao + " VALOR TOTAL: " + valorNota + " DATA IMPRESSAO: " + System.DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString();

                                    if (pedido.Length > 0)
                                        textoOutrasinformacoes += " Pedido nº: " + pedido;
                                    textoOutrasinformacoes += "</textocanhoto>\n";
                                }
                                else
                                {
                                    if (!mod.Trim().Equals("65"))
                                    {

                                        {
                                            if (!((Certificado)certificado).imprimeDadosCupomRodapeNota_)
                                            {
                                                textoOutrasinformacoes += "<textocanhoto>RECEBEMOS DE " + emitente_emit + " OS PRODUTOS E/OU SERVICOS CONSTANTES DA NOTA FISCAL ELETRONICA INDICADA ACIMA. EMISSAO: " + emissao + " VALOR TOTAL: " + valorNota + " DATA IMPRESSAO: " + System.DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString() + "   " + ((Certificado)certificado).informacoesAdcionaisObsRodape_.ToUpper();

                                                if (pedido.Length > 0)
                                                    textoOutrasinformacoes += " Pedido nº: " + pedido;
                                                textoOutrasinformacoes += "</textocanhoto>\n";
                                            }
                                            else
                                            {

                                                // Takes the second xNome in document order, which
                                                // comes after the emitter's, and the text of the
                                                // first child element of dest, whatever that child
                                                // is. If either is missing, the row fails in its
                                                // catch.
                                                string cfop_serie = documenento.GetElementsByTagName("xNome")[1].InnerText;
                                                XmlNode destinatario = documenento.GetElementsByTagName("dest")[0];
                                                string cfop_cfop = destinatario.FirstChild.InnerText;

                                                string ralsalia_duplicatas = "";
                                                string ralsalia_cupons = "";

                                                // Dup and coupon details are collected only without
                                                // the integration database. With it, both strings
                                                // stay empty and only the auxiliary XML adds extra
                                                // data.
                                                if (configs.usaBancoIntegracao_ == false)
                                                {
                                                    XmlNodeList dup = documenento.GetElementsByTagName("dup");
                                                    if (dup.Count > 0)
                                                    {
                                                        ralsalia_duplicatas += " Dups: ";
                                                        foreach (XmlNode nodedup in dup)
                                                        {
                                                            // Each dup is read by child position: 0 and 2 as
                                                            // text, 1 parsed as a date. A reordered or missing
                                                            // child throws and skips this note.
                                                            ralsalia_duplicatas += nodedup.ChildNodes[0].InnerText + " " + Convert.ToDateTime(nodedup.ChildNodes[1].InnerText).ToShortDateString() + " " + nodedup.ChildNodes[2].InnerText + " ; ";
                                                        }
                                                    }
                                                    //cupons
                                                    XmlNodeList cupons = documenento.GetElementsByTagName("nCOO");
                                                    // Each nCOO value is followed by a space, and the
                                                    // list starts with " Cupons: ". With no nCOO
                                                    // elements, nothing is added.
                                                    if (cupons.Count > 0)
                                                    {
                                                        ralsalia_cupons += " Cupons: ";
                                                        foreach (XmlNode nodenCOO in cupons)
                                                            ralsalia_cupons += nodenCOO.InnerText + " ";

                                                    }
                                                }


                                                // Extended text: first the dest child and the
                                                // uppercase second name, then the standard receipt
                                                // sentence and the uppercase footer note, then the
                                                // dup and coupon strings just before the closing
                                                // tag.
                                                textoOutrasinformacoes += "<textocanhoto>" + cfop_cfop + " - " + cfop_serie.ToUpper() + ", RECEBEMOS DE " + emitente_emit + " OS PRODUTOS E/OU SERVICOS CONSTANTES DA NOTA FISCAL ELETRONICA INDICADA ACIMA. EMISSAO: " + emissao + " VALOR TOTAL: " + valorNota + " DATA IMPRESSAO: " + System.DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString() + " " + ((Certificado)certificado).informacoesAdcionaisObsRodape_.ToUpper();

                                                if (pedido.Length > 0)
                                                    textoOutrasinformacoes += " Pedido nº: " + pedido + " ";

                                                textoOutrasinformacoes += ralsalia_duplicatas + ralsalia_cupons + "</textocanhoto>\n";

                                            }
                                        }
                                    }

                                }

                                // The integration elements go inside the root, after textocanhoto
                                // and before the closing outrasInf tag.
                                if (xml_auxiliares != null)
                                    if (xml_auxiliares.Length > 0)
                                        textoOutrasinformacoes += xml_auxiliares;

                                // último dado do xml
                                textoOutrasinformacoes += "</outrasInf>";
                                // Salva o campo outrasInf em um arquivo temporario. Esse arquivo será usado pelo Danfe para compor o Codigo de Barras do corpo da Danfe.
                                outrasInf = dir + "\\" + codnota + "danfe.xml";

                                // Writes the file as UTF-8 and overwrites any earlier file for the
                                // same note. outrasInf has just been given a path, so
                                // arquivoauxiliar is added for every note that gets this far.
                                using (StreamWriter writer = new StreamWriter(outrasInf, false, Encoding.UTF8))
                                {
                                    writer.Write(textoOutrasinformacoes);
                                    writer.Close();
                                }

                                if (outrasInf != null)
                                    parametros = parametros + " arquivoauxiliar=\"" + outrasInf + "\"";

                                // PDF output options are added only when dirPDF_ is set and the
                                // folder exists. Otherwise they are left out without any log.
                                if (cnpj.dirPDF_.Trim().Length > 0)
                                {
                                    if (Directory.Exists(cnpj.dirPDF_))
                                    {
                                        string nomePDF = cnpj.dirPDF_ + "\\" + codnota + ".pdf";
                                       parametros = parametros + " NomePDF=\"" +nomePDF +"\"";
                                       parametros = parametros + " PastaPDF=\"" + cnpj.dirPDF_ + "\"";
                                    }
                                }

                                // When tpEmis is 4, the RETDPEC column is written with the system
                                // default encoding and passed as ArquivoEPEC. arquivo= is already
                                // in parametros, so reusing arqNfe here does not change the note
                                // file that unidanfe reads.
                                if (tpEmis == 4)
                                {
                                    string xmlRetEpec = notas[i]["RETDPEC"].ToString();

                                    arqNfe = dir + "\\" + codnota + "-ret-EPEC.xml";
                                    StreamWriter sw = new StreamWriter(arqNfe, false, Encoding.Default);
                                    sw.Write(xmlRetEpec);
                                    sw.Close();

                                    parametros = parametros + " ArquivoEPEC=\"" + arqNfe + "\"";
                                }

                                notaImpressa = codnota;

                                // A count of zero or less skips both the launch and the grid line,
                                // yet the UPDATE below still stamps the row, so it will not be
                                // selected again.
                                if(copias > 0)
                                {
                                  
                                
                                    Process prin = Process.Start(caminho, parametros);
                                    // Waiting for the tool to exit keeps notes printing one at a
                                    // time and makes the stamp below happen only after unidanfe
                                    // has finished with this note.
                                    prin.WaitForExit();
                         

                                    // Uses the system locale. This section shows the time with
                                    // seconds (LongTime), while the other two sections use
                                    // ShortTime.
                                    string dataImpressao = VB.Strings.FormatDateTime(System.DateTime.Now, VB.DateFormat.ShortDate);
                                    string horaImpressa = VB.Strings.FormatDateTime(System.DateTime.Now, VB.DateFormat.LongTime);

                                    // BeginInvoke queues the grid line on the UI thread and
                                    // returns at once, so the worker does not wait for the form.
                                    this.BeginInvoke(addNota, dataImpressao, horaImpressa, codnota, impressora);
                                }
                                

                                // ODBC binds ? markers by position and ignores the parameter
                                // names, so the two parameters must be added in placeholder order.
                                // Setting DATA_IMPRESSAO takes the row out of this section's query
                                // on later passes.
                                comando = banco.getStatement("UPDATE NOTAS SET DATA_IMPRESSAO = ? WHERE IDNOTA = ?");
                                comando.Parameters.Clear();
                                comando.Parameters.Add("@DATA_IMPRESSAO", OdbcType.DateTime).Value = DateTime.Now;
                                comando.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = codnota;
                                comando.ExecuteNonQuery();

                            }
                            catch (Exception ex)
                            {
                                // Logs the row's IDNOTA. The row is not stamped, so it is retried
                                // on every pass until it succeeds.
                                Logs.addLog("ArtNfeDanfe", "ImprimeDanfes()", ex.Message, notas[i]["IDNOTA"].ToString());
                            }
                        }

                        //notas ativas
                        #endregion

                    }

                    // Runs once per CNPJ after all of its rows. Only the command from the last row
                    // is still referenced here.
                    if (notas != null)
                        notas.Dispose();

                    if (comando != null)
                        comando.Dispose();

                    banco.close();

                }

                #region Impressão das cartas de correção
                // Correction letters get a second loop and a new connection for each CNPJ. A
                // failed connection here ends the pass without writing a log.
                foreach (regCNPJ cnpj in conf.cnpjs_)
                {
                    Mysql banco = new Mysql(conf.servidor_, Convert.ToString(conf.porta_), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                    bancoAtual = banco;
                    if (!banco.Conectado)
                        return;

                    string cnpjCertificado = cnpj.cnpj_;
                    cnpjCertificado = cnpjCertificado.Replace("/", "");
                    cnpjCertificado = cnpjCertificado.Replace(".", "");
                    cnpjCertificado = cnpjCertificado.Replace("-", "");
                    cnpjCertificado = new string(cnpjCertificado.Where(char.IsLetterOrDigit).ToArray());

                    string sqlcce = "";
                    // The join concatenates "#NFe" with the letter's IDNOTA: with + for "SQL
                    // Native Client" and with CONCAT for other protocols. Only letters with
                    // CSTAT_CC 135, a send date, no print date and the CNPJ somewhere in the id
                    // are selected.
                    if (conf.protocoloBanco_.Equals("SQL Native Client"))
                    {
                        sqlcce = " SELECT CC.IDEVENTO, CC.IDNOTA, CC.XMOTIVO, CAST(CC.CSTAT AS CHAR(5)) AS CSTAT,  CC.XMOTIVO_CC, CAST(CC.CSTAT_CC AS CHAR(5)) AS CSTAT_CC, CC.DATA_ENVIO, CC.XMLASSINADO, CC.XMLRETORNO,  N.XMLASSINADO AS XMLASSINADONOTA, N.XMLPROCRET FROM CARTA_CORRECAO CC  INNER JOIN NOTAS N ON (N.IDNOTA =  '#NFe'+CC.IDNOTA )  WHERE CC.DATA_ENVIO IS NOT NULL AND CC.CSTAT_CC = 135  AND CC.DATA_IMPRESSAO IS NULL AND CC.IDNOTA LIKE '%" + cnpjCertificado + "%'";
                    }
                    else
                    {
                        sqlcce = " SELECT CC.IDEVENTO, CC.IDNOTA, CC.XMOTIVO, CAST(CC.CSTAT AS CHAR(5)) AS CSTAT,  CC.XMOTIVO_CC, CAST(CC.CSTAT_CC AS CHAR(5)) AS CSTAT_CC, CC.DATA_ENVIO, CC.XMLASSINADO, CC.XMLRETORNO,  N.XMLASSINADO AS XMLASSINADONOTA, N.XMLPROCRET FROM CARTA_CORRECAO CC  INNER JOIN NOTAS N ON (N.IDNOTA =  CONCAT('#NFe',CC.IDNOTA) )  WHERE CC.DATA_ENVIO IS NOT NULL AND CC.CSTAT_CC = 135  AND CC.DATA_IMPRESSAO IS NULL AND CC.IDNOTA LIKE '%" + cnpjCertificado + "%'";
                    }

                    OdbcCommand comando = null;



                    DataView ccs = banco.RetornaDataSet(sqlcce).Tables[0].DefaultView;
                    if (ccs != null)
                    {
                        for (int i = 0; i < ccs.Count; i++)
                        {
                            try
                            {
                            string idevento = ccs[i]["IDEVENTO"].ToString();
                            string idnota = ccs[i]["IDNOTA"].ToString();
                            string xml_nota_assinado = ccs[i]["XMLASSINADONOTA"].ToString();
                            string xml_nota_retorno = ccs[i]["XMLPROCRET"].ToString();
                            string xml_cce_assinado = ccs[i]["XMLASSINADO"].ToString();
                            string xml_cce_retorno = ccs[i]["XMLRETORNO"].ToString();

                            // Rebuilds the note from its signed XML and protocol and saves it as
                            // Nfe<idnota>.xml. The letter's own XML goes to CCe<idnota>.xml.
                            // unidanfe receives both, through arquivo= and nfe=.
                            documenento = new XmlDocument();
                            string arq = GeraXmlNfe.geraFormatoRemessa(xml_nota_assinado, xml_nota_retorno);

                            documenento.InnerXml = arq;
                            string arqNotaCCe = dir + "\\Nfe" + idnota + ".xml";
                            documenento.Save(arqNotaCCe);

                            arq = dbNfe.getXmlProcCCeByXml(xml_cce_assinado, xml_cce_retorno, idnota);
                            documenento.InnerXml = arq;

                            string arqCCe = dir + "\\CCe" + idnota + ".xml";
                            documenento.Save(arqCCe);

                            string caminho = dir + "\\danfe\\unidanfe.exe";

                            // Uses the CNPJ's NFe printer and copy count with no per-note override
                            // or copy check. imprimir=1 is fixed, so somenteGeraPdf_ does not
                            // apply to correction letters.
                            string parametros = " arquivo=\"" + arqCCe + "\" nfe=\"" + arqNotaCCe + "\" configuracao=RETRATO_A impressora=\"" + cnpj.impressoraNFe_ + "\" copias=" + cnpj.numcopiasNFe_ + " imprimir=1  visualizar=0  Delete=1 ";

                            if (cnpj.img_.Length > 0)
                                parametros = parametros + " Logotipo=\"" + cnpj.img_ + "\"";

                            notaImpressa = idnota;
                            Process prin = Process.Start(caminho, parametros);
                            prin.WaitForExit();

                            string dataImpressao = VB.Strings.FormatDateTime(DateTime.Now, VB.DateFormat.ShortDate);
                            string horaImpressa = VB.Strings.FormatDateTime(DateTime.Now, VB.DateFormat.ShortTime);

                            this.BeginInvoke(addNota, dataImpressao, horaImpressa, idnota, cnpj.impressoraNFe_);

                            // Stamped by IDEVENTO, so each correction event row is marked on its
                            // own even when several share one note id.
                            comando = banco.getStatement("UPDATE CARTA_CORRECAO SET DATA_IMPRESSAO = ? WHERE IDEVENTO = ?");
                            comando.Parameters.Clear();
                            comando.Parameters.Add("@DATA_IMPRESSAO", OdbcType.DateTime).Value = DateTime.Now;
                            comando.Parameters.Add("@IDEVENTO", OdbcType.VarChar).Value = idevento;
                            comando.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                // Logs the note id of the failed letter. Its DATA_IMPRESSAO stays
                                // null, so it is retried on later passes.
                                Logs.addLog("ArtNfeDanfe", "ImprimeDanfes()", ex.Message, ccs[i]["IDNOTA"].ToString());
                            }
                        }

                    }

                    if (ccs != null)
                        ccs.Dispose();

                    if (comando != null)
                        comando.Dispose();

                    banco.close();
                }

                #endregion

                #region impressao de nfs-e


                // Service notes: ids must begin with "#NFs" and contain the CNPJ, and CSTAT is
                // compared as the string '100'.
                foreach (regCNPJ cnpj in conf.cnpjs_)
                {
                    Mysql banco = new Mysql(conf.servidor_, Convert.ToString(conf.porta_), conf.banco_, conf.usuario_, conf.senha_, conf.protocoloBanco_);
                    bancoAtual = banco;
                    if (!banco.Conectado)
                        return;

                    string cnpjCertificado = cnpj.cnpj_;
                    cnpjCertificado = cnpjCertificado.Replace("/", "");
                    cnpjCertificado = cnpjCertificado.Replace(".", "");
                    cnpjCertificado = cnpjCertificado.Replace("-", "");
                    cnpjCertificado = new string(cnpjCertificado.Where(char.IsLetterOrDigit).ToArray());

                    string sql = " SELECT NFS.IDNOTA, NCI.NUMERO_RPS, NCI.SERIE, NCI.TIPO FROM NFS " +
                                 " INNER JOIN NFS_CAB_IMP NCI ON ( NCI.CHAVE_ACESSO = NFS.IDNOTA ) " +
                                 " WHERE NFS.DATA_IMPRESSAO IS NULL AND (NFS.CSTAT = '100') " +
                                 " AND NFS.IDNOTA LIKE '#NFs%" + cnpjCertificado + "%'";

                    // Unlike the other sections, this command is prepared once per CNPJ before the
                    // rows and reused. Its parameters are cleared on each row before being bound
                    // again.
                    OdbcCommand comando = banco.getStatement("UPDATE NFS SET DATA_IMPRESSAO = ? WHERE IDNOTA = ?");

                    DataView notas = banco.RetornaDataSet(sql).Tables[0].DefaultView;
                    if (notas != null)
                    {
                        for (int i = 0; i < notas.Count; i++)
                        {
                            try
                            {
                            string idnota = notas[i]["IDNOTA"].ToString();
                            // A non-numeric RPS, series or type throws here and skips this note.
                            int numrps = Convert.ToInt32(notas[i]["NUMERO_RPS"].ToString());
                            int serie = Convert.ToInt32(notas[i]["SERIE"].ToString());
                            int tipo = Convert.ToInt32(notas[i]["TIPO"].ToString());

                            notaImpressa = idnota;

                            // Printing is handed to NFs_Danfe with the connection data, the RPS
                            // number, series and type, and the CNPJ's NFS printer and copy count.
                            // The stamp comes after the call returns.
                            NFs_Danfe ndanfe = new NFs_Danfe();
                            ndanfe.printNFs(conf.servidor_, conf.banco_, conf.usuario_, conf.senha_, conf.porta_, conf.protocoloBanco_, numrps, serie, tipo, cnpj.impressoraNFS_, true, cnpj.numcopiasNFS_);

                            string dataImpressao = VB.Strings.FormatDateTime(DateTime.Now, VB.DateFormat.ShortDate);
                            string horaImpressa = VB.Strings.FormatDateTime(DateTime.Now, VB.DateFormat.ShortTime);

                            // The grid line shows the NFS printer set for this CNPJ.
                            this.BeginInvoke(addNota, dataImpressao, horaImpressa, idnota, cnpj.impressoraNFS_);

                            comando.Parameters.Clear();
                            comando.Parameters.Add("@DATA_IMPRESSAO", OdbcType.DateTime).Value = DateTime.Now;
                            comando.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idnota;
                            comando.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                // Logs the service note's id. The row keeps DATA_IMPRESSAO null,
                                // so it is retried on later passes.
                                Logs.addLog("ArtNfeDanfe", "ImprimeDanfes()", ex.Message, notas[i]["IDNOTA"].ToString());
                            }
                        }

                    }

                    if (notas != null) notas.Dispose();
                    if (comando != null) comando.Dispose();

                    banco.close();

                }


                #endregion
            }
            catch (Exception ex)
            {
                // Any exception outside a note row ends the whole pass, skipping the rest of the
                // rows, CNPJs and sections, and the log names the last item started. Unmarked rows keep
                // DATA_IMPRESSAO null, so the next pass selects them again.
                Logs.addLog("ArtNfeDanfe", "ImprimeDanfes()", ex.Message, notaImpressa);
                // Closes the connection that was open when the exception happened. The next loop
                // pass opens new ones.
                if (bancoAtual != null)
                    bancoAtual.close();
            }

        }

        private void fProcessamentoPrincipal_Resize(object sender, EventArgs e)
        {
            // Hiding the minimized form takes it off the taskbar. Double-clicking the tray icon or
            // choosing Abrir in its menu shows it again.
            if (WindowState == FormWindowState.Minimized)
            {
                // Hide the form.
                Hide();
            }
        }

        /// <summary>
        /// Same as the tray menu's Abrir.
        /// </summary>
        private void iconTray_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Activate();
            this.Show();
            this.Refresh();
        }

        private void configuraçõesDeDanfeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Starts unidanfe in configuration mode and does not wait for it. The returned process
            // is not used afterwards.
            string caminho = Application.StartupPath + "\\danfe\\unidanfe.exe";
            string parametros = " configurar=1";

            Process p = Process.Start(caminho, parametros);
        }

       
    }
}
