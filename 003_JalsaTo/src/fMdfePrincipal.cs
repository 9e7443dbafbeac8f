/*
 * Runs the main screen for listing and acting on MDFe records. A search builds an SQL query from
 * the enabled filters, LoadMDF runs it and fills the list, and the buttons then act on either the
 * selected row or the checked rows. State changes go through dbMDFE calls or through dialogs, and
 * afterwards the row's cStat and Motivo cells are rewritten in place without a new search. The
 * sqlPesquisaMDF field is shared state, so btnProcurar_Click must build it before LoadMDF runs.
 * Cells are read through the column headers' Index values, so the order in which LoadMDF adds
 * subitems must match the column order.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using JalsaTo.cls;
using BraroLio;
using BraroLio;

namespace JalsaTo
{
    public partial class fMdfePrincipal : Form
    {
        /// <summary>
        /// Holds the SELECT text that btnProcurar_Click builds and LoadMDF reads. It stays null
        /// until the first search.
        /// </summary>
        private String sqlPesquisaMDF = null;

        public fMdfePrincipal()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// Opens the system configuration dialog only when the logged-in profile is an
        /// administrator. Any other profile gets a message and nothing opens.
        /// </summary>
        private void configuraçõesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!fLogin.perfil.isAdmin())
            {
                MessageBox.Show("Somente administradores podem acessar este módulo!");
                return;
            }
            fLocalizadorDanfePrincipal config = new fLocalizadorDanfePrincipal();
            config.ShowDialog();
        }

        /// <summary>
        /// Asks for a company first. Only on OK is the shared cls_Manifesto.MDFE reset to a new
        /// manifest and then loaded into the editor, so novoMDFE must run before
        /// carregaTodoManifesto. The list is not searched again here, so a new record appears only
        /// after the next search.
        /// </summary>
        private void btnNovoMDFe_Click(object sender, EventArgs e)
        {
            fSelecionaEmpresa fSel = new fSelecionaEmpresa();
            if ( fSel.ShowDialog() == DialogResult.OK){
                fMontaManifesto manifesto = new fMontaManifesto();
                cls_Manifesto.MDFE.novoMDFE();
                manifesto.carregaTodoManifesto();
                if (manifesto.ShowDialog() == DialogResult.OK){
                }
            }
        }

        private void configuraçõesDoMDFeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            fConfiguracoesCabecalhoMDF cfgMdf = new fConfiguracoesCabecalhoMDF();
            cfgMdf.ShowDialog();
        }

        /// <summary>
        /// Prepares a user value for a quoted SQL literal. Single quotes are doubled on every
        /// protocol, and backslashes are also doubled unless the protocol is SQL Native Client.
        /// Example: O'Neil\x becomes O''Neil\\x on other protocols and O''Neil\x on SQL Native
        /// Client.
        /// </summary>
        private static String escapaSql(String valor, regConfig cfg)
        {
            if (!cfg.protocoloBanco_.Equals("SQL Native Client"))
                valor = valor.Replace("\\", "\\\\");
            return valor.Replace("'", "''");
        }

        /// <summary>
        /// Builds sqlPesquisaMDF from the enabled filters, then loads the list and updates the
        /// total label. The hidden picture box is shown and repainted at once so it is visible
        /// during the blocking query. The finally block hides it again on every exit path.
        /// </summary>
        private void btnProcurar_Click(object sender, EventArgs e)
        {
            try
            {
                // A null configuration means no database parameters are set, so the search stops
                // before any query is built.
                regConfig cfg = registros.getConfs();
                if (cfg == null)
                {
                    MessageBox.Show("Parâmetros de banco não definidos!");
                    return;
                }
                
                pt.Visible = true;
                pt.Refresh();

                // The always-true condition on id gives every later filter an existing WHERE
                // clause to append to with AND.
                sqlPesquisaMDF = " SELECT id, cnpj, data_envio, cstat, xmotivo, errogenerico FROM mdfe where id <> '' ";

                //DATA
                if (edtInicio.Enabled){
                    // The date filter follows edtInicio.Enabled, which chkDataEnvio toggles. SQL
                    // Native Client compares the full timestamp, from 00:00:00 on the start day to
                    // 23:59:59 on the end day. Other protocols compare DATE(DATA_ENVIO). Both
                    // cover whole days, so the same day in both pickers returns that entire day.
                    if (cfg.protocoloBanco_.Equals("SQL Native Client")){
                        sqlPesquisaMDF += " AND  DATA_ENVIO BETWEEN '" + 
                            edtInicio.Value.ToString("yyyy-MM-dd") + " 00:00:00' AND '" + eDtFim.Value.ToString("yyyy-MM-dd") + " 23:59:59'";
                    }else{
                        sqlPesquisaMDF += " AND  DATE(DATA_ENVIO) BETWEEN '" + 
                            edtInicio.Value.ToString("yyyy-MM-dd") + "' AND '" + eDtFim.Value.ToString("yyyy-MM-dd") + "'";
                    }
                }
                
                // ID             
                if ( chkId.Checked ){
                    // Matches any id that contains the trimmed text. An empty box with the check
                    // on adds LIKE '%%', which keeps every row.
                    sqlPesquisaMDF += " AND id LIKE '%" + escapaSql(eIdMDF.Text.Trim(), cfg) + "%'";
                }
                
                //STATUS - MOTIVO            
                if (chkStatusMdf.Checked && cmbStatusMdf.Text.Length > 0){
                    // Compares xmotivo exactly with the chosen text. When nothing is selected the
                    // filter is dropped, even if the box is checked.
                    sqlPesquisaMDF += " AND xmotivo = '" + escapaSql(cmbStatusMdf.Text, cfg) + "'";
                }

                LoadMDF(cfg);
                // The count reflects the rows left after LoadMDF's plate filter, not the number
                // the query returned.
                lblTotalNotas.Text = "Total MDFe - " + lstMDF.Items.Count.ToString();
                
            }finally{
                pt.Visible = false;
            }
        }

        /// <summary>
        /// Runs sqlPesquisaMDF and refills the list with one row per record, reading each record's
        /// stored XML to get the traction vehicle's plate. Any exception is shown in a message box,
        /// and the list keeps whatever it held at that point.
        /// </summary>
        private void LoadMDF(regConfig cfg)
        {
            // One XmlDocument is reused for every row; setting InnerXml replaces its content each
            // time.
            XmlDocument doc = new XmlDocument();
            String vPlacaVeiculo = "";
            try
            {
                Mysql bd = new Mysql(cfg.servidor_, System.Convert.ToString(cfg.porta_), cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                if (cfg.protocoloBanco_.Equals("SQL Native Client"))
                {
                    // On SQL Native Client the session date format is set to year-month-day before
                    // the query. This matches the yyyy-MM-dd literals the search builds.
                    OdbcCommand cmd = bd.getStatement("SET DATEFORMAT YMD");
                    cmd.ExecuteNonQuery();
                }
                DataView tb = bd.RetornaDataSet(sqlPesquisaMDF).Tables[0].DefaultView;
                lstMDF.Items.Clear();
                for (int i = 0; i < tb.Count; i++)
                {
                    // Reset for each row, so a record whose XML can't be loaded gets an empty
                    // plate instead of the previous row's plate.
                    vPlacaVeiculo = "";
                    XmlList lstMDFe = dbMDFE.getXmlMDF(tb[i]["id"].ToString());
                    if (lstMDFe.isOK())
                    {
                        doc.InnerXml = lstMDFe.getXML()[0];
                        // Takes the first veicTracao element from the stored XML and reads its
                        // placa child.
                        XmlNode veiculo = doc.GetElementsByTagName("veicTracao")[0];
                        
                        vPlacaVeiculo = veiculo.SelectSingleNode("placa").InnerText;
                    }

                    //Filtro Veiculo.
                    if (chkPlacaVeículo.Checked &&
                        cmbPlacaVeiculo.Text.Length > 0 && 
                        vPlacaVeiculo.Equals(cmbPlacaVeiculo.SelectedValue) == false)
                    {
                        // The plate filter runs here, after the query, because the plate exists
                        // only in the XML. A row is skipped when the box is checked, a vehicle is
                        // chosen, and the row's plate differs from the combo's SelectedValue (the
                        // placa member). While this filter is active, rows with no plate are
                        // always skipped.
                        continue;
                    }
                    
                    // Subitems are added in the same order as the designer's columns, so
                    // colCSTAT.Index and the other Index values point at the right cells in the
                    // handlers below.
                    ListViewItem items = lstMDF.Items.Add(tb[i]["id"].ToString());
                    items.SubItems.Add(tb[i]["cnpj"].ToString().ToUpper());
                    items.SubItems.Add(tb[i]["data_envio"].ToString().ToUpper());
                    // Example: "ABC1234" is shown as "ABC-1234". A plate of one or two
                    // characters throws, and the catch below reports it. No plate shows empty.
                    items.SubItems.Add( vPlacaVeiculo.Length > 0 ? vPlacaVeiculo.Insert(3, "-") : "");
                    items.SubItems.Add(tb[i]["cstat"].ToString().ToUpper());
                    items.SubItems.Add(tb[i]["xmotivo"].ToString().ToUpper());
                    items.SubItems.Add(tb[i]["errogenerico"].ToString().ToUpper());
                }
                tb.Dispose();
                bd.close();
            }
            catch (Exception e)
            {
                MessageBox.Show("Erro LoadNotas()\n" + e.Message);
            }
        }

        /// <summary>
        /// Reloads the selected record's XML into the shared cls_Manifesto.MDFE and opens the
        /// editor on it. If loadFromXML returns false, nothing opens. When the row's cStat is one
        /// of the ten listed codes, setToNotEdit makes the editor read-only; any other code leaves
        /// it editable.
        /// </summary>
        private void btnEditMDF_Click(object sender, EventArgs e)
        {
            if (lstMDF.SelectedItems.Count == 0) return;
            ListViewItem li = lstMDF.SelectedItems[0];
            XmlList xmls = dbMDFE.getXmlMDF(li.SubItems[colID.Index].Text);
            if (xmls.isOK() == false)
            {
                DorvoTo.MessageErro("Impossível Carregar o XML do MDFe!\n" + xmls.getErro());
                return;
            }
            String xml = xmls.getXML()[0].ToString();
            if (!cls_Manifesto.MDFE.loadFromXML(xml)) return;
            fMontaManifesto fMdf = new fMontaManifesto();
            fMdf.carregaTodoManifesto();
            if (lstMDF.SelectedItems[0].SubItems[colCSTAT.Index].Text.Equals("002") ||
                lstMDF.SelectedItems[0].SubItems[colCSTAT.Index].Text.Equals("003") ||
                lstMDF.SelectedItems[0].SubItems[colCSTAT.Index].Text.Equals("004") ||
                lstMDF.SelectedItems[0].SubItems[colCSTAT.Index].Text.Equals("005") ||
                lstMDF.SelectedItems[0].SubItems[colCSTAT.Index].Text.Equals("100") ||
                lstMDF.SelectedItems[0].SubItems[colCSTAT.Index].Text.Equals("101") ||
                lstMDF.SelectedItems[0].SubItems[colCSTAT.Index].Text.Equals("103") ||
                lstMDF.SelectedItems[0].SubItems[colCSTAT.Index].Text.Equals("104") ||
                lstMDF.SelectedItems[0].SubItems[colCSTAT.Index].Text.Equals("105") ||
                lstMDF.SelectedItems[0].SubItems[colCSTAT.Index].Text.Equals("132")
                )
                fMdf.setToNotEdit();
            fMdf.ShowDialog();
        }

        /// <summary>
        /// Enables both date pickers together. btnProcurar_Click reads edtInicio.Enabled to decide
        /// whether the date filter applies.
        /// </summary>
        private void chkDataEnvio_CheckedChanged(object sender, EventArgs e)
        {
            edtInicio.Enabled = chkDataEnvio.Checked;
            eDtFim.Enabled = chkDataEnvio.Checked;
        }

        /// <summary>
        /// Reloads the motivo list from the database every time the box is checked, so new values
        /// appear without reopening the form.
        /// </summary>
        private void chkStatus_CheckedChanged(object sender, EventArgs e)
        {
            cmbStatusMdf.Enabled = chkStatusMdf.Checked;
            if(chkStatusMdf.Checked){
                LoadMotivosMDF();
            }
        }

        /// <summary>
        /// Fills the status combo with each distinct XMOTIVO in MDFE, ordered by value. A missing
        /// configuration returns quietly and leaves the combo unchanged; errors are shown in a
        /// message box.
        /// </summary>
        private void LoadMotivosMDF()
        {
            try
            {
                regConfig cfg = registros.getConfs();
                if ( cfg == null) return;
                Mysql bd = new Mysql(cfg.servidor_, System.Convert.ToString(cfg.porta_), cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
                String Sql = "SELECT DISTINCT XMOTIVO FROM MDFE ORDER BY XMOTIVO";
                DataView tb = bd.RetornaDataSet(Sql).Tables[0].DefaultView;
                cmbStatusMdf.Items.Clear();
                for (int i = 0; i < tb.Count; i++)
                {                    
                    cmbStatusMdf.Items.Add(tb[i]["XMOTIVO"].ToString());
                }
                tb.Dispose();
                bd.close();
            }
            catch (Exception e)
            {
                MessageBox.Show("Erro LoadMotivosNotas()\n" + e.Message);
            }
        }

        /// <summary>
        /// Binds the vehicle combo to the list from Veiculos.obterTodosVeiculosConcatNomePlaca. The
        /// combo shows nome and returns placa as SelectedValue, which LoadMDF compares with each
        /// record's plate.
        /// </summary>
        private void LoadPlacasVeiculos()
        {
            try
            {
                cmbPlacaVeiculo.DataSource = Veiculos.obterTodosVeiculosConcatNomePlaca();
                cmbPlacaVeiculo.DisplayMember = "nome";
                cmbPlacaVeiculo.ValueMember = "placa";
                // No vehicle is preselected, so the combo text is empty and LoadMDF applies no
                // plate filter until the user picks one.
                cmbPlacaVeiculo.SelectedIndex = -1;
            }
            catch (Exception e)
            {
                MessageBox.Show("Erro LoadPlacasVeiculos()\n" + e.Message);
            }
        }

        private void chkId_CheckedChanged(object sender, EventArgs e)
        {
            eIdMDF.Enabled = chkId.Checked;
        }

        /// <summary>
        /// Checks every row. The checked set drives the send and query buttons; the other actions
        /// use the selected row.
        /// </summary>
        private void btnMarkAllNfe_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem li in lstMDF.Items) li.Checked = true;
        }

        private void btnUmarkAllNfe_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem li in lstMDF.Items) li.Checked = false;
        }
        
        /// <summary>
        /// Queues every checked record whose cStat equals the STATUS_EM_DIGITACAO or
        /// STATUS_EM_CONTIGENCIA code. setMDfToEnvio marks it, and the row is rewritten to the
        /// awaiting-send status. Rows in any other status are skipped silently and not counted, so
        /// the final total counts only queued records.
        /// </summary>
        private void btnEnviarMDF_Click(object sender, EventArgs e)
        {
            if (lstMDF.CheckedItems.Count == 0) return;
            if (DorvoTo.MessagePergunta("Deseja Enviar os MDFe´s Marcados?") == DialogResult.Yes)
            {
                int i = 0;
                foreach (ListViewItem li in lstMDF.CheckedItems)
                {
                    if (li.SubItems[colCSTAT.Index].Text.Equals(StatusInternosMDF.STATUS_EM_DIGITACAO.getcStat()) ||
                        li.SubItems[colCSTAT.Index].Text.Equals(StatusInternosMDF.STATUS_EM_CONTIGENCIA.getcStat()))
                        if (dbMDFE.setMDfToEnvio(li.Text))
                        {
                            li.SubItems[colCSTAT.Index].Text = StatusInternosMDF.STATUS_AGUARDANDO_ENVIO.getcStat();
                            li.SubItems[colXMOTIVO.Index].Text = StatusInternosMDF.STATUS_AGUARDANDO_ENVIO.getxMotivo();
                            i++;
                        }
                        else
                        {
                            DorvoTo.MessageErro("Não Foi Possível Enviar o MDFe " + li.Text);
                        }
                }
                DorvoTo.MessageOK(i.ToString() + " MDFe´s Aguardando ENVIO");
            }
        }

        /// <summary>
        /// Allows cancellation only for cStat 100. The reason dialog receives the record id, and
        /// only when it returns OK is the row rewritten to the awaiting-cancel status with its
        /// error cell cleared. This handler makes no database call itself.
        /// </summary>
        private void btnCancelarMDF_Click(object sender, EventArgs e)
        {
            if (lstMDF.SelectedItems.Count == 0) return;
            ListViewItem li = lstMDF.SelectedItems[0];
            if (!li.SubItems[colCSTAT.Index].Text.Equals("100"))
            {
                DorvoTo.MessageErro("Só Pode ser Cancelado Um MDFe Previamente Autorizado!");
                return;
            }
            fMotivoCancelamentoMDF fCanc = new fMotivoCancelamentoMDF();
            fCanc.setIDMDFToCancelameto(li.SubItems[colID.Index].Text);
            if (fCanc.ShowDialog() == DialogResult.OK){
                li.SubItems[colCSTAT.Index].Text = StatusInternosMDF.STATUS_AGUARDANDO_CANCELAMENTO.getcStat();
                li.SubItems[colXMOTIVO.Index].Text = StatusInternosMDF.STATUS_AGUARDANDO_CANCELAMENTO.getxMotivo();
                li.SubItems[colErroGenerico.Index].Text = "";
                DorvoTo.MessageOK("MDFe Aguardando CANCELAMENTO");
            }
        }

        /// <summary>
        /// Queues every checked record whose cStat is numerically 100 or higher for a query. Codes
        /// such as 002 to 005 parse below 100 and are skipped. The cell must hold an integer for
        /// Convert.ToInt32 to succeed.
        /// </summary>
        private void btnConsultarMDF_Click(object sender, EventArgs e)
        {
            if (lstMDF.CheckedItems.Count == 0) return;
            if (DorvoTo.MessagePergunta("Deseja Consultar os MDFe´s Marcados?") == DialogResult.Yes)
            {
                int i = 0;
                foreach (ListViewItem li in lstMDF.CheckedItems)
                {
                    if (Convert.ToInt32(li.SubItems[colCSTAT.Index].Text) >= 100)
                        if (dbMDFE.setMDfToConsulta(li.Text))
                        {
                            li.SubItems[colCSTAT.Index].Text = StatusInternosMDF.STATUS_AGUARDANDO_CONSULTA.getcStat();
                            li.SubItems[colXMOTIVO.Index].Text = StatusInternosMDF.STATUS_AGUARDANDO_CONSULTA.getxMotivo();
                            li.SubItems[colErroGenerico.Index].Text = "";
                            i++;
                        }
                        else
                        {
                            DorvoTo.MessageErro("Não Foi Possível Consultar o MDFe " + li.Text);
                        }
                }
                DorvoTo.MessageOK(i.ToString() + " MDFe´s Aguardando CONSULTA");
            }
        }

        /// <summary>
        /// Uses the same gate as cancellation: only cStat 100 opens the closing dialog. The row
        /// moves to the awaiting-close status only when that dialog returns OK.
        /// </summary>
        private void btnEncerrarMDF_Click(object sender, EventArgs e)
        {
            if (lstMDF.SelectedItems.Count == 0) return;
            ListViewItem li = lstMDF.SelectedItems[0];
            if (!li.SubItems[colCSTAT.Index].Text.Equals("100"))
            {
                DorvoTo.MessageErro("Só Pode ser Encerrado Um MDFe Previamente Autorizado!");
                return;
            }
            fEncerraMDF fEnc = new fEncerraMDF();
            fEnc.setIDMDFToEncerramento(li.SubItems[colID.Index].Text);
            if (fEnc.ShowDialog() == DialogResult.OK){
                li.SubItems[colCSTAT.Index].Text = StatusInternosMDF.STATUS_AGUARDANDO_ENCERRAMENTO.getcStat();
                li.SubItems[colXMOTIVO.Index].Text = StatusInternosMDF.STATUS_AGUARDANDO_ENCERRAMENTO.getxMotivo();
                li.SubItems[colErroGenerico.Index].Text = "";
                DorvoTo.MessageOK("MDFe Aguardando ENCERRAMENTO");
            }
        }

        /// <summary>
        /// Only a record with cStat 100 opens the driver-inclusion dialog, and the row is not
        /// updated afterwards.
        /// </summary>
        private void btnIncluirCondutor_Click(object sender, EventArgs e)
        {
            if (lstMDF.SelectedItems.Count == 0) return;
            ListViewItem li = lstMDF.SelectedItems[0];
            if (!li.SubItems[colCSTAT.Index].Text.Equals("100"))
            {
                DorvoTo.MessageErro("Só Pode Incluir Condutor em um MDFe Previamente Autorizado!");
                return;
            }
            fInclusaoCondutorPrincipal inclCond = new fInclusaoCondutorPrincipal();
            inclCond.setIDMDF(li.SubItems[colID.Index].Text);
            inclCond.ShowDialog();
        }

        private void sairToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Prints through the external unidanfe.exe in the danfe folder under the startup path, and
        /// only for codes 100, 132 and 006. For 006 the plain record XML is used; for the other
        /// codes the processed XML from getProcMDF. The XML is written to id-procmdfe.xml in the
        /// startup folder, overwriting any earlier file, and that path is passed as the arquivo
        /// argument.
        /// </summary>
        private void btnImprimir_Click(object sender, EventArgs e)
        {
            if (lstMDF.SelectedItems.Count == 0) return;

            if (!lstMDF.SelectedItems[0].SubItems[colCSTAT.Index].Text.Equals("100") &&
                !lstMDF.SelectedItems[0].SubItems[colCSTAT.Index].Text.Equals("132") &&
                !lstMDF.SelectedItems[0].SubItems[colCSTAT.Index].Text.Equals("006"))
            {
                DorvoTo.MessageErro("Só Podem ser Impressos MDFe´s previamente Autorizados!");
                return;
            }
            if (!File.Exists(Application.StartupPath + @"\danfe\unidanfe.exe"))
            {
                MessageBox.Show("Biblioteca de impressão não encontrada!");
                return;
            }

            XmlList retorno = null;
            if (lstMDF.SelectedItems[0].SubItems[colCSTAT.Index].Text.Equals("006"))
            {
                retorno = dbMDFE.getXmlMDF(lstMDF.SelectedItems[0].SubItems[colID.Index].Text);
                if (!retorno.isOK()){
                    DorvoTo.MessageErro(retorno.getErro());
                    return;
                }
            }
            else{
                retorno = dbMDFE.getProcMDF(lstMDF.SelectedItems[0].SubItems[colID.Index].Text);
                if (!retorno.isOK()){
                    DorvoTo.MessageErro(retorno.getErro());
                    return;
                }
            }

            String pathDestino = Application.StartupPath + @"\" + lstMDF.SelectedItems[0].SubItems[colID.Index].Text + "-procmdfe.xml";
            using (StreamWriter sw = new StreamWriter(pathDestino, false, Encoding.UTF8))
            {
                sw.Write(retorno.getXML()[0]);
                sw.Close();
            }
            // The issuer CNPJ is the text of the first child of the first emit element. It is used
            // to look up a registered logo. When no registration is found, or its image path is
            // empty, no Logotipo argument is added.
            XmlDocument doc = new XmlDocument();
            doc.InnerXml = retorno.getXML()[0];
            XmlNode informante = doc.GetElementsByTagName("emit")[0];
            String cnpjInformante = informante.FirstChild.InnerText;
            regCNPJ regAmbiente = regCNPJ.getRegCnpj(cnpjInformante);
            
            String exe = Application.StartupPath + @"\danfe\unidanfe.exe";
            String param = " arquivo=\"" + pathDestino + "\" configuracao=RETRATO visualizar=1  imprimir=0  impressora=\"selecionar\" Delete=1 ";
            if (regAmbiente != null)
            {
                if (regAmbiente.img_.Length > 0)
                    param += " Logotipo=\"" + regAmbiente.img_ + "\"";
            }

            Process process = Process.Start(exe, param);
        }

        /// <summary>
        /// Shows the version string in the status bar and shows the Velo menu only for profiles
        /// with resvelo set.
        /// </summary>
        private void fMdfePrincipal_Load(object sender, EventArgs e)
        {
            lblVersao.Text = Versao.versaoMDF_;
            if (fLogin.perfil.resvelo)
                veloToolStripMenuItem.Visible = true;
            else
                veloToolStripMenuItem.Visible = false;
        }

        /// <summary>
        /// The dialog is disposed explicitly because a form shown with ShowDialog is not disposed
        /// when it closes.
        /// </summary>
        private void condutoresToolStripMenuItem_Click(object sender, EventArgs e)
        {
            fCadastroCondutores fCond = new fCadastroCondutores();
            fCond.ShowDialog();
            fCond.Dispose();
        }

        private void veículosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            fCadastroVeículo fVeic = new fCadastroVeículo();
            fVeic.ShowDialog();
            fVeic.Dispose();
        }

        private void reboquesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            fCadastroReboque fRebq = new fCadastroReboque();
            fRebq.ShowDialog();
            fRebq.Dispose();
        }

        /// <summary>
        /// Loads both the plain and the signed XML for the selected record; a failed load becomes
        /// an empty string rather than an error. A non-empty signed XML is wrapped in an enviMDFe
        /// envelope with versao 3.00 and an idLote before both are passed to the viewer.
        /// </summary>
        private void btnVisualizarXML_Click(object sender, EventArgs e)
        {
            String xml = "";
            String xmlAss = "";
            if (lstMDF.SelectedItems.Count == 0) return;
            ListViewItem li = lstMDF.SelectedItems[0];

            XmlList retorno = dbMDFE.getXmlMDF(li.SubItems[colID.Index].Text);
            if (!retorno.isOK()) xml = "";
            else xml = retorno.getXML()[0].ToString();

            retorno = dbMDFE.getXmlAssinadoMDF(li.SubItems[colID.Index].Text);
            if (!retorno.isOK()) xmlAss = "";
            else xmlAss = retorno.getXML()[0].ToString();
            if (xmlAss.Trim().Length > 0){
                const String versaoCTE = "3.00";
                DateTime data = DateTime.Today;
                // DateTime.Today has a zero time, so the hour, minute, second and millisecond
                // parts each add 0. Month and day are not padded, so month 3 and day 7 give 37
                // between the year and the trailing 0000.
                String Lote = System.Convert.ToString(data.Year) + System.Convert.ToString(data.Month) + System.Convert.ToString(data.Day) + System.Convert.ToString(data.Hour) + System.Convert.ToString(data.Minute) + System.Convert.ToString(data.Second) + System.Convert.ToString(data.Millisecond);
                String conteudo = null;
                conteudo = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><enviMDFe xmlns=\"http://www.portalfiscal.inf.br/mdfe\" versao=\"" + versaoCTE + "\"><idLote>" + Lote + "</idLote>" + xmlAss + "</enviMDFe>";
                xmlAss = conteudo;
            }
            fVisualizaXml fVisXML = new fVisualizaXml();
            fVisXML.carregaXml(xml, xmlAss);
            fVisXML.ShowDialog();
            fVisXML.Dispose();
        }

        /// <summary>
        /// Checks the signed XML against the schema. The XML is first parsed into an XmlDocument,
        /// so malformed text fails there and reaches the catch. It is then wrapped in the same
        /// enviMDFe envelope the XML viewer builds and passed to validaXML_MDF. A null result means
        /// valid; any other string is shown as the error list.
        /// </summary>
        private void btnValidaMDFe_Click(object sender, EventArgs e)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                if (lstMDF.SelectedItems.Count == 0) return;
                ListViewItem li = lstMDF.SelectedItems[0];
                XmlList retorno = dbMDFE.getXmlAssinadoMDF(li.SubItems[colID.Index].Text);
                if (!retorno.isOK())
                {
                    DorvoTo.MessageErro("Impossível Carregar o XML do MDFe!\n" + retorno.getErro());
                    return;
                }

                doc.InnerXml = retorno.getXML()[0].ToString();

                const String versaoCTE = "3.00";
                DateTime data = DateTime.Today;
                // Built the same way as in btnVisualizarXML_Click, so the time parts are zero here
                // too.
                String Lote = System.Convert.ToString(data.Year) + System.Convert.ToString(data.Month) + System.Convert.ToString(data.Day) + System.Convert.ToString(data.Hour) + System.Convert.ToString(data.Minute) + System.Convert.ToString(data.Second) + System.Convert.ToString(data.Millisecond);
                String conteudo = null;
                conteudo = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><enviMDFe xmlns=\"http://www.portalfiscal.inf.br/mdfe\" versao=\"" + versaoCTE + "\"><idLote>" + Lote + "</idLote>" + retorno.getXML()[0].ToString() + "</enviMDFe>";
                ValidadorSchemaXML val = new ValidadorSchemaXML();
                String retValidacao = null;
                retValidacao = val.validaXML_MDF(conteudo);
                if (retValidacao != null)
                {
                    fVisualizaErrosSchema fvs = new fVisualizaErrosSchema();
                    fvs.loadStringErros(retValidacao);
                    fvs.ShowDialog();
                }
                else
                {
                    MessageBox.Show("Schema Válido");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro validaSchema() - " + ex.Message);
            }
        }

        /// <summary>
        /// Enables the vehicle combo together with its box, and rebinds the vehicle list every time
        /// the box is checked.
        /// </summary>
        private void chkPlacaVeículo_CheckedChanged(object sender, EventArgs e)
        {
            cmbPlacaVeiculo.Enabled = chkPlacaVeículo.Checked;

            if(chkPlacaVeículo.Checked){
                LoadPlacasVeiculos();
            }
        }

        /// <summary>
        /// Opens the fListaValePedagio list as a modal dialog. The menu that holds this item is
        /// visible only for profiles with resvelo.
        /// </summary>
        private void abrirMóduloToolStripMenuItem_Click(object sender, EventArgs e)
        {
            JalsaTo.VLoe.fListaValePedagio list = new JalsaTo.VLoe.fListaValePedagio();
            list.ShowDialog();

        }  
    }
}
