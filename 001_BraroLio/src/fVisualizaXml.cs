/*
 * Read-only viewer that adds one tab per XML string. addAba pretty-prints each string that parses
 * and shows the raw text otherwise, while loadNota and carregaXml only pick the tab titles (and,
 * for loadNota, the window title). Pages are appended and never cleared, so repeated calls on one
 * form add more tabs.
 */
using System;
using System.Windows.Forms;
using System.Xml.Linq;

namespace BraroLio
{
    /// <summary>
    /// Shows XML documents, indented, one tab each: a note (loadNota) or a manifest with its
    /// enviMDFe batch (carregaXml).
    /// </summary>
    public class fVisualizaXml : Form
    {
        private TabControl abas;
        private Button btnFechar;

        public fVisualizaXml()
        {
            InitializeComponent();
        }

        public void loadNota(string xml, string titulo)
        {
            Text = titulo;
            addAba("XML", xml);
        }

        public void carregaXml(string xml, string xmlEnviMDFe)
        {
            addAba("MDFe", xml);
            addAba("enviMDFe", xmlEnviMDFe);
        }

        private void addAba(string titulo, string xml)
        {
            string texto = xml ?? "";
            try
            {
                // XDocument.ToString re-indents the tree and leaves out any XML declaration, so
                // formatted tabs never show it.
                texto = XDocument.Parse(texto).ToString();
            }
            catch (Exception)
            {
                // Not well-formed (or empty): shown as stored.
            }
            TextBox t = new TextBox();
            t.Dock = DockStyle.Fill;
            t.Multiline = true;
            t.ReadOnly = true;
            t.ScrollBars = ScrollBars.Both;
            t.WordWrap = false;
            t.Text = texto.Replace("\r\n", "\n").Replace("\n", "\r\n");
            TabPage p = new TabPage(titulo);
            p.Controls.Add(t);
            abas.TabPages.Add(p);
        }

        private void InitializeComponent()
        {
            abas = new TabControl();
            btnFechar = new Button();
            SuspendLayout();
            abas.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            abas.Location = new System.Drawing.Point(12, 12);
            abas.Size = new System.Drawing.Size(760, 480);
            btnFechar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnFechar.DialogResult = DialogResult.Cancel;
            btnFechar.Location = new System.Drawing.Point(672, 500);
            btnFechar.Size = new System.Drawing.Size(100, 30);
            btnFechar.Text = "Fechar";
            CancelButton = btnFechar;
            ClientSize = new System.Drawing.Size(784, 542);
            Controls.AddRange(new Control[] { abas, btnFechar });
            StartPosition = FormStartPosition.CenterScreen;
            Text = "XML";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
