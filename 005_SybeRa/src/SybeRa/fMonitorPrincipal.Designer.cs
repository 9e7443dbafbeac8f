namespace SybeRa
{
    partial class fMonitorPrincipal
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(fMonitorPrincipal));
            this.lstNotas = new System.Windows.Forms.ListView();
            this.idNota = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.Tipo = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.Data_Envio = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.Status = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.cStat = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.xml = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.xmlAssinado = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.xmlProtocolo = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.xmlCancelamento = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.xmlCancelamentoSigned = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.timerRefreshPesquisa = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.programaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configuraçõesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configuraçõesDeDanfeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.correçõesDeContigênciaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sairToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cartaDeCorreçãoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.visualizarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.notasDestinadasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ultimosNSUToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listagemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.emailToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.filaDeEmailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.usuariosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listagemToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.dirToSave = new System.Windows.Forms.FolderBrowserDialog();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lblVersao = new System.Windows.Forms.ToolStripStatusLabel();
            this.gbNfeAcess = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.rbDecrescente = new System.Windows.Forms.RadioButton();
            this.rbCrescente = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rbData = new System.Windows.Forms.RadioButton();
            this.rbChave = new System.Windows.Forms.RadioButton();
            this.lblTotalNotas = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbNFCE = new System.Windows.Forms.RadioButton();
            this.rbNFS = new System.Windows.Forms.RadioButton();
            this.rbNFE = new System.Windows.Forms.RadioButton();
            this.rbAmbas = new System.Windows.Forms.RadioButton();
            this.btnUmarkAllNfe = new System.Windows.Forms.Button();
            this.btnMarkAllNfe = new System.Windows.Forms.Button();
            this.eIdNota = new System.Windows.Forms.TextBox();
            this.chkIdNota = new System.Windows.Forms.CheckBox();
            this.eDtFim = new System.Windows.Forms.DateTimePicker();
            this.cmbStatusNota = new System.Windows.Forms.ComboBox();
            this.chkStatusNota = new System.Windows.Forms.CheckBox();
            this.chkDataEnvio = new System.Windows.Forms.CheckBox();
            this.btnProcurar = new System.Windows.Forms.Button();
            this.edtInicio = new System.Windows.Forms.DateTimePicker();
            this.pt = new System.Windows.Forms.PictureBox();
            this.btnEnviaNotaMail = new System.Windows.Forms.Button();
            this.btnImprimirIntervaloNotas = new System.Windows.Forms.Button();
            this.btnSalvaXml = new System.Windows.Forms.Button();
            this.btnValidaSchema = new System.Windows.Forms.Button();
            this.btnFechar = new System.Windows.Forms.Button();
            this.btnConsultaNota = new System.Windows.Forms.Button();
            this.btnVisualizarNota = new System.Windows.Forms.Button();
            this.btnImprimir = new System.Windows.Forms.Button();
            this.CMS = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copiarChaveDaNotaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.gbNfeAcess.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pt)).BeginInit();
            this.CMS.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstNotas
            // 
            this.lstNotas.AllowColumnReorder = true;
            this.lstNotas.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstNotas.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstNotas.CheckBoxes = true;
            this.lstNotas.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.idNota,
            this.Tipo,
            this.Data_Envio,
            this.Status,
            this.cStat,
            this.xml,
            this.xmlAssinado,
            this.xmlProtocolo,
            this.xmlCancelamento,
            this.xmlCancelamentoSigned});
            this.lstNotas.FullRowSelect = true;
            this.lstNotas.HideSelection = false;
            this.lstNotas.LabelWrap = false;
            this.lstNotas.Location = new System.Drawing.Point(12, 176);
            this.lstNotas.MultiSelect = false;
            this.lstNotas.Name = "lstNotas";
            this.lstNotas.Size = new System.Drawing.Size(1044, 405);
            this.lstNotas.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lstNotas.TabIndex = 2;
            this.lstNotas.UseCompatibleStateImageBehavior = false;
            this.lstNotas.View = System.Windows.Forms.View.Details;
            this.lstNotas.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lstNotas_ColumnClick);
            this.lstNotas.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lstNotas_MouseDown);
            // 
            // idNota
            // 
            this.idNota.Text = "IdNota";
            this.idNota.Width = 400;
            // 
            // Tipo
            // 
            this.Tipo.Text = "Tipo";
            this.Tipo.Width = 45;
            // 
            // Data_Envio
            // 
            this.Data_Envio.Text = "Data Envio";
            this.Data_Envio.Width = 120;
            // 
            // Status
            // 
            this.Status.Text = "Status";
            this.Status.Width = 280;
            // 
            // cStat
            // 
            this.cStat.Text = "cStat";
            this.cStat.Width = 75;
            // 
            // xml
            // 
            this.xml.Width = 0;
            // 
            // xmlAssinado
            // 
            this.xmlAssinado.Width = 0;
            // 
            // xmlProtocolo
            // 
            this.xmlProtocolo.Width = 0;
            // 
            // xmlCancelamento
            // 
            this.xmlCancelamento.Text = "xmlCancelamento";
            this.xmlCancelamento.Width = 0;
            // 
            // xmlCancelamentoSigned
            // 
            this.xmlCancelamentoSigned.Text = "xmlCancelamentoSigned";
            this.xmlCancelamentoSigned.Width = 0;
            // 
            // timerRefreshPesquisa
            // 
            this.timerRefreshPesquisa.Tick += new System.EventHandler(this.timerRefreshPesquisa_Tick);
            // 
            // menuStrip1
            // 
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.programaToolStripMenuItem,
            this.cartaDeCorreçãoToolStripMenuItem,
            this.notasDestinadasToolStripMenuItem,
            this.emailToolStripMenuItem,
            this.usuariosToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1068, 28);
            this.menuStrip1.TabIndex = 19;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // programaToolStripMenuItem
            // 
            this.programaToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.configuraçõesToolStripMenuItem,
            this.configuraçõesDeDanfeToolStripMenuItem,
            this.correçõesDeContigênciaToolStripMenuItem,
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
            // configuraçõesDeDanfeToolStripMenuItem
            // 
            this.configuraçõesDeDanfeToolStripMenuItem.Name = "configuraçõesDeDanfeToolStripMenuItem";
            this.configuraçõesDeDanfeToolStripMenuItem.Size = new System.Drawing.Size(264, 26);
            this.configuraçõesDeDanfeToolStripMenuItem.Text = "Configurações de Danfe";
            this.configuraçõesDeDanfeToolStripMenuItem.Click += new System.EventHandler(this.configuraçõesDeDanfeToolStripMenuItem_Click);
            // 
            // correçõesDeContigênciaToolStripMenuItem
            // 
            this.correçõesDeContigênciaToolStripMenuItem.Name = "correçõesDeContigênciaToolStripMenuItem";
            this.correçõesDeContigênciaToolStripMenuItem.Size = new System.Drawing.Size(264, 26);
            this.correçõesDeContigênciaToolStripMenuItem.Text = "Correções de Contigência";
            this.correçõesDeContigênciaToolStripMenuItem.Click += new System.EventHandler(this.correçõesDeContigênciaToolStripMenuItem_Click);
            // 
            // sairToolStripMenuItem
            // 
            this.sairToolStripMenuItem.Name = "sairToolStripMenuItem";
            this.sairToolStripMenuItem.Size = new System.Drawing.Size(264, 26);
            this.sairToolStripMenuItem.Text = "Sair";
            this.sairToolStripMenuItem.Click += new System.EventHandler(this.sairToolStripMenuItem_Click);
            // 
            // cartaDeCorreçãoToolStripMenuItem
            // 
            this.cartaDeCorreçãoToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.visualizarToolStripMenuItem});
            this.cartaDeCorreçãoToolStripMenuItem.Name = "cartaDeCorreçãoToolStripMenuItem";
            this.cartaDeCorreçãoToolStripMenuItem.Size = new System.Drawing.Size(143, 24);
            this.cartaDeCorreçãoToolStripMenuItem.Text = "Carta de Correção";
            // 
            // visualizarToolStripMenuItem
            // 
            this.visualizarToolStripMenuItem.Name = "visualizarToolStripMenuItem";
            this.visualizarToolStripMenuItem.Size = new System.Drawing.Size(155, 26);
            this.visualizarToolStripMenuItem.Text = "Visualizar";
            this.visualizarToolStripMenuItem.Click += new System.EventHandler(this.visualizarToolStripMenuItem_Click);
            // 
            // notasDestinadasToolStripMenuItem
            // 
            this.notasDestinadasToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ultimosNSUToolStripMenuItem,
            this.listagemToolStripMenuItem});
            this.notasDestinadasToolStripMenuItem.Name = "notasDestinadasToolStripMenuItem";
            this.notasDestinadasToolStripMenuItem.Size = new System.Drawing.Size(139, 24);
            this.notasDestinadasToolStripMenuItem.Text = "Notas Destinadas";
            // 
            // ultimosNSUToolStripMenuItem
            // 
            this.ultimosNSUToolStripMenuItem.Name = "ultimosNSUToolStripMenuItem";
            this.ultimosNSUToolStripMenuItem.Size = new System.Drawing.Size(176, 26);
            this.ultimosNSUToolStripMenuItem.Text = "Ultimos NSU";
            this.ultimosNSUToolStripMenuItem.Click += new System.EventHandler(this.ultimosNSUToolStripMenuItem_Click);
            // 
            // listagemToolStripMenuItem
            // 
            this.listagemToolStripMenuItem.Name = "listagemToolStripMenuItem";
            this.listagemToolStripMenuItem.Size = new System.Drawing.Size(176, 26);
            this.listagemToolStripMenuItem.Text = "Listagem";
            this.listagemToolStripMenuItem.Click += new System.EventHandler(this.listagemToolStripMenuItem_Click);
            // 
            // emailToolStripMenuItem
            // 
            this.emailToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.filaDeEmailsToolStripMenuItem});
            this.emailToolStripMenuItem.Name = "emailToolStripMenuItem";
            this.emailToolStripMenuItem.Size = new System.Drawing.Size(129, 24);
            this.emailToolStripMenuItem.Text = "Processamentos";
            // 
            // filaDeEmailsToolStripMenuItem
            // 
            this.filaDeEmailsToolStripMenuItem.Name = "filaDeEmailsToolStripMenuItem";
            this.filaDeEmailsToolStripMenuItem.Size = new System.Drawing.Size(183, 26);
            this.filaDeEmailsToolStripMenuItem.Text = "Fila de Emails";
            this.filaDeEmailsToolStripMenuItem.Click += new System.EventHandler(this.filaDeEmailsToolStripMenuItem_Click);
            // 
            // usuariosToolStripMenuItem
            // 
            this.usuariosToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.listagemToolStripMenuItem1});
            this.usuariosToolStripMenuItem.Name = "usuariosToolStripMenuItem";
            this.usuariosToolStripMenuItem.Size = new System.Drawing.Size(79, 24);
            this.usuariosToolStripMenuItem.Text = "Usuários";
            // 
            // listagemToolStripMenuItem1
            // 
            this.listagemToolStripMenuItem1.Name = "listagemToolStripMenuItem1";
            this.listagemToolStripMenuItem1.Size = new System.Drawing.Size(152, 26);
            this.listagemToolStripMenuItem1.Text = "Listagem";
            this.listagemToolStripMenuItem1.Click += new System.EventHandler(this.listagemToolStripMenuItem1_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblVersao});
            this.statusStrip1.Location = new System.Drawing.Point(0, 627);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1068, 26);
            this.statusStrip1.TabIndex = 30;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lblVersao
            // 
            this.lblVersao.Name = "lblVersao";
            this.lblVersao.Size = new System.Drawing.Size(63, 20);
            this.lblVersao.Text = "00.00.00";
            // 
            // gbNfeAcess
            // 
            this.gbNfeAcess.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbNfeAcess.Controls.Add(this.groupBox3);
            this.gbNfeAcess.Controls.Add(this.groupBox2);
            this.gbNfeAcess.Controls.Add(this.lblTotalNotas);
            this.gbNfeAcess.Controls.Add(this.groupBox1);
            this.gbNfeAcess.Controls.Add(this.btnUmarkAllNfe);
            this.gbNfeAcess.Controls.Add(this.btnMarkAllNfe);
            this.gbNfeAcess.Controls.Add(this.eIdNota);
            this.gbNfeAcess.Controls.Add(this.chkIdNota);
            this.gbNfeAcess.Controls.Add(this.eDtFim);
            this.gbNfeAcess.Controls.Add(this.cmbStatusNota);
            this.gbNfeAcess.Controls.Add(this.chkStatusNota);
            this.gbNfeAcess.Controls.Add(this.chkDataEnvio);
            this.gbNfeAcess.Controls.Add(this.btnProcurar);
            this.gbNfeAcess.Controls.Add(this.edtInicio);
            this.gbNfeAcess.Location = new System.Drawing.Point(14, 27);
            this.gbNfeAcess.Name = "gbNfeAcess";
            this.gbNfeAcess.Size = new System.Drawing.Size(1042, 143);
            this.gbNfeAcess.TabIndex = 35;
            this.gbNfeAcess.TabStop = false;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.rbDecrescente);
            this.groupBox3.Controls.Add(this.rbCrescente);
            this.groupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.groupBox3.Location = new System.Drawing.Point(771, 11);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(144, 69);
            this.groupBox3.TabIndex = 41;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Ordem";
            this.groupBox3.Visible = false;
            // 
            // rbDecrescente
            // 
            this.rbDecrescente.AutoSize = true;
            this.rbDecrescente.Location = new System.Drawing.Point(6, 43);
            this.rbDecrescente.Name = "rbDecrescente";
            this.rbDecrescente.Size = new System.Drawing.Size(137, 24);
            this.rbDecrescente.TabIndex = 27;
            this.rbDecrescente.Text = "Decrescente";
            this.rbDecrescente.UseVisualStyleBackColor = true;
            this.rbDecrescente.CheckedChanged += new System.EventHandler(this.rbDecrescente_CheckedChanged);
            // 
            // rbCrescente
            // 
            this.rbCrescente.AutoSize = true;
            this.rbCrescente.Checked = true;
            this.rbCrescente.Location = new System.Drawing.Point(6, 19);
            this.rbCrescente.Name = "rbCrescente";
            this.rbCrescente.Size = new System.Drawing.Size(116, 24);
            this.rbCrescente.TabIndex = 26;
            this.rbCrescente.TabStop = true;
            this.rbCrescente.Text = "Crescente";
            this.rbCrescente.UseVisualStyleBackColor = true;
            this.rbCrescente.CheckedChanged += new System.EventHandler(this.rbCrescente_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rbData);
            this.groupBox2.Controls.Add(this.rbChave);
            this.groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.groupBox2.Location = new System.Drawing.Point(672, 11);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(93, 69);
            this.groupBox2.TabIndex = 40;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Ordenar";
            this.groupBox2.Visible = false;
            // 
            // rbData
            // 
            this.rbData.AutoSize = true;
            this.rbData.Location = new System.Drawing.Point(6, 43);
            this.rbData.Name = "rbData";
            this.rbData.Size = new System.Drawing.Size(70, 24);
            this.rbData.TabIndex = 27;
            this.rbData.Text = "Data";
            this.rbData.UseVisualStyleBackColor = true;
            this.rbData.CheckedChanged += new System.EventHandler(this.rbData_CheckedChanged);
            // 
            // rbChave
            // 
            this.rbChave.AutoSize = true;
            this.rbChave.Checked = true;
            this.rbChave.Location = new System.Drawing.Point(6, 19);
            this.rbChave.Name = "rbChave";
            this.rbChave.Size = new System.Drawing.Size(82, 24);
            this.rbChave.TabIndex = 26;
            this.rbChave.TabStop = true;
            this.rbChave.Text = "Chave";
            this.rbChave.UseVisualStyleBackColor = true;
            this.rbChave.CheckedChanged += new System.EventHandler(this.rbChave_CheckedChanged);
            // 
            // lblTotalNotas
            // 
            this.lblTotalNotas.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTotalNotas.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTotalNotas.Location = new System.Drawing.Point(708, 112);
            this.lblTotalNotas.Name = "lblTotalNotas";
            this.lblTotalNotas.Size = new System.Drawing.Size(328, 22);
            this.lblTotalNotas.TabIndex = 40;
            this.lblTotalNotas.Text = "Total Notas - 0";
            this.lblTotalNotas.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbNFCE);
            this.groupBox1.Controls.Add(this.rbNFS);
            this.groupBox1.Controls.Add(this.rbNFE);
            this.groupBox1.Controls.Add(this.rbAmbas);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.groupBox1.Location = new System.Drawing.Point(576, 11);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(90, 119);
            this.groupBox1.TabIndex = 39;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Notas";
            // 
            // rbNFCE
            // 
            this.rbNFCE.AutoSize = true;
            this.rbNFCE.Location = new System.Drawing.Point(6, 67);
            this.rbNFCE.Name = "rbNFCE";
            this.rbNFCE.Size = new System.Drawing.Size(69, 24);
            this.rbNFCE.TabIndex = 29;
            this.rbNFCE.Text = "Nfce";
            this.rbNFCE.UseVisualStyleBackColor = true;
            // 
            // rbNFS
            // 
            this.rbNFS.AutoSize = true;
            this.rbNFS.Location = new System.Drawing.Point(6, 91);
            this.rbNFS.Name = "rbNFS";
            this.rbNFS.Size = new System.Drawing.Size(59, 24);
            this.rbNFS.TabIndex = 28;
            this.rbNFS.Text = "Nfs";
            this.rbNFS.UseVisualStyleBackColor = true;
            // 
            // rbNFE
            // 
            this.rbNFE.AutoSize = true;
            this.rbNFE.Location = new System.Drawing.Point(6, 43);
            this.rbNFE.Name = "rbNFE";
            this.rbNFE.Size = new System.Drawing.Size(59, 24);
            this.rbNFE.TabIndex = 27;
            this.rbNFE.Text = "Nfe";
            this.rbNFE.UseVisualStyleBackColor = true;
            // 
            // rbAmbas
            // 
            this.rbAmbas.AutoSize = true;
            this.rbAmbas.Checked = true;
            this.rbAmbas.Location = new System.Drawing.Point(6, 19);
            this.rbAmbas.Name = "rbAmbas";
            this.rbAmbas.Size = new System.Drawing.Size(81, 24);
            this.rbAmbas.TabIndex = 26;
            this.rbAmbas.TabStop = true;
            this.rbAmbas.Text = "Todas";
            this.rbAmbas.UseVisualStyleBackColor = true;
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
            this.btnMarkAllNfe.Location = new System.Drawing.Point(6, 97);
            this.btnMarkAllNfe.Name = "btnMarkAllNfe";
            this.btnMarkAllNfe.Size = new System.Drawing.Size(142, 37);
            this.btnMarkAllNfe.TabIndex = 37;
            this.btnMarkAllNfe.Tag = "";
            this.btnMarkAllNfe.Text = "Marca Todas";
            this.btnMarkAllNfe.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnMarkAllNfe.UseVisualStyleBackColor = true;
            this.btnMarkAllNfe.Click += new System.EventHandler(this.btnMarkAllNfe_Click);
            // 
            // eIdNota
            // 
            this.eIdNota.Enabled = false;
            this.eIdNota.Location = new System.Drawing.Point(137, 71);
            this.eIdNota.Name = "eIdNota";
            this.eIdNota.Size = new System.Drawing.Size(402, 22);
            this.eIdNota.TabIndex = 36;
            // 
            // chkIdNota
            // 
            this.chkIdNota.AutoSize = true;
            this.chkIdNota.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.chkIdNota.Location = new System.Drawing.Point(6, 71);
            this.chkIdNota.Name = "chkIdNota";
            this.chkIdNota.Size = new System.Drawing.Size(91, 24);
            this.chkIdNota.TabIndex = 35;
            this.chkIdNota.Text = "Id Nota";
            this.chkIdNota.UseVisualStyleBackColor = true;
            this.chkIdNota.CheckedChanged += new System.EventHandler(this.chkIdNota_CheckedChanged);
            // 
            // eDtFim
            // 
            this.eDtFim.Enabled = false;
            this.eDtFim.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.eDtFim.Location = new System.Drawing.Point(246, 19);
            this.eDtFim.Name = "eDtFim";
            this.eDtFim.Size = new System.Drawing.Size(103, 22);
            this.eDtFim.TabIndex = 34;
            // 
            // cmbStatusNota
            // 
            this.cmbStatusNota.Enabled = false;
            this.cmbStatusNota.FormattingEnabled = true;
            this.cmbStatusNota.Location = new System.Drawing.Point(137, 44);
            this.cmbStatusNota.Name = "cmbStatusNota";
            this.cmbStatusNota.Size = new System.Drawing.Size(402, 24);
            this.cmbStatusNota.TabIndex = 33;
            // 
            // chkStatusNota
            // 
            this.chkStatusNota.AutoSize = true;
            this.chkStatusNota.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.chkStatusNota.Location = new System.Drawing.Point(6, 45);
            this.chkStatusNota.Name = "chkStatusNota";
            this.chkStatusNota.Size = new System.Drawing.Size(130, 24);
            this.chkStatusNota.TabIndex = 32;
            this.chkStatusNota.Text = "Status Nota";
            this.chkStatusNota.UseVisualStyleBackColor = true;
            this.chkStatusNota.CheckedChanged += new System.EventHandler(this.chkStatusNota_CheckedChanged);
            // 
            // chkDataEnvio
            // 
            this.chkDataEnvio.AutoSize = true;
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
            this.btnProcurar.Location = new System.Drawing.Point(936, 19);
            this.btnProcurar.Name = "btnProcurar";
            this.btnProcurar.Size = new System.Drawing.Size(100, 66);
            this.btnProcurar.TabIndex = 30;
            this.btnProcurar.Text = "Procurar";
            this.btnProcurar.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnProcurar.UseVisualStyleBackColor = true;
            this.btnProcurar.Click += new System.EventHandler(this.btnProcurar_Click);
            // 
            // edtInicio
            // 
            this.edtInicio.Enabled = false;
            this.edtInicio.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.edtInicio.Location = new System.Drawing.Point(137, 19);
            this.edtInicio.Name = "edtInicio";
            this.edtInicio.Size = new System.Drawing.Size(103, 22);
            this.edtInicio.TabIndex = 29;
            // 
            // pt
            // 
            this.pt.Image = ((System.Drawing.Image)(resources.GetObject("pt.Image")));
            this.pt.InitialImage = null;
            this.pt.Location = new System.Drawing.Point(518, 290);
            this.pt.Name = "pt";
            this.pt.Size = new System.Drawing.Size(32, 32);
            this.pt.TabIndex = 34;
            this.pt.TabStop = false;
            this.pt.Visible = false;
            // 
            // btnEnviaNotaMail
            // 
            this.btnEnviaNotaMail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnEnviaNotaMail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEnviaNotaMail.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnEnviaNotaMail.Image = ((System.Drawing.Image)(resources.GetObject("btnEnviaNotaMail.Image")));
            this.btnEnviaNotaMail.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnEnviaNotaMail.Location = new System.Drawing.Point(800, 587);
            this.btnEnviaNotaMail.Name = "btnEnviaNotaMail";
            this.btnEnviaNotaMail.Size = new System.Drawing.Size(125, 37);
            this.btnEnviaNotaMail.TabIndex = 29;
            this.btnEnviaNotaMail.Tag = "";
            this.btnEnviaNotaMail.Text = "Enviar Nota";
            this.btnEnviaNotaMail.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnEnviaNotaMail.UseVisualStyleBackColor = true;
            this.btnEnviaNotaMail.Click += new System.EventHandler(this.btnEnviaNotaMail_Click);
            // 
            // btnImprimirIntervaloNotas
            // 
            this.btnImprimirIntervaloNotas.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnImprimirIntervaloNotas.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnImprimirIntervaloNotas.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnImprimirIntervaloNotas.Image = ((System.Drawing.Image)(resources.GetObject("btnImprimirIntervaloNotas.Image")));
            this.btnImprimirIntervaloNotas.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnImprimirIntervaloNotas.Location = new System.Drawing.Point(145, 587);
            this.btnImprimirIntervaloNotas.Name = "btnImprimirIntervaloNotas";
            this.btnImprimirIntervaloNotas.Size = new System.Drawing.Size(125, 37);
            this.btnImprimirIntervaloNotas.TabIndex = 25;
            this.btnImprimirIntervaloNotas.Text = "Imp. Intervalo";
            this.btnImprimirIntervaloNotas.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnImprimirIntervaloNotas.UseVisualStyleBackColor = true;
            this.btnImprimirIntervaloNotas.Click += new System.EventHandler(this.btnImprimirIntervaloNotas_Click);
            // 
            // btnSalvaXml
            // 
            this.btnSalvaXml.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSalvaXml.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSalvaXml.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSalvaXml.Image = ((System.Drawing.Image)(resources.GetObject("btnSalvaXml.Image")));
            this.btnSalvaXml.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSalvaXml.Location = new System.Drawing.Point(669, 587);
            this.btnSalvaXml.Name = "btnSalvaXml";
            this.btnSalvaXml.Size = new System.Drawing.Size(125, 37);
            this.btnSalvaXml.TabIndex = 22;
            this.btnSalvaXml.Tag = "";
            this.btnSalvaXml.Text = "Salva XML";
            this.btnSalvaXml.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSalvaXml.UseVisualStyleBackColor = true;
            this.btnSalvaXml.Click += new System.EventHandler(this.btnSalvaXml_Click);
            // 
            // btnValidaSchema
            // 
            this.btnValidaSchema.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnValidaSchema.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnValidaSchema.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnValidaSchema.Image = ((System.Drawing.Image)(resources.GetObject("btnValidaSchema.Image")));
            this.btnValidaSchema.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnValidaSchema.Location = new System.Drawing.Point(538, 587);
            this.btnValidaSchema.Name = "btnValidaSchema";
            this.btnValidaSchema.Size = new System.Drawing.Size(125, 37);
            this.btnValidaSchema.TabIndex = 21;
            this.btnValidaSchema.Tag = "";
            this.btnValidaSchema.Text = "Valida XML";
            this.btnValidaSchema.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnValidaSchema.UseVisualStyleBackColor = true;
            this.btnValidaSchema.Click += new System.EventHandler(this.btnValidaSchema_Click);
            // 
            // btnFechar
            // 
            this.btnFechar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFechar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFechar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnFechar.Image = ((System.Drawing.Image)(resources.GetObject("btnFechar.Image")));
            this.btnFechar.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnFechar.Location = new System.Drawing.Point(931, 587);
            this.btnFechar.Name = "btnFechar";
            this.btnFechar.Size = new System.Drawing.Size(125, 37);
            this.btnFechar.TabIndex = 13;
            this.btnFechar.Text = "Sair";
            this.btnFechar.UseVisualStyleBackColor = true;
            this.btnFechar.Click += new System.EventHandler(this.btnFechar_Click);
            // 
            // btnConsultaNota
            // 
            this.btnConsultaNota.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnConsultaNota.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnConsultaNota.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnConsultaNota.Image = ((System.Drawing.Image)(resources.GetObject("btnConsultaNota.Image")));
            this.btnConsultaNota.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnConsultaNota.Location = new System.Drawing.Point(276, 587);
            this.btnConsultaNota.Name = "btnConsultaNota";
            this.btnConsultaNota.Size = new System.Drawing.Size(125, 37);
            this.btnConsultaNota.TabIndex = 10;
            this.btnConsultaNota.Text = "Consulta Nota";
            this.btnConsultaNota.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnConsultaNota.UseVisualStyleBackColor = true;
            this.btnConsultaNota.Click += new System.EventHandler(this.btnConsultaNota_Click);
            // 
            // btnVisualizarNota
            // 
            this.btnVisualizarNota.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnVisualizarNota.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnVisualizarNota.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnVisualizarNota.Image = ((System.Drawing.Image)(resources.GetObject("btnVisualizarNota.Image")));
            this.btnVisualizarNota.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnVisualizarNota.Location = new System.Drawing.Point(407, 587);
            this.btnVisualizarNota.Name = "btnVisualizarNota";
            this.btnVisualizarNota.Size = new System.Drawing.Size(125, 37);
            this.btnVisualizarNota.TabIndex = 9;
            this.btnVisualizarNota.Text = "Visualizar XML";
            this.btnVisualizarNota.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnVisualizarNota.UseVisualStyleBackColor = true;
            this.btnVisualizarNota.Click += new System.EventHandler(this.btnVisualizarNota_Click);
            // 
            // btnImprimir
            // 
            this.btnImprimir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnImprimir.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnImprimir.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnImprimir.Image = ((System.Drawing.Image)(resources.GetObject("btnImprimir.Image")));
            this.btnImprimir.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnImprimir.Location = new System.Drawing.Point(14, 587);
            this.btnImprimir.Name = "btnImprimir";
            this.btnImprimir.Size = new System.Drawing.Size(125, 37);
            this.btnImprimir.TabIndex = 8;
            this.btnImprimir.Text = "Imprimir Nota";
            this.btnImprimir.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnImprimir.UseVisualStyleBackColor = true;
            this.btnImprimir.Click += new System.EventHandler(this.btnImprimir_Click);
            // 
            // CMS
            // 
            this.CMS.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.CMS.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copiarChaveDaNotaToolStripMenuItem});
            this.CMS.Name = "CMS";
            this.CMS.Size = new System.Drawing.Size(225, 56);
            // 
            // copiarChaveDaNotaToolStripMenuItem
            // 
            this.copiarChaveDaNotaToolStripMenuItem.Name = "copiarChaveDaNotaToolStripMenuItem";
            this.copiarChaveDaNotaToolStripMenuItem.Size = new System.Drawing.Size(224, 24);
            this.copiarChaveDaNotaToolStripMenuItem.Text = "Copiar Chave da Nota";
            this.copiarChaveDaNotaToolStripMenuItem.Click += new System.EventHandler(this.copiarChaveDaNotaToolStripMenuItem_Click);
            // 
            // fMonitorPrincipal
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(1068, 653);
            this.Controls.Add(this.gbNfeAcess);
            this.Controls.Add(this.pt);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.btnEnviaNotaMail);
            this.Controls.Add(this.btnImprimirIntervaloNotas);
            this.Controls.Add(this.btnSalvaXml);
            this.Controls.Add(this.btnValidaSchema);
            this.Controls.Add(this.btnFechar);
            this.Controls.Add(this.btnConsultaNota);
            this.Controls.Add(this.btnVisualizarNota);
            this.Controls.Add(this.btnImprimir);
            this.Controls.Add(this.lstNotas);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "fMonitorPrincipal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RenneVo Monitor";
            this.Load += new System.EventHandler(this.fMonitorPrincipal_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.gbNfeAcess.ResumeLayout(false);
            this.gbNfeAcess.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pt)).EndInit();
            this.CMS.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListView lstNotas;
        private System.Windows.Forms.ColumnHeader idNota;
        private System.Windows.Forms.ColumnHeader Data_Envio;
        private System.Windows.Forms.ColumnHeader Status;
        private System.Windows.Forms.ColumnHeader cStat;
        private System.Windows.Forms.Button btnImprimir;
        private System.Windows.Forms.ColumnHeader xml;
        private System.Windows.Forms.Button btnVisualizarNota;
        private System.Windows.Forms.Button btnConsultaNota;
        private System.Windows.Forms.Button btnFechar;
        private System.Windows.Forms.Timer timerRefreshPesquisa;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem programaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configuraçõesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sairToolStripMenuItem;
        private System.Windows.Forms.Button btnValidaSchema;
        private System.Windows.Forms.ColumnHeader xmlAssinado;
        private System.Windows.Forms.Button btnSalvaXml;
        private System.Windows.Forms.FolderBrowserDialog dirToSave;
        private System.Windows.Forms.Button btnImprimirIntervaloNotas;
        private System.Windows.Forms.ColumnHeader Tipo;
        private System.Windows.Forms.ColumnHeader xmlProtocolo;
        private System.Windows.Forms.Button btnEnviaNotaMail;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel lblVersao;
        private System.Windows.Forms.ColumnHeader xmlCancelamento;
        private System.Windows.Forms.ColumnHeader xmlCancelamentoSigned;
        private System.Windows.Forms.ToolStripMenuItem cartaDeCorreçãoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem visualizarToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem notasDestinadasToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ultimosNSUToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem listagemToolStripMenuItem;
        private System.Windows.Forms.PictureBox pt;
        private System.Windows.Forms.ToolStripMenuItem emailToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem filaDeEmailsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem usuariosToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem listagemToolStripMenuItem1;
        private System.Windows.Forms.GroupBox gbNfeAcess;
        private System.Windows.Forms.Label lblTotalNotas;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbNFS;
        private System.Windows.Forms.RadioButton rbNFE;
        private System.Windows.Forms.RadioButton rbAmbas;
        private System.Windows.Forms.Button btnUmarkAllNfe;
        private System.Windows.Forms.Button btnMarkAllNfe;
        private System.Windows.Forms.TextBox eIdNota;
        private System.Windows.Forms.CheckBox chkIdNota;
        private System.Windows.Forms.DateTimePicker eDtFim;
        private System.Windows.Forms.ComboBox cmbStatusNota;
        private System.Windows.Forms.CheckBox chkStatusNota;
        private System.Windows.Forms.CheckBox chkDataEnvio;
        private System.Windows.Forms.Button btnProcurar;
        private System.Windows.Forms.DateTimePicker edtInicio;
        private System.Windows.Forms.ToolStripMenuItem configuraçõesDeDanfeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem correçõesDeContigênciaToolStripMenuItem;
        private System.Windows.Forms.RadioButton rbNFCE;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.RadioButton rbDecrescente;
        private System.Windows.Forms.RadioButton rbCrescente;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton rbData;
        private System.Windows.Forms.RadioButton rbChave;
        private System.Windows.Forms.ContextMenuStrip CMS;
        private System.Windows.Forms.ToolStripMenuItem copiarChaveDaNotaToolStripMenuItem;
    }
}
