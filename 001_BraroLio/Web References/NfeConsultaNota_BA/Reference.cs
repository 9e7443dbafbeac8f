using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BraroLio.NfeConsultaNota_BA
{
    [XmlType(Namespace = NfeConsulta.Ns), XmlRoot(Namespace = NfeConsulta.Ns, IsNullable = false)]
    public class nfeCabecMsg : SoapHeader
    {
        public string cUF;
        public string versaoDados;
    }

    [WebServiceBinding(Name = "NfeConsultaSoap", Namespace = NfeConsulta.Ns)]
    public class NfeConsulta : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeConsulta";
        public nfeCabecMsg nfeCabecMsgValue;

        public NfeConsulta() { Url = "https://nfe.sefaz.ba.gov.br/webservices/NfeConsulta/NfeConsulta.asmx"; }

        /// <summary>
        /// The header goes out with the request and is overwritten by any response header, so a
        /// reused client carries returned values into its next call.
        /// </summary>
        [SoapHeader("nfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod(Ns + "/nfeConsultaNF", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeConsultaNFResult", Namespace = Ns)]
        public XmlNode nfeConsultaNF([XmlElement(Namespace = Ns)] XmlNode nfeDadosMsg) { return (XmlNode)Invoke("nfeConsultaNF", new object[] { nfeDadosMsg })[0]; }
    }
}
