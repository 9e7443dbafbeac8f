/*
 * SOAP client proxy for nfeRecepcaoLote2, with class NfeRecepcao2 inside namespace NfeRecepcao:
 * nfeCabecMsgValue is sent as a header and the node as the bare body, and the node in
 * nfeRecepcaoLote2Result is returned.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace WeldeRen.NfeRecepcao
{
    /// <summary>
    /// Serialized as an nfeCabecMsg header in Ns with cUF and versaoDados children; InOut lets the
    /// reply's header replace nfeCabecMsgValue.
    /// </summary>
    [XmlType(Namespace = NfeRecepcao2.Ns), XmlRoot(Namespace = NfeRecepcao2.Ns, IsNullable = false)]
    public class nfeCabecMsg : SoapHeader
    {
        public string cUF;
        public string versaoDados;
    }

    [WebServiceBinding(Name = "NfeRecepcao2Soap", Namespace = NfeRecepcao2.Ns)]
    public class NfeRecepcao2 : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeRecepcao2";
        public nfeCabecMsg nfeCabecMsgValue;

        public NfeRecepcao2() { Url = "https://nfe.sefazvirtual.rs.gov.br/ws/Nferecepcao/NFeRecepcao2.asmx"; }

        [SoapHeader("nfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod(Ns + "/nfeRecepcaoLote2", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeRecepcaoLote2Result", Namespace = Ns)]
        public XmlNode nfeRecepcaoLote2([XmlElement(Namespace = Ns)] XmlNode nfeDadosMsg) { return (XmlNode)Invoke("nfeRecepcaoLote2", new object[] { nfeDadosMsg })[0]; }
    }
}
