/*
 * SOAP client proxy for mdfeRecepcaoEvento, using the same header-plus-bare-body pattern: set
 * mdfeCabecMsgValue, pass the message node, and get back the node from the
 * mdfeRecepcaoEventoResult element.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace WeldeRen.MDFeRecepcaoEvento
{
    [XmlType(Namespace = MDFeRecepcaoEvento.Ns), XmlRoot(Namespace = MDFeRecepcaoEvento.Ns, IsNullable = false)]
    public class mdfeCabecMsg : SoapHeader
    {
        public string cUF;
        public string versaoDados;
    }

    [WebServiceBinding(Name = "MDFeRecepcaoEventoSoap", Namespace = MDFeRecepcaoEvento.Ns)]
    public class MDFeRecepcaoEvento : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRecepcaoEvento";
        public mdfeCabecMsg mdfeCabecMsgValue;

        /// <summary>
        /// Url is a public property, so callers can point the proxy elsewhere before calling.
        /// </summary>
        public MDFeRecepcaoEvento() { Url = "https://mdfe.svrs.rs.gov.br/ws/MDFeRecepcaoEvento/MDFeRecepcaoEvento.asmx"; }

        /// <summary>
        /// Bare style has no wrapper element, so the body's top element is mdfeDadosMsg in Ns,
        /// holding the passed node.
        /// </summary>
        [SoapHeader("mdfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod(Ns + "/mdfeRecepcaoEvento", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("mdfeRecepcaoEventoResult", Namespace = Ns)]
        public XmlNode mdfeRecepcaoEvento([XmlElement(Namespace = Ns)] XmlNode mdfeDadosMsg) { return (XmlNode)Invoke("mdfeRecepcaoEvento", new object[] { mdfeDadosMsg })[0]; }
    }
}
