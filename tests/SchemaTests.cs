/*
 * Converts a note from the service tests' TXT layout into XML, signs it with the company's
 * certificate and checks ValidadorSchemaXML against the schemas beside the programs. The
 * validators return null for a valid document and a string of errors otherwise.
 */
using System.IO;
using System.Xml;
using BraroLio;
using Xunit;

namespace Tests
{
    /// <summary>ValidadorSchemaXML against the schemas shipped beside the programs.</summary>
    public class SchemaTests
    {
        /// <summary>
        /// One fixed key serves for the TXT name, the signed reference and the note's Id.
        /// </summary>
        const string Chave = "35240111222333000181550010000000021123456784";

        static XmlDocument NotaDoTxt(string nota = null)
        {
            // The TXT is named "NFE" + key, in the temp folder.
            string txt = Path.Combine(Path.GetTempPath(), "NFE" + Chave + ".txt");
            File.WriteAllText(txt, nota ?? ServiceNfeTests.NotaTxt(Chave));
            // The converter returns a file name in the input folder. The file is loaded, then
            // deleted there.
            string nome = new ConvertLayoutTxtToXml().convertTxtNfeToXml(txt);
            string arquivo = Path.Combine(Harness.In, nome);
            var doc = new XmlDocument();
            doc.Load(arquivo);
            File.Delete(arquivo);
            Certificado cert = Configs.getConfigCNPJ(Harness.Cnpj);
            // The signature references the note's Id, "#NFe" + key.
            SignVerify.SignXML(doc, cert.codCertificado_, "#NFe" + Chave, cert.senhaCertificado_, cert);
            return doc;
        }

        [Fact]
        public void NotaBuiltFromTxtIsValidAndLosesItWithoutARequiredElement()
        {
            XmlDocument nota = NotaDoTxt();
            Assert.Null(new ValidadorSchemaXML().validaXML_NFE2(nota.OuterXml));
            // Both validator entry points accept the signed note.
            Assert.Null(new ValidadorSchemaXML().validaXML_NFE(nota.OuterXml));

            XmlNode natOp = nota.GetElementsByTagName("natOp")[0];
            // Removing natOp makes the validator's message name the element.
            natOp.ParentNode.RemoveChild(natOp);
            string erros = new ValidadorSchemaXML().validaXML_NFE2(nota.OuterXml);
            Assert.NotNull(erros);
            Assert.Contains("natOp", erros);
        }

        [Fact]
        public void NotaWithAFormattedPhoneAndAReducedIcms51BaseIsValid()
        {
            // Gives the issuer a formatted phone, and replaces the ICMS 00 group with a CST 51
            // group whose base reduction is 10.00.
            string txt = ServiceNfeTests.NotaTxt(Chave).Replace("|BRASIL|\r\nE|", "|BRASIL|(11) 3333-4444|\r\nE|")
                .Replace("N02|0|00|3|10.00|18.00|1.80||", "N07|0|51|3|10.00|10.00|18.00|1.80|0.00|0.00|1.80||||");
            XmlDocument nota = NotaDoTxt(txt);
            Assert.Null(new ValidadorSchemaXML().validaXML_NFE2(nota.OuterXml));
            // The phone keeps only its digits: "(11) 3333-4444" becomes "1133334444".
            Assert.Equal("1133334444", nota.GetElementsByTagName("enderEmit")[0]["fone"].InnerText);
            Assert.Equal("10.00", nota.GetElementsByTagName("pRedBC")[0].InnerText);
        }

        [Fact]
        public void MdfeIsCheckedAgainstTheVersion300Schemas()
        {
            // An MDF-e batch with an almost empty ide, which must fail validation.
            string invalido = "<enviMDFe xmlns=\"http://www.portalfiscal.inf.br/mdfe\" versao=\"3.00\"><idLote>1</idLote>" +
                "<MDFe><infMDFe versao=\"3.00\" Id=\"MDFe" + Chave + "\"><ide><cUF>35</cUF></ide></infMDFe></MDFe></enviMDFe>";
            string erros = new ValidadorSchemaXML().validaXML_MDF(invalido);
            Assert.NotNull(erros);
            // The errors must come from the schemas themselves, not from a schema file that could
            // not be found.
            Assert.DoesNotContain("Could not find", erros);
        }
    }
}
