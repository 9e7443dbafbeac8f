/*
 * Turns input records, already split into string arrays, into XML elements for the ICMSSN201,
 * ICMSSN202, ICMSSN500 and ICMSSN900 groups and for the IPI, IPITrib and IPINT groups. Each
 * builder skips index 0 of the array and reads the later indexes in a fixed order. It trims each
 * value and adds a child element only when the trimmed text is not empty, so absent fields are
 * left out rather than written empty. The elements are created through the XmlDocument passed in
 * but are returned unattached, so the caller decides where they go. getIPITributavel10 and the
 * getIPITributavel11 variants create no new node: they add fields to a node passed in, such as one
 * built by getIPITributavel. The variants whose names end in _400 or _400_NT2018_05 read longer
 * layouts, so the array given must match the method called.
 */
using System;
using System.Xml;

namespace BraroLio
{
    partial class ConvertNfe
    {

        /// <summary>
        /// Builds an ICMSSN201 element from indexes 1 through 10 of dados, so the array needs at
        /// least 11 entries. A shorter array throws IndexOutOfRangeException, and a null entry
        /// throws NullReferenceException at Trim. Children appear in array order: orig, CSOSN,
        /// modBCST, pMVAST, pRedBCST, vBCST, pICMSST, vICMSST, pCredSN, vCredICMSSN. For example,
        /// if dados[4] is "  " then no pMVAST is written and pRedBCST follows modBCST directly.
        /// </summary>
        public static System.Xml.XmlNode getGetICMSSN201(string[] dados, XmlDocument xdoc)
        {
            XmlElement Icms = null;
            XmlElement elemento = null;
            // p is the read cursor. It starts at 0 and is advanced before the first read, so
            // dados[0] is never used as a field value.
            int p = 0;


            Icms = xdoc.CreateElement("ICMSSN201");
            p++; //posicao 1

            // Trim().Length > 0 treats an all-whitespace value as absent. The element text is the
            // trimmed value, so padding in the input never reaches the XML.
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 2
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CSOSN");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 3
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("modBCST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 4
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pMVAST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            // From here on each block advances p by exactly one. Adding or removing a block shifts
            // every later field to a different index, and the input layout would have to change
            // with it.
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pRedBCST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pICMSST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pCredSN");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vCredICMSSN");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }


            // Returned even when every field was empty; the result is then an ICMSSN201 element
            // with no children, never null.
            return Icms;
        }

        /// <summary>
        /// Writes the same ICMSSN201 element name as getGetICMSSN201 but reads a longer layout:
        /// indexes 1 through 13, so at least 14 entries. The three FCP fields vBCFCPST, pFCPST and
        /// vFCPST sit at indexes 9 to 11, between vICMSST and pCredSN. This moves pCredSN from
        /// index 9 to 12 and vCredICMSSN from 10 to 13.
        /// </summary>
        public static System.Xml.XmlNode getGetICMSSN201_400(string[] dados, XmlDocument xdoc)
        {
            XmlElement Icms = null;
            XmlElement elemento = null;
            int p = 0;

            Icms = xdoc.CreateElement("ICMSSN201");
            p++; //posicao 1

            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 2
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CSOSN");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 3
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("modBCST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 4
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pMVAST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pRedBCST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pICMSST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                // The FCP block is read from indexes 9, 10 and 11. Given an array of exactly 11
                // entries in the getGetICMSSN201 layout, the pCredSN value would land in vBCFCPST
                // and the read of index 11 would throw.
                elemento = xdoc.CreateElement("vBCFCPST");//vBaseFCP
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pFCPST");//PercFCP
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vFCPST");//vFCP
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pCredSN");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            // vCredICMSSN is the last read, at index 13. Any entries beyond it are ignored.
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vCredICMSSN");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }


            return Icms;
        }

        /// <summary>
        /// Builds ICMSSN202 from indexes 1 through 8, so the array needs at least 9 entries: orig,
        /// CSOSN and the six fields from modBCST to vICMSST. There are no pCredSN or vCredICMSSN
        /// blocks, so the element ends after vICMSST.
        /// </summary>
        public static System.Xml.XmlNode getGetICMSSN202(string[] dados, XmlDocument xdoc)
        {
            XmlElement Icms = null;
            XmlElement elemento = null;
            int p = 0;

            Icms = xdoc.CreateElement("ICMSSN202");
            p++; //posicao 1

            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 2
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CSOSN");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 3
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("modBCST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 4
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pMVAST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pRedBCST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pICMSST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }


            // As in the other builders, the element is returned even if it has no children.
            return Icms;
        }

        /// <summary>
        /// Reads indexes 1 through 11, so at least 12 entries. The first eight fields match
        /// getGetICMSSN202, and vBCFCPST, pFCPST and vFCPST follow at 9, 10 and 11. Because the new
        /// fields are appended at the end, the first eight indexes keep their positions. An array
        /// of exactly 9 entries fails only when index 9 is read.
        /// </summary>
        public static System.Xml.XmlNode getGetICMSSN202_400(string[] dados, XmlDocument xdoc)
        {
            XmlElement Icms = null;
            XmlElement elemento = null;
            int p = 0;

            Icms = xdoc.CreateElement("ICMSSN202");
            p++; //posicao 1

            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 2
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CSOSN");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 3
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("modBCST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 4
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pMVAST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pRedBCST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pICMSST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            // The FCP fields are the last reads here, so entries past index 11 are not consumed.
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCFCPST");//vBaseFCP
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pFCPST");//PercFCP
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vFCPST");//vFCP
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }

            return Icms;
        }

        /// <summary>
        /// Builds ICMSSN500 from indexes 1 through 4, so the array needs at least 5 entries: orig,
        /// CSOSN, vBCSTRet and vICMSSTRet.
        /// </summary>
        public static System.Xml.XmlNode getGetICMSSN500(string[] dados, XmlDocument xdoc)
        {
            XmlElement Icms = null;
            XmlElement elemento = null;
            int p = 0;

            Icms = xdoc.CreateElement("ICMSSN500");
            p++; //posicao 1

            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 2
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CSOSN");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            // Index 3 carries vBCSTRet here, not modBCST as in the 201 and 202 builders. The
            // ICMSSN500 layouts read no modBCST, pMVAST or pRedBCST.
            p++; //posicao 3
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCSTRet");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 4
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSSTRet");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }

            return Icms;
        }

        /// <summary>
        /// Reads a fixed block at indexes 1 through 8, then an optional block guarded by a length
        /// check. Compared with getGetICMSSN500, pST is read at index 4, which moves vICMSSTRet
        /// from index 4 to 5. The retained FCP fields vBCFCPSTRet, pFCPSTRet and vFCPSTRet follow
        /// at 6, 7 and 8.
        /// </summary>
        public static System.Xml.XmlNode getGetICMSSN500_400(string[] dados, XmlDocument xdoc)
        {
            XmlElement Icms = null;
            XmlElement elemento = null;
            int p = 0;

            Icms = xdoc.CreateElement("ICMSSN500");
            p++; //posicao 1

            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 2
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CSOSN");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 3
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCSTRet");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 4
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }

            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSSTRet");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCFCPSTRet");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pFCPSTRet");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vFCPSTRet");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            // After this increment p is 9, the first index of the pRedBCEfet to vICMSEfet block.
            p++;
            // The guard compares p with dados.Length - 1. With 9 or 10 entries, 9 < 8 and 9 < 9
            // are both false, so the four effective fields are skipped and the element ends at
            // vFCPSTRet. With 13 entries, 9 < 12 holds, and indexes 9 through 12 are read.
            if (p < (dados.Length - 1))
            {
                if (dados[p].Trim().Length > 0)
                {
                    elemento = xdoc.CreateElement("pRedBCEfet");
                    elemento.InnerText = dados[p].Trim();
                    Icms.AppendChild(elemento);
                }
                // Inside the block p advances with no further checks, so once the guard passes
                // every index up to 12 is read.
                p++;
                if (dados[p].Trim().Length > 0)
                {
                    elemento = xdoc.CreateElement("vBCEfet");
                    elemento.InnerText = dados[p].Trim();
                    Icms.AppendChild(elemento);
                }
                p++;
                if (dados[p].Trim().Length > 0)
                {
                    elemento = xdoc.CreateElement("pICMSEfet");
                    elemento.InnerText = dados[p].Trim();
                    Icms.AppendChild(elemento);
                }
                p++;
                if (dados[p].Trim().Length > 0)
                {
                    elemento = xdoc.CreateElement("vICMSEfet");
                    elemento.InnerText = dados[p].Trim();
                    Icms.AppendChild(elemento);
                }
            }

            return Icms;
        }

        /// <summary>
        /// Writes the same ICMSSN500 element as getGetICMSSN500_400, but reads vICMSSubstituto at
        /// index 5, between pST and vICMSSTRet. This shifts every later field up by one: vICMSSTRet
        /// to 6, the retained FCP fields to 7 through 9 and the effective fields to 10 through 13.
        /// The effective block has no length guard here, so the array needs at least 14 entries in
        /// every case.
        /// </summary>
        public static System.Xml.XmlNode getGetICMSSN500_400_NT2018_05(string[] dados, XmlDocument xdoc)
        {
            XmlElement Icms = null;
            XmlElement elemento = null;
            int p = 0;

            Icms = xdoc.CreateElement("ICMSSN500");
            p++; //posicao 1

            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 2
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CSOSN");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 3
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCSTRet");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 4
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }

            // Index 5 holds vICMSSubstituto in this layout, while in getGetICMSSN500_400 the same
            // index holds vICMSSTRet. Passing an array in that layout to this method would move
            // each value into the wrong element.
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSSubstituto");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }

            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSSTRet");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCFCPSTRet");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pFCPSTRet");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vFCPSTRet");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            // pRedBCEfet is read here at index 10, without a condition, unlike the guarded block
            // in getGetICMSSN500_400.
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pRedBCEfet");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCEfet");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pICMSEfet");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSEfet");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }

            // A shorter array throws at the first missing index, and no partial element is
            // returned.
            return Icms;
        }

        /// <summary>
        /// Builds ICMSSN900 from indexes 1 through 15, so the array needs at least 16 entries.
        /// Indexes 3 to 7 carry modBC, vBC, pRedBC, pICMS and vICMS. Indexes 8 to 13 carry the
        /// fields from modBCST to vICMSST, and 14 and 15 carry pCredSN and vCredICMSSN.
        /// </summary>
        public static System.Xml.XmlNode getGetICMSSN900(string[] dados, XmlDocument xdoc)
        {
            XmlElement Icms = null;
            XmlElement elemento = null;
            int p = 0;

            Icms = xdoc.CreateElement("ICMSSN900");
            p++; //posicao 1

            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 2
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CSOSN");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 3
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("modBC");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 4
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBC");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            // Without position comments from here, the indexes continue one by one: pRedBC is 5,
            // pICMS is 6, vICMS is 7 and modBCST is 8.
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pRedBC");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pICMS");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMS");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("modBCST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pMVAST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pRedBCST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pICMSST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            // pCredSN is at index 14 and vCredICMSSN at 15, the last two reads of this layout.
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pCredSN");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vCredICMSSN");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }


            return Icms;
        }

        /// <summary>
        /// Reads indexes 1 through 18, so at least 19 entries. The fields at indexes 1 to 14 match
        /// getGetICMSSN900 up to pCredSN. vBCFCPST, pFCPST and vFCPST follow at 15 to 17, and
        /// vCredICMSSN moves from index 15 to 18.
        /// </summary>
        public static System.Xml.XmlNode getGetICMSSN900_400(string[] dados, XmlDocument xdoc)
        {
            XmlElement Icms = null;
            XmlElement elemento = null;
            int p = 0;

            Icms = xdoc.CreateElement("ICMSSN900");
            p++; //posicao 1

            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("orig");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 2
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CSOSN");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 3
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("modBC");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++; //posicao 4
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBC");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pRedBC");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pICMS");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMS");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("modBCST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pMVAST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pRedBCST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pICMSST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vICMSST");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pCredSN");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }

            // Because children follow array order, the three FCP elements are written between
            // pCredSN and vCredICMSSN in the output.
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBCFCPST");//base FCP
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pFCPST");//percentual FCP
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vFCPST");//valor FCP
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }
            p++;//vCredICMSSN
            // Index 18 in this layout; the same value sits at index 15 in getGetICMSSN900.
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vCredICMSSN");
                elemento.InnerText = dados[p].Trim();
                Icms.AppendChild(elemento);
            }


            return Icms;
        }


        /// <summary>
        /// Builds the IPI element from indexes 1 through 5, so at least 6 entries: cIEnq, CNPJProd,
        /// cSeio, qSeio and cEnq, each written only when non-empty. It writes no CST or tax values;
        /// those come from getIPITributavel and getIPINaoTributavel as separate elements.
        /// </summary>
        public static System.Xml.XmlNode getIPI(string[] dados, XmlDocument xdoc)
        {

            XmlElement ipi = null;
            XmlElement elemento = null;

            ipi = xdoc.CreateElement("IPI");
            // Unlike the ICMS builders, this method indexes dados with literal numbers rather than
            // a cursor. Each field's position is read straight from its index, and adding a field
            // means renumbering the later literals.
            if (dados[1].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("cIEnq"); //NF850
                elemento.InnerText = dados[1].Trim();
                ipi.AppendChild(elemento);
            }
            if (dados[2].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CNPJProd");//NF851
                elemento.InnerText = dados[2].Trim();
                ipi.AppendChild(elemento);
            }
            if (dados[3].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("cSeio");//NF852
                elemento.InnerText = dados[3].Trim();
                ipi.AppendChild(elemento);
            }
            if (dados[4].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("qSeio");
                elemento.InnerText = dados[4].Trim();
                ipi.AppendChild(elemento);
            }
            if (dados[5].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("cEnq");
                elemento.InnerText = dados[5].Trim();
                ipi.AppendChild(elemento);
            }


            // Returned even if all five values were empty, as an IPI element with no children.
            return ipi;
        }
        /// <summary>
        /// Reads four fields at indexes 1 through 4, so at least 5 entries: CNPJProd, cSelo, qSelo
        /// and cEnq. No cIEnq is read, so each shared field sits one index lower than in getIPI.
        /// For example, cEnq is at 4 here and at 5 there.
        /// </summary>
        public static System.Xml.XmlNode getIPI_400(string[] dados, XmlDocument xdoc)
        {

            XmlElement ipi = null;
            XmlElement elemento = null;

            ipi = xdoc.CreateElement("IPI");
            // The cursor starts directly at 1 instead of being advanced from 0, but index 0 is
            // still skipped.
            int p = 1;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CNPJProd");//NF851
                elemento.InnerText = dados[p].Trim();
                ipi.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("cSelo");//NF852
                elemento.InnerText = dados[p].Trim();
                ipi.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("qSelo");
                elemento.InnerText = dados[p].Trim();
                ipi.AppendChild(elemento);
            }
            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("cEnq");
                elemento.InnerText = dados[p].Trim();
                ipi.AppendChild(elemento);
            }


            return ipi;
        }

        /// <summary>
        /// Builds an IPITrib element with CST from index 1 and vIPI from index 2, so at least 3
        /// entries. Only these two children are written here. getIPITributavel10 can insert vBC and
        /// pIPI between them, and the getIPITributavel11 variants append unit fields after them.
        /// </summary>
        public static System.Xml.XmlNode getIPITributavel(string[] dados, XmlDocument xdoc)
        {

            XmlElement ipitrib = null;
            XmlElement elemento = null;

            ipitrib = xdoc.CreateElement("IPITrib");
            int p = 1;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CST");
                elemento.InnerText = dados[p].Trim();
                ipitrib.AppendChild(elemento);
            }
            p++;

            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vIPI");
                elemento.InnerText = dados[p].Trim();
                ipitrib.AppendChild(elemento);
            }

            return ipitrib;
        }

        /// <summary>
        /// Reads the same two indexes and writes the same CST and vIPI children as
        /// getIPITributavel, so the two methods return equal output for the same array.
        /// </summary>
        public static System.Xml.XmlNode getIPITributavel_400(string[] dados, XmlDocument xdoc)
        {

            XmlElement ipitrib = null;
            XmlElement elemento = null;

            ipitrib = xdoc.CreateElement("IPITrib");
            int p = 1;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CST");
                elemento.InnerText = dados[p].Trim();
                ipitrib.AppendChild(elemento);
            }
            p++;

            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vIPI");
                elemento.InnerText = dados[p].Trim();
                ipitrib.AppendChild(elemento);
            }

            return ipitrib;
        }
        /// <summary>
        /// Adds vBC from index 1 and pIPI from index 2 into the existing node xn2 and returns xn2
        /// itself. The two elements are anchored on xn2's CST child, so they sit ahead of any vIPI
        /// already present. Starting from CST, vIPI, the result is CST, vBC, pIPI, vIPI.
        /// </summary>
        public static System.Xml.XmlNode getIPITributavel10(string[] dados, XmlDocument xdoc, System.Xml.XmlNode xn2)
        {
            XmlElement elemento = null; //NF864
            // SelectSingleNode finds the first child element named CST. If there is none, xnCST is
            // null, and InsertAfter with a null reference node inserts at the start of xn2's child
            // list.
            System.Xml.XmlNode xnCST = xn2.SelectSingleNode("CST");

            if (dados[1].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vBC");
                elemento.InnerText = dados[1].Trim();
                // InsertAfter returns the inserted vBC, which replaces xnCST as the anchor. pIPI
                // is then placed after vBC rather than between CST and vBC.
                xnCST = xn2.InsertAfter(elemento, xnCST);
            }
            // If dados[1] was empty, the anchor is still CST, so pIPI goes straight after it: CST,
            // pIPI, vIPI.
            if (dados[2].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("pIPI");
                elemento.InnerText = dados[2].Trim();
                // The return value is not kept, because nothing else is inserted after pIPI.
                xn2.InsertAfter(elemento, xnCST);
            }

            return xn2;
        }

        /// <summary>
        /// Appends vUnid from index 5 and then qUnid from index 6 to the end of xn2. dados needs at
        /// least 7 entries even though indexes 1 to 4 are not read here. AppendChild puts both
        /// after every existing child, for example after vIPI on an IPITrib built by
        /// getIPITributavel.
        /// </summary>
        public static System.Xml.XmlNode getIPITributavel11(string[] dados, XmlDocument xdoc, System.Xml.XmlNode xn2)
        {
            XmlElement elemento = null; //NF864
            if (dados[5].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vUnid");
                elemento.InnerText = dados[5].Trim();
                xn2.AppendChild(elemento);
            }
            if (dados[6].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("qUnid");
                elemento.InnerText = dados[6].Trim();
                xn2.AppendChild(elemento);
            }

            // The same node passed in is returned, changed in place.
            return xn2;
        }

        /// <summary>
        /// Reads qUnid from index 1 and vUnid from index 2, so at least 3 entries, and appends them
        /// in that order. getIPITributavel11 appends them the other way round, vUnid before qUnid.
        /// Like that method, it changes xn2 in place and returns the same node.
        /// </summary>
        public static System.Xml.XmlNode getIPITributavel11_400(string[] dados, XmlDocument xdoc, System.Xml.XmlNode xn2)
        {
            XmlElement elemento = null; //NF864
            int p = 1;

            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("qUnid");
                elemento.InnerText = dados[p].Trim();
                xn2.AppendChild(elemento);
            }

            p++;
            if (dados[p].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("vUnid");
                elemento.InnerText = dados[p].Trim();
                xn2.AppendChild(elemento);
            }

            return xn2;
        }

        /// <summary>
        /// Builds an IPINT element whose only possible child is CST from index 1, so at least 2
        /// entries. If that value is empty, the element is returned with no children.
        /// </summary>
        public static System.Xml.XmlNode getIPINaoTributavel(string[] dados, XmlDocument xdoc)
        {

            XmlElement ipint = null;
            XmlElement elemento = null;

            ipint = xdoc.CreateElement("IPINT");
            if (dados[1].Trim().Length > 0)
            {
                elemento = xdoc.CreateElement("CST");
                elemento.InnerText = dados[1].Trim();
                ipint.AppendChild(elemento);
            }

            return ipint;
        }




    }
}
