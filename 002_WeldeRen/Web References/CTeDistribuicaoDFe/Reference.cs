/*
 * SOAP client proxy with one operation that posts an XML node to the constructor's Url and returns
 * the reply node.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace WeldeRen.CTeDistribuicaoDFe
{
    [WebServiceBinding(Name = "CTeDistribuicaoDFeSoap12", Namespace = CTeDistribuicaoDFe.Ns)]
    public class CTeDistribuicaoDFe : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.portalfiscal.inf.br/cte/wsdl/CTeDistribuicaoDFe";

        public CTeDistribuicaoDFe() { Url = "https://www1.cte.fazenda.gov.br/CTeDistribuicaoDFe/CTeDistribuicaoDFe.asmx"; }

        /// <summary>
        /// Wrapped style with no header: the node travels in a cteDadosMsg element under a
        /// cteDistDFeInteresse wrapper in Ns.
        /// </summary>
        [SoapDocumentMethod(Ns + "/cteDistDFeInteresse", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode cteDistDFeInteresse(XmlNode cteDadosMsg) { return (XmlNode)Invoke("cteDistDFeInteresse", new object[] { cteDadosMsg })[0]; }
    }
}
