/*
 * Turns one record, already split into a string array, into a detached XML element for a single
 * tax group, with one method for each record layout. Each method creates the group's element in
 * the caller's XmlDocument and walks fixed array positions from 1 upward; position 0 is never
 * read. Each value is trimmed, and a child element is appended only when the trimmed text is
 * non-empty, so blank fields are left out rather than written as empty tags. Child order is append
 * order, which in most methods follows array order. The returned node is not attached to anything,
 * so the caller picks the method that matches the record's layout and inserts the result into
 * xdoc.
 */
namespace BraroLio
{
    using System.Xml;

    internal partial class ConvertNfe
    {
        /// <summary>
        /// Builds ICMS70 from a record of at least 16 entries, read in order from positions 1 to
        /// 15: orig, CST, modBC, pRedBC, vBC, pICMS and vICMS, then the six fields from modBCST to
        /// vICMSST, then vICMSDeson and motDesICMS. A shorter array throws IndexOutOfRangeException
        /// at the first missing position, and a null entry throws NullReferenceException at Trim,
        /// so neither case returns a partial element. Extra trailing entries are ignored.
        /// </summary>
        public static XmlNode getGetICMS70_310(string[] dados, XmlDocument xdoc)
        {
            // newChild becomes the root of the returned group. element is only a scratch variable
            // reassigned for each child, so no other variable keeps a reference to earlier
            // children.
            XmlElement newChild = null;
            XmlElement element = null;
            // The element is created through xdoc, so it belongs to that document. Appending it to
            // a node of another XmlDocument throws ArgumentException unless it is imported first.
            // It has no namespace URI, so under a parent that declares a default namespace
            // XmlDocument writes xmlns="" on it.
            newChild = xdoc.CreateElement("ICMS70");
            // The counter starts at 1 because position 0 is skipped. Each block reads the current
            // position and then steps it once, so adding or removing a block shifts every later
            // field by one.
            int index = 1;
            // Whitespace-only text counts as empty: " " trims to length 0 and produces no orig
            // element, while " 0 " produces <orig>0</orig>.
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("orig");
                // Trim is applied again for the stored text, so padding from the input never
                // reaches the XML. The value gets no numeric or format check.
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            // The step sits outside the if, so a blank field still uses up its position. Without
            // that, every later field would be read one slot early.
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("CST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("modBC");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                // In this layout pRedBC is at position 4 and is appended before vBC at 5. The
                // ICMS90 builders below emit these two in the other order.
                element = xdoc.CreateElement("pRedBC");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vBC");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                // pICMS at 6 and vICMS at 7 are copied as given. Nothing here checks vICMS against
                // vBC and pICMS.
                element = xdoc.CreateElement("pICMS");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vICMS");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            // Positions 8 to 13 hold the fields from modBCST to vICMSST. Each one is tested on its
            // own, so any subset of them can appear.
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("modBCST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pMVAST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pRedBCST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vBCST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pICMSST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vICMSST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            // The record ends with vICMSDeson at 14 and motDesICMS at 15. Each is emitted
            // independently, so one can appear without the other.
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vICMSDeson");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("motDesICMS");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            // The element is returned detached. If every field is blank, the result is an empty
            // <ICMS70/> element, not null.
            return newChild;
        }

        /// <summary>
        /// Builds the same ICMS70 element as getGetICMS70_310, but from 21 fields at positions 1 to
        /// 21, so it needs at least 22 entries. vBCFCP, pFCP and vFCP are inserted at 8 to 10 after
        /// vICMS, and vBCFCPST, pFCPST and vFCPST at 17 to 19 after vICMSST. That pushes vICMSDeson
        /// to 20 and motDesICMS to 21. A 16-entry record shaped for getGetICMS70_310 throws
        /// IndexOutOfRangeException here once position 16 is reached.
        /// </summary>
        public static XmlNode getGetICMS70_400(string[] dados, XmlDocument xdoc)
        {
            XmlElement newChild = null;
            XmlElement element = null;
            newChild = xdoc.CreateElement("ICMS70");
            // Same counter scheme as above. After vICMS at 7 it moves into the inserted fields, so
            // pFCP, for example, is read from dados[9].
            int index = 1;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("orig");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("CST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("modBC");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pRedBC");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vBC");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pICMS");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vICMS");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                // vBCFCP at 8 opens the group that the _310 layout lacks. From here each later
                // field sits three positions after its _310 counterpart: modBCST moves from 8 to
                // 11 and vICMSST from 13 to 16. After the second inserted group the offset grows
                // to six.
                element = xdoc.CreateElement("vBCFCP");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;

            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pFCP");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vFCP");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                // modBCST at 11 begins the fields that end with vICMSST at 16.
                element = xdoc.CreateElement("modBCST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pMVAST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pRedBCST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vBCST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pICMSST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vICMSST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                // vBCFCPST at 17 through vFCPST at 19 form the second inserted group.
                element = xdoc.CreateElement("vBCFCPST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pFCPST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vFCPST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                // vICMSDeson at 20 and motDesICMS at 21 close the record. dados must have at least
                // 22 entries even when both are blank, because the array indexer does the length
                // check before the emptiness test runs.
                element = xdoc.CreateElement("vICMSDeson");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("motDesICMS");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            // As with the other builders, an all-blank record still returns the ICMS70 element,
            // with no children.
            return newChild;
        }

        /// <summary>
        /// Builds ICMS90 from fixed positions 1 to 13, so it needs at least 14 entries; this layout
        /// has no vICMSDeson, motDesICMS or FCP fields. The reading order here differs from array
        /// order: vBC is read from dados[5] and appended before pRedBC from dados[4]. For example,
        /// "40" at 4 and "1000.00" at 5 produce &lt;vBC&gt;1000.00&lt;/vBC&gt; followed by
        /// &lt;pRedBC&gt;40&lt;/pRedBC&gt;.
        /// </summary>
        public static XmlNode getGetICMS90(string[] dados, XmlDocument xdoc)
        {
            XmlElement newChild = null;
            XmlElement element = null;
            newChild = xdoc.CreateElement("ICMS90");
            // Literal indexes replace the counter here. Reordering blocks therefore renumbers
            // nothing, which is why the vBC/pRedBC swap below needs no index changes.
            if (dados[1].Trim().Length > 0)
            {
                element = xdoc.CreateElement("orig");
                element.InnerText = dados[1].Trim();
                newChild.AppendChild(element);
            }
            if (dados[2].Trim().Length > 0)
            {
                element = xdoc.CreateElement("CST");
                element.InnerText = dados[2].Trim();
                newChild.AppendChild(element);
            }
            if (dados[3].Trim().Length > 0)
            {
                element = xdoc.CreateElement("modBC");
                element.InnerText = dados[3].Trim();
                newChild.AppendChild(element);
            }
            if (dados[5].Trim().Length > 0)
            {
                // vBC comes from position 5 and precedes pRedBC in the output. The _310 and _400
                // ICMS90 builders read vBC from 4 and pRedBC from 5, so they produce the same
                // element order from a different record layout.
                element = xdoc.CreateElement("vBC");
                element.InnerText = dados[5].Trim();
                newChild.AppendChild(element);
            }
            if (dados[4].Trim().Length > 0)
            {
                // pRedBC is read from position 4 but appended after vBC.
                element = xdoc.CreateElement("pRedBC");
                element.InnerText = dados[4].Trim();
                newChild.AppendChild(element);
            }
            if (dados[6].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pICMS");
                element.InnerText = dados[6].Trim();
                newChild.AppendChild(element);
            }
            if (dados[7].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vICMS");
                element.InnerText = dados[7].Trim();
                newChild.AppendChild(element);
            }
            if (dados[8].Trim().Length > 0)
            {
                // modBCST at 8 through vICMSST at 13 follow in array order.
                element = xdoc.CreateElement("modBCST");
                element.InnerText = dados[8].Trim();
                newChild.AppendChild(element);
            }
            if (dados[9].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pMVAST");
                element.InnerText = dados[9].Trim();
                newChild.AppendChild(element);
            }
            if (dados[10].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pRedBCST");
                element.InnerText = dados[10].Trim();
                newChild.AppendChild(element);
            }
            if (dados[11].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vBCST");
                element.InnerText = dados[11].Trim();
                newChild.AppendChild(element);
            }
            if (dados[12].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pICMSST");
                element.InnerText = dados[12].Trim();
                newChild.AppendChild(element);
            }
            if (dados[13].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vICMSST");
                element.InnerText = dados[13].Trim();
                newChild.AppendChild(element);
            }
            // Positions from 14 on are never read, so a longer record is accepted and its extra
            // fields are dropped.
            return newChild;
        }

        /// <summary>
        /// Builds ICMS90 from a record of at least 16 entries, positions 1 to 15, adding vICMSDeson
        /// and motDesICMS after vICMSST. The counter runs straight through the array, so vBC is at
        /// 4 and pRedBC at 5. A record laid out for getGetICMS90, with pRedBC at 4 and vBC at 5,
        /// would have its two values emitted under each other's tags.
        /// </summary>
        public static XmlNode getGetICMS90_310(string[] dados, XmlDocument xdoc)
        {
            XmlElement newChild = null;
            XmlElement element = null;
            newChild = xdoc.CreateElement("ICMS90");
            // The counter starts at 1, and position 0 is not read.
            int index = 1;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("orig");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("CST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("modBC");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                // vBC is read from 4 and appended before pRedBC from 5, so array order and element
                // order agree in this method.
                element = xdoc.CreateElement("vBC");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pRedBC");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pICMS");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vICMS");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                // The fields from modBCST to vICMSST occupy positions 8 to 13, the same as in
                // getGetICMS90.
                element = xdoc.CreateElement("modBCST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pMVAST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pRedBCST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vBCST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pICMSST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vICMSST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                // vICMSDeson at 14 and motDesICMS at 15 are the two fields this layout adds over
                // getGetICMS90.
                element = xdoc.CreateElement("vICMSDeson");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("motDesICMS");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            // Returns the detached ICMS90 element for the caller to insert.
            return newChild;
        }

        /// <summary>
        /// Builds ICMS90 from a record of at least 22 entries. It is the _310 ICMS90 layout with
        /// vBCFCP, pFCP and vFCP inserted at 8 to 10 and vBCFCPST, pFCPST and vFCPST at 17 to 19,
        /// which leaves vICMSDeson at 20 and motDesICMS at 21. Apart from the root tag and vBC
        /// coming before pRedBC at 4 and 5, every position matches getGetICMS70_400.
        /// </summary>
        public static XmlNode getGetICMS90_400(string[] dados, XmlDocument xdoc)
        {
            XmlElement newChild = null;
            XmlElement element = null;
            newChild = xdoc.CreateElement("ICMS90");
            int index = 1;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("orig");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("CST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("modBC");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                // vBC at 4, then pRedBC at 5; element order is vBC then pRedBC.
                element = xdoc.CreateElement("vBC");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pRedBC");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pICMS");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vICMS");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                // The first inserted group, vBCFCP, pFCP and vFCP, is at positions 8, 9 and 10.
                element = xdoc.CreateElement("vBCFCP");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pFCP");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }

            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vFCP");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;

            if (dados[index].Trim().Length > 0)
            {
                // modBCST now sits at 11, three places after its position in the _310 ICMS90
                // layout.
                element = xdoc.CreateElement("modBCST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pMVAST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pRedBCST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vBCST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pICMSST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vICMSST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                // The second inserted group, vBCFCPST, pFCPST and vFCPST, is at 17 to 19.
                element = xdoc.CreateElement("vBCFCPST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pFCPST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vFCPST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                // The last two fields are at 20 and 21, and both positions must exist in dados
                // even when blank.
                element = xdoc.CreateElement("vICMSDeson");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("motDesICMS");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            // Returns the detached ICMS90 element.
            return newChild;
        }

        /// <summary>
        /// Builds ICMSPart from positions 1 to 15, so it needs at least 16 entries. Its first
        /// thirteen fields follow the getGetICMS90 layout, including reading vBC from dados[5] and
        /// pRedBC from dados[4] and appending vBC first. Two fields of its own follow: pBCOp at 14
        /// and UFST at 15.
        /// </summary>
        public static XmlNode getGetICMSPART(string[] dados, XmlDocument xdoc)
        {
            XmlElement newChild = null;
            XmlElement element = null;
            // The counter starts at 0 and is stepped before each block. The first five blocks
            // ignore it and use literal indexes, but the steps keep it in line so that from pICMS
            // on it reads the right positions.
            int index = 0;
            newChild = xdoc.CreateElement("ICMSPart");
            index++;
            if (dados[1].Trim().Length > 0)
            {
                element = xdoc.CreateElement("orig");
                element.InnerText = dados[1].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[2].Trim().Length > 0)
            {
                element = xdoc.CreateElement("CST");
                element.InnerText = dados[2].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[3].Trim().Length > 0)
            {
                element = xdoc.CreateElement("modBC");
                element.InnerText = dados[3].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[5].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vBC");
                element.InnerText = dados[5].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[4].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pRedBC");
                element.InnerText = dados[4].Trim();
                newChild.AppendChild(element);
            }
            index++;
            // Trace: the five earlier increments left index at 5, so this step makes it 6 and
            // pICMS comes from dados[6]. Dropping any earlier increment would shift every field
            // from here to UFST back one position.
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pICMS");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vICMS");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("modBCST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pMVAST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pRedBCST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vBCST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pICMSST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vICMSST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            // pBCOp at 14 and UFST at 15 are the fields unique to this element.
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pBCOp");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("UFST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            // Returns the detached ICMSPart element.
            return newChild;
        }

        /// <summary>
        /// Builds ICMSST from a short record of at least 7 entries. orig and CST are at 1 and 2,
        /// then vBCSTRet, vICMSSTRet, vBCSTDest and vICMSSTDest at 3 to 6, all in array order.
        /// </summary>
        public static XmlNode getGetICMSST(string[] dados, XmlDocument xdoc)
        {
            XmlElement newChild = null;
            XmlElement element = null;
            int index = 0;
            newChild = xdoc.CreateElement("ICMSST");
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("orig");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("CST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            // vBCSTRet at 3 and vICMSSTRet at 4 come before the Dest pair at 5 and 6.
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vBCSTRet");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vICMSSTRet");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vBCSTDest");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vICMSSTDest");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            // Positions after 6 are ignored.
            return newChild;
        }

        /// <summary>
        /// Builds the same ICMSST root as getGetICMSST from a longer layout, positions 1 to 15, so
        /// it needs at least 16 entries. pST and vICMSSubstituto sit between vBCSTRet and
        /// vICMSSTRet, the three FCP retention fields follow at 7 to 9, the Dest pair moves to 10
        /// and 11, and four Efet fields close the record at 12 to 15. A 7-entry record meant for
        /// getGetICMSST throws IndexOutOfRangeException here when position 7 is read.
        /// </summary>
        public static XmlNode getGetICMSST_NT2019_05(string[] dados, XmlDocument xdoc)
        {
            XmlElement newChild = null;
            XmlElement element = null;
            int index = 0;
            newChild = xdoc.CreateElement("ICMSST");
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("orig");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("CST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vBCSTRet");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            // pST at 4 moves vICMSSTRet from position 4 in the short layout to 6 here.
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pST");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vICMSSubstituto");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vICMSSTRet");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            // vBCFCPSTRet, pFCPSTRet and vFCPSTRet are at 7, 8 and 9.
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vBCFCPSTRet");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pFCPSTRet");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vFCPSTRet");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            // vBCSTDest at 10 and vICMSSTDest at 11 sit five positions later than in getGetICMSST.
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vBCSTDest");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vICMSSTDest");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            // pRedBCEfet, vBCEfet, pICMSEfet and vICMSEfet are at 12 to 15. Each is emitted on its
            // own, so any subset of them can appear.
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pRedBCEfet");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vBCEfet");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pICMSEfet");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vICMSEfet");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            

            // Returns the ICMSST element detached, like the other builders.
            return newChild;
        }

        /// <summary>
        /// Builds ICMSSN101 from positions 1 to 4 (orig, CSOSN, pCredSN, vCredICMSSN), so it needs
        /// at least 5 entries. Unlike the groups above, it carries CSOSN where they carry CST.
        /// </summary>
        public static XmlNode getGetICMSSN101(string[] dados, XmlDocument xdoc)
        {
            XmlElement newChild = null;
            XmlElement element = null;
            int index = 0;
            newChild = xdoc.CreateElement("ICMSSN101");
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("orig");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("CSOSN");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            // pCredSN at 3 and vCredICMSSN at 4 are tested separately, so a rate without a value,
            // or a value without a rate, passes through as given.
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("pCredSN");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("vCredICMSSN");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            // Returns the detached ICMSSN101 element.
            return newChild;
        }


        /// <summary>
        /// Builds ICMSSN102 from just orig at 1 and CSOSN at 2, so it needs at least 3 entries. If
        /// both are blank, the result is an empty ICMSSN102 element.
        /// </summary>
        public static XmlNode getGetICMSSN102(string[] dados, XmlDocument xdoc)
        {
            XmlElement newChild = null;
            XmlElement element = null;
            int index = 0;
            newChild = xdoc.CreateElement("ICMSSN102");
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("orig");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            index++;
            if (dados[index].Trim().Length > 0)
            {
                element = xdoc.CreateElement("CSOSN");
                element.InnerText = dados[index].Trim();
                newChild.AppendChild(element);
            }
            // Anything after position 2 is ignored.
            return newChild;
        }
    }
}
