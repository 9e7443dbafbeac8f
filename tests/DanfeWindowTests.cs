/*
 * Drives the DANFE printing window fProcessamentoPrincipal from start to finish for a test company
 * whose CNPJ is embedded in every key the tests insert. The constructor saves bellelin.conf,
 * rewrites it for that company and opens the window. Tests then seed database rows, invoke
 * handlers through Janela and poll with Espera. NF-e, NFC-e and CC-e printing is checked through
 * lines added to unidanfe-print.log, and NFS-e printing through CUPS job numbers. Dispose stops
 * the window, restores the conf and deletes the seeded rows, so each test starts from the same
 * state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ArtNfeDanfe;
using Xunit;

namespace Tests
{
    /// <summary>The DANFE printing window's jobs, for a company of its own in bellelin.conf.</summary>
    public class DanfeWindowTests : IDisposable
    {
        /// <summary>
        /// Each inserted IDNOTA, IDEVENTO or CHAVE_ACESSO contains this value, which is how Dispose
        /// finds the rows to delete.
        /// </summary>
        const string Cnpj = "44555666000199";
        // The setup script's CUPS printer (cups-pdf).
        const string Nfs = "PDF";
        readonly string conf = Path.Combine(Harness.Bin, "bellelin.conf");
        /// <summary>
        /// unidanfe.exe appends one tab-separated line per printed copy here; tests compare counts
        /// against a length recorded beforehand.
        /// </summary>
        readonly string log = Path.Combine(Harness.Bin, "danfe", "unidanfe-print.log");
        readonly string original;
        readonly fProcessamentoPrincipal tela;

        public DanfeWindowTests()
        {
            // Read before Configura so that Configura can reuse its first line and Dispose can
            // restore the whole file.
            original = File.ReadAllText(conf);
            Configura(false);
            tela = new fProcessamentoPrincipal();
            tela.Show();
        }

        public void Dispose()
        {
            // Skipped when a test has already disposed the window.
            if (!tela.IsDisposed)
            {
                // Stops the printing loop first; Close runs inside Janela.Responde, which the Sair
                // test uses to collect and answer the window's messages.
                Janela.Clica(tela, "btnCancelar_Click");
                Janela.Responde(() => tela.Close());
                tela.Dispose();
            }
            File.WriteAllText(conf, original);
            // LIKE '%'+Cnpj+'%' catches every row these tests add, including the unreadable note,
            // because each key embeds the CNPJ.
            Harness.Exec("DELETE FROM NOTAS WHERE IDNOTA LIKE ?", "%" + Cnpj + "%");
            Harness.Exec("DELETE FROM impressora_especifica WHERE IDNOTA LIKE ?", "%" + Cnpj + "%");
            Harness.Exec("DELETE FROM CARTA_CORRECAO WHERE IDNOTA LIKE ?", "%" + Cnpj + "%");
            Harness.Exec("DELETE FROM NFS WHERE IDNOTA LIKE ?", "%" + Cnpj + "%");
            Harness.Exec("DELETE FROM NFS_CAB_IMP WHERE CHAVE_ACESSO LIKE ?", "%" + Cnpj + "%");
        }

        void Configura(bool initAutomatico)
        {
            // Keeps the existing pipe-separated database line, but sets field 4 to the
            // initAutomatico flag and field 6 to False.
            string[] banco = original.Split('\n')[0].Trim().Split('|');
            banco[4] = initAutomatico.ToString();
            banco[6] = "False";
            // The second line names the test company, ImpNFe as its DANFE printer and Nfs as the
            // NFS-e queue, which the grid assertions expect.
            File.WriteAllLines(conf, new[] { string.Join("|", banco), Cnpj + "|DANFE TESTE|ImpNFe|2||||1|" + Nfs + "|1" });
        }

        static string Nota(int n, string mod)
        {
            // Builds a 44-digit key of 6+14+2+3+9+10 digits; for example, n=1 gives the number
            // part 000000001.
            string chave = "352401" + Cnpj + mod + "001" + n.ToString("D9") + "1123456780";
            string xml = "<NFe xmlns=\"http://www.portalfiscal.inf.br/nfe\"><infNFe Id=\"NFe" + chave + "\" versao=\"4.00\"><ide><mod>" + mod +
                "</mod><dhEmi>2024-01-10T10:00:00-03:00</dhEmi><tpEmis>1</tpEmis></ide><emit><CNPJ>" + Cnpj + "</CNPJ><xNome>DANFE TESTE</xNome></emit>" +
                "<dest><CNPJ>99999999000191</CNPJ><xNome>CLIENTE</xNome></dest><total><ICMSTot><vNF>10.00</vNF></ICMSTot></total></infNFe></NFe>";
            string prot = "<protNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"4.00\"><infProt><tpAmb>2</tpAmb><verAplic>SP_4.00</verAplic>" +
                "<chNFe>" + chave + "</chNFe><dhRecbto>2024-01-10T10:01:00-03:00</dhRecbto><nProt>135240000000001</nProt><digVal>ZGln</digVal>" +
                "<cStat>100</cStat><xMotivo>Autorizado o uso da NF-e</xMotivo></infProt></protNFe>";
            // Inserts an authorised note with a protNFe in XMLPROCRET. Callers use Substring(4) on
            // the returned "#NFe"+key to get the bare key.
            Harness.Exec("INSERT INTO NOTAS (IDNOTA, XMLNOTA, XMLASSINADO, XMLPROCRET, CSTAT) VALUES (?,?,?,?,100)", "#NFe" + chave, xml, xml, prot);
            return "#NFe" + chave;
        }

        static bool Impresso(string tabela, string chave, string id)
        {
            // A non-null DATA_IMPRESSAO means the window marked the row printed. The row must
            // exist, because [0][0] reads it.
            return Harness.Query("SELECT DATA_IMPRESSAO FROM " + tabela + " WHERE " + chave + " = ?", id)[0][0] != DBNull.Value;
        }

        static bool Espera(Func<bool> feito)
        {
            // Polls up to 600 times at 100 ms (about a minute). DoEvents pumps the message loop so
            // the window's handlers and timer run on this thread. A final check after the loop
            // gives the result.
            for (int i = 0; i < 600 && !feito(); i++) { Application.DoEvents(); Thread.Sleep(100); }
            Application.DoEvents();
            return feito();
        }

        string[] Log()
        {
            // A log that does not exist yet counts as empty.
            return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
        }

        /// <summary>The highest job number CUPS holds for the printer (done jobs included).</summary>
        static int UltimoJob(string impressora)
        {
            // "-W all" includes completed jobs. Each job line starts with "PDF-<n>", so "PDF-12
            // ..." yields 12, and an empty queue yields 0 through DefaultIfEmpty.
            var p = Process.Start(new ProcessStartInfo("lpstat", "-W all -o " + impressora) { RedirectStandardOutput = true, UseShellExecute = false });
            string saida = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return saida.Split('\n').Where(l => l.StartsWith(impressora + "-"))
                .Select(l => int.Parse(l.Split(' ')[0].Substring(impressora.Length + 1))).DefaultIfEmpty(0).Max();
        }

        [Fact]
        public void IniciarPrintsTheNotesTheLetterAndTheServiceNoteAndMarksThem()
        {
            // A note whose XML can't be read comes first; it stays unprinted and the rest are printed.
            Harness.Exec("INSERT INTO NOTAS (IDNOTA, XMLNOTA, XMLASSINADO, CSTAT) VALUES (?, '<NFe/>', '<NFe/>', 100)",
                "#NFe352401" + Cnpj + "550010000000001123456780");
            string nfe = Nota(1, "55"), nfce = Nota(2, "65"), chave = nfe.Substring(4), evento = "ID110110" + chave + "01";
            Harness.Exec("INSERT INTO impressora_especifica (IDNOTA, IMPRESSORA, COPIAS) VALUES (?, 'Balcao', 1)", nfce);
            Harness.Exec("INSERT INTO CARTA_CORRECAO (IDNOTA, IDEVENTO, DATA_ENVIO, XMLASSINADO, XMLRETORNO, CSTAT_CC) VALUES (?,?,?,?,?,135)", chave, evento, DateTime.Now,
                "<evento><infEvento Id=\"" + evento + "\"><chNFe>" + chave + "</chNFe><tpEvento>110110</tpEvento><nSeqEvento>1</nSeqEvento></infEvento></evento>",
                "<retEnvEvento><retEvento><infEvento><cStat>135</cStat><nProt>135240000000002</nProt></infEvento></retEvento></retEnvEvento>");
            string nfs = "#NFs" + Cnpj + "000987654";
            Harness.Exec("INSERT INTO NFS (IDNOTA, CSTAT) VALUES (?, '100')", nfs);
            Harness.Exec("INSERT INTO NFS_CAB_IMP (NUMERO_RPS, SERIE, TIPO, RAZAO_PRESTADOR, NOME_TOMADOR, DISCRIMINACAO, VALOR_SERVICOS, " +
                "VALOR_LIQUIDO_NFS, NUMERO_NOTA, CHAVE_ACESSO) VALUES (987654, 1, 1, 'DANFE TESTE', 'CLIENTE', 'Consultoria\r\nSuporte', 100, 100, 77, ?)", nfs);
            // Recorded before starting so that only this run's log lines and jobs are checked.
            int linhas = Log().Length, job = UltimoJob(Nfs);

            Janela.Clica(tela, "btnInit_Click");
            Assert.Equal("Iniciado", tela.lblStatus.Text);
            bool feito = Espera(() => Impresso("NOTAS", "IDNOTA", nfe) && Impresso("NOTAS", "IDNOTA", nfce)
                && Impresso("CARTA_CORRECAO", "IDEVENTO", evento) && Impresso("NFS", "IDNOTA", nfs));
            Janela.Clica(tela, "btnCancelar_Click");
            Assert.True(feito, "all four marked printed");
            Assert.Equal("Parado", tela.lblStatus.Text);

            var novas = Log().Skip(linhas).ToList();
            // The trailing tab keeps RETRATO from also matching the RETRATO_A lines counted below.
            Assert.Equal(2, novas.Count(l => l.Contains("chave=" + chave) && l.Contains("impressora=ImpNFe") && l.Contains("configuracao=RETRATO\t")));
            // The impressora_especifica row sends the NFC-e to Balcao with one copy.
            Assert.Single(novas, l => l.Contains("chave=" + nfce.Substring(4)) && l.Contains("impressora=Balcao\tcopia=1/1"));
            // These lines carry the NF-e key, because the CC-e is logged under its chNFe.
            Assert.Equal(2, novas.Count(l => l.Contains("chave=" + chave) && l.Contains("impressora=ImpNFe") && l.Contains("configuracao=RETRATO_A")));
            Assert.True(UltimoJob(Nfs) > job, "the NFS-e went to " + Nfs);
            // Maps column 2 (IDNOTA, or the bare key for the CC-e) to column 3 (the printer).
            // ToDictionary throws on duplicate ids.
            var grade = tela.gridNotas.Items.Cast<ListViewItem>().ToDictionary(i => i.SubItems[2].Text, i => i.SubItems[3].Text);
            Assert.Equal("ImpNFe", grade[nfe]);
            Assert.Equal("Balcao", grade[nfce]);
            Assert.Equal("ImpNFe", grade[chave]);
            Assert.Equal(Nfs, grade[nfs]);
        }

        [Fact]
        public void TimerStartsThePrintingAloneWhenInitAutomaticoIsSet()
        {
            Button iniciar = Janela.Campo<Button>(tela, "btnInit");
            Assert.True(iniciar.Enabled);
            // Rewrites the conf while the window is open; the assertion below expects btnInit to
            // become disabled once printing starts on its own.
            Configura(true);
            Assert.True(Espera(() => !iniciar.Enabled));
            Assert.Equal("Iniciado", tela.lblStatus.Text);
            Janela.Clica(tela, "btnCancelar_Click");
            Assert.True(iniciar.Enabled);
        }

        [Fact]
        public void ConfiguracoesDeSistemaOpensTheSettingsWindow()
        {
            Form visto = null;
            // Runs the click and hands each form that opens to olha.
            Janela.Responde(() => Janela.Clica(tela, "configuraçõesToolStripMenuItem_Click"), olha: f => visto = f);
            Assert.IsType<BraroLio.fLocalizadorDanfePrincipal>(visto);
        }

        [Fact]
        public void ConfiguracoesDeDanfeStartsTheDanfeSettings()
        {
            // Counts before clicking, so the assertion below needs a new "configurar" line, which
            // unidanfe.exe logs for configurar=1.
            int antes = Log().Count(l => l.Contains("configurar"));
            Janela.Clica(tela, "configuraçõesDeDanfeToolStripMenuItem_Click");
            Assert.True(Espera(() => Log().Count(l => l.Contains("configurar")) > antes));
        }

        [Fact]
        public void TheTrayShowsTheHiddenWindowAgain()
        {
            // Xvfb has no window manager to minimise the window, so it is hidden as the minimised Resize does.
            tela.Hide();
            // Calls the handler with a left-button double-click.
            Janela.Clica(tela, "iconTray_MouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
            Assert.True(tela.Visible);
            tela.Hide();
            Janela.Clica(tela, "iconMenuAbrir_Click");
            Assert.True(tela.Visible);
        }

        [Fact]
        public void SairAsksBeforeClosingAndStopsThePrinting()
        {
            Janela.Clica(tela, "btnInit_Click");
            // Taken before Sair so the loop thread can still be joined after the window closes;
            // Join waits up to 10 s.
            Thread laco = Janela.Campo<Thread>(tela, "thImprimeDanfes");
            var msgs = Janela.Responde(() => Janela.Clica(tela, "sairToolStripMenuItem_Click"));
            Assert.Contains("Deseja fechar o aplicativo?", msgs);
            Assert.False(tela.Visible);
            Assert.True(laco.Join(10000), "the printing loop ended");
        }
    }
}
