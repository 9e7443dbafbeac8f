// STAND-IN, for tests and local runs only: the SOAP side of the stand-in for the tax authority's web services
// and the licence server. It takes the document inside the SOAP body's first child (enviNFe, consReciNFe, ...,
// or an NFS-e document sent as a string), works out the answer from it (Nfe.cs, Mdfe.cs, Nfse.cs) and wraps
// that answer as the calling client expects, in an envelope of the request's SOAP version.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace SefazStub
{
    static partial class Soap
    {
        const string Soap12 = "http://www.w3.org/2003/05/soap-envelope";
        static readonly object L = new object();
        // Started from the clock, so numbers given before a restart are not given again.
        static long seq = (long)(DateTime.UtcNow - new DateTime(2020, 1, 1)).TotalSeconds * 10;
        const string VerAplic = "STANDIN_1.00";

        static readonly HashSet<string> Roots = new HashSet<string> { "enviNFe", "consReciNFe", "consSitNFe", "inutNFe", "envEvento", "distDFeInt",
            "enviMDFe", "consReciMDFe", "eventoMDFe", "consSitMDFe", "EnviarLoteRpsEnvio", "ConsultarSituacaoLoteRpsEnvio", "ConsultarLoteRpsEnvio",
            "CancelarNfseEnvio", "GerarNfseEnvio", "processar" };

        // text: the request envelope; action: its SOAP action (SOAPAction header or the action parameter of its content type).
        public static string Answer(string text, string action, out int status)
        {
            status = 200;
            text = Regex.Replace(text.Trim('\uFEFF', ' ', '\r', '\n', '\t'), @"<\?xml[^>]*\?>", "");
            var env = XElement.Parse(text, LoadOptions.PreserveWhitespace);
            XNamespace sns = env.Name.Namespace;
            // Down from the body's first child to the document: bare (<nfeDadosMsg><enviNFe>), wrapped
            // (<nfeDistDFeInteresse><nfeDadosMsg><distDFeInt>), or a string parameter holding the document as text.
            var chain = new List<XElement>();
            XElement e = env.Elements(sns + "Body").Elements().FirstOrDefault(), doc = null;
            while (e != null && doc == null)
            {
                chain.Add(e);
                if (Roots.Contains(e.Name.LocalName)) doc = e;
                else if (!e.HasElements && e.Value.TrimStart().StartsWith("<"))
                    doc = XElement.Parse(Regex.Replace(e.Value.Trim(), @"<\?xml[^>]*\?>", ""), LoadOptions.PreserveWhitespace);
                else e = e.Elements().FirstOrDefault();
            }
            object answer = null;
            if (doc != null) lock (L) answer = Handle(doc);
            string op = Regex.Match(action ?? "", @"([^/""]*)""?\s*$").Groups[1].Value;
            XElement result, w = chain.FirstOrDefault();
            if (answer == null)
            {
                status = 500;
                result = Fault(sns, "stand-in: no answer for " + string.Join("/", chain.Select(x => x.Name.LocalName)) + (doc == null ? "" : " " + doc.Name.LocalName));
            }
            else if (answer is XElement a)
                result = doc == w ? a
                    : chain.Count == 2 ? new XElement(w.Name.Namespace + ResultName(w, op, doc.Name.LocalName), a)
                    : new XElement(w.Name.Namespace + (w.Name.LocalName + "Response"), new XElement(w.Name.Namespace + (w.Name.LocalName + "Result"), a));
            else
            {
                // A string operation: <Op><param>..</param></Op> -> <OpResponse><OpResult>..</OpResult></OpResponse>.
                // A parameter in no namespace (a Java-style service) gets its result as an unqualified <return>.
                var param = w.Elements().FirstOrDefault();
                XName res = param != null && param.Name.Namespace == XNamespace.None ? (XName)"return" : w.Name.Namespace + (w.Name.LocalName + "Result");
                result = new XElement(w.Name.Namespace + (w.Name.LocalName + "Response"), new XElement(res, (string)answer));
            }
            var outEnv = new XElement(sns + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", sns.NamespaceName),
                new XElement(sns + "Body", result));
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + outEnv.ToString(SaveOptions.DisableFormatting);
        }

        static object Handle(XElement doc)
        {
            switch (doc.Name.LocalName)
            {
                case "enviNFe": return EnviNFe(doc);
                case "consReciNFe": return ConsReciNFe(doc);
                case "consSitNFe": return ConsSitNFe(doc);
                case "inutNFe": return InutNFe(doc);
                case "envEvento": return EnvEvento(doc);
                case "distDFeInt": return DistDFeInt(doc);
                case "enviMDFe": return EnviMDFe(doc);
                case "consReciMDFe": return ConsReciMDFe(doc);
                case "eventoMDFe": return EventoMDFe(doc);
                case "consSitMDFe": return ConsSitMDFe(doc);
                case "EnviarLoteRpsEnvio": return RecepcionarLoteRps(doc);
                case "ConsultarSituacaoLoteRpsEnvio": return ConsultarSituacaoLoteRps(doc);
                case "ConsultarLoteRpsEnvio": return ConsultarLoteRps(doc);
                case "CancelarNfseEnvio": return CancelarNfse(doc);
                case "GerarNfseEnvio": return GerarNfse(doc);
                // Stand-in for the licence server: every CNPJ is refused ("1" would mean enabled).
                case "processar": return "0";
            }
            return null;
        }

        // The result element of a bare operation: nfeResultMsg for the NF-e 4.00 services, otherwise <operation>Result
        // (nfeAutorizacaoLoteResult, mdfeRecepcaoLoteResult, ...), as in the published WSDLs.
        static string ResultName(XElement wrapper, string op, string root)
        {
            if (Regex.IsMatch(wrapper.Name.NamespaceName, @"/nfe/wsdl/NFe\w+4$")) return "nfeResultMsg";
            if (op != "") return op + "Result";
            switch (root)
            {
                case "enviMDFe": return "mdfeRecepcaoLoteResult";
                case "consReciMDFe": return "mdfeRetRecepcaoResult";
                case "eventoMDFe": return "mdfeRecepcaoEventoResult";
                case "consSitMDFe": return "mdfeConsultaMDFResult";
            }
            return wrapper.Name.LocalName.Replace("DadosMsg", "ResultMsg");
        }

        static XElement Fault(XNamespace sns, string msg)
        {
            return sns == Soap12
                ? new XElement(sns + "Fault", new XElement(sns + "Code", new XElement(sns + "Value", "soap:Receiver")),
                    new XElement(sns + "Reason", new XElement(sns + "Text", new XAttribute(XNamespace.Xml + "lang", "en"), msg)))
                : new XElement(sns + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", msg));
        }

        // ---- helpers shared by the services ----
        public static string Now() => DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz");
        static string Yy => DateTime.Now.ToString("yy");

        // A 15-digit number: the given prefix, then a counter shared by all receipts and protocols.
        static string Num(string prefix) => prefix + Interlocked.Increment(ref seq).ToString().PadLeft(15 - prefix.Length, '0');

        static XElement D(XElement e, string local) => e?.Descendants().FirstOrDefault(x => x.Name.LocalName == local);
        static string V(XElement e, string local) => D(e, local)?.Value.Trim() ?? "";
        static XElement Child(XElement e, string local) => e?.Elements().FirstOrDefault(x => x.Name.LocalName == local);
        static string Ver(XElement e, string def) => e.Attribute("versao")?.Value ?? def;
        static string Cut(string s, int start, int len) => s.Length >= start + len ? s.Substring(start, len) : "";
    }
}
