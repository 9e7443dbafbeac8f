/*
 * Reads the saved configuration and copies its database settings into a Configs. When the window
 * loads, it fills one row per configured company with its CNPJ and name, plus the last NF-e and
 * CT-e NSU that NfeDestinada returns for that CNPJ.
 */
using System;
using System.Windows.Forms;

namespace BraroLio
{
    /// <summary>
    /// Shows, for each company of bellelin.conf, the last NSU of documents addressed to it
    /// (cnpjnsu for NF-e, cnpjnsuCTE for CT-e), as the service stored them.
    /// </summary>
    public class fUltimosNSU : Form
    {
        private ListView lstNSU;
        private Button btnFechar;

        public fUltimosNSU()
        {
            InitializeComponent();
        }

        private void fUltimosNSU_Load(object sender, EventArgs e)
        {
            regConfig c = registros.getConfs();
            // Without a configuration the list stays empty.
            if (c == null)
                return;
            Configs cc = new Configs();
            cc.servidor_ = c.servidor_;
            cc.banco_ = c.banco_;
            cc.usuario_ = c.usuario_;
            cc.senha_ = c.senha_;
            cc.portaBanco_ = Convert.ToString(c.porta_);
            cc.protocoloBanco_ = c.protocoloBanco_;

            lstNSU.Items.Clear();
            foreach (regCNPJ r in c.cnpjs_)
            {
                // Only digits are kept, so "11.222.333/0001-44" becomes "11222333000144", and that
                // form is both shown and passed to the NSU lookups.
                string cnpj = r.cnpj_.Replace(".", "").Replace("/", "").Replace("-", "");
                ListViewItem it = lstNSU.Items.Add(cnpj);
                it.SubItems.Add(r.razao_);
                it.SubItems.Add(NfeDestinada.getNSU(cc, cnpj, NfeDestinada.LAST));
                it.SubItems.Add(NfeDestinada.getNSUCTE(cc, cnpj, NfeDestinada.LAST));
            }
        }

        private void InitializeComponent()
        {
            lstNSU = new ListView();
            btnFechar = new Button();
            SuspendLayout();
            lstNSU.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lstNSU.Columns.Add("CNPJ", 140);
            lstNSU.Columns.Add("Razão Social", 250);
            lstNSU.Columns.Add("Último NSU NF-e", 130);
            lstNSU.Columns.Add("Último NSU CT-e", 130);
            lstNSU.FullRowSelect = true;
            lstNSU.Location = new System.Drawing.Point(12, 12);
            lstNSU.Size = new System.Drawing.Size(680, 300);
            lstNSU.View = View.Details;
            btnFechar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnFechar.DialogResult = DialogResult.Cancel;
            btnFechar.Location = new System.Drawing.Point(592, 320);
            btnFechar.Size = new System.Drawing.Size(100, 30);
            btnFechar.Text = "Fechar";
            CancelButton = btnFechar;
            ClientSize = new System.Drawing.Size(704, 362);
            Controls.AddRange(new Control[] { lstNSU, btnFechar });
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Últimos NSU";
            Load += fUltimosNSU_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
