/*
 * Shows a searchable grid of toll-voucher routes and launches the dialogs that create, cancel or
 * re-vehicle them. Searching binds the grid straight to the result of dbVelo.listaVales. Each
 * filter is passed as null when it is switched off or blank. Cancel and Alterar Veículo read the
 * route id from the single selected row, open their dialog and re-run the search when it returns
 * OK. Nova Rota first asks for a company, then opens the route builder, and re-runs the search
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ArtVloe;
using BraroLio;

namespace JalsaTo.VLoe
{
    public class fListaValePedagio : Form
    {
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel lblVersao;
        private System.Windows.Forms.DataGridView gridCompras;
        private System.Windows.Forms.GroupBox gbNfeAcess;
        private System.Windows.Forms.Label lblTotalNotas;
        private System.Windows.Forms.TextBox eFiltro;
        private System.Windows.Forms.DateTimePicker eDtFim;
        private System.Windows.Forms.CheckBox chkDataEnvio;
        private System.Windows.Forms.Button btnProcurar;
        private System.Windows.Forms.DateTimePicker edtInicio;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnCancelaVale;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDataCompra;
        private System.Windows.Forms.DataGridViewTextBoxColumn codIdCompra;
        private System.Windows.Forms.DataGridViewTextBoxColumn colUfOrigem;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMunicipioOrigem;
        private System.Windows.Forms.DataGridViewTextBoxColumn colUfDestino;
        private System.Windows.Forms.DataGridViewTextBoxColumn codMunicipioDestino;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPlaca;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValor;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStatus;
        private System.Windows.Forms.Button btnNovaRota;
        private System.Windows.Forms.Button btnAlterarVeiculo;
        private System.ComponentModel.IContainer components = null;
        public fListaValePedagio()
        {
            InitializeComponent();
        }
        private void btnProcurar_Click(object sender, EventArgs e)
        {
            // When the pickers are disabled, both date arguments are null, so the date range is
            // not applied. Otherwise each date is sent as a four-digit year, month and day string.
            // A filter made only of spaces trims to length 0 and is sent as null. The grid columns
            // pick their values from the result by DataPropertyName.
            gridCompras.DataSource = dbVelo.listaVales((this.edtInicio.Enabled ? edtInicio.Value.ToString("yyyy-MM-dd"): null), (this.eDtFim.Enabled ? eDtFim.Value.ToString("yyyy-MM-dd") : null), (this.eFiltro.Text.Trim().Length > 0 ? eFiltro.Text.Trim() : null));
        }

        private void chkDataEnvio_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox starts checked, so the date range is applied until the user unticks it.
            edtInicio.Enabled = chkDataEnvio.Checked;
            eDtFim.Enabled = chkDataEnvio.Checked;
        }
        /// <summary>
        /// col is a column Name such as codIdCompra, not the header text. A name that is not in the
        /// grid makes Columns[col] null and the lookup throws.
        /// </summary>
        public object getGridVal(int row, string col)
        {
            return gridCompras.Rows[row].Cells[gridCompras.Columns[col].Index].Value;
        }
        public void setGridVal(int row, string col, object value)
        {
            gridCompras.Rows[row].Cells[gridCompras.Columns[col].Index].Value = value;
        }

        private void btnCancelaVale_Click(object sender, EventArgs e)
        {
            // MultiSelect is off and selection is by full row, so at most one row can be selected.
            // With nothing selected the click does nothing.
            if (gridCompras.SelectedRows.Count == 1)
            {
                String id = getGridVal(gridCompras.SelectedRows[0].Index, "codIdCompra").ToString();
                // Answering No stops here, before the cancel dialog is created.
                if(DorvoTo.MessagePergunta("Deseja Cancelar a Rota "+id+"?") == DialogResult.No)
                    return;
                
                fCancelaRotaVloe f = new fCancelaRotaVloe(id);
                // The list is refreshed only when the dialog reports OK.
                if (f.ShowDialog() == DialogResult.OK)
                    btnProcurar_Click(sender, e);
            }
        }

        private void btnNovaRota_Click(object sender, EventArgs e)
        {
            fSelecionaEmpresa f = new fSelecionaEmpresa();
            if (f.ShowDialog() == DialogResult.OK)
            {
                // The company's CNPJ is read from the static fAdicionaNotas.cnpj_ after the
                // company dialog closes. The other five arguments are passed as null.
                fMontaRotaVloe ft = new fMontaRotaVloe(fAdicionaNotas.cnpj_, null, null, null, null, null);
                ft.ShowDialog();
                // The refresh runs whatever the route dialog returns.
                btnProcurar_Click(sender, e);
            }
        }

        private void btnAlterarVeiculo_Click(object sender, EventArgs e)
        {
            // Same single-row rule as cancelling, but with no confirmation prompt.
            if (gridCompras.SelectedRows.Count == 1)
            {
                String id = getGridVal(gridCompras.SelectedRows[0].Index, "codIdCompra").ToString();

                fAlteraVeiculoRotaVloe f = new fAlteraVeiculoRotaVloe(id);
                if (f.ShowDialog() == DialogResult.OK)
                    btnProcurar_Click(sender, e);
            }
        }
        #region -----     INITIALIZE COMPOSENTS     -----

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Each grid column's DataPropertyName must match a field name in the listaVales result, or
        /// that column stays empty.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(fListaValePedagio));
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lblVersao = new System.Windows.Forms.ToolStripStatusLabel();
            this.gridCompras = new System.Windows.Forms.DataGridView();
            this.colDataCompra = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.codIdCompra = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUfOrigem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMunicipioOrigem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUfDestino = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.codMunicipioDestino = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPlaca = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gbNfeAcess = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblTotalNotas = new System.Windows.Forms.Label();
            this.eFiltro = new System.Windows.Forms.TextBox();
            this.eDtFim = new System.Windows.Forms.DateTimePicker();
            this.btnProcurar = new System.Windows.Forms.Button();
            this.edtInicio = new System.Windows.Forms.DateTimePicker();
            this.chkDataEnvio = new System.Windows.Forms.CheckBox();
            this.btnCancelaVale = new System.Windows.Forms.Button();
            this.btnNovaRota = new System.Windows.Forms.Button();
            this.btnAlterarVeiculo = new System.Windows.Forms.Button();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridCompras)).BeginInit();
            this.gbNfeAcess.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblVersao});
            this.statusStrip1.Location = new System.Drawing.Point(0, 666);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1250, 26);
            this.statusStrip1.TabIndex = 48;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lblVersao
            // 
            this.lblVersao.Name = "lblVersao";
            this.lblVersao.Size = new System.Drawing.Size(63, 20);
            this.lblVersao.Text = "00.00.00";
            // 
            // gridCompras
            // 
            this.gridCompras.AllowUserToAddRows = false;
            this.gridCompras.AllowUserToDeleteRows = false;
            this.gridCompras.AllowUserToOrderColumns = true;
            this.gridCompras.AllowUserToResizeRows = false;
            this.gridCompras.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridCompras.ColumnHeadersHeight = 29;
            this.gridCompras.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.gridCompras.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colDataCompra,
            this.codIdCompra,
            this.colUfOrigem,
            this.colMunicipioOrigem,
            this.colUfDestino,
            this.codMunicipioDestino,
            this.colPlaca,
            this.colValor,
            this.colStatus});
            this.gridCompras.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.gridCompras.Location = new System.Drawing.Point(12, 152);
            this.gridCompras.MultiSelect = false;
            this.gridCompras.Name = "gridCompras";
            this.gridCompras.RowHeadersVisible = false;
            this.gridCompras.RowHeadersWidth = 51;
            this.gridCompras.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.gridCompras.RowTemplate.Height = 24;
            this.gridCompras.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridCompras.ShowEditingIcon = false;
            this.gridCompras.Size = new System.Drawing.Size(1220, 444);
            this.gridCompras.TabIndex = 49;
            // 
            // colDataCompra
            // 
            this.colDataCompra.DataPropertyName = "dataCompra";
            this.colDataCompra.HeaderText = "Data Compra";
            this.colDataCompra.MinimumWidth = 6;
            this.colDataCompra.Name = "colDataCompra";
            this.colDataCompra.ReadOnly = true;
            this.colDataCompra.Width = 125;
            // 
            // codIdCompra
            // 
            this.codIdCompra.DataPropertyName = "idcompra";
            this.codIdCompra.HeaderText = "Id Compra";
            this.codIdCompra.MinimumWidth = 6;
            this.codIdCompra.Name = "codIdCompra";
            this.codIdCompra.ReadOnly = true;
            this.codIdCompra.Width = 125;
            // 
            // colUfOrigem
            // 
            this.colUfOrigem.DataPropertyName = "ufOrigem";
            this.colUfOrigem.HeaderText = "UF Origem";
            this.colUfOrigem.MinimumWidth = 6;
            this.colUfOrigem.Name = "colUfOrigem";
            this.colUfOrigem.ReadOnly = true;
            this.colUfOrigem.Width = 125;
            // 
            // colMunicipioOrigem
            // 
            this.colMunicipioOrigem.DataPropertyName = "municipioorigem";
            this.colMunicipioOrigem.HeaderText = "Cidade";
            this.colMunicipioOrigem.MinimumWidth = 6;
            this.colMunicipioOrigem.Name = "colMunicipioOrigem";
            this.colMunicipioOrigem.ReadOnly = true;
            this.colMunicipioOrigem.Width = 125;
            // 
            // colUfDestino
            // 
            this.colUfDestino.DataPropertyName = "ufdestino";
            this.colUfDestino.HeaderText = "UF Destino";
            this.colUfDestino.MinimumWidth = 6;
            this.colUfDestino.Name = "colUfDestino";
            this.colUfDestino.ReadOnly = true;
            this.colUfDestino.Width = 125;
            // 
            // codMunicipioDestino
            // 
            this.codMunicipioDestino.DataPropertyName = "municipiodestino";
            this.codMunicipioDestino.HeaderText = "Cidade";
            this.codMunicipioDestino.MinimumWidth = 6;
            this.codMunicipioDestino.Name = "codMunicipioDestino";
            this.codMunicipioDestino.ReadOnly = true;
            this.codMunicipioDestino.Width = 125;
            // 
            // colPlaca
            // 
            this.colPlaca.DataPropertyName = "placa";
            this.colPlaca.HeaderText = "Placa";
            this.colPlaca.MinimumWidth = 6;
            this.colPlaca.Name = "colPlaca";
            this.colPlaca.ReadOnly = true;
            this.colPlaca.Width = 125;
            // 
            // colValor
            // 
            this.colValor.DataPropertyName = "valorcompra";
            this.colValor.HeaderText = "Valor";
            this.colValor.MinimumWidth = 6;
            this.colValor.Name = "colValor";
            this.colValor.ReadOnly = true;
            this.colValor.Width = 125;
            // 
            // colStatus
            // 
            this.colStatus.DataPropertyName = "status";
            this.colStatus.HeaderText = "Starus";
            this.colStatus.MinimumWidth = 6;
            this.colStatus.Name = "colStatus";
            this.colStatus.ReadOnly = true;
            this.colStatus.Width = 125;
            // 
            // gbNfeAcess
            // 
            this.gbNfeAcess.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbNfeAcess.Controls.Add(this.label1);
            this.gbNfeAcess.Controls.Add(this.lblTotalNotas);
            this.gbNfeAcess.Controls.Add(this.eFiltro);
            this.gbNfeAcess.Controls.Add(this.eDtFim);
            this.gbNfeAcess.Controls.Add(this.btnProcurar);
            this.gbNfeAcess.Controls.Add(this.edtInicio);
            this.gbNfeAcess.Controls.Add(this.chkDataEnvio);
            this.gbNfeAcess.Location = new System.Drawing.Point(12, 3);
            this.gbNfeAcess.Name = "gbNfeAcess";
            this.gbNfeAcess.Size = new System.Drawing.Size(1220, 143);
            this.gbNfeAcess.TabIndex = 51;
            this.gbNfeAcess.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(95, 49);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 20);
            this.label1.TabIndex = 41;
            this.label1.Text = "Filtros";
            // 
            // lblTotalNotas
            // 
            this.lblTotalNotas.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTotalNotas.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTotalNotas.Location = new System.Drawing.Point(827, 118);
            this.lblTotalNotas.Name = "lblTotalNotas";
            this.lblTotalNotas.Size = new System.Drawing.Size(387, 16);
            this.lblTotalNotas.TabIndex = 40;
            this.lblTotalNotas.Text = "Total Registros - 0";
            this.lblTotalNotas.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // eFiltro
            // 
            this.eFiltro.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.eFiltro.Location = new System.Drawing.Point(164, 49);
            this.eFiltro.Name = "eFiltro";
            this.eFiltro.Size = new System.Drawing.Size(510, 22);
            this.eFiltro.TabIndex = 36;
            // 
            // eDtFim
            // 
            this.eDtFim.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.eDtFim.Location = new System.Drawing.Point(279, 17);
            this.eDtFim.Name = "eDtFim";
            this.eDtFim.Size = new System.Drawing.Size(104, 22);
            this.eDtFim.TabIndex = 34;
            // 
            // btnProcurar
            // 
            this.btnProcurar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnProcurar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnProcurar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnProcurar.Image = ((System.Drawing.Image)(resources.GetObject("btnProcurar.Image")));
            this.btnProcurar.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnProcurar.Location = new System.Drawing.Point(1073, 17);
            this.btnProcurar.Name = "btnProcurar";
            this.btnProcurar.Size = new System.Drawing.Size(141, 98);
            this.btnProcurar.TabIndex = 30;
            this.btnProcurar.Text = "Procurar";
            this.btnProcurar.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnProcurar.UseVisualStyleBackColor = true;
            this.btnProcurar.Click += new System.EventHandler(this.btnProcurar_Click);
            // 
            // edtInicio
            // 
            this.edtInicio.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.edtInicio.Location = new System.Drawing.Point(164, 17);
            this.edtInicio.Name = "edtInicio";
            this.edtInicio.Size = new System.Drawing.Size(109, 22);
            this.edtInicio.TabIndex = 29;
            // 
            // chkDataEnvio
            // 
            this.chkDataEnvio.AutoSize = true;
            this.chkDataEnvio.Checked = true;
            this.chkDataEnvio.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkDataEnvio.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.chkDataEnvio.Location = new System.Drawing.Point(16, 17);
            this.chkDataEnvio.Name = "chkDataEnvio";
            this.chkDataEnvio.Size = new System.Drawing.Size(142, 24);
            this.chkDataEnvio.TabIndex = 31;
            this.chkDataEnvio.Text = "Data Compra";
            this.chkDataEnvio.UseVisualStyleBackColor = true;
            this.chkDataEnvio.CheckedChanged += new System.EventHandler(this.chkDataEnvio_CheckedChanged);
            // 
            // btnCancelaVale
            // 
            this.btnCancelaVale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancelaVale.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancelaVale.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancelaVale.Image = ((System.Drawing.Image)(resources.GetObject("btnCancelaVale.Image")));
            this.btnCancelaVale.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelaVale.Location = new System.Drawing.Point(191, 602);
            this.btnCancelaVale.Name = "btnCancelaVale";
            this.btnCancelaVale.Size = new System.Drawing.Size(173, 52);
            this.btnCancelaVale.TabIndex = 58;
            this.btnCancelaVale.Tag = "";
            this.btnCancelaVale.Text = "Cancelar Rota";
            this.btnCancelaVale.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnCancelaVale.UseVisualStyleBackColor = true;
            this.btnCancelaVale.Click += new System.EventHandler(this.btnCancelaVale_Click);
            // 
            // btnNovaRota
            // 
            this.btnNovaRota.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnNovaRota.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNovaRota.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNovaRota.Image = ((System.Drawing.Image)(resources.GetObject("btnNovaRota.Image")));
            this.btnNovaRota.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnNovaRota.Location = new System.Drawing.Point(12, 602);
            this.btnNovaRota.Name = "btnNovaRota";
            this.btnNovaRota.Size = new System.Drawing.Size(173, 52);
            this.btnNovaRota.TabIndex = 58;
            this.btnNovaRota.Tag = "";
            this.btnNovaRota.Text = "Nova Rota";
            this.btnNovaRota.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnNovaRota.UseVisualStyleBackColor = true;
            this.btnNovaRota.Click += new System.EventHandler(this.btnNovaRota_Click);
            // 
            // btnAlterarVeiculo
            // 
            this.btnAlterarVeiculo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAlterarVeiculo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAlterarVeiculo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAlterarVeiculo.Image = ((System.Drawing.Image)(resources.GetObject("btnAlterarVeiculo.Image")));
            this.btnAlterarVeiculo.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAlterarVeiculo.Location = new System.Drawing.Point(370, 602);
            this.btnAlterarVeiculo.Name = "btnAlterarVeiculo";
            this.btnAlterarVeiculo.Size = new System.Drawing.Size(173, 52);
            this.btnAlterarVeiculo.TabIndex = 59;
            this.btnAlterarVeiculo.Tag = "";
            this.btnAlterarVeiculo.Text = "Alterar Veículo";
            this.btnAlterarVeiculo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnAlterarVeiculo.UseVisualStyleBackColor = true;
            this.btnAlterarVeiculo.Click += new System.EventHandler(this.btnAlterarVeiculo_Click);
            // 
            // fListaValePedagio
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1250, 692);
            this.Controls.Add(this.btnAlterarVeiculo);
            this.Controls.Add(this.btnNovaRota);
            this.Controls.Add(this.btnCancelaVale);
            this.Controls.Add(this.gbNfeAcess);
            this.Controls.Add(this.gridCompras);
            this.Controls.Add(this.statusStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "fListaValePedagio";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "fListaValePedagio";
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridCompras)).EndInit();
            this.gbNfeAcess.ResumeLayout(false);
            this.gbNfeAcess.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
