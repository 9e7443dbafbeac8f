/*
 * Read-only dialog for error text; under ShowDialog, Fechar or Esc closes it.
 */
using System;
using System.Windows.Forms;

namespace BraroLio
{
    /// <summary>
    /// Shows the messages of a schema validation, one a line.
    /// </summary>
    public class fVisualizaErrosSchema : Form
    {
        private TextBox eErros;
        private Button btnFechar;

        public fVisualizaErrosSchema()
        {
            InitializeComponent();
        }

        public void loadStringErros(string erros)
        {
            // Line endings collapse to LF, then all become CRLF, so the multiline TextBox breaks
            // lines; null shows empty.
            eErros.Text = (erros ?? "").Replace("\r\n", "\n").Replace("\n", "\r\n");
        }

        private void InitializeComponent()
        {
            eErros = new TextBox();
            btnFechar = new Button();
            SuspendLayout();
            eErros.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            eErros.Location = new System.Drawing.Point(12, 12);
            eErros.Multiline = true;
            eErros.ReadOnly = true;
            eErros.ScrollBars = ScrollBars.Both;
            eErros.Size = new System.Drawing.Size(660, 380);
            btnFechar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnFechar.DialogResult = DialogResult.Cancel;
            btnFechar.Location = new System.Drawing.Point(572, 400);
            btnFechar.Size = new System.Drawing.Size(100, 30);
            btnFechar.Text = "Fechar";
            CancelButton = btnFechar;
            ClientSize = new System.Drawing.Size(684, 442);
            Controls.AddRange(new Control[] { eErros, btnFechar });
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Erros de Schema";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
