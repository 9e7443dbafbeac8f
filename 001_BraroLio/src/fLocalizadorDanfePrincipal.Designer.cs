namespace BraroLio
{
    partial class fLocalizadorDanfePrincipal
    {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BraroLio.fLocalizadorDanfePrincipal));
            this.gridCertificados = new System.Windows.Forms.ListView();
            this.colCNPJ = new System.Windows.Forms.ColumnHeader();
            this.colRazao = new System.Windows.Forms.ColumnHeader();
            this.colImpressoraNFe = new System.Windows.Forms.ColumnHeader();
            this.colNumCopiasNFe = new System.Windows.Forms.ColumnHeader();
            this.colImage = new System.Windows.Forms.ColumnHeader();
            this.colDirPdf = new System.Windows.Forms.ColumnHeader();
            this.colImpressoraNFCe = new System.Windows.Forms.ColumnHeader();
            this.btnEditarCertificado = new System.Windows.Forms.Button();
            this.btnRemoveCertificado = new System.Windows.Forms.Button();
            this.btnAddCertificado = new System.Windows.Forms.Button();
            this.btnGravar = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.eSenha = new System.Windows.Forms.TextBox();
            this.eUsuario = new System.Windows.Forms.TextBox();
            this.eBanco = new System.Windows.Forms.TextBox();
            this.eServidor = new System.Windows.Forms.TextBox();
            this.lblSenha = new System.Windows.Forms.Label();
            this.lblBanco = new System.Windows.Forms.Label();
            this.lblUsuario = new System.Windows.Forms.Label();
            this.lblServidor = new System.Windows.Forms.Label();
            this.chkInitPrint = new System.Windows.Forms.CheckBox();
            this.ePorta = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.chkSomentePdf = new System.Windows.Forms.CheckBox();
            this.cmbProtocolo = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnTestarConexao = new System.Windows.Forms.Button();
            this.colNumCopiasNFCe = new System.Windows.Forms.ColumnHeader();
            this.colImpressoraNFS = new System.Windows.Forms.ColumnHeader();
            this.colNumCopiasNFS = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // gridCertificados
            // 
            this.gridCertificados.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.gridCertificados.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridCertificados.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colCNPJ,
            this.colRazao,
            this.colImpressoraNFe,
            this.colNumCopiasNFe,
            this.colImage,
            this.colDirPdf,
            this.colImpressoraNFCe,
            this.colNumCopiasNFCe,
            this.colImpressoraNFS,
            this.colNumCopiasNFS});
            this.gridCertificados.FullRowSelect = true;
            this.gridCertificados.GridLines = true;
            this.gridCertificados.HoverSelection = true;
            this.gridCertificados.Location = new System.Drawing.Point(16, 111);
            this.gridCertificados.Margin = new System.Windows.Forms.Padding(4);
            this.gridCertificados.MultiSelect = false;
            this.gridCertificados.Name = "gridCertificados";
            this.gridCertificados.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.gridCertificados.RightToLeftLayout = true;
            this.gridCertificados.ShowItemToolTips = true;
            this.gridCertificados.Size = new System.Drawing.Size(907, 246);
            this.gridCertificados.TabIndex = 68;
            this.gridCertificados.UseCompatibleStateImageBehavior = false;
            this.gridCertificados.View = System.Windows.Forms.View.Details;
            // 
            // colCNPJ
            // 
            this.colCNPJ.Text = "CNPJ";
            this.colCNPJ.Width = 142;
            // 
            // colRazao
            // 
            this.colRazao.Text = "Razão Social";
            this.colRazao.Width = 238;
            // 
            // colImpressoraNFe
            // 
            this.colImpressoraNFe.Text = "Impressora";
            this.colImpressoraNFe.Width = 224;
            // 
            // colNumCopiasNFe
            // 
            this.colNumCopiasNFe.Text = "Cópias";
            // 
            // colImage
            // 
            this.colImage.Text = "Imagem";
            // 
            // colDirPdf
            // 
            this.colDirPdf.Text = "dirPDF";
            // 
            // colImpressoraNFCe
            // 
            this.colImpressoraNFCe.Text = "Impressora NFCe";
            this.colImpressoraNFCe.Width = 224;
            // 
            // btnEditarCertificado
            // 
            this.btnEditarCertificado.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEditarCertificado.Image = ((System.Drawing.Image)(resources.GetObject("btnEditarCertificado.Image")));
            this.btnEditarCertificado.Location = new System.Drawing.Point(932, 196);
            this.btnEditarCertificado.Margin = new System.Windows.Forms.Padding(4);
            this.btnEditarCertificado.Name = "btnEditarCertificado";
            this.btnEditarCertificado.Size = new System.Drawing.Size(71, 76);
            this.btnEditarCertificado.TabIndex = 73;
            this.btnEditarCertificado.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnEditarCertificado.UseVisualStyleBackColor = true;
            this.btnEditarCertificado.Click += new System.EventHandler(this.btnEditarCertificado_Click);
            // 
            // btnRemoveCertificado
            // 
            this.btnRemoveCertificado.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveCertificado.Image = ((System.Drawing.Image)(resources.GetObject("btnRemoveCertificado.Image")));
            this.btnRemoveCertificado.Location = new System.Drawing.Point(932, 281);
            this.btnRemoveCertificado.Margin = new System.Windows.Forms.Padding(4);
            this.btnRemoveCertificado.Name = "btnRemoveCertificado";
            this.btnRemoveCertificado.Size = new System.Drawing.Size(71, 76);
            this.btnRemoveCertificado.TabIndex = 72;
            this.btnRemoveCertificado.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnRemoveCertificado.UseVisualStyleBackColor = true;
            this.btnRemoveCertificado.Click += new System.EventHandler(this.btnRemoveCertificado_Click);
            // 
            // btnAddCertificado
            // 
            this.btnAddCertificado.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddCertificado.Image = ((System.Drawing.Image)(resources.GetObject("btnAddCertificado.Image")));
            this.btnAddCertificado.Location = new System.Drawing.Point(932, 111);
            this.btnAddCertificado.Margin = new System.Windows.Forms.Padding(4);
            this.btnAddCertificado.Name = "btnAddCertificado";
            this.btnAddCertificado.Size = new System.Drawing.Size(71, 76);
            this.btnAddCertificado.TabIndex = 71;
            this.btnAddCertificado.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnAddCertificado.UseVisualStyleBackColor = true;
            this.btnAddCertificado.Click += new System.EventHandler(this.btnAddCertificado_Click);
            // 
            // btnGravar
            // 
            this.btnGravar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnGravar.Image = ((System.Drawing.Image)(resources.GetObject("btnGravar.Image")));
            this.btnGravar.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnGravar.Location = new System.Drawing.Point(851, 365);
            this.btnGravar.Margin = new System.Windows.Forms.Padding(4);
            this.btnGravar.Name = "btnGravar";
            this.btnGravar.Size = new System.Drawing.Size(152, 54);
            this.btnGravar.TabIndex = 74;
            this.btnGravar.Text = "Gravar";
            this.btnGravar.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnGravar.UseVisualStyleBackColor = true;
            this.btnGravar.Click += new System.EventHandler(this.btnGravar_Click);
            // 
            // btnCancelar
            // 
            this.btnCancelar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancelar.Image = ((System.Drawing.Image)(resources.GetObject("btnCancelar.Image")));
            this.btnCancelar.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelar.Location = new System.Drawing.Point(16, 365);
            this.btnCancelar.Margin = new System.Windows.Forms.Padding(4);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new System.Drawing.Size(152, 54);
            this.btnCancelar.TabIndex = 75;
            this.btnCancelar.Text = "Cancelar";
            this.btnCancelar.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // eSenha
            // 
            this.eSenha.Location = new System.Drawing.Point(199, 79);
            this.eSenha.Margin = new System.Windows.Forms.Padding(4);
            this.eSenha.Name = "eSenha";
            this.eSenha.PasswordChar = '*';
            this.eSenha.Size = new System.Drawing.Size(172, 22);
            this.eSenha.TabIndex = 79;
            // 
            // eUsuario
            // 
            this.eUsuario.Location = new System.Drawing.Point(16, 79);
            this.eUsuario.Margin = new System.Windows.Forms.Padding(4);
            this.eUsuario.Name = "eUsuario";
            this.eUsuario.Size = new System.Drawing.Size(173, 22);
            this.eUsuario.TabIndex = 78;
            // 
            // eBanco
            // 
            this.eBanco.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.eBanco.Location = new System.Drawing.Point(380, 31);
            this.eBanco.Margin = new System.Windows.Forms.Padding(4);
            this.eBanco.Name = "eBanco";
            this.eBanco.Size = new System.Drawing.Size(157, 22);
            this.eBanco.TabIndex = 77;
            // 
            // eServidor
            // 
            this.eServidor.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.eServidor.Location = new System.Drawing.Point(199, 31);
            this.eServidor.Margin = new System.Windows.Forms.Padding(4);
            this.eServidor.Name = "eServidor";
            this.eServidor.Size = new System.Drawing.Size(172, 22);
            this.eServidor.TabIndex = 76;
            // 
            // lblSenha
            // 
            this.lblSenha.AutoSize = true;
            this.lblSenha.Location = new System.Drawing.Point(199, 59);
            this.lblSenha.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblSenha.Name = "lblSenha";
            this.lblSenha.Size = new System.Drawing.Size(49, 17);
            this.lblSenha.TabIndex = 82;
            this.lblSenha.Text = "Senha";
            // 
            // lblBanco
            // 
            this.lblBanco.AutoSize = true;
            this.lblBanco.Location = new System.Drawing.Point(380, 11);
            this.lblBanco.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblBanco.Name = "lblBanco";
            this.lblBanco.Size = new System.Drawing.Size(48, 17);
            this.lblBanco.TabIndex = 83;
            this.lblBanco.Text = "Banco";
            // 
            // lblUsuario
            // 
            this.lblUsuario.AutoSize = true;
            this.lblUsuario.Location = new System.Drawing.Point(16, 59);
            this.lblUsuario.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblUsuario.Name = "lblUsuario";
            this.lblUsuario.Size = new System.Drawing.Size(57, 17);
            this.lblUsuario.TabIndex = 80;
            this.lblUsuario.Text = "Usuário";
            // 
            // lblServidor
            // 
            this.lblServidor.AutoSize = true;
            this.lblServidor.Location = new System.Drawing.Point(199, 11);
            this.lblServidor.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblServidor.Name = "lblServidor";
            this.lblServidor.Size = new System.Drawing.Size(61, 17);
            this.lblServidor.TabIndex = 81;
            this.lblServidor.Text = "Servidor";
            // 
            // chkInitPrint
            // 
            this.chkInitPrint.AutoSize = true;
            this.chkInitPrint.Location = new System.Drawing.Point(757, 33);
            this.chkInitPrint.Margin = new System.Windows.Forms.Padding(4);
            this.chkInitPrint.Name = "chkInitPrint";
            this.chkInitPrint.Size = new System.Drawing.Size(249, 21);
            this.chkInitPrint.TabIndex = 84;
            this.chkInitPrint.Text = "Iniciar Impressão Automaticamente";
            this.chkInitPrint.UseVisualStyleBackColor = true;
            // 
            // ePorta
            // 
            this.ePorta.Location = new System.Drawing.Point(380, 79);
            this.ePorta.Margin = new System.Windows.Forms.Padding(4);
            this.ePorta.Name = "ePorta";
            this.ePorta.Size = new System.Drawing.Size(157, 22);
            this.ePorta.TabIndex = 85;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(380, 59);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(42, 17);
            this.label1.TabIndex = 86;
            this.label1.Text = "Porta";
            // 
            // chkSomentePdf
            // 
            this.chkSomentePdf.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.chkSomentePdf.AutoSize = true;
            this.chkSomentePdf.Location = new System.Drawing.Point(757, 59);
            this.chkSomentePdf.Margin = new System.Windows.Forms.Padding(4);
            this.chkSomentePdf.Name = "chkSomentePdf";
            this.chkSomentePdf.Size = new System.Drawing.Size(156, 21);
            this.chkSomentePdf.TabIndex = 87;
            this.chkSomentePdf.Text = "Somente gerar Pdfs";
            this.chkSomentePdf.UseVisualStyleBackColor = true;
            // 
            // cmbProtocolo
            // 
            this.cmbProtocolo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProtocolo.FormattingEnabled = true;
            this.cmbProtocolo.Items.AddRange(new object[] {
            "MySQL ODBC 5.1 Driver",
            "MySQL ODBC 5.3 ANSI Driver",
            "MySQL ODBC 5.3 Unicode Driver",
            "PostgreSQL ANSI",
            "PostgreSQL ANSI(x64)",
            "SQL Native Client",
            "SQL Native Client 11.0",
            "SQL Server"});
            this.cmbProtocolo.Location = new System.Drawing.Point(16, 30);
            this.cmbProtocolo.Margin = new System.Windows.Forms.Padding(4);
            this.cmbProtocolo.Name = "cmbProtocolo";
            this.cmbProtocolo.Size = new System.Drawing.Size(173, 24);
            this.cmbProtocolo.TabIndex = 140;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 10);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(68, 17);
            this.label2.TabIndex = 141;
            this.label2.Text = "Protocolo";
            // 
            // btnTestarConexao
            // 
            this.btnTestarConexao.Image = ((System.Drawing.Image)(resources.GetObject("btnTestarConexao.Image")));
            this.btnTestarConexao.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTestarConexao.Location = new System.Drawing.Point(563, 30);
            this.btnTestarConexao.Margin = new System.Windows.Forms.Padding(4);
            this.btnTestarConexao.Name = "btnTestarConexao";
            this.btnTestarConexao.Size = new System.Drawing.Size(169, 74);
            this.btnTestarConexao.TabIndex = 142;
            this.btnTestarConexao.Text = "Testar Conexão";
            this.btnTestarConexao.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnTestarConexao.UseVisualStyleBackColor = true;
            this.btnTestarConexao.Click += new System.EventHandler(this.btnTestarConexao_Click);
            // 
            // colNumCopiasNFCe
            // 
            this.colNumCopiasNFCe.Text = "Cópias";
            // 
            // colImpressoraNFS
            // 
            this.colImpressoraNFS.Text = "Impressora NFS";
            this.colImpressoraNFS.Width = 224;
            // 
            // colNumCopiasNFS
            // 
            this.colNumCopiasNFS.Text = "Cópias";
            // 
            // fLocalizadorDanfePrincipal
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1019, 426);
            this.Controls.Add(this.btnTestarConexao);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmbProtocolo);
            this.Controls.Add(this.chkSomentePdf);
            this.Controls.Add(this.ePorta);
            this.Controls.Add(this.label1);            
            this.Controls.Add(this.chkInitPrint);
            this.Controls.Add(this.eSenha);
            this.Controls.Add(this.eUsuario);
            this.Controls.Add(this.eBanco);
            this.Controls.Add(this.eServidor);
            this.Controls.Add(this.lblSenha);
            this.Controls.Add(this.lblBanco);
            this.Controls.Add(this.lblUsuario);
            this.Controls.Add(this.lblServidor);
            this.Controls.Add(this.btnGravar);
            this.Controls.Add(this.btnCancelar);
            this.Controls.Add(this.btnEditarCertificado);
            this.Controls.Add(this.btnRemoveCertificado);
            this.Controls.Add(this.btnAddCertificado);
            this.Controls.Add(this.gridCertificados);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "fLocalizadorDanfePrincipal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Impressão de Danfes";
            this.Load += new System.EventHandler(this.fLocalizadorDanfePrincipal_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion        
    }
}
