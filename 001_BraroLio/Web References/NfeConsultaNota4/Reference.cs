using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BraroLio.NfeConsultaNota4
{
    [WebServiceBinding(Name = "NFeConsultaProtocolo4Soap12", Namespace = NFeConsultaProtocolo4.Ns)]
    public class NFeConsultaProtocolo4 : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeConsultaProtocolo4";

        /// <summary>
        /// The class name, namespace and message shape match the SVAN client; only this Url
        /// differs. The two types are kept apart by their namespaces alone.
        /// </summary>
        public NFeConsultaProtocolo4() { Url = "https://nfe.svrs.rs.gov.br/ws/NfeConsulta/NfeConsulta4.asmx"; }

        [SoapDocumentMethod(Ns + "/nfeConsultaNF", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeResultMsg", Namespace = Ns)]
        public XmlNode nfeConsultaNF([XmlElement(Namespace = Ns)] XmlNode nfeDadosMsg) { return (XmlNode)Invoke("nfeConsultaNF", new object[] { nfeDadosMsg })[0]; }
    }
}
