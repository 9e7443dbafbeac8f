/*
 * SOAP client proxy for nfeRecepcaoEvento: the message node goes out as the bare body with no
 * header, and the reply node is taken from nfeResultMsg.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace WeldeRen.NFeRecepcaoEvento4
{
    [WebServiceBinding(Name = "NFeRecepcaoEvento4Soap12", Namespace = NFeRecepcaoEvento4.Ns)]
    public class NFeRecepcaoEvento4 : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeRecepcaoEvento4";

        public NFeRecepcaoEvento4() { Url = "https://nfe.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento4.asmx"; }

        /// <summary>
        /// Bare style: the body's top element is nfeDadosMsg in Ns, holding the passed node.
        /// </summary>
        [SoapDocumentMethod(Ns + "/nfeRecepcaoEvento", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeResultMsg", Namespace = Ns)]
        public XmlNode nfeRecepcaoEvento([XmlElement(Namespace = Ns)] XmlNode nfeDadosMsg) { return (XmlNode)Invoke("nfeRecepcaoEvento", new object[] { nfeDadosMsg })[0]; }
    }
}
