/*
 * Validates XML documents against XSD files on disk, returning null when valid and an error text
 * otherwise. Each public method builds a schema set for one document kind and, where it reads one,
 * its version, then validates either through XmlDocument.Validate or by reading to the end with a
 * validating XmlReader. Both routes report to MyValidationEventHandler, which clears isValid_ and
 * appends to errosSchema_. Those fields are instance state reset at the start of each run, so one
 * instance must not run two validations at once. validaXML_RPS chooses the GYN or APG route from
 * the configuration found for the document's CpfCnpj.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Windows.Forms;

namespace BraroLio
{
    public class ValidadorSchemaXML

    {
        /// <summary>
        /// Starts each run true and is set false by the handler on any reported event.
        /// </summary>
        private bool isValid_ = false;
        /// <summary>
        /// Accumulates every message of the current run; cleared together with isValid_ before each
        /// validation.
        /// </summary>
        private string errosSchema_ = "";
        /// <summary>
        /// Advanced only by the XmlReader loops, so validations done through XmlDocument.Validate
        /// report whatever value the last reader-based run left, or 0 on a new instance.
        /// </summary>
        private int linha_ = 0;
        /// <summary>
        /// Like linha_, set only in the reader loops; it holds the name of the node read before the
        /// one that raised the event.
        /// </summary>
        private string node_ = "";
        private string value_ = "";

        public string validaXML_RPS(string xml, string servidor, string porta, string banco, string ususario, string senha, string protocolo)
        {
            XmlDocument doc = new XmlDocument();
            doc.InnerXml = xml;
            // Looks for the namespaced CpfCnpj element first and falls back to the unqualified
            // name when the document uses no namespace.
            XmlNodeList cnpj = doc.GetElementsByTagName("CpfCnpj","http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd");
            if (cnpj.Count == 0)
                cnpj = doc.GetElementsByTagName("CpfCnpj");
          
            // With no CpfCnpj element at all, cnpj[0] is null and this throws; the method has no
            // catch, so the exception reaches the caller.
            string cnpjver = cnpj[0].FirstChild.InnerText;
            // The connection parameters are passed straight through so the configuration can be
            // looked up for this CNPJ; a null result means no entry exists.
            Certificado confObj = Configs.getConfigCNPJ(cnpjver, servidor, porta, banco, ususario, senha, protocolo);
            // vê o valor do cnpjemit para saber se emite para gyn ou apg
            if (confObj == null)
                return "CNPJ inexistente nas configurações RenneVoConf!";

            // ufFNS_ decides which schema family applies; any value other than GYN or APG returns
            // a message instead of validating.
            if (confObj.ufFNS_.Equals("GYN"))
                return validaXML_RPS_GYN(xml);
            else if (confObj.ufFNS_.Equals("APG"))
                return validaXML_RPS_APG(xml);
            else
                return "Sistema não emite para esta cidade configurada '"+confObj.ufFNS_+"' !";
        }

        public string validaXML_RPS_GYN(string xml)
        {
            Configs config = Configs.getConfs();
            string targetNamespace = "http://nfse.goiania.go.gov.br/xsd/nfse_gyn_v02.xsd";
            string path = config.dirApp_ + "\\schemas_nfs\\";

            XmlSchemaSet schemaSet = new XmlSchemaSet();
            // A missing or invalid schema file makes Add or Compile throw, and unlike the NFe
            // methods this one does not catch, so the exception propagates.
            schemaSet.Add(targetNamespace, path + "nfse_gyn_v02.xsd");

            schemaSet.Compile();

            XmlDocument doc = new XmlDocument();
            doc.InnerXml = xml;
            doc.Schemas.Add(schemaSet);
            // The handler only ever sets false and appends, so both fields must be reset before
            // Validate or results from an earlier run would leak in.
            isValid_ = true;
            errosSchema_ = "";

            // Validate walks the whole loaded document and calls the handler once per warning or
            // error; with none, isValid_ stays true and null is returned.
            doc.Validate(new ValidationEventHandler(MyValidationEventHandler));
            if (!isValid_)
                return errosSchema_;
            else
                return null;
        }

        public string validaXML_RPS_APG(string xml)
        {
            Configs config = Configs.getConfs();
            string targetNamespace = "http://www.issnetonline.com.br/webserviceabrasf/vsd/";
            string path = config.dirApp_ + "\\schemas_nfs\\";

            XmlSchemaSet schemaSet = new XmlSchemaSet();

            // Each of the three schema files is registered under its own namespace, which is the
            // prefix joined with the file name.
            schemaSet.Add(targetNamespace + "tipos_complexos.xsd", path + "tipos_complexos.xsd");
            schemaSet.Add(targetNamespace + "tipos_simples.xsd", path + "tipos_simples.xsd");
            schemaSet.Add(targetNamespace + "servico_consultar_situacao_lote_rps_envio.xsd", path + "servico_consultar_situacao_lote_rps_envio.xsd");

            schemaSet.Compile();

            // faz a validação
            XmlDocument doc = new XmlDocument();
            doc.InnerXml = xml;
            doc.Schemas.Add(schemaSet);
            isValid_ = true;
            errosSchema_ = "";

            doc.Validate(new ValidationEventHandler(MyValidationEventHandler));
            if (!isValid_)
                return errosSchema_;
            else
                return null;

        }

        public string validaXML_NFE2(string xmlNota)
        {
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();

                XmlDocument dadosxml = new XmlDocument();
                dadosxml.InnerXml = xmlNota;
                XmlNodeList eleNFe = dadosxml.GetElementsByTagName("infNFe");
                // A document without infNFe or without the versao attribute throws here, and the
                // catch below returns the exception message as the error text.
                string versao = eleNFe[0].Attributes["versao"].InnerText;
                if (versao.Equals("2.00"))
                {
                    settings.Schemas.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath+"\\schemas\\nfe_v2.00.xsd");
                    settings.Schemas.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\leiauteNFe_v2.00.xsd");
                    settings.Schemas.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\enviNFe_v2.00.xsd");
                    settings.Schemas.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\tiposBasico_v1.03.xsd");
                }
                else if (versao.Equals("4.00"))
                {
                    settings.Schemas.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath+"\\schemas\\nfe_v4.00.xsd");
                    settings.Schemas.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\leiauteNFe_v4.00.xsd");
                    settings.Schemas.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\enviNFe_v4.00.xsd");
                    settings.Schemas.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\tiposBasico_v4.00.xsd");
                }
                else
                {
                    settings.Schemas.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\leiauteNFe_v3.10.xsd");
                    settings.Schemas.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\enviNFe_v3.10.xsd");
                    settings.Schemas.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\tiposBasico_v3.10.xsd");
                    settings.Schemas.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\nfe_v3.10.xsd");
                }
                    // Without ValidationType.Schema the reader would ignore the schemas added
                    // above and report nothing.
                    settings.ValidationType = ValidationType.Schema;
                settings.ValidationEventHandler += new ValidationEventHandler(MyValidationEventHandler);
                XmlReader reader = XmlReader.Create(new StringReader(xmlNota), settings);
                isValid_ = true;
                errosSchema_ = "";
                // The handler runs inside Read before the loop updates these fields, so an error
                // raised on the third Read reports Linha 3 and the name of the second node; linha_
                // counts reads, not text lines.
                linha_ = 1;
                while (reader.Read())
                {
                    node_ = reader.Name;
                    linha_ = linha_ + 1;
                }
                if (!isValid_)
                {
                    return errosSchema_;
                }
                return null;
            }
            catch (Exception ex)
            {
                // Exceptions are also returned as text, so a caller sees a non-null string whether
                // the document failed validation or could not be processed at all.
                return ex.Message;
            }
        }


        public string validaXML_NFE(string xmlNota)
        {
            try
            {
                XmlDocument dadosxml = new XmlDocument();
                dadosxml.InnerXml = xmlNota;
                XmlNodeList eleNFe = dadosxml.GetElementsByTagName("infNFe");
                string versao = eleNFe[0].Attributes["versao"].InnerText;
                XmlSchemaSet schemaSet = new XmlSchemaSet();
                // 2.00 and 4.00 have their own schemas; every other version is checked against
                // the 3.10 schemas.
                if (versao.Equals("2.00"))
                {
                    schemaSet.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\nfe_v2.00.xsd");
                    schemaSet.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\leiauteNFe_v2.00.xsd");
                    schemaSet.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\enviNFe_v2.00.xsd");
                    schemaSet.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\tiposBasico_v1.03.xsd");
                }
                else if (versao.Equals("4.00"))
                {
                    schemaSet.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\nfe_v4.00.xsd");
                    schemaSet.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\leiauteNFe_v4.00.xsd");
                    schemaSet.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\enviNFe_v4.00.xsd");
                    schemaSet.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\tiposBasico_v4.00.xsd");
                }
                else
                {
                    schemaSet.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\nfe_v3.10.xsd");
                    schemaSet.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\leiauteNFe_v3.10.xsd");
                    schemaSet.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\enviNFe_v3.10.xsd");
                    schemaSet.Add("http://www.portalfiscal.inf.br/nfe", Application.StartupPath + "\\schemas\\tiposBasico_v3.10.xsd");
                }

                // Compile resolves the references between the four schema files before the
                // document is validated; a missing file throws and is returned as text by the
                // catch.
                schemaSet.Compile();

                XmlDocument doc = new XmlDocument();
                // LoadXml parses the same text again so the schema set can be attached to a fresh
                // document for Validate.
                doc.LoadXml(xmlNota);
                doc.Schemas.Add(schemaSet);
                isValid_ = true;
                errosSchema_ = "";

                // This route never touches linha_ or node_, so the Linha and Campo parts of each
                // message are leftovers rather than positions in this document.
                doc.Validate(new ValidationEventHandler(MyValidationEventHandler));
                if (!isValid_)
                {
                    return errosSchema_;
                }
                return null;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }

        public string validaXML_CCE(string xmlNota)
        {
            try
            {
                Configs config = Configs.getConfs();
                XmlSchemaSet schemaSet = new XmlSchemaSet();
                // CCE, envDPEC, envEPEC and consDPEC all follow the same steps, differing only in
                // their schema files, which come from config.dirApp_ rather than
                // Application.StartupPath.
                schemaSet.Add("http://www.portalfiscal.inf.br/nfe", config.dirApp_ + "\\schemas\\envCCe_v1.00.xsd");


                schemaSet.Compile();

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlNota);
                doc.Schemas.Add(schemaSet);
                isValid_ = true;
                errosSchema_ = "";

                doc.Validate(new ValidationEventHandler(MyValidationEventHandler));
                if (!isValid_)
                {
                    return errosSchema_;
                }
                return null;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }

        public string validaXML_envDPEC(string xmlNota)
        {
            try
            {
                Configs config = Configs.getConfs();
                XmlSchemaSet schemaSet = new XmlSchemaSet();
                schemaSet.Add("http://www.portalfiscal.inf.br/nfe", config.dirApp_ + "\\schemas\\envDPEC_V1.01.xsd");
                // The envelope schema and the layout schema are both registered under the same
                // namespace so that types defined in one can be referenced from the other.
                schemaSet.Add("http://www.portalfiscal.inf.br/nfe", config.dirApp_ + "\\schemas\\leiautedpec_v1.01.xsd");

                schemaSet.Compile();

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlNota);
                doc.Schemas.Add(schemaSet);
                isValid_ = true;
                errosSchema_ = "";

                doc.Validate(new ValidationEventHandler(MyValidationEventHandler));
                if (!isValid_)
                {
                    return errosSchema_;
                }
                return null;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }

        public string validaXML_envEPEC(string xmlNota)
        {
            try
            {
                Configs config = Configs.getConfs();
                XmlSchemaSet schemaSet = new XmlSchemaSet();
                schemaSet.Add("http://www.portalfiscal.inf.br/nfe", config.dirApp_ + "\\schemas\\envEPEC_V1.00.xsd");
                schemaSet.Add("http://www.portalfiscal.inf.br/nfe", config.dirApp_ + "\\schemas\\leiauteepec_v1.00.xsd");

                schemaSet.Compile();

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlNota);
                doc.Schemas.Add(schemaSet);
                isValid_ = true;
                errosSchema_ = "";

                doc.Validate(new ValidationEventHandler(MyValidationEventHandler));
                if (!isValid_)
                {
                    return errosSchema_;
                }
                return null;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }

        public string validaXML_consDPEC(string xmlNota)
        {
            try
            {
                Configs config = Configs.getConfs();
                XmlSchemaSet schemaSet = new XmlSchemaSet();
                schemaSet.Add("http://www.portalfiscal.inf.br/nfe", config.dirApp_ + "\\schemas\\consDPEC_v1.01.xsd");
                // consDPEC reuses the same layout schema file as envDPEC.
                schemaSet.Add("http://www.portalfiscal.inf.br/nfe", config.dirApp_ + "\\schemas\\leiautedpec_v1.01.xsd");


                schemaSet.Compile();

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlNota);
                doc.Schemas.Add(schemaSet);
                isValid_ = true;
                errosSchema_ = "";

                doc.Validate(new ValidationEventHandler(MyValidationEventHandler));
                if (!isValid_)
                {
                    return errosSchema_;
                }
                return null;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }

        // MDF
        public string validaXML_MDF(string xmlMdf)
        {
            try
            {
                // vê a versão usada no xml
                XmlReaderSettings settings = new XmlReaderSettings();
                XmlDocument dadosxml = new XmlDocument();
                dadosxml.InnerXml = xmlMdf;
                // A document whose root is not enviMDFe leaves root empty, so root[0] is null and
                // the access below throws, which the catch turns into the returned message.
                XmlNodeList root = dadosxml.GetElementsByTagName("enviMDFe");
                // Only version 3.00, the version of the schema files, loads schemas; for any other
                // version no schema is added and reading finishes without reporting errors.
                string versao = root[0].Attributes.GetNamedItem("versao").InnerText;
                if (versao.Equals("3.00"))
                {
                    settings.Schemas.Add("http://www.portalfiscal.inf.br/mdfe", Application.StartupPath + "\\schemas_mdf\\mdfeTiposBasico_v3.00.xsd");
                    settings.Schemas.Add("http://www.portalfiscal.inf.br/mdfe", Application.StartupPath + "\\schemas_mdf\\mdfeModalRodoviario_v3.00.xsd");
                    settings.Schemas.Add("http://www.portalfiscal.inf.br/mdfe", Application.StartupPath + "\\schemas_mdf\\mdfe_v3.00.xsd");
                    settings.Schemas.Add("http://www.portalfiscal.inf.br/mdfe", Application.StartupPath + "\\schemas_mdf\\enviMDFe_v3.00.xsd");
                    settings.Schemas.Add("http://www.portalfiscal.inf.br/mdfe", Application.StartupPath + "\\schemas_mdf\\mdfeModalAereo_v3.00.xsd");
                    settings.Schemas.Add("http://www.portalfiscal.inf.br/mdfe", Application.StartupPath + "\\schemas_mdf\\mdfeModalAquaviario_v3.00.xsd");
                    settings.Schemas.Add("http://www.portalfiscal.inf.br/mdfe", Application.StartupPath + "\\schemas_mdf\\mdfeModalFerroviario_v3.00.xsd");
                    settings.Schemas.Add("http://www.portalfiscal.inf.br/mdfe", Application.StartupPath + "\\schemas_mdf\\tiposGeralMDFe_v3.00.xsd");
                }

                // Schema validation is switched on even when no schema was added, in which case
                // the reader finishes without raising any event and null is returned.
                settings.ValidationType = ValidationType.Schema;
                settings.ValidationEventHandler += new ValidationEventHandler(MyValidationEventHandler);
                XmlReader reader = XmlReader.Create(new StringReader(xmlMdf), settings);
                isValid_ = true;
                errosSchema_ = "";
                linha_ = 1;
                // Reading to the end is what triggers validation; the loop body only tracks the
                // position used in error messages.
                while (reader.Read())
                {
                    node_ = reader.Name;
                    linha_ = linha_ + 1;
                }
                if (!isValid_)
                {
                    return errosSchema_;
                }
                return null;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        // Collect any warnings or errors.
        private void MyValidationEventHandler(object sender, ValidationEventArgs args)
        {
            try
            {
                // Warnings also clear isValid_, so a document that produces only warnings is still
                // returned as failing.
                isValid_ = false;
                // Each entry reads like "Error ; Linha: 3 ; Campo: ide ; message " and entries are
                // simply concatenated, separated by the trailing space.
                errosSchema_ = errosSchema_ + args.Severity.ToString() + " ; Linha: " + linha_.ToString() + " ; Campo: " + node_ + " ; " + args.Message + " ";
            }
            catch(Exception e) { errosSchema_ += e.Message; }
        }
    }
}
