namespace JalsaTo
{
    partial class fMdfePrincipal
    {
        /// <summary>
        /// Variável de designer necessária.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpar os recursos que estão sendo usados.
        /// </summary>
        /// <param name="disposing">true se for necessário descartar os recursos gerenciados; caso contrário, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código gerado pelo Windows Form Designer

        /// <summary>
        /// Método necessário para suporte ao Designer - não modifique 
        /// o conteúdo deste método com o editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(fMdfePrincipal));
            this.lstMDF = new System.Windows.Forms.ListView();
            this.colID = new System.Windows.Forms.ColumnHeader();
            this.colCNPJ = new System.Windows.Forms.ColumnHeader();
            this.colDATAENVIO = new System.Windows.Forms.ColumnHeader();
            this.colPlaca = new System.Windows.Forms.ColumnHeader();
            this.colCSTAT = new System.Windows.Forms.ColumnHeader();
            this.colXMOTIVO = new System.Windows.Forms.ColumnHeader();
            this.colErroGenerico = new System.Windows.Forms.ColumnHeader();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lblVersao = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.programaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configuraçõesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configuraçõesDoMDFeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sairToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cadastrosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.condutoresToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.veículosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reboquesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gbNfeAcess = new System.Windows.Forms.GroupBox();
            this.cmbPlacaVeiculo = new System.Windows.Forms.ComboBox();
            this.chkPlacaVeículo = new System.Windows.Forms.CheckBox();
            this.lblTotalNotas = new System.Windows.Forms.Label();
            this.btnUmarkAllNfe = new System.Windows.Forms.Button();
            this.btnMarkAllNfe = new System.Windows.Forms.Button();
            this.eIdMDF = new System.Windows.Forms.TextBox();
            this.chkId = new System.Windows.Forms.CheckBox();
            this.eDtFim = new System.Windows.Forms.DateTimePicker();
            this.cmbStatusMdf = new System.Windows.Forms.ComboBox();
            this.chkStatusMdf = new System.Windows.Forms.CheckBox();
            this.chkDataEnvio = new System.Windows.Forms.CheckBox();
            this.btnProcurar = new System.Windows.Forms.Button();
            this.edtInicio = new System.Windows.Forms.DateTimePicker();
            this.btnNovoMDF = new System.Windows.Forms.Button();
            this.pt = new System.Windows.Forms.PictureBox();
            this.btnEditMDF = new System.Windows.Forms.Button();
            this.btnEnviarMDF = new System.Windows.Forms.Button();
            this.btnIncluirCondutor = new System.Windows.Forms.Button();
            this.btnEncerrarMDF = new System.Windows.Forms.Button();
            this.btnCancelarMDF = new System.Windows.Forms.Button();
            this.btnConsultarMDF = new System.Windows.Forms.Button();
            this.btnImprimir = new System.Windows.Forms.Button();
            this.btnVisualizarXML = new System.Windows.Forms.Button();
            this.btnValidaMDFe = new System.Windows.Forms.Button();
            this.veloToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.abrirMóduloToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.gbNfeAcess.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pt)).BeginInit();
            this.SuspendLayout();
            // 
            // lstMDF
            // 
            this.lstMDF.AllowColumnReorder = true;
            this.lstMDF.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstMDF.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstMDF.CheckBoxes = true;
            this.lstMDF.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colID,
            this.colCNPJ,
            this.colDATAENVIO,
            this.colPlaca,
            this.colCSTAT,
            this.colXMOTIVO,
            this.colErroGenerico});
            this.lstMDF.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstMDF.FullRowSelect = true;
            this.lstMDF.HideSelection = false;
            this.lstMDF.LabelWrap = false;
            this.lstMDF.Location = new System.Drawing.Point(12, 180);
            this.lstMDF.MultiSelect = false;
            this.lstMDF.Name = "lstMDF";
            this.lstMDF.Size = new System.Drawing.Size(1103, 358);
            this.lstMDF.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lstMDF.TabIndex = 49;
            this.lstMDF.UseCompatibleStateImageBehavior = false;
            this.lstMDF.View = System.Windows.Forms.View.Details;
            // 
            // colID
            // 
            this.colID.Text = "Chave MDFe";
            this.colID.Width = 290;
            // 
            // colCNPJ
            // 
            this.colCNPJ.Text = "CNPJ";
            this.colCNPJ.Width = 130;
            // 
            // colDATAENVIO
            // 
            this.colDATAENVIO.Text = "Data Envio";
            this.colDATAENVIO.Width = 120;
            // 
            // colPlaca
            // 
            this.colPlaca.Text = "Placa Veículo";
            this.colPlaca.Width = 90;
            // 
            // colCSTAT
            // 
            this.colCSTAT.Text = "cStat";
            this.colCSTAT.Width = 50;
            // 
            // colXMOTIVO
            // 
            this.colXMOTIVO.Text = "Motivo";
            this.colXMOTIVO.Width = 350;
            // 
            // colErroGenerico
            // 
            this.colErroGenerico.Text = "";
            this.colErroGenerico.Width = 300;
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblVersao});
            this.statusStrip1.Location = new System.Drawing.Point(0, 626);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1127, 26);
            this.statusStrip1.TabIndex = 47;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lblVersao
            // 
            this.lblVersao.Name = "lblVersao";
            this.lblVersao.Size = new System.Drawing.Size(63, 20);
            this.lblVersao.Text = "00.00.00";
            // 
            // menuStrip1
            // 
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.programaToolStripMenuItem,
            this.cadastrosToolStripMenuItem,
            this.veloToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1127, 28);
            this.menuStrip1.TabIndex = 48;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // programaToolStripMenuItem
            // 
            this.programaToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.configuraçõesToolStripMenuItem,
            this.configuraçõesDoMDFeToolStripMenuItem,
            this.sairToolStripMenuItem});
            this.programaToolStripMenuItem.Name = "programaToolStripMenuItem";
            this.programaToolStripMenuItem.Size = new System.Drawing.Size(88, 24);
            this.programaToolStripMenuItem.Text = "Programa";
            // 
            // configuraçõesToolStripMenuItem
            // 
            this.configuraçõesToolStripMenuItem.Name = "configuraçõesToolStripMenuItem";
            this.configuraçõesToolStripMenuItem.Size = new System.Drawing.Size(264, 26);
            this.configuraçõesToolStripMenuItem.Text = "Configurações de Sistema";
            this.configuraçõesToolStripMenuItem.Click += new System.EventHandler(this.configuraçõesToolStripMenuItem_Click);
            // 
            // configuraçõesDoMDFeToolStripMenuItem
            // 
            this.configuraçõesDoMDFeToolStripMenuItem.Name = "configuraçõesDoMDFeToolStripMenuItem";
            this.configuraçõesDoMDFeToolStripMenuItem.Size = new System.Drawing.Size(264, 26);
            this.configuraçõesDoMDFeToolStripMenuItem.Text = "Configurações do MDFe";
            this.configuraçõesDoMDFeToolStripMenuItem.Click += new System.EventHandler(this.configuraçõesDoMDFeToolStripMenuItem_Click);
            // 
            // sairToolStripMenuItem
            // 
            this.sairToolStripMenuItem.Name = "sairToolStripMenuItem";
            this.sairToolStripMenuItem.Size = new System.Drawing.Size(264, 26);
            this.sairToolStripMenuItem.Text = "Sair";
            this.sairToolStripMenuItem.Click += new System.EventHandler(this.sairToolStripMenuItem_Click);
            // 
            // cadastrosToolStripMenuItem
            // 
            this.cadastrosToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.condutoresToolStripMenuItem,
            this.veículosToolStripMenuItem,
            this.reboquesToolStripMenuItem});
            this.cadastrosToolStripMenuItem.Name = "cadastrosToolStripMenuItem";
            this.cadastrosToolStripMenuItem.Size = new System.Drawing.Size(88, 24);
            this.cadastrosToolStripMenuItem.Text = "Cadastros";
            // 
            // condutoresToolStripMenuItem
            // 
            this.condutoresToolStripMenuItem.Name = "condutoresToolStripMenuItem";
            this.condutoresToolStripMenuItem.Size = new System.Drawing.Size(224, 26);
            this.condutoresToolStripMenuItem.Text = "Condutores";
            this.condutoresToolStripMenuItem.Click += new System.EventHandler(this.condutoresToolStripMenuItem_Click);
            // 
            // veículosToolStripMenuItem
            // 
            this.veículosToolStripMenuItem.Name = "veículosToolStripMenuItem";
            this.veículosToolStripMenuItem.Size = new System.Drawing.Size(224, 26);
            this.veículosToolStripMenuItem.Text = "Veículos";
            this.veículosToolStripMenuItem.Click += new System.EventHandler(this.veículosToolStripMenuItem_Click);
            // 
            // reboquesToolStripMenuItem
            // 
            this.reboquesToolStripMenuItem.Name = "reboquesToolStripMenuItem";
            this.reboquesToolStripMenuItem.Size = new System.Drawing.Size(224, 26);
            this.reboquesToolStripMenuItem.Text = "Reboques";
            this.reboquesToolStripMenuItem.Click += new System.EventHandler(this.reboquesToolStripMenuItem_Click);
            // 
            // gbNfeAcess
            // 
            this.gbNfeAcess.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbNfeAcess.Controls.Add(this.cmbPlacaVeiculo);
            this.gbNfeAcess.Controls.Add(this.chkPlacaVeículo);
            this.gbNfeAcess.Controls.Add(this.lblTotalNotas);
            this.gbNfeAcess.Controls.Add(this.btnUmarkAllNfe);
            this.gbNfeAcess.Controls.Add(this.btnMarkAllNfe);
            this.gbNfeAcess.Controls.Add(this.eIdMDF);
            this.gbNfeAcess.Controls.Add(this.chkId);
            this.gbNfeAcess.Controls.Add(this.eDtFim);
            this.gbNfeAcess.Controls.Add(this.cmbStatusMdf);
            this.gbNfeAcess.Controls.Add(this.chkStatusMdf);
            this.gbNfeAcess.Controls.Add(this.chkDataEnvio);
            this.gbNfeAcess.Controls.Add(this.btnProcurar);
            this.gbNfeAcess.Controls.Add(this.edtInicio);
            this.gbNfeAcess.Location = new System.Drawing.Point(12, 31);
            this.gbNfeAcess.Name = "gbNfeAcess";
            this.gbNfeAcess.Size = new System.Drawing.Size(1103, 143);
            this.gbNfeAcess.TabIndex = 50;
            this.gbNfeAcess.TabStop = false;
            // 
            // cmbPlacaVeiculo
            // 
            this.cmbPlacaVeiculo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbPlacaVeiculo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPlacaVeiculo.Enabled = false;
            this.cmbPlacaVeiculo.FormattingEnabled = true;
            this.cmbPlacaVeiculo.Location = new System.Drawing.Point(812, 17);
            this.cmbPlacaVeiculo.Name = "cmbPlacaVeiculo";
            this.cmbPlacaVeiculo.Size = new System.Drawing.Size(179, 24);
            this.cmbPlacaVeiculo.TabIndex = 42;
            // 
            // chkPlacaVeículo
            // 
            this.chkPlacaVeículo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkPlacaVeículo.AutoSize = true;
            this.chkPlacaVeículo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.chkPlacaVeículo.Location = new System.Drawing.Point(713, 18);
            this.chkPlacaVeículo.Name = "chkPlacaVeículo";
            this.chkPlacaVeículo.Size = new System.Drawing.Size(93, 24);
            this.chkPlacaVeículo.TabIndex = 41;
            this.chkPlacaVeículo.Text = "Veículo";
            this.chkPlacaVeículo.UseVisualStyleBackColor = true;
            this.chkPlacaVeículo.CheckedChanged += new System.EventHandler(this.chkPlacaVeículo_CheckedChanged);
            // 
            // lblTotalNotas
            // 
            this.lblTotalNotas.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTotalNotas.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTotalNotas.Location = new System.Drawing.Point(710, 118);
            this.lblTotalNotas.Name = "lblTotalNotas";
            this.lblTotalNotas.Size = new System.Drawing.Size(387, 16);
            this.lblTotalNotas.TabIndex = 40;
            this.lblTotalNotas.Text = "Total MDFe - 0";
            this.lblTotalNotas.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // btnUmarkAllNfe
            // 
            this.btnUmarkAllNfe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnUmarkAllNfe.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnUmarkAllNfe.Image = ((System.Drawing.Image)(resources.GetObject("btnUmarkAllNfe.Image")));
            this.btnUmarkAllNfe.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnUmarkAllNfe.Location = new System.Drawing.Point(154, 97);
            this.btnUmarkAllNfe.Name = "btnUmarkAllNfe";
            this.btnUmarkAllNfe.Size = new System.Drawing.Size(142, 37);
            this.btnUmarkAllNfe.TabIndex = 38;
            this.btnUmarkAllNfe.Tag = "";
            this.btnUmarkAllNfe.Text = "Desmarca Todos";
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
            this.btnMarkAllNfe.Location = new System.Drawing.Point(6, 97);
            this.btnMarkAllNfe.Name = "btnMarkAllNfe";
            this.btnMarkAllNfe.Size = new System.Drawing.Size(142, 37);
            this.btnMarkAllNfe.TabIndex = 37;
            this.btnMarkAllNfe.Tag = "";
            this.btnMarkAllNfe.Text = "Marca Todos";
            this.btnMarkAllNfe.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnMarkAllNfe.UseVisualStyleBackColor = true;
            this.btnMarkAllNfe.Click += new System.EventHandler(this.btnMarkAllNfe_Click);
            // 
            // eIdMDF
            // 
            this.eIdMDF.Enabled = false;
            this.eIdMDF.Location = new System.Drawing.Point(148, 71);
            this.eIdMDF.Name = "eIdMDF";
            this.eIdMDF.Size = new System.Drawing.Size(510, 22);
            this.eIdMDF.TabIndex = 36;
            // 
            // chkId
            // 
            this.chkId.AutoSize = true;
            this.chkId.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.chkId.Location = new System.Drawing.Point(6, 71);
            this.chkId.Name = "chkId";
            this.chkId.Size = new System.Drawing.Size(102, 24);
            this.chkId.TabIndex = 35;
            this.chkId.Text = "Id MDFe";
            this.chkId.UseVisualStyleBackColor = true;
            this.chkId.CheckedChanged += new System.EventHandler(this.chkId_CheckedChanged);
            // 
            // eDtFim
            // 
            this.eDtFim.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.eDtFim.Location = new System.Drawing.Point(246, 19);
            this.eDtFim.Name = "eDtFim";
            this.eDtFim.Size = new System.Drawing.Size(92, 22);
            this.eDtFim.TabIndex = 34;
            // 
            // cmbStatusMdf
            // 
            this.cmbStatusMdf.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbStatusMdf.Enabled = false;
            this.cmbStatusMdf.FormattingEnabled = true;
            this.cmbStatusMdf.Location = new System.Drawing.Point(148, 44);
            this.cmbStatusMdf.Name = "cmbStatusMdf";
            this.cmbStatusMdf.Size = new System.Drawing.Size(510, 24);
            this.cmbStatusMdf.TabIndex = 33;
            // 
            // chkStatusMdf
            // 
            this.chkStatusMdf.AutoSize = true;
            this.chkStatusMdf.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.chkStatusMdf.Location = new System.Drawing.Point(6, 45);
            this.chkStatusMdf.Name = "chkStatusMdf";
            this.chkStatusMdf.Size = new System.Drawing.Size(141, 24);
            this.chkStatusMdf.TabIndex = 32;
            this.chkStatusMdf.Text = "Status MDFe";
            this.chkStatusMdf.UseVisualStyleBackColor = true;
            this.chkStatusMdf.CheckedChanged += new System.EventHandler(this.chkStatus_CheckedChanged);
            // 
            // chkDataEnvio
            // 
            this.chkDataEnvio.AutoSize = true;
            this.chkDataEnvio.Checked = true;
            this.chkDataEnvio.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkDataEnvio.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.chkDataEnvio.Location = new System.Drawing.Point(6, 19);
            this.chkDataEnvio.Name = "chkDataEnvio";
            this.chkDataEnvio.Size = new System.Drawing.Size(123, 24);
            this.chkDataEnvio.TabIndex = 31;
            this.chkDataEnvio.Text = "Data Envio";
            this.chkDataEnvio.UseVisualStyleBackColor = true;
            this.chkDataEnvio.CheckedChanged += new System.EventHandler(this.chkDataEnvio_CheckedChanged);
            // 
            // btnProcurar
            // 
            this.btnProcurar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnProcurar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnProcurar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnProcurar.Image = ((System.Drawing.Image)(resources.GetObject("btnProcurar.Image")));
            this.btnProcurar.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnProcurar.Location = new System.Drawing.Point(997, 17);
            this.btnProcurar.Name = "btnProcurar";
            this.btnProcurar.Size = new System.Drawing.Size(100, 98);
            this.btnProcurar.TabIndex = 30;
            this.btnProcurar.Text = "Procurar";
            this.btnProcurar.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnProcurar.UseVisualStyleBackColor = true;
            this.btnProcurar.Click += new System.EventHandler(this.btnProcurar_Click);
            // 
            // edtInicio
            // 
            this.edtInicio.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.edtInicio.Location = new System.Drawing.Point(148, 19);
            this.edtInicio.Name = "edtInicio";
            this.edtInicio.Size = new System.Drawing.Size(92, 22);
            this.edtInicio.TabIndex = 29;
            // 
            // btnNovoMDF
            // 
            this.btnNovoMDF.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnNovoMDF.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNovoMDF.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNovoMDF.Image = ((System.Drawing.Image)(resources.GetObject("btnNovoMDF.Image")));
            this.btnNovoMDF.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnNovoMDF.Location = new System.Drawing.Point(12, 544);
            this.btnNovoMDF.Name = "btnNovoMDF";
            this.btnNovoMDF.Size = new System.Drawing.Size(142, 37);
            this.btnNovoMDF.TabIndex = 51;
            this.btnNovoMDF.Tag = "";
            this.btnNovoMDF.Text = "Novo MDFe";
            this.btnNovoMDF.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnNovoMDF.UseVisualStyleBackColor = true;
            this.btnNovoMDF.Click += new System.EventHandler(this.btnNovoMDFe_Click);
            // 
            // pt
            // 
            this.pt.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pt.Image = ((System.Drawing.Image)(resources.GetObject("pt.Image")));
            this.pt.InitialImage = null;
            this.pt.Location = new System.Drawing.Point(547, 310);
            this.pt.Name = "pt";
            this.pt.Size = new System.Drawing.Size(32, 32);
            this.pt.TabIndex = 52;
            this.pt.TabStop = false;
            this.pt.Visible = false;
            // 
            // btnEditMDF
            // 
            this.btnEditMDF.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnEditMDF.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEditMDF.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnEditMDF.Image = ((System.Drawing.Image)(resources.GetObject("btnEditMDF.Image")));
            this.btnEditMDF.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnEditMDF.Location = new System.Drawing.Point(160, 544);
            this.btnEditMDF.Name = "btnEditMDF";
            this.btnEditMDF.Size = new System.Drawing.Size(142, 37);
            this.btnEditMDF.TabIndex = 53;
            this.btnEditMDF.Tag = "";
            this.btnEditMDF.Text = "Abrir MDFe";
            this.btnEditMDF.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnEditMDF.UseVisualStyleBackColor = true;
            this.btnEditMDF.Click += new System.EventHandler(this.btnEditMDF_Click);
            // 
            // btnEnviarMDF
            // 
            this.btnEnviarMDF.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnEnviarMDF.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEnviarMDF.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnEnviarMDF.Image = ((System.Drawing.Image)(resources.GetObject("btnEnviarMDF.Image")));
            this.btnEnviarMDF.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnEnviarMDF.Location = new System.Drawing.Point(308, 544);
            this.btnEnviarMDF.Name = "btnEnviarMDF";
            this.btnEnviarMDF.Size = new System.Drawing.Size(142, 37);
            this.btnEnviarMDF.TabIndex = 54;
            this.btnEnviarMDF.Tag = "";
            this.btnEnviarMDF.Text = "Enviar MDFe";
            this.btnEnviarMDF.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnEnviarMDF.UseVisualStyleBackColor = true;
            this.btnEnviarMDF.Click += new System.EventHandler(this.btnEnviarMDF_Click);
            // 
            // btnIncluirCondutor
            // 
            this.btnIncluirCondutor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnIncluirCondutor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnIncluirCondutor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnIncluirCondutor.Image = ((System.Drawing.Image)(resources.GetObject("btnIncluirCondutor.Image")));
            this.btnIncluirCondutor.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnIncluirCondutor.Location = new System.Drawing.Point(308, 587);
            this.btnIncluirCondutor.Name = "btnIncluirCondutor";
            this.btnIncluirCondutor.Size = new System.Drawing.Size(142, 37);
            this.btnIncluirCondutor.TabIndex = 55;
            this.btnIncluirCondutor.Tag = "";
            this.btnIncluirCondutor.Text = "Incluir Condutor";
            this.btnIncluirCondutor.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnIncluirCondutor.UseVisualStyleBackColor = true;
            this.btnIncluirCondutor.Click += new System.EventHandler(this.btnIncluirCondutor_Click);
            // 
            // btnEncerrarMDF
            // 
            this.btnEncerrarMDF.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnEncerrarMDF.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEncerrarMDF.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnEncerrarMDF.Image = ((System.Drawing.Image)(resources.GetObject("btnEncerrarMDF.Image")));
            this.btnEncerrarMDF.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnEncerrarMDF.Location = new System.Drawing.Point(12, 587);
            this.btnEncerrarMDF.Name = "btnEncerrarMDF";
            this.btnEncerrarMDF.Size = new System.Drawing.Size(142, 37);
            this.btnEncerrarMDF.TabIndex = 56;
            this.btnEncerrarMDF.Tag = "";
            this.btnEncerrarMDF.Text = "Encerrar MDFe";
            this.btnEncerrarMDF.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnEncerrarMDF.UseVisualStyleBackColor = true;
            this.btnEncerrarMDF.Click += new System.EventHandler(this.btnEncerrarMDF_Click);
            // 
            // btnCancelarMDF
            // 
            this.btnCancelarMDF.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancelarMDF.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancelarMDF.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancelarMDF.Image = ((System.Drawing.Image)(resources.GetObject("btnCancelarMDF.Image")));
            this.btnCancelarMDF.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelarMDF.Location = new System.Drawing.Point(160, 587);
            this.btnCancelarMDF.Name = "btnCancelarMDF";
            this.btnCancelarMDF.Size = new System.Drawing.Size(142, 37);
            this.btnCancelarMDF.TabIndex = 57;
            this.btnCancelarMDF.Tag = "";
            this.btnCancelarMDF.Text = "Cancelar MDFe";
            this.btnCancelarMDF.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnCancelarMDF.UseVisualStyleBackColor = true;
            this.btnCancelarMDF.Click += new System.EventHandler(this.btnCancelarMDF_Click);
            // 
            // btnConsultarMDF
            // 
            this.btnConsultarMDF.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnConsultarMDF.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnConsultarMDF.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnConsultarMDF.Image = ((System.Drawing.Image)(resources.GetObject("btnConsultarMDF.Image")));
            this.btnConsultarMDF.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnConsultarMDF.Location = new System.Drawing.Point(456, 544);
            this.btnConsultarMDF.Name = "btnConsultarMDF";
            this.btnConsultarMDF.Size = new System.Drawing.Size(142, 37);
            this.btnConsultarMDF.TabIndex = 58;
            this.btnConsultarMDF.Tag = "";
            this.btnConsultarMDF.Text = "Consultar MDFe";
            this.btnConsultarMDF.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnConsultarMDF.UseVisualStyleBackColor = true;
            this.btnConsultarMDF.Click += new System.EventHandler(this.btnConsultarMDF_Click);
            // 
            // btnImprimir
            // 
            this.btnImprimir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnImprimir.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnImprimir.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnImprimir.Image = ((System.Drawing.Image)(resources.GetObject("btnImprimir.Image")));
            this.btnImprimir.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnImprimir.Location = new System.Drawing.Point(604, 587);
            this.btnImprimir.Name = "btnImprimir";
            this.btnImprimir.Size = new System.Drawing.Size(142, 37);
            this.btnImprimir.TabIndex = 59;
            this.btnImprimir.Tag = "";
            this.btnImprimir.Text = "Imprimir";
            this.btnImprimir.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnImprimir.UseVisualStyleBackColor = true;
            this.btnImprimir.Click += new System.EventHandler(this.btnImprimir_Click);
            // 
            // btnVisualizarXML
            // 
            this.btnVisualizarXML.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnVisualizarXML.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnVisualizarXML.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnVisualizarXML.Image = ((System.Drawing.Image)(resources.GetObject("btnVisualizarXML.Image")));
            this.btnVisualizarXML.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnVisualizarXML.Location = new System.Drawing.Point(604, 544);
            this.btnVisualizarXML.Name = "btnVisualizarXML";
            this.btnVisualizarXML.Size = new System.Drawing.Size(142, 37);
            this.btnVisualizarXML.TabIndex = 60;
            this.btnVisualizarXML.Tag = "";
            this.btnVisualizarXML.Text = "Visualizar XML";
            this.btnVisualizarXML.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnVisualizarXML.UseVisualStyleBackColor = true;
            this.btnVisualizarXML.Click += new System.EventHandler(this.btnVisualizarXML_Click);
            // 
            // btnValidaMDFe
            // 
            this.btnValidaMDFe.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnValidaMDFe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnValidaMDFe.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnValidaMDFe.Image = ((System.Drawing.Image)(resources.GetObject("btnValidaMDFe.Image")));
            this.btnValidaMDFe.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnValidaMDFe.Location = new System.Drawing.Point(456, 587);
            this.btnValidaMDFe.Name = "btnValidaMDFe";
            this.btnValidaMDFe.Size = new System.Drawing.Size(142, 37);
            this.btnValidaMDFe.TabIndex = 61;
            this.btnValidaMDFe.Tag = "";
            this.btnValidaMDFe.Text = "Valida MDFe";
            this.btnValidaMDFe.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnValidaMDFe.UseVisualStyleBackColor = true;
            this.btnValidaMDFe.Click += new System.EventHandler(this.btnValidaMDFe_Click);
            // 
            // veloToolStripMenuItem
            // 
            this.veloToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.abrirMóduloToolStripMenuItem});
            this.veloToolStripMenuItem.Name = "veloToolStripMenuItem";
            this.veloToolStripMenuItem.Size = new System.Drawing.Size(52, 24);
            this.veloToolStripMenuItem.Text = "Velo";
            // 
            // abrirMóduloToolStripMenuItem
            // 
            this.abrirMóduloToolStripMenuItem.Name = "abrirMóduloToolStripMenuItem";
            this.abrirMóduloToolStripMenuItem.Size = new System.Drawing.Size(224, 26);
            this.abrirMóduloToolStripMenuItem.Text = "Abrir Módulo";
            this.abrirMóduloToolStripMenuItem.Click += new System.EventHandler(this.abrirMóduloToolStripMenuItem_Click);
            // 
            // fMdfePrincipal
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1127, 652);
            this.Controls.Add(this.btnValidaMDFe);
            this.Controls.Add(this.btnVisualizarXML);
            this.Controls.Add(this.btnImprimir);
            this.Controls.Add(this.btnConsultarMDF);
            this.Controls.Add(this.btnCancelarMDF);
            this.Controls.Add(this.btnEncerrarMDF);
            this.Controls.Add(this.btnIncluirCondutor);
            this.Controls.Add(this.btnEnviarMDF);
            this.Controls.Add(this.btnEditMDF);
            this.Controls.Add(this.pt);
            this.Controls.Add(this.btnNovoMDF);
            this.Controls.Add(this.gbNfeAcess);
            this.Controls.Add(this.lstMDF);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "fMdfePrincipal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "JalsaTo";
            this.Load += new System.EventHandler(this.fMdfePrincipal_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.gbNfeAcess.ResumeLayout(false);
            this.gbNfeAcess.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pt)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListView lstMDF;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel lblVersao;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem programaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configuraçõesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sairToolStripMenuItem;
        private System.Windows.Forms.GroupBox gbNfeAcess;
        private System.Windows.Forms.Label lblTotalNotas;
        private System.Windows.Forms.Button btnUmarkAllNfe;
        private System.Windows.Forms.Button btnMarkAllNfe;
        private System.Windows.Forms.TextBox eIdMDF;
        private System.Windows.Forms.CheckBox chkId;
        private System.Windows.Forms.DateTimePicker eDtFim;
        private System.Windows.Forms.ComboBox cmbStatusMdf;
        private System.Windows.Forms.CheckBox chkStatusMdf;
        private System.Windows.Forms.CheckBox chkDataEnvio;
        private System.Windows.Forms.Button btnProcurar;
        private System.Windows.Forms.DateTimePicker edtInicio;
        private System.Windows.Forms.Button btnNovoMDF;
        private System.Windows.Forms.ToolStripMenuItem configuraçõesDoMDFeToolStripMenuItem;
        private System.Windows.Forms.PictureBox pt;
        private System.Windows.Forms.ColumnHeader colID;
        private System.Windows.Forms.ColumnHeader colCNPJ;
        private System.Windows.Forms.ColumnHeader colDATAENVIO;
        private System.Windows.Forms.ColumnHeader colCSTAT;
        private System.Windows.Forms.ColumnHeader colXMOTIVO;
        private System.Windows.Forms.Button btnEditMDF;
        private System.Windows.Forms.Button btnEnviarMDF;
        private System.Windows.Forms.Button btnIncluirCondutor;
        private System.Windows.Forms.Button btnEncerrarMDF;
        private System.Windows.Forms.Button btnCancelarMDF;
        private System.Windows.Forms.ColumnHeader colErroGenerico;
        private System.Windows.Forms.Button btnConsultarMDF;
        private System.Windows.Forms.Button btnImprimir;
        private System.Windows.Forms.ToolStripMenuItem cadastrosToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem condutoresToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem veículosToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reboquesToolStripMenuItem;
        private System.Windows.Forms.Button btnVisualizarXML;
        private System.Windows.Forms.Button btnValidaMDFe;
        private System.Windows.Forms.ColumnHeader colPlaca;
        private System.Windows.Forms.ComboBox cmbPlacaVeiculo;
        private System.Windows.Forms.CheckBox chkPlacaVeículo;
        private System.Windows.Forms.ToolStripMenuItem veloToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem abrirMóduloToolStripMenuItem;
    }
}
