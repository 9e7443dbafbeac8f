/*
 * Lists correction letters (CCe) stored in the CARTA_CORRECAO table, each joined to its note in
 * NOTAS, and acts on the row a user selects or checks. The search handler builds a SQL string from
 * the filter controls into a shared field. LoadCCe then runs that string and copies each result
 * row into the list, keeping every XML column in a hidden sub-item. The action buttons read those
 * sub-items by position: 5 is the letter status, 7 the letter's signed XML, and 9 and 10 the
 * note's signed and returned XML. Saving, e-mailing and printing each require status "135", and
 * the load handler enables each action from a flag in the logged-in profile.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace BraroLio
{
    /// <summary>
    /// Form for searching and exporting correction letters; the action buttons have rows to work on
    /// only after a search has filled the list.
    /// </summary>
    public class fVisualizaCCe : System.Windows.Forms.Form
    {
        /// <summary>
        /// The row text is IDEVENTO, and the sub-items follow the SELECT order: IDNOTA, XMOTIVO,
        /// CSTAT, XMOTIVO_CC, CSTAT_CC, DATA_ENVIO, XMLASSINADO, XMLRETORNO, XMLASSINADONOTA,
        /// XMLPROCRET. So index 0 is the event id and index 10 is the note's returned XML.
        /// </summary>
        private System.Windows.Forms.ListView lstNotas;
        private System.Windows.Forms.ColumnHeader idNota;
        private System.Windows.Forms.ColumnHeader Status_cc;
        private System.Windows.Forms.ColumnHeader Data_Envio;
        private System.Windows.Forms.ColumnHeader Status;
        private System.Windows.Forms.ColumnHeader cStat;
        private System.Windows.Forms.ColumnHeader cStat_cc;
        private System.Windows.Forms.ColumnHeader xmlAssinado;
        private System.Windows.Forms.ColumnHeader xmlRetorno;
        private System.Windows.Forms.Button btnEnviaNotaMail;
        private System.Windows.Forms.Button btnSalvaXml;
        private System.Windows.Forms.Button btnValidaSchema;
        private System.Windows.Forms.Button btnFechar;
        private System.Windows.Forms.Button btnVisualizarNota;
        private System.Windows.Forms.ColumnHeader idEvento;
        private System.Windows.Forms.FolderBrowserDialog dirToSave;
        private System.Windows.Forms.Button btnImprimir;
        private System.Windows.Forms.ColumnHeader xmlAssinadoNota;
        private System.Windows.Forms.ColumnHeader xmlProcRet;
        /// <summary>
        /// Shown only while btnProcurar_Click runs a search; its finally block hides it again.
        /// </summary>
        private System.Windows.Forms.PictureBox pt;
        /// <summary>
        /// Holds every search control, so when the profile lacks cceacess the whole group is
        /// disabled and no search can be started.
        /// </summary>
        private System.Windows.Forms.GroupBox gbCCeAcess;
        private System.Windows.Forms.Label lblTotalNotas;
        private System.Windows.Forms.Button btnUmarkAllNfe;
        private System.Windows.Forms.Button btnMarkAllNfe;
        private System.Windows.Forms.CheckBox chkSomenteAutorizadas;
        private System.Windows.Forms.DateTimePicker eDtFim;
        private System.Windows.Forms.CheckBox chkDataEnvio;
        private System.Windows.Forms.Button btnProcurar;
        private System.Windows.Forms.DateTimePicker edtInicio;
        private System.Windows.Forms.TextBox eIdCCe;
        private System.Windows.Forms.CheckBox chkIdCCe;
        private System.ComponentModel.IContainer components = null;

        public fVisualizaCCe()
        {
            //Esta chamada é exigida pelo Windows Form Designer.
            InitializeComponent();
        }
        #region Metodos proprios
        /// <summary>
        /// Ties both date pickers to the check box. The search then reads edtInicio.Enabled, not
        /// the check box, to decide whether to add a date range.
        /// </summary>
        private void chkDataEnvio_CheckedChanged(object sender, System.EventArgs e)
        {
            this.edtInicio.Enabled = this.chkDataEnvio.Checked;
            this.eDtFim.Enabled = this.chkDataEnvio.Checked;    
        }
        /// <summary>
        /// Query text shared by the search handler, which builds it, and LoadCCe, which runs it; it
        /// stays null until the first search.
        /// </summary>
        private string sqlPesquisaCCe = null;
        private void btnProcurar_Click(object sender, System.EventArgs e)
        {
            try
            {

                BraroLio.regConfig meusCfg = BraroLio.registros.getConfs();
                // Without settings nothing is loaded, but the finally block still runs and hides
                // the picture.
                if (meusCfg == null) return;
                this.pt.Visible = true;
                // Refresh paints the picture at once, because the query that follows blocks the UI
                // thread until it returns.
                this.pt.Refresh();

                this.sqlPesquisaCCe = " SELECT CC.IDEVENTO, CC.IDNOTA, CC.XMOTIVO, CAST(CC.CSTAT AS CHAR(5)) AS CSTAT, " +
                                               " CC.XMOTIVO_CC, CAST(CC.CSTAT_CC AS CHAR(5)) AS CSTAT_CC, CC.DATA_ENVIO, CC.XMLASSINADO, CC.XMLRETORNO, " +
                                               " N.XMLASSINADO AS XMLASSINADONOTA, N.XMLPROCRET FROM CARTA_CORRECAO CC ";

                // The NOTAS id carries a "#NFe" prefix that the letter's id lacks, so the join
                // adds it. With "SQL Native Client" the '+' operator joins the strings; any other
                // protocol uses CONCAT.
                if (meusCfg.protocoloBanco_.Equals("SQL Native Client"))
                    this.sqlPesquisaCCe += " INNER JOIN NOTAS N ON (N.IDNOTA =  '#NFe'+CC.IDNOTA ) ";
                else
                    this.sqlPesquisaCCe += " INNER JOIN NOTAS N ON (N.IDNOTA =  CONCAT('#NFe',CC.IDNOTA) ) ";

                // Letters never sent have a null DATA_ENVIO and are left out.
                this.sqlPesquisaCCe += " WHERE CC.DATA_ENVIO IS NOT NULL ";

                if (eIdCCe.Enabled)
                {
                    // Single quotes are doubled so the typed text stays inside the quoted LIKE
                    // literal; for example ab'c becomes ab''c. The filter then matches any IDNOTA
                    // that contains the text.
                    string idFiltro = eIdCCe.Text.Trim().Replace("'", "''");
                    if (!meusCfg.protocoloBanco_.Equals("SQL Native Client"))
                        idFiltro = idFiltro.Replace("\\", "\\\\");
                    this.sqlPesquisaCCe += " AND CC.IDNOTA LIKE '%" + idFiltro + "%'";
                }


                if (this.chkSomenteAutorizadas.Checked)
                {
                    // Keeps only letters whose CSTAT_CC is 135, the same value the action buttons
                    // require.
                    this.sqlPesquisaCCe += " AND CC.CSTAT_CC = 135 ";
                }

                if (this.edtInicio.Enabled)
                {
                    // With SQL Native Client the range runs from 00:00:00 on the start day to
                    // 23:59:59 on the end day. Otherwise DATE() drops the time, so both days are
                    // compared whole. If the end date is earlier than the start date, BETWEEN
                    // matches nothing.
                    if (meusCfg.protocoloBanco_.Equals("SQL Native Client"))
                    {
                        this.sqlPesquisaCCe += " AND  CC.DATA_ENVIO BETWEEN '" + this.edtInicio.Value.ToString("yyyy-MM-dd") + " 00:00:00' AND '" + this.eDtFim.Value.ToString("yyyy-MM-dd") + " 23:59:59'";
                    }
                    else
                    {
                        this.sqlPesquisaCCe += " AND DATE(CC.DATA_ENVIO) BETWEEN '" + this.edtInicio.Value.ToString("yyyy-MM-dd") + "' AND '" + this.eDtFim.Value.ToString("yyyy-MM-dd") + "'";
                    }
                }

                // ORDER BY sets the order of the returned rows, but lstNotas has Sorting set to
                // Ascending, so the list re-sorts the rows by their IDEVENTO text.
                this.sqlPesquisaCCe += " ORDER BY CC.DATA_ENVIO";
                this.LoadCCe();
                // The count comes from the list itself, so after a failed load it shows however
                // many rows remained in it.
                this.lblTotalNotas.Text = "Total CCe - " + this.lstNotas.Items.Count.ToString();
            }
            finally
            {
                this.pt.Visible = false;
            }

        }
        /// <summary>
        /// Runs sqlPesquisaCCe on a new connection built from the registry settings and refills
        /// lstNotas. It must be called after btnProcurar_Click has set the query. Errors are shown
        /// in a message box and not rethrown.
        /// </summary>
        private void LoadCCe()
        {
            try
            {

                BraroLio.regConfig meusCfg = BraroLio.registros.getConfs();
                if (meusCfg == null) return;  
                BraroLio.Mysql baseDados = new  BraroLio.Mysql(meusCfg.servidor_, Convert.ToString(meusCfg.porta_), meusCfg.banco_, meusCfg.usuario_, meusCfg.senha_, meusCfg.protocoloBanco_);
                
      

                // Only the first table of the returned set is read.
                DataView ds = baseDados.RetornaDataSet(this.sqlPesquisaCCe).Tables[0].DefaultView;
           

                // The list is cleared before the loop, so an exception partway through leaves a
                // partial list behind.
                this.lstNotas.Items.Clear();
                for (int i = 0; i < ds.Count; i++)
                {
                    // ToString turns DBNull values into empty strings, so null columns show up as
                    // blank sub-items.
                    string IDEVENTO = ds[i]["IDEVENTO"].ToString();
                    string idPesquisado = ds[i]["IDNOTA"].ToString();
                    string XMOTIVO = ds[i]["XMOTIVO"].ToString();
                    string CSTAT = ds[i]["CSTAT"].ToString();
                    string XMOTIVO_CC = ds[i]["XMOTIVO_CC"].ToString();
                    string CSTAT_CC = ds[i]["CSTAT_CC"].ToString();
                    string DATA_ENVIO = ds[i]["DATA_ENVIO"].ToString();
                    string XMLASSINADO = ds[i]["XMLASSINADO"].ToString();
                    string XMLRETORNO = ds[i]["XMLRETORNO"].ToString();
                    string XMLASSINADONOTA= ds[i]["XMLASSINADONOTA"].ToString();
                    string XMLPROCRET = ds[i]["XMLPROCRET"].ToString();
                    // The order of these Add calls must match the column indexes the handlers use:
                    // 5 for status, 7 for the letter XML, 9 and 10 for the note XML.
                    ListViewItem item = this.lstNotas.Items.Add(IDEVENTO);
                    item.SubItems.Add(idPesquisado);
                    item.SubItems.Add(XMOTIVO);
                    item.SubItems.Add(CSTAT);
                    item.SubItems.Add(XMOTIVO_CC);
                    item.SubItems.Add(CSTAT_CC);
                    item.SubItems.Add(DATA_ENVIO);
                    item.SubItems.Add(XMLASSINADO);
                    item.SubItems.Add(XMLRETORNO);
                    item.SubItems.Add(XMLASSINADONOTA);
                    item.SubItems.Add(XMLPROCRET);             
                    
                }
                ds.Dispose();
                baseDados.close();
            }
            catch (System.Exception e)
            {
                MessageBox.Show("Erro LoadCCe()\n" + e.Message);
            }
        }

        private void btnFechar_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void btnVisualizarNota_Click(object sender, System.EventArgs e)
        {
            // MultiSelect is off, so SelectedItems[0] is the single selected row.
            if (this.lstNotas.SelectedIndices.Count == 0)
                return;
            fVisualizaXml frm = new fVisualizaXml();
            // Passes the letter's signed XML and its event id.
            frm.loadNota(this.lstNotas.SelectedItems[0].SubItems[7].Text, this.lstNotas.SelectedItems[0].Text);
            frm.ShowDialog();
        }

        private void btnValidaSchema_Click(object sender, System.EventArgs e)
        {
            if (this.lstNotas.SelectedIndices.Count == 0)
                return;
            try
            {
                // Validates the letter's signed XML (column 7). A null result means it passed.
                ValidadorSchemaXML vs = new ValidadorSchemaXML();
                String retSchema = vs.validaXML_CCE(this.lstNotas.SelectedItems[0].SubItems[7].Text);
                if (retSchema != null)
                {
                    // A non-null result holds the error text, which this dialog displays.
                    fVisualizaErrosSchema f = new fVisualizaErrosSchema();
                    f.loadStringErros(retSchema);
                    f.ShowDialog();
                }
                else
                    MessageBox.Show("Schema Válido");
            }
            catch (System.Exception exc)
            {
                MessageBox.Show("Erro btnValidaSchema_Click()\n" + exc.Message);
            }
        }

        /// <summary>
        /// Sets the check box on every row; btnSalvaXml_Click saves only checked rows.
        /// </summary>
        private void btnMarkAllNfe_Click(object sender, System.EventArgs e)
        {
            if (this.lstNotas.Items.Count > 0)
            {
                for (int x = 0; x < this.lstNotas.Items.Count; x++)
                {
                    this.lstNotas.Items[x].Checked = true;
                }
            }
        }
        /// <summary>
        /// Clears the check box on every row, so a following save writes nothing until rows are
        /// checked again.
        /// </summary>
        private void btnUmarkAllNfe_Click(object sender, System.EventArgs e)
        {
            if (this.lstNotas.Items.Count > 0)
            {
                for (int x = 0; x < this.lstNotas.Items.Count; x++)
                {
                    this.lstNotas.Items[x].Checked = false;
                }
            }
        }

        /// <summary>
        /// Writes the processed XML of each checked letter with status 135 into the chosen folder,
        /// one file per event, and reports how many files were written.
        /// </summary>
        private void btnSalvaXml_Click(object sender, System.EventArgs e)
        {
            BraroLio.regConfig meusCfg = BraroLio.registros.getConfs();
           
            try
            {
                // This check stops only an empty list. A filled list with no checked rows still
                // reaches the folder dialog and then writes nothing.
                if (this.lstNotas.Items.Count == 0)
                {
                    MessageBox.Show("Selecione as cartas que deseja salvar!");
                    return;
                }

                DialogResult result = this.dirToSave.ShowDialog();
                if (result == DialogResult.OK)
                {
                    int qtdSaved = 0;
                    for (int i = 0; i < this.lstNotas.Items.Count; i++)
                    {
                        // CSTAT_CC was cast to CHAR(5), which can come back padded, so the text is
                        // trimmed before it is compared with "135". Checked rows with any other
                        // status are skipped without a message.
                        if (this.lstNotas.Items[i].Checked && this.lstNotas.Items[i].SubItems[5].Text.Trim().Equals("135"))
                        {
                            String idEventoSel = this.lstNotas.Items[i].SubItems[0].Text.Trim();
                            String idNotaSel = this.lstNotas.Items[i].SubItems[1].Text.Trim();
                            String xmlParaSave = BraroLio.dbNfe.getXmlProcCCe(idNotaSel, idEventoSel, meusCfg);                            
                            // An empty result skips the row, and the row is not counted.
                            if (xmlParaSave.Length > 0)
                            {
                                String arqConter = this.dirToSave.SelectedPath;
                                // For event id E1 and folder "saida" the file is
                                // saida\procCCeNFe_E1.xml. An existing file with that name is
                                // overwritten because append is false, and Encoding.Default is the
                                // system ANSI code page.
                                arqConter += "\\procCCeNFe_" + idEventoSel + ".xml";
                                StreamWriter streamW2 = new StreamWriter(arqConter, false, System.Text.Encoding.Default);
                                streamW2.WriteLine(xmlParaSave);
                                streamW2.Close();
                                qtdSaved++;
                            }
                        }
                    }
                    // When no row qualified, no message is shown.
                    if (qtdSaved > 0)
                        MessageBox.Show(Convert.ToString(qtdSaved) + " CCe Salvas!");
                }

            }
            catch (System.Exception exc)
            {
                MessageBox.Show("Erro salvaCCe() - " + exc.Message);
            }

        }

        /// <summary>
        /// Passes the selected letter (status 135 only) and a typed address to
        /// insetCCeParaEnvioEmail and reports its boolean result; the success message says the
        /// sending happens automatically later.
        /// </summary>
        private void btnEnviaNotaMail_Click(object sender, System.EventArgs e)
        {
            if (this.lstNotas.SelectedIndices.Count == 0)
            {
                MessageBox.Show("Selecione uma CCe!");
                return;
            }

            String CSTAT_CC = this.lstNotas.SelectedItems[0].SubItems[5].Text.Trim();
            if (!CSTAT_CC.Equals("135"))
            {
                MessageBox.Show("CCe não autorizada o uso pelo SEFAZ.\nImpossível Enviar XML!");
                return;
            }

            // idNota_ holds the row text, which is IDEVENTO; IDNOTA from column 1 is passed as the
            // first argument.
            String idNota_ = this.lstNotas.SelectedItems[0].Text;
           
            // InputBox returns an empty string when cancelled, and the length check below treats
            // that as no address.
            string email = Microsoft.VisualBasic.Interaction.InputBox("Digite o Email", "Enviar nota por Email", "", -1, -1);

            BraroLio.regConfig meusCfg = BraroLio.registros.getConfs();

            if (email.Trim().Length > 0)
            {

                if (BraroLio.dbNfe.insetCCeParaEnvioEmail(this.lstNotas.SelectedItems[0].SubItems[1].Text, idNota_, email))
                    MessageBox.Show("A CCe será enviada automaticamente");
                else
                    MessageBox.Show("Erro ao tentar reenviar a CCe!");
            }
        }

        /// <summary>
        /// Writes the note and the letter as XML files beside the executable and opens them in the
        /// external unidanfe.exe. A logo is added when the CNPJ inside the note id matches a
        /// configured one.
        /// </summary>
        private void btnImprimir_Click(object sender, System.EventArgs e)
        {
            try
            {
                BraroLio.regConfig meusCfg = BraroLio.registros.getConfs();

                // getXmlProcCCe is called below with this Configs, built field by field from the
                // registry settings, with the port converted to text.
                BraroLio.Configs meusConfig = new  BraroLio.Configs();
                meusConfig.servidor_ = meusCfg.servidor_;
                meusConfig.portaBanco_ = Convert.ToString(meusCfg.porta_);
                meusConfig.banco_ = meusCfg.banco_;
                meusConfig.usuario_ = meusCfg.usuario_;
                meusConfig.senha_ = meusCfg.senha_;
                meusConfig.protocoloBanco_ = meusCfg.protocoloBanco_;

                if (this.lstNotas.SelectedIndices.Count == 0)
                {
                    MessageBox.Show("Selecione uma CCe!");
                    return;
                }

                String CSTAT_CC = this.lstNotas.SelectedItems[0].SubItems[5].Text.Trim();
                if (!CSTAT_CC.Equals("135"))
                {
                    MessageBox.Show("CCe não autorizada o uso pelo SEFAZ.\nImpossível Imprimir!");
                    return;
                }

                // The printing program must sit in the danfe folder under the startup path.
                if (!File.Exists(Application.StartupPath + "\\danfe\\unidanfe.exe"))
                {
                    MessageBox.Show("Biblioteca de impressão não encontrada!");
                    return;
                }

                String idEvento = this.lstNotas.SelectedItems[0].Text;

                String idNota_ = this.lstNotas.SelectedItems[0].SubItems[1].Text;
                // After "#NFe" is removed, 14 characters are taken starting at index 6. For an id
                // that begins 35240112345678000199, the result is 12345678000199. An id shorter
                // than 20 characters throws here, and the catch below reports it.
                String CNPJCPF = idNota_.Replace("#NFe", "").Substring(6, 14);

                BraroLio.regConfig cfg2 = BraroLio.registros.getConfs();
                BraroLio.regCNPJ logCNPJ = null;
                // Configured CNPJs are stripped of "/", "-" and "." before comparing, so
                // 12.345.678/0001-99 matches 12345678000199. With no match, logCNPJ stays null and
                // no logo is passed.
                for (Int32 i = 0; i < cfg2.cnpjs_.Length; i++)
                {
                    String cnpjSel = cfg2.cnpjs_[i].cnpj_;
                    cnpjSel = cnpjSel.Replace("/", "");
                    cnpjSel = cnpjSel.Replace("-", "");
                    cnpjSel = cnpjSel.Replace(".", "");
                    if (cnpjSel.Equals(CNPJCPF))
                    {                        
                        logCNPJ = cfg2.cnpjs_[i];
                        break;
                    }
                }

                XmlDocument docP = new XmlDocument();
                // The note XML is built from columns 9 and 10 and parsed through docP; malformed
                // XML throws into the catch.
                String xmlProc = BraroLio.GeraXmlNfe.geraFormatoRemessa(this.lstNotas.SelectedItems[0].SubItems[9].Text.Trim(), this.lstNotas.SelectedItems[0].SubItems[10].Text.Trim());
                docP.InnerXml = xmlProc;
                // Both files are named after the note id, so printing the same note again
                // overwrites them.
                String arqNFe = Application.StartupPath + "\\Nfe" + idNota_ + ".xml";
                docP.Save(arqNFe);

                xmlProc = BraroLio.dbNfe.getXmlProcCCe(idNota_, idEvento, meusConfig);
                docP.InnerXml = xmlProc;
                String arqCCe = Application.StartupPath + "\\CCe" + idNota_ + ".xml";
                docP.Save(arqCCe);

                String exe = Application.StartupPath + "\\danfe\\unidanfe.exe";
                // The paths are quoted so that folders with spaces reach the program as one
                // argument each.
                String param = " arquivo=\"" + arqCCe + "\" nfe=\"" + arqNFe + "\" visualizar=1  imprimir=0  impressora=\"selecionar\" configuracao=RETRATO Delete=1 ";
                if (logCNPJ != null)
                {
                    if (logCNPJ.img_.Length > 0)
                        param += " Logotipo=\"" + logCNPJ.img_ + "\"";
                }

                // The program is started but not waited for.
                System.Diagnostics.Process p = System.Diagnostics.Process.Start(exe, param);
            }
            catch (System.Exception exc)
            {
                MessageBox.Show("Erro btnImprimir_Click()\n" + exc.Message);
            }
        }
        #endregion
        /// <summary>
        /// Each action is enabled or disabled from a flag of the logged-in profile: cceacess for
        /// the search group, cceimp for printing, ccexml for viewing and validating, ccesave for
        /// saving and ccemail for e-mail.
        /// </summary>
        private void fVisualizaCCe_Load(object sender, System.EventArgs e)
        {
            if (fLogin.perfil.cceacess)
                this.gbCCeAcess.Enabled = true;
            else
                this.gbCCeAcess.Enabled = false;

            if (fLogin.perfil.cceimp)
                this.btnImprimir.Enabled = true;
            else
                this.btnImprimir.Enabled = false;

            if (fLogin.perfil.ccexml)
            {
                this.btnVisualizarNota.Enabled = true;
                this.btnValidaSchema.Enabled = true;
            }
            else
            {
                this.btnVisualizarNota.Enabled = false;
                this.btnValidaSchema.Enabled = false;
            }

            if (fLogin.perfil.ccesave)
                this.btnSalvaXml.Enabled = true;
            else
                this.btnSalvaXml.Enabled = false;

            if (fLogin.perfil.ccemail)
                this.btnEnviaNotaMail.Enabled = true;
            else
                this.btnEnviaNotaMail.Enabled = false;
        }

        /// <summary>
        /// The search checks eIdCCe.Enabled to decide whether to add the id filter.
        /// </summary>
        private void chkIdCCe_CheckedChanged(object sender, System.EventArgs e)
        {
            this.eIdCCe.Enabled = this.chkIdCCe.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// The column order set here fixes the sub-item indexes the handlers use. Zero-width
        /// columns hide IDNOTA and the four XML fields. MultiSelect off and CheckBoxes on give one
        /// selected row plus a separate set of checked rows.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(fVisualizaCCe));
            this.lstNotas = new System.Windows.Forms.ListView();
            this.idEvento = new System.Windows.Forms.ColumnHeader();
            this.idNota = new System.Windows.Forms.ColumnHeader();
            this.Status = new System.Windows.Forms.ColumnHeader();
            this.cStat = new System.Windows.Forms.ColumnHeader();
            this.Status_cc = new System.Windows.Forms.ColumnHeader();
            this.cStat_cc = new System.Windows.Forms.ColumnHeader();
            this.Data_Envio = new System.Windows.Forms.ColumnHeader();
            this.xmlAssinado = new System.Windows.Forms.ColumnHeader();
            this.xmlRetorno = new System.Windows.Forms.ColumnHeader();
            this.xmlAssinadoNota = new System.Windows.Forms.ColumnHeader();
            this.xmlProcRet = new System.Windows.Forms.ColumnHeader();
            this.btnEnviaNotaMail = new System.Windows.Forms.Button();
            this.btnSalvaXml = new System.Windows.Forms.Button();
            this.btnValidaSchema = new System.Windows.Forms.Button();
            this.btnFechar = new System.Windows.Forms.Button();
            this.btnVisualizarNota = new System.Windows.Forms.Button();
            this.dirToSave = new System.Windows.Forms.FolderBrowserDialog();
            this.btnImprimir = new System.Windows.Forms.Button();
            this.pt = new System.Windows.Forms.PictureBox();
            this.gbCCeAcess = new System.Windows.Forms.GroupBox();
            this.eIdCCe = new System.Windows.Forms.TextBox();
            this.chkIdCCe = new System.Windows.Forms.CheckBox();
            this.lblTotalNotas = new System.Windows.Forms.Label();
            this.btnUmarkAllNfe = new System.Windows.Forms.Button();
            this.btnMarkAllNfe = new System.Windows.Forms.Button();
            this.chkSomenteAutorizadas = new System.Windows.Forms.CheckBox();
            this.eDtFim = new System.Windows.Forms.DateTimePicker();
            this.chkDataEnvio = new System.Windows.Forms.CheckBox();
            this.btnProcurar = new System.Windows.Forms.Button();
            this.edtInicio = new System.Windows.Forms.DateTimePicker();
            ((System.ComponentModel.ISupportInitialize)(this.pt)).BeginInit();
            this.gbCCeAcess.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstNotas
            // 
            this.lstNotas.AllowColumnReorder = true;
            this.lstNotas.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lstNotas.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstNotas.CheckBoxes = true;
            this.lstNotas.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.idEvento,
            this.idNota,
            this.Status,
            this.cStat,
            this.Status_cc,
            this.cStat_cc,
            this.Data_Envio,
            this.xmlAssinado,
            this.xmlRetorno,
            this.xmlAssinadoNota,
            this.xmlProcRet});
            this.lstNotas.FullRowSelect = true;
            this.lstNotas.LabelWrap = false;
            this.lstNotas.Location = new System.Drawing.Point(16, 199);
            this.lstNotas.Margin = new System.Windows.Forms.Padding(4);
            this.lstNotas.MultiSelect = false;
            this.lstNotas.Name = "lstNotas";
            this.lstNotas.Size = new System.Drawing.Size(1035, 388);
            this.lstNotas.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lstNotas.TabIndex = 17;
            this.lstNotas.UseCompatibleStateImageBehavior = false;
            this.lstNotas.View = System.Windows.Forms.View.Details;
            // 
            // idEvento
            // 
            this.idEvento.Text = "IDEVENTO";
            this.idEvento.Width = 380;
            // 
            // idNota
            // 
            this.idNota.Text = "IdNota";
            this.idNota.Width = 0;
            // 
            // Status
            // 
            this.Status.Text = "Status";
            this.Status.Width = 180;
            // 
            // cStat
            // 
            this.cStat.Text = "cStat";
            this.cStat.Width = 50;
            // 
            // Status_cc
            // 
            this.Status_cc.Text = "Status CC";
            this.Status_cc.Width = 190;
            // 
            // cStat_cc
            // 
            this.cStat_cc.Text = "CStat CC";
            // 
            // Data_Envio
            // 
            this.Data_Envio.Text = "Data Envio";
            this.Data_Envio.Width = 120;
            // 
            // xmlAssinado
            // 
            this.xmlAssinado.Width = 0;
            // 
            // xmlRetorno
            // 
            this.xmlRetorno.Width = 0;
            // 
            // xmlAssinadoNota
            // 
            this.xmlAssinadoNota.Width = 0;
            // 
            // xmlProcRet
            // 
            this.xmlProcRet.Width = 0;
            // 
            // btnEnviaNotaMail
            // 
            this.btnEnviaNotaMail.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btnEnviaNotaMail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEnviaNotaMail.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnEnviaNotaMail.Image = ((System.Drawing.Image)(resources.GetObject("btnEnviaNotaMail.Image")));
            this.btnEnviaNotaMail.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnEnviaNotaMail.Location = new System.Drawing.Point(604, 595);
            this.btnEnviaNotaMail.Margin = new System.Windows.Forms.Padding(4);
            this.btnEnviaNotaMail.Name = "btnEnviaNotaMail";
            this.btnEnviaNotaMail.Size = new System.Drawing.Size(139, 46);
            this.btnEnviaNotaMail.TabIndex = 34;
            this.btnEnviaNotaMail.Tag = "";
            this.btnEnviaNotaMail.Text = "Enviar Nota";
            this.btnEnviaNotaMail.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnEnviaNotaMail.UseVisualStyleBackColor = true;
            this.btnEnviaNotaMail.Click += new System.EventHandler(this.btnEnviaNotaMail_Click);
            // 
            // btnSalvaXml
            // 
            this.btnSalvaXml.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btnSalvaXml.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSalvaXml.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSalvaXml.Image = ((System.Drawing.Image)(resources.GetObject("btnSalvaXml.Image")));
            this.btnSalvaXml.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSalvaXml.Location = new System.Drawing.Point(457, 595);
            this.btnSalvaXml.Margin = new System.Windows.Forms.Padding(4);
            this.btnSalvaXml.Name = "btnSalvaXml";
            this.btnSalvaXml.Size = new System.Drawing.Size(139, 46);
            this.btnSalvaXml.TabIndex = 33;
            this.btnSalvaXml.Tag = "";
            this.btnSalvaXml.Text = "Salva XML";
            this.btnSalvaXml.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSalvaXml.UseVisualStyleBackColor = true;
            this.btnSalvaXml.Click += new System.EventHandler(this.btnSalvaXml_Click);
            // 
            // btnValidaSchema
            // 
            this.btnValidaSchema.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btnValidaSchema.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnValidaSchema.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnValidaSchema.Image = ((System.Drawing.Image)(resources.GetObject("btnValidaSchema.Image")));
            this.btnValidaSchema.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnValidaSchema.Location = new System.Drawing.Point(310, 595);
            this.btnValidaSchema.Margin = new System.Windows.Forms.Padding(4);
            this.btnValidaSchema.Name = "btnValidaSchema";
            this.btnValidaSchema.Size = new System.Drawing.Size(139, 46);
            this.btnValidaSchema.TabIndex = 32;
            this.btnValidaSchema.Tag = "";
            this.btnValidaSchema.Text = "Valida XML";
            this.btnValidaSchema.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnValidaSchema.UseVisualStyleBackColor = true;
            this.btnValidaSchema.Click += new System.EventHandler(this.btnValidaSchema_Click);
            // 
            // btnFechar
            // 
            this.btnFechar.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnFechar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFechar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnFechar.Image = ((System.Drawing.Image)(resources.GetObject("btnFechar.Image")));
            this.btnFechar.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnFechar.Location = new System.Drawing.Point(912, 595);
            this.btnFechar.Margin = new System.Windows.Forms.Padding(4);
            this.btnFechar.Name = "btnFechar";
            this.btnFechar.Size = new System.Drawing.Size(139, 46);
            this.btnFechar.TabIndex = 31;
            this.btnFechar.Text = "Sair";
            this.btnFechar.UseVisualStyleBackColor = true;
            this.btnFechar.Click += new System.EventHandler(this.btnFechar_Click);
            // 
            // btnVisualizarNota
            // 
            this.btnVisualizarNota.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btnVisualizarNota.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnVisualizarNota.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnVisualizarNota.Image = ((System.Drawing.Image)(resources.GetObject("btnVisualizarNota.Image")));
            this.btnVisualizarNota.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnVisualizarNota.Location = new System.Drawing.Point(163, 595);
            this.btnVisualizarNota.Margin = new System.Windows.Forms.Padding(4);
            this.btnVisualizarNota.Name = "btnVisualizarNota";
            this.btnVisualizarNota.Size = new System.Drawing.Size(139, 46);
            this.btnVisualizarNota.TabIndex = 30;
            this.btnVisualizarNota.Text = "Visualizar XML";
            this.btnVisualizarNota.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnVisualizarNota.UseVisualStyleBackColor = true;
            this.btnVisualizarNota.Click += new System.EventHandler(this.btnVisualizarNota_Click);
            // 
            // btnImprimir
            // 
            this.btnImprimir.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btnImprimir.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnImprimir.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnImprimir.Image = ((System.Drawing.Image)(resources.GetObject("btnImprimir.Image")));
            this.btnImprimir.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnImprimir.Location = new System.Drawing.Point(16, 595);
            this.btnImprimir.Margin = new System.Windows.Forms.Padding(4);
            this.btnImprimir.Name = "btnImprimir";
            this.btnImprimir.Size = new System.Drawing.Size(139, 46);
            this.btnImprimir.TabIndex = 39;
            this.btnImprimir.Text = "Imprimir CCe";
            this.btnImprimir.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnImprimir.UseVisualStyleBackColor = true;
            this.btnImprimir.Click += new System.EventHandler(this.btnImprimir_Click);
            // 
            // pt
            // 
            this.pt.BackColor = System.Drawing.Color.White;
            this.pt.Image = ((System.Drawing.Image)(resources.GetObject("pt.Image")));
            this.pt.InitialImage = null;
            this.pt.Location = new System.Drawing.Point(509, 352);
            this.pt.Margin = new System.Windows.Forms.Padding(4);
            this.pt.Name = "pt";
            this.pt.Size = new System.Drawing.Size(31, 34);
            this.pt.TabIndex = 40;
            this.pt.TabStop = false;
            this.pt.Visible = false;
            // 
            // gbCCeAcess
            // 
            this.gbCCeAcess.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gbCCeAcess.Controls.Add(this.eIdCCe);
            this.gbCCeAcess.Controls.Add(this.chkIdCCe);
            this.gbCCeAcess.Controls.Add(this.lblTotalNotas);
            this.gbCCeAcess.Controls.Add(this.btnUmarkAllNfe);
            this.gbCCeAcess.Controls.Add(this.btnMarkAllNfe);
            this.gbCCeAcess.Controls.Add(this.chkSomenteAutorizadas);
            this.gbCCeAcess.Controls.Add(this.eDtFim);
            this.gbCCeAcess.Controls.Add(this.chkDataEnvio);
            this.gbCCeAcess.Controls.Add(this.btnProcurar);
            this.gbCCeAcess.Controls.Add(this.edtInicio);
            this.gbCCeAcess.Location = new System.Drawing.Point(16, 15);
            this.gbCCeAcess.Margin = new System.Windows.Forms.Padding(4);
            this.gbCCeAcess.Name = "gbCCeAcess";
            this.gbCCeAcess.Padding = new System.Windows.Forms.Padding(4);
            this.gbCCeAcess.Size = new System.Drawing.Size(1036, 176);
            this.gbCCeAcess.TabIndex = 41;
            this.gbCCeAcess.TabStop = false;
            // 
            // eIdCCe
            // 
            this.eIdCCe.Enabled = false;
            this.eIdCCe.Location = new System.Drawing.Point(114, 87);
            this.eIdCCe.Name = "eIdCCe";
            this.eIdCCe.Size = new System.Drawing.Size(329, 22);
            this.eIdCCe.TabIndex = 48;
            // 
            // chkIdCCe
            // 
            this.chkIdCCe.AutoSize = true;
            this.chkIdCCe.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.chkIdCCe.Location = new System.Drawing.Point(16, 86);
            this.chkIdCCe.Name = "chkIdCCe";
            this.chkIdCCe.Size = new System.Drawing.Size(88, 24);
            this.chkIdCCe.TabIndex = 47;
            this.chkIdCCe.Text = "Id CCe";
            this.chkIdCCe.UseVisualStyleBackColor = true;
            this.chkIdCCe.CheckedChanged += new System.EventHandler(this.chkIdCCe_CheckedChanged);
            // 
            // lblTotalNotas
            // 
            this.lblTotalNotas.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lblTotalNotas.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTotalNotas.Location = new System.Drawing.Point(857, 142);
            this.lblTotalNotas.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTotalNotas.Name = "lblTotalNotas";
            this.lblTotalNotas.Size = new System.Drawing.Size(171, 20);
            this.lblTotalNotas.TabIndex = 46;
            this.lblTotalNotas.Text = "Total CCe - 0";
            this.lblTotalNotas.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // btnUmarkAllNfe
            // 
            this.btnUmarkAllNfe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnUmarkAllNfe.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnUmarkAllNfe.Image = ((System.Drawing.Image)(resources.GetObject("btnUmarkAllNfe.Image")));
            this.btnUmarkAllNfe.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnUmarkAllNfe.Location = new System.Drawing.Point(234, 116);
            this.btnUmarkAllNfe.Margin = new System.Windows.Forms.Padding(4);
            this.btnUmarkAllNfe.Name = "btnUmarkAllNfe";
            this.btnUmarkAllNfe.Size = new System.Drawing.Size(209, 46);
            this.btnUmarkAllNfe.TabIndex = 45;
            this.btnUmarkAllNfe.Tag = "";
            this.btnUmarkAllNfe.Text = "Desmarca Todas";
            this.btnUmarkAllNfe.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnUmarkAllNfe.UseVisualStyleBackColor = true;
            this.btnUmarkAllNfe.Click += new System.EventHandler(this.btnUmarkAllNfe_Click);
            // 
            // btnMarkAllNfe
            // 
            this.btnMarkAllNfe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMarkAllNfe.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnMarkAllNfe.Image = ((System.Drawing.Image)(resources.GetObject("btnMarkAllNfe.Image")));
            this.btnMarkAllNfe.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnMarkAllNfe.Location = new System.Drawing.Point(16, 116);
            this.btnMarkAllNfe.Margin = new System.Windows.Forms.Padding(4);
            this.btnMarkAllNfe.Name = "btnMarkAllNfe";
            this.btnMarkAllNfe.Size = new System.Drawing.Size(209, 46);
            this.btnMarkAllNfe.TabIndex = 44;
            this.btnMarkAllNfe.Tag = "";
            this.btnMarkAllNfe.Text = "Marca Todas";
            this.btnMarkAllNfe.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnMarkAllNfe.UseVisualStyleBackColor = true;
            this.btnMarkAllNfe.Click += new System.EventHandler(this.btnMarkAllNfe_Click);
            // 
            // chkSomenteAutorizadas
            // 
            this.chkSomenteAutorizadas.AutoSize = true;
            this.chkSomenteAutorizadas.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.chkSomenteAutorizadas.Location = new System.Drawing.Point(16, 55);
            this.chkSomenteAutorizadas.Margin = new System.Windows.Forms.Padding(4);
            this.chkSomenteAutorizadas.Name = "chkSomenteAutorizadas";
            this.chkSomenteAutorizadas.Size = new System.Drawing.Size(210, 24);
            this.chkSomenteAutorizadas.TabIndex = 43;
            this.chkSomenteAutorizadas.Text = "Somente Autorizadas";
            this.chkSomenteAutorizadas.UseVisualStyleBackColor = true;
            // 
            // eDtFim
            // 
            this.eDtFim.Enabled = false;
            this.eDtFim.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.eDtFim.Location = new System.Drawing.Point(307, 23);
            this.eDtFim.Margin = new System.Windows.Forms.Padding(4);
            this.eDtFim.Name = "eDtFim";
            this.eDtFim.Size = new System.Drawing.Size(136, 22);
            this.eDtFim.TabIndex = 42;
            // 
            // chkDataEnvio
            // 
            this.chkDataEnvio.AutoSize = true;
            this.chkDataEnvio.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.chkDataEnvio.Location = new System.Drawing.Point(16, 23);
            this.chkDataEnvio.Margin = new System.Windows.Forms.Padding(4);
            this.chkDataEnvio.Name = "chkDataEnvio";
            this.chkDataEnvio.Size = new System.Drawing.Size(123, 24);
            this.chkDataEnvio.TabIndex = 41;
            this.chkDataEnvio.Text = "Data Envio";
            this.chkDataEnvio.UseVisualStyleBackColor = true;
            this.chkDataEnvio.CheckedChanged += new System.EventHandler(this.chkDataEnvio_CheckedChanged);
            // 
            // btnProcurar
            // 
            this.btnProcurar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnProcurar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnProcurar.Image = ((System.Drawing.Image)(resources.GetObject("btnProcurar.Image")));
            this.btnProcurar.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnProcurar.Location = new System.Drawing.Point(451, 23);
            this.btnProcurar.Margin = new System.Windows.Forms.Padding(4);
            this.btnProcurar.Name = "btnProcurar";
            this.btnProcurar.Size = new System.Drawing.Size(141, 139);
            this.btnProcurar.TabIndex = 40;
            this.btnProcurar.Text = "Procurar";
            this.btnProcurar.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnProcurar.UseVisualStyleBackColor = true;
            this.btnProcurar.Click += new System.EventHandler(this.btnProcurar_Click);
            // 
            // edtInicio
            // 
            this.edtInicio.Enabled = false;
            this.edtInicio.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.edtInicio.Location = new System.Drawing.Point(161, 23);
            this.edtInicio.Margin = new System.Windows.Forms.Padding(4);
            this.edtInicio.Name = "edtInicio";
            this.edtInicio.Size = new System.Drawing.Size(136, 22);
            this.edtInicio.TabIndex = 39;
            // 
            // fVisualizaCCe
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1068, 655);
            this.Controls.Add(this.gbCCeAcess);
            this.Controls.Add(this.pt);
            this.Controls.Add(this.btnImprimir);
            this.Controls.Add(this.btnEnviaNotaMail);
            this.Controls.Add(this.btnSalvaXml);
            this.Controls.Add(this.btnValidaSchema);
            this.Controls.Add(this.btnFechar);
            this.Controls.Add(this.btnVisualizarNota);
            this.Controls.Add(this.lstNotas);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "fVisualizaCCe";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Cartas de Correção";
            this.Load += new System.EventHandler(this.fVisualizaCCe_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pt)).EndInit();
            this.gbCCeAcess.ResumeLayout(false);
            this.gbCCeAcess.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
