/*
 * Builds detached XML fragments from positional text records: invoice totals, tax withholdings,
 * transport, volumes, payment, export, purchase, notes and billing. Each static builder takes a
 * split record (dados) and the target XmlDocument and creates a root element with
 * xdoc.CreateElement. It then maps fixed array positions, starting at index 1, to child elements;
 * index 0 is never read here. Most fields become children only when their trimmed text is
 * non-blank. The builders share no state and insert nothing into the document, so the caller must
 * attach each returned node where it belongs.
 */
using MailBee;
using MailBee.Mime;
using Microsoft.VisualBasic;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security;
using System.Data.OleDb;
using System.Net.NetworkInformation;
using MailBee.SmtpMail;
using MailBee.Pop3Mail;
using System.Media;
using System.Windows;

namespace BraroLio
{
	internal partial class ConvertNfe
	{
        /// <summary>
        /// Reads nineteen consecutive fields, indices 1 to 19, so dados needs at least 20 entries
        /// or an IndexOutOfRangeException is thrown. Children are emitted in index order: vBC,
        /// vICMS, vICMSDeson, vFCPUFDest, vICMSUFDest, vICMSUFRemet, vBCST, vST, vProd, vFrete,
        /// vSeg, vDesc, vII, vIPI, vPIS, vCOFINS, vOutro, vNF, vTotTrib. Moving a field in the
        /// input shifts every element after it.
        /// </summary>
        public static XmlNode getTotalICMS_310_1(string[] dados, XmlDocument xdoc)
        {
            XmlElement xret = null;
            XmlElement xvBC = null;
            // The same local is reused for every child; each CreateElement call returns a fresh
            // node, so reassigning it does not disturb children already appended.
            xret = xdoc.CreateElement("ICMSTot");

            // Starting at 1 skips dados[0]; each following block advances i by exactly one, so
            // element order and array position stay locked together.
            int i = 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vBC");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vICMS");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vICMSDeson");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vFCPUFDest");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vICMSUFDest");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vICMSUFRemet");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vBCST");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vST");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vProd");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vFrete");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vSeg");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vDesc");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            // vII is the only total here that is emitted even when its field is blank, with "0.00"
            // as the text. For example, dados[13] = "  " yields <vII>0.00</vII>, while dados[13] =
            // "12.50" yields <vII>12.50</vII>.
            if (dados[i].Trim().Length > 0)
            {
                xvBC = xdoc.CreateElement("vII");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            else
            {
                xvBC = xdoc.CreateElement("vII");
                xvBC.InnerText = "0.00";
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vIPI");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vPIS");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vCOFINS");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vOutro");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vNF");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            // Index 19 is the last position read, which sets the minimum array length of 20.
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vTotTrib");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            return xret;
        }
        /// <summary>
        /// Reads fixed positions 1 to 5 (vServ, vBC, vISS, vPIS, vCOFINS), so dados must hold at
        /// least six entries. Blank positions are left out of the ISSQNtot element.
        /// </summary>
        public static XmlNode getTotalISSQN(string[] dados, XmlDocument xdoc)
		{
			XmlElement xret = null;
			XmlElement xvBC = null;
			xret = xdoc.CreateElement("ISSQNtot");

			if ((dados[1].Trim().Length > 0))
			{
				xvBC = xdoc.CreateElement("vServ");
				xvBC.InnerText = dados[1].Trim();
				xret.AppendChild(xvBC);
			}

            if ((dados[2].Trim().Length > 0))
				{
				xvBC = xdoc.CreateElement("vBC");
				xvBC.InnerText = dados[2].Trim();
				xret.AppendChild(xvBC);
			}

            if ((dados[3].Trim().Length > 0))
				{
				xvBC = xdoc.CreateElement("vISS");
				xvBC.InnerText = dados[3].Trim();
				xret.AppendChild(xvBC);
			}

            if ((dados[4].Trim().Length > 0))
				{
				xvBC = xdoc.CreateElement("vPIS");
				xvBC.InnerText = dados[4].Trim();
				xret.AppendChild(xvBC);
			}

            if ((dados[5].Trim().Length > 0))
				{
				xvBC = xdoc.CreateElement("vCOFINS");
				xvBC.InnerText = dados[5].Trim();
				xret.AppendChild(xvBC);
			}

            return xret;
		}
        /// <summary>
        /// Shares positions 1 to 5 with getTotalISSQN, then continues through position 12. It needs
        /// at least 13 entries; a record laid out for getTotalISSQN with only six entries would
        /// throw here.
        /// </summary>
        public static XmlNode getTotalISSQN_310(string[] dados, XmlDocument xdoc)
        {
            XmlElement xret = null;
            XmlElement xvBC = null;
            xret = xdoc.CreateElement("ISSQNtot");
            //ISSQNtot
            //vServ
            //vBC
            //vISS
            //vPIS
            //vCOFINS
            //dCompet
            //vDeducao
            //vOutro
            //vDescIncond
            //vDescCond
            //vISSRet
            //cRegTrib

            int i = 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vServ");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vBC");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vISS");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vPIS");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vCOFINS");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                // The competence value is copied as trimmed text with no date parsing or
                // reformatting, so the input must already be in the form the output expects.
                xvBC = xdoc.CreateElement("dCompet");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vDeducao");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vOutro");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vDescIncond");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vDescCond");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("vISSRet");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xvBC = xdoc.CreateElement("cRegTrib");
                xvBC.InnerText = dados[i].Trim();
                xret.AppendChild(xvBC);
            }
            return xret;
        }
        /// <summary>
        /// Maps positions 1 to 7 to the withheld-tax children of retTrib in that order, requiring
        /// at least eight entries. Any blank position is omitted, so an all-blank record yields an
        /// empty retTrib.
        /// </summary>
        public static XmlNode getRetencoesDeTributos(string[] dados, XmlDocument xdoc)
        {
            XmlElement xret = null;
            XmlElement xParent = null;
            xret = xdoc.CreateElement("retTrib");

            if ((dados[1].Trim().Length > 0))
            {
                xParent = xdoc.CreateElement("vRetPIS");
                xParent.InnerText = dados[1].Trim();
                xret.AppendChild(xParent);
            }

            if ((dados[2].Trim().Length > 0))
            {
                xParent = xdoc.CreateElement("vRetCOFINS");
                xParent.InnerText = dados[2].Trim();
                xret.AppendChild(xParent);
            }

            if ((dados[3].Trim().Length > 0))
            {
                xParent = xdoc.CreateElement("vRetCSLL");
                xParent.InnerText = dados[3].Trim();
                xret.AppendChild(xParent);
            }

            if ((dados[4].Trim().Length > 0))
            {
                xParent = xdoc.CreateElement("vBCIRRF");
                xParent.InnerText = dados[4].Trim();
                xret.AppendChild(xParent);
            }

            if ((dados[5].Trim().Length > 0))
            {
                xParent = xdoc.CreateElement("vIRRF");
                xParent.InnerText = dados[5].Trim();
                xret.AppendChild(xParent);
            }

            if ((dados[6].Trim().Length > 0))
            {
                xParent = xdoc.CreateElement("vBCRetPrev");
                xParent.InnerText = dados[6].Trim();
                xret.AppendChild(xParent);
            }

            if ((dados[7].Trim().Length > 0))
            {
                xParent = xdoc.CreateElement("vRetPrev");
                xParent.InnerText = dados[7].Trim();
                xret.AppendChild(xParent);
            }

            return xret;
        }
        /// <summary>
        /// Only position 1 is read, producing at most a modFrete child. Carrier, vehicle, trailer,
        /// volume and seal elements come from the other builders here and must be attached to the
        /// returned transp by the caller.
        /// </summary>
        public static XmlNode getTransporte(string[] dados, XmlDocument xdoc)
		{
			XmlElement xret = null;
			XmlElement xParent = null;
			xret = xdoc.CreateElement("transp");

			if ((dados[1].Trim().Length > 0))
			{
				xParent = xdoc.CreateElement("modFrete");
				xParent.InnerText = dados[1].Trim();
				xret.AppendChild(xParent);
			}
			return xret;
		}
		/// <summary>
		/// Reads positions 1 to 5, with UF at index 4 and municipality at index 5. It still emits
		/// xMun before UF.
		/// </summary>
		public static XmlNode getTransportador(string[] dados, XmlDocument xdoc)
		{
			XmlElement xret = null;
			XmlElement xParent = null;
			XmlElement xUF = null;
			XmlElement xMun = null;

			xret = xdoc.CreateElement("transporta");

            int i = 1;
			if ((dados[i].Trim().Length > 0))
			{
				xParent = xdoc.CreateElement("xNome");
				xParent.InnerText = dados[i].Trim();
				xret.AppendChild(xParent);
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				xParent = xdoc.CreateElement("IE");
				// The IE value has '-' and '.' removed and is upper-cased but not trimmed, unlike
				// the other fields. The cleaned text is written back into the caller's array,
				// because the array is passed by reference. For example, "12.345.678-x" becomes
				// "12345678X".
				dados[i] = dados[i].Replace("-", "");
				dados[i] = dados[i].Replace(".", "");
				xParent.InnerText = dados[i].ToUpper();
				xret.AppendChild(xParent);
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				xParent = xdoc.CreateElement("xEnder");
				xParent.InnerText = dados[i].Trim();
				xret.AppendChild(xParent);
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				// UF is held in a local instead of being appended right away, so that it can be
				// placed after xMun below.
				xUF = xdoc.CreateElement("UF");
				xUF.InnerText = dados[i].Trim();
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				xMun = xdoc.CreateElement("xMun");
				xMun.InnerText = dados[i].Trim();
			}
			// Fixes the output order as xMun then UF, whatever the input order. For example,
			// dados[4] = "SP" and dados[5] = "Campinas" give <xMun>Campinas</xMun><UF>SP</UF>. If
			// either field is blank, only the other is appended.
			if (xMun != null)
				xret.AppendChild(xMun);
			if (xUF != null)
				xret.AppendChild(xUF);
			i += 1;
            return xret;
		}
        /// <summary>
        /// Same output as getTransportador, but the input layout differs: municipality is at index
        /// 4 and UF at index 5, appended as read. Feeding one layout to the other builder swaps the
        /// two values.
        /// </summary>
        public static XmlNode getTransportador_310(string[] dados, XmlDocument xdoc)
        {
            XmlElement xret = null;
            XmlElement xParent = null;

            xret = xdoc.CreateElement("transporta");

            int i = 1;
            if ((dados[i].Trim().Length > 0))
            {
                xParent = xdoc.CreateElement("xNome");
                xParent.InnerText = dados[i].Trim();
                xret.AppendChild(xParent);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                // Applies the same IE cleanup as getTransportador: strip '-' and '.', upper-case,
                // no trim, and write back into dados.
                xParent = xdoc.CreateElement("IE");
                dados[i] = dados[i].Replace("-", "");
                dados[i] = dados[i].Replace(".", "");
                xParent.InnerText = dados[i].ToUpper();
                xret.AppendChild(xParent);
            }

            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xParent = xdoc.CreateElement("xEnder");
                xParent.InnerText = dados[i].Trim();
                xret.AppendChild(xParent);
            }

            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xParent = xdoc.CreateElement("xMun");
                xParent.InnerText = dados[i].Trim();
                xret.AppendChild(xParent);
            }

            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xParent = xdoc.CreateElement("UF");
                xParent.InnerText = dados[i].Trim();
                xret.AppendChild(xParent);
            }
            
            return xret;
        }
        /// <summary>
        /// Unlike most builders, the CNPJ element is always created, even when dados[1] is blank,
        /// which yields an empty CNPJ element. No punctuation is stripped here, unlike the IE
        /// handling.
        /// </summary>
        public static XmlNode getTransportadorCNPJ(string[] dados, XmlDocument xdoc)
		{
			XmlElement xret = null;
			xret = xdoc.CreateElement("CNPJ");
			xret.InnerText = dados[1].Trim();
			return xret;
		}
		/// <summary>
		/// Like getTransportadorCNPJ, this always returns a CPF element, empty when dados[1] is
		/// blank, with the text only trimmed.
		/// </summary>
		public static XmlNode getTransportadorCPF(string[] dados, XmlDocument xdoc)
		{
			XmlElement xret = null;
			xret = xdoc.CreateElement("CPF");
			xret.InnerText = dados[1].Trim();
			return xret;
		}
		/// <summary>
		/// Maps positions 1 to 6 to qVol, esp, marca, nVol, pesoL and pesoB. Dados needs at least
		/// seven entries. Quantities and weights are copied as text without numeric checks.
		/// </summary>
		public static XmlNode getVolumes(string[] dados, XmlDocument xdoc)
		{
			XmlElement xret = null;
			XmlElement xParent = null;

			xret = xdoc.CreateElement("vol");

			int i = 1;
			if ((dados[i].Trim().Length > 0))
			{
				xParent = xdoc.CreateElement("qVol");
				xParent.InnerText = dados[i].Trim();
				xret.AppendChild(xParent);
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				xParent = xdoc.CreateElement("esp");
				xParent.InnerText = dados[i].Trim();
				xret.AppendChild(xParent);
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				xParent = xdoc.CreateElement("marca");
				xParent.InnerText = dados[i].Trim();
				xret.AppendChild(xParent);
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				xParent = xdoc.CreateElement("nVol");
				xParent.InnerText = dados[i].Trim();
				xret.AppendChild(xParent);
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				xParent = xdoc.CreateElement("pesoL");
				xParent.InnerText = dados[i].Trim();
				xret.AppendChild(xParent);
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				xParent = xdoc.CreateElement("pesoB");
				xParent.InnerText = dados[i].Trim();
				xret.AppendChild(xParent);
			}
			return xret;
        }
        /// <summary>
        /// Reads only position 1, so each call yields one lacres element holding at most one
        /// nLacre.
        /// </summary>
        public static XmlNode getLacres(string[] dados, XmlDocument xdoc)
        {
            XmlElement xret = null;
            XmlElement xParent = null;

            xret = xdoc.CreateElement("lacres");

            int i = 1;
            if ((dados[i].Trim().Length > 0))
            {
                xParent = xdoc.CreateElement("nLacre");
                xParent.InnerText = dados[i].Trim();
                xret.AppendChild(xParent);
            }

            return xret;
        }
        /// <summary>
        /// Positions 1 to 6 become vServ, vBCRet, pICMSRet, vICMSRet, CFOP and cMunFG inside
        /// retTransp. The values are not cross-checked against each other.
        /// </summary>
        public static XmlNode getICMSServTranspRetido(string[] dados, XmlDocument xdoc)
		{
			XmlElement xret = null;
			XmlElement xParent = null;

			xret = xdoc.CreateElement("retTransp");

			int i = 1;
			if ((dados[i].Trim().Length > 0))
			{
				xParent = xdoc.CreateElement("vServ");
				xParent.InnerText = dados[i].Trim();
				xret.AppendChild(xParent);
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				xParent = xdoc.CreateElement("vBCRet");
				xParent.InnerText = dados[i].Trim();
				xret.AppendChild(xParent);
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				xParent = xdoc.CreateElement("pICMSRet");
				xParent.InnerText = dados[i].Trim();
				xret.AppendChild(xParent);
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				xParent = xdoc.CreateElement("vICMSRet");
				xParent.InnerText = dados[i].Trim();
				xret.AppendChild(xParent);
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				xParent = xdoc.CreateElement("CFOP");
				xParent.InnerText = dados[i].Trim();
				xret.AppendChild(xParent);
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				xParent = xdoc.CreateElement("cMunFG");
				xParent.InnerText = dados[i].Trim();
				xret.AppendChild(xParent);
			}
			return xret;
		}
		/// <summary>
		/// Positions 1 to 3 become placa, UF and RNTC under veicTransp.
		/// </summary>
		public static XmlNode getVeiculo(string[] dados, XmlDocument xdoc)
		{
			XmlElement xret = null;
			XmlElement xParent = null;
			xret = xdoc.CreateElement("veicTransp");

			int i = 1;
			if ((dados[i].Trim().Length > 0))
			{
				xParent = xdoc.CreateElement("placa");
				xParent.InnerText = dados[i].Trim();
				xret.AppendChild(xParent);
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				xParent = xdoc.CreateElement("UF");
				xParent.InnerText = dados[i].Trim();
				xret.AppendChild(xParent);
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				xParent = xdoc.CreateElement("RNTC");
				xParent.InnerText = dados[i].Trim();
				xret.AppendChild(xParent);
			}
			return xret;
		}
        /// <summary>
        /// Uses the same field layout and child names as getVeiculo; only the parent element name,
        /// reboque, differs.
        /// </summary>
        public static XmlNode getReboque(string[] dados, XmlDocument xdoc)
        {
            XmlElement xret = null;
            XmlElement xParent = null;
            xret = xdoc.CreateElement("reboque");

            int i = 1;
            if ((dados[i].Trim().Length > 0))
            {
                xParent = xdoc.CreateElement("placa");
                xParent.InnerText = dados[i].Trim();
                xret.AppendChild(xParent);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xParent = xdoc.CreateElement("UF");
                xParent.InnerText = dados[i].Trim();
                xret.AppendChild(xParent);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xParent = xdoc.CreateElement("RNTC");
                xParent.InnerText = dados[i].Trim();
                xret.AppendChild(xParent);
            }
            return xret;
        }
        /// <summary>
        /// Position 1 feeds infAdFisco and position 2 feeds infCpl. The text is set through
        /// InnerText, so characters such as '&lt;' or '&amp;' are escaped when the document is
        /// written, not read as markup.
        /// </summary>
        public static XmlNode getInfoAdicional(string[] dados, XmlDocument xdoc, Certificado cert)
		{
			XmlElement xret = null;
			XmlElement xParent = null;

			xret = xdoc.CreateElement("infAdic");

			if ((dados[1].Trim().Length > 0))
			{
				xParent = xdoc.CreateElement("infAdFisco");
				xParent.InnerText = dados[1].Trim();
				xret.AppendChild(xParent);
			}

            if ((dados[2].Trim().Length > 0))
			{
                xParent = xdoc.CreateElement("infCpl");
				xParent.InnerText = dados[2].Trim();
				xret.AppendChild(xParent);
			}

			return xret;
		}
		/// <summary>
		/// Reads two positions, UFEmbarq and xLocEmbarq.
		/// </summary>
		public static XmlNode getInfoComercioExterior(string[] dados, XmlDocument xdoc)
		{
			XmlElement xret = null;
			XmlElement xeParent = null;

			xret = xdoc.CreateElement("exporta");
			if ((dados[1].Trim().Length > 0))
			{
				xeParent = xdoc.CreateElement("UFEmbarq");
				xeParent.InnerText = dados[1].Trim();
				xret.AppendChild(xeParent);
			}
			if ((dados[2].Trim().Length > 0))
			{
				xeParent = xdoc.CreateElement("xLocEmbarq");
				xeParent.InnerText = dados[2].Trim();
				xret.AppendChild(xeParent);
			}
			return xret;
		}
        /// <summary>
        /// The _310 layout reads three positions with different child names: UFSaidaPais,
        /// xLocExporta and xLocDespacho. Dados therefore needs at least four entries, not three.
        /// </summary>
        public static XmlNode getInfoComercioExterior_310(string[] dados, XmlDocument xdoc)
        {
            XmlElement xret = null;
            XmlElement xeParent = null;

            xret = xdoc.CreateElement("exporta");
            if ((dados[1].Trim().Length > 0))
            {
                xeParent = xdoc.CreateElement("UFSaidaPais");
                xeParent.InnerText = dados[1].Trim();
                xret.AppendChild(xeParent);
            }
            if ((dados[2].Trim().Length > 0))
            {
                xeParent = xdoc.CreateElement("xLocExporta");
                xeParent.InnerText = dados[2].Trim();
                xret.AppendChild(xeParent);
            }

            if ((dados[3].Trim().Length > 0))
            {
                xeParent = xdoc.CreateElement("xLocDespacho");
                xeParent.InnerText = dados[3].Trim();
                xret.AppendChild(xeParent);
            }
            return xret;
        }
        /// <summary>
        /// Positions 1 to 3 become xNEmp, xPed and xCont under compra.
        /// </summary>
        public static XmlNode getInformacoesDeCompra(string[] dados, XmlDocument xdoc)
		{
			XmlElement xret = null;
			XmlElement xeParent = null;

			xret = xdoc.CreateElement("compra");

			if ((dados[1].Trim().Length > 0))
			{
				xeParent = xdoc.CreateElement("xNEmp");
				xeParent.InnerText = dados[1].Trim();
				xret.AppendChild(xeParent);
			}

            if ((dados[2].Trim().Length > 0))
			{
				xeParent = xdoc.CreateElement("xPed");
				xeParent.InnerText = dados[2].Trim();
				xret.AppendChild(xeParent);
			}

            if ((dados[3].Trim().Length > 0))
			{
				xeParent = xdoc.CreateElement("xCont");
				xeParent.InnerText = dados[3].Trim();
				xret.AppendChild(xeParent);
			}

            return xret;
		}
        /// <summary>
        /// Builds one pag element with tPag from index 1 and vPag from index 2. An optional card
        /// child is filled from indices 4 to 7, so dados needs at least eight entries.
        /// </summary>
        public static XmlNode getFormasPagamento_310(string[] dados, XmlDocument xdoc)
        {
            XmlElement xret = null;
            XmlElement xeCard = null;
            XmlElement xeParent = null;
            xret = xdoc.CreateElement("pag");

            int i = 1;
            if ((dados[i].Trim().Length > 0))
            {
                xeParent = xdoc.CreateElement("tPag");
                xeParent.InnerText = dados[i].Trim();
                xret.AppendChild(xeParent);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xeParent = xdoc.CreateElement("vPag");
                xeParent.InnerText = dados[i].Trim();
                xret.AppendChild(xeParent);
            }
            // Together with the increment two lines below, this moves i from 2 to 4, so the card
            // fields start at index 4 and index 3 is not read.
            i += 1;

            // The card is assembled on its own element so that it can be left out entirely when
            // all its fields are blank.
            xeCard = xdoc.CreateElement("card");
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xeParent = xdoc.CreateElement("CNPJ");
                xeParent.InnerText = dados[i].Trim();
                xeCard.AppendChild(xeParent);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xeParent = xdoc.CreateElement("tBand");
                xeParent.InnerText = dados[i].Trim();
                xeCard.AppendChild(xeParent);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xeParent = xdoc.CreateElement("cAut");
                xeParent.InnerText = dados[i].Trim();
                xeCard.AppendChild(xeParent);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xeParent = xdoc.CreateElement("tpIntegra");
                xeParent.InnerText = dados[i].Trim();
                // tpIntegra is read last but placed first in card. When card has no children yet,
                // FirstChild is null and InsertBefore appends at the end, so card still gets the
                // element.
                xeCard.InsertBefore(xeParent, xeCard.FirstChild);
            }
            // For example, blank indices 4 to 7 give <pag><tPag>…</tPag><vPag>…</vPag></pag> with
            // no card. Any non-blank card field adds the whole card.
            if (xeCard.HasChildNodes)
                xret.AppendChild(xeCard);

            return xret;
        }
        /// <summary>
        /// Builds one detPag from index 1 (tPag), index 2 (vPag) and index 4 (xPag). When addpag is
        /// true the detPag is wrapped in a new pag; otherwise the bare detPag is returned so it can
        /// be appended to a pag built earlier.
        /// </summary>
        public static XmlNode getFormasPagamento_400(string[] dados, XmlDocument xdoc, bool addpag)
        {
            XmlElement xret = null;
            XmlElement xeParent = null;
            XmlElement xRegra = null;
            // xret stays null when addpag is false; it is only dereferenced inside the matching
            // addpag branch below.
            if (addpag)
            {
                xret = xdoc.CreateElement("pag");
            }
            xeParent = xdoc.CreateElement("detPag");
            string strTPag = "";
            string strvPag = "";
            string strIndPag = "";
            string strPagamento = "";
            // Fields are read into locals first because the output order, tPag, xPag, vPag,
            // differs from the input order, 1, 4, 2.
            int i = 1;
            if ((dados[i].Trim().Length > 0))
                strTPag = dados[i].Trim();
            i += 1;
            if ((dados[i].Trim().Length > 0))
                strvPag = dados[i].Trim();
            i += 1;
            if ((dados[i].Trim().Length > 0))
                strIndPag = dados[i].Trim();
            i += 1;
            if ((dados[i].Trim().Length > 0))
                strPagamento = dados[i].Trim();

            if (strTPag.Trim().Length > 0)
            {
                xRegra = xdoc.CreateElement("tPag");
                xRegra.InnerText = strTPag;
                xeParent.AppendChild(xRegra);
            }

            if (strPagamento.Trim().Length > 0)
            {
                xRegra = xdoc.CreateElement("xPag");
                xRegra.InnerText = strPagamento;
                xeParent.AppendChild(xRegra);
            }

            if (strvPag.Trim().Length > 0)
            {
                xRegra = xdoc.CreateElement("vPag");
                xRegra.InnerText = strvPag;
                xeParent.AppendChild(xRegra);
            }
            // With addpag true the caller receives pag; with false it receives detPag. The two
            // returns have different root names, so the caller must know which one it asked for.
            if (addpag)
            {
                xret.AppendChild(xeParent);
                return xret;
            }
            else return xeParent;
        }
        /// <summary>
        /// Positions 1 and 2 become CNPJ and idCadIntTran under infIntermed; blank positions are
        /// omitted.
        /// </summary>
        public static XmlNode getIntermediadorOperacao_400(string[] dados, XmlDocument xdoc)
        {
            XmlElement xret = null;
            XmlElement xeParent = null;

            xret = xdoc.CreateElement("infIntermed");
            int i = 1;
            if ((dados[i].Trim().Length > 0))
            {
                xeParent = xdoc.CreateElement("CNPJ");
                xeParent.InnerText = dados[i].Trim();
                xret.AppendChild(xeParent);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xeParent = xdoc.CreateElement("idCadIntTran");
                xeParent.InnerText = dados[i].Trim();
                xret.AppendChild(xeParent);
            }
            return xret;
        }
        /// <summary>
        /// Reads indices 1 to 4 as tpIntegra, CNPJ, tBand and cAut, already in output order, so no
        /// reinsertion is needed. Unlike the card in getFormasPagamento_310, the card returned here
        /// is never suppressed, even when it is empty.
        /// </summary>
        public static XmlNode getGrupoCartoes_400(string[] dados, XmlDocument xdoc)
        {
            XmlElement xret;
            XmlElement xeParent = null;

            xret = xdoc.CreateElement("card");
            int i = 1;
            if ((dados[i].Trim().Length > 0))
            {
                xeParent = xdoc.CreateElement("tpIntegra");
                xeParent.InnerText = dados[i].Trim();
                xret.AppendChild(xeParent);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xeParent = xdoc.CreateElement("CNPJ");
                xeParent.InnerText = dados[i].Trim();
                xret.AppendChild(xeParent);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xeParent = xdoc.CreateElement("tBand");
                xeParent.InnerText = dados[i].Trim();
                xret.AppendChild(xeParent);
            }
            i += 1;
            if ((dados[i].Trim().Length > 0))
            {
                xeParent = xdoc.CreateElement("cAut");
                xeParent.InnerText = dados[i].Trim();
                xret.AppendChild(xeParent);
            }
            return xret;
        }

        /// <summary>
        /// The xCampo attribute is always added, with an empty value when dados[1] is blank. The
        /// xTexto child is added only for non-blank dados[2].
        /// </summary>
        public static XmlNode getObservacaoContribuinte(string[] dados, XmlDocument xdoc)
        {
            XmlElement xret = null;
            XmlElement xeParent = null;
            XmlAttribute xAtrb = null;

            xret = xdoc.CreateElement("obsCont");

            xAtrb = xdoc.CreateAttribute("xCampo");
            xAtrb.Value = dados[1].Trim();
            xret.Attributes.Append(xAtrb);

            if ((dados[2].Trim().Length > 0))
            {
                xeParent = xdoc.CreateElement("xTexto");
                xeParent.InnerText = dados[2].Trim();
                xret.AppendChild(xeParent);
            }

            return xret;
        }
        /// <summary>
        /// Returns an empty cobr element; dados is not read. The fat and dup elements from
        /// getCobrancaFatura and getCobrancaDuplicata are separate nodes that have to be attached
        /// to it.
        /// </summary>
        public static XmlNode getCobranca(string[] dados, XmlDocument xdoc)
		{
			XmlElement xret = null;
			xret = xdoc.CreateElement("cobr");

			return xret;
		}
		/// <summary>
		/// Positions 1 to 4 become nFat, vOrig, vDesc and vLiq. No check ties vLiq to vOrig minus
		/// vDesc; each value is copied as given.
		/// </summary>
		public static XmlNode getCobrancaFatura(string[] dados, XmlDocument xdoc)
		{
			XmlElement xret = null;
			XmlElement xeParent = null;
			xret = xdoc.CreateElement("fat");
			int i = 1;
			if ((dados[i].Trim().Length > 0))
			{
				xeParent = xdoc.CreateElement("nFat");
				xeParent.InnerText = dados[i].Trim();
				xret.AppendChild(xeParent);
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				xeParent = xdoc.CreateElement("vOrig");
				xeParent.InnerText = dados[i].Trim();
				xret.AppendChild(xeParent);
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				xeParent = xdoc.CreateElement("vDesc");
				xeParent.InnerText = dados[i].Trim();
				xret.AppendChild(xeParent);
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				xeParent = xdoc.CreateElement("vLiq");
				xeParent.InnerText = dados[i].Trim();
				xret.AppendChild(xeParent);
			}

			return xret;
		}
		/// <summary>
		/// Builds one dup per call from positions 1 to 3 (nDup, dVenc, vDup). dVenc is copied as
		/// trimmed text without date validation.
		/// </summary>
		public static XmlNode getCobrancaDuplicata(string[] dados, XmlDocument xdoc)
		{
			XmlElement xret = null;
			XmlElement xeParent = null;
			xret = xdoc.CreateElement("dup");
			int i = 1;
			if ((dados[i].Trim().Length > 0))
			{
				xeParent = xdoc.CreateElement("nDup");
				xeParent.InnerText = dados[i].Trim();
				xret.AppendChild(xeParent);
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				xeParent = xdoc.CreateElement("dVenc");
				xeParent.InnerText = dados[i].Trim();
				xret.AppendChild(xeParent);
			}
			i += 1;
			if ((dados[i].Trim().Length > 0))
			{
				xeParent = xdoc.CreateElement("vDup");
				xeParent.InnerText = dados[i].Trim();
				xret.AppendChild(xeParent);
			}
			return xret;
		}
	}
}
