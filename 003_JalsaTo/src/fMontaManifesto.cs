using ArtNFe;
using BraroLio;
using System;
using System.Net.Http;
using System.Windows.Forms;
using brilaDor;

namespace JalsaTo
{
    public partial class fMontaManifesto : Form
    {
        private void button1_Click(object sender, EventArgs e)
        {
            Municipios[] m = cls_Manifesto.MDFE.mdf.getArrayMunicipioCarregamento();
            Municipios[] n = cls_Manifesto.MDFE.mdf.getArrayMunicipioDescarregamento();
            // Only the first loading and unloading towns prefill the dialog; an empty list passes
            // null for state and town.
            ArtVloe.fMontaRotaVloe monta = new ArtVloe.fMontaRotaVloe(eCNPJEmitente.Text, m.Length > 0 ? m[0].UF : null, m.Length > 0 ? m[0].xMun : null, n.Length > 0 ? n[0].UF : null, n.Length > 0 ? n[0].xMun : null, cls_Manifesto.MDFE.mdf.getVeiculo());
            monta.ShowDialog();
            // ShowDialog blocks until closed, so the list is re-read afterwards to show vouchers
            // added there.
            listaValePedagio(cls_Manifesto.MDFE.mdf.getArrayValePedagio());
        }

        private void tabPageMDFe_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
