/*
 * Exercises the settings window against a temporary bellelin.conf. The constructor keeps the
 * file's text, rewrites the file as its first line plus one line for company A, and opens the
 * window; Dispose closes the window and puts the text back. xUnit builds a new instance for each
 * test, so every test starts from the same two-line file, and dialogs are answered through Janela
 * helpers and Preenche.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BraroLio;
using Xunit;

namespace Tests
{
    /// <summary>The settings window (Configurações de Sistema) over bellelin.conf.</summary>
    public class SettingsWindowTests : IDisposable
    {
        readonly string conf = Path.Combine(Harness.Bin, "bellelin.conf");
        readonly string original;
        readonly fLocalizadorDanfePrincipal tela;

        public SettingsWindowTests()
        {
            original = File.ReadAllText(conf);
            // Only the first line of the original is kept; the company line has ten |-separated
            // fields.
            File.WriteAllLines(conf, new[] { original.Split('\n')[0].Trim(), "11222333000181|EMPRESA A|ImpA|1||||1||1" });
            tela = new fLocalizadorDanfePrincipal();
            tela.Show();
        }

        public void Dispose()
        {
            tela.Dispose();
            File.WriteAllText(conf, original);
        }

        static void Preenche(Form f, params string[] campoValor)
        {
            // Arguments come in name, value pairs. Names are looked up among the form's direct
            // child controls, and the dialog is then confirmed with btnOk.
            for (int i = 0; i < campoValor.Length; i += 2)
                f.Controls[campoValor[i]].Text = campoValor[i + 1];
            ((Button)f.Controls["btnOk"]).PerformClick();
        }

        [Fact]
        public void GravarSavesTheAddedAndTheEditedCompany()
        {
            Janela.Responde(() => Janela.Clica(tela, "btnAddCertificado_Click"), olha: f => Preenche(f, "eCNPJ", "44555666000199",
                "eRazao", "EMPRESA B", "eImpressoraNFe", "ImpB", "eCopiasNFe", "2", "eDirPDF", "/tmp/pdfb", "eImpressoraNFS", "PDF", "eCopiasNFS", "3"));
            // Selecting company A makes the edit dialog work on the first company line.
            tela.gridCertificados.Items[0].Selected = true;
            Janela.Responde(() => Janela.Clica(tela, "btnEditarCertificado_Click"), olha: f => Preenche(f, "eImpressoraNFCe", "Balcao", "eCopiasNFCe", "4"));
            Janela.Campo<TextBox>(tela, "eServidor").Text = "127.0.0.1";
            Janela.Clica(tela, "btnGravar_Click");
            Assert.Equal(DialogResult.OK, tela.DialogResult);

            string[] linhas = File.ReadAllLines(conf);
            Assert.Equal(3, linhas.Length);
            // Comparing input with output by field index: 5 holds the PDF folder, 6 and 7 the
            // NFC-e printer and copies, and 8 and 9 the NFS printer and copies. B gets one NFC-e
            // copy it was never given, and each saved line ends with a |.
            Assert.Equal("11222333000181|EMPRESA A|ImpA|1|||Balcao|4||1|", linhas[1]);
            Assert.Equal("44555666000199|EMPRESA B|ImpB|2||/tmp/pdfb||1|PDF|3|", linhas[2]);
            // Reading the file back through registros gives the companies in file order, with copy
            // counts parsed as numbers.
            regConfig lido = registros.getConfs();
            Assert.Equal(2, lido.cnpjs_.Length);
            Assert.Equal("Balcao", lido.cnpjs_[0].impressoraNFCe_);
            Assert.Equal(4, lido.cnpjs_[0].numcopiasNFCe_);
            Assert.Equal("PDF", lido.cnpjs_[1].impressoraNFS_);
            Assert.Equal(3, lido.cnpjs_[1].numcopiasNFS_);
        }

        [Fact]
        public void GravarKeepsTheWindowOpenWithoutAProtocolOrAValidPort()
        {
            Button gravar = Janela.Campo<Button>(tela, "btnGravar");
            ComboBox protocolo = Janela.Campo<ComboBox>(tela, "cmbProtocolo");
            protocolo.SelectedIndex = -1;
            Assert.Contains("Selecione o Protocolo do Banco", Janela.Responde(() => gravar.PerformClick()));
            Assert.Equal(DialogResult.None, tela.DialogResult);

            protocolo.SelectedIndex = 0;
            // The letter O in 33O6 makes the port invalid even though it looks numeric.
            Janela.Campo<TextBox>(tela, "ePorta").Text = "33O6";
            Assert.Contains("Informe uma porta válida", Janela.Responde(() => gravar.PerformClick()));
            Assert.Equal(DialogResult.None, tela.DialogResult);
            // A rejected save leaves DialogResult at None and the window not disposed.
            Assert.False(tela.IsDisposed);
        }

        [Fact]
        public void TestarConexaoReachesTheDatabase()
        {
            var msgs = Janela.Responde(() => Janela.Clica(tela, "btnTestarConexao_Click"));
            Assert.Contains("Conexão efetuada com sucesso!", msgs);
        }
    }
}
