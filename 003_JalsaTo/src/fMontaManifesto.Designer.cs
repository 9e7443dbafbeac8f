using System;
using System.Drawing;
using System.Windows.Forms;

namespace JalsaTo
{
    partial class fMontaManifesto
    {
        private System.ComponentModel.IContainer components = null;
        private TabControl tabPageMDFe;
        private TextBox eCNPJEmitente, eIE, eRazao, eFantasia, eLogradouro, eNumero, eComplemento, eBairro, eCEP, eFone, eEmail;
        private TextBox ePercurso, eVCarga, eQCarga, eInfCpl, eRNTRC;
        private ComboBox cmbUFEmit, cmbMunEmit, cmbUFCarrega, cmbMunCarrega, cmbUnid, cmbVeiculo, cmbCondutor, cmbReboque;
        private ListView lstCarrega, lstDocumentos, lstCondutores, lstReboques, lstVales;
        private Button button1, btnAddCarrega, btnRemCarrega, btnAddNFe, btnRemNFe, btnAddCondutor, btnRemCondutor;
        private Button btnAddReboque, btnRemReboque, btnSalvar, btnFechar;

        public fMontaManifesto()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            tabPageMDFe = new TabControl { Location = new Point(8, 8), Size = new Size(624, 380) };
            tabPageMDFe.SelectedIndexChanged += tabPageMDFe_SelectedIndexChanged;
            TabPage emit = aba("Emitente"), carga = aba("Carregamento"), docs = aba("Documentos"), rodo = aba("Rodoviário"), vale = aba("Vale-Pedágio");

            eCNPJEmitente = campo(emit, "CNPJ", 8, 8, 140);
            eCNPJEmitente.ReadOnly = true;
            eIE = campo(emit, "Inscrição Estadual", 156, 8, 140);
            eRazao = campo(emit, "Razão Social", 8, 52, 300);
            eFantasia = campo(emit, "Nome Fantasia", 316, 52, 292);
            eLogradouro = campo(emit, "Logradouro", 8, 96, 300);
            eNumero = campo(emit, "Número", 316, 96, 80);
            eComplemento = campo(emit, "Complemento", 404, 96, 204);
            eBairro = campo(emit, "Bairro", 8, 140, 200);
            cmbUFEmit = caixa(emit, "UF", 216, 140, 60);
            cmbMunEmit = caixa(emit, "Município", 284, 140, 220);
            eCEP = campo(emit, "CEP", 512, 140, 96);
            eFone = campo(emit, "Telefone", 8, 184, 140);
            eEmail = campo(emit, "E-mail", 156, 184, 300);

            cmbUFCarrega = caixa(carga, "UF", 8, 8, 60);
            cmbMunCarrega = caixa(carga, "Município de Carregamento", 76, 8, 240);
            btnAddCarrega = botao(carga, "Adicionar", 324, 22, btnAddCarrega_Click);
            btnRemCarrega = botao(carga, "Remover", 412, 22, btnRemCarrega_Click);
            lstCarrega = grade(carga, 8, 56, 600, 200, "UF", "Código", "Município");
            ePercurso = campo(carga, "UFs de Percurso (separadas por espaço)", 8, 264, 300);

            lstDocumentos = grade(docs, 8, 8, 600, 220, "UF", "Município de Descarregamento", "Chave NF-e");
            lstDocumentos.Columns[0].Width = 40;
            lstDocumentos.Columns[2].Width = 340;
            btnAddNFe = botao(docs, "Adicionar NF-e", 8, 236, btnAddNFe_Click);
            btnAddNFe.Width = 100;
            btnRemNFe = botao(docs, "Remover", 116, 236, btnRemNFe_Click);
            eVCarga = campo(docs, "Valor da Carga", 8, 268, 120);
            eQCarga = campo(docs, "Peso Bruto", 136, 268, 120);
            cmbUnid = caixa(docs, "Unidade", 264, 268, 100);
            cmbUnid.Items.AddRange(new object[] { "01 - KG", "02 - TON" });
            eInfCpl = campo(docs, "Informações Complementares", 8, 308, 600);

            cmbVeiculo = caixa(rodo, "Veículo", 8, 8, 300);
            cmbVeiculo.SelectedIndexChanged += cmbVeiculo_SelectedIndexChanged;
            eRNTRC = campo(rodo, "RNTRC", 316, 8, 120);
            cmbCondutor = caixa(rodo, "Condutor", 8, 52, 300);
            btnAddCondutor = botao(rodo, "Adicionar", 316, 66, btnAddCondutor_Click);
            btnRemCondutor = botao(rodo, "Remover", 404, 66, btnRemCondutor_Click);
            lstCondutores = grade(rodo, 8, 100, 600, 100, "Nome", "CPF");
            cmbReboque = caixa(rodo, "Reboque", 8, 208, 300);
            btnAddReboque = botao(rodo, "Adicionar", 316, 222, btnAddReboque_Click);
            btnRemReboque = botao(rodo, "Remover", 404, 222, btnRemReboque_Click);
            lstReboques = grade(rodo, 8, 256, 600, 90, "Placa", "Tara", "UF");

            lstVales = grade(vale, 8, 8, 600, 260, "Fornecedor", "Nº da Compra", "Valor");
            button1 = botao(vale, "Comprar Vale-Pedágio", 8, 276, button1_Click);
            button1.Width = 160;

            btnSalvar = botao(this, "Salvar", 464, 396, btnSalvar_Click);
            btnFechar = botao(this, "Fechar", 552, 396, null);
            btnFechar.DialogResult = DialogResult.Cancel;
            Controls.Add(tabPageMDFe);
            CancelButton = btnFechar;
            ClientSize = new Size(640, 430);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Manifesto Eletrônico de Documentos Fiscais";
        }

        private TabPage aba(string texto)
        {
            TabPage p = new TabPage(texto);
            tabPageMDFe.TabPages.Add(p);
            return p;
        }

        private static T rotulado<T>(Control pai, string rotulo, int x, int y, int largura, T c) where T : Control
        {
            pai.Controls.Add(new Label { Text = rotulo, Location = new Point(x, y), AutoSize = true });
            c.Location = new Point(x, y + 16);
            c.Width = largura;
            pai.Controls.Add(c);
            return c;
        }

        private static TextBox campo(Control pai, string rotulo, int x, int y, int largura)
        {
            return rotulado(pai, rotulo, x, y, largura, new TextBox());
        }

        private static ComboBox caixa(Control pai, string rotulo, int x, int y, int largura)
        {
            return rotulado(pai, rotulo, x, y, largura, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
        }

        private static Button botao(Control pai, string texto, int x, int y, EventHandler clique)
        {
            Button b = new Button { Text = texto, Location = new Point(x, y), Size = new Size(80, 24) };
            if (clique != null) b.Click += clique;
            pai.Controls.Add(b);
            return b;
        }

        private static ListView grade(Control pai, int x, int y, int largura, int altura, params string[] colunas)
        {
            ListView l = new ListView { Location = new Point(x, y), Size = new Size(largura, altura), View = View.Details, FullRowSelect = true, HideSelection = false };
            foreach (string c in colunas) l.Columns.Add(c, largura / colunas.Length - 4);
            pai.Controls.Add(l);
            return l;
        }
    }
}
