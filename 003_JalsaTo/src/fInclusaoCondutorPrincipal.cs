/*
 * Shows the driver-inclusion events stored for one MDFe and lets the user start a new one. The
 * caller passes the id through setIDMDF, which fills the read-only text box and loads the list.
 * Every query reads the id from that text box, removes the text "MDFe", escapes it, and opens its
 * own Mysql connection from registros.getConfs, closing it in finally. A new inclusion is allowed
 * only after isOkToInsertCondutor passes; it then opens fInclusaoCondutoEmMDF modally and reloads
 * the list when that dialog returns OK.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using BraroLio;

namespace JalsaTo
{
    public class fInclusaoCondutorPrincipal : Form
    {
        private ListView lstCondutores;
        private ColumnHeader colSequencia;
        private ColumnHeader colNome;
        private ColumnHeader colcStat;
        private ColumnHeader colxMotivo;
        private Button btnIncluirCondutor;
        private Button btnAtualizarLista;
        private Button button4;
        private TextBox eIdMDF;
        private Label label1;
        private ColumnHeader colDataInclusao;
        private ColumnHeader colErroGenerico;
        private System.ComponentModel.IContainer components = null;

        public fInclusaoCondutorPrincipal()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the id and reloads at once, because the list and every later query depend on the
        /// text box contents.
        /// </summary>
        public void setIDMDF(string id)
        {
            eIdMDF.Text = id;
            loadEventos();
        }

        /// <summary>
        /// Backslashes are doubled first, then single quotes are doubled, so the value fits inside
        /// a quoted SQL literal; for example O'Neil becomes O''Neil.
        /// </summary>
        private static string escapeSql(string value)
        {
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private void loadEventos()
        {
            Mysql bd_local = null;
            DataView dv_local = null;
            try
            {
                string vSql;
                regConfig vP = registros.getConfs();
                bd_local = new Mysql(vP.servidor_, vP.porta_.ToString(), vP.banco_, vP.usuario_, vP.senha_, vP.protocoloBanco_);
                // Every "MDFe" in the text is removed, so "MDFe123" queries id "123".
                vSql = " SELECT nseqevento, nome, cpf, data_inclusao, cstat, xmotivo, errogenerico from mdfe_inclusao_condutor " +
                        " where id = '" + escapeSql(eIdMDF.Text.Replace("MDFe", "")) + "' order by nseqevento";
                dv_local = bd_local.RetornaDataSet(vSql).Tables[0].DefaultView;
                // The list is cleared before filling so repeated refreshes do not duplicate rows.
                lstCondutores.Items.Clear();
                for (int i = 0; i < dv_local.Count; i++)
                {
                    // Subitems are added in the same order as the columns: sequence, name, date,
                    // cStat, xMotivo, error.
                    ListViewItem item = lstCondutores.Items.Add(dv_local[i]["nseqevento"].ToString());
                    item.SubItems.Add(dv_local[i]["nome"].ToString());
                    item.SubItems.Add(dv_local[i]["data_inclusao"].ToString());
                    item.SubItems.Add(dv_local[i]["cstat"].ToString());
                    item.SubItems.Add(dv_local[i]["xmotivo"].ToString());
                    item.SubItems.Add(dv_local[i]["errogenerico"].ToString());
                }
            }
            catch (Exception e)
            {
                DorvoTo.MessageErro("Erro loadEventos().\n" + e.Message);
            }
            finally
            {
                // Runs on success and on error, so the view is disposed and the connection is
                // closed either way.
                if (dv_local != null) dv_local.Dispose();
                if(bd_local != null) bd_local.close();
            }
        }

        /// <summary>
        /// Returns true when the MDFe has no events, or when its newest event has cstat "135". Any
        /// other status, or any error, returns false.
        /// </summary>
        private bool isOkToInsertCondutor(string id)
        {
            Mysql bd_local = null;
            DataView dv_local = null;
            try
            {
                string vSql;
                regConfig vP = registros.getConfs();
                bd_local = new Mysql(vP.servidor_, vP.porta_.ToString(), vP.banco_, vP.usuario_, vP.senha_, vP.protocoloBanco_);
                vSql = " SELECT cstat from mdfe_inclusao_condutor " +
                        " where id = '" + escapeSql(eIdMDF.Text.Replace("MDFe", "")) + "' order by nseqevento desc";
                // Because of the descending order, row 0 is the event with the highest nseqevento.
                dv_local = bd_local.RetornaDataSet(vSql).Tables[0].DefaultView;
                if (dv_local.Count == 0) return true;
                // Only the exact text "135" counts, so a status of 100 still blocks a new
                // inclusion.
                if (dv_local[0]["cstat"].ToString().Equals("135")) return true;
                   
                return false;
            }
            catch (Exception e)
            {
                DorvoTo.MessageErro("Erro isOkToInsertCondutor().\n" + e.Message);
                // An error counts as not allowed, so a failed check blocks the inclusion instead
                // of letting it through.
                return false;
            }
            finally
            {
                if (dv_local != null) dv_local.Dispose();
                if (bd_local != null) bd_local.close();
            }
        }

        private void btnIncluirCondutor_Click(object sender, EventArgs e)
        {
            if (!isOkToInsertCondutor(eIdMDF.Text))
            {
                DorvoTo.MessageErro("Esse MDFe Não Aceitará Novos Eventos até Concluir os já Existentes");
                return;
            }
            fInclusaoCondutoEmMDF inc = new fInclusaoCondutoEmMDF();
            inc.setIDMDF(eIdMDF.Text);
            // Reloads only on OK; if the dialog is cancelled, the current list stays as it is.
            if (inc.ShowDialog() == DialogResult.OK)
            {
                loadEventos();
            }
        }

        private void btnAtualizarLista_Click(object sender, EventArgs e)
        {
            loadEventos();
        }

        private void button4_Click(object sender, EventArgs e)
        {
            Close();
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(fInclusaoCondutorPrincipal));
            this.lstCondutores = new System.Windows.Forms.ListView();
            this.colSequencia = new System.Windows.Forms.ColumnHeader();
            this.colNome = new System.Windows.Forms.ColumnHeader();
            this.colDataInclusao = new System.Windows.Forms.ColumnHeader();
            this.colcStat = new System.Windows.Forms.ColumnHeader();
            this.colxMotivo = new System.Windows.Forms.ColumnHeader();
            this.colErroGenerico = new System.Windows.Forms.ColumnHeader();
            this.btnIncluirCondutor = new System.Windows.Forms.Button();
            this.btnAtualizarLista = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.eIdMDF = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lstCondutores
            // 
            this.lstCondutores.AllowColumnReorder = true;
            this.lstCondutores.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstCondutores.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstCondutores.Columns.AddRange(new ColumnHeader[] {
            this.colSequencia,
            this.colNome,
            this.colDataInclusao,
            this.colcStat,
            this.colxMotivo,
            this.colErroGenerico});
            this.lstCondutores.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
            this.lstCondutores.FullRowSelect = true;
            this.lstCondutores.LabelWrap = false;
            this.lstCondutores.Location = new System.Drawing.Point(12, 60);
            this.lstCondutores.MultiSelect = false;
            this.lstCondutores.Name = "lstCondutores";
            this.lstCondutores.Size = new System.Drawing.Size(1050, 360);
            this.lstCondutores.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lstCondutores.TabIndex = 115;
            this.lstCondutores.UseCompatibleStateImageBehavior = false;
            this.lstCondutores.View = System.Windows.Forms.View.Details;
            // 
            // colSequencia
            // 
            this.colSequencia.Text = "Sequência";
            this.colSequencia.Width = 80;
            // 
            // colNome
            // 
            this.colNome.Text = "Nome";
            this.colNome.Width = 200;
            // 
            // colDataInclusao
            // 
            this.colDataInclusao.Text = "Data";
            this.colDataInclusao.Width = 100;
            // 
            // colcStat
            // 
            this.colcStat.Text = "cStat";
            // 
            // colxMotivo
            // 
            this.colxMotivo.Text = "xMotivo";
            this.colxMotivo.Width = 400;
            // 
            // colErroGenerico
            // 
            this.colErroGenerico.Text = "Erro";
            this.colErroGenerico.Width = 400;
            // 
            // btnIncluirCondutor
            // 
            this.btnIncluirCondutor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnIncluirCondutor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnIncluirCondutor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnIncluirCondutor.Image = ((System.Drawing.Image)(resources.GetObject("btnIncluirCondutor.Image")));
            this.btnIncluirCondutor.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnIncluirCondutor.Location = new System.Drawing.Point(12, 426);
            this.btnIncluirCondutor.Name = "btnIncluirCondutor";
            this.btnIncluirCondutor.Size = new System.Drawing.Size(142, 37);
            this.btnIncluirCondutor.TabIndex = 116;
            this.btnIncluirCondutor.Tag = "";
            this.btnIncluirCondutor.Text = "Incluir Condutor";
            this.btnIncluirCondutor.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnIncluirCondutor.UseVisualStyleBackColor = true;
            this.btnIncluirCondutor.Click += new System.EventHandler(this.btnIncluirCondutor_Click);
            // 
            // btnAtualizarLista
            // 
            this.btnAtualizarLista.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAtualizarLista.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAtualizarLista.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAtualizarLista.Image = ((System.Drawing.Image)(resources.GetObject("btnAtualizarLista.Image")));
            this.btnAtualizarLista.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAtualizarLista.Location = new System.Drawing.Point(160, 426);
            this.btnAtualizarLista.Name = "btnAtualizarLista";
            this.btnAtualizarLista.Size = new System.Drawing.Size(142, 37);
            this.btnAtualizarLista.TabIndex = 117;
            this.btnAtualizarLista.Tag = "";
            this.btnAtualizarLista.Text = "Atualizar";
            this.btnAtualizarLista.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnAtualizarLista.UseVisualStyleBackColor = true;
            this.btnAtualizarLista.Click += new System.EventHandler(this.btnAtualizarLista_Click);
            // 
            // button4
            // 
            this.button4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button4.Image = ((System.Drawing.Image)(resources.GetObject("button4.Image")));
            this.button4.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button4.Location = new System.Drawing.Point(920, 426);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(142, 37);
            this.button4.TabIndex = 120;
            this.button4.Tag = "";
            this.button4.Text = "Cancelar";
            this.button4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // eIdMDF
            // 
            this.eIdMDF.Location = new System.Drawing.Point(12, 32);
            this.eIdMDF.Name = "eIdMDF";
            this.eIdMDF.ReadOnly = true;
            this.eIdMDF.Size = new System.Drawing.Size(469, 22);
            this.eIdMDF.TabIndex = 135;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(8, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 20);
            this.label1.TabIndex = 134;
            this.label1.Text = "Id MDFe";
            // 
            // fInclusaoCondutorPrincipal
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1074, 475);
            this.Controls.Add(this.eIdMDF);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.btnAtualizarLista);
            this.Controls.Add(this.btnIncluirCondutor);
            this.Controls.Add(this.lstCondutores);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "fInclusaoCondutorPrincipal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Insclusão de Condutores";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
