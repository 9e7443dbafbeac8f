using System;
using System.Data;
using System.Windows.Forms;

namespace BraroLio
{
    /// <summary>
    /// Lists the authorised notes issued in contingency (tpEmis, key position 35, other than 1)
    /// and marks the checked ones with CSTAT 8888, which ThreadCorrigeContigencia then cancels
    /// with XMOTIVO as the justification.
    /// </summary>
    public class fCorrigeContigencia : Form
    {
        private ListView lstNotas;
        private Label label1;
        private TextBox eJustificativa;
        private Button btnCorrigir;
        private Button btnFechar;

        public fCorrigeContigencia()
        {
            InitializeComponent();
        }

        private void LoadNotas()
        {
            try
            {
                regConfig c = registros.getConfs();
                if (c == null)
                    return;
                Mysql m = new Mysql(c.servidor_, Convert.ToString(c.porta_), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);
                // IDNOTA is "#NFe" and the key, so tpEmis is its 39th character.
                DataTable t = m.RetornaDataSet(" SELECT IDNOTA, DATA_ENVIO, XMOTIVO FROM NOTAS WHERE CSTAT = 100 AND SUBSTRING(IDNOTA,39,1) <> '1' ORDER BY DATA_ENVIO").Tables[0];
                m.close();
                lstNotas.Items.Clear();
                foreach (DataRow r in t.Rows)
                {
                    ListViewItem it = lstNotas.Items.Add(r["IDNOTA"].ToString());
                    it.SubItems.Add(r["DATA_ENVIO"].ToString());
                    it.SubItems.Add(r["XMOTIVO"].ToString());
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Erro LoadNotas()\n" + e.Message);
            }
        }

        private void fCorrigeContigencia_Load(object sender, EventArgs e)
        {
            LoadNotas();
        }

        private void btnCorrigir_Click(object sender, EventArgs e)
        {
            string xjust = eJustificativa.Text.Trim();
            if (lstNotas.CheckedItems.Count == 0 || xjust.Length < 15 || xjust.Length > 255)
            {
                MessageBox.Show("Marque as notas e informe a justificativa do cancelamento (15 a 255 caracteres)!");
                return;
            }
            regConfig c = registros.getConfs();
            Configs cc = new Configs();
            cc.servidor_ = c.servidor_;
            cc.banco_ = c.banco_;
            cc.usuario_ = c.usuario_;
            cc.senha_ = c.senha_;
            cc.portaBanco_ = Convert.ToString(c.porta_);
            cc.protocoloBanco_ = c.protocoloBanco_;
            int n = 0;
            foreach (ListViewItem it in lstNotas.CheckedItems)
                if (dbNfe.updateStatusNota(it.Text, 8888, xjust, cc))
                    n++;
            MessageBox.Show(n.ToString() + " notas enviadas para cancelamento!");
            LoadNotas();
        }

        private void InitializeComponent()
        {
            lstNotas = new ListView();
            label1 = new Label();
            eJustificativa = new TextBox();
            btnCorrigir = new Button();
            btnFechar = new Button();
            SuspendLayout();
            lstNotas.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lstNotas.CheckBoxes = true;
            lstNotas.Columns.Add("IdNota", 360);
            lstNotas.Columns.Add("Data Envio", 150);
            lstNotas.Columns.Add("Status", 250);
            lstNotas.FullRowSelect = true;
            lstNotas.Location = new System.Drawing.Point(12, 12);
            lstNotas.Size = new System.Drawing.Size(800, 360);
            lstNotas.View = View.Details;
            label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 385);
            label1.Text = "Justificativa";
            eJustificativa.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            eJustificativa.Location = new System.Drawing.Point(100, 382);
            eJustificativa.MaxLength = 255;
            eJustificativa.Size = new System.Drawing.Size(470, 22);
            btnCorrigir.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCorrigir.Location = new System.Drawing.Point(592, 378);
            btnCorrigir.Size = new System.Drawing.Size(110, 30);
            btnCorrigir.Text = "Cancelar Notas";
            btnCorrigir.Click += btnCorrigir_Click;
            btnFechar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnFechar.DialogResult = DialogResult.Cancel;
            btnFechar.Location = new System.Drawing.Point(702, 378);
            btnFechar.Size = new System.Drawing.Size(110, 30);
            btnFechar.Text = "Sair";
            CancelButton = btnFechar;
            ClientSize = new System.Drawing.Size(824, 420);
            Controls.AddRange(new Control[] { lstNotas, label1, eJustificativa, btnCorrigir, btnFechar });
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Correções de Contigência";
            Load += fCorrigeContigencia_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
