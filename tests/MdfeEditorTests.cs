/*
 * Drives the MDF-e editor fMontaManifesto and the main window fMdfePrincipal as a user would,
 * reaching their private controls and handlers through reflection, against the shared database.
 * Janelas runs a job on the test thread while WinForms timers answer each modal window it opens,
 * matching the windows in order against a list of steps. Preparar seeds a vehicle, a driver, a
 * trailer and an NF-e note; Preencher fills and saves the editor; Rascunho builds a draft from
 * these; Lista finds the draft in the main window. Enviado runs one pass of the sending thread
 * until the row's cstat reads 103. Each test's notes are deleted in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BraroLio;
using JalsaTo;
using JalsaTo.cls_Manifesto;
using WeldeRen.MDF;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs a window's handler and answers the modal windows it opens, each step on the next one,
    /// in order; an unexpected window fails the test instead of waiting for a click.
    /// </summary>
    static class Janelas
    {
        /// <summary>
        /// The job runs on this thread, and the modal windows it opens run their own message loops,
        /// which is where the timers tick. Each step is a window type name paired with an action on
        /// that window.
        /// </summary>
        public static void Executa(Action job, params (string tipo, Action<Form> passo)[] passos)
        {
            // k is the index of the next unused step, and erro keeps the first failure.
            int k = 0;
            Exception erro = null;
            // Windows already handled are skipped, so a window still open while its step runs is
            // not answered twice by the outer or nested timers.
            var vistos = new HashSet<Form>();
            EventHandler tick = null;
            tick = (s, e) =>
            {
                // Application.OpenForms lists windows in the order they opened, so LastOrDefault
                // picks the newest modal window that has not been handled yet.
                Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Visible && x.Modal && !vistos.Contains(x));
                if (f == null) return;
                vistos.Add(f);
                // A timer does not tick again while its handler waits in a modal window: the step's own windows need another.
                var dentro = new Timer { Interval = 100 };
                dentro.Tick += tick;
                dentro.Start();
                try
                {
                    // A window beyond the last step, or of a different type than the next step,
                    // counts as a failure; the catch records it and closes the window so the job
                    // can go on.
                    if (k >= passos.Length || f.GetType().Name != passos[k].tipo)
                        throw new Exception("janela inesperada: " + f.GetType().Name + " " + f.Text + " " + Mensagem(f));
                    // k is increased before the step runs, so a window the step itself opens (a
                    // message after its OK click) is matched against the following step.
                    passos[k++].passo(f);
                }
                catch (Exception ex)
                {
                    // Only the first error is kept, since later ones usually follow from it.
                    erro = erro ?? ex;
                    // Closing the window returns control from its ShowDialog, so the job does not
                    // stay stuck in that window.
                    f.Close();
                }
                finally
                {
                    // The nested timer only serves windows opened during this step, and it stops
                    // once the step returns.
                    dentro.Dispose();
                }
            };
            var timer = new Timer { Interval = 100 };
            timer.Tick += tick;
            timer.Start();
            // A window nobody answers is closed after 30 s, so that the test fails instead of hanging.
            var limite = new Timer { Interval = 30000 };
            // Closes the windows innermost first (the reverse of their opening order), so each
            // ShowDialog returns to the window below it.
            limite.Tick += (s, e) =>
            {
                erro = erro ?? new Exception("janela sem resposta");
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(x => x.Visible && x.Modal).Reverse().ToList()) f.Close();
            };
            limite.Start();
            try { job(); }
            finally { timer.Dispose(); limite.Dispose(); }
            // Wrapped with the first error as its inner exception, so its stack trace stays
            // visible.
            if (erro != null) throw new Exception(erro.Message, erro);
            // Every step must have been used; a window that never opened fails here.
            Assert.Equal(passos.Length, k);
        }

        /// <summary>
        /// The step answers the next MessageBoxForm. The empty default for contem matches any text,
        /// and setting DialogResult closes the modal window with that answer.
        /// </summary>
        public static (string, Action<Form>) Mensagem(DialogResult resposta, string contem = "")
        {
            return ("MessageBoxForm", f => { Assert.Contains(contem, Mensagem(f)); f.DialogResult = resposta; });
        }

        /// <summary>
        /// Reads the message's private text field; a window without that field gives "", so error
        /// reports about other windows simply carry no text.
        /// </summary>
        static string Mensagem(Form f)
        {
            return f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f) as string ?? "";
        }

        /// <summary>
        /// Walks up the base types because reflection does not return private fields that a base
        /// class declares; throws MissingFieldException when no level has the field.
        /// </summary>
        public static T Campo<T>(object o, string nome)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(nome, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (f != null) return (T)f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, nome);
        }

        /// <summary>Calls a handler (or a method without arguments) of the window, as its button does.</summary>
        public static void Clica(object o, string metodo)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                // DeclaredOnly makes each type level be searched once, so the most derived
                // declaration of the name is the one called.
                MethodInfo m = t.GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (m == null) continue;
                // Handlers get (null, EventArgs.Empty) and methods without parameters get no
                // arguments. The handler's own exception is rethrown instead of the reflection
                // wrapper.
                try { m.Invoke(o, m.GetParameters().Length == 0 ? null : new object[] { null, EventArgs.Empty }); }
                catch (TargetInvocationException ex) { throw ex.InnerException; }
                return;
            }
            throw new MissingMethodException(o.GetType().Name, metodo);
        }

        public static void Escolhe(object o, string combo, string texto)
        {
            ComboBox c = Campo<ComboBox>(o, combo);
            // FindStringExact returns -1 when no item matches, which clears the selection; the
            // assert then fails and names the combo and the text.
            c.SelectedIndex = c.FindStringExact(texto);
            Assert.True(c.SelectedIndex >= 0, combo + ": " + texto);
        }
    }

    /// <summary>
    /// xUnit creates one instance per test and calls Dispose after it, which deletes the notes that
    /// test seeded.
    /// </summary>
    public class MdfeEditorTests : IDisposable
    {
        /// <summary>The notes Preparar wrote, which 004's printing and the storage backup would stop at: each test removes them.</summary>
        static readonly List<string> notas = new List<string>();

        /// <summary>
        /// Deletes each recorded note by its stored id, "#NFe" plus the key, then empties the list
        /// for the next test.
        /// </summary>
        public static void Remover()
        {
            foreach (string n in notas) Harness.Exec("DELETE FROM notas WHERE idnota = ?", "#NFe" + n);
            notas.Clear();
        }

        public void Dispose() { Remover(); }

        /// <summary>The registry rows a manifest draws on, and an NF-e of the company bound for Goiânia; returns its key.</summary>
        public static string Preparar()
        {
            // Each registry row is deleted before it is inserted, so reruns do not add duplicates.
            Harness.Exec("DELETE FROM veiculos WHERE placa = 'TST1234'");
            Harness.Exec("INSERT INTO veiculos (nome, placa, tara, tprod, tpcar, uf) VALUES ('CAMINHAO TESTE', 'TST1234', 8000, '03', '02', 'SP')");
            Harness.Exec("DELETE FROM condutores WHERE cpf = '12345678909'");
            Harness.Exec("INSERT INTO condutores (nome, cpf) VALUES ('JOAO DA SILVA', '12345678909')");
            Harness.Exec("DELETE FROM reboques WHERE placa = 'RBQ4321'");
            Harness.Exec("INSERT INTO reboques (placa, tara, capkg, tpcar, uf) VALUES ('RBQ4321', 5000, 25000, '02', 'SP')");
            // Joins "35", yyMM, the company CNPJ, "55001", nine random digits, "1" and HHmmssff
            // into 43 digits (2+4+14+5+9+1+8); at 14:05:09.37, for example, the last eight digits
            // are 14050937. The random part and the time keep keys from different calls apart.
            string chave = "35" + DateTime.Now.ToString("yyMM") + Harness.Cnpj + "55001" + new Random().Next(1, 999999999).ToString("D9") + "1" + DateTime.Now.ToString("HHmmssff");
            // MDFE.digito computes the check digit, which is appended to the key.
            chave += MDFE.digito(chave);
            // The key is recorded before the insert, so Dispose removes the note even if a later
            // step fails.
            notas.Add(chave);
            // The note carries the values the first test expects in the signed manifest:
            // destination municipality 5208707 Goiânia, vNF 1500.00 as vCarga, and pesoB 120.500
            // as qCarga 120.5000. Its emitter is Harness.Cnpj.
            Harness.Exec("INSERT INTO notas (idnota, xmlnota, cstat) VALUES (?, ?, 100)", "#NFe" + chave,
                "<NFe xmlns=\"http://www.portalfiscal.inf.br/nfe\"><infNFe Id=\"NFe" + chave + "\" versao=\"4.00\"><emit><CNPJ>" + Harness.Cnpj + "</CNPJ></emit>" +
                "<dest><CNPJ>99888777000166</CNPJ><enderDest><xLgr>AV GOIAS</xLgr><nro>1</nro><xBairro>SETOR CENTRAL</xBairro><cMun>5208707</cMun>" +
                "<xMun>Goiânia</xMun><UF>GO</UF></enderDest></dest><total><ICMSTot><vNF>1500.00</vNF></ICMSTot></total>" +
                "<transp><vol><pesoB>120.500</pesoB></vol></transp></infNFe></NFe>");
            return chave;
        }

        /// <summary>Fills the editor as a user does, adds the note through its dialog and saves; answers need the two dialogs of Passos.</summary>
        public static void Preencher(fMontaManifesto f)
        {
            // The test for sent manifests later expects this IE back in the read-only editor.
            Janelas.Campo<TextBox>(f, "eIE").Text = "123456789012";
            Janelas.Campo<TextBox>(f, "eRazao").Text = "EMPRESA TESTE LTDA";
            Janelas.Campo<TextBox>(f, "eLogradouro").Text = "RUA DAS FLORES";
            Janelas.Campo<TextBox>(f, "eNumero").Text = "100";
            Janelas.Campo<TextBox>(f, "eBairro").Text = "CENTRO";
            Janelas.Escolhe(f, "cmbUFEmit", "SP");
            Janelas.Escolhe(f, "cmbMunEmit", "São Paulo");
            Janelas.Escolhe(f, "cmbUFCarrega", "SP");
            Janelas.Escolhe(f, "cmbMunCarrega", "Campinas");
            // Adds Campinas (SP), chosen just above, as a loading municipality.
            Janelas.Clica(f, "btnAddCarrega_Click");
            Janelas.Campo<TextBox>(f, "ePercurso").Text = "MG";
            // Opens the fAdicionaNotas dialog, which the first step of Passos answers with the
            // note's key.
            Janelas.Clica(f, "btnAddNFe_Click");
            Janelas.Escolhe(f, "cmbVeiculo", "CAMINHAO TESTE - TST1234");
            Janelas.Escolhe(f, "cmbCondutor", "JOAO DA SILVA");
            Janelas.Clica(f, "btnAddCondutor_Click");
            Janelas.Escolhe(f, "cmbReboque", "RBQ4321");
            Janelas.Clica(f, "btnAddReboque_Click");
            // The save ends with a message containing "gravado", which the second step of Passos
            // answers.
            Janelas.Clica(f, "btnSalvar_Click");
        }

        /// <summary>
        /// The two steps must stay in the order in which Preencher opens these windows.
        /// </summary>
        public static (string, Action<Form>)[] Passos(string chave)
        {
            return new[] { ("fAdicionaNotas", (Action<Form>)(a => { Janelas.Campo<TextBox>(a, "eChaves").Text = chave; Janelas.Clica(a, "btnOk_Click"); })),
                Janelas.Mensagem(DialogResult.OK, "gravado") };
        }

        static DataRow Gravado(string chave)
        {
            // The manifest is found through its note key inside the xml column. Single fails when
            // no manifest or more than one contains that key.
            return Harness.Query("SELECT id, cstat, xml, xmlassinado FROM mdfe WHERE xml LIKE ?", "%" + chave + "%").Single();
        }

        /// <summary>A new manifest of the note, filled and saved in the editor as a user does; returns its id.</summary>
        static string Rascunho(string chave)
        {
            // Set to the CNPJ that Preparar used as the note's emitter.
            fAdicionaNotas.cnpj_ = Harness.Cnpj;
            MDFE.novoMDFE();
            var editor = new fMontaManifesto();
            editor.carregaTodoManifesto();
            // Preencher runs as the job, and the steps from Passos answer the windows it opens.
            Janelas.Executa(() => Preencher(editor), Passos(chave));
            return Gravado(chave)["id"].ToString();
        }

        /// <summary>The main window, shown, lists the manifest by its key (Procurar).</summary>
        static fMdfePrincipal Lista(string id)
        {
            // The main window is built here without a login, so the static profile is set to an
            // empty one.
            fLogin.perfil = new PerfilUsr();
            var main = new fMdfePrincipal();
            main.Show();
            Janelas.Campo<CheckBox>(main, "chkId").Checked = true;
            Janelas.Campo<TextBox>(main, "eIdMDF").Text = id;
            Janelas.Clica(main, "btnProcurar_Click");
            // Filtering by the exact id must list exactly one row.
            Assert.Single(Janelas.Campo<ListView>(main, "lstMDF").Items);
            return main;
        }

        static void Enviado(string id)
        {
            // Runs passes of the sending thread until the row's cstat reads 103; RunPass gives up
            // after its default 90 seconds, and the assert then fails.
            Assert.True(Harness.RunPass(ThreadEnviaMDF.initEnviMDF,
                () => Harness.Query("SELECT cstat FROM mdfe WHERE id = ?", id)[0]["cstat"].ToString() == "103"));
        }

        [Fact]
        public void NovoMdfeIsBuiltSavedAndSentByTheService()
        {
            string chave = Preparar();
            var main = new fMdfePrincipal();
            // The new-manifest button opens fSelecionaEmpresa, then the editor. Because k has
            // already moved past the editor's step, the windows that Preencher opens inside it are
            // matched against Passos.
            Janelas.Executa(() => Janelas.Clica(main, "btnNovoMDFe_Click"),
                new[] { ("fSelecionaEmpresa", (Action<Form>)(f => Janelas.Clica(f, "btnOk_Click"))),
                    ("fMontaManifesto", f => Preencher((fMontaManifesto)f)) }.Concat(Passos(chave)).ToArray());
            DataRow row = Gravado(chave);
            // A freshly saved draft has cstat 001.
            Assert.Equal("001", row["cstat"].ToString());
            string id = row["id"].ToString();

            main = Lista(id);
            ListViewItem li = Janelas.Campo<ListView>(main, "lstMDF").Items[0];
            li.Checked = true;
            // Enviar acts on the checked rows: it asks for confirmation (Yes), then reports a text
            // containing "1 MDFe".
            Janelas.Executa(() => Janelas.Clica(main, "btnEnviarMDF_Click"), Janelas.Mensagem(DialogResult.Yes), Janelas.Mensagem(DialogResult.OK, "1 MDFe"));
            Enviado(id);
            // Validation acts on the selected row, not the checked one.
            li.Selected = true;
            Janelas.Executa(() => Janelas.Clica(main, "btnValidaMDFe_Click"), Janelas.Mensagem(DialogResult.OK, "Schema Válido"));
            main.Close();
            string xml = Gravado(chave)["xmlassinado"].ToString();
            // The unloading municipality and the note key come from the note's destination; the
            // totals come from vNF and pesoB, with qCarga written with four decimals.
            Assert.Contains("<infMunDescarga><cMunDescarga>5208707</cMunDescarga><xMunDescarga>Goiânia</xMunDescarga><infNFe><chNFe>" + chave, xml);
            Assert.Contains("<tot><qNFe>1</qNFe><vCarga>1500.00</vCarga><cUnid>01</cUnid><qCarga>120.5000</qCarga></tot>", xml);
        }

        [Fact]
        public void AbrirMdfeOfADraftKeepsItsHeaderAfterTheDefaultsChange()
        {
            string chave = Preparar();
            string[] antes = { ConfiguracoesMDF.getModelo(), ConfiguracoesMDF.getSerie(), ConfiguracoesMDF.getTipoEmitente(),
                ConfiguracoesMDF.getModalidadeTransporte(), ConfiguracoesMDF.getFormaEmissao() };
            try
            {
                // gravaDados returns null on success. Series 863, emitter type 1 and modal 1 are
                // the defaults in force when the draft is built.
                Assert.Null(ConfiguracoesMDF.gravaDados(antes[0], "863", "1", "1", antes[4]));
                string id = Rascunho(chave);
                // Defaults are changed after the draft exists; the asserts at 500 and 501 expect
                // the draft to keep series 863, emitter type 1 and modal 1.
                Assert.Null(ConfiguracoesMDF.gravaDados(antes[0], "1", "2", "2", antes[4]));

                var main = Lista(id);
                Janelas.Campo<ListView>(main, "lstMDF").Items[0].Selected = true;
                // Editing opens the editor on the draft, and saving it reports a message that
                // contains the manifest id.
                Janelas.Executa(() => Janelas.Clica(main, "btnEditMDF_Click"),
                    ("fMontaManifesto", f => Janelas.Clica(f, "btnSalvar_Click")), Janelas.Mensagem(DialogResult.OK, id));
                main.Close();
                DataRow salvo = Gravado(chave);
                Assert.Equal(id, salvo["id"].ToString());
                Assert.Contains("<tpEmit>1</tpEmit><mod>" + antes[0] + "</mod><serie>863</serie>", salvo["xml"].ToString());
                Assert.Contains("<modal>1</modal>", salvo["xml"].ToString());
            }
            finally
            {
                // The defaults captured before the test are put back even when it fails.
                Assert.Null(ConfiguracoesMDF.gravaDados(antes[0], antes[1], antes[2], antes[3], antes[4]));
            }
        }

        [Fact]
        public void AbrirMdfeOfASentManifestOpensItReadOnly()
        {
            string chave = Preparar();
            string id = Rascunho(chave);
            // Queues the draft for sending without the window, then the service pass sends it.
            Assert.True(dbMDFE.setMDfToEnvio(id));
            Enviado(id);

            var main = Lista(id);
            Janelas.Campo<ListView>(main, "lstMDF").Items[0].Selected = true;
            Janelas.Executa(() => Janelas.Clica(main, "btnEditMDF_Click"), ("fMontaManifesto", f =>
            {
                // A sent manifest opens with save disabled and its fields read-only, but still
                // filled from the stored manifest.
                Assert.False(Janelas.Campo<Button>(f, "btnSalvar").Enabled);
                Assert.True(Janelas.Campo<TextBox>(f, "eIE").ReadOnly);
                Assert.Equal("123456789012", Janelas.Campo<TextBox>(f, "eIE").Text);
                Assert.Equal(chave, Janelas.Campo<ListView>(f, "lstDocumentos").Items[0].SubItems[2].Text);
                Assert.Equal("RBQ4321", Janelas.Campo<ListView>(f, "lstReboques").Items[0].Text);
                f.Close();
            }));
            main.Close();
        }

        [Theory]
        [InlineData("fCadastroCondutores", "condutores", "cpf", "98765432100", "enome=maria teste;ecpf=987.654.321-00")]
        [InlineData("fCadastroVeículo", "veiculos", "placa", "REG1234", "enome=CARRETA REG;eplaca=reg-1234;etara=9000;etprod=03;etpcar=02;euf=GO")]
        [InlineData("fCadastroReboque", "reboques", "placa", "RBR9876", "eplaca=RBR9876;etara=4000;ecapkg=30000;etpcar=03;euf=MG")]
        public void CadastroAddsARowAndListsIt(string janela, string tabela, string chave, string valor, string campos)
        {
            // Removes the row from an earlier run, so Single at 546 finds only this one.
            Harness.Exec("DELETE FROM " + tabela + " WHERE " + chave + " = ?", valor);
            // The window type is looked up by its name inside fCadastro's assembly, under
            // namespace JalsaTo.
            Type tipo = typeof(fCadastro).Assembly.GetType("JalsaTo." + janela);
            var f = (Form)Activator.CreateInstance(tipo);
            foreach (string c in campos.Split(';'))
                f.Controls.Find(c.Split('=')[0], true)[0].Text = c.Split('=')[1];
            Janelas.Clica(f, "btnSalvar_Click");

            // A new instance reads the table through carregaLista, so the row comes from the
            // database and not from the window that saved it.
            var lida = (Form)Activator.CreateInstance(tipo);
            Janelas.Clica(lida, "carregaLista");
            // Stored keys are expected in normalized form: "987.654.321-00" is saved as
            // 98765432100 and "reg-1234" as REG1234.
            DataRow row = ((DataTable)Janelas.Campo<DataGridView>(lida, "grid").DataSource).Rows.Cast<DataRow>().Single(r => r[chave].ToString() == valor);
            // The first column must hold the first field's value upper-cased, for example "maria
            // teste" becomes "MARIA TESTE".
            Assert.Equal(campos.Split(';')[0].Split('=')[1].ToUpper(), row[0].ToString());
        }
    }
}
