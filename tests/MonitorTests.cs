/*
 * Exercises the monitor window by calling its private event handlers through reflection and
 * reading its controls from private fields. Each test then checks what the handler left behind:
 * database rows, lines in the DANFE program's log, written files or the messages shown. Janela
 * runs a handler on the test thread while a WinForms timer answers whatever modal windows it
 * opens, and hands the program's own windows to a callback. Most tests first seed rows with Nota,
 * then list and pick them with Procura or Seleciona before clicking the handler under test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BraroLio;
using SybeRa;
using Xunit;

namespace Tests
{
    /// <summary>Drives a window's handlers and answers the dialogs they open.</summary>
    static class Janela
    {
        /// <summary>
        /// Public and non-public instance members, so private handlers and control fields can be
        /// reached as well as public ones.
        /// </summary>
        const BindingFlags Todos = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// If no field has this name, GetField returns null and GetValue throws
        /// NullReferenceException; a field of another type throws InvalidCastException.
        /// </summary>
        public static T Campo<T>(object o, string nome) { return (T)o.GetType().GetField(nome, Todos).GetValue(o); }

        public static void Clica(object o, string handler, EventArgs e = null)
        {
            // Handlers take (sender, EventArgs): the sender is null and the args default to
            // EventArgs.Empty. An exception inside the handler reaches the test wrapped in a
            // TargetInvocationException.
            o.GetType().GetMethod(handler, Todos).Invoke(o, new object[] { null, e ?? EventArgs.Empty });
        }

        /// <summary>
        /// Runs job on this thread. Message boxes get Yes/OK (their texts are returned), input boxes get
        /// entrada, folder dialogs OK; the program's own windows go to olha, then close.
        /// </summary>
        public static List<string> Responde(Action job, string entrada = "", Action<Form> olha = null)
        {
            // Message box texts, in the order the timer found the boxes.
            var textos = new List<string>();
            // Seeded with the forms already open, such as the monitor window, so only forms opened
            // during job are answered. Add returning false also keeps a form from being handled
            // twice on later ticks.
            var vistas = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            // A WinForms timer raises Tick through this thread's message loop. It therefore fires
            // while a modal dialog opened by job is pumping messages, which is exactly when an
            // answer is needed, even though job never leaves the thread.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // ToList takes a snapshot, because clicking or closing a form changes OpenForms
                // during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // A form that is not yet visible is skipped without being recorded, so a later
                    // tick picks it up once it shows.
                    if (!f.Visible || !vistas.Add(f)) continue;
                    string ns = f.GetType().Namespace;
                    // Windows of the program's own namespaces are not answered here; they go to
                    // olha.
                    if (ns == "BraroLio" || ns == "SybeRa")
                    {
                        // Later, so that this tick ends and the timer can answer the window's own dialogs.
                        f.BeginInvoke((Action)(() => { olha?.Invoke(f); f.Close(); }));
                        continue;
                    }
                    // A form carrying a private msgbox_text field counts as a message box, and its
                    // text is recorded before it is answered.
                    FieldInfo msg = f.GetType().GetField("msgbox_text", Todos);
                    if (msg != null) textos.Add((string)msg.GetValue(f));
                    // Only the first TextBox is filled. With the default entrada, an input box is
                    // confirmed with empty text.
                    TextBox caixa = f.Controls.OfType<TextBox>().FirstOrDefault();
                    if (caixa != null) caixa.Text = entrada;
                    // Confirms with the first Yes or OK button. A form with neither is simply
                    // closed.
                    Button ok = f.Controls.OfType<Button>().FirstOrDefault(b => b.Text == "Yes" || b.Text == "OK");
                    if (ok != null) ok.PerformClick();
                    else f.Close();
                }
            };
            timer.Start();
            // The timer is disposed even when job throws, so it cannot go on answering dialogs of
            // a later test.
            try { job(); }
            finally { timer.Dispose(); }
            // An empty list means no message box appeared while job ran.
            return textos;
        }
    }

    /// <summary>The monitor's jobs, each run through its window's handler after the admin's login.</summary>
    public class MonitorTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so every test gets a freshly
        /// shown window.
        /// </summary>
        readonly fMonitorPrincipal tela;
        /// <summary>
        /// The DANFE program's log. Tests compare its line counts before and after a click to see
        /// whether the program ran.
        /// </summary>
        readonly string log = Path.Combine(Harness.Bin, "danfe", "unidanfe-print.log");

        public MonitorTests()
        {
            // The login happens before the window is built.
            // ConfiguracoesDeSistemaOpenOnlyForAdmins relies on this profile being an admin's.
            Assert.True(new fLogin().login("admin", "admin"));
            tela = new fMonitorPrincipal();
            tela.Show();
        }

        public void Dispose()
        {
            tela.Close();
            tela.Dispose();
            // The pattern matches every key Chave builds for n from 900000 to 900999. For n =
            // 900001 the key holds mod, then "001", then "000900001"; "__" stands for the two mod
            // digits and "%" covers the rest.
            Harness.Exec("DELETE FROM NOTAS WHERE IDNOTA LIKE ?", "#NFe352401" + Harness.Cnpj + "__001000900%");
        }

        public static string Chave(int n, string mod = "55", char tpEmis = '1')
        {
            // This gives 44 characters when the CNPJ has 14 digits: 6 + 14 + mod 2 + series 3 +
            // number 9 + tpEmis 1 + 9. NFe depends on these positions.
            return "352401" + Harness.Cnpj + mod + "001" + n.ToString("D9") + tpEmis + "123456780";
        }

        public static string NFe(string chave)
        {
            // The model is read back from key positions 20–21 and tpEmis from position 34. The XML
            // has only a few groups, which the schema test on this class relies on to produce
            // errors.
            return "<NFe xmlns=\"http://www.portalfiscal.inf.br/nfe\"><infNFe Id=\"NFe" + chave + "\" versao=\"4.00\"><ide><cUF>35</cUF>" +
                "<mod>" + chave.Substring(20, 2) + "</mod><dhEmi>2024-01-10T10:00:00-03:00</dhEmi><tpEmis>" + chave[34] + "</tpEmis></ide>" +
                "<emit><CNPJ>" + Harness.Cnpj + "</CNPJ><xNome>EMPRESA TESTE LTDA</xNome></emit><dest><CNPJ>99999999000191</CNPJ>" +
                "<xNome>CLIENTE TESTE</xNome></dest><total><ICMSTot><vNF>10.00</vNF></ICMSTot></total></infNFe></NFe>";
        }

        /// <summary>A note row of the monitor's company, with its signed XML and authorisation protocol.</summary>
        public static string Nota(int n, int cstat, string mod = "55", char tpEmis = '1')
        {
            // The status is stored as given, while the protocol always says authorised. Tests can
            // thus set a status such as 204 and watch a handler change it.
            string chave = Chave(n, mod, tpEmis);
            // nProt ends in n as six digits: for n = 900002 it is "135240000900002", which the
            // print test looks for.
            string prot = "<protNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"4.00\"><infProt><tpAmb>2</tpAmb>" +
                "<verAplic>SP_4.00</verAplic><chNFe>" + chave + "</chNFe><dhRecbto>2024-01-10T10:01:00-03:00</dhRecbto>" +
                "<nProt>135240000" + n.ToString("D6") + "</nProt><digVal>ZGln</digVal><cStat>100</cStat><xMotivo>Autorizado o uso da NF-e</xMotivo></infProt></protNFe>";
            // Deleting first lets a rerun insert the same key again.
            Harness.Exec("DELETE FROM NOTAS WHERE IDNOTA = ?", "#NFe" + chave);
            // The same unsigned XML goes into both the note and signed-note columns.
            Harness.Exec("INSERT INTO NOTAS (IDNOTA, DATA_ENVIO, DATA_IMPRESSAO, XMLNOTA, XMLASSINADO, XMLPROCRET, CSTAT, XMOTIVO) VALUES (?,?,?,?,?,?,?,?)",
                "#NFe" + chave, DateTime.Now, DateTime.Now, NFe(chave), NFe(chave), prot, cstat, "Status " + cstat);
            // The returned value is the IDNOTA the monitor lists and searches, "#NFe" followed by
            // the key.
            return "#NFe" + chave;
        }

        ListView Procura(string id)
        {
            // The id filter takes part of a key: "000900001" finds both the model 55 and the model
            // 65 note with that number.
            Janela.Campo<CheckBox>(tela, "chkIdNota").Checked = true;
            Janela.Campo<TextBox>(tela, "eIdNota").Text = id;
            Janela.Clica(tela, "btnProcurar_Click");
            // The list is returned after the search, with whatever the chosen type radio button
            // lets through.
            return Janela.Campo<ListView>(tela, "lstNotas");
        }

        ListView Seleciona(string nota)
        {
            ListView l = Procura(nota);
            // Exactly one row must match, so the handler acts on this note alone.
            Assert.Single(l.Items);
            // Both selected and checked, so the handler finds the note whichever of the two it
            // reads.
            l.Items[0].Selected = true;
            l.Items[0].Checked = true;
            return l;
        }

        static bool Espera(Func<bool> feito)
        {
            // Polls for up to 150 × 200 ms, about 30 seconds.
            for (int i = 0; i < 150 && !feito(); i++) Thread.Sleep(200);
            // The condition is checked once more, so a result that arrives during the last sleep
            // still counts.
            return feito();
        }

        int LinhasLog(string com)
        {
            // Returns 0 when the log does not exist yet, so a first run compares against zero.
            return File.Exists(log) ? File.ReadAllLines(log).Count(l => l.Contains(com)) : 0;
        }

        [Fact]
        public void ProcurarListsTheNotesOfTheChosenType()
        {
            // Both notes share number 900001 and differ only in model.
            string nfe = Nota(900001, 100), nfce = Nota(900001, 100, "65");
            Janela.Campo<RadioButton>(tela, "rbNFE").Checked = true;
            ListView l = Procura("000900001");
            Assert.Equal(new[] { nfe }, l.Items.Cast<ListViewItem>().Select(i => i.Text));
            // Column 1 holds the type; column 4 holds the status, which is padded and therefore
            // trimmed.
            Assert.Equal("NFE", l.Items[0].SubItems[1].Text);
            Assert.Equal("100", l.Items[0].SubItems[4].Text.Trim());

            Janela.Campo<RadioButton>(tela, "rbAmbas").Checked = true;
            l = Procura("000900001");
            // With both types listed, the order is not fixed, so the ids are sorted before
            // comparing.
            Assert.Equal(new[] { nfe, nfce }, l.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(x => x));
            Assert.Equal("Total Notas - 2", Janela.Campo<Label>(tela, "lblTotalNotas").Text);
        }

        [Fact]
        public void ImprimirNotaHandsTheNoteToTheDanfeProgram()
        {
            string nota = Nota(900002, 100);
            Seleciona(nota);
            // The log keeps lines from earlier runs, so only growth after the click counts.
            int antes = LinhasLog(nota);
            Janela.Clica(tela, "btnImprimir_Click");
            Assert.True(Espera(() => LinhasLog(nota) > antes), "unidanfe ran");
            // The last log line for this note must carry the preview mode.
            Assert.Contains("visualizar", File.ReadAllLines(log).Last(l => l.Contains(nota)));
            // The program gets an auxiliary XML in Bin named after the note id. That file carries
            // the protocol number taken from the stored return.
            string auxiliar = Path.Combine(Harness.Bin, nota + "danfe.xml");
            Assert.Contains("<protocolonfe>135240000900002</protocolonfe>", File.ReadAllText(auxiliar));
            File.Delete(auxiliar);

            // A note whose protocol return was never stored prints from its own XML.
            Harness.Exec("UPDATE NOTAS SET XMLPROCRET = NULL WHERE IDNOTA = ?", nota);
            antes = LinhasLog(nota);
            Janela.Clica(tela, "btnImprimir_Click");
            Assert.True(Espera(() => LinhasLog(nota) > antes), "unidanfe ran without a protocol");
            Assert.DoesNotContain("<protocolonfe>", File.ReadAllText(auxiliar));
            File.Delete(auxiliar);
        }

        [Fact]
        public void VisualizarXmlShowsTheNote()
        {
            string nota = Nota(900003, 100);
            Seleciona(nota);
            Form visto = null;
            string texto = null;
            Janela.Responde(() => Janela.Clica(tela, "btnVisualizarNota_Click"), olha: f =>
            {
                visto = f;
                // The viewer's first control is a TabControl; the note's XML is the text of the
                // first control on its first page.
                texto = ((TabControl)f.Controls[0]).TabPages[0].Controls[0].Text;
            });
            Assert.IsType<fVisualizaXml>(visto);
            // The viewer's title is the note id.
            Assert.Equal(nota, visto.Text);
            Assert.Contains("<xNome>EMPRESA TESTE LTDA</xNome>", texto);
        }

        [Fact]
        public void ConsultaNotaQueuesTheStatusQuery()
        {
            // Status 204 is stored so that any change made by the query handler shows.
            string nota = Nota(900004, 204);
            Seleciona(nota);
            var msgs = Janela.Responde(() => Janela.Clica(tela, "btnConsultaNota_Click"));
            Assert.Contains("1 notas enviadas para consulta. Aguarde retorno!", msgs);
            // 887 waits for the service's query, which a running service may already have answered.
            Assert.NotEqual("204", Harness.Query("SELECT CSTAT FROM NOTAS WHERE IDNOTA = ?", nota)[0][0].ToString());
        }

        [Fact]
        public void ValidaXmlShowsTheSchemaErrors()
        {
            string nota = Nota(900005, 100);
            Seleciona(nota);
            Form visto = null;
            // No message box is expected here: the errors go to the window of their own.
            var msgs = Janela.Responde(() => Janela.Clica(tela, "btnValidaSchema_Click"), olha: f => visto = f);
            Assert.Empty(msgs);
            Assert.IsType<fVisualizaErrosSchema>(visto);
            // The note lacks required fields: the schemas' own messages, not a missing file.
            Assert.Contains("Campo: ", visto.Controls[0].Text);
        }

        [Fact]
        public void SalvaXmlWritesTheProcessedNote()
        {
            string nota = Nota(900006, 100);
            Seleciona(nota);
            // Saved files go to a folder under the run directory, created up front.
            string dir = Path.Combine(Harness.Run, "monitor-salva");
            Directory.CreateDirectory(dir);
            // The folder dialog's path is set beforehand, so the dialog confirmed by Responde
            // returns this folder.
            Janela.Campo<FolderBrowserDialog>(tela, "dirToSave").SelectedPath = dir;
            var msgs = Janela.Responde(() => Janela.Clica(tela, "btnSalvaXml_Click"));
            Assert.Contains("1 Notas Salvas!", msgs);
            // The file name is the id without its leading '#', followed by "-procNfe.xml".
            string proc = File.ReadAllText(Path.Combine(dir, nota.Substring(1) + "-procNfe.xml"));
            Assert.Contains("<nfeProc", proc);
            Assert.Contains("<nProt>135240000900006</nProt>", proc);

            // The second format writes only the bare NFe, named after the id without '#'.
            Janela.Responde(() => Janela.Clica(tela, "menuFormatoSpeed_Click"));
            Assert.StartsWith("<NFe", File.ReadAllText(Path.Combine(dir, nota.Substring(1) + ".xml")));
        }

        [Fact]
        public void ImpIntervaloQueuesReprinting()
        {
            string nota = Nota(900007, 100);
            Seleciona(nota);
            var msgs = Janela.Responde(() => Janela.Clica(tela, "btnImprimirIntervaloNotas_Click"));
            Assert.Contains("1 notas enviadas para impressão!", msgs);
            // Nota set a print date. Queuing for reprint clears it back to NULL.
            Assert.Equal(DBNull.Value, Harness.Query("SELECT DATA_IMPRESSAO FROM NOTAS WHERE IDNOTA = ?", nota)[0][0]);
        }

        [Fact]
        public void EnviarNotaQueuesTheMailOfAnNfce()
        {
            string nota = Nota(900008, 100, "65");
            // The model 65 note is only listed with the NFC-e type chosen.
            Janela.Campo<RadioButton>(tela, "rbNFCE").Checked = true;
            Seleciona(nota);
            // The mail handler's input box is answered with the address, which ends up in the mail
            // queue.
            var msgs = Janela.Responde(() => Janela.Clica(tela, "btnEnviaNotaMail_Click"), "cliente@example.com");
            Assert.Contains("A Nota será enviada automaticamente", msgs);
            Assert.Equal("cliente@example.com", Harness.Query("SELECT EMAIL FROM EMAIL_NOTAS WHERE IDNOTA = ?", nota)[0][0].ToString());
            // Dispose only clears NOTAS, so the queue row is removed here.
            Harness.Exec("DELETE FROM EMAIL_NOTAS WHERE IDNOTA = ?", nota);
        }

        [Fact]
        public void MarcaEDesmarcaTodas()
        {
            // Two notes with number 900009, one per model, both listed by the search below.
            Nota(900009, 100);
            Nota(900009, 100, "65");
            ListView l = Procura("000900009");
            Janela.Clica(tela, "btnMarkAllNfe_Click");
            // Marking all checks every listed row, here two.
            Assert.Equal(2, l.CheckedItems.Count);
            Janela.Clica(tela, "btnUmarkAllNfe_Click");
            Assert.Equal(0, l.CheckedItems.Count);
        }

        [Fact]
        public void ColumnClickSortsAndCopyKeyTakesTheBareKey()
        {
            Nota(900020, 100);
            string b = Nota(900021, 204);
            // "00090002" matches the keys of both 900020 and 900021.
            ListView l = Procura("00090002");
            // Column 4 is the status. The first click puts "100" first; the second click reverses
            // the order, so the 204 note leads.
            Janela.Clica(tela, "lstNotas_ColumnClick", new ColumnClickEventArgs(4));
            Assert.Equal("100", l.Items[0].SubItems[4].Text.Trim());
            Janela.Clica(tela, "lstNotas_ColumnClick", new ColumnClickEventArgs(4));
            Assert.Equal(b, l.Items[0].Text);

            l.Items[0].Selected = true;
            Janela.Clica(tela, "copiarChaveDaNotaToolStripMenuItem_Click");
            // The copied key is the id without the "#NFe" prefix, so Substring(4).
            Assert.Equal(b.Substring(4), Clipboard.GetText());
        }

        [Fact]
        public void ConfiguracoesDeSistemaOpenOnlyForAdmins()
        {
            Form visto = null;
            Janela.Responde(() => Janela.Clica(tela, "configuraçõesToolStripMenuItem_Click"), olha: f => visto = f);
            Assert.IsType<fLocalizadorDanfePrincipal>(visto);

            // The profile is changed in place, so the same click must now be refused with a
            // message.
            fLogin.perfil.tipo = "usuario";
            var msgs = Janela.Responde(() => Janela.Clica(tela, "configuraçõesToolStripMenuItem_Click"));
            Assert.Contains("Somente administradores podem acessar este módulo!", msgs);
        }

        [Fact]
        public void ConfiguracoesDeDanfeStartsTheDanfeSettings()
        {
            // The DANFE settings are opened through the same program, and their log lines contain
            // "configurar".
            int antes = LinhasLog("configurar");
            Janela.Clica(tela, "configuraçõesDeDanfeToolStripMenuItem_Click");
            Assert.True(Espera(() => LinhasLog("configurar") > antes));
        }

        [Fact]
        public void CorrecoesDeContigenciaMarksTheCheckedNotesForCancelling()
        {
            // The same number twice: a normal note, and one with emission type '6'. Only the
            // second is expected in the corrections window.
            string normal = Nota(900012, 100), contingencia = Nota(900012, 100, "55", '6');
            const string motivo = "Nota emitida em contingencia em duplicidade";
            List<string> listadas = null;
            // The input box opened by this menu is answered with this text before the window
            // appears.
            var msgs = Janela.Responde(() => Janela.Clica(tela, "correçõesDeContigênciaToolStripMenuItem_Click"), "SENHA_RESTRITA", f =>
            {
                ListView l = Janela.Campo<ListView>(f, "lstNotas");
                listadas = l.Items.Cast<ListViewItem>().Select(i => i.Text).ToList();
                // Only the contingency note is checked before Corrigir is clicked.
                l.Items.Cast<ListViewItem>().First(i => i.Text == contingencia).Checked = true;
                Janela.Campo<TextBox>(f, "eJustificativa").Text = motivo;
                Janela.Clica(f, "btnCorrigir_Click");
            });
            Assert.Contains(contingencia, listadas);
            Assert.DoesNotContain(normal, listadas);
            Assert.Contains("1 notas enviadas para cancelamento!", msgs);
            var row = Harness.Query("SELECT CSTAT, XMOTIVO FROM NOTAS WHERE IDNOTA = ?", contingencia)[0];
            // Correcting stores status 8888 and the typed justification as the reason.
            Assert.Equal("8888", row["CSTAT"].ToString());
            Assert.Equal(motivo, row["XMOTIVO"].ToString());
            Harness.Exec("DELETE FROM NOTAS WHERE IDNOTA = ?", contingencia);
        }

        [Fact]
        public void CartaDeCorrecaoSearchesShowsMailsAndValidatesTheLetter()
        {
            // A note authorised and a correction letter registered through the mail tests'
            // helpers. The letter's text is replaced further down.
            string chave = ServiceMailTests.Autoriza(), evento = ServiceMailTests.Carta(chave, "R3MON CORRIGE O NOME DO PRODUTO DA NOTA UM");
            int achadas = -1;
            string erros = null;
            var janelas = new List<Form>();
            var msgs = Janela.Responde(() => Janela.Clica(tela, "visualizarToolStripMenuItem_Click"), "cce@example.com", f =>
            {
                // The error window from the second validation is captured. Other windows, such as
                // the XML viewer, are kept in order in janelas.
                if (f is fVisualizaErrosSchema) erros = Janela.Campo<TextBox>(f, "eErros").Text;
                if (!(f is fVisualizaCCe)) { janelas.Add(f); return; }
                Janela.Campo<CheckBox>(f, "chkIdCCe").Checked = true;
                // The letter is searched by the bare key.
                Janela.Campo<TextBox>(f, "eIdCCe").Text = chave;
                Janela.Clica(f, "btnProcurar_Click");
                ListView l = Janela.Campo<ListView>(f, "lstNotas");
                achadas = l.Items.Count;
                l.Items[0].Selected = true;
                Janela.Clica(f, "btnVisualizarNota_Click");
                // The mail input box is answered with the address given to Responde. The letter is
                // then queued under the note's "#NFe" id.
                Janela.Clica(f, "btnEnviaNotaMail_Click");
                Janela.Campo<Button>(f, "btnValidaSchema").PerformClick();
                // The same letter with a correction shorter than the schema's 15 characters.
                Harness.Exec("UPDATE CARTA_CORRECAO SET XMLASSINADO = REPLACE(XMLASSINADO, ?, 'curta') WHERE IDNOTA = ?", "R3MON CORRIGE O NOME DO PRODUTO DA NOTA UM", chave);
                Janela.Clica(f, "btnProcurar_Click");
                l.Items[0].Selected = true;
                // Validating the shortened letter opens the error window instead of a message box.
                Janela.Campo<Button>(f, "btnValidaSchema").PerformClick();
            });
            Assert.Equal(1, achadas);
            Assert.IsType<fVisualizaXml>(janelas[0]);
            Assert.Equal(evento, janelas[0].Text);
            // Exactly one "Schema Válido": the first validation passed and the second did not.
            Assert.Single(msgs, "Schema Válido");
            Assert.Contains("xCorrecao", erros);
            Assert.Contains("A CCe será enviada automaticamente", msgs);
            Assert.Equal("cce@example.com", Harness.Query("SELECT EMAIL FROM EMAIL_NOTAS WHERE IDNOTA = ?", "#NFe" + chave)[0][0].ToString());
            Harness.Exec("DELETE FROM EMAIL_NOTAS WHERE IDNOTA = ?", "#NFe" + chave);
            // These rows use the letter's own key, outside Dispose's pattern, so they are deleted
            // here.
            Harness.Exec("DELETE FROM CARTA_CORRECAO WHERE IDNOTA = ?", chave);
            Harness.Exec("DELETE FROM NOTAS WHERE IDNOTA = ?", "#NFe" + chave);
        }

        [Fact]
        public void ImprimirNotaPreviewsAnIssuedNfse()
        {
            // An NFS-e issued by the service tests. Its id is "#NFs" followed by the batch number.
            string nota = "#NFs" + ServiceDestinadasTests.Nfse();
            // An NFS-e's IDNOTA holds no CNPJ: a user limited to the company's CNPJ would not list it.
            fLogin.perfil.cnpjs = "";
            Janela.Campo<RadioButton>(tela, "rbNFS").Checked = true;
            Seleciona(nota);
            var msgs = Janela.Responde(() => Janela.Clica(tela, "btnImprimir_Click"));
            // No message box means the preview opened without an error.
            Assert.Empty(msgs);
        }

        [Fact]
        public void UltimosNsuShowsTheCompanysLastNsu()
        {
            // The current row is saved so that the finally block can restore it or remove the
            // inserted one.
            var antes = Harness.Query("SELECT ultnsu FROM cnpjnsu WHERE cnpj = ?", Harness.Cnpj);
            if (antes.Length == 0) Harness.Exec("INSERT INTO cnpjnsu (cnpj, ultnsu) VALUES (?, '')", Harness.Cnpj);
            Harness.Exec("UPDATE cnpjnsu SET ultnsu = '000000000000777' WHERE cnpj = ?", Harness.Cnpj);
            try
            {
                ListViewItem linha = null;
                Janela.Responde(() => Janela.Clica(tela, "ultimosNSUToolStripMenuItem_Click"), olha: f =>
                    linha = Janela.Campo<ListView>(f, "lstNSU").Items.Cast<ListViewItem>().First(i => i.Text == Harness.Cnpj));
                Assert.Equal("000000000000777", linha.SubItems[2].Text);
            }
            finally
            {
                if (antes.Length == 0) Harness.Exec("DELETE FROM cnpjnsu WHERE cnpj = ?", Harness.Cnpj);
                else Harness.Exec("UPDATE cnpjnsu SET ultnsu = ? WHERE cnpj = ?", antes[0][0].ToString(), Harness.Cnpj);
            }
        }

        [Fact]
        public void ListagemRecordsTheManifestationAndSavesTheDownloadedNote()
        {
            // A 44-digit key of another issuer, with its summary inserted directly.
            // csitconfemcurso starts at -1 and a downloaded nfeProc is already stored.
            string chave = "35240199999999000191550010000123451123456789";
            Harness.Exec("DELETE FROM resnfe WHERE chnfe = ?", chave);
            Harness.Exec("INSERT INTO resnfe (cnpj, chnfe, cpf_cnpj, xnome, csitconf, csitconfemcurso, procnfedownload) VALUES (?,?,?,?,0,-1,?)",
                Harness.Cnpj, chave, "99999999000191", "FORNECEDOR TESTE", "<nfeProc versao=\"4.00\"><NFe/><protNFe/></nfeProc>");
            string dir = Path.Combine(Harness.Run, "monitor-destinadas");
            bool aberta = false;
            var msgs = Janela.Responde(() => Janela.Clica(tela, "listagemToolStripMenuItem_Click"), olha: f =>
            {
                // The opened window must be the instance held in the static fc_ field.
                aberta = f == fManifestacaoDestinatario.fc_;
                Janela.Campo<ListView>(f, "lstNotas").Items.Cast<ListViewItem>().First(i => i.Text == chave).Checked = true;
                // Index 3 in the manifestation combo is stored as csitconfemcurso 4, as checked
                // below.
                Janela.Campo<ComboBox>(f, "cmbManifestacao").SelectedIndex = 3;
                Janela.Clica(f, "btnManifestar_Click");
                Janela.Campo<ListView>(f, "lstNotas").Items.Cast<ListViewItem>().First(i => i.Text == chave).Checked = true;
                Janela.Campo<FolderBrowserDialog>(f, "dirToSave").SelectedPath = dir;
                Janela.Clica(f, "btnSalvaXml_Click");
            });
            Assert.True(aberta);
            Assert.Contains("1 notas enviadas para manifestação!", msgs);
            Assert.Equal("4", Harness.Query("SELECT csitconfemcurso FROM resnfe WHERE chnfe = ?", chave)[0][0].ToString());
            Assert.Contains("1 Notas Salvas!", msgs);
            // Saved as key + "-procNFe.xml" in the folder preset on the dialog.
            Assert.Contains("<nfeProc", File.ReadAllText(Path.Combine(dir, chave + "-procNFe.xml")));
            Harness.Exec("DELETE FROM resnfe WHERE chnfe = ?", chave);
        }

        [Fact]
        public void FilaDeEmailsListsAndClearsTheQueue()
        {
            string nota = Nota(900014, 100);
            // The queue row is inserted directly, so it waits unsent.
            Harness.Exec("INSERT INTO EMAIL_NOTAS (IDNOTA, EMAIL) VALUES (?, 'fila@example.com')", nota);
            string situacao = null;
            var msgs = Janela.Responde(() => Janela.Clica(tela, "filaDeEmailsToolStripMenuItem_Click"), olha: f =>
            {
                ListViewItem i = Janela.Campo<ListView>(f, "lstEmails").Items.Cast<ListViewItem>().First(x => x.Text == nota);
                // Column 3 shows the mail's state.
                situacao = i.SubItems[3].Text;
                i.Checked = true;
                Janela.Clica(f, "btnLimpar_Click");
            });
            Assert.Equal("Aguardando envio", situacao);
            Assert.Contains("1 emails retirados da fila!", msgs);
            Assert.Empty(Harness.Query("SELECT * FROM EMAIL_NOTAS WHERE IDNOTA = ?", nota));
        }

        [Fact]
        public void UsuariosOpensTheUsersWindow()
        {
            List<string> usuarios = null;
            Janela.Responde(() => Janela.Clica(tela, "listagemToolStripMenuItem1_Click"), olha: f =>
                usuarios = Janela.Campo<ListBox>(f, "lstUsuarios").Items.Cast<string>().ToList());
            // The users window lists logins; the admin used by the constructor must be among them.
            Assert.Contains("admin", usuarios);
        }
    }
}
