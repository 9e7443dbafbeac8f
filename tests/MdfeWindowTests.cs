/*
 * Tests each action of the MDF-e main window end to end: Programa starts JalsaTo through its entry
 * point, logs in as admin in the login window, then runs the test's job on the main window. Mdfe
 * seeds manifest rows whose ids share one prefix; the constructor and Dispose delete them, so each
 * test starts and ends without them. The actions are checked by the cstat they leave on the row
 * (002 Enviar, 003 Cancelar, 004 Consultar, 005 Encerrar), by the event XML they store, and by
 * what the windows show. Modal windows inside a job are answered through Janelas.Executa.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using BraroLio;
using JalsaTo;
using JalsaTo.cls_Manifesto;
using Xunit;

namespace Tests
{
    /// <summary>The MDF-e window's jobs, each run from JalsaTo's start (Program, login) on its main window.</summary>
    public class MdfeWindowTests : IDisposable
    {
        /// <summary>
        /// Every seeded id starts with this prefix, so a LIKE on the prefix deletes them all and
        /// Procura(main, Prefixo) lists them all.
        /// </summary>
        const string Prefixo = "352601" + Harness.Cnpj + "58001999";

        /// <summary>
        /// xUnit builds a new instance for each test, so this clears rows an interrupted run may
        /// have left before the test begins.
        /// </summary>
        public MdfeWindowTests() { Dispose(); }

        public void Dispose()
        {
            Harness.Exec("DELETE FROM mdfe WHERE id LIKE ?", Prefixo + "%");
            Harness.Exec("DELETE FROM mdfe_inclusao_condutor WHERE id LIKE ?", Prefixo + "%");
            // The vehicle that the search test registers for its plate filter.
            Harness.Exec("DELETE FROM veiculos WHERE placa = 'XYZ9876'");
        }

        /// <summary>A manifest row sent today; placa null makes it a non-road (air) manifest.</summary>
        static string Mdfe(int n, string cstat, string xmotivo, string placa = "ABC1234")
        {
            // For n = 1 the id is Prefixo + "001" + "1123456780"; n must stay below 1000 to fit in
            // three digits.
            string id = Prefixo + n.ToString("D3") + "1123456780";
            // The xml column gets infMDFe without a namespace. With placa null the concatenation
            // gives an empty placa element, and the list shows no plate for that row.
            string inf = "<infMDFe versao=\"3.00\" Id=\"MDFe" + id + "\"><ide><cUF>35</cUF><tpAmb>2</tpAmb></ide><emit><CNPJ>" + Harness.Cnpj +
                "</CNPJ><xNome>EMPRESA TESTE LTDA</xNome></emit>" +
                "<infModal versaoModal=\"3.00\"><rodo><veicTracao><placa>" + placa + "</placa></veicTracao></rodo></infModal>" +
                "<infDoc><infMunDescarga><cMunDescarga>3550308</cMunDescarga><xMunDescarga>SAO PAULO</xMunDescarga></infMunDescarga></infDoc></infMDFe>";
            // The reply's protocol number ends in n, and its dhRecbto is 2024-01-20. The closing
            // test expects both back: 20/01/2024 as the authorization date and 935240000000001 for
            // n = 1.
            string ret = "<retConsReciMDFe xmlns=\"http://www.portalfiscal.inf.br/mdfe\" versao=\"3.00\"><cStat>104</cStat><protMDFe versao=\"3.00\">" +
                "<infProt><chMDFe>" + id + "</chMDFe><dhRecbto>2024-01-20T10:00:00-03:00</dhRecbto><nProt>935240000000" + n.ToString("D3") +
                "</nProt><cStat>100</cStat></infProt></protMDFe></retConsReciMDFe>";
            // data_envio is set to NOW(), so the main window's default date range, which covers
            // today, includes every seeded row.
            Harness.Exec("INSERT INTO mdfe (cnpj, id, xml, xmlassinado, retconsrecimdfe, cstat, xmotivo, data_envio, errogenerico) VALUES (?, ?, ?, ?, ?, ?, ?, NOW(), '')",
                Harness.Cnpj, id, inf, "<MDFe xmlns=\"http://www.portalfiscal.inf.br/mdfe\">" + inf.Replace("<infMDFe ", "<infMDFe xmlns=\"http://www.portalfiscal.inf.br/mdfe\" ") + "</MDFe>",
                ret, cstat, xmotivo);
            return id;
        }

        static DataRow Linha(string id) { return Harness.Query("SELECT * FROM mdfe WHERE id = ?", id).Single(); }

        /// <summary>
        /// Starts JalsaTo as its Program does, logs in as admin in the login window and runs job on the
        /// main window; closes the main window after it, which ends the program.
        /// </summary>
        static void Programa(Action<fMdfePrincipal> job)
        {
            Exception erro = null;
            bool rodou = false;
            // Polls the newest visible window every 100 ms: it answers the login window, then
            // hands the job to the main window.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Visible);
                // Only while the login's DialogResult is still None, so the login is not filled in
                // again on ticks after OK has been clicked.
                if (f is fLogin login && login.DialogResult == DialogResult.None)
                {
                    Janelas.Campo<TextBox>(login, "eUsuario").Text = "admin";
                    Janelas.Campo<TextBox>(login, "eSenha").Text = "admin";
                    Janelas.Clica(login, "btnOk_Click");
                }
                else if (f is fMdfePrincipal main)
                {
                    // Stopped before the job runs, so from here on only Janelas.Executa answers
                    // the job's windows.
                    timer.Stop();
                    // BeginInvoke queues the job onto the main window's message loop, so it runs
                    // inside the program's own loop and outside this tick.
                    main.BeginInvoke((Action)(() =>
                    {
                        // rodou is set first, so the assert at 643 shows that the job started.
                        // Closing the main window in finally ends the program, which lets the
                        // entry-point call at 640 return.
                        try { rodou = true; job(main); }
                        catch (Exception ex) { erro = ex; }
                        finally { if (!main.IsDisposed) main.Close(); }
                    }));
                }
            };
            // A window nobody answers (an unexpected message) is closed after a while and fails the test.
            var limite = new System.Windows.Forms.Timer { Interval = 30000 };
            limite.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(x => x.Visible && x.Modal).Reverse().ToList())
                {
                    // Records the first timeout, naming the window left open, and closes each
                    // window innermost first.
                    erro = erro ?? new TimeoutException("janela sem resposta: " + f.GetType().Name + " " + f.Text);
                    f.Close();
                }
            };
            timer.Start();
            limite.Start();
            // Runs the program's Main on this thread, which blocks until the main window closes.
            try { typeof(fMdfePrincipal).Assembly.EntryPoint.Invoke(null, null); }
            finally { timer.Dispose(); limite.Dispose(); }
            // Rethrows the job's exception with its original stack trace.
            if (erro != null) ExceptionDispatchInfo.Capture(erro).Throw();
            Assert.True(rodou);
        }

        /// <summary>Procurar by (part of) the key; returns the list.</summary>
        static ListView Procura(fMdfePrincipal main, string id)
        {
            // The key filter also takes part of a key: Prefixo alone matches every seeded row.
            Janelas.Campo<CheckBox>(main, "chkId").Checked = true;
            Janelas.Campo<TextBox>(main, "eIdMDF").Text = id;
            Janelas.Clica(main, "btnProcurar_Click");
            return Janelas.Campo<ListView>(main, "lstMDF");
        }

        static ListViewItem Unica(ListView l) { return Assert.Single(l.Items.Cast<ListViewItem>()); }

        /// <summary>
        /// Selects the row. Cancelar, Encerrar, Imprimir and the viewers act on the selected row,
        /// while Enviar and Consultar act on checked rows.
        /// </summary>
        static void Seleciona(fMdfePrincipal main, string id) { Unica(Procura(main, id)).Selected = true; }

        [Fact]
        public void ProcurarListsTodaysManifestsByKeyStatusAndPlate()
        {
            // A draft with plate ABC1234, an authorized manifest with XYZ9876, and a draft with no
            // plate.
            string a = Mdfe(1, "001", "EM DIGITAÇÃO"), b = Mdfe(2, "100", "Autorizado o uso do MDF-e", "XYZ9876"), c = Mdfe(3, "001", "EM DIGITAÇÃO", null);
            // Registers XYZ9876, so the plate filter at 678 can select that value.
            Harness.Exec("INSERT INTO veiculos (nome, placa, tara, tprod, tpcar, uf) VALUES ('CARRETA JANELA', 'XYZ9876', 9000, '03', '02', 'SP')");
            Programa(main =>
            {
                ListView l = Procura(main, Prefixo);
                // Each row is reduced to its key, its plate (subitem 3) and its cstat (subitem 4).
                // The plate is shown with a hyphen, ABC1234 as ABC-1234; the row without a plate
                // leaves two spaces. The rows are sorted because the list order is not checked.
                Assert.Equal(new[] { a + " ABC-1234 001", b + " XYZ-9876 100", c + "  001" },
                    l.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[3].Text + " " + i.SubItems[4].Text).OrderBy(x => x));
                Assert.Equal("Total MDFe - 3", Janelas.Campo<Label>(main, "lblTotalNotas").Text);

                Janelas.Campo<CheckBox>(main, "chkStatusMdf").Checked = true;
                Assert.Contains("Autorizado o uso do MDF-e", Janelas.Campo<ComboBox>(main, "cmbStatusMdf").Items.Cast<string>());
                Janelas.Campo<ComboBox>(main, "cmbStatusMdf").Text = "Autorizado o uso do MDF-e";
                Assert.Equal(b, Unica(Procura(main, Prefixo)).Text);
                // The status filter is turned off again, so it does not narrow the plate search
                // below.
                Janelas.Campo<CheckBox>(main, "chkStatusMdf").Checked = false;

                Janelas.Campo<CheckBox>(main, "chkPlacaVeículo").Checked = true;
                Janelas.Campo<ComboBox>(main, "cmbPlacaVeiculo").SelectedValue = "XYZ9876";
                Assert.Equal(b, Unica(Procura(main, Prefixo)).Text);
                Janelas.Campo<CheckBox>(main, "chkPlacaVeículo").Checked = false;

                Janelas.Campo<DateTimePicker>(main, "edtInicio").Value = DateTime.Today.AddDays(-3);
                Janelas.Campo<DateTimePicker>(main, "eDtFim").Value = DateTime.Today.AddDays(-1);
                // A date range ending yesterday excludes every row, since all were sent today.
                Assert.Empty(Procura(main, Prefixo).Items);
            });
        }

        [Fact]
        public void MarcaTodosAndDesmarcaTodosCheckEveryRow()
        {
            Mdfe(1, "001", "EM DIGITAÇÃO");
            Mdfe(2, "001", "EM DIGITAÇÃO");
            Programa(main =>
            {
                ListView l = Procura(main, Prefixo);
                Janelas.Clica(main, "btnMarkAllNfe_Click");
                Assert.Equal(2, l.CheckedItems.Count);
                Janelas.Clica(main, "btnUmarkAllNfe_Click");
                Assert.Equal(0, l.CheckedItems.Count);
            });
        }

        [Fact]
        public void EnviarQueuesTheCheckedManifestForTheService()
        {
            string id = Mdfe(1, "001", "EM DIGITAÇÃO");
            Programa(main =>
            {
                Unica(Procura(main, id)).Checked = true;
                // Confirmation first (Yes), then the report counting one manifest.
                Janelas.Executa(() => Janelas.Clica(main, "btnEnviarMDF_Click"), Janelas.Mensagem(DialogResult.Yes), Janelas.Mensagem(DialogResult.OK, "1 MDFe"));
            });
            // Read after Programa returns, once the program has ended: Enviar changes cstat 001 to
            // 002.
            Assert.Equal("002", Linha(id)["cstat"].ToString());
        }

        [Fact]
        public void CancelarQueuesTheManifestWithTheReasonOfAtLeast15Characters()
        {
            string id = Mdfe(1, "100", "Autorizado o uso do MDF-e");
            const string motivo = "Carga transferida para outro veiculo";
            Programa(main =>
            {
                Seleciona(main, id);
                Janelas.Executa(() => Janelas.Clica(main, "btnCancelarMDF_Click"),
                    ("fMotivoCancelamentoMDF", f =>
                    {
                        // "curto demais" has 12 characters, under the minimum of 15. The row must
                        // keep cstat 100, and the message containing "15 a 255" is the next step,
                        // opened inside this one.
                        Janelas.Campo<TextBox>(f, "eMotivo").Text = "curto demais";
                        Janelas.Clica(f, "btnOk_Click");
                        Assert.Equal("100", Linha(id)["cstat"].ToString());
                        Janelas.Campo<TextBox>(f, "eMotivo").Text = motivo;
                        // The 36-character reason is accepted, which leads to the message
                        // containing "CANCELAMENTO".
                        Janelas.Clica(f, "btnOk_Click");
                    }),
                    Janelas.Mensagem(DialogResult.OK, "15 a 255"), Janelas.Mensagem(DialogResult.OK, "CANCELAMENTO"));
            });
            DataRow row = Linha(id);
            // Cancelar sets cstat 003 and stores the reason as it was typed.
            Assert.Equal("003", row["cstat"].ToString());
            Assert.Equal(motivo, row["motivocancelamento"].ToString());
        }

        [Fact]
        public void ConsultarQueuesTheCheckedManifestForTheQuery()
        {
            string id = Mdfe(1, "100", "Autorizado o uso do MDF-e");
            Programa(main =>
            {
                Unica(Procura(main, id)).Checked = true;
                Janelas.Executa(() => Janelas.Clica(main, "btnConsultarMDF_Click"), Janelas.Mensagem(DialogResult.Yes), Janelas.Mensagem(DialogResult.OK, "1 MDFe"));
            });
            // Consultar sets cstat 004 on the checked manifest.
            Assert.Equal("004", Linha(id)["cstat"].ToString());
        }

        [Fact]
        public void EncerrarStoresTheClosingEventForTheService()
        {
            string id = Mdfe(1, "100", "Autorizado o uso do MDF-e");
            Programa(main =>
            {
                Seleciona(main, id);
                Janelas.Executa(() => Janelas.Clica(main, "btnEncerrarMDF_Click"),
                    ("fEncerraMDF", f =>
                    {
                        // The authorization date comes from dhRecbto in the seeded reply, shown as
                        // dd/MM/yyyy.
                        Assert.StartsWith("20/01/2024", Janelas.Campo<TextBox>(f, "eDataAutorizacao").Text);
                        Janelas.Campo<ComboBox>(f, "cmbUFEncerramentoMDF").SelectedIndex = 0;
                        Janelas.Campo<ComboBox>(f, "cmbMunicipioEncerramentoMDF").SelectedIndex = 0;
                        // Only the date part appears in the stored event, as dtEnc 2024-01-22.
                        Janelas.Campo<DateTimePicker>(f, "eDataEncerramentoMDF").Value = new DateTime(2024, 1, 22, 8, 0, 0);
                        Janelas.Clica(f, "btnOk_Click");
                    }),
                    Janelas.Mensagem(DialogResult.OK, "ENCERRAMENTO"));
            });
            DataRow row = Linha(id);
            Assert.Equal("005", row["cstat"].ToString());
            // The event carries the protocol number of the n = 1 manifest, and cstat 005 marks it
            // for the service.
            Assert.Equal("<evEncMDFe><descEvento>Encerramento</descEvento><nProt>935240000000001</nProt><dtEnc>2024-01-22</dtEnc>" +
                "<cUF>35</cUF><cMun>3550308</cMun></evEncMDFe>", row["evencmdfe"].ToString());
        }

        [Fact]
        public void IncluirCondutorQueuesTheInclusionEventOfAValidCpf()
        {
            string id = Mdfe(1, "100", "Autorizado o uso do MDF-e");
            Programa(main =>
            {
                Seleciona(main, id);
                Janelas.Executa(() => Janelas.Clica(main, "btnIncluirCondutor_Click"),
                    ("fInclusaoCondutorPrincipal", f =>
                    {
                        // Opens the inclusion dialog, which is the next step. After it closes, the
                        // driver it saved must be the only row in this window's list.
                        Janelas.Clica(f, "btnIncluirCondutor_Click");
                        Assert.Equal("MARIA TESTE", Unica(Janelas.Campo<ListView>(f, "lstCondutores")).SubItems[1].Text);
                        f.Close();
                    }),
                    ("fInclusaoCondutoEmMDF", f =>
                    {
                        Janelas.Campo<TextBox>(f, "eNome").Text = "MARIA TESTE";
                        // An invalid CPF gets the "CPF do Condutor Inválido" message (the last
                        // step); the valid CPF typed next is accepted.
                        Janelas.Campo<TextBox>(f, "eCPF").Text = "123.456.789-00";
                        Janelas.Clica(f, "btnOk_Click");
                        Janelas.Campo<TextBox>(f, "eCPF").Text = "987.654.321-00";
                        Janelas.Clica(f, "btnOk_Click");
                    }),
                    Janelas.Mensagem(DialogResult.OK, "CPF do Condutor Inválido"));
            });
            DataRow row = Harness.Query("SELECT * FROM mdfe_inclusao_condutor WHERE id = ?", id).Single();
            // The CPF is stored as digits only, and the inclusion row starts at cstat 001.
            Assert.Equal("98765432100", row["cpf"].ToString());
            Assert.Equal("001", row["cstat"].ToString());
            Assert.Equal("<evIncCondutorMDFe><descEvento>Inclusao Condutor</descEvento><condutor><xNome>MARIA TESTE</xNome>" +
                "<CPF>98765432100</CPF></condutor></evIncCondutorMDFe>", row["evinccondutormdfe"].ToString());
        }

        [Fact]
        public void ImprimirHandsTheAuthorisedManifestToTheDanfeProgram()
        {
            string id = Mdfe(1, "100", "Autorizado o uso do MDF-e");
            string log = Path.Combine(Harness.Bin, "danfe", "unidanfe-print.log");
            Programa(main =>
            {
                Seleciona(main, id);
                Janelas.Clica(main, "btnImprimir_Click");
            });
            string linha = null;
            // Polls for up to 20 s (100 tries of 200 ms) for a log line that names this manifest's
            // procmdfe file.
            for (int i = 0; i < 100 && linha == null; i++, Thread.Sleep(200))
                linha = File.Exists(log) ? File.ReadAllLines(log).LastOrDefault(x => x.Contains(id + "-procmdfe.xml")) : null;
            Assert.Contains("visualizar\t", linha);
            // The line is tab-separated; its field ending in .pdf must name a file that exists.
            Assert.True(File.Exists(linha.Split('\t').Single(x => x.EndsWith(".pdf"))));
        }

        [Fact]
        public void VisualizarXmlShowsTheManifestAndItsBatch()
        {
            string id = Mdfe(1, "100", "Autorizado o uso do MDF-e");
            Programa(main =>
            {
                Seleciona(main, id);
                Janelas.Executa(() => Janelas.Clica(main, "btnVisualizarXML_Click"), ("fVisualizaXml", f =>
                {
                    TabControl abas = Janelas.Campo<TabControl>(f, "abas");
                    // The first tab shows the manifest's XML, with its plate; the second shows the
                    // enviMDFe batch.
                    Assert.Contains("<placa>ABC1234</placa>", abas.TabPages[0].Controls[0].Text);
                    Assert.Contains("<enviMDFe", abas.TabPages[1].Controls[0].Text);
                    f.Close();
                }));
            });
        }

        [Fact]
        public void ValidaMdfeShowsTheSchemaErrorsOfAnUnsignedManifest()
        {
            string id = Mdfe(1, "100", "Autorizado o uso do MDF-e");
            Programa(main =>
            {
                Seleciona(main, id);
                Janelas.Executa(() => Janelas.Clica(main, "btnValidaMDFe_Click"), ("fVisualizaErrosSchema", f =>
                {
                    // The seeded xmlassinado has no signature, so schema validation must report
                    // errors.
                    Assert.NotEqual("", Janelas.Campo<TextBox>(f, "eErros").Text.Trim());
                    f.Close();
                }));
            });
        }

        [Fact]
        public void ConfiguracoesDoMdfeSavesTheHeaderDefaults()
        {
            // The current defaults are captured so the finally block can restore them.
            string[] antes = { ConfiguracoesMDF.getModelo(), ConfiguracoesMDF.getSerie(), ConfiguracoesMDF.getTipoEmitente(),
                ConfiguracoesMDF.getModalidadeTransporte(), ConfiguracoesMDF.getFormaEmissao() };
            try
            {
                Programa(main => Janelas.Executa(() => Janelas.Clica(main, "configuraçõesDoMDFeToolStripMenuItem_Click"),
                    ("fConfiguracoesCabecalhoMDF", f =>
                    {
                        Assert.Equal(antes[1], Janelas.Campo<TextBox>(f, "eSerie").Text);
                        // "abc" is rejected with the "Série Inválida" message (the last step,
                        // opened inside this one), and the window stays open for the valid values
                        // that follow.
                        Janelas.Campo<TextBox>(f, "eSerie").Text = "abc";
                        Janelas.Clica(f, "btnOk_Click");
                        Janelas.Campo<TextBox>(f, "eSerie").Text = "7";
                        Janelas.Escolhe(f, "cmbTipoEmitente", "1 - Prestador de Serviço de Transporte");
                        Janelas.Escolhe(f, "cmbModalidade", "2 - Aéreo");
                        Janelas.Escolhe(f, "cmbFormaEmissao", "2 - Contingência");
                        Janelas.Clica(f, "btnOk_Click");
                    }),
                    Janelas.Mensagem(DialogResult.OK, "Série Inválida")));
                DataRow row = Harness.Query("SELECT * FROM mdfe_config").Single();
                // mdfe_config must hold one row, whose columns in order are the unchanged model,
                // series 7, emitter type 1, modal 2 and form 2, compared as strings.
                Assert.Equal(new[] { antes[0], "7", "1", "2", "2" }, row.ItemArray.Select(x => x.ToString()));
            }
            finally
            {
                Assert.Null(ConfiguracoesMDF.gravaDados(antes[0], antes[1], antes[2], antes[3], antes[4]));
            }
        }

        [Fact]
        public void ConfiguracoesDeSistemaOpensTheSettingsOnlyForAdministrators()
        {
            Programa(main =>
            {
                Janelas.Executa(() => Janelas.Clica(main, "configuraçõesToolStripMenuItem_Click"), ("fLocalizadorDanfePrincipal", f =>
                {
                    // An admin gets the settings window, filled with the server from the settings.
                    Assert.Equal("127.0.0.1", Janelas.Campo<TextBox>(f, "eServidor").Text);
                    f.Close();
                }));
                // Lowering the shared profile to "usuario" makes the same menu item answer with
                // the administrators-only message.
                fLogin.perfil.tipo = "usuario";
                Janelas.Executa(() => Janelas.Clica(main, "configuraçõesToolStripMenuItem_Click"), Janelas.Mensagem(DialogResult.OK, "Somente administradores"));
            });
        }

        [Fact]
        public void SairClosesTheProgram()
        {
            Programa(main =>
            {
                Janelas.Clica(main, "sairToolStripMenuItem_Click");
                // Sair closes and disposes the main window; the finally block in Programa skips
                // closing it again once it is disposed.
                Assert.True(main.IsDisposed);
            });
        }
    }
}
