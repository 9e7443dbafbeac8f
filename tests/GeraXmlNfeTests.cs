/*
 * Checks that GeraXmlNfe.geraFormatoRemessa joins a signed NFe and the protocol from a
 * receipt-query reply into one nfeProc document. Only the protNFe part of the reply is expected in
 * the result, under nfeProc next to the NFe and its Signature. The test parses the returned string
 * and reads the note and protocol fields back through namespaced XPath.
 */
using System.Xml;
using BraroLio;
using Xunit;

namespace Tests
{
    public class GeraXmlNfeTests
    {
        /// <summary>
        /// The same key appears in the note's Id, as "NFe" plus the key, and in the protocol's
        /// chNFe, so both documents refer to one note.
        /// </summary>
        const string Chave = "35240111222333000181550010000000011000000010";

        [Fact]
        public void GeraFormatoRemessaJoinsTheSignedNoteAndItsProtocol()
        {
            // The Signature sits in the xmldsig namespace as a sibling of infNFe, as a signed note
            // carries it.
            string assinado = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><NFe xmlns=\"http://www.portalfiscal.inf.br/nfe\">" +
                "<infNFe Id=\"NFe" + Chave + "\" versao=\"4.00\"><ide><nNF>1</nNF></ide></infNFe>" +
                "<Signature xmlns=\"http://www.w3.org/2000/09/xmldsig#\"><SignatureValue>abc</SignatureValue></Signature></NFe>";
            // The reply wraps protNFe in retConsReciNFe with its own cStat 104. The asserts expect
            // only protNFe, whose cStat is 100, under nfeProc.
            string retorno = "<retConsReciNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"4.00\"><tpAmb>2</tpAmb>" +
                "<cStat>104</cStat><protNFe versao=\"4.00\"><infProt Id=\"ID135240000000001\"><tpAmb>2</tpAmb><verAplic>SP_4.00</verAplic>" +
                "<chNFe>" + Chave + "</chNFe><dhRecbto>2024-01-02T10:00:00-03:00</dhRecbto><nProt>135240000000001</nProt>" +
                "<digVal>ZGln</digVal><cStat>100</cStat><xMotivo>Autorizado</xMotivo></infProt></protNFe></retConsReciNFe>";

            var proc = new XmlDocument();
            // LoadXml throws if the joined string is not well-formed XML, which makes the test
            // fail before the asserts.
            proc.LoadXml(GeraXmlNfe.geraFormatoRemessa(assinado, retorno));
            var ns = new XmlNamespaceManager(proc.NameTable);
            // Elements in a default namespace match XPath steps only through a prefix, so "n" is
            // bound to the nfe namespace for the queries below.
            ns.AddNamespace("n", "http://www.portalfiscal.inf.br/nfe");

            Assert.Equal("nfeProc", proc.DocumentElement.LocalName);
            Assert.Equal("4.00", proc.DocumentElement.GetAttribute("versao"));
            Assert.Equal("NFe" + Chave, proc.SelectSingleNode("/n:nfeProc/n:NFe/n:infNFe/@Id", ns).Value);
            // GetElementsByTagName matches by qualified name, so it finds SignatureValue in the
            // xmldsig namespace, which has no prefix registered.
            Assert.Equal("abc", proc.GetElementsByTagName("SignatureValue")[0].InnerText);
            Assert.Equal("135240000000001", proc.SelectSingleNode("/n:nfeProc/n:protNFe/n:infProt/n:nProt", ns).InnerText);
            Assert.Equal("ID135240000000001", proc.SelectSingleNode("/n:nfeProc/n:protNFe/n:infProt/@Id", ns).Value);
            Assert.Equal("ZGln", proc.SelectSingleNode("/n:nfeProc/n:protNFe/n:infProt/n:digVal", ns).InnerText);
            // The protocol's cStat is 100, not the wrapper's 104, which shows the protocol was
            // taken from inside the reply.
            Assert.Equal("100", proc.SelectSingleNode("/n:nfeProc/n:protNFe/n:infProt/n:cStat", ns).InnerText);
        }
    }
}
