/*
 * SOAP client proxy for nfeAutorizacaoLote: nfeCabecMsgValue is sent as a header, the message node
 * becomes the bare body, and the node in the nfeAutorizacaoLoteResult reply element is returned.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace WeldeRen.NFeAutorizacao310
{
    /// <summary>
    /// Written as an nfeCabecMsg header element in Ns whose cUF and versaoDados children share that
    /// namespace; it is tied to this proxy's Ns, so a same-named class elsewhere cannot stand in
    /// for it.
    /// </summary>
    [XmlType(Namespace = NfeAutorizacao.Ns), XmlRoot(Namespace = NfeAutorizacao.Ns, IsNullable = false)]
    public class nfeCabecMsg : SoapHeader
    {
        public string cUF;
        public string versaoDados;
    }

    [WebServiceBinding(Name = "NfeAutorizacaoSoap", Namespace = NfeAutorizacao.Ns)]
    public class NfeAutorizacao : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeAutorizacao";
        public nfeCabecMsg nfeCabecMsgValue;

        public NfeAutorizacao() { Url = "https://nfe.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx"; }

        [SoapHeader("nfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod(Ns + "/nfeAutorizacaoLote", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeAutorizacaoLoteResult", Namespace = Ns)]
        public XmlNode nfeAutorizacaoLote([XmlElement(Namespace = Ns)] XmlNode nfeDadosMsg) { return (XmlNode)Invoke("nfeAutorizacaoLote", new object[] { nfeDadosMsg })[0]; }
    }
}
