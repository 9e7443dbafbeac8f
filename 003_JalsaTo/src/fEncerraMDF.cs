/*
 * A dialog that records the closing of an MDFe. setIDMDFToEncerramento reads the stored MDFe XML
 * and its authorization return through dbMDFE, fills the read-only Id, protocol and authorization
 * date, and groups the unloading municipalities by UF in an in-memory XML document. The UF combo
 * lists either those UFs or, when chkTodosMunicipios is checked, every UF from Municipios, and
 * choosing a UF fills the municipality combo from the same source. Ok validates the inputs, builds
 * an evEncMDFe fragment and hands it to dbMDFE.setMDfToEncerramento. setIDMDFToEncerramento must
 * run before the dialog is used, because btnOk_Click reads the fields it fills.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using JalsaTo.cls;
using BraroLio;

namespace JalsaTo
{
    public class fEncerraMDF : Form
    {
        private ComboBox cmbMunicipioEncerramentoMDF;
        private DateTimePicker eDataEncerramentoMDF;
        private Label label10;
        private ComboBox cmbUFEncerramentoMDF;
        private Label label3;
        private Label label9;
        private TextBox eIdMDF;
        private Label lblfield1;
        private TextBox eProcoloAutorizacaoMDF;
        private Label label1;
        private CheckBox chkTodosMunicipios;
        private Button btnOk;
        private Button btnCancelar;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private Label label2;
        private TextBox eDataAutorizacao;

        /// <summary>
        /// Holds a Lista root with one child per UF, named by the UF, each holding children named
        /// by municipality code with the municipality name as text. addUF writes it and
        /// PopulaComboMunicipios reads it.
        /// </summary>
        private readonly XmlDocument
            xDocListaMunicipios_ = new XmlDocument();

        /// <summary>
        /// UFs in first-seen order, one entry per UF element created by addUF, and the list
        /// loadMunByMDF binds to the UF combo.
        /// </summary>
        private ArrayList UFs_ = new ArrayList();

        private IContainer components = null;

        public fEncerraMDF()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Any exception, such as missing XML, a missing tag or nProt, or an unparsable dhRecbto,
        /// is shown and the form is closed.
        /// </summary>
        public void setIDMDFToEncerramento(string Id)
        {
            var cMunicipio = "";
            var xMunicipio = "";

            try
            {
                //Busca o xml do MDF
                var listaxml = dbMDFE.getXmlMDF(Id);
                if (!listaxml.isOK())
                    throw new Exception(
                        "Não Foi Possível Carregar o MDFe!\n XML do MDFe não existe no banco");


                var xdoc = new XmlDocument();
                // Only the first XML string returned is used.
                xdoc.InnerXml = listaxml.getXML()[0];

                //Recupera dados do MDF
                var l1 = xdoc.GetElementsByTagName("infMDFe");
                if (l1.Count == 0)
                    throw new Exception(
                        "Não Foi Possível Carregar o MDFe!\n Tag infMDFe inexistente no XML!");

                //Id do MDF
                eIdMDF.Text = l1[0].Attributes.GetNamedItem("Id").InnerText;

                //Busca o xml de arq de retorno da consulta do MDF para capturar o numero de protocolo da Autorização
                listaxml = dbMDFE.obtemXmlRetConsReciMDFe(Id);
                if (!listaxml.isOK())
                    throw new Exception(listaxml.getErro());

                var xdocProtocolo = new XmlDocument();
                xdocProtocolo.InnerXml = listaxml.getXML()[0].ToString();
                eProcoloAutorizacaoMDF.Text =
                    xdocProtocolo.GetElementsByTagName("nProt")[0].InnerText;
                // The format written here must match the one ParseExact uses in btnOk_Click, or Ok
                // will throw.
                eDataAutorizacao.Text =
                    System.Convert.ToDateTime(xdocProtocolo.GetElementsByTagName("dhRecbto")[0].InnerText)
                        .ToString("dd/MM/yyyy HH:mm:ss");


                //Busca dados da UF e Municipios de Descarga
                var ltMunicipiosDescarregamento =
                    xdoc.GetElementsByTagName("infMunDescarga");

                // A code is remembered until the following name arrives, and then the pair is
                // added and both are reset, so within each infMunDescarga the code element must
                // come before the name element.
                foreach (XmlNode l2 in ltMunicipiosDescarregamento)
                {
                    foreach (XmlNode l3 in l2.ChildNodes)
                    {
                        switch (l3.Name)
                        {
                            case "cMunDescarga":
                                cMunicipio = l3.InnerText;
                                break;
                            case "xMunDescarga":
                                xMunicipio = l3.InnerText;
                                addUF(cMunicipio, xMunicipio);
                                cMunicipio = "";
                                xMunicipio = "";
                                break;
                        }
                    }
                }

                // Bound only after every pair is added, so the UF combo starts with the MDFe's own
                // UFs.
                loadMunByMDF();
            }
            catch (Exception ex)
            {
                DorvoTo.MessageErro(ex.Message);
                Close();
            }
        }

        /// <summary>
        /// The root is created lazily on the first call. Both lookups use GetElementsByTagName over
        /// the whole document, so a municipality code already present under any UF is not added
        /// again. For example, the pairs (A in SP), (B in SP), (A in SP) yield SP containing A and
        /// B, and UFs_ holds SP once.
        /// </summary>
        private void addUF(string cMunicipio, string xMunicipio)
        {
            if (xDocListaMunicipios_.InnerXml.Length == 0)
            {
                xDocListaMunicipios_.InnerXml = "<Lista></Lista>";
            }

            var ltRoot = xDocListaMunicipios_.GetElementsByTagName("Lista")[0];

            var UF = Municipios.ObterUFbyCodigoMunicipio(cMunicipio);
            var ltUFs = xDocListaMunicipios_.GetElementsByTagName(UF);
            if (ltUFs.Count == 0)
            {
                XmlNode ltUF = xDocListaMunicipios_.CreateElement(UF);
                UFs_.Add(UF);

                XmlNode ltMunicipio = xDocListaMunicipios_.CreateElement(cMunicipio);
                ltMunicipio.InnerText = xMunicipio;

                ltUF.AppendChild(ltMunicipio);
                ltRoot.AppendChild(ltUF);
            }
            else
            {
                var ltMunicipios =
                    xDocListaMunicipios_.GetElementsByTagName(cMunicipio);
                if (ltMunicipios.Count == 0)
                {
                    var ltMunicipio = xDocListaMunicipios_.CreateElement(cMunicipio);
                    ltMunicipio.InnerText = xMunicipio;
                    ltUFs[0].AppendChild(ltMunicipio);
                }
            }
        }


        /// <summary>
        /// Each UF gets the numeric code from dbMDFE.convertCodUFtoInt as its value and the
        /// abbreviation as its display text, and that value becomes cUF in the event XML.
        /// </summary>
        public void loadMunByMDF()
        {
            var obj = new ArrayList();

            foreach (string item in UFs_)
                obj.Add(new UF(dbMDFE.convertCodUFtoInt(item).ToString(), item));

            cmbUFEncerramentoMDF.DataSource = obj;
            cmbUFEncerramentoMDF.DisplayMember = "xUF";
            cmbUFEncerramentoMDF.ValueMember = "cUF";

            // Leaves no UF chosen, so the user must pick one before btnOk_Click will proceed.
            cmbUFEncerramentoMDF.SelectedIndex = -1;
        }

        /// <summary>
        /// Binds every UF from Municipios, whose items expose NOMEUF and CODIGOUF instead of xUF
        /// and cUF.
        /// </summary>
        public void loadMunByBanco()
        {
            cmbUFEncerramentoMDF.DataSource = Municipios.ObterListaUFS();
            cmbUFEncerramentoMDF.DisplayMember = "NOMEUF";
            cmbUFEncerramentoMDF.ValueMember = "CODIGOUF";
            cmbUFEncerramentoMDF.SelectedIndex = -1;
        }

        /// <summary>
        /// Only the UF list is rebound here, and the municipality list is rebuilt when a UF is next
        /// selected.
        /// </summary>
        private void chkTodosMunicipios_CheckedChanged(object sender, EventArgs e)
        {
            if (chkTodosMunicipios.Checked)
                loadMunByBanco();
            else
                loadMunByMDF();
        }

        private void cmbUFEncerramentoMDF_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbUFEncerramentoMDF.Items.Count > 0)
                if (cmbUFEncerramentoMDF.SelectedIndex != -1)
                    try
                    {
                        // Passes the displayed text, which PopulaComboMunicipios uses as the UF
                        // key. Exceptions are swallowed, leaving the municipality combo as it was.
                        PopulaComboMunicipios(cmbUFEncerramentoMDF.Text);
                    }
                    catch (Exception)
                    {
                    }
        }

        /// <summary>
        /// Checked mode converts the UF text to a code and loads that UF's municipalities from
        /// Municipios. Otherwise it reads the matching UF element's children, taking the element
        /// name as the code and the text as the name, and leaves the combo untouched if no element
        /// exists.
        /// </summary>
        private void PopulaComboMunicipios(string xUF)
        {
            if (chkTodosMunicipios.Checked)
            {
                cmbMunicipioEncerramentoMDF.DataSource =
             Municipios.ObterListaMunicipios(dbMDFE.convertCodUFtoInt(xUF).ToString());
            cmbMunicipioEncerramentoMDF.DisplayMember = "NOMEMUNICIPIO";
            cmbMunicipioEncerramentoMDF.ValueMember = "CODIGOMUNICIPIO";
            }
            else
            {
                var ltUF = xDocListaMunicipios_.GetElementsByTagName(xUF);
                if (ltUF.Count > 0)
                {
                    var obj = new ArrayList();
                    var cMun = "";
                    var xMun = "";

                    foreach (XmlNode item in ltUF[0].ChildNodes)
                    {
                        cMun = item.Name;
                        xMun = item.InnerText;
                        obj.Add(new Municipios(xUF, cMun, xMun));
                    }

                    cmbMunicipioEncerramentoMDF.DataSource = obj;
                    cmbMunicipioEncerramentoMDF.DisplayMember = "xMun";
                    cmbMunicipioEncerramentoMDF.ValueMember = "cMun";
                }
            }
            // The selection is cleared in both modes, so the municipality must always be picked
            // again after changing UF.
            cmbMunicipioEncerramentoMDF.SelectedIndex = -1;
        }


        private void btnCancelar_Click(object sender, EventArgs e)
        {
            // Callers that check only for DialogResult.OK treat this the same as closing the
            // window.
            DialogResult = DialogResult.Abort;
            Close();
        }

        /// <summary>
        /// The checks run in order: the closing date must be later than the authorization date,
        /// then a UF must be selected, then a municipality. The first failure shows its message and
        /// focuses that control. For example, a closing date equal to or earlier than the
        /// authorization date is rejected.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // This parses back the text written in "dd/MM/yyyy HH:mm:ss" when loading.
            var DtAutorizacao = DateTime.ParseExact(eDataAutorizacao.Text, "dd/MM/yyyy HH:mm:ss", null);
            var DtEncerramento = eDataEncerramentoMDF.Value;
            //Verificações se todos os campos do encerramento foram preenchidos
            if (DtEncerramento <= DtAutorizacao)
            {
                DorvoTo.MessageErro("A Data de Encerramento Deve Ser Maior que a Data de Autorização!");
                eDataEncerramentoMDF.Focus();
            } else if (cmbUFEncerramentoMDF.SelectedIndex == -1)
            {
                DorvoTo.MessageErro("Selecione a UF de Encerramento!");
                cmbUFEncerramentoMDF.Focus();
            } else if (cmbMunicipioEncerramentoMDF.SelectedIndex == -1)
            {
                DorvoTo.MessageErro("Selecione o Município de Encerramento!");
                cmbMunicipioEncerramentoMDF.Focus();
            } else
            {
                //1 - Monta Xml do Encerramento
                var xml = "";
                xml += "<evEncMDFe>";
                xml += "<descEvento>Encerramento</descEvento>";
                xml += "<nProt>" + eProcoloAutorizacaoMDF.Text + "</nProt>";
                // Only the date goes into dtEnc, so the chosen time matters only for the
                // comparison above.
                xml += "<dtEnc>" +
                                 eDataEncerramentoMDF.Value.ToString("yyyy-MM-dd") +
                                 "</dtEnc>";
                // SelectedValue is cUF or CODIGOUF, depending on which source bound the combo.
                xml += "<cUF>" + cmbUFEncerramentoMDF.SelectedValue.ToString() + "</cUF>";
                xml += "<cMun>" + cmbMunicipioEncerramentoMDF.SelectedValue.ToString() + "</cMun>";
                xml += "</evEncMDFe>";
                //2 - Valida o Xml do Encerramento
                var ret = dbMDFE.setMDfToEncerramento(eIdMDF.Text, xml);
                if (ret == null)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
                else
                {
                    DorvoTo.MessageErro(ret);
                }
            }
        }

        /// <summary>
        /// Releases the designer component container before the base Form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the UF selection, checkbox and button handlers. Both combos
        /// are DropDownList, so their values can only come from the bound lists.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(fEncerraMDF));
            cmbMunicipioEncerramentoMDF = new ComboBox();
            eDataEncerramentoMDF = new DateTimePicker();
            label10 = new Label();
            cmbUFEncerramentoMDF = new ComboBox();
            label3 = new Label();
            label9 = new Label();
            eIdMDF = new TextBox();
            lblfield1 = new Label();
            eProcoloAutorizacaoMDF = new TextBox();
            label1 = new Label();
            chkTodosMunicipios = new CheckBox();
            btnOk = new Button();
            btnCancelar = new Button();
            statusStrip1 = new StatusStrip();
            toolStripStatusLabel1 = new ToolStripStatusLabel();
            label2 = new Label();
            eDataAutorizacao = new TextBox();
            statusStrip1.SuspendLayout();
            SuspendLayout();
            //
            // cmbMunicipioEncerramentoMDF
            //
            cmbMunicipioEncerramentoMDF.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbMunicipioEncerramentoMDF.FormattingEnabled = true;
            cmbMunicipioEncerramentoMDF.Location = new Point(74, 207);
            cmbMunicipioEncerramentoMDF.Name = "cmbMunicipioEncerramentoMDF";
            cmbMunicipioEncerramentoMDF.Size = new Size(275, 24);
            cmbMunicipioEncerramentoMDF.TabIndex = 119;
            //
            // eDataEncerramentoMDF
            //
            eDataEncerramentoMDF.CustomFormat = "dd/MM/yyyy HH:mm";
            eDataEncerramentoMDF.Font = new Font("Microsoft Sans Serif", 8F);
            eDataEncerramentoMDF.Format = DateTimePickerFormat.Custom;
            eDataEncerramentoMDF.Location = new Point(239, 128);
            eDataEncerramentoMDF.Name = "eDataEncerramentoMDF";
            eDataEncerramentoMDF.Size = new Size(201, 23);
            eDataEncerramentoMDF.TabIndex = 120;
            //
            // label10
            //
            label10.AutoSize = true;
            label10.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            label10.Location = new Point(70, 184);
            label10.Name = "label10";
            label10.Size = new Size(96, 20);
            label10.TabIndex = 118;
            label10.Text = "*Municipio";
            //
            // cmbUFEncerramentoMDF
            //
            cmbUFEncerramentoMDF.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            cmbUFEncerramentoMDF.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmbUFEncerramentoMDF.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbUFEncerramentoMDF.FormattingEnabled = true;
            cmbUFEncerramentoMDF.Location = new Point(16, 207);
            cmbUFEncerramentoMDF.Name = "cmbUFEncerramentoMDF";
            cmbUFEncerramentoMDF.Size = new Size(52, 24);
            cmbUFEncerramentoMDF.TabIndex = 117;
            cmbUFEncerramentoMDF.SelectedIndexChanged += cmbUFEncerramentoMDF_SelectedIndexChanged;
            //
            // label3
            //
            label3.AutoSize = true;
            label3.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            label3.Location = new Point(235, 105);
            label3.Name = "label3";
            label3.Size = new Size(205, 20);
            label3.TabIndex = 115;
            label3.Text = "*Data de Encerramento";
            //
            // label9
            //
            label9.AutoSize = true;
            label9.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            label9.Location = new Point(12, 184);
            label9.Name = "label9";
            label9.Size = new Size(40, 20);
            label9.TabIndex = 116;
            label9.Text = "*UF";
            //
            // eIdMDF
            //
            eIdMDF.Location = new Point(16, 32);
            eIdMDF.Name = "eIdMDF";
            eIdMDF.ReadOnly = true;
            eIdMDF.Size = new Size(424, 22);
            eIdMDF.TabIndex = 122;
            //
            // lblfield1
            //
            lblfield1.AutoSize = true;
            lblfield1.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            lblfield1.Location = new Point(12, 9);
            lblfield1.Name = "lblfield1";
            lblfield1.Size = new Size(80, 20);
            lblfield1.TabIndex = 121;
            lblfield1.Text = "Id MDFe";
            //
            // eProcoloAutorizacaoMDF
            //
            eProcoloAutorizacaoMDF.Location = new Point(16, 80);
            eProcoloAutorizacaoMDF.Name = "eProcoloAutorizacaoMDF";
            eProcoloAutorizacaoMDF.ReadOnly = true;
            eProcoloAutorizacaoMDF.Size = new Size(424, 22);
            eProcoloAutorizacaoMDF.TabIndex = 124;
            //
            // label1
            //
            label1.AutoSize = true;
            label1.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            label1.Location = new Point(12, 57);
            label1.Name = "label1";
            label1.Size = new Size(221, 20);
            label1.TabIndex = 123;
            label1.Text = "Protocolo de Autorização";
            //
            // chkTodosMunicipios
            //
            chkTodosMunicipios.AutoSize = true;
            chkTodosMunicipios.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            chkTodosMunicipios.Location = new Point(16, 157);
            chkTodosMunicipios.Name = "chkTodosMunicipios";
            chkTodosMunicipios.Size = new Size(178, 24);
            chkTodosMunicipios.TabIndex = 125;
            chkTodosMunicipios.Text = "Todos Municípios";
            chkTodosMunicipios.UseVisualStyleBackColor = true;
            chkTodosMunicipios.CheckedChanged += chkTodosMunicipios_CheckedChanged;
            //
            // btnOk
            //
            btnOk.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            btnOk.Image = (Image)resources.GetObject("btnOk.Image");
            btnOk.ImageAlign = ContentAlignment.MiddleLeft;
            btnOk.Location = new Point(16, 237);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(125, 37);
            btnOk.TabIndex = 127;
            btnOk.Text = "Ok";
            btnOk.TextAlign = ContentAlignment.MiddleRight;
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += btnOk_Click;
            //
            // btnCancelar
            //
            btnCancelar.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            btnCancelar.Image = (Image)resources.GetObject("btnCancelar.Image");
            btnCancelar.ImageAlign = ContentAlignment.MiddleLeft;
            btnCancelar.Location = new Point(315, 237);
            btnCancelar.Name = "btnCancelar";
            btnCancelar.Size = new Size(125, 37);
            btnCancelar.TabIndex = 126;
            btnCancelar.Text = "Cancelar";
            btnCancelar.TextAlign = ContentAlignment.MiddleRight;
            btnCancelar.UseVisualStyleBackColor = true;
            btnCancelar.Click += btnCancelar_Click;
            //
            // statusStrip1
            //
            statusStrip1.Items.AddRange(new ToolStripItem[] { toolStripStatusLabel1 });
            statusStrip1.Location = new Point(0, 288);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Size = new Size(452, 25);
            statusStrip1.TabIndex = 128;
            //
            // toolStripStatusLabel1
            //
            toolStripStatusLabel1.ForeColor = Color.Red;
            toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            toolStripStatusLabel1.Size = new Size(161, 20);
            toolStripStatusLabel1.Text = "* Campos Obrigatórios";
            //
            // label2
            //
            label2.AutoSize = true;
            label2.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            label2.Location = new Point(12, 105);
            label2.Name = "label2";
            label2.Size = new Size(188, 20);
            label2.TabIndex = 129;
            label2.Text = "*Data de Autorização";
            //
            // eDataAutorizacao
            //
            eDataAutorizacao.Location = new Point(16, 128);
            eDataAutorizacao.Name = "eDataAutorizacao";
            eDataAutorizacao.ReadOnly = true;
            eDataAutorizacao.Size = new Size(217, 22);
            eDataAutorizacao.TabIndex = 130;
            //
            // fEncerraMDF
            //
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(452, 313);
            Controls.Add(eDataAutorizacao);
            Controls.Add(label2);
            Controls.Add(statusStrip1);
            Controls.Add(btnOk);
            Controls.Add(btnCancelar);
            Controls.Add(chkTodosMunicipios);
            Controls.Add(eProcoloAutorizacaoMDF);
            Controls.Add(label1);
            Controls.Add(eIdMDF);
            Controls.Add(lblfield1);
            Controls.Add(cmbMunicipioEncerramentoMDF);
            Controls.Add(eDataEncerramentoMDF);
            Controls.Add(label10);
            Controls.Add(cmbUFEncerramentoMDF);
            Controls.Add(label3);
            Controls.Add(label9);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "fEncerraMDF";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Encerramento de MDF";
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
