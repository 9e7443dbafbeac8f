/*
 * SOAP client proxy with four operations that each send an XML document as a plain string and
 * return the reply as a string. All of them use Ns both as the SOAPAction prefix and as the
 * wrapper namespace, and none sends a header.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace WeldeRen.NFSAparecida
{
    [WebServiceBinding(Name = "ServicosSoap", Namespace = Servicos.Ns)]
    public class Servicos : SoapHttpClientProtocol
    {
        internal const string Ns = "http://www.issnetonline.com.br/webservice/nfd";

        public Servicos() { Url = "http://www.issnetonline.com.br/webserviceabrasf/aparecidadegoiania/servicos.asmx"; }

        /// <summary>
        /// A string parameter is serialized as text, so the XML is escaped inside an xml element
        /// under the RecepcionarLoteRps wrapper, and the reply string comes back unescaped.
        /// </summary>
        [SoapDocumentMethod(Ns + "/RecepcionarLoteRps", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string RecepcionarLoteRps(string xml) { return (string)Invoke("RecepcionarLoteRps", new object[] { xml })[0]; }

        [SoapDocumentMethod(Ns + "/ConsultarSituacaoLoteRPS", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string ConsultarSituacaoLoteRPS(string xml) { return (string)Invoke("ConsultarSituacaoLoteRPS", new object[] { xml })[0]; }

        [SoapDocumentMethod(Ns + "/ConsultarLoteRps", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string ConsultarLoteRps(string xml) { return (string)Invoke("ConsultarLoteRps", new object[] { xml })[0]; }

        /// <summary>
        /// Ns feeds all four attributes, so changing it moves every operation at once.
        /// </summary>
        [SoapDocumentMethod(Ns + "/CancelarNfse", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string CancelarNfse(string xml) { return (string)Invoke("CancelarNfse", new object[] { xml })[0]; }
    }
}
