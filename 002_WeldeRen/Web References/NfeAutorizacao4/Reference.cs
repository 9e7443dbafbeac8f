/*
 * SOAP client proxy for nfeAutorizacaoLote that sends the message node as the bare body, with no
 * header, and returns the node in the nfeResultMsg reply element.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace WeldeRen.NfeAutorizacao4
{
    [WebServiceBinding(Name = "NFeAutorizacao4Soap12", Namespace = NFeAutorizacao4.Ns)]
    public class NFeAutorizacao4 : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeAutorizacao4";

        public NFeAutorizacao4() { Url = "https://nfe.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao4.asmx"; }

        /// <summary>
        /// The action is Ns plus the operation name, and the return element nfeResultMsg replaces
        /// the default name-plus-Result element.
        /// </summary>
        [SoapDocumentMethod(Ns + "/nfeAutorizacaoLote", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeResultMsg", Namespace = Ns)]
        public XmlNode nfeAutorizacaoLote([XmlElement(Namespace = Ns)] XmlNode nfeDadosMsg) { return (XmlNode)Invoke("nfeAutorizacaoLote", new object[] { nfeDadosMsg })[0]; }
    }
}
