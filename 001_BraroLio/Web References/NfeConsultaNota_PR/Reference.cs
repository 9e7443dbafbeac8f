using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BraroLio.NfeConsultaNota_PR
{
    [XmlType(Namespace = NfeConsulta3.Ns), XmlRoot(Namespace = NfeConsulta3.Ns, IsNullable = false)]
    public class nfeCabecMsg : SoapHeader
    {
        public string cUF;
        public string versaoDados;
    }

    [WebServiceBinding(Name = "NfeConsulta3Soap", Namespace = NfeConsulta3.Ns)]
    public class NfeConsulta3 : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeConsulta3";
        public nfeCabecMsg nfeCabecMsgValue;

        public NfeConsulta3() { Url = "https://nfe.fazenda.pr.gov.br/nfe/NFeConsulta3?wsdl"; }

        /// <summary>
        /// The header is sent with the request and replaced by any header in the response, so fill
        /// cUF and versaoDados before calling.
        /// </summary>
        [SoapHeader("nfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod(Ns + "/nfeConsultaNF", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeConsultaNFResult", Namespace = Ns)]
        public XmlNode nfeConsultaNF([XmlElement(Namespace = Ns)] XmlNode nfeDadosMsg) { return (XmlNode)Invoke("nfeConsultaNF", new object[] { nfeDadosMsg })[0]; }
    }
}
