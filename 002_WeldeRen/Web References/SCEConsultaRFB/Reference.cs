using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace WeldeRen.SCEConsultaRFB
{
    /// <summary>
    /// Unlike the nfe and mdfe headers, this one carries only versaoDados, with no cUF.
    /// </summary>
    [XmlType(Namespace = SCEConsultaRFB.Ns), XmlRoot(Namespace = SCEConsultaRFB.Ns, IsNullable = false)]
    public class sceCabecMsg : SoapHeader
    {
        public string versaoDados;
    }

    [WebServiceBinding(Name = "SCEConsultaRFBSoap", Namespace = SCEConsultaRFB.Ns)]
    public class SCEConsultaRFB : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.portalfiscal.inf.br/nfe/wsdl/SCEConsultaRFB";
        public sceCabecMsg sceCabecMsgValue;

        public SCEConsultaRFB() { Url = "https://www.nfe.fazenda.gov.br/SCEConsultaRFB/SCEConsultaRFB.asmx"; }

        /// <summary>
        /// The header goes out with the request and is replaced by any header in the reply. The
        /// result is read from sceConsultaDPECResult.
        /// </summary>
        [SoapHeader("sceCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod(Ns + "/sceConsultaDPEC", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("sceConsultaDPECResult", Namespace = Ns)]
        public XmlNode sceConsultaDPEC([XmlElement(Namespace = Ns)] XmlNode sceDadosMsg) { return (XmlNode)Invoke("sceConsultaDPEC", new object[] { sceDadosMsg })[0]; }
    }
}
