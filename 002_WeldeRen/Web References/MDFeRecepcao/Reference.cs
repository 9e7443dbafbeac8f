/*
 * SOAP client proxy for mdfeRecepcaoLote: a message node goes out as the bare body with
 * mdfeCabecMsgValue as its header, and the node inside the mdfeRecepcaoLoteResult reply element is
 * returned.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace WeldeRen.MDFeRecepcao
{
    /// <summary>
    /// Serialized as an mdfeCabecMsg header element in Ns with cUF and versaoDados as child
    /// elements; it is a separate type from the same-named header classes in sibling namespaces.
    /// </summary>
    [XmlType(Namespace = MDFeRecepcao.Ns), XmlRoot(Namespace = MDFeRecepcao.Ns, IsNullable = false)]
    public class mdfeCabecMsg : SoapHeader
    {
        public string cUF;
        public string versaoDados;
    }

    [WebServiceBinding(Name = "MDFeRecepcaoSoap", Namespace = MDFeRecepcao.Ns)]
    public class MDFeRecepcao : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRecepcao";
        public mdfeCabecMsg mdfeCabecMsgValue;

        public MDFeRecepcao() { Url = "https://mdfe.svrs.rs.gov.br/ws/MDFerecepcao/MDFeRecepcao.asmx"; }

        [SoapHeader("mdfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod(Ns + "/mdfeRecepcaoLote", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("mdfeRecepcaoLoteResult", Namespace = Ns)]
        public XmlNode mdfeRecepcaoLote([XmlElement(Namespace = Ns)] XmlNode mdfeDadosMsg) { return (XmlNode)Invoke("mdfeRecepcaoLote", new object[] { mdfeDadosMsg })[0]; }
    }
}
