/*
 * Reads the NF-e and NFS-e mail queues in one query and shows each entry with its type and whether
 * its note was already mailed. Checked entries are deleted from the table that matches each row's
 * type. The list fills only on Atualizar, and removal refreshes it afterwards, so the rows shown
 * are what the database held at the last refresh.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Windows.Forms;

namespace BraroLio
{
    /// <summary>
    /// Lists the mail queue the service works from (EMAIL_NOTAS for NF-e, NFC-e and CC-e,
    /// NFS_EMAIL for NFS-e) with the note's mail date, and removes checked entries when the
    /// profile's emailclear allows.
    /// </summary>
    public class fVisualizaFilaEmails : Form
    {
        private ListView lstEmails;
        private Button btnRefresh;
        private Button btnLimpar;
        private Button btnFechar;
        private Label lblTotal;

        public fVisualizaFilaEmails()
        {
            InitializeComponent();
            // The profile is read once here, and the button keeps this state for the life of the
            // window.
            btnLimpar.Enabled = fLogin.perfil.emailclear;
        }

        public void btnRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                regConfig c = registros.getConfs();
                if (c == null)
                    return;
                Mysql m = new Mysql(c.servidor_, Convert.ToString(c.porta_), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);
                // The LEFT JOINs keep queue entries whose note row is missing; their DATA_EMAIL
                // comes back null and they show as waiting. The TIPO literal is what
                // btnLimpar_Click later uses to pick the table to delete from.
                string sql = " SELECT E.IDNOTA, E.EMAIL, N.DATA_EMAIL, 'NFE' AS TIPO FROM EMAIL_NOTAS E LEFT JOIN NOTAS N ON (N.IDNOTA = E.IDNOTA) " +
                             " UNION ALL SELECT E.IDNOTA, E.EMAIL, N.DATA_EMAIL, 'NFS' AS TIPO FROM NFS_EMAIL E LEFT JOIN NFS N ON (N.IDNOTA = E.IDNOTA) ";
                DataTable t = m.RetornaDataSet(sql).Tables[0];
                // The connection can be closed before the list is filled because all rows are
                // already in the DataTable.
                m.close();
                lstEmails.Items.Clear();
                foreach (DataRow r in t.Rows)
                {
                    ListViewItem it = lstEmails.Items.Add(r["IDNOTA"].ToString());
                    it.SubItems.Add(r["TIPO"].ToString());
                    it.SubItems.Add(r["EMAIL"].ToString());
                    // The service mails a queued note while its DATA_EMAIL is empty.
                    it.SubItems.Add(r["DATA_EMAIL"] == DBNull.Value ? "Aguardando envio" : "Enviado " + r["DATA_EMAIL"].ToString());
                }
                lblTotal.Text = "Total Emails - " + lstEmails.Items.Count.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro btnRefresh_Click()\n" + ex.Message);
            }
        }

        private void btnLimpar_Click(object sender, EventArgs e)
        {
            if (lstEmails.CheckedItems.Count == 0)
            {
                MessageBox.Show("Marque os emails que deseja retirar da fila!");
                return;
            }
            try
            {
                regConfig c = registros.getConfs();
                Mysql m = new Mysql(c.servidor_, Convert.ToString(c.porta_), c.banco_, c.usuario_, c.senha_, c.protocoloBanco_);
                int n = 0;
                foreach (ListViewItem it in lstEmails.CheckedItems)
                {
                    // A row whose Tipo column reads NFS is deleted from NFS_EMAIL and any other
                    // row from EMAIL_NOTAS, with the note id and address passed as parameters.
                    OdbcCommand cmd = m.getStatement("DELETE FROM " + (it.SubItems[1].Text.Equals("NFS") ? "NFS_EMAIL" : "EMAIL_NOTAS") +
                        " WHERE IDNOTA = ? AND EMAIL = ?");
                    cmd.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = it.Text;
                    cmd.Parameters.Add("@EMAIL", OdbcType.VarChar).Value = it.SubItems[2].Text;
                    // The count adds the rows each DELETE removed, so queue rows repeating the
                    // same note and address are all removed and all counted.
                    n += cmd.ExecuteNonQuery();
                }
                m.close();
                MessageBox.Show(n.ToString() + " emails retirados da fila!");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro btnLimpar_Click()\n" + ex.Message);
            }
            // Runs whether the deletion succeeded or failed, so the list again matches the
            // database.
            btnRefresh_Click(sender, e);
        }

        private void InitializeComponent()
        {
            lstEmails = new ListView();
            btnRefresh = new Button();
            btnLimpar = new Button();
            btnFechar = new Button();
            lblTotal = new Label();
            SuspendLayout();
            lstEmails.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lstEmails.CheckBoxes = true;
            lstEmails.Columns.Add("Nota", 340);
            lstEmails.Columns.Add("Tipo", 60);
            lstEmails.Columns.Add("Email", 220);
            lstEmails.Columns.Add("Situação", 200);
            lstEmails.FullRowSelect = true;
            lstEmails.Location = new System.Drawing.Point(12, 12);
            lstEmails.Size = new System.Drawing.Size(860, 380);
            lstEmails.View = View.Details;
            lblTotal.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblTotal.AutoSize = true;
            lblTotal.Location = new System.Drawing.Point(12, 407);
            lblTotal.Text = "Total Emails - 0";
            btnRefresh.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnRefresh.Location = new System.Drawing.Point(548, 400);
            btnRefresh.Size = new System.Drawing.Size(105, 30);
            btnRefresh.Text = "Atualizar";
            btnRefresh.Click += btnRefresh_Click;
            btnLimpar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnLimpar.Location = new System.Drawing.Point(657, 400);
            btnLimpar.Size = new System.Drawing.Size(105, 30);
            btnLimpar.Text = "Retirar da Fila";
            btnLimpar.Click += btnLimpar_Click;
            btnFechar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnFechar.DialogResult = DialogResult.Cancel;
            btnFechar.Location = new System.Drawing.Point(767, 400);
            btnFechar.Size = new System.Drawing.Size(105, 30);
            btnFechar.Text = "Sair";
            CancelButton = btnFechar;
            ClientSize = new System.Drawing.Size(884, 442);
            Controls.AddRange(new Control[] { lstEmails, lblTotal, btnRefresh, btnLimpar, btnFechar });
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Fila de Emails";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
