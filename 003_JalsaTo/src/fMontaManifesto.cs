/*
 * Lets the user edit the single shared manifest object MDFE.mdf. carregaTodoManifesto copies its
 * emitter, address, route, totals and lists into the controls. The list buttons change the
 * manifest's lists at once and then redraw every ListView through listas and preenche. btnSalvar
 * copies the typed fields back, checks the value and weight, and calls gravar. Combo boxes for
 * state and town are paired by ligaMunicipios, so picking a state reloads that state's towns.
 */
using BraroLio;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using JalsaTo.cls;
using JalsaTo.cls_Manifesto;

namespace JalsaTo
{
    public partial class fMontaManifesto : Form
    {
        private void button1_Click(object sender, EventArgs e)
        {
            // Opens the route form with the first loading and first unloading town. When a list is
            // empty, null is passed for its state and town.
            Municipios[] m = cls_Manifesto.MDFE.mdf.getArrayMunicipioCarregamento();
            Municipios[] n = cls_Manifesto.MDFE.mdf.getArrayMunicipioDescarregamento();
            ArtVloe.fMontaRotaVloe monta = new ArtVloe.fMontaRotaVloe(eCNPJEmitente.Text, m.Length > 0 ? m[0].UF : null, m.Length > 0 ? m[0].xMun : null, n.Length > 0 ? n[0].UF : null, n.Length > 0 ? n[0].xMun : null, cls_Manifesto.MDFE.mdf.getVeiculo());
            monta.ShowDialog();
            // Vouchers are read again from the manifest after the modal dialog closes, so the list
            // shows whatever the manifest holds then.
            listaValePedagio(cls_Manifesto.MDFE.mdf.getArrayValePedagio());
        }

        private void tabPageMDFe_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        // Set while the fields are filled from the manifest, so that the vehicle list does not replace its vehicle.
        private bool carregando_ = false;

        /// <summary>
        /// Fills the registries' lists and the fields from cls_Manifesto.MDFE.mdf. Lists change the
        /// manifest at once; the typed fields go to it on Salvar.
        /// </summary>
        public void carregaTodoManifesto()
        {
            MDFE m = MDFE.mdf;
            carregando_ = true;
            try
            {
                // Any exception in this block is shown as one message. Controls filled before the
                // failure keep their new values, and the finally block always clears carregando_.
                eCNPJEmitente.Text = m.emit.cnpj_;
                eIE.Text = m.emit.ie_;
                eRazao.Text = m.emit.xNome_;
                eFantasia.Text = m.emit.xFant_;
                eLogradouro.Text = m.ender.xLgr_;
                eNumero.Text = m.ender.nro_;
                eComplemento.Text = m.ender.xCpl_;
                eBairro.Text = m.ender.xBairro_;
                eCEP.Text = m.ender.CEP_;
                eFone.Text = m.ender.fone_;
                eEmail.Text = m.ender.email_;
                // The route is shown space-separated. btnSalvar splits it again on spaces, commas
                // and semicolons.
                ePercurso.Text = string.Join(" ", m.percurso);
                eRNTRC.Text = m.RNTRC;
                eInfCpl.Text = m.infCpl;
                // Only "02" selects the second unit. Any other code shows the first, and saving
                // then writes "01".
                cmbUnid.SelectedIndex = m.cUnid == "02" ? 1 : 0;
                // Value is shown with 2 decimals and weight with 4, in the current culture, which
                // is the format totais parses back.
                eVCarga.Text = m.vCarga.ToString("0.00");
                eQCarga.Text = m.qCarga.ToString("0.0000");
                listas();
                // The handlers must be wired and the state lists bound before a state is chosen,
                // or no town list is loaded.
                ligaMunicipios(cmbUFEmit, cmbMunEmit);
                ligaMunicipios(cmbUFCarrega, cmbMunCarrega);
                // Choosing the state fires cmbUF_SelectedIndexChanged, which loads that state's
                // towns. If the name is not found the index is -1, the town source becomes null,
                // and the town search is skipped.
                cmbUFEmit.SelectedIndex = cmbUFEmit.FindStringExact(m.ender.UF_);
                if (cmbMunEmit.DataSource != null)
                {
                    DataView municipios = (DataView)cmbMunEmit.DataSource;
                    int indice = -1;
                    // Linear search of the loaded towns by code text. With no match, -1 leaves no
                    // town selected.
                    for (int i = 0; i < municipios.Count; i++)
                    {
                        if (municipios[i]["CODIGOMUNICIPIO"].ToString() == m.ender.cMun_)
                        {
                            indice = i;
                            break;
                        }
                    }
                    cmbMunEmit.SelectedIndex = indice;
                }
                cmbVeiculo.DisplayMember = "nome";
                cmbVeiculo.ValueMember = "placa";
                // Binding the list fires SelectedIndexChanged while carregando_ is true, so the
                // manifest's vehicle is not overwritten by the first entry.
                cmbVeiculo.DataSource = Veiculos.obterTodosVeiculosConcatNomePlaca();
                List<Veiculos> veiculos = (List<Veiculos>)cmbVeiculo.DataSource;
                int indiceVeiculo = -1;
                // The manifest's vehicle is found by plate. An unknown plate leaves the combo with
                // no selection.
                for (int i = 0; i < veiculos.Count; i++)
                {
                    if (veiculos[i].placa == m.veiculo.placa)
                    {
                        indiceVeiculo = i;
                        break;
                    }
                }
                cmbVeiculo.SelectedIndex = indiceVeiculo;
                cmbCondutor.DisplayMember = "nome";
                // The driver and trailer combos hold query rows. Their add buttons read the
                // columns by these names.
                cmbCondutor.DataSource = Banco.consulta("SELECT nome, cpf FROM condutores ORDER BY nome");
                cmbReboque.DisplayMember = "placa";
                cmbReboque.DataSource = Banco.consulta("SELECT placa, tara, capkg, tpcar, uf FROM reboques ORDER BY placa");
            }
            catch (Exception ex)
            {
                DorvoTo.MessageErro("Erro ao carregar os cadastros do MDFe\n" + ex.Message);
            }
            finally
            {
                carregando_ = false;
            }
        }

        /// <summary>
        /// Read-only: for manifests already queued or answered by the tax authority.
        /// </summary>
        public void setToNotEdit()
        {
            // Only direct children of each tab page are visited. A container there that is not a
            // TextBox, Label or ListView is disabled as a whole.
            foreach (TabPage p in tabPageMDFe.TabPages)
            {
                foreach (Control c in p.Controls)
                {
                    // Text boxes become read-only rather than disabled. Labels and ListViews are
                    // left enabled.
                    if (c is TextBox)
                        ((TextBox)c).ReadOnly = true;
                    else if (!(c is Label) && !(c is ListView))
                        c.Enabled = false;
                }
            }
            // Save is disabled here as well, whether or not it sits on a tab page.
            btnSalvar.Enabled = false;
        }

        private void ligaMunicipios(ComboBox uf, ComboBox mun)
        {
            uf.DisplayMember = "NOMEUF";
            uf.ValueMember = "CODIGOUF";
            // The state list keeps its town list in Tag for cmbUF_SelectedIndexChanged.
            uf.Tag = mun;
            // Attached before DataSource is set, so binding the states already fills the paired
            // town list.
            uf.SelectedIndexChanged += cmbUF_SelectedIndexChanged;
            uf.DataSource = Municipios.ObterListaUFS();
        }

        private void cmbUF_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox uf = (ComboBox)sender;
            ComboBox mun = (ComboBox)uf.Tag;
            // Setting DataSource (to null too) clears DisplayMember and ValueMember, so they follow it.
            mun.DataSource = uf.SelectedIndex < 0 ? null : Municipios.ObterListaMunicipios(uf.SelectedValue.ToString());
            mun.DisplayMember = "NOMEMUNICIPIO";
            mun.ValueMember = "CODIGOMUNICIPIO";
        }

        /// <summary>
        /// Replaces the ListView's rows. Element 0 of each array becomes the item text, and the
        /// rest become subitems in order.
        /// </summary>
        private static void preenche(ListView l, IEnumerable<string[]> linhas)
        {
            l.Items.Clear();
            foreach (string[] s in linhas)
                l.Items.Add(new ListViewItem(s));
        }

        /// <summary>
        /// Rebuilds all five ListViews from the manifest. Every add and remove handler calls it, so
        /// the lists always show the manifest and not their own edits.
        /// </summary>
        private void listas()
        {
            MDFE m = MDFE.mdf;
            List<string[]> carrega = new List<string[]>();
            foreach (Municipios x in m.carregamento)
                carrega.Add(new string[] { x.UF, x.cMun, x.xMun });
            preenche(lstCarrega, carrega);
            List<string[]> documentos = new List<string[]>();
            // One row per document key, repeated with its unloading town. A town with no keys adds
            // no row.
            foreach (Descarga d in m.descarga)
            {
                foreach (string c in d.chaves)
                    documentos.Add(new string[] { d.municipio.UF, d.municipio.xMun, c });
            }
            preenche(lstDocumentos, documentos);
            // Drivers are stored as {name, cpf} arrays and shown as they are.
            preenche(lstCondutores, m.condutores);
            List<string[]> reboques = new List<string[]>();
            foreach (Veiculos r in m.reboques)
                reboques.Add(new string[] { r.placa, r.tara, r.UF });
            preenche(lstReboques, reboques);
            listaValePedagio(m.getArrayValePedagio());
        }

        private void listaValePedagio(ValePedagio[] vales)
        {
            List<string[]> linhas = new List<string[]>();
            foreach (ValePedagio v in vales)
                linhas.Add(new string[] { v.CNPJForn, v.nCompra, v.vValePed.ToString("0.00") });
            preenche(lstVales, linhas);
        }

        private bool totais()
        {
            // Uses & rather than &&, so the weight is parsed and stored even when the value fails.
            // A failed parse stores 0 in that manifest field.
            return decimal.TryParse(eVCarga.Text, out MDFE.mdf.vCarga) & decimal.TryParse(eQCarga.Text, out MDFE.mdf.qCarga);
        }

        private void cmbVeiculo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the user's choice reaches the manifest, not selections made while the form is
            // loading.
            if (!carregando_ && cmbVeiculo.SelectedItem is Veiculos)
                MDFE.mdf.veiculo = (Veiculos)cmbVeiculo.SelectedItem;
        }

        private void btnAddCarrega_Click(object sender, EventArgs e)
        {
            List<Municipios> l = MDFE.mdf.carregamento;
            // With no town selected nothing happens.
            if (cmbMunCarrega.SelectedIndex < 0)
                return;
            // All loading towns are in the manifest's starting state (UFIni).
            if (l.Count > 0 && l[0].UF != cmbUFCarrega.Text)
            {
                DorvoTo.MessageErro("Os municípios de carregamento devem ser da UF " + l[0].UF + "!");
                return;
            }
            string cMun = cmbMunCarrega.SelectedValue.ToString();
            bool existe = false;
            foreach (Municipios x in l)
            {
                if (x.cMun == cMun)
                {
                    existe = true;
                    break;
                }
            }
            // A town code already in the list is skipped silently, but the lists are still
            // redrawn.
            if (!existe)
                l.Add(new Municipios(cmbUFCarrega.Text, cMun, cmbMunCarrega.Text));
            listas();
        }

        private void btnRemCarrega_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem i in lstCarrega.SelectedItems)
            {
                List<Municipios> l = MDFE.mdf.carregamento;
                for (int k = l.Count - 1; k >= 0; k--)
                {
                    // Subitem 1 of a loading row is the town code. Removing backwards keeps the
                    // remaining indices valid.
                    if (l[k].cMun == i.SubItems[1].Text)
                        l.RemoveAt(k);
                }
            }
            listas();
        }

        private void btnAddNFe_Click(object sender, EventArgs e)
        {
            // Puts the typed value and weight into the manifest before the dialog opens. Its
            // result is ignored here.
            totais();
            using (fAdicionaNotas f = new fAdicionaNotas())
                if (f.ShowDialog() == DialogResult.OK)
                {
                    listas();
                    // On OK the totals are shown again from the manifest, replacing what was
                    // typed.
                    eVCarga.Text = MDFE.mdf.vCarga.ToString("0.00");
                    eQCarga.Text = MDFE.mdf.qCarga.ToString("0.0000");
                }
        }

        private void btnRemNFe_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem i in lstDocumentos.SelectedItems)
                MDFE.mdf.removeNFe(i.SubItems[2].Text);
            listas();
        }

        private void btnAddCondutor_Click(object sender, EventArgs e)
        {
            DataRowView r = cmbCondutor.SelectedItem as DataRowView;
            // Adding stops silently with no selected row or once 10 drivers are listed.
            if (r == null || MDFE.mdf.condutores.Count >= 10)
                return;
            foreach (string[] c in MDFE.mdf.condutores)
            {
                // Drivers are unique by CPF, compared as text.
                if (c[1] == r["cpf"].ToString())
                    return;
            }
            MDFE.mdf.condutores.Add(new[] { r["nome"].ToString(), r["cpf"].ToString() });
            listas();
        }

        private void btnRemCondutor_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem i in lstCondutores.SelectedItems)
            {
                List<string[]> l = MDFE.mdf.condutores;
                for (int k = l.Count - 1; k >= 0; k--)
                {
                    if (l[k][1] == i.SubItems[1].Text)
                        l.RemoveAt(k);
                }
            }
            listas();
        }

        private void btnAddReboque_Click(object sender, EventArgs e)
        {
            DataRowView r = cmbReboque.SelectedItem as DataRowView;
            // At most 3 trailers are kept, and a plate already listed is ignored.
            if (r == null || MDFE.mdf.reboques.Count >= 3)
                return;
            foreach (Veiculos x in MDFE.mdf.reboques)
            {
                if (x.placa == r["placa"].ToString())
                    return;
            }
            // Builds a fresh vehicle from the selected row's columns.
            Veiculos v = new Veiculos();
            v.placa = r["placa"].ToString();
            v.tara = r["tara"].ToString();
            v.capKG = r["capkg"].ToString();
            v.tpCar = r["tpcar"].ToString();
            v.UF = r["uf"].ToString();
            MDFE.mdf.reboques.Add(v);
            listas();
        }

        private void btnRemReboque_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem i in lstReboques.SelectedItems)
            {
                List<Veiculos> l = MDFE.mdf.reboques;
                for (int k = l.Count - 1; k >= 0; k--)
                {
                    // The item text is the plate, the first column written by listas.
                    if (l[k].placa == i.Text)
                        l.RemoveAt(k);
                }
            }
            listas();
        }

        private void btnSalvar_Click(object sender, EventArgs e)
        {
            MDFE m = MDFE.mdf;
            // The fields are copied into the manifest before the totals check. On a failed check,
            // the manifest keeps these new values even though nothing is saved.
            m.emit.ie_ = eIE.Text.Trim();
            m.emit.xNome_ = eRazao.Text.Trim();
            m.emit.xFant_ = eFantasia.Text.Trim();
            m.ender.xLgr_ = eLogradouro.Text.Trim();
            m.ender.nro_ = eNumero.Text.Trim();
            m.ender.xCpl_ = eComplemento.Text.Trim();
            m.ender.xBairro_ = eBairro.Text.Trim();
            m.ender.UF_ = cmbUFEmit.Text;
            m.ender.xMun_ = cmbMunEmit.Text;
            // With no town selected the code is saved as an empty string.
            m.ender.cMun_ = cmbMunEmit.SelectedIndex < 0 ? "" : cmbMunEmit.SelectedValue.ToString();
            // Keeps digits only, so "80.010-000" becomes "80010000".
            m.ender.CEP_ = Regex.Replace(eCEP.Text, "[^0-9]", "");
            m.ender.fone_ = Regex.Replace(eFone.Text, "[^0-9]", "");
            m.ender.email_ = eEmail.Text.Trim();
            // Uppercased and split, so "pr, sc;rs" gives PR, SC, RS, and empty pieces are dropped.
            m.percurso = new List<string>(ePercurso.Text.ToUpper().Split(new char[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries));
            m.RNTRC = eRNTRC.Text.Trim();
            m.infCpl = eInfCpl.Text.Trim();
            m.cUnid = cmbUnid.SelectedIndex == 1 ? "02" : "01";
            if (!totais())
            {
                DorvoTo.MessageErro("Informe o valor e o peso da carga!");
                return;
            }
            try
            {
                // When gravar returns false the form stays open with no message here. An exception
                // is shown as its message.
                if (!m.gravar())
                    return;
                DorvoTo.MessageOK("MDFe " + m.id + " gravado!");
                // Setting DialogResult closes the form when it is shown modally.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                DorvoTo.MessageErro(ex.Message);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the components container, then lets the base form dispose the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
