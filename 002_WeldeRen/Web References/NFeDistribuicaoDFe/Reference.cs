/*
 * SOAP client proxy with one operation, nfeDistDFeInteresse, which posts an XML node to the
 * constructor's Url and returns the reply node.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace WeldeRen.NFeDistribuicaoDFe
{
    [WebServiceBinding(Name = "NFeDistribuicaoDFeSoap12", Namespace = NFeDistribuicaoDFe.Ns)]
    public class NFeDistribuicaoDFe : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeDistribuicaoDFe";

        public NFeDistribuicaoDFe() { Url = "https://www1.nfe.fazenda.gov.br/NFeDistribuicaoDFe/NFeDistribuicaoDFe.asmx"; }

        /// <summary>
        /// Wrapped style: the node rides in an nfeDadosMsg element inside an nfeDistDFeInteresse
        /// wrapper in Ns, and the reply is unwrapped the same way.
        /// </summary>
        [SoapDocumentMethod(Ns + "/nfeDistDFeInteresse", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode nfeDistDFeInteresse(XmlNode nfeDadosMsg) { return (XmlNode)Invoke("nfeDistDFeInteresse", new object[] { nfeDadosMsg })[0]; }
    }
}
