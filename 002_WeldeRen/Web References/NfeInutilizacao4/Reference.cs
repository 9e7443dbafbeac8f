/*
 * SOAP client proxy for nfeInutilizacaoNF with no header: the message node becomes the bare body,
 * and the node in nfeResultMsg comes back.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace WeldeRen.NfeInutilizacao4
{
    [WebServiceBinding(Name = "NFeInutilizacao4Soap12", Namespace = NFeInutilizacao4.Ns)]
    public class NFeInutilizacao4 : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeInutilizacao4";

        /// <summary>
        /// Url is a public property, so a caller may point an instance elsewhere before calling.
        /// </summary>
        public NFeInutilizacao4() { Url = "https://nfe.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao4.asmx"; }

        [SoapDocumentMethod(Ns + "/nfeInutilizacaoNF", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeResultMsg", Namespace = Ns)]
        public XmlNode nfeInutilizacaoNF([XmlElement(Namespace = Ns)] XmlNode nfeDadosMsg) { return (XmlNode)Invoke("nfeInutilizacaoNF", new object[] { nfeDadosMsg })[0]; }
    }
}
