using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BraroLio.NfeConsultaNota
{
    /// <summary>
    /// cUF and versaoDados serialize as child elements of this header, in the NfeConsulta2
    /// namespace.
    /// </summary>
    [XmlType(Namespace = NfeConsulta2.Ns), XmlRoot(Namespace = NfeConsulta2.Ns, IsNullable = false)]
    public class nfeCabecMsg : SoapHeader
    {
        public string cUF;
        public string versaoDados;
    }

    [WebServiceBinding(Name = "NfeConsulta2Soap", Namespace = NfeConsulta2.Ns)]
    public class NfeConsulta2 : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeConsulta2";
        public nfeCabecMsg nfeCabecMsgValue;

        public NfeConsulta2() { Url = "https://nfe.svrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx"; }

        /// <summary>
        /// InOut sends nfeCabecMsgValue with the request and replaces it with the response header
        /// when one comes back, so set cUF and versaoDados before each call.
        /// </summary>
        [SoapHeader("nfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod(Ns + "/nfeConsultaNF2", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeConsultaNF2Result", Namespace = Ns)]
        public XmlNode nfeConsultaNF2([XmlElement(Namespace = Ns)] XmlNode nfeDadosMsg) { return (XmlNode)Invoke("nfeConsultaNF2", new object[] { nfeDadosMsg })[0]; }
    }
}
