/*
 * SOAP client proxy for nfeRetAutorizacaoLote with no header, which posts the message node as the
 * bare body and returns the node in nfeResultMsg.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace WeldeRen.NFeRetAutorizacao4_SVAN
{
    /// <summary>
    /// Mirrors WeldeRen.NFeRetAutorizacao4 in class name, Ns and attributes; the constructor's Url
    /// is the only difference.
    /// </summary>
    [WebServiceBinding(Name = "NFeRetAutorizacao4Soap12", Namespace = NFeRetAutorizacao4.Ns)]
    public class NFeRetAutorizacao4 : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeRetAutorizacao4";

        /// <summary>
        /// Url stays settable, so each instance can be redirected before the call.
        /// </summary>
        public NFeRetAutorizacao4() { Url = "https://www.sefazvirtual.fazenda.gov.br/NFeRetAutorizacao4/NFeRetAutorizacao4.asmx"; }

        [SoapDocumentMethod(Ns + "/nfeRetAutorizacaoLote", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeResultMsg", Namespace = Ns)]
        public XmlNode nfeRetAutorizacaoLote([XmlElement(Namespace = Ns)] XmlNode nfeDadosMsg) { return (XmlNode)Invoke("nfeRetAutorizacaoLote", new object[] { nfeDadosMsg })[0]; }
    }
}
