/*
 * SOAP client proxy for mdfeRetRecepcao: mdfeCabecMsgValue goes out as a header and the message
 * node as the bare body, and the node in the mdfeRetRecepcaoResult reply element is returned.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace WeldeRen.MDFeRetRecepcao
{
    [XmlType(Namespace = MDFeRetRecepcao.Ns), XmlRoot(Namespace = MDFeRetRecepcao.Ns, IsNullable = false)]
    public class mdfeCabecMsg : SoapHeader
    {
        public string cUF;
        public string versaoDados;
    }

    [WebServiceBinding(Name = "MDFeRetRecepcaoSoap", Namespace = MDFeRetRecepcao.Ns)]
    public class MDFeRetRecepcao : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRetRecepcao";
        public mdfeCabecMsg mdfeCabecMsgValue;

        public MDFeRetRecepcao() { Url = "https://mdfe.svrs.rs.gov.br/ws/MDFeRetRecepcao/MDFeRetRecepcao.asmx"; }

        /// <summary>
        /// Invoke finds the operation by the string it is given, so that string must match the
        /// method name; element [0] of its result array is the return value.
        /// </summary>
        [SoapHeader("mdfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod(Ns + "/mdfeRetRecepcao", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("mdfeRetRecepcaoResult", Namespace = Ns)]
        public XmlNode mdfeRetRecepcao([XmlElement(Namespace = Ns)] XmlNode mdfeDadosMsg) { return (XmlNode)Invoke("mdfeRetRecepcao", new object[] { mdfeDadosMsg })[0]; }
    }
}
