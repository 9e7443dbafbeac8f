/*
 * SOAP client proxy for mdfeConsultaMDF. The caller sets mdfeCabecMsgValue, which is sent as a
 * SOAP header, and passes a message node that becomes the body; the reply node is read back from
 * the mdfeConsultaMDFResult element.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace WeldeRen.MDFeConsulta
{
    [XmlType(Namespace = MDFeConsulta.Ns), XmlRoot(Namespace = MDFeConsulta.Ns, IsNullable = false)]
    public class mdfeCabecMsg : SoapHeader
    {
        public string cUF;
        public string versaoDados;
    }

    [WebServiceBinding(Name = "MDFeConsultaSoap", Namespace = MDFeConsulta.Ns)]
    public class MDFeConsulta : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeConsulta";
        /// <summary>
        /// The SoapHeader attribute names this field by string, so renaming it breaks the call;
        /// because it is InOut, a matching reply header replaces its value.
        /// </summary>
        public mdfeCabecMsg mdfeCabecMsgValue;

        public MDFeConsulta() { Url = "https://mdfe.svrs.rs.gov.br/ws/MDFeConsulta/MDFeConsulta.asmx"; }

        [SoapHeader("mdfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod(Ns + "/mdfeConsultaMDF", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("mdfeConsultaMDFResult", Namespace = Ns)]
        public XmlNode mdfeConsultaMDF([XmlElement(Namespace = Ns)] XmlNode mdfeDadosMsg) { return (XmlNode)Invoke("mdfeConsultaMDF", new object[] { mdfeDadosMsg })[0]; }
    }
}
