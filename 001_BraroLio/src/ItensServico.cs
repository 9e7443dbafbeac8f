/*
 * Holds five public string fields with no behaviour; each stays null until a caller assigns it.
 */
using System.Windows.Forms;

namespace BraroLio
{
    internal class ItensServico
    {
        public string itemListaServico = null;
        public string codigoCNAE = null;
        public string codigoTributacaoMunicipio = null;
        public string discriminacao = null;
        public string municipioPrestacaoServico = null;
    }
}
