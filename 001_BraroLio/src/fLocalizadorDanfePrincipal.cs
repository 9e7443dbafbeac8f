/*
 * Settings dialog for the database connection and for per-CNPJ print settings. On load it fills
 * the text boxes and the list view from registros.getConfs. The add and edit buttons open
 * fAddCertificado and hand it the list view itself. Remove deletes rows straight from the list
 * view. Saving passes the whole list view to registros.gravaConfs, so the grid rows are the
 * working copy of the CNPJ settings until Gravar succeeds. Each row's cells must stay in one fixed
 * order, because the load code writes them in that order and the edit code reads them back by
 * index.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BraroLio
{
    public partial class fLocalizadorDanfePrincipal : Form
    {
        /// <summary>
        /// Each row holds ten cells in column order: CNPJ, razão social, NFe printer, NFe copies,
        /// image, PDF directory, NFCe printer, NFCe copies, NFS printer, NFS copies.
        /// </summary>
        public ListView gridCertificados;
        private ColumnHeader colCNPJ;
        private ColumnHeader colRazao;
        private ColumnHeader colImpressoraNFe;
        private ColumnHeader colNumCopiasNFe;
        private Button btnEditarCertificado;
        private Button btnRemoveCertificado;
        private Button btnAddCertificado;
        private Button btnGravar;
        private Button btnCancelar;
        private TextBox eSenha;
        private TextBox eUsuario;
        private TextBox eBanco;
        private TextBox eServidor;
        private Label lblSenha;
        private Label lblBanco;
        private Label lblUsuario;
        private Label lblServidor;
        private CheckBox chkInitPrint;
        private TextBox ePorta;
        private Label label1;
        private ColumnHeader colImage;
        private ColumnHeader colDirPdf;
        private CheckBox chkSomentePdf;
        private ComboBox cmbProtocolo;
        private Label label2;
        private Button btnTestarConexao;
        private ColumnHeader colImpressoraNFCe;
        private ColumnHeader colNumCopiasNFCe;
        private ColumnHeader colImpressoraNFS;
        private ColumnHeader colNumCopiasNFS;
        private IContainer components = null;

        public fLocalizadorDanfePrincipal()
        {
            InitializeComponent();
        }

        private void btnGravar_Click(object sender, EventArgs e)
        {            

            string x = Application.StartupPath;

            // Without a protocol nothing is saved. DialogResult is kept at None so the dialog
            // stays open for the user to pick one.
            int porta;
            if (cmbProtocolo.SelectedIndex == -1)
            {
                MessageBox.Show("Selecione o Protocolo do Banco");
                this.DialogResult = DialogResult.None;
            }
            else if (!int.TryParse(ePorta.Text, out porta))
            {
                MessageBox.Show("Informe uma porta válida");
                this.DialogResult = DialogResult.None;
            }


            else if (registros.gravaConfs(eServidor.Text, eBanco.Text, eUsuario.Text, eSenha.Text, porta, gridCertificados, chkInitPrint.Checked, chkSomentePdf.Checked, cmbProtocolo.Text))
            {
                // DialogResult is set before Close so that the caller of ShowDialog receives OK.
                this.DialogResult = DialogResult.OK;
                Close();
            }

        }

        private void fLocalizadorDanfePrincipal_Load(object sender, EventArgs e)
        {

            regConfig Config = registros.getConfs();

            // When getConfs returns null, every field and the grid stay empty.
            if (Config != null)
            {
                eServidor.Text = Config.servidor_;
                eBanco.Text = Config.banco_;
                eUsuario.Text = Config.usuario_;
                eSenha.Text = Config.senha_;
                chkInitPrint.Checked = Config.initAutomatico_;
                // The port is shown as text; btnGravar_Click parses it back with int.TryParse on
                // save.
                ePorta.Text = Convert.ToString(Config.porta_);
                chkSomentePdf.Checked = Config.somenteGeraPdf_;
                cmbProtocolo.Text = Config.protocoloBanco_;

                // The order of the SubItems.Add calls defines the cell indexes 1 to 9 that
                // btnEditarCertificado_Click reads, so the two must change together.
                foreach (regCNPJ cnpj in Config.cnpjs_)
                {
                    ListViewItem item_ = gridCertificados.Items.Add(cnpj.cnpj_);
                    item_.SubItems.Add(cnpj.razao_);
                    item_.SubItems.Add(cnpj.impressoraNFe_);
                    item_.SubItems.Add(Convert.ToString(cnpj.numcopiasNFe_));
                    item_.SubItems.Add(cnpj.img_);
                    item_.SubItems.Add(cnpj.dirPDF_);
                    item_.SubItems.Add(cnpj.impressoraNFCe_);
                    item_.SubItems.Add(Convert.ToString(cnpj.numcopiasNFCe_));
                    item_.SubItems.Add(cnpj.impressoraNFS_);
                    item_.SubItems.Add(Convert.ToString(cnpj.numcopiasNFS_));
                }
            }
        }

        /// <summary>
        /// This method does not touch the grid after the dialog closes; it only passes the grid to
        /// fAddCertificado.
        /// </summary>
        private void btnAddCertificado_Click(object sender, EventArgs e)
        {

            fAddCertificado form = new fAddCertificado();
            form.initForm();
            form.carregaValues(this.gridCertificados);
            form.ShowDialog();
        }

        private void btnEditarCertificado_Click(object sender, EventArgs e)
        {

            // If no row is selected, the button does nothing.
            if (gridCertificados.SelectedIndices.Count == 0)
                return;

            fAddCertificado form = new fAddCertificado();

            // MultiSelect is false, so SelectedItems[0] is the only selected row.
            int i = gridCertificados.SelectedItems[0].Index;

            String cnpj_ = gridCertificados.Items[i].Text;
            String razao_ = gridCertificados.Items[i].SubItems[1].Text;
            String impressoraNFe_ = gridCertificados.Items[i].SubItems[2].Text;
            String numcopiasNFe_ = gridCertificados.Items[i].SubItems[3].Text;
            String img_ = "";
            if (gridCertificados.Items[i].SubItems.Count > 4)
                img_ = gridCertificados.Items[i].SubItems[4].Text;
            String dirPDF_ = gridCertificados.Items[i].SubItems[5].Text;
            String impressoraNFCe_ = gridCertificados.Items[i].SubItems[6].Text;
            String numcopiasNFCe_ = gridCertificados.Items[i].SubItems[7].Text;
            String impressoraNFS_ = gridCertificados.Items[i].SubItems[8].Text;
            String numcopiasNFS_ = gridCertificados.Items[i].SubItems[9].Text;

            form.initForm();
            // The copy counts are converted back from cell text with Convert.ToInt32, so those
            // cells must hold digit strings such as "1" or "2".
            form.carregaValues(cnpj_, razao_, impressoraNFe_, Convert.ToInt32(numcopiasNFe_), this.gridCertificados, img_, dirPDF_,
                impressoraNFCe_, Convert.ToInt32(numcopiasNFCe_), impressoraNFS_, Convert.ToInt32(numcopiasNFS_));
            form.ShowDialog();

        }

        private void btnRemoveCertificado_Click(object sender, EventArgs e)
        {

            if (gridCertificados.SelectedIndices.Count == 0)
                return;

            int i = gridCertificados.SelectedItems[0].Index;

            // Cell 1 is the razão social; it is used only to name the row in the confirmation
            // prompt.
            String x = gridCertificados.Items[i].SubItems[1].Text;


            DialogResult pergunta = MessageBox.Show("Deseja excluir a configuracao para a razao " + x + "?", "Pergunta", MessageBoxButtons.YesNo);

            if (pergunta == DialogResult.Yes)
                gridCertificados.Items.RemoveAt(i);
        }

        private void btnTestarConexao_Click(object sender, EventArgs e)
        {
            try
            {
                // The check sits inside the try block so that any exception thrown while building
                // the connection is shown as "Erro - " plus its message.
                if (cmbProtocolo.SelectedIndex == -1)
                {
                    MessageBox.Show("Selecione o Protocolo do Banco");
                    return;
                }

                // The port is passed as the raw text box value, unlike btnGravar_Click, which
                // parses it to an int first.
                Mysql db = new Mysql(eServidor.Text, ePorta.Text,eBanco.Text, eUsuario.Text, eSenha.Text, cmbProtocolo.SelectedItem.ToString());

                if (db.Conectado)
                    MessageBox.Show("Conexão efetuada com sucesso!");

                // The connection is closed after the test whether or not Conectado was true.
                db.close();

            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro - " + ex.Message);
            }
        }
    }
}
