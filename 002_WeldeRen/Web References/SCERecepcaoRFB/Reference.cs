using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace WeldeRen.SCERecepcaoRFB
{
    /// <summary>
    /// Only versaoDados is sent in this header; there is no cUF field to set.
    /// </summary>
    [XmlType(Namespace = SCERecepcaoRFB.Ns), XmlRoot(Namespace = SCERecepcaoRFB.Ns, IsNullable = false)]
    public class sceCabecMsg : SoapHeader
    {
        public string versaoDados;
    }

    [WebServiceBinding(Name = "SCERecepcaoRFBSoap", Namespace = SCERecepcaoRFB.Ns)]
    public class SCERecepcaoRFB : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.portalfiscal.inf.br/nfe/wsdl/SCERecepcaoRFB";
        public sceCabecMsg sceCabecMsgValue;

        public SCERecepcaoRFB() { Url = "https://www.nfe.fazenda.gov.br/SCERecepcaoRFB/SCERecepcaoRFB.asmx"; }

        /// <summary>
        /// The body holds sceDadosMsg alone (Bare). With InOut, the reply's header overwrites
        /// sceCabecMsgValue. The result is read from sceRecepcaoDPECResult.
        /// </summary>
        [SoapHeader("sceCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod(Ns + "/sceRecepcaoDPEC", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("sceRecepcaoDPECResult", Namespace = Ns)]
        public XmlNode sceRecepcaoDPEC([XmlElement(Namespace = Ns)] XmlNode sceDadosMsg) { return (XmlNode)Invoke("sceRecepcaoDPEC", new object[] { sceDadosMsg })[0]; }
    }
}
