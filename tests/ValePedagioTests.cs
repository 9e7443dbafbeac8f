/*
 * Tests the toll-voucher list and its purchase, cancellation and vehicle-change windows, plus the
 * manifest editor's voucher button. Compra buys a voucher from ValePedagioProvider and writes its
 * row with a chosen date. Lista opens fListaValePedagio with a text filter and an optional date
 * filter, and Linhas reads the grid's bound table so rows can be checked after each action.
 * Dialogs that an action opens are answered in the order listed to Janelas.Executa, and Dispose
 * calls MdfeEditorTests.Remover after every test.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalsaTo;
using JalsaTo.cls_Manifesto;
using JalsaTo.VLoe;
using ValePedagioFornecedor;
using Xunit;

namespace Tests
{
    /// <summary>The toll-voucher module (menu Velo) and the editor's voucher button, against the database and the provider's stand-in.</summary>
    public class ValePedagioTests : IDisposable
    {
        public void Dispose() { MdfeEditorTests.Remover(); }

        static string Placa()
        {
            // Ticks / 10000 gives milliseconds, cut to the last five digits: 123456789 ms gives
            // VP56789, so plates repeat only every 100 s.
            return "VP" + (DateTime.Now.Ticks / 10000 % 100000).ToString("D5");
        }

        static string Compra(string placa, DateTime data)
        {
            // The provider supplies only the purchase id; the row is inserted here so the test can
            // choose its purchase date.
            string id = ValePedagioProvider.comprar(Harness.Cnpj, "SP", "CAMPINAS", "GO", "GOIÂNIA", placa, 85.5m).idCompra;
            Harness.Exec("INSERT INTO vale_pedagio (cnpj, datacompra, idcompra, uforigem, municipioorigem, ufdestino, municipiodestino, placa, " +
                "valorcompra, status) VALUES (?, ?, ?, 'SP', 'CAMPINAS', 'GO', 'GOIÂNIA', ?, 85.5, 'COMPRADA')", Harness.Cnpj, data, id, placa);
            return id;
        }

        static fListaValePedagio Lista(string filtro, bool porData)
        {
            var l = new fListaValePedagio();
            // Checking chkDataEnvio limits the search by date; the tests below filter by plate or
            // by purchase id.
            Janelas.Campo<CheckBox>(l, "chkDataEnvio").Checked = porData;
            Janelas.Campo<TextBox>(l, "eFiltro").Text = filtro;
            Janelas.Clica(l, "btnProcurar_Click");
            return l;
        }

        static DataRow[] Linhas(fListaValePedagio l)
        {
            // Rows come from the DataTable bound to gridCompras, not from the grid's displayed
            // rows.
            return ((DataTable)Janelas.Campo<DataGridView>(l, "gridCompras").DataSource).Rows.Cast<DataRow>().ToArray();
        }

        /// <summary>Lists one purchase, shown, with its row selected.</summary>
        static fListaValePedagio Selecionada(string id)
        {
            // Filtering by the provider's id with the date filter on leaves the single purchase
            // dated now.
            var l = Lista(id, true);
            l.Show();
            Application.DoEvents();
            Janelas.Campo<DataGridView>(l, "gridCompras").Rows[0].Selected = true;
            return l;
        }

        [Fact]
        public void ProcurarFiltersByDateAndText()
        {
            string placa = Placa();
            string hoje = Compra(placa, DateTime.Now), antiga = Compra(placa, DateTime.Now.AddDays(-10));
            // Without the date filter both purchases of the plate come back, the 10-day-old one
            // first; with it, only today's remains.
            Assert.Equal(new[] { antiga, hoje }, Linhas(Lista(placa, false)).Select(r => r["idcompra"].ToString()));
            Assert.Equal(new[] { hoje }, Linhas(Lista(placa, true)).Select(r => r["idcompra"].ToString()));
        }

        [Fact]
        public void NovaRotaBuysTheVoucherAndListsIt()
        {
            string placa = Placa();
            var l = Lista(placa, true);
            // The expected dialogs in order are the company choice, the route form, and then an OK
            // on the message containing comprado.
            Janelas.Executa(() => Janelas.Clica(l, "btnNovaRota_Click"),
                ("fSelecionaEmpresa", f => Janelas.Clica(f, "btnOk_Click")),
                ("fMontaRotaVloe", f =>
                {
                    Assert.Equal(Harness.Cnpj, Janelas.Campo<TextBox>(f, "eCNPJ").Text);
                    Janelas.Escolhe(f, "cmbUFOrigem", "SP");
                    Janelas.Escolhe(f, "cmbMunOrigem", "CAMPINAS");
                    Janelas.Escolhe(f, "cmbUFDestino", "GO");
                    Janelas.Escolhe(f, "cmbMunDestino", "GOIÂNIA");
                    Janelas.Campo<ComboBox>(f, "cmbPlaca").Text = placa;
                    Janelas.Campo<TextBox>(f, "eValor").Text = "85";
                    Janelas.Clica(f, "btnComprar_Click");
                }),
                Janelas.Mensagem(DialogResult.OK, "comprado"));
            DataRow r = Linhas(l).Single();
            Assert.Equal("COMPRADA", r["status"]);
            // The typed 85 is stored as the purchase value.
            Assert.Equal(85.0, Convert.ToDouble(r["valorcompra"]));
            Assert.Equal("GOIÂNIA", r["municipiodestino"]);
        }

        [Fact]
        public void CancelarRotaAsksFirstThenCancelsThePurchase()
        {
            string id = Compra(Placa(), DateTime.Now);
            var l = Selecionada(id);
            // The confirmation containing the id is answered Yes, and then the cancel form is
            // confirmed.
            Janelas.Executa(() => Janelas.Clica(l, "btnCancelaVale_Click"),
                Janelas.Mensagem(DialogResult.Yes, id), ("fCancelaRotaVloe", f => Janelas.Clica(f, "btnOk_Click")));
            Assert.Equal("CANCELADA", Linhas(l).Single()["status"]);
            l.Close();
        }

        [Fact]
        public void AlterarVeiculoMovesThePurchaseToTheNewPlate()
        {
            string id = Compra(Placa(), DateTime.Now), nova = Placa();
            var l = Selecionada(id);
            Janelas.Executa(() => Janelas.Clica(l, "btnAlterarVeiculo_Click"), ("fAlteraVeiculoRotaVloe", f =>
            {
                Janelas.Campo<ComboBox>(f, "cmbPlaca").Text = nova;
                Janelas.Clica(f, "btnOk_Click");
            }));
            DataRow r = Linhas(l).Single();
            Assert.Equal(nova, r["placa"]);
            Assert.Equal("VEICULO ALTERADO", r["status"]);
            l.Close();
        }

        [Fact]
        public void ManifestButtonBuysTheVoucherOfItsRouteAndListsIt()
        {
            string chave = MdfeEditorTests.Preparar();
            // The static CNPJ is set before the new manifest is started and the editor loaded.
            fAdicionaNotas.cnpj_ = Harness.Cnpj;
            MDFE.novoMDFE();
            var editor = new fMontaManifesto();
            editor.carregaTodoManifesto();
            Janelas.Escolhe(editor, "cmbUFCarrega", "SP");
            Janelas.Escolhe(editor, "cmbMunCarrega", "Campinas");
            Janelas.Clica(editor, "btnAddCarrega_Click");
            // The first step from MdfeEditorTests.Passos answers the note-adding dialog for the
            // prepared key.
            Janelas.Executa(() => Janelas.Clica(editor, "btnAddNFe_Click"), MdfeEditorTests.Passos(chave)[0]);
            Janelas.Escolhe(editor, "cmbVeiculo", "CAMINHAO TESTE - TST1234");
            Janelas.Executa(() => Janelas.Clica(editor, "button1_Click"),
                ("fMontaRotaVloe", f =>
                {
                    // The destination UF and plate come already filled from the manifest; only the
                    // value is typed.
                    Assert.Equal("GO", Janelas.Campo<ComboBox>(f, "cmbUFDestino").Text);
                    Assert.Equal("TST1234", Janelas.Campo<ComboBox>(f, "cmbPlaca").Text);
                    Janelas.Campo<TextBox>(f, "eValor").Text = "120";
                    Janelas.Clica(f, "btnComprar_Click");
                }),
                Janelas.Mensagem(DialogResult.OK, "comprado"));
            // The voucher id is the second column of the only entry the editor lists after the
            // purchase.
            string id = Janelas.Campo<ListView>(editor, "lstVales").Items.Cast<ListViewItem>().Single().SubItems[1].Text;
            DataRow r = Linhas(Lista(id, true)).Single();
            Assert.Equal("TST1234", r["placa"]);
            // Cities are compared in upper case because the editor picked Campinas in mixed case.
            Assert.Equal("CAMPINAS", r["municipioorigem"].ToString().ToUpper());
            Assert.Equal("GOIÂNIA", r["municipiodestino"].ToString().ToUpper());
            Assert.Equal(120.0, Convert.ToDouble(r["valorcompra"]));
        }
    }
}
