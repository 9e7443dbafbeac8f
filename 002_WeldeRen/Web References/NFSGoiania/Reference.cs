/*
 * SOAP client proxy with one operation, GerarNfse, which sends an XML string in a wrapped request
 * and returns the reply string.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace WeldeRen.NFSGoiania
{
    [WebServiceBinding(Name = "NfseSoap", Namespace = NFSe.Ns)]
    public class NFSe : SoapHttpClientProtocol
    {
        internal const string Ns = "http://nfse.goiania.go.gov.br/ws/";

        public NFSe() { Url = "https://nfse.goiania.go.gov.br/ws/nfse.asmx"; }

        /// <summary>
        /// Ns already ends in a slash, so the action appends the operation name without adding one.
        /// </summary>
        [SoapDocumentMethod(Ns + "GerarNfse", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GerarNfse(string ArquivoXML) { return (string)Invoke("GerarNfse", new object[] { ArquivoXML })[0]; }
    }
}
