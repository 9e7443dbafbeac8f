/*
 * Converts positional string arrays into detached XML elements for invoice item groups: fuel
 * detail, CIDE, pump meter readings, the tax total, interstate destination ICMS and the ICMS00,
 * ICMS10 and ICMS20 tax groups, with one method per layout variant. Each builder creates its
 * parent element with the supplied XmlDocument, never reads index 0 of the array, and walks the
 * next indexes in a fixed order, appending one child per non-blank field with its trimmed text.
 * Blank or whitespace-only fields produce no child, except pRedBC in the ICMS20 builders, which
 * falls back to "0". The returned elements are not attached to the document, so the caller must
 * insert them, and each array must be long enough for every index the chosen method reads.
 */
using System;
using System.Xml;
using System.Windows.Forms;

namespace BraroLio
{
    partial class ConvertNfe
    {
        #region Nota Fiscal

        #region Combustivel  versao 2.00

         /// <summary>
         /// Reads indexes 1 to 4 as cProdANP, CODIF, qTemp and UFCons, so dados needs at least 5
         /// entries or an IndexOutOfRangeException is thrown, and a null entry throws
         /// NullReferenceException at Trim. For {"x","a","","  ","b"} the result is a comb element
         /// holding only cProdANP "a" and UFCons "b", because the blank and whitespace-only fields
         /// are skipped after trimming.
         /// </summary>
         public static  XmlNode getDetalhamentoEspecificoCombustivel(string[] dados,XmlDocument xdoc)
         {
             
            XmlElement xmlcomb = null;
            // tag is reassigned for every field; each AppendChild receives the element just
            // created, so reusing the variable never moves or replaces an earlier child.
            XmlElement tag = null ;
         
           
            // CreateElement only makes a node owned by xdoc; nothing is inserted into the document
            // here, and the caller decides where the returned node goes.
            xmlcomb = xdoc.CreateElement("comb");
          

            #region cProdANP

            // Starting at 1 leaves dados[0] unread, and each later field is reached by a posicao++
            // before its test, so the child order in the output always follows the array order.
            int posicao = 1;
            // Trim is used both in the test and for the text, so " 12 " becomes
            // <cProdANP>12</cProdANP>, while "   " produces no element at all.
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("cProdANP");
                tag.InnerText = dados[posicao].Trim(); 
                xmlcomb.AppendChild(tag);

            }
            #endregion

            #region CODIF

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("CODIF");
                tag.InnerText = dados[posicao].Trim();
                xmlcomb.AppendChild(tag);
              
            }


            #endregion

            #region qTemp

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("qTemp");
                tag.InnerText = dados[posicao].Trim();
                xmlcomb.AppendChild(tag);

              

            }

            #endregion

            #region UFCons

            // UFCons is index 4 in this layout; it is index 5 in
            // getDetalhamentoEspecificoCombustivel310 and 9 in
            // getDetalhamentoEspecificoCombustivel_400.
            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("UFCons");
                tag.InnerText = dados[posicao].Trim(); 
                xmlcomb.AppendChild(tag);

              

            }

         #endregion
            return xmlcomb;
           
         }


         #endregion

         #region Combustivel  versao 3.10

         /// <summary>
         /// Same output tags as the previous comb builder plus pMixGN, which is read at index 2 and
         /// pushes CODIF, qTemp and UFCons to 3, 4 and 5, so dados needs at least 6 entries. A
         /// 5-entry array laid out for the previous method throws when index 5 is read here.
         /// </summary>
         public static XmlNode getDetalhamentoEspecificoCombustivel310(string[] dados, XmlDocument xdoc)
         {

             XmlElement xmlcomb = null;
             XmlElement tag = null;


             xmlcomb = xdoc.CreateElement("comb");


             #region cProdANP

             int posicao = 1;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("cProdANP");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcomb.AppendChild(tag);

             }
             #endregion

             #region pMixGN

             // pMixGN sits between cProdANP and CODIF; inserting or removing a block here
             // renumbers every field after it.
             posicao++;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("pMixGN");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcomb.AppendChild(tag);


             }


             #endregion
             #region CODIF

             posicao++;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("CODIF");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcomb.AppendChild(tag);


             }


             #endregion

             #region qTemp

             posicao++;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("qTemp");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcomb.AppendChild(tag);



             }

             #endregion

             #region UFCons

             posicao++;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("UFCons");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcomb.AppendChild(tag);



             }

             #endregion
             return xmlcomb;

         }


         #endregion

        #region Combustivel  versao 4.00

         /// <summary>
         /// Indexes 1 to 9 map to cProdANP, descANP, pGLP, pGNn, pGNi, vPart, CODIF, qTemp and
         /// UFCons, so dados needs at least 10 entries. pMixGN is not read here; index 2 is descANP
         /// instead.
         /// </summary>
         public static XmlNode getDetalhamentoEspecificoCombustivel_400(string[] dados, XmlDocument xdoc)
         {

             XmlElement xmlcomb = null;
             XmlElement tag = null;


             xmlcomb = xdoc.CreateElement("comb");


             #region cProdANP

             int posicao = 1;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("cProdANP");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcomb.AppendChild(tag);

             }
             #endregion

             #region descANP

             posicao++;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("descANP");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcomb.AppendChild(tag);


             }
             // The percentage fields and vPart share the descANP region but each has its own
             // index: pGLP 3, pGNn 4, pGNi 5 and vPart 6, each tested on its own.
             posicao++;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("pGLP");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcomb.AppendChild(tag);

             }
             posicao++;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("pGNn");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcomb.AppendChild(tag);

             }
             posicao++;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("pGNi");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcomb.AppendChild(tag);

             }
             posicao++;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("vPart");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcomb.AppendChild(tag);

             }


             #endregion
             #region CODIF

             // CODIF is index 7 in this layout, against 2 and 3 in the other two comb builders.
             posicao++;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("CODIF");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcomb.AppendChild(tag);


             }


             #endregion

             #region qTemp

             posicao++;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("qTemp");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcomb.AppendChild(tag);



             }

             #endregion

             #region UFCons

             posicao++;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("UFCons");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcomb.AppendChild(tag);



             }

             // The return comes before the region end marker; regions are only editor markers, so
             // this does not change the flow.
             return xmlcomb;

             #endregion
         }


         #endregion

         #region cide  versao 4.00

         /// <summary>
         /// Builds a CIDE element from indexes 1 to 3 (qBCProd, vAliqProd, vCIDE), so dados needs
         /// at least 4 entries. For the same input its output matches
         /// getDetalhamentoEspecificoCombustivel_CIDE310, because both read the same indexes into
         /// the same tags.
         /// </summary>
         public static XmlNode getDetalhamentoEspecificoCombustivel_CIDE(string[] dados, XmlDocument xdoc)
         {

             XmlElement xmlcomb = null;
             XmlElement tag = null;

             // The local keeps the name xmlcomb, but the node created is CIDE; it is returned on
             // its own and is not nested inside any comb element by this method.
             xmlcomb = xdoc.CreateElement("CIDE");


             #region qBCProd

             int posicao = 1;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("qBCProd");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcomb.AppendChild(tag);

             }
             #endregion

             #region vAliqProd

             posicao++;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("vAliqProd");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcomb.AppendChild(tag);


             }

             #endregion

             // vCIDE is read at index 3 independently of the two fields before it, so a filled
             // value with blank qBCProd and vAliqProd still emits vCIDE alone.
             posicao++;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("vCIDE");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcomb.AppendChild(tag);


             }

             return xmlcomb;

         }


         #endregion

         #region Encerrante  versao 4.00

         /// <summary>
         /// Builds the encerrante element from indexes 1 to 5: nBico, nBomba, nTanque, vEncIni and
         /// vEncFin, so dados needs at least 6 entries. A blank vEncIni with a filled vEncFin
         /// yields only the final reading, since each field is tested on its own.
         /// </summary>
         public static XmlNode getDetalhamentoEspecificoCombustivelEncerrante_400(string[] dados, XmlDocument xdoc)
         {

             XmlElement xmlcll = null;
             XmlElement tag = null;

             xmlcll = xdoc.CreateElement("encerrante");


             #region nBico

             int posicao = 1;

             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("nBico");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcll.AppendChild(tag);

             }
             #endregion

             posicao++;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("nBomba");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcll.AppendChild(tag);

             }
             posicao++;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("nTanque");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcll.AppendChild(tag);

             }
             posicao++;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("vEncIni");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcll.AppendChild(tag);

             }
             posicao++;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("vEncFin");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcll.AppendChild(tag);

             }


           
             return xmlcll;

         }


         #endregion

         #region cide  versao 3.10

         /// <summary>
         /// Reads the same indexes into the same tags as getDetalhamentoEspecificoCombustivel_CIDE:
         /// qBCProd, vAliqProd and vCIDE from 1, 2 and 3, requiring at least 4 entries.
         /// </summary>
         public static XmlNode getDetalhamentoEspecificoCombustivel_CIDE310(string[] dados, XmlDocument xdoc)
         {

             XmlElement xmlcll = null;
             XmlElement tag = null;

             xmlcll = xdoc.CreateElement("CIDE");
             
             #region qBCProd

             int posicao = 1;
             
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("qBCProd");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcll.AppendChild(tag);

             }
             #endregion

             #region vAliqProd

             posicao++;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("vAliqProd");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcll.AppendChild(tag);


             }

             #endregion

             posicao++;
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("vCIDE");
                 tag.InnerText = dados[posicao].Trim();
                 xmlcll.AppendChild(tag);


             }

             return xmlcll;

         }


         #endregion

        #region Imposto

        /// <summary>
        /// Builds the imposto element; dados[1] is read into vTotTrib only when versaoNota is
        /// exactly "3.10" or "4.00" (an ordinal, case-sensitive comparison with no trimming). Any
        /// other value, such as "2.00" or "4.0", returns an empty imposto and never touches dados.
        /// A null versaoNota throws NullReferenceException at the first Equals call.
        /// </summary>
        public static XmlNode getImposto(string[] dados, XmlDocument xdoc, string versaoNota )
         {

            XmlElement xtribimp = null;
            XmlElement tag = null ;
         
           
            xtribimp = xdoc.CreateElement("imposto");
          
            #region vTotTrib
          
             int posicao = 1;
           
           
           // Because the version test comes before the array access, an empty or one-entry dados
           // does not throw for other versions.
           if (versaoNota.Equals("3.10") || versaoNota.Equals("4.00"))
           {
               // Even for a matching version, a blank dados[1] leaves imposto with no children.
               if (dados[posicao].Trim().Length > 0)
               {

                   tag = xdoc.CreateElement("vTotTrib");
                   tag.InnerText = dados[posicao].Trim();
                   xtribimp.AppendChild(tag);



               }

          

           }

         #endregion
         return xtribimp;


         }



        /// <summary>
        /// Returns an empty ICMS element and does not read dados; this method appends nothing to
        /// it, so any content such as a node from the getGetICMS builders has to be added after the
        /// call.
        /// </summary>
        public static XmlNode getICMS(string[] dados, XmlDocument xdoc)
          {

            XmlElement xicms = null;

            xicms = xdoc.CreateElement("ICMS");
         


            return xicms;


         }


         /// <summary>
         /// Builds ICMSUFDest from indexes 1 to 8: vBCUFDest, pFCPUFDest, pICMSUFDest, pICMSInter,
         /// pICMSInterPart, vFCPUFDest, vICMSUFDest and vICMSUFRemet, so dados needs at least 9
         /// entries. Blank entries are omitted here too, even under the region labelled for
         /// mandatory fields, so every tag that must appear depends on the input being filled.
         /// </summary>
         public static XmlNode getICMSUFDest(string[] dados, XmlDocument xdoc)
         {
             XmlElement xdest = null;
             XmlElement tag = null;
       

             xdest = xdoc.CreateElement("ICMSUFDest");

            #region Campos de Preenchimento Obrigatorio

            int posicao = 1;
         
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vBCUFDest");
                tag.InnerText = dados[posicao].Trim();
                xdest.AppendChild(tag);



            }


            posicao++;

            // pFCPUFDest is index 2 in this layout but index 3 in getICMSUFDest_400.
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pFCPUFDest");
                tag.InnerText = dados[posicao].Trim();
                xdest.AppendChild(tag);



            }


            posicao++;

            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pICMSUFDest");
                tag.InnerText = dados[posicao].Trim();
                xdest.AppendChild(tag);



            }

            posicao++;

            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pICMSInter");
                tag.InnerText = dados[posicao].Trim();
                xdest.AppendChild(tag);



            }

            posicao++;

            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pICMSInterPart");
                tag.InnerText = dados[posicao].Trim();
                xdest.AppendChild(tag);



            }

            posicao++;

            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vFCPUFDest");
                tag.InnerText = dados[posicao].Trim();
                xdest.AppendChild(tag);



            }

            posicao++;

            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vICMSUFDest");
                tag.InnerText = dados[posicao].Trim();
                xdest.AppendChild(tag);



            }

            posicao++;

            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vICMSUFRemet");
                tag.InnerText = dados[posicao].Trim();
                xdest.AppendChild(tag);



            }

            posicao++;
            #endregion

            return xdest;

         }

        /// <summary>
        /// Reads vBCFCPUFDest at index 2, so every field from pFCPUFDest onward shifts up by one
        /// and dados needs at least 10 entries. For example, pICMSInter is dados[4] in
        /// getICMSUFDest but dados[5] here.
        /// </summary>
        public static XmlNode getICMSUFDest_400(string[] dados, XmlDocument xdoc)
         {
             XmlElement xdest = null;
             XmlElement tag = null;
       

             xdest = xdoc.CreateElement("ICMSUFDest");

            #region Campos de Preenchimento Obrigatorio

            int posicao = 1;
         
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vBCUFDest");
                tag.InnerText = dados[posicao].Trim();
                xdest.AppendChild(tag);



            }


            posicao++;

            if (dados[posicao].Trim().Length > 0)
            {

                // This is the only tag not produced by getICMSUFDest; its place directly after
                // vBCUFDest fixes the indexes of the seven fields that follow.
                tag = xdoc.CreateElement("vBCFCPUFDest");
                tag.InnerText = dados[posicao].Trim();
                xdest.AppendChild(tag);
            }

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pFCPUFDest");
                tag.InnerText = dados[posicao].Trim();
                xdest.AppendChild(tag);



            }


            posicao++;

            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pICMSUFDest");
                tag.InnerText = dados[posicao].Trim();
                xdest.AppendChild(tag);



            }

            posicao++;

            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pICMSInter");
                tag.InnerText = dados[posicao].Trim();
                xdest.AppendChild(tag);



            }

            posicao++;

            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pICMSInterPart");
                tag.InnerText = dados[posicao].Trim();
                xdest.AppendChild(tag);



            }

            posicao++;

            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vFCPUFDest");
                tag.InnerText = dados[posicao].Trim();
                xdest.AppendChild(tag);



            }

            posicao++;

            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vICMSUFDest");
                tag.InnerText = dados[posicao].Trim();
                xdest.AppendChild(tag);



            }

            posicao++;

            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vICMSUFRemet");
                tag.InnerText = dados[posicao].Trim();
                xdest.AppendChild(tag);



            }

            posicao++;
            #endregion

             return xdest;

         }
        
        #region ICMS

        //ICMS00


        public static XmlNode getGetICMS00(string[] dados, XmlDocument xdoc)
         {

             
            // Builds ICMS00 from indexes 1 to 6: orig, CST, modBC, vBC, pICMS and vICMS, so dados
            // needs at least 7 entries. CST is copied as given; nothing here checks it against the
            // ICMS00 element name.
            XmlElement xicms = null;
            XmlElement tag = null ;
         
           
            xicms = xdoc.CreateElement("ICMS00");
          

            // For {"r","0","00","3","100.00","18.00","18.00"} all six children are written in that
            // order; with dados[3] blank, modBC is simply absent and vBC is still taken from
            // dados[4].
            int posicao = 1;
                if (dados[posicao].Trim().Length > 0)
                {

                    tag = xdoc.CreateElement("orig");
                    tag.InnerText = dados[posicao].Trim();
                    xicms.AppendChild(tag);

                }
            

            posicao++;

             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("CST");
                 tag.InnerText = dados[posicao].Trim();
                 xicms.AppendChild(tag);

              

             }

          
            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("modBC");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);

                
            }


            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vBC");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }

            posicao++;
            
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pICMS");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);
               
                

            }


            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vICMS");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }

      
            return xicms;


        }

        //ICMS00 400

        public static XmlNode getGetICMS00_400(string[] dados, XmlDocument xdoc)
         {

             
            // Reads the same first six indexes as getGetICMS00, then pFCP at 7 and vFCP at 8, so
            // dados needs at least 9 entries; an array sized for getGetICMS00 throws here when
            // index 7 is read.
            XmlElement xicms = null;
            XmlElement tag = null ;
         
           
            xicms = xdoc.CreateElement("ICMS00");


            int posicao = 1;
           
                if (dados[posicao].Trim().Length > 0)
                {

                    tag = xdoc.CreateElement("orig");
                    tag.InnerText = dados[posicao].Trim();
                    xicms.AppendChild(tag);

                

                }

            posicao++;

          
             if (dados[posicao].Trim().Length > 0)
             {

                 tag = xdoc.CreateElement("CST");
                 tag.InnerText = dados[posicao].Trim();
                 xicms.AppendChild(tag);

               

             }

            posicao++;
         
                if (dados[posicao].Trim().Length > 0)
                {

                    tag = xdoc.CreateElement("modBC");
                    tag.InnerText = dados[posicao].Trim();
                    xicms.AppendChild(tag);

                

                }



            posicao++;
     
                if (dados[posicao].Trim().Length > 0)
                {

                    tag = xdoc.CreateElement("vBC");
                    tag.InnerText = dados[posicao].Trim();
                    xicms.AppendChild(tag);

               

                }

            posicao++;
         
                if (dados[posicao].Trim().Length > 0)
                {

                    tag = xdoc.CreateElement("pICMS");
                    tag.InnerText = dados[posicao].Trim();
                    xicms.AppendChild(tag);

                

                }


            posicao++;
          
                if (dados[posicao].Trim().Length > 0)
                {

                    tag = xdoc.CreateElement("vICMS");
                    tag.InnerText = dados[posicao].Trim();
                    xicms.AppendChild(tag);

               

                }

            posicao++;
            
            // pFCP and vFCP are tested independently, so a rate without a value, or a value
            // without a rate, is written exactly as supplied.
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pFCP");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);



            }

            posicao++;

            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vFCP");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);



            }


            
            return xicms;


        }

        //ICMS10
        public static XmlNode getGetICMS10(string[] dados, XmlDocument xdoc)
         {
            // Builds ICMS10 from indexes 1 to 12: orig through vICMS at 1 to 6, then modBCST,
            // pMVAST, pRedBCST, vBCST, pICMSST and vICMSST at 7 to 12, so dados needs at least 13
            // entries.
            XmlElement xicms = null;
            XmlElement tag = null ;
         
           
            xicms = xdoc.CreateElement("ICMS10");


            int posicao = 1;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("orig");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }
             

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("CST");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);

            

            }


            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("modBC");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);

             

            }


            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vBC");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pICMS");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);
               
            

            }


            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vICMS");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }

            // In this layout the ST fields start at index 7, directly after vICMS.
            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("modBCST");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pMVAST");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }


            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pRedBCST");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vBCST");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pICMSST");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);
            }

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vICMSST");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }

       

            return xicms;


        }


        //ICMS10 Versao 4.00

        public static XmlNode getGetICMS10_400(string[] dados, XmlDocument xdoc)
         {

           

            // Builds ICMS10 from indexes 1 to 18, requiring at least 19 entries. Compared with
            // getGetICMS10, vBCFCP, pFCP and vFCP are read at 7 to 9, modBCST through vICMSST move
            // to 10 to 15, and vBCFCPST, pFCPST and vFCPST follow at 16 to 18.
            XmlElement xicms = null;
            XmlElement tag = null ;
         
           
            xicms = xdoc.CreateElement("ICMS10");


            int posicao = 1;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("orig");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }
            
            

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("CST");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);

             

            }
           

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("modBC");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);

              

            }
           


            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vBC");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }
          

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pICMS");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);
               
            

            }
           


            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vICMS");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }
           
            // The FCP trio sits between vICMS and modBCST; moving it would change the index of
            // every ST field after it.
            posicao++;
            
                if (dados[posicao].Trim().Length > 0)
                {

                    tag = xdoc.CreateElement("vBCFCP");
                    tag.InnerText = dados[posicao].Trim();
                    xicms.AppendChild(tag);
                }
            



                posicao++;

                if (dados[posicao].Trim().Length > 0)
                {

                    tag = xdoc.CreateElement("pFCP");
                    tag.InnerText = dados[posicao].Trim();
                    xicms.AppendChild(tag);



                }

                posicao++;

                if (dados[posicao].Trim().Length > 0)
                {

                    tag = xdoc.CreateElement("vFCP");
                    tag.InnerText = dados[posicao].Trim();
                    xicms.AppendChild(tag);



                }

            // modBCST is dados[10] here but dados[7] in getGetICMS10, so an array filled for one
            // of the two methods misplaces every field from this point onward when passed to the
            // other.
            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("modBCST");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }
           

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pMVAST");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }
            


            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pRedBCST");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }
            

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vBCST");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }
           

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pICMSST");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }
            
            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vICMSST");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }


            // The ST FCP trio comes last, after vICMSST, and is skipped field by field when blank
            // like the rest.
            posicao++;

            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vBCFCPST");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);

            }

            posicao++;

            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pFCPST");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);



            }

            posicao++;

            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vFCPST");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);



            }

            return xicms;

        }

        //ICMS20


        public static XmlNode getGetICMS20(string[] dados, XmlDocument xdoc)
         {

            
            // Builds ICMS20 from indexes 1 to 7: orig, CST, modBC, pRedBC, vBC, pICMS and vICMS,
            // so dados needs at least 8 entries. Unlike every other field in this file, pRedBC is
            // written whether or not its entry is filled.
            XmlElement xicms = null;
            XmlElement tag = null ;
         
           
            xicms = xdoc.CreateElement("ICMS20");


            int posicao = 1;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("orig");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }


            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("CST");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);

             

            }


            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("modBC");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }
           

            // A blank or whitespace-only dados[4] still yields <pRedBC>0</pRedBC>, so pRedBC
            // always appears between modBC and vBC; a value such as " 33.33 " is written trimmed
            // as 33.33.
            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pRedBC");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);
                

            }
            else
            {

                tag = xdoc.CreateElement("pRedBC");
                tag.InnerText = "0";
                xicms.AppendChild(tag);

            }
            

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vBC");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }
            


            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pICMS");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);
                
            

            }


            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vICMS");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }
        
            return xicms;

        }

        //ICMS20 Versao 4.0

        public static XmlNode getGetICMS20_400(string[] dados, XmlDocument xdoc)
         {

             
            // Reads the same indexes 1 to 7 as getGetICMS20, with the same "0" fallback for
            // pRedBC, then vBCFCP at 8, pFCP at 9, vFCP at 10, vICMSDeson at 11 and motDesICMS at
            // 12, so dados needs at least 13 entries.
            XmlElement xicms = null;
            XmlElement tag = null ;
         
           
            xicms = xdoc.CreateElement("ICMS20");


            int posicao = 1;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("orig");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }


            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("CST");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);

              

            }


            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("modBC");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }
           


            // Both branches append pRedBC, so the child count never drops below one for a built
            // ICMS20, even when every other entry is blank.
            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pRedBC");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);
                

            }
            else
            {

                tag = xdoc.CreateElement("pRedBC");
                tag.InnerText = "0";
                xicms.AppendChild(tag);

            }
            

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vBC");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }
           


            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pICMS");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);
                
            

            }


            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vICMS");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }
            


            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vBCFCP");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pFCP");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }
           

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vFCP");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }
           


            // vICMSDeson and motDesICMS come after the FCP fields here, whereas getGetICMS20_310
            // reads them at 8 and 9 directly after vICMS.
            posicao++;
            
                if (dados[posicao].Trim().Length > 0)
                {

                    tag = xdoc.CreateElement("vICMSDeson");
                    tag.InnerText = dados[posicao].Trim();
                    xicms.AppendChild(tag);

                

                }
            posicao++;
            
                if (dados[posicao].Trim().Length > 0)
                {

                    tag = xdoc.CreateElement("motDesICMS");
                    tag.InnerText = dados[posicao].Trim();
                    xicms.AppendChild(tag);

                }

        
            return xicms;

        }

        //ICMS20 VERSAO 3.10

        public static XmlNode getGetICMS20_310(string[] dados, XmlDocument xdoc)
        {


            // Reads the same first seven indexes as getGetICMS20, including the "0" fallback for
            // pRedBC, then vICMSDeson at 8 and motDesICMS at 9, so dados needs at least 10
            // entries. No FCP fields are read in this layout.
            XmlElement xicms = null;
            XmlElement tag = null;


            xicms = xdoc.CreateElement("ICMS20");


            int posicao = 1;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("orig");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }


            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("CST");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);



            }


            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("modBC");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }



            // As in the other ICMS20 builders, a blank dados[4] produces pRedBC with text "0"
            // instead of leaving the tag out.
            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pRedBC");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }
            else
            {

                tag = xdoc.CreateElement("pRedBC");
                tag.InnerText = "0";
                xicms.AppendChild(tag);

            }

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("vBC");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);


            }

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {

                tag = xdoc.CreateElement("pICMS");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);

            }

            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {
                tag = xdoc.CreateElement("vICMS");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);
            }
            
            // vICMSDeson and motDesICMS are tested separately; a filled motDesICMS with a blank
            // vICMSDeson emits only motDesICMS.
            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {
                tag = xdoc.CreateElement("vICMSDeson");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);
            }
            
            posicao++;
            if (dados[posicao].Trim().Length > 0)
            {
                tag = xdoc.CreateElement("motDesICMS");
                tag.InnerText = dados[posicao].Trim();
                xicms.AppendChild(tag);
            }

            return xicms;

        }

        #endregion

        #endregion

        #endregion

    }
}
