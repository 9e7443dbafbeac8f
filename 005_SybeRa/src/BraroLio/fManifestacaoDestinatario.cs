using System;
using System.Data;
using System.Data.Odbc;
using System.Windows.Forms;

namespace BraroLio
{
    /// <summary>
    /// Lists the documents addressed to the companies (resnfe), records the recipient's
    /// manifestation that ThreadManifestaDestinatario then sends (csitconfemcurso 1 to 4), and
    /// saves the XML of downloaded notes.
    /// </summary>
    public class fManifestacaoDestinatario : Form
    {
        public static fManifestacaoDestinatario fc_ = null;

        private static string[] manifestacoes = { "Sem Manifestação", "Confirmação da Operação", "Desconhecimento da Operação",
            "Operação não Realizada", "Ciência da Operação" };

        private ListView lstNotas;
        private Button btnProcurar;
        private ComboBox cmbManifestacao;
        private TextBox eJustificativa;
        private Button btnManifestar;
        private Button btnSalvaXml;
        private Button btnFechar;
        private Label lblTotal;
        private Label label1;
        private FolderBrowserDialog dirToSave;

        public fManifestacaoDestinatario()
        {
            InitializeComponent();
        }

        private static string descricao(string csitconf)
        {
            int i;
            if (Int32.TryParse(csitconf, out i) && i >= 0 && i < manifestacoes.Length)
                return manifestacoes[i];
            return "";
        }

        private void LoadNotas()
        {
            try
            {
                regConfig c = registros.getConfs();
                if (c == null)
                    return;
                Mysql m = new Mysql(c.servidor_, Convert.ToString(c.porta_), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);
                string sql = "SELECT chnfe, cnpj, cpf_cnpj, xnome, demi, vnf, csitconf, csitconfemcurso, xmotivoultimoevento, datadownload FROM resnfe";
                // The profile's companies, when it names any, limit the list to their documents.
                string[] cnpjs = fLogin.perfil.cnpjs.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                if (cnpjs.Length > 0)
                {
                    string[] marcas = new string[cnpjs.Length];
                    for (int i = 0; i < marcas.Length; i++)
                        marcas[i] = "?";
                    sql += " WHERE cnpj IN (" + String.Join(",", marcas) + ")";
                }
                OdbcCommand cmd = m.getStatement(sql + " ORDER BY demi");
                foreach (string cnpj in cnpjs)
                    cmd.Parameters.Add("@cnpj", OdbcType.VarChar).Value = cnpj.Trim();
                DataTable t = new DataTable();
                new OdbcDataAdapter(cmd).Fill(t);
                m.close();

                lstNotas.Items.Clear();
                foreach (DataRow r in t.Rows)
                {
                    ListViewItem it = lstNotas.Items.Add(r["chnfe"].ToString());
                    it.SubItems.Add(r["cnpj"].ToString());
                    it.SubItems.Add(r["cpf_cnpj"].ToString());
                    it.SubItems.Add(r["xnome"].ToString());
                    it.SubItems.Add(r["demi"].ToString());
                    it.SubItems.Add(r["vnf"].ToString());
                    it.SubItems.Add(descricao(r["csitconf"].ToString()));
                    it.SubItems.Add(descricao(r["csitconfemcurso"].ToString()));
                    it.SubItems.Add(r["xmotivoultimoevento"].ToString());
                    it.SubItems.Add(r["datadownload"].ToString());
                }
                lblTotal.Text = "Total Notas - " + lstNotas.Items.Count.ToString();
            }
            catch (Exception e)
            {
                MessageBox.Show("Erro LoadNotas()\n" + e.Message);
            }
        }

        private void fManifestacaoDestinatario_Load(object sender, EventArgs e)
        {
            btnProcurar.Enabled = fLogin.perfil.resnfeacess;
            btnManifestar.Enabled = fLogin.perfil.resnfemanifesta;
            btnSalvaXml.Enabled = fLogin.perfil.resnfesave;
            if (fLogin.perfil.resnfeacess)
                LoadNotas();
        }

        private void btnProcurar_Click(object sender, EventArgs e)
        {
            LoadNotas();
        }

        private void btnManifestar_Click(object sender, EventArgs e)
        {
            if (lstNotas.CheckedItems.Count == 0 || cmbManifestacao.SelectedIndex < 0)
            {
                MessageBox.Show("Marque as notas e selecione a manifestação!");
                return;
            }
            int csitconf = cmbManifestacao.SelectedIndex + 1;
            string xjust = eJustificativa.Text.Trim();
            // Only "Operação não Realizada" carries a justification, of 15 to 255 characters.
            if (csitconf == 3 && (xjust.Length < 15 || xjust.Length > 255))
            {
                MessageBox.Show("A justificativa deve ter de 15 a 255 caracteres!");
                return;
            }
            try
            {
                regConfig c = registros.getConfs();
                Mysql m = new Mysql(c.servidor_, Convert.ToString(c.porta_), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);
                OdbcCommand cmd = m.getStatement("UPDATE resnfe SET csitconfemcurso = ?, xjust = ? WHERE chnfe = ? AND cnpj = ?");
                int n = 0;
                foreach (ListViewItem it in lstNotas.CheckedItems)
                {
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add("@csitconfemcurso", OdbcType.Int).Value = csitconf;
                    cmd.Parameters.Add("@xjust", OdbcType.Text).Value = xjust;
                    cmd.Parameters.Add("@chnfe", OdbcType.VarChar).Value = it.Text;
                    cmd.Parameters.Add("@cnpj", OdbcType.VarChar).Value = it.SubItems[1].Text;
                    if (cmd.ExecuteNonQuery() > 0)
                        n++;
                }
                m.close();
                MessageBox.Show(n.ToString() + " notas enviadas para manifestação!");
                LoadNotas();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro manifesta()\n" + ex.Message);
            }
        }

        private void btnSalvaXml_Click(object sender, EventArgs e)
        {
            if (lstNotas.CheckedItems.Count == 0)
            {
                MessageBox.Show("Selecione as notas que deseja salvar!");
                return;
            }
            if (dirToSave.ShowDialog() != DialogResult.OK)
                return;
            regConfig c = registros.getConfs();
            int n = 0;
            // Only notes the service has downloaded (procnfedownload) have an XML to save.
            foreach (ListViewItem it in lstNotas.CheckedItems)
            {
                string xml = NfeDestinada.getDownXmlOfChNfe(c, it.Text);
                if (xml.Length > 0 && NfeDestinada.salvaXmlDownloadNfeManifestada(it.Text, xml, dirToSave.SelectedPath))
                    n++;
            }
            MessageBox.Show(n.ToString() + " Notas Salvas!");
        }

        private void InitializeComponent()
        {
            lstNotas = new ListView();
            btnProcurar = new Button();
            cmbManifestacao = new ComboBox();
            eJustificativa = new TextBox();
            btnManifestar = new Button();
            btnSalvaXml = new Button();
            btnFechar = new Button();
            lblTotal = new Label();
            label1 = new Label();
            dirToSave = new FolderBrowserDialog();
            SuspendLayout();
            lstNotas.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lstNotas.CheckBoxes = true;
            foreach (string col in new string[] { "Chave", "Destinatário", "CNPJ/CPF Emitente", "Emitente", "Emissão", "Valor",
                "Manifestação", "Em curso", "Último Evento", "Download" })
                lstNotas.Columns.Add(col, 120);
            lstNotas.Columns[0].Width = 330;
            lstNotas.FullRowSelect = true;
            lstNotas.Location = new System.Drawing.Point(12, 48);
            lstNotas.Size = new System.Drawing.Size(960, 440);
            lstNotas.View = View.Details;
            btnProcurar.Location = new System.Drawing.Point(12, 10);
            btnProcurar.Size = new System.Drawing.Size(110, 30);
            btnProcurar.Text = "Procurar";
            btnProcurar.Click += btnProcurar_Click;
            lblTotal.AutoSize = true;
            lblTotal.Location = new System.Drawing.Point(135, 17);
            lblTotal.Text = "Total Notas - 0";
            label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 500);
            label1.Text = "Manifestação / Justificativa";
            cmbManifestacao.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            cmbManifestacao.DropDownStyle = ComboBoxStyle.DropDownList;
            for (int i = 1; i < manifestacoes.Length; i++)
                cmbManifestacao.Items.Add(manifestacoes[i]);
            cmbManifestacao.Location = new System.Drawing.Point(12, 520);
            cmbManifestacao.Size = new System.Drawing.Size(230, 22);
            eJustificativa.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            eJustificativa.Location = new System.Drawing.Point(250, 520);
            eJustificativa.MaxLength = 255;
            eJustificativa.Size = new System.Drawing.Size(360, 22);
            btnManifestar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnManifestar.Location = new System.Drawing.Point(640, 515);
            btnManifestar.Size = new System.Drawing.Size(110, 30);
            btnManifestar.Text = "Manifestar";
            btnManifestar.Click += btnManifestar_Click;
            btnSalvaXml.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSalvaXml.Location = new System.Drawing.Point(752, 515);
            btnSalvaXml.Size = new System.Drawing.Size(110, 30);
            btnSalvaXml.Text = "Salva XML";
            btnSalvaXml.Click += btnSalvaXml_Click;
            btnFechar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnFechar.DialogResult = DialogResult.Cancel;
            btnFechar.Location = new System.Drawing.Point(864, 515);
            btnFechar.Size = new System.Drawing.Size(110, 30);
            btnFechar.Text = "Sair";
            CancelButton = btnFechar;
            ClientSize = new System.Drawing.Size(984, 557);
            Controls.AddRange(new Control[] { btnProcurar, lblTotal, lstNotas, label1, cmbManifestacao, eJustificativa,
                btnManifestar, btnSalvaXml, btnFechar });
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Notas Destinadas";
            Load += fManifestacaoDestinatario_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
