/*
 * Builds XML fragments for an item's import tax, PIS, COFINS and ISSQN groups, the returned-tax
 * groups and the ICMS totals, all from text records already split into string arrays. Each builder
 * reads its fields starting at index 1 and trims them. For every non-blank value it appends a
 * child element holding that text under a new wrapper element created by the given XmlDocument.
 * Blank fields are left out, except vII in the totals. The returned nodes are created but not
 * attached, so the caller places them in the tree. The Outras07/10/09 helpers instead amend a node
 * that already exists, such as the one getPISOutras or getCOFINSOutras returns, so that call has
 * to come first.
 */
using System;
using MailBee.Mime;
using System.Xml;
using BraroLio;

namespace BraroLio {
    internal partial class ConvertNfe {
        /// <summary>
        /// Builds an II element from dados[1..4] as vBC, vDespAdu, vII and vIOF, in that order;
        /// dados[0] is never read, and the array needs at least five entries or indexing throws
        /// IndexOutOfRangeException. A value of only spaces counts as absent, so for dados = {x,
        /// "100.00", " ", "12.00", ""} the result is
        /// &lt;II&gt;&lt;vBC&gt;100.00&lt;/vBC&gt;&lt;vII&gt;12.00&lt;/vII&gt;&lt;/II&gt;.
        /// </summary>
        public static XmlNode getII(string[] dados, XmlDocument xdoc) { //G
            XmlElement raiz = null, el1 = null;

            // The wrapper is created first and returned even when every field is blank, which
            // gives an empty II element.
            raiz = xdoc.CreateElement("II");

            // Each field is trimmed once for the test and again for the text; a null entry makes
            // Trim throw NullReferenceException rather than being skipped.
            if (dados[1].Trim().Length > 0) {   //vBC
                el1 = xdoc.CreateElement("vBC");
                el1.InnerText = dados[1].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[2].Trim().Length > 0) {   //vDespAdu
                el1 = xdoc.CreateElement("vDespAdu");
                el1.InnerText = dados[2].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[3].Trim().Length > 0) {   //vII
                el1 = xdoc.CreateElement("vII");
                el1.InnerText = dados[3].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[4].Trim().Length > 0) {   //vIOF
                el1 = xdoc.CreateElement("vIOF");
                el1.InnerText = dados[4].Trim();
                raiz.AppendChild(el1);
            }
            return raiz;
        }

        /// <summary>
        /// Returns an empty PIS wrapper and ignores dados; it has no children until the caller
        /// appends one of the groups built below.
        /// </summary>
        public static XmlNode getPIS(string[] dados, XmlDocument xdoc) {    //Q02
            XmlElement raiz = null;
            raiz = xdoc.CreateElement("PIS");
            return raiz;
        }
        /// <summary>
        /// Builds PISAliq with CST, vBC, pPIS and vPIS taken from dados[1] to dados[4], so the
        /// array needs at least five entries.
        /// </summary>
        public static XmlNode getPISTributadoAliquota(string[] dados, XmlDocument xdoc) {
            XmlElement raiz = null, el1 = null;

            //Observações:
            //1. O grupo PISAliq recebe PIS tributáveis pela alíquota.
            //Opção: Grupo de TAG de informação do PIS

            raiz = xdoc.CreateElement("PISAliq");

            // The appends run in a fixed order, so child order in the output follows this method
            // and not the input; a blank field leaves a gap without shifting the others, e.g. a
            // blank dados[2] yields CST, pPIS, vPIS.
            if (dados[1].Trim().Length > 0) {   //CST
                el1 = xdoc.CreateElement("CST");
                el1.InnerText = dados[1].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[2].Trim().Length > 0) {   //vBC
                el1 = xdoc.CreateElement("vBC");
                el1.InnerText = dados[2].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[3].Trim().Length > 0) {   //pPIS
                el1 = xdoc.CreateElement("pPIS");
                el1.InnerText = dados[3].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[4].Trim().Length > 0) {   //vPIS
                el1 = xdoc.CreateElement("vPIS");
                el1.InnerText = dados[4].Trim();
                raiz.AppendChild(el1);
            }
            return raiz;
        }
        /// <summary>
        /// Same pattern as getPISTributadoAliquota but for a quantity-based record: dados[1..4]
        /// become CST, qBCProd, vAliqProd and vPIS.
        /// </summary>
        public static XmlNode getPISTributadoPorQtde(string[] dados, XmlDocument xdoc) {
            XmlElement raiz = null, el1 = null;

            //Observações:
            //1. O grupo PISQtde recebe PIS informado por quantidade.
            //Opção: Grupo de TAG de informação do PIS

            raiz = xdoc.CreateElement("PISQtde");

            if (dados[1].Trim().Length > 0) {   //CST
                el1 = xdoc.CreateElement("CST");
                el1.InnerText = dados[1].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[2].Trim().Length > 0) {   //qBCProd
                el1 = xdoc.CreateElement("qBCProd");
                el1.InnerText = dados[2].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[3].Trim().Length > 0) {   //vAliqProd
                el1 = xdoc.CreateElement("vAliqProd");
                el1.InnerText = dados[3].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[4].Trim().Length > 0) {   //vPIS
                el1 = xdoc.CreateElement("vPIS");
                el1.InnerText = dados[4].Trim();
                raiz.AppendChild(el1);
            }
            return raiz;
        }

        /// <summary>
        /// Reads only dados[1]; with a blank CST the result is an empty PISNT element, which the
        /// method still returns.
        /// </summary>
        public static XmlNode getPISNaoTributado(string[] dados, XmlDocument xdoc) {    //Q04
            XmlElement raiz = null, el1 = null;

            //Observações:
            //1. O grupo PISNT recebe PIS não tributáveis.
            //Opção: Grupo de TAG de informação do PIS

            raiz = xdoc.CreateElement("PISNT");

            if (dados[1].Trim().Length > 0) {   //CST
                el1 = xdoc.CreateElement("CST");
                el1.InnerText = dados[1].Trim();
                raiz.AppendChild(el1);
            }
            return raiz;
        }

        /// <summary>
        /// Builds PISOutr with only CST and vPIS; the base and rate fields are added afterwards by
        /// getPISOutras07 or getPISOutras10, which insert them between these two.
        /// </summary>
        public static XmlNode getPISOutras(string[] dados, XmlDocument xdoc) {  //Q05
            XmlElement raiz = null, el1 = null;

            //Observações:
            //1. O grupo PISOutr recebe PIS outras operações.
            //Opção: Grupo de TAG de informação do PIS

            raiz = xdoc.CreateElement("PISOutr");

            if (dados[1].Trim().Length > 0) {   //CST
                el1 = xdoc.CreateElement("CST");
                el1.InnerText = dados[1].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[2].Trim().Length > 0) {   //vPIS
                el1 = xdoc.CreateElement("vPIS");
                el1.InnerText = dados[2].Trim();
                raiz.AppendChild(el1);
            }
            return raiz;
        }
        /// <summary>
        /// Amends the existing group xn2 instead of building one: vBC and pPIS from dados[1] and
        /// dados[2] are placed right after its CST child, and xn2 itself is returned. Starting from
        /// &lt;PISOutr&gt;&lt;CST&gt;99&lt;/CST&gt;&lt;vPIS&gt;5.00&lt;/vPIS&gt;&lt;/PISOutr&gt;
        /// with dados = {x, "100.00", "5.00"}, the children end up as CST, vBC, pPIS, vPIS.
        /// </summary>
        public static XmlNode getPISOutras07(string[] dados, XmlDocument xdoc, XmlNode xn2) {    //Q05
            XmlElement el1 = null;

            //Observações:
            //1. O grupo PISOutr recebe PIS que será alterado por Q07.
            //Opção: Grupo de TAG de informação do PIS

            XmlNode refNode = xn2.SelectSingleNode("CST");

            // SelectSingleNode above, given a bare name, looks only at direct children of xn2. If
            // there is no CST child, refNode is null, and InsertAfter with a null reference puts
            // the first new element at the start of xn2's children.
            if (dados[1].Trim().Length > 0) {   //vBC
                el1 = xdoc.CreateElement("vBC");
                el1.InnerText = dados[1].Trim();
                // Keeping the node that InsertAfter returns as the new reference makes pPIS land
                // after vBC, not between CST and vBC; if vBC is blank, pPIS goes straight after
                // CST.
                refNode = xn2.InsertAfter(el1, refNode);
            }
            if (dados[2].Trim().Length > 0) {   //pPIS
                el1 = xdoc.CreateElement("pPIS");
                el1.InnerText = dados[2].Trim();
                refNode = xn2.InsertAfter(el1, refNode);
            }
            return xn2;
        }
        /// <summary>
        /// Same as getPISOutras07 but inserts the quantity pair qBCProd and vAliqProd after CST.
        /// Both helpers start from CST, so calling both on one node would put the later pair
        /// directly after CST, ahead of the earlier pair.
        /// </summary>
        public static XmlNode getPISOutras10(string[] dados, XmlDocument xdoc, XmlNode xn2) {    //Q05
            XmlElement el1 = null;

            //Observações:
            //1. O grupo PISOutr recebe PIS que será alterado por Q10.
            //Opção: Grupo de TAG de informação do PIS

            XmlNode refNode = xn2.SelectSingleNode("CST");

            if (dados[1].Trim().Length > 0) {   //qBCProd
                el1 = xdoc.CreateElement("qBCProd");
                el1.InnerText = dados[1].Trim();
                refNode = xn2.InsertAfter(el1, refNode);
            }
            if (dados[2].Trim().Length > 0) {   //vAliqProd
                el1 = xdoc.CreateElement("vAliqProd");
                el1.InnerText = dados[2].Trim();
                refNode = xn2.InsertAfter(el1, refNode);
            }
            return xn2;
        }

        /// <summary>
        /// Builds PISST from five fields: vPIS read from dados[1] and placed first, then vBC, pPIS,
        /// qBCProd and vAliqProd from dados[2..5], so the array needs at least six entries. This
        /// index-to-tag mapping is not the one the other PIS builders use, so a record for this
        /// group must follow this layout.
        /// </summary>
        public static XmlNode getPISST(string[] dados, XmlDocument xdoc) {
            XmlElement raiz = null, el1 = null;

            //Observações:
            //1. O grupo PISST recebe PIS tributado por substituição.
            //Opção: Grupo de TAG de informação do PIS

            raiz = xdoc.CreateElement("PISST");

            if (dados[1].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vPIS");       //vPIS
                el1.InnerText = dados[1].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[2].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vBC");        //vBC
                el1.InnerText = dados[2].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[3].Trim().Length > 0) {
                el1 = xdoc.CreateElement("pPIS");       //pPIS
                el1.InnerText = dados[3].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[4].Trim().Length > 0) {
                el1 = xdoc.CreateElement("qBCProd");    //qBCProd
                el1.InnerText = dados[4].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[5].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vAliqProd");  //vAliqProd
                el1.InnerText = dados[5].Trim();
                raiz.AppendChild(el1);
            }
            return raiz;
        }


        /// <summary>
        /// Returns an empty COFINS wrapper and ignores dados, like getPIS.
        /// </summary>
        public static XmlNode getCOFINS(string[] dados, XmlDocument xdoc) { //S02
            XmlElement raiz = null;
            raiz = xdoc.CreateElement("COFINS");
            return raiz;
        }
        /// <summary>
        /// COFINS counterpart of getPISTributadoAliquota: dados[1..4] become CST, vBC, pCOFINS and
        /// vCOFINS.
        /// </summary>
        public static XmlNode getCOFINSAliquota(string[] dados, XmlDocument xdoc) {
            XmlElement raiz = null, el1 = null;
            raiz = xdoc.CreateElement("COFINSAliq");
            // A blank CST is skipped like any other field, so this method can return a COFINSAliq
            // that has no CST.
            if (dados[1].Trim().Length > 0) { //CST
                el1 = xdoc.CreateElement("CST");
                el1.InnerText = dados[1].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[2].Trim().Length > 0) {   //vBC
                el1 = xdoc.CreateElement("vBC");
                el1.InnerText = dados[2].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[3].Trim().Length > 0) {   //pCOFINS
                el1 = xdoc.CreateElement("pCOFINS");
                el1.InnerText = dados[3].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[4].Trim().Length > 0) {   //vCOFINS
                el1 = xdoc.CreateElement("vCOFINS");
                el1.InnerText = dados[4].Trim();
                raiz.AppendChild(el1);
            }
            return raiz;
        }
        /// <summary>
        /// Quantity-based COFINS group: dados[1..4] become CST, qBCProd, vAliqProd and vCOFINS.
        /// </summary>
        public static XmlNode getCOFINSQTDE(string[] dados, XmlDocument xdoc) {
            XmlElement raiz = null, el1 = null;
            raiz = xdoc.CreateElement("COFINSQtde");
            if (dados[1].Trim().Length > 0) { //CST
                el1 = xdoc.CreateElement("CST");
                el1.InnerText = dados[1].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[2].Trim().Length > 0) {   //qBCProd
                el1 = xdoc.CreateElement("qBCProd");
                el1.InnerText = dados[2].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[3].Trim().Length > 0) {   //vAliqProd
                el1 = xdoc.CreateElement("vAliqProd");
                el1.InnerText = dados[3].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[4].Trim().Length > 0) {   //vCOFINS
                el1 = xdoc.CreateElement("vCOFINS");
                el1.InnerText = dados[4].Trim();
                raiz.AppendChild(el1);
            }
            return raiz;
        }

        /// <summary>
        /// Reads only dados[1] into CST; a blank CST gives an empty COFINSNT element.
        /// </summary>
        public static XmlNode getCOFINSNT(string[] dados, XmlDocument xdoc) {
            XmlElement raiz = null, el1 = null;

            //Observações:
            //1. O grupo COFINSNT recebe COFINS não tributáveis.
            //Opção: Grupo de TAG de informação do COFINS

            raiz = xdoc.CreateElement("COFINSNT");

            if (dados[1].Trim().Length > 0) {   //CST
                el1 = xdoc.CreateElement("CST");
                el1.InnerText = dados[1].Trim();
                raiz.AppendChild(el1);
            }
            return raiz;
        }

        /// <summary>
        /// Builds COFINSOutr with CST and vCOFINS only; getCOFINSOutras07 or getCOFINSOutras09
        /// later insert the base fields between them.
        /// </summary>
        public static XmlNode getCOFINSOutras(string[] dados, XmlDocument xdoc) {   //S11
            XmlElement raiz = null, el1 = null;

            //Observações:
            //1. O grupo COFINSOutr recebe COFINS outras operações.
            //Opção: Grupo de TAG de informação do COFINS

            raiz = xdoc.CreateElement("COFINSOutr");

            if (dados[1].Trim().Length > 0) {   //CST
                el1 = xdoc.CreateElement("CST");
                el1.InnerText = dados[1].Trim();
                raiz.AppendChild(el1);
            }
            if (dados[2].Trim().Length > 0) {   //vCOFINS
                el1 = xdoc.CreateElement("vCOFINS");
                el1.InnerText = dados[2].Trim();
                raiz.AppendChild(el1);
            }
            return raiz;
        }
        /// <summary>
        /// Inserts vBC and pCOFINS from dados[1] and dados[2] after the CST child of xn2 and
        /// returns xn2. With no CST child, the first inserted element goes to the front of the
        /// children.
        /// </summary>
        public static XmlNode getCOFINSOutras07(string[] dados, XmlDocument xdoc, XmlNode xn2) {
            XmlElement el1 = null;

            //Observações:
            //1. O grupo COFINSOutr recebe COFINS que será alterado por base e alíquota.
            //Opção: Grupo de TAG de informação do COFINS

            XmlNode refNode = xn2.SelectSingleNode("CST");
            if (dados[1].Trim().Length > 0) {   //vBC
                el1 = xdoc.CreateElement("vBC");
                el1.InnerText = dados[1].Trim();
                // Chaining refNode to the inserted vBC keeps pCOFINS after it; both stay ahead of
                // any vCOFINS already present.
                refNode = xn2.InsertAfter(el1, refNode);
            }
            if (dados[2].Trim().Length > 0) {   //pCOFINS
                el1 = xdoc.CreateElement("pCOFINS");
                el1.InnerText = dados[2].Trim();
                refNode = xn2.InsertAfter(el1, refNode);
            }
            return xn2;
        }
        /// <summary>
        /// Quantity counterpart of getCOFINSOutras07: qBCProd and vAliqProd go after CST, before
        /// any existing vCOFINS. Only dados[1] and dados[2] are read, so a three-entry array is
        /// enough here and in the other amend helpers.
        /// </summary>
        public static XmlNode getCOFINSOutras09(string[] dados, XmlDocument xdoc, XmlNode xn2) {
            XmlElement el1 = null;

            //Observações:
            //1. O grupo COFINSOutr recebe COFINS que será alterado por quantidade.
            //Opção: Grupo de TAG de informação do COFINS

            XmlNode refNode = xn2.SelectSingleNode("CST");
            if (dados[1].Trim().Length > 0) {   //qBCProd
                el1 = xdoc.CreateElement("qBCProd");
                el1.InnerText = dados[1].Trim();
                refNode = xn2.InsertAfter(el1, refNode);
            }
            if (dados[2].Trim().Length > 0) {   //vAliqProd
                el1 = xdoc.CreateElement("vAliqProd");
                el1.InnerText = dados[2].Trim();
                refNode = xn2.InsertAfter(el1, refNode);
            }
            return xn2;
        }

        /// <summary>
        /// Builds the ISSQN group from six fields, dados[1..6] as vBC, vAliq, vISSQN, cMunFG,
        /// cListServ and cSitTrib, so the array needs at least seven entries.
        /// </summary>
        public static XmlNode getISSQN(string[] dados, XmlDocument xdoc) {
            XmlElement raiz = null, el1 = null;
            // The running index ties each block to its input position; inserting or removing a
            // block shifts every field read after it, so the record layout has to change along
            // with it.
            int i = 1;

            raiz = xdoc.CreateElement("ISSQN");

            // A blank field leaves its element out, but i still advances, so the position of a
            // later field does not depend on which earlier fields are filled.
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vBC"); //vBC
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vAliq"); //vAliq
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vISSQN"); //vISSQN
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("cMunFG"); //cMunFG
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("cListServ"); //cListServ
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("cSitTrib"); //cSitTrib
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            return raiz;
        }

        /// <summary>
        /// Wider ISSQN variant reading sixteen fields, dados[1..16]: it drops cSitTrib and adds
        /// vDeducao through indIncentivo after cListServ, so it needs at least seventeen entries. A
        /// seven-entry record laid out for getISSQN throws IndexOutOfRangeException here at vOutro,
        /// index 7.
        /// </summary>
        public static XmlNode getISSQN_310(string[] dados, XmlDocument xdoc) {
            XmlElement raiz = null, el1 = null;
            int i = 1;

            raiz = xdoc.CreateElement("ISSQN");

            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vBC"); //vBC
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vAliq"); //vAliq
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vISSQN"); //vISSQN
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("cMunFG"); //cMunFG
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("cListServ"); //cListServ
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            // Index 6 is vDeducao here, whereas getISSQN reads cSitTrib at the same position, so
            // the two layouts are not interchangeable from this point on.
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vDeducao"); //vDeducao
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vOutro"); //vOutro
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vDescIncond"); //vDescIncond
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vDescCond"); //vDescCond
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vISSRet"); //vISSRet
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("indISS"); //indISS
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("cServico"); //cServico
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("cMun"); //cMun
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("cPais"); //cPais
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("nProcesso"); //nProcesso
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("indIncentivo"); //indIncentivo
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            return raiz;
        }
        /// <summary>
        /// Builds impostoDevol holding only pDevol from dados[1]. getIPIDevolvido_310 builds a
        /// separate IPI element, and neither method attaches its result anywhere.
        /// </summary>
        public static XmlNode getTributosDevolvidos_310(string[] dados, XmlDocument xdoc) {
            XmlElement raiz = null, el1 = null;
            // i stays at 1 here; it only names the single field that is read.
            int i = 1;

            raiz = xdoc.CreateElement("impostoDevol");

            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("pDevol"); //pDevol
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            return raiz;
        }
        /// <summary>
        /// Builds an IPI element holding only vIPIDevol from dados[1]; a blank record still returns
        /// an empty IPI element.
        /// </summary>
        public static XmlNode getIPIDevolvido_310(string[] dados, XmlDocument xdoc) {
            XmlElement raiz = null, el1 = null;
            int i = 1;

            raiz = xdoc.CreateElement("IPI");

            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vIPIDevol"); //vIPIDevol
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            return raiz;
        }

        /// <summary>
        /// Returns an empty total wrapper and ignores dados; none of the totals builders below
        /// attaches its ICMSTot element to it.
        /// </summary>
        public static XmlNode getTotal(string[] dados, XmlDocument xdoc) {
            XmlElement raiz = null;

            raiz = xdoc.CreateElement("total");
            return raiz;
        }

        /// <summary>
        /// Builds ICMSTot from fourteen fields, dados[1..14], vBC through vNF, so the array needs
        /// at least fifteen entries. vII is the only element written even when its field is blank.
        /// </summary>
        public static XmlNode getTotalICMS(string[] dados, XmlDocument xdoc) {
            XmlElement raiz = null, el1 = null;
            int i = 1;

            raiz = xdoc.CreateElement("ICMSTot");

            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vBC"); //vBC
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vICMS"); //vICMS
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vBCST"); //vBCST
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vST"); //vST
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vProd"); //vProd
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vFrete"); //vFrete
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vSeg"); //vSeg
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vDesc"); //vDesc
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vII"); //vII
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            } else {
                el1 = xdoc.CreateElement("vII"); //vII
                el1.InnerText = "0.00";
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vIPI"); //vIPI
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vPIS"); //vPIS
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vCOFINS"); //vCOFINS
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vOutro"); //vOutro
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vNF"); //vNF
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            return raiz;
        }

        /// <summary>
        /// Same as getTotalICMS with vICMSDeson added after vICMS and vTotTrib added after vNF.
        /// This shifts the later indexes: vII is read from dados[10] and vNF from dados[15], and
        /// the array needs at least seventeen entries.
        /// </summary>
        public static XmlNode getTotalICMS_310(string[] dados, XmlDocument xdoc) {
            XmlElement raiz = null, el1 = null;
            int i = 1;

            raiz = xdoc.CreateElement("ICMSTot");

            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vBC"); //vBC
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vICMS"); //vICMS
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vICMSDeson"); //vICMSDeson
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vBCST"); //vBCST
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vST"); //vST
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vProd"); //vProd
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vFrete"); //vFrete
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vSeg"); //vSeg
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vDesc"); //vDesc
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vII"); //vII
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            } else {
                el1 = xdoc.CreateElement("vII"); //vII
                el1.InnerText = "0.00";
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vIPI"); //vIPI
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vPIS"); //vPIS
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vCOFINS"); //vCOFINS
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vOutro"); //vOutro
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vNF"); //vNF
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vTotTrib"); //vTotTrib
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            return raiz;
        }

        /// <summary>
        /// Largest totals variant, reading 23 fields, dados[1..23], so it needs at least 24
        /// entries. Compared with getTotalICMS_310 it adds vFCPUFDest, vICMSUFDest, vICMSUFRemet
        /// and vFCP after vICMSDeson, vFCPST and vFCPSTRet after vST, and vIPIDevol after vIPI. vII
        /// moves to dados[16] and vTotTrib to dados[23].
        /// </summary>
        public static XmlNode getTotalICMS_400(string[] dados, XmlDocument xdoc) {
            XmlElement raiz = null, el1 = null;
            int i = 1;

            raiz = xdoc.CreateElement("ICMSTot");

            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vBC"); //vBC
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vICMS"); //vICMS
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vICMSDeson"); //vICMSDeson
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                // Indexes 4 to 7 hold the four fields this variant adds after vICMSDeson. A record
                // built for getTotalICMS_310 would put its vBCST value here and shift every later
                // value into the next tag without raising any error.
                el1 = xdoc.CreateElement("vFCPUFDest"); //vFCPUFDest
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vICMSUFDest"); //vICMSUFDest
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vICMSUFRemet"); //vICMSUFRemet
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vFCP"); //vFCP
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vBCST"); //vBCST
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vST"); //vST
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vFCPST"); //vFCPST
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vFCPSTRet"); //vFCPSTRet
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vProd"); //vProd
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vFrete"); //vFrete
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vSeg"); //vSeg
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vDesc"); //vDesc
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vII"); //vII
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            } else {
                el1 = xdoc.CreateElement("vII"); //vII
                el1.InnerText = "0.00";
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vIPI"); //vIPI
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            // vIPIDevol sits between vIPI and vPIS here. getIPIDevolvido_310 writes the same tag
            // name, but inside its own IPI element.
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vIPIDevol"); //vIPIDevol
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vPIS"); //vPIS
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vCOFINS"); //vCOFINS
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vOutro"); //vOutro
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vNF"); //vNF
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            i++;
            // vTotTrib is the last field read; a 23-entry array, one entry short, throws
            // IndexOutOfRangeException here after all earlier children were appended to an element
            // that is never returned.
            if (dados[i].Trim().Length > 0) {
                el1 = xdoc.CreateElement("vTotTrib"); //vTotTrib
                el1.InnerText = dados[i].Trim();
                raiz.AppendChild(el1);
            }
            return raiz;
        }
    }
}
