/*
 * Plain data holders: Nfs groups string fields with six nested objects (IdentificacaoRps_,
 * Servico_, PrestadorServico_, TomadorServico_, OrgaoGerador_, IntermediarioServico_), each of its
 * own class. Every value, amounts included, is kept as a string, and every nested object is
 * created together with its owner, so code can read or fill paths such as Servico_.ValorServicos_
 * without null checks.
 */
namespace BraroLio
{
    public class Nfs
    {
        /// <summary>
        /// Unset scalar fields read as "0", or "" for OutrasInformacoes_ and ValorCredito_, never
        /// as null.
        /// </summary>
        public string numero_ = "0";
        public string CodigoVerificacao_ = "0";
        public string DataEmissao_ = "0";
        /// <summary>
        /// Nested parts are allocated with each new Nfs and stay non-null unless a caller replaces
        /// them.
        /// </summary>
        public xIdentificacaoRPs IdentificacaoRps_ = new xIdentificacaoRPs();
        public string DataEmissaoRps_ = "0";
        public string NaturezaOperacao_ = "0";
        public string RegimeEspecialTributacao_ = "0";
        public string OptanteSimplesNacional_ = "0";
        public string IncentivadorCultural_ = "0";
        public string Competencia_ = "0";
        public string NfseSubstituida_ = "0";
        public string OutrasInformacoes_ = "";
        public xServico Servico_ = new xServico();
        public xPrestadorServico PrestadorServico_ = new xPrestadorServico();
        public xTomadorServico TomadorServico_ = new xTomadorServico();
        public xOrgaoGerador OrgaoGerador_ = new xOrgaoGerador();
        public xIntermediarioServico IntermediarioServico_ = new xIntermediarioServico();
        public string codigoObra_ = "0";
        public string ART_ = "0";
        public string ValorCredito_ = "";
    }

    public class xIdentificacaoRPs
    {
        public string Numero_ = "";
        public string Serie_ = "";
        public string Tipo_ = "";
    }

    /// <summary>
    /// Fields from ValorServicos_ to OutrasRetencoes_ default to "0.0", with a dot as decimal
    /// separator whatever the culture; MunicipioPrestacaoServico_ defaults to "0" and the code and
    /// text fields to "".
    /// </summary>
    public class xServico
    {
        public string ItemListaServico_ = "";
        public string CodigoCnae_ = "";
        public string CodigoTributacaoMunicipio_ = "";
        public string Discriminacao_ = "";
        public string MunicipioPrestacaoServico_ = "0";
        public string ValorServicos_ = "0.0";
        public string ValorDeducoes_ = "0.0";
        public string ValorPis_ = "0.0";
        public string ValorCofins_ = "0.0";
        public string ValorInss_ = "0.0";
        public string ValorIr_ = "0.0";
        public string ValorCsll_ = "0.0";
        public string IssRetido_ = "0.0";
        public string BaseCalculo_ = "0.0";
        public string Aliquota_ = "0.0";
        public string ValorLiquidoNfse_ = "0.0";
        public string ValorIssRetido_ = "0.0";
        public string ValorIss_ = "0.0";
        public string DescontoCondicionado_ = "0.0";
        public string DescontoIncondicionado_ = "0.0";
        public string OutrasRetencoes_ = "0.0";

    }
    /// <summary>
    /// xPrestadorServico and xTomadorServico share most field names, but only xTomadorServico has
    /// InscricaoEstadual_, and its mail field is eMail_ rather than Email_, so copying between the
    /// two needs that field mapped by hand.
    /// </summary>
    public class xPrestadorServico
    {
        public string CpfCnpj_ = "";
        public string InscricaoMunicipal_ = "";
        public string RazaoSocial_ = "";
        public string NomeFantasia_ = "";
        public string Endereco_ = "";
        public string Complemento_ = "";
        public string Numero_ = "";
        public string Bairro_ = "";
        public string Cidade_ = "";
        public string Estado_ = "";
        public string Cep_ = "";
        public string Email_ = "";
    }
    public class xTomadorServico
    {
        public string CpfCnpj_ = "";
        public string InscricaoEstadual_ = "";
        public string InscricaoMunicipal_ = "";
        public string RazaoSocial_ = "";
        public string NomeFantasia_ = "";
        public string Endereco_ = "";
        public string Complemento_ = "";
        public string Numero_ = "";
        public string Bairro_ = "";
        public string Cidade_ = "";
        public string Estado_ = "";
        public string Cep_ = "";
        public string eMail_ = "";
    }
    /// <summary>
    /// Every field here and in xOrgaoGerador defaults to "", unlike the "0" defaults in Nfs.
    /// </summary>
    public class xIntermediarioServico
    {
        public string RazaoSocial_ = "";
        public string CpfCnpj_ = "";
        public string InscricaoMunicipal_ = "";
    }
    public class xOrgaoGerador
    {
        public string CodigoMunicipio_ = "";
        public string Uf_ = "";
    }
}
