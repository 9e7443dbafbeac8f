/*
 * SOAP client proxy for nfeDownloadNF: nfeCabecMsgValue goes out as a header and the message node
 * as the bare body, and the node in the nfeDownloadNFResult reply element is returned.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace WeldeRen.NfeDownloadNF
{
    [XmlType(Namespace = NfeDownloadNF.Ns), XmlRoot(Namespace = NfeDownloadNF.Ns, IsNullable = false)]
    public class nfeCabecMsg : SoapHeader
    {
        public string cUF;
        public string versaoDados;
    }

    [WebServiceBinding(Name = "NfeDownloadNFSoap", Namespace = NfeDownloadNF.Ns)]
    public class NfeDownloadNF : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeDownloadNF";
        /// <summary>
        /// Referenced by string from the SoapHeader attribute, so it must keep this name; with
        /// InOut, a reply header of this type overwrites it after the call.
        /// </summary>
        public nfeCabecMsg nfeCabecMsgValue;

        public NfeDownloadNF() { Url = "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx"; }

        [SoapHeader("nfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod(Ns + "/nfeDownloadNF", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeDownloadNFResult", Namespace = Ns)]
        public XmlNode nfeDownloadNF([XmlElement(Namespace = Ns)] XmlNode nfeDadosMsg) { return (XmlNode)Invoke("nfeDownloadNF", new object[] { nfeDadosMsg })[0]; }
    }
}
