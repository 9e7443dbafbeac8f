/*
 * Holds one client's certificate, printing, e-mail and CSC settings as public mutable fields with
 * defaults. Most text fields start empty and the flags start false, but the main certificate code,
 * password, environment and state start null. It has no behaviour of its own.
 */
using System;

namespace BraroLio
{
    public class Certificado
    {
        public string cnpjCliente_ = "";
        public string razaoCliente_ = "";
        /// <summary>
        /// These main certificate fields default to null rather than "", so readers must check for
        /// null before using them.
        /// </summary>
        public string codCertificado_ = null;

        public string senhaCertificado_ = null;
        public string ambiente_ = null;
        public string uf_ = null;
        public Boolean usaImpressao_ = false;
        public string impressora_ = "";
        /// <summary>
        /// One copy is printed by default.
        /// </summary>
        public int numCopias_ = 1;
        public string msg_ = null;
        /// <summary>
        /// The status starts as ok_ true with msg_ null. Nothing in this class changes either
        /// value.
        /// </summary>
        public Boolean ok_ = true;

        //Certificado NFS-e
        public string codCertificadoNFS_ = "";
        public string senhaCertificadoNFS_ = "";
        public string ambienteCertificadoNFS_ = "";
        public string ufFNS_ = "";
        public bool certificadoNfeInFile_ = false;

        public string pathLogo_ = "";
        
        public bool enviaPdf_ = false;
        public bool enviaTodasNotas_ = false;
        public bool emHorarioDeVerao_ = false;
        public string informacoesAdcionaisObsRodape_ = "";
        public string emailAvisoManifestacaoDestinatario_ = "";
        public bool imprimeDadosCupomRodapeNota_ = false;

        public string idCSC_ = "";
        public string CSC_ = "";
    }
}
