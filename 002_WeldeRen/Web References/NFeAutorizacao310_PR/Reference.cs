/*
 * SOAP client proxy for nfeAutorizacaoLote under the NfeAutorizacao3 namespace: it sends
 * nfeCabecMsgValue as a header and the message node as the bare body, and returns the node in the
 * nfeAutorizacaoLoteResult element.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace WeldeRen.NFeAutorizacao310_PR
{
    [XmlType(Namespace = NfeAutorizacao3.Ns), XmlRoot(Namespace = NfeAutorizacao3.Ns, IsNullable = false)]
    public class nfeCabecMsg : SoapHeader
    {
        public string cUF;
        public string versaoDados;
    }

    [WebServiceBinding(Name = "NfeAutorizacao3Soap", Namespace = NfeAutorizacao3.Ns)]
    public class NfeAutorizacao3 : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeAutorizacao3";
        /// <summary>
        /// Named by string in the SoapHeader attribute, so renaming it breaks the binding; InOut
        /// means a reply header of this type overwrites it after the call.
        /// </summary>
        public nfeCabecMsg nfeCabecMsgValue;

        public NfeAutorizacao3() { Url = "https://nfe.fazenda.pr.gov.br/nfe/NFeAutorizacao3?wsdl"; }

        [SoapHeader("nfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod(Ns + "/nfeAutorizacaoLote", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeAutorizacaoLoteResult", Namespace = Ns)]
        public XmlNode nfeAutorizacaoLote([XmlElement(Namespace = Ns)] XmlNode nfeDadosMsg) { return (XmlNode)Invoke("nfeAutorizacaoLote", new object[] { nfeDadosMsg })[0]; }
    }
}
