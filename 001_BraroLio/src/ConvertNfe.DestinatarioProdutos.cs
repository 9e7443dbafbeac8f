/*
 * Turns records that arrive as string arrays into detached XML elements such as dest, enderDest,
 * retirada, entrega, autXML, det and prod. Each method reads fixed positions starting at dados[1]
 * and creates its elements through the supplied XmlDocument. It adds a child for every field that
 * is not blank after Trim and returns the element for the caller to place; the order of the
 * AppendChild calls fixes the order of the children. A few items are written even when their field
 * is blank: cEAN, cEANTrib, the nItem attribute and the standalone CNPJ, CPF and idEstrangeiro
 * nodes. The methods keep no state of their own, but the IE and ISUF cleanup rewrites entries of
 * the caller's array, and a non-blank email in dest is also passed to dbNfe.insertEMailNota.
 */
namespace BraroLio
{
    using System;
    using System.Xml;

    internal partial class ConvertNfe
    {
        /// <summary>
        /// Reads dados[1] to dados[6] in order as xNome, indIEDest, IE, ISUF, IM and email, so the
        /// array needs at least seven entries or an IndexOutOfRangeException is thrown. Children
        /// are appended in that fixed order, and each one is left out when its field is blank.
        /// CNPJ, CPF, idEstrangeiro and enderDest are not added here; the separate methods below
        /// produce them. idNota is used only to tag the email passed to dbNfe.insertEMailNota.
        /// </summary>
        public static XmlNode getDestinatario_310(string[] dados, XmlDocument xdoc, string idNota)
        {
            // i starts at 1 because index 0 is never read. Each i++ moves to the next field, so
            // inserting a field in the record layout means shifting every later read by one.
            int i = 1;
            XmlElement node = null;
            XmlElement newChild = null;
            // CreateElement without a namespace argument gives an element with an empty namespace
            // URI. The element belongs to xdoc but is not in its tree until a caller appends the
            // returned node.
            node = xdoc.CreateElement("dest");
            // Each field is tested after Trim, so empty and whitespace-only values both count as
            // absent and produce no element. A null entry throws NullReferenceException instead.
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xNome");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                // indIEDest is copied as trimmed text with no check on which values it holds.
                newChild = xdoc.CreateElement("indIEDest");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            // The blank test uses the trimmed value, but the cleaning below works on the raw one.
            // Spaces are removed there anyway, so only other whitespace, such as a tab, could
            // reach the output text.
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("IE");
                // The cleaned value is written back into dados, so the caller's array holds it
                // afterwards. Example: " 12.345.678-x " loses its dashes, dots and spaces and is
                // upper-cased to "12345678X".
                dados[i] = dados[i].Replace("-", "");
                dados[i] = dados[i].Replace(".", "");
                dados[i] = dados[i].Replace(" ", "");
                newChild.InnerText = dados[i].ToUpper();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                // Separators are stripped before the inner length check. That check is needed
                // because a field made only of separators, such as ".-", is non-blank yet becomes
                // empty here; it is then skipped instead of reaching Convert.ToInt32. As with IE,
                // the stripped value is stored back into the caller's array.
                dados[i] = dados[i].Replace("-", "");
                dados[i] = dados[i].Replace(".", "");
                dados[i] = dados[i].Replace(" ", "");
                if (dados[i].Length > 0)
                {
                    newChild = xdoc.CreateElement("ISUF");
                    // Converting through int drops leading zeros: "0012.345" becomes "0012345",
                    // then 12345, then "12345". Letters, or a value above 2147483647, make
                    // Convert.ToInt32 throw FormatException or OverflowException. Nothing here
                    // catches either, so no dest element is returned.
                    newChild.InnerText = Convert.ToString(Convert.ToInt32(dados[i].Trim()));
                    node.AppendChild(newChild);
                }
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("IM");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("email");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
                // Besides writing the email element, the method passes the trimmed address to
                // dbNfe.insertEMailNota with the id prefixed by "#"; for example, idNota "123"
                // gives "#123". The call happens while the XML is still being built, so it has
                // already run even if a later step of the conversion throws.
                dbNfe.insertEMailNota("#" + idNota, dados[i].Trim());
            }
            return node;
        }

        /// <summary>
        /// Unlike the dest children, the CNPJ element is returned even when dados[1] is blank, and
        /// it then has no text. Only dados[1] is read, so the array needs at least two entries.
        /// </summary>
        public static XmlNode getCNPJDestinatario(string[] dados, XmlDocument xdoc)
        {
            XmlElement node = null;
            node = xdoc.CreateElement("CNPJ");
            if (dados[1].Trim().Length > 0)
            {
                node.InnerText = dados[1].Trim();
            }
            return node;
        }

        /// <summary>
        /// Same pattern as getCNPJDestinatario under the element name CPF: the element is always
        /// returned, and it gets text only when dados[1] is non-blank.
        /// </summary>
        public static XmlNode getCPFDestinatario(string[] dados, XmlDocument xdoc)
        {
            XmlElement node = null;
            node = xdoc.CreateElement("CPF");
            if (dados[1].Trim().Length > 0)
            {
                node.InnerText = dados[1].Trim();
            }
            return node;
        }

        /// <summary>
        /// Same pattern as getCNPJDestinatario under the element name idEstrangeiro: the element is
        /// always returned, with text only for a non-blank dados[1].
        /// </summary>
        public static XmlNode getIdEstrangeiro(string[] dados, XmlDocument xdoc)
        {
            XmlElement node = null;
            node = xdoc.CreateElement("idEstrangeiro");
            if (dados[1].Trim().Length > 0)
            {
                node.InnerText = dados[1].Trim();
            }
            return node;
        }

        /// <summary>
        /// Maps dados[1] to dados[11] onto xLgr, nro, xCpl, xBairro, cMun, xMun, UF, CEP, cPais,
        /// xPais and fone, so the array needs twelve entries. Every field is optional, and
        /// whichever children are present keep this relative order.
        /// </summary>
        public static XmlNode getEnderDestinatario(string[] dados, XmlDocument xdoc)
        {
            XmlElement node = null;
            XmlElement newChild = null;
            node = xdoc.CreateElement("enderDest");
            if (dados[1].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xLgr");
                newChild.InnerText = dados[1].Trim();
                node.AppendChild(newChild);
            }
            if (dados[2].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("nro");
                newChild.InnerText = dados[2].Trim();
                node.AppendChild(newChild);
            }
            if (dados[3].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xCpl");
                newChild.InnerText = dados[3].Trim();
                node.AppendChild(newChild);
            }
            if (dados[4].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xBairro");
                newChild.InnerText = dados[4].Trim();
                node.AppendChild(newChild);
            }
            if (dados[5].Trim().Length > 0)
            {
                // cMun, CEP, cPais and the other codes are copied as trimmed text with no digit
                // check or reformatting. Any punctuation in the source, such as a dash in a CEP,
                // reaches the XML unchanged.
                newChild = xdoc.CreateElement("cMun");
                newChild.InnerText = dados[5].Trim();
                node.AppendChild(newChild);
            }
            if (dados[6].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xMun");
                newChild.InnerText = dados[6].Trim();
                node.AppendChild(newChild);
            }
            if (dados[7].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("UF");
                newChild.InnerText = dados[7].Trim();
                node.AppendChild(newChild);
            }
            if (dados[8].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("CEP");
                newChild.InnerText = dados[8].Trim();
                node.AppendChild(newChild);
            }
            if (dados[9].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("cPais");
                newChild.InnerText = dados[9].Trim();
                node.AppendChild(newChild);
            }
            if (dados[10].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xPais");
                newChild.InnerText = dados[10].Trim();
                node.AppendChild(newChild);
            }
            // The blank test runs before the separators are removed, so a phone made only of
            // separators, such as "( ) -", passes it and produces a fone element with empty text.
            if (dados[11].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("fone");
                // The separators "(", ")", "-" and spaces are removed, and the value is kept as
                // text, so leading zeros stay.
                newChild.InnerText = dados[11].Trim().Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "");
                node.AppendChild(newChild);
            }
            return node;
        }

        /// <summary>
        /// Builds an element named retirada from dados[1] to dados[7] as xNome, xFant, IE, IEST,
        /// IM, CNAE and CRT, so the array needs eight entries. It shares the root name with
        /// getDadosLocalRetirada but not its field layout, so each record has to reach the method
        /// whose positions it matches.
        /// </summary>
        public static XmlNode getDadosLocal(string[] dados, XmlDocument xdoc)
        {
            XmlElement node = null;
            XmlElement newChild = null;
            node = xdoc.CreateElement("retirada");
            if (dados[1].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xNome");
                newChild.InnerText = dados[1].Trim();
                node.AppendChild(newChild);
            }
            if (dados[2].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xFant");
                newChild.InnerText = dados[2].Trim();
                node.AppendChild(newChild);
            }
            if (dados[3].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("IE");
                // Same IE cleaning as in getDestinatario_310: dashes, dots and spaces are removed
                // from dados[3] in place, which changes the caller's array, and the result is
                // upper-cased.
                dados[3] = dados[3].Replace("-", "");
                dados[3] = dados[3].Replace(".", "");
                dados[3] = dados[3].Replace(" ", "");
                newChild.InnerText = dados[3].ToUpper();
                node.AppendChild(newChild);
            }
            if (dados[4].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("IEST");
                newChild.InnerText = dados[4].Trim();
                node.AppendChild(newChild);
            }
            if (dados[5].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("IM");
                newChild.InnerText = dados[5].Trim();
                node.AppendChild(newChild);
            }
            if (dados[6].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("CNAE");
                newChild.InnerText = dados[6].Trim();
                node.AppendChild(newChild);
            }
            if (dados[7].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("CRT");
                newChild.InnerText = dados[7].Trim();
                node.AppendChild(newChild);
            }
            return node;
        }

        /// <summary>
        /// Address-only layout: dados[1] to dados[7] become xLgr, nro, xCpl, xBairro, cMun, xMun
        /// and UF, and blank fields are omitted. It has no xNome, CEP, cPais, xPais, fone, email or
        /// IE; the NT2018_05 variant adds those.
        /// </summary>
        public static XmlNode getDadosLocalRetirada(string[] dados, XmlDocument xdoc)
        {
            XmlElement node = null;
            XmlElement newChild = null;
            node = xdoc.CreateElement("retirada");
            if (dados[1].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xLgr");
                newChild.InnerText = dados[1].Trim();
                node.AppendChild(newChild);
            }
            if (dados[2].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("nro");
                newChild.InnerText = dados[2].Trim();
                node.AppendChild(newChild);
            }
            if (dados[3].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xCpl");
                newChild.InnerText = dados[3].Trim();
                node.AppendChild(newChild);
            }
            if (dados[4].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xBairro");
                newChild.InnerText = dados[4].Trim();
                node.AppendChild(newChild);
            }
            if (dados[5].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("cMun");
                newChild.InnerText = dados[5].Trim();
                node.AppendChild(newChild);
            }
            if (dados[6].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xMun");
                newChild.InnerText = dados[6].Trim();
                node.AppendChild(newChild);
            }
            if (dados[7].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("UF");
                newChild.InnerText = dados[7].Trim();
                node.AppendChild(newChild);
            }
            return node;
        }

        /// <summary>
        /// Reads fourteen fields, dados[1] to dados[14], so the array needs fifteen entries.
        /// Because xNome takes index 1, every address field sits one position later than in
        /// getDadosLocalRetirada. A record in the shorter layout would put its xLgr value under
        /// xNome here and then throw once i passes the end of the array.
        /// </summary>
        public static XmlNode getDadosLocalRetirada_NT2018_05(string[] dados, XmlDocument xdoc)
        {
            // i starts at 0 and is incremented before each read, so the first field used is
            // dados[1].
            int i = 0;
            XmlElement node = null;
            XmlElement newChild = null;
            node = xdoc.CreateElement("retirada");
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xNome");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xLgr");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("nro");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xCpl");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xBairro");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("cMun");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xMun");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("UF");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("CEP");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("cPais");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xPais");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            // Here fone and IE are only trimmed. Unlike the enderDest fone and the dest IE, any
            // separators in the record stay in the output.
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("fone");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("email");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("IE");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            return node;
        }

        /// <summary>
        /// The CNPJ text is set without a blank check, so a blank field yields an empty CNPJ
        /// element rather than no element. getCPFLocalRetirada, the two entrega builders and the
        /// autXML CPF and CNPJ builders below work the same way.
        /// </summary>
        public static XmlNode getCNPJLocalRetirada(string[] dados, XmlDocument xdoc)
        {
            XmlElement node = null;
            node = xdoc.CreateElement("CNPJ");
            node.InnerText = dados[1].Trim();
            return node;
        }

        public static XmlNode getCPFLocalRetirada(string[] dados, XmlDocument xdoc)
        {
            XmlElement node = null;
            node = xdoc.CreateElement("CPF");
            node.InnerText = dados[1].Trim();
            return node;
        }

        /// <summary>
        /// Same seven positions and the same omission of blank fields as getDadosLocalRetirada, but
        /// the root element is entrega.
        /// </summary>
        public static XmlNode getDadosLocalEntrega(string[] dados, XmlDocument xdoc)
        {
            XmlElement node = null;
            XmlElement newChild = null;
            node = xdoc.CreateElement("entrega");
            if (dados[1].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xLgr");
                newChild.InnerText = dados[1].Trim();
                node.AppendChild(newChild);
            }
            if (dados[2].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("nro");
                newChild.InnerText = dados[2].Trim();
                node.AppendChild(newChild);
            }
            if (dados[3].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xCpl");
                newChild.InnerText = dados[3].Trim();
                node.AppendChild(newChild);
            }
            if (dados[4].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xBairro");
                newChild.InnerText = dados[4].Trim();
                node.AppendChild(newChild);
            }
            if (dados[5].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("cMun");
                newChild.InnerText = dados[5].Trim();
                node.AppendChild(newChild);
            }
            if (dados[6].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xMun");
                newChild.InnerText = dados[6].Trim();
                node.AppendChild(newChild);
            }
            if (dados[7].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("UF");
                newChild.InnerText = dados[7].Trim();
                node.AppendChild(newChild);
            }
            return node;
        }

        /// <summary>
        /// Reads the same fourteen positions in the same order as getDadosLocalRetirada_NT2018_05
        /// and handles them the same way, under an entrega root. A layout change made in only one
        /// of the two makes them read records differently.
        /// </summary>
        public static XmlNode getDadosLocalEntrega_NT2018_05(string[] dados, XmlDocument xdoc)
        {
            int i = 0;
            XmlElement node = null;
            XmlElement newChild = null;
            node = xdoc.CreateElement("entrega");
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xNome");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xLgr");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("nro");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xCpl");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xBairro");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("cMun");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xMun");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("UF");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("CEP");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("cPais");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xPais");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("fone");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("email");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("IE");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            return node;
        }

        /// <summary>
        /// Same body as getCNPJLocalRetirada: trimmed dados[1] with no blank check, so a blank
        /// field gives an empty CNPJ element.
        /// </summary>
        public static XmlNode getCNPJLocalEntrega(string[] dados, XmlDocument xdoc)
        {
            XmlElement node = null;
            node = xdoc.CreateElement("CNPJ");
            node.InnerText = dados[1].Trim();
            return node;
        }

        /// <summary>
        /// Same body as getCPFLocalRetirada: trimmed dados[1] with no blank check.
        /// </summary>
        public static XmlNode getCPFLocalEntrega(string[] dados, XmlDocument xdoc)
        {
            XmlElement node = null;
            node = xdoc.CreateElement("CPF");
            node.InnerText = dados[1].Trim();
            return node;
        }

        /// <summary>
        /// Returns a bare autXML element with no text and no children. Anything it should contain
        /// has to be appended by the caller after the call.
        /// </summary>
        public static XmlNode getDadosPessoasAutorizadasAcessarXml(string[] dados, XmlDocument xdoc)
        {
            XmlElement node = null;
            XmlElement newChild = null;
            node = xdoc.CreateElement("autXML");
            return node;
        }

        /// <summary>
        /// Returns a CPF element whose text is the trimmed dados[1], written even when blank. The
        /// CNPJ builder that follows is identical apart from the element name.
        /// </summary>
        public static XmlNode getDadosPessoasAutorizadasAcessarXmlCPF(string[] dados, XmlDocument xdoc)
        {
            XmlElement node = null;
            XmlElement newChild = null;
            node = xdoc.CreateElement("CPF");
            node.InnerText = dados[1].Trim();
            return node;
        }

        public static XmlNode getDadosPessoasAutorizadasAcessarXmlCNPJ(string[] dados, XmlDocument xdoc)
        {
            XmlElement node = null;
            XmlElement newChild = null;
            node = xdoc.CreateElement("CNPJ");
            node.InnerText = dados[1].Trim();
            return node;
        }

        /// <summary>
        /// Creates a det element whose nItem attribute is always set from the trimmed dados[1],
        /// even to an empty string. It adds infAdProd only when dados[2] is non-blank, so the array
        /// needs three entries. The prod content is not built here; getProdutoServico creates it as
        /// a separate node.
        /// </summary>
        public static XmlNode getDetalhamentoServico(string[] dados, XmlDocument xdoc)
        {
            XmlElement node = null;
            XmlAttribute newAttribute = null;
            XmlElement newChild = null;
            node = xdoc.CreateElement("det");
            newAttribute = xdoc.CreateAttribute("nItem");
            newAttribute.Value = dados[1].Trim();
            node.Attributes.Append(newAttribute);
            if (dados[2].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("infAdProd");
                newChild.InnerText = dados[2].Trim();
                node.AppendChild(newChild);
            }
            return node;
        }

        /// <summary>
        /// Keeps only the nItem attribute from dados[1] and never reads dados[2]. No infAdProd
        /// child is added, and a two-entry array is enough.
        /// </summary>
        public static XmlNode getDetalhamentoServico_400(string[] dados, XmlDocument xdoc)
        {
            int i = 1;
            XmlElement node = null;
            XmlAttribute newAttribute = null;
            XmlElement newChild = null;
            node = xdoc.CreateElement("det");
            newAttribute = xdoc.CreateAttribute("nItem");
            newAttribute.Value = dados[i].Trim();
            node.Attributes.Append(newAttribute);
            return node;
        }

        /// <summary>
        /// Maps dados[1] to dados[21] onto prod children in the order the index comments show, so
        /// the array needs 22 entries. Values are trimmed and copied as text with no numeric
        /// parsing: quantities and amounts such as "10.5000" go out exactly as the record spells
        /// them, decimal separator included. Blank fields are omitted, except cEAN and cEANTrib.
        /// </summary>
        public static XmlNode getProdutoServico(string[] dados, XmlDocument xdoc)
        {
            int i = 0;
            XmlElement node = null;
            XmlElement newChild = null;
            node = xdoc.CreateElement("prod");
            i++;//1
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("cProd");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//2
            // cEAN is created before the check and appended unconditionally. A blank field
            // therefore still yields an empty cEAN element between cProd and xProd; moving the
            // AppendChild inside the if would drop that element.
            newChild = xdoc.CreateElement("cEAN");
            if (dados[i].Trim().Length > 0)
            {
                newChild.InnerText = dados[i].Trim();
            }
         
            node.AppendChild(newChild);                                 
            
            i++;//3
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xProd");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//4
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("NCM");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//5
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("EXTIPI");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//6
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("CFOP");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//7
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("uCom");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//8
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("qCom");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//9
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("vUnCom");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//10
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("vProd");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//11
            // cEANTrib follows the same always-present pattern as cEAN and sits between vProd and
            // uTrib.
            newChild = xdoc.CreateElement("cEANTrib");
            if (dados[i].Trim().Length > 0)
            {
                newChild.InnerText = dados[i].Trim();
            }
           
            node.AppendChild(newChild);
            
            
            i++;//12
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("uTrib");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//13
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("qTrib");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//14
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("vUnTrib");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//15
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("vFrete");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//16
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("vSeg");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//17
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("vDesc");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//18
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("vOutro");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//19
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("indTot");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//20
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xPed");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//21
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("nItemPed");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            return node;
        }

        /// <summary>
        /// Same as getProdutoServico for positions 1 to 21, including the always-present cEAN and
        /// cEANTrib, plus nFCI from dados[22]. The array therefore needs 23 entries: a 22-entry
        /// record that works with getProdutoServico throws IndexOutOfRangeException here.
        /// </summary>
        public static XmlNode getProdutoServico_310(string[] dados, XmlDocument xdoc)
        {
            int i = 0;
            XmlElement node = null;
            XmlElement newChild = null;
            node = xdoc.CreateElement("prod");
            i++;//1
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("cProd");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//2
            newChild = xdoc.CreateElement("cEAN");
            if (dados[i].Trim().Length > 0)
            {
                newChild.InnerText = dados[i].Trim();
            }
            node.AppendChild(newChild);
            i++;//3
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xProd");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//4
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("NCM");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//5
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("EXTIPI");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//6
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("CFOP");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//7
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("uCom");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//8
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("qCom");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//9
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("vUnCom");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//10
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("vProd");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//11
            newChild = xdoc.CreateElement("cEANTrib");
            if (dados[i].Trim().Length > 0)
            {
                newChild.InnerText = dados[i].Trim();
            }
            node.AppendChild(newChild);
            i++;//12
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("uTrib");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//13
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("qTrib");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//14
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("vUnTrib");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//15
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("vFrete");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//16
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("vSeg");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//17
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("vDesc");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//18
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("vOutro");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//19
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("indTot");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//20
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("xPed");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//21
            if (dados[i].Trim().Length > 0)
            {
                newChild = xdoc.CreateElement("nItemPed");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            i++;//22
            if (dados[i].Trim().Length > 0)
            {
                // nFCI is the last child, after nItemPed, and it is omitted when blank.
                newChild = xdoc.CreateElement("nFCI");
                newChild.InnerText = dados[i].Trim();
                node.AppendChild(newChild);
            }
            return node;
        }
    }
}
