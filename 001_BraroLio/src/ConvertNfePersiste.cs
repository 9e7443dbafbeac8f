/*
 * Turns text records that are already split into string arrays into detached XML elements for an
 * invoice item. These cover the product block, import declarations and their additions, export
 * groups, batch tracking, vehicle, medicine and weapon details, and a single nRECOPI value. Each
 * builder skips index 0 and maps the following array positions, in a fixed order, to child
 * elements, trimming each value and leaving out an element whose trimmed value is empty. The
 * elements are created through the caller's XmlDocument but not attached to it, so the caller has
 * to place each returned node. getSeqXMLCEST_400 instead edits an existing prod element, inserting
 * CEST, indEscala and CNPJFab into it, so that prod node must already exist, as built by
 * getProdutoServico_400. A record shorter than a builder reads throws IndexOutOfRangeException,
 * and a null entry throws when Trim is called on it.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace BraroLio {
    internal partial class ConvertNfe {
        /// <summary>
        /// Builds a prod element from dados[1] through dados[24], so the array needs at least 25
        /// entries. Children are appended in reading order: cProd, cEAN, xProd, NCM, NVE, CEST,
        /// EXTIPI, CFOP, uCom, qCom, vUnCom, vProd, cEANTrib, uTrib, qTrib, vUnTrib, vFrete, vSeg,
        /// vDesc, vOutro, indTot, xPed, nItemPed and nFCI. The output order is therefore fixed by
        /// the order of the blocks below, not by the data.
        /// </summary>
        public static System.Xml.XmlNode getProdutoServico_310_1(string[] dados, XmlDocument xdoc) {
            // xNode is the prod container; xNodeFilho is reassigned to a fresh element in each
            // block, because appending the same element again would move it rather than add a
            // second child.
            XmlElement xNode = null;
            XmlElement xNodeFilho = null;
            // i is the running field position. It starts at 0 and every block increments it before
            // reading, so the first value read is dados[1] and index 0 is never touched.
            int i = 0;

            /*  Criando os campos de Produto, obrigatorios*/
            xNode = xdoc.CreateElement("prod");
            //<prod>
            i++;
            // A value that trims to nothing, such as three spaces, leaves the element out
            // entirely; a value of " 12 " becomes cProd with text "12".
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("cProd");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            // cEAN is created before the blank test and appended either way, so a blank position
            // still yields an empty cEAN element; only its text depends on the value.
            xNodeFilho = xdoc.CreateElement("cEAN");
            if (dados[i].Trim().Length > 0) {
                xNodeFilho.InnerText = dados[i].Trim();
            }
            xNode.AppendChild(xNodeFilho);
            i++;
            // From here on a blank position simply drops its element, so the elements after it
            // move up in the output but keep their relative order.
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("xProd");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("NCM");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("NVE");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            // In this layout CEST comes straight from position 6; the 4.00 builder reads cBenef
            // there instead and leaves CEST to getSeqXMLCEST_400.
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("CEST");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("EXTIPI");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("CFOP");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("uCom");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            // qCom, vUnCom and vProd are copied as trimmed text with no numeric parsing, so the
            // decimal format in the record reaches the XML unchanged.
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("qCom");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("vUnCom");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("vProd");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            xNodeFilho = xdoc.CreateElement("cEANTrib");
            if (dados[i].Trim().Length > 0) {
                xNodeFilho.InnerText = dados[i].Trim();
            }

            // para versão 3.10, o campo cEANTrib é obrigatório. Mesmo com valor "vazio"
            xNode.AppendChild(xNodeFilho);

            i++;
            // uTrib, qTrib and vUnTrib (positions 14 to 16) are dropped when blank, even though
            // cEANTrib just before them is always kept.
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("uTrib");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("qTrib");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("vUnTrib");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            // vFrete, vSeg, vDesc and vOutro (positions 17 to 20) follow the same skip-when-blank
            // rule; nothing here checks them against vProd.
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("vFrete");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("vSeg");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("vDesc");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("vOutro");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("indTot");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            i++;
            // xPed and nItemPed (positions 22 and 23) are tested separately, so either can appear
            // without the other.
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("xPed");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("nItemPed");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            i++;
            // nFCI at position 24 is the last value read; any entries after it in the array are
            // ignored.
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("nFCI");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            // The prod element is returned detached from xdoc, so the caller decides where it is
            // placed.
            return xNode;
        }

        /// <summary>
        /// Reads the same 24 positions as getProdutoServico_310_1 with one difference: position 6
        /// becomes cBenef instead of CEST. CEST, indEscala and CNPJFab are not produced here;
        /// getSeqXMLCEST_400 inserts them into this same prod instance afterwards, after NVE or NCM
        /// and therefore before cBenef.
        /// </summary>
        public static System.Xml.XmlNode getProdutoServico_400(string[] dados, XmlDocument xdoc) {
            XmlElement xNode = null;
            XmlElement xNodeFilho = null;
            // Same counting as in the 3.10 builder: pre-incremented from 0, so dados[0] is
            // skipped.
            int i = 0;
            /*  Criando os campos de Produto, obrigatorios, na versão 400 passa a ser na ordem do layout da SEFAZ*/
            xNode = xdoc.CreateElement("prod");
            //<prod>
            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("cProd");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            // As in the 3.10 builder, cEAN is always appended and is empty when its position is
            // blank.
            xNodeFilho = xdoc.CreateElement("cEAN");
            if (dados[i].Trim().Length > 0) {
                xNodeFilho.InnerText = dados[i].Trim();
            }
            xNode.AppendChild(xNodeFilho);
            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("xProd");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            // NCM and NVE stay optional here, but getSeqXMLCEST_400 later finds its insertion
            // point by these names, so leaving both out changes where CEST ends up.
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("NCM");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("NVE");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            // cBenef is appended right after NVE. Because CEST is later inserted directly after
            // NVE (or NCM), a complete prod ends up ordered NCM, NVE, CEST, indEscala, CNPJFab,
            // cBenef, EXTIPI.
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("cBenef");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            // From EXTIPI onward the position mapping is identical to getProdutoServico_310_1, so
            // one record shape serves both builders apart from position 6.
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("EXTIPI");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("CFOP");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("uCom");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("qCom");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("vUnCom");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("vProd");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            xNodeFilho = xdoc.CreateElement("cEANTrib");
            if (dados[i].Trim().Length > 0) {
                xNodeFilho.InnerText = dados[i].Trim();
            }
            // para versão 3.10 e 4.0, o campo cEANTrib é obrigatório. Mesmo com valor "vazio"
            xNode.AppendChild(xNodeFilho);

            i++;
            // uTrib, qTrib and vUnTrib again drop out when blank, unlike cEANTrib just above.
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("uTrib");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("qTrib");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("vUnTrib");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            // vFrete, vSeg, vDesc and vOutro are copied as text with no numeric parsing.
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("vFrete");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("vSeg");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("vDesc");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("vOutro");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("indTot");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            // xPed and nItemPed are tested independently, as in the 3.10 builder.
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("xPed");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("nItemPed");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            // nFCI at position 24 is the last value read; later entries are ignored.
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("nFCI");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            return xNode;
        }

        /// <summary>
        /// Builds a DI element from fixed positions 1 to 6: nDI, dDI, xLocDesemb, UFDesemb, dDesemb
        /// and cExportador. It indexes the array directly instead of using a counter. Here
        /// cExportador is position 6, while getDeclaracaoDeImportacao310 reads it from position 11,
        /// so the two need differently shaped records.
        /// </summary>
        public static System.Xml.XmlNode getDeclaracaoDeImportacao(string[] dados, XmlDocument xdoc) {
            XmlElement xNode = null;
            XmlElement xNodeFilho = null;

            //  DI

            xNode = xdoc.CreateElement("DI");

            //<DI>

            if (dados[1].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("nDI");
                xNodeFilho.InnerText = dados[1].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            if (dados[2].Trim().Length > 0) {
                // dDI and dDesemb are copied as text without parsing, so the record must already
                // hold the date in the form the output needs.
                xNodeFilho = xdoc.CreateElement("dDI");
                xNodeFilho.InnerText = dados[2].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            if (dados[3].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("xLocDesemb");
                xNodeFilho.InnerText = dados[3].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            if (dados[4].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("UFDesemb");
                xNodeFilho.InnerText = dados[4].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            if (dados[5].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("dDesemb");
                xNodeFilho.InnerText = dados[5].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            if (dados[6].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("cExportador");
                xNodeFilho.InnerText = dados[6].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            // If all six positions are blank, the result is a DI element with no children rather
            // than null.
            return xNode;
        }


        /// <summary>
        /// Inserts up to three optional children into an existing prod element instead of building
        /// a new one: CEST, indEscala and CNPJFab from positions 1 to 3. Each inserted node becomes
        /// the reference point for the next, so they stay in that order right after the anchor
        /// chosen below. It returns the same xProd instance it was given, now modified.
        /// </summary>
        public static System.Xml.XmlNode getSeqXMLCEST_400(string[] dados, XmlDocument xdoc, XmlNode xProd) {
            XmlElement xNodeFilho = null;
            XmlNode node1 = null;

            // The anchor is the first child named NVE; only when there is none is NCM used. For a
            // prod holding NCM, NVE and cBenef, CEST is placed between NVE and cBenef.
            node1 = xProd.SelectSingleNode("NVE");
            // If neither element exists, node1 stays null, and XmlNode.InsertAfter with a null
            // reference node inserts at the start of the child list, ahead of cProd.
            if (node1 == null) node1 = xProd.SelectSingleNode("NCM");
            /*  Criando os campos de Produto, opcional*/
            int i = 1;

            // Only a non-blank value is inserted. When CEST is blank the anchor does not move, so
            // indEscala goes directly after NVE or NCM.
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("CEST");
                xNodeFilho.InnerText = dados[i].Trim();
                node1 = xProd.InsertAfter(xNodeFilho, node1);
            }

            i++;
            // InsertAfter returns the inserted node. Assigning it back to node1 is what keeps
            // indEscala after CEST instead of between the anchor and CEST.
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("indEscala");
                xNodeFilho.InnerText = dados[i].Trim();
                node1 = xProd.InsertAfter(xNodeFilho, node1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("CNPJFab");
                xNodeFilho.InnerText = dados[i].Trim();
                node1 = xProd.InsertAfter(xNodeFilho, node1);
            }
            // The return value is the caller's own node, not a copy, so the caller may ignore it
            // and keep using its existing reference.
            return xProd;
        }

        /// <summary>
        /// Builds a DI element from positions 1 to 11, so the record needs at least 12 entries.
        /// Compared with getDeclaracaoDeImportacao, it adds tpViaTransp, vAFRMM, tpIntermedio, CNPJ
        /// and UFTerceiro between dDesemb and cExportador.
        /// </summary>
        public static System.Xml.XmlNode getDeclaracaoDeImportacao310(string[] dados, XmlDocument xdoc) {
            XmlElement xNode = null;
            XmlElement xNodeFilho = null;

            //  DI

            xNode = xdoc.CreateElement("DI");
            // This counter starts at 1 and is incremented after each block, which reads the same
            // positions as the pre-increment style used in the prod builders.
            int i = 1;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("nDI");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("dDI");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("xLocDesemb");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("UFDesemb");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("dDesemb");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            // tpViaTransp at position 6 takes the slot that holds cExportador in the six-field DI
            // layout, so a record meant for one builder misplaces values in the other.
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("tpViaTransp");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("vAFRMM");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("tpIntermedio");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            // CNPJ and UFTerceiro appear only when their own positions are non-blank; their
            // presence here does not depend on the value of tpIntermedio.
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("CNPJ");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("UFTerceiro");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            // cExportador is read from position 11, the last one used.
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("cExportador");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            return xNode;
        }



        /// <summary>
        /// Builds one adi element from positions 1 to 6: nAdicao, nSeqAdic, cFabricante, vDescDI,
        /// xPed and nItemPed. Each call holds a single addition, so several additions need one call
        /// per record.
        /// </summary>
        public static System.Xml.XmlNode getDeclaracaoDeImportacaoAdicoes(string[] dados, XmlDocument xdoc) {
            XmlElement xNode = null;
            XmlElement xNodeFilho = null;

            xNode = xdoc.CreateElement("adi");

            if (dados[1].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("nAdicao");
                xNodeFilho.InnerText = dados[1].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            if (dados[2].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("nSeqAdic");
                xNodeFilho.InnerText = dados[2].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            if (dados[3].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("cFabricante");
                xNodeFilho.InnerText = dados[3].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            if (dados[4].Trim().Length > 0) {
                // vDescDI is copied as text and is omitted when blank rather than written as zero.
                xNodeFilho = xdoc.CreateElement("vDescDI");
                xNodeFilho.InnerText = dados[4].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            if (dados[5].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("xPed");
                xNodeFilho.InnerText = dados[5].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            if (dados[6].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("nItemPed");
                xNodeFilho.InnerText = dados[6].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            return xNode;
        }



        /// <summary>
        /// Uses the same first four positions as getDeclaracaoDeImportacaoAdicoes, but position 5
        /// is nDraw and position 6 is never read. A six-field record in the other layout would
        /// therefore put its xPed value into nDraw and lose nItemPed.
        /// </summary>
        public static System.Xml.XmlNode getDeclaracaoDeImportacaoAdicoes310(string[] dados, XmlDocument xdoc) {
            XmlElement xNode = null;
            XmlElement xNodeFilho = null;

            xNode = xdoc.CreateElement("adi");
            if (dados[1].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("nAdicao");
                xNodeFilho.InnerText = dados[1].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            if (dados[2].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("nSeqAdic");
                xNodeFilho.InnerText = dados[2].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            if (dados[3].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("cFabricante");
                xNodeFilho.InnerText = dados[3].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            if (dados[4].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("vDescDI");
                xNodeFilho.InnerText = dados[4].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            if (dados[5].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("nDraw");
                xNodeFilho.InnerText = dados[5].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            return xNode;
        }

        /// <summary>
        /// Builds detExport with at most one child, nDraw from position 1. A blank value returns an
        /// empty detExport element, not null.
        /// </summary>
        public static System.Xml.XmlNode getGrupoInformacoesExportacaoItem310(string[] dados, XmlDocument xdoc) {
            XmlElement xNode = null;
            XmlElement xNodeFilho = null;

            xNode = xdoc.CreateElement("detExport");
            int i = 1;

            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("nDraw");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            return xNode;
        }

        /// <summary>
        /// Builds exportInde from positions 1 to 3: nRE, chNFe and qExport. It is returned on its
        /// own, so placing it inside a detExport is up to the caller.
        /// </summary>
        public static System.Xml.XmlNode getGrupoExportacaoIndireta310(string[] dados, XmlDocument xdoc) {
            XmlElement xNode = null;
            XmlElement xNodeFilho = null;

            xNode = xdoc.CreateElement("exportInde");
            int i = 1;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("nRE");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                // chNFe is copied as trimmed text with no length or format check.
                xNodeFilho = xdoc.CreateElement("chNFe");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }

            i++;
            if (dados[i].Trim().Length > 0) {
                xNodeFilho = xdoc.CreateElement("qExport");
                xNodeFilho.InnerText = dados[i].Trim();
                xNode.AppendChild(xNodeFilho);
            }
            // With all three positions blank, the result is an exportInde element with no
            // children.
            return xNode;
        }

        /// <summary>
        /// Builds a rastro element from positions 1 to 5: nLote, qLote, dFab, dVal and cAgreg. The
        /// first four line up with getDetalhamentoEspecificoMedicamento, but the fifth position is
        /// cAgreg here and vPMC there.
        /// </summary>
        public static System.Xml.XmlNode getGrupoRAstro_400(string[] dados, XmlDocument xdoc) {
            XmlElement d = null;
            XmlElement e = null;

            d = xdoc.CreateElement("rastro");
            int i = 1;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("nLote");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("qLote");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                // dFab and dVal are copied as text; no date parsing or ordering check between them
                // happens here.
                e = xdoc.CreateElement("dFab");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("dVal");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                // cAgreg is the last position read, so the record needs at least six entries.
                e = xdoc.CreateElement("cAgreg");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            return d;
        }

        /// <summary>
        /// Builds veicProd from positions 1 to 24, from tpOp to tpRest, so the record needs at
        /// least 25 entries. Every field uses the same rule of dropping the element when the
        /// trimmed value is blank.
        /// </summary>
        public static System.Xml.XmlNode getDetalhamentoEspecificoVeiculosNovos(string[] dados, XmlDocument xdoc) {
            XmlElement d = null;
            XmlElement e = null;
            d = xdoc.CreateElement("veicProd");
            int i = 1;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("tpOp");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            // A blank chassi is simply absent from the output. Later fields still keep their own
            // positions, so VIN is always read from position 19.
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("chassi");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("cCor");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("xCor");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("pot");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("cilin");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("pesoL");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("pesoB");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("nSerie");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                // tpComb and nMotor, like every field here, are copied as text without checking
                // any code list.
                e = xdoc.CreateElement("tpComb");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("nMotor");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("CMT");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("dist");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("anoMod");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("anoFab");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("tpPint");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("tpVeic");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("espVeic");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("VIN");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("condVeic");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("cMod");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                // cCorDENATRAN at position 22 is read independently of cCor at position 3, so
                // either can appear alone.
                e = xdoc.CreateElement("cCorDENATRAN");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("lota");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                // tpRest is the last position read; entries after position 24 are ignored.
                e = xdoc.CreateElement("tpRest");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }

            return d;
        }

        /// <summary>
        /// Builds med from positions 1 to 5: nLote, qLote, dFab, dVal and vPMC. The two _400
        /// variants read entirely different positions, so the builder chosen must match how the
        /// record was written.
        /// </summary>
        public static System.Xml.XmlNode getDetalhamentoEspecificoMedicamento(string[] dados, XmlDocument xdoc) {
            XmlElement d = null;
            XmlElement e = null;
            d = xdoc.CreateElement("med");

            int i = 1;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("nLote");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("qLote");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("dFab");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("dVal");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("vPMC");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }

            return d;
        }

        //PL_006i-NT2016_002
        public static System.Xml.XmlNode getDetalhamentoEspecificoMedicamento_400(string[] dados, XmlDocument xdoc) {
            // This med holds only cProdANVISA from position 1 and vPMC from position 2; it
            // produces no nLote, qLote, dFab or dVal.
            XmlElement d = null;
            XmlElement e = null;
            d = xdoc.CreateElement("med");

            int i = 1;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("cProdANVISA");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("vPMC");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }

            return d;

        }


        /// <summary>
        /// Adds xMotivoIsencao between cProdANVISA and vPMC, which moves vPMC from position 2 to
        /// position 3. The record (ignored, "123", "", "45.90") yields med with cProdANVISA and
        /// vPMC. The same record in getDetalhamentoEspecificoMedicamento_400 yields only
        /// cProdANVISA, because there position 2 is blank and position 3 is never read.
        /// </summary>
        public static System.Xml.XmlNode getDetalhamentoEspecificoMedicamento_400_NT2018_05(string[] dados, XmlDocument xdoc) {
            XmlElement d = null;
            XmlElement e = null;
            d = xdoc.CreateElement("med");

            int i = 1;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("cProdANVISA");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;

            if (dados[i].Trim().Length > 0) {
                // xMotivoIsencao is omitted when blank, so output from this builder can have the
                // same children as the older _400 layout.
                e = xdoc.CreateElement("xMotivoIsencao");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;

            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("vPMC");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }

            return d;
        }

        /// <summary>
        /// Builds arma from positions 1 to 4: tpArma, nSerie, nCano and descr. The container is
        /// typed XmlNode rather than XmlElement, which does not change the result because
        /// CreateElement still returns an element.
        /// </summary>
        public static System.Xml.XmlNode getDetalhamentoEspecificoArmamento(string[] dados, XmlDocument xdoc) {
            XmlNode d = null;
            XmlElement e = null;
            d = xdoc.CreateElement("arma");
            int i = 1;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("tpArma");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("nSerie");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                e = xdoc.CreateElement("nCano");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                // descr is taken as trimmed text; no length limit is applied here.
                e = xdoc.CreateElement("descr");
                e.InnerText = dados[i].Trim();
                d.AppendChild(e);
            }

            return d;
        }

        /// <summary>
        /// Returns a bare nRECOPI element whose text is the trimmed position 1, with no child
        /// elements. Unlike the other builders it does not test for a blank value, so a blank
        /// position still produces an nRECOPI element with empty text, and the record always needs
        /// at least two entries.
        /// </summary>
        public static System.Xml.XmlNode getNumeroRECOPI310(string[] dados, XmlDocument xdoc) {
            XmlElement d = null;

            d = xdoc.CreateElement("nRECOPI");
            d.InnerText = dados[1].Trim();

            return d;
        }
    }
}
