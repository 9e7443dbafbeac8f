/*
 * Builds the ICMS30, ICMS40, ICMS51, ICMS60 and ICMS70 XML elements from positional string arrays,
 * with one static builder per element and field layout. Each builder takes the split fields in
 * dados and an XmlDocument, creates one wrapper element, and then walks fixed indexes from 1
 * upward, mapping each index to one child tag; index 0 is never read. A field is trimmed and
 * appended only when something remains, so a blank field drops its tag and the later tags keep
 * their order. The builders share no state and can be called in any order. Each returned wrapper
 * is owned by xdoc but not inserted anywhere, so the caller must attach it. An array shorter than
 * a builder's last index throws IndexOutOfRangeException, except where a length check guards the
 * trailing fields.
 */
using System;
using System.Xml;

namespace BraroLio
{
    partial class ConvertNfe
    {

        #region Imposto

        /// <summary>
        /// Maps dados[1] through dados[8] to orig, CST, modBCST, pMVAST, pRedBCST, vBCST, pICMSST
        /// and vICMSST inside an ICMS30 element, so dados needs at least nine entries. The indexes
        /// are literal rather than counted, so inserting a field means renumbering every later
        /// index by hand. Example: with dados[4] equal to "   " and all others filled, the result
        /// holds seven children, pMVAST is absent, and vICMSST still comes from dados[8].
        /// </summary>
        public static XmlNode getGetICMS30(string[] dados, XmlDocument xdoc)
        {
            XmlElement xmlIcms30 = null;
            // elemento is reused for every child, but each assignment holds a freshly created
            // element, so children appended earlier are unaffected.
            XmlElement elemento = null;

            // CreateElement only makes xdoc the owner; nothing is attached to the document tree
            // here, so the caller decides where the group goes.
            xmlIcms30 = xdoc.CreateElement("ICMS30");

            // The test runs on the trimmed text, so an entry of only spaces counts as empty and
            // emits no tag. A null entry would throw NullReferenceException at Trim instead of
            // being skipped.
            if (dados[1].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                // Trim is applied again to the stored value, so surrounding spaces never reach the
                // XML: " 12.50 " is written as 12.50. No parsing or formatting is done, so apart
                // from trimming the text goes out exactly as given.
                elemento.InnerText = dados[1].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            if (dados[2].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CST");
                elemento.InnerText = dados[2].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            if (dados[3].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("modBCST");
                elemento.InnerText = dados[3].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            if (dados[4].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pMVAST");
                elemento.InnerText = dados[4].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            if (dados[5].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pRedBCST");
                elemento.InnerText = dados[5].Trim();
                xmlIcms30.AppendChild(elemento);
            }


            if (dados[6].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCST");
                elemento.InnerText = dados[6].Trim();
                xmlIcms30.AppendChild(elemento);
            }


            if (dados[7].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pICMSST");
                elemento.InnerText = dados[7].Trim();
                xmlIcms30.AppendChild(elemento);
            }


            if (dados[8].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSST");
                elemento.InnerText = dados[8].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            // The wrapper is returned even when every field was blank, which gives an empty ICMS30
            // element rather than null.
            return xmlIcms30;
        }

        /// <summary>
        /// Reads the same first eight fields in the same positions as getGetICMS30, then vICMSDeson
        /// from dados[9] and motDesICMS from dados[10], so it needs at least eleven entries. A
        /// nine-entry array shaped for getGetICMS30 throws IndexOutOfRangeException here when pos
        /// reaches 9.
        /// </summary>
        public static XmlNode getGetICMS30_310(string[] dados, XmlDocument xdoc)
        {
            XmlElement xmlIcms30 = null;
            XmlElement elemento = null;

            xmlIcms30 = xdoc.CreateElement("ICMS30");
            
            // pos starts at 1 and is advanced once before each later field, so every block reads
            // the index one past the previous block whether or not that field produced a tag.
            // Removing a pos++ would read the same entry twice and shift every later tag by one.
            int pos = 1;

            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("modBCST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pMVAST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pRedBCST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pICMSST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            // From here the layout goes beyond getGetICMS30: the two extra fields follow vICMSST
            // directly at indexes 9 and 10.
            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSDeson");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("motDesICMS");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            return xmlIcms30;
        }

        /// <summary>
        /// Extends the getGetICMS30_310 layout by inserting vBCFCPST, pFCPST and vFCPST at indexes
        /// 9 to 11, ahead of vICMSDeson and motDesICMS. The counter therefore moves those two
        /// fields to 12 and 13, and dados needs at least fourteen entries.
        /// </summary>
        public static XmlNode getGetICMS30_400(string[] dados, XmlDocument xdoc)
        {
            XmlElement xmlIcms30 = null;
            XmlElement elemento = null;

            xmlIcms30 = xdoc.CreateElement("ICMS30");

            int pos = 1;

            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("modBCST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pMVAST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pRedBCST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pICMSST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            // The three inserted fields take indexes 9, 10 and 11, so a row laid out for
            // getGetICMS30_310 would have its vICMSDeson value written here as vBCFCPST.
            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCFCPST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pFCPST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vFCPST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }


            // pos is 12 at this point: 1 for orig plus eleven increments.
            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSDeson");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("motDesICMS");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms30.AppendChild(elemento);
            }

            return xmlIcms30;
        }

        /// <summary>
        /// Builds ICMS40 from dados[1] to dados[4] as orig, CST, vICMS and motDesICMS, so five
        /// entries are the minimum. pos starts at 0 and is incremented before the first read, which
        /// still lands on index 1.
        /// </summary>
        public static XmlNode getGetICMS40(string[] dados, XmlDocument xdoc)
        {
            XmlElement xmlIcms = null;
            XmlElement elemento = null;

            int pos = 0;

            xmlIcms = xdoc.CreateElement("ICMS40");

            // This first increment moves pos to 1, so dados[0] is skipped here as it is in every
            // builder in this class.
            pos++;

            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms.AppendChild(elemento);
            }


            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms.AppendChild(elemento);
            }


            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                // Index 3 becomes vICMS here, while both later ICMS40 builders emit vICMSDeson
                // from the same position. The same input row therefore gives different tag names
                // depending on which builder is chosen.
                elemento = xdoc.CreateElement("vICMS");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms.AppendChild(elemento);
            }


            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("motDesICMS");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms.AppendChild(elemento);
            }

            return xmlIcms;
        }

        /// <summary>
        /// Reads the same four positions as getGetICMS40, but emits dados[3] as vICMSDeson instead
        /// of vICMS. It keeps the pre-increment style of getGetICMS40 and gives the same output as
        /// getGetICMS40_400 for any input.
        /// </summary>
        public static XmlNode getGetICMS40_310(string[] dados, XmlDocument xdoc)
        {
            XmlElement xmlIcms = null;
            XmlElement elemento = null;

            int pos = 0;

            xmlIcms = xdoc.CreateElement("ICMS40");

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSDeson");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("motDesICMS");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms.AppendChild(elemento);
            }

            return xmlIcms;
        }

        /// <summary>
        /// Uses the same field map as getGetICMS40_310: orig, CST, vICMSDeson and motDesICMS from
        /// indexes 1 to 4. Only the handling of pos differs; it starts at 1 instead of being
        /// incremented from 0.
        /// </summary>
        public static XmlNode getGetICMS40_400(string[] dados, XmlDocument xdoc)
        {
            XmlElement xmlIcms = null;
            XmlElement elemento = null;

            xmlIcms = xdoc.CreateElement("ICMS40");

            int pos = 1;

            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSDeson");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("motDesICMS");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms.AppendChild(elemento);
            }

            return xmlIcms;
        }


        /// <summary>
        /// Builds ICMS51 from dados[1] to dados[7] as orig, CST, modBC, pRedBC, vBC, pICMS and
        /// vICMS, so it needs at least eight entries. Here vICMS comes directly after pICMS, an
        /// order the counted ICMS51 builders below do not keep.
        /// </summary>
        public static XmlNode getGetICMS51(string[] dados, XmlDocument xdoc)
        {
            XmlElement xmlIcms51 = null;
            XmlElement elemento = null;

            xmlIcms51 = xdoc.CreateElement("ICMS51");

            if (dados[1].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[1].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            if (dados[2].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CST");
                elemento.InnerText = dados[2].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            if (dados[3].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("modBC");
                elemento.InnerText = dados[3].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            if (dados[4].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pRedBC");
                elemento.InnerText = dados[4].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            if (dados[5].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBC");
                elemento.InnerText = dados[5].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            if (dados[6].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pICMS");
                elemento.InnerText = dados[6].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            if (dados[7].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMS");
                elemento.InnerText = dados[7].Trim();
                xmlIcms51.AppendChild(elemento);
            }

            return xmlIcms51;
        }

        /// <summary>
        /// Keeps the first six fields of getGetICMS51 at indexes 1 to 6, then reads vICMSOp, pDif
        /// and vICMSDif at 7 to 9 and moves vICMS to index 10, so dados needs eleven entries. A row
        /// shaped for getGetICMS51 would put its vICMS value into vICMSOp and then fail at index 8.
        /// </summary>
        public static XmlNode getGetICMS51_310(string[] dados, XmlDocument xdoc)
        {
            XmlElement xmlIcms51 = null;
            XmlElement elemento = null;

            xmlIcms51 = xdoc.CreateElement("ICMS51");

            int pos = 1;

            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("modBC");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pRedBC");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBC");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pICMS");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            // vICMSOp takes index 7, the slot that holds vICMS in getGetICMS51.
            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSOp");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pDif");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSDif");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            // vICMS is read last, after pDif and vICMSDif, so when all fields are filled the
            // children run vICMSOp, pDif, vICMSDif, vICMS.
            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMS");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }

            return xmlIcms51;
        }

        /// <summary>
        /// Reads the same ten fields as getGetICMS51_310 in the same positions, then vBCFCP, pFCP
        /// and vFCP at indexes 11 to 13, so dados needs fourteen entries. The new fields are
        /// appended rather than inserted, so indexes 1 to 10 match the 310 layout.
        /// </summary>
        public static XmlNode getGetICMS51_400(string[] dados, XmlDocument xdoc)
        {
            XmlElement xmlIcms51 = null;
            XmlElement elemento = null;

            xmlIcms51 = xdoc.CreateElement("ICMS51");

            // Starting at 1 and stepping once per block gives indexes 1 to 13 for the thirteen
            // tags below.
            int pos = 1;

            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("modBC");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pRedBC");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBC");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pICMS");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSOp");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pDif");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSDif");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMS");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }


            // The three new fields come after vICMS, so their tags are the last children of
            // ICMS51.
            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCFCP");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pFCP");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vFCP");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms51.AppendChild(elemento);
            }

            return xmlIcms51;
        }


        /// <summary>
        /// Builds ICMS60 from four fields, orig, CST, vBCSTRet and vICMSSTRet, at indexes 1 to 4,
        /// so five entries are the minimum.
        /// </summary>
        public static XmlNode getGetICMS60(string[] dados, XmlDocument xdoc)
        {
            XmlElement xmlIcms60 = null;
            XmlElement elemento = null;

            xmlIcms60 = xdoc.CreateElement("ICMS60");

            if (dados[1].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[1].Trim();
                xmlIcms60.AppendChild(elemento);
            }


            if (dados[2].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CST");
                elemento.InnerText = dados[2].Trim();
                xmlIcms60.AppendChild(elemento);
            }


            if (dados[3].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCSTRet");
                elemento.InnerText = dados[3].Trim();
                xmlIcms60.AppendChild(elemento);
            }


            if (dados[4].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSSTRet");
                elemento.InnerText = dados[4].Trim();
                xmlIcms60.AppendChild(elemento);
            }
            return xmlIcms60;
        }

        /// <summary>
        /// Reads orig, CST, vBCSTRet, pST, vICMSSTRet, vBCFCPSTRet, pFCPSTRet, vFCPSTRet and
        /// pRedBCEfet from indexes 1 to 9 unconditionally. It then reads vBCEfet, pICMSEfet and
        /// vICMSEfet from 10 to 12 only when dados reaches index 10. Inserting pST at index 4 moves
        /// vICMSSTRet from index 4, where getGetICMS60 reads it, to index 5.
        /// </summary>
        public static XmlNode getGetICMS60_400(string[] dados, XmlDocument xdoc)
        {
            XmlElement xmlIcms60 = null;
            XmlElement elemento = null;
            int pos = 1;

            xmlIcms60 = xdoc.CreateElement("ICMS60");

            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms60.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms60.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCSTRet");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms60.AppendChild(elemento);
            }

            // pST sits between vBCSTRet and vICMSSTRet, which is why every later index is one
            // higher than getGetICMS60's order alone would suggest.
            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms60.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSSTRet");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms60.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCFCPSTRet");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms60.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pFCPSTRet");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms60.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vFCPSTRet");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms60.AppendChild(elemento);
            }

            // pRedBCEfet at index 9 is the last field read without a length check.
            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pRedBCEfet");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms60.AppendChild(elemento);
            }

            pos++;
            // pos is 10 here. With a ten-entry array (indexes 0 to 9) the condition is false, the
            // three trailing tags are skipped, and the element ends at pRedBCEfet.
            if (dados.Length > pos)
            {
                if (dados[pos].Trim().Length > 0)
                {
                    elemento = xdoc.CreateElement("vBCEfet");
                    elemento.InnerText = dados[pos].Trim();
                    xmlIcms60.AppendChild(elemento);
                }

                // pos is advanced inside the block, so vBCEfet, pICMSEfet and vICMSEfet read
                // indexes 10, 11 and 12 in that order.
                pos++;
                if (dados[pos].Trim().Length > 0)
                {
                    elemento = xdoc.CreateElement("pICMSEfet");
                    elemento.InnerText = dados[pos].Trim();
                    xmlIcms60.AppendChild(elemento);
                }

                pos++;
                if (dados[pos].Trim().Length > 0)
                {
                    elemento = xdoc.CreateElement("vICMSEfet");
                    elemento.InnerText = dados[pos].Trim();
                    xmlIcms60.AppendChild(elemento);
                }
            }
            // Returns ICMS60 with anywhere from zero to twelve children, depending on which fields
            // are non-blank and whether the trailing block ran.
            return xmlIcms60;
        }

        /// <summary>
        /// Uses the getGetICMS60_400 layout with vICMSSubstituto inserted at index 5, after pST.
        /// Every later field shifts up by one: vICMSSTRet moves to 6, pRedBCEfet to 10, and the
        /// optional trailing block starts at index 11.
        /// </summary>
        public static XmlNode getGetICMS60_400_NT2018_05(string[] dados, XmlDocument xdoc)
        {
            XmlElement xmlIcms60 = null;
            XmlElement elemento = null;
            int pos = 1;

            xmlIcms60 = xdoc.CreateElement("ICMS60");

            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms60.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms60.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCSTRet");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms60.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pST");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms60.AppendChild(elemento);
            }

            // vICMSSubstituto takes index 5, so a row made for getGetICMS60_400 would have its
            // vICMSSTRet value emitted here as vICMSSubstituto.
            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSSubstituto");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms60.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSSTRet");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms60.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCFCPSTRet");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms60.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pFCPSTRet");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms60.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vFCPSTRet");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms60.AppendChild(elemento);
            }

            pos++;
            if (dados[pos].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pRedBCEfet");
                elemento.InnerText = dados[pos].Trim();
                xmlIcms60.AppendChild(elemento);
            }

            pos++;
            // pos is 11 here, so an eleven-entry array (indexes 0 to 10) stops after pRedBCEfet
            // and omits vBCEfet, pICMSEfet and vICMSEfet.
            if (dados.Length > pos)
            {
                if (dados[pos].Trim().Length > 0)
                {
                    elemento = xdoc.CreateElement("vBCEfet");
                    elemento.InnerText = dados[pos].Trim();
                    xmlIcms60.AppendChild(elemento);
                }

                pos++;
                if (dados[pos].Trim().Length > 0)
                {
                    elemento = xdoc.CreateElement("pICMSEfet");
                    elemento.InnerText = dados[pos].Trim();
                    xmlIcms60.AppendChild(elemento);
                }

                pos++;
                if (dados[pos].Trim().Length > 0)
                {
                    elemento = xdoc.CreateElement("vICMSEfet");
                    elemento.InnerText = dados[pos].Trim();
                    xmlIcms60.AppendChild(elemento);
                }
            }
            return xmlIcms60;
        }

        /// <summary>
        /// Builds ICMS70 from dados[1] to dados[13] with literal indexes: orig, CST, modBC, pRedBC,
        /// vBC, pICMS and vICMS, then modBCST, pMVAST, pRedBCST, vBCST, pICMSST and vICMSST, so
        /// fourteen entries are required. The second run is the same set, in the same order, that
        /// getGetICMS30 reads from indexes 3 to 8, here moved five places later.
        /// </summary>
        public static XmlNode getGetICMS70(string[] dados, XmlDocument xdoc)
        {
            XmlElement xmlIcms70 = null;
            XmlElement elemento = null;

            xmlIcms70 = xdoc.CreateElement("ICMS70");

            if (dados[1].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[1].Trim();
                xmlIcms70.AppendChild(elemento);
            }


            if (dados[2].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CST");
                elemento.InnerText = dados[2].Trim();
                xmlIcms70.AppendChild(elemento);
            }


            // From index 3 the ICMS70 layout departs from ICMS30: modBC, pRedBC, vBC, pICMS and
            // vICMS at indexes 3 to 7 come before the ST fields.
            if (dados[3].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("modBC");
                elemento.InnerText = dados[3].Trim();
                xmlIcms70.AppendChild(elemento);
            }


            if (dados[4].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pRedBC");
                elemento.InnerText = dados[4].Trim();
                xmlIcms70.AppendChild(elemento);
            }



            if (dados[5].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBC");
                elemento.InnerText = dados[5].Trim();
                xmlIcms70.AppendChild(elemento);
            }



            if (dados[6].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pICMS");
                elemento.InnerText = dados[6].Trim();
                xmlIcms70.AppendChild(elemento);
            }

            if (dados[7].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMS");
                elemento.InnerText = dados[7].Trim();
                xmlIcms70.AppendChild(elemento);
            }



            // modBCST follows vICMS at index 8. Because the indexes are literal, moving a block
            // changes only where its tag appears among the children, not which entry it reads; in
            // the counted builders, moving a block changes both.
            if (dados[8].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("modBCST");
                elemento.InnerText = dados[8].Trim();
                xmlIcms70.AppendChild(elemento);
            }


            if (dados[9].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pMVAST");
                elemento.InnerText = dados[9].Trim();
                xmlIcms70.AppendChild(elemento);
            }


            if (dados[10].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pRedBCST");
                elemento.InnerText = dados[10].Trim();
                xmlIcms70.AppendChild(elemento);
            }


            if (dados[11].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCST");
                elemento.InnerText = dados[11].Trim();
                xmlIcms70.AppendChild(elemento);
            }


            if (dados[12].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pICMSST");
                elemento.InnerText = dados[12].Trim();
                xmlIcms70.AppendChild(elemento);
            }


            if (dados[13].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSST");
                elemento.InnerText = dados[13].Trim();
                xmlIcms70.AppendChild(elemento);
            }
            // As in every builder here, returns the detached wrapper, which is empty if all
            // thirteen fields are blank.
            return xmlIcms70;
        }


        #endregion
    }
}
