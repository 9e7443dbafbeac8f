/*
 * Plain holders for MDF-e issuer identity and address fields, each string starting empty rather
 * than null.
 */
using System;
using System.Windows.Forms;

namespace JalsaTo.cls_Manifesto
{
    class Emitente
    {
        public String cnpj_ = "", ie_ = "", xNome_ = "", xFant_ = "";
    }
    class EnderecoEmitente
    {
        public String xLgr_ = "", nro_ = "", xCpl_ = "", xBairro_ = "", cMun_ = "", xMun_ = "", CEP_ = "", UF_ = "", fone_ = "", email_ = "";
    }
}
