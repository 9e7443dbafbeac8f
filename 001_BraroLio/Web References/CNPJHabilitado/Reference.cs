using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace BraroLio.CNPJHabilitado
{
    [WebServiceBinding(Name = "ClienteNfeServiceImplPortBinding", Namespace = ClienteNfeServiceImplService.Ns)]
    public class ClienteNfeServiceImplService : SoapHttpClientProtocol
    {
        internal const string Ns = "http://ws.example/";

        public ClienteNfeServiceImplService() { Url = "http://ws.example/ws-server/serviceClienteNfe"; }

        /// <summary>
        /// Empty SOAPAction, wrapped style: arg0 travels inside a processar element in Ns. Both
        /// arg0 and return are unqualified, so renaming either changes the element sent or
        /// expected.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public string processar([XmlElement(Form = XmlSchemaForm.Unqualified)] string arg0) { return (string)Invoke("processar", new object[] { arg0 })[0]; }
    }
}
