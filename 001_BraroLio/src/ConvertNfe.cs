using System;
using System.Xml;
using System.Windows.Forms;

namespace BraroLio
{
    partial class ConvertNfe
    {
        /// <summary>
        /// Index 0 is never read, here or in the other builders; fields start at index 1. The
        /// record needs at least three entries.
        /// </summary>
        public static XmlNode getAtributos(string[] dados, XmlDocument xdoc)
        {
            XmlElement no = null;
            XmlAttribute atributo = null;
            no = xdoc.CreateElement("infNFe");

            //Atributo versao
            atributo = xdoc.CreateAttribute("versao");
            // versao and Id are written even when blank, unlike the optional child elements
            // elsewhere.
            atributo.Value = dados[1].Trim();
            no.Attributes.Append(atributo);

            // Atributo Id
            atributo = xdoc.CreateAttribute("Id");
            atributo.Value = dados[2].Trim();
            no.Attributes.Append(atributo);

            return no;
        }

        /// <summary>
        /// Header for layout 2.00. Each record position maps to one element in a fixed order, and
        /// blank fields are left out rather than written empty. The record needs at least 21
        /// entries (indices 0 to 20), since xJust is read at index 20.
        /// </summary>
        public static XmlNode getIdentificadores(string[] dados, XmlDocument xdoc, Certificado cert)
        {
            Configs config = Configs.getConfs();
            XmlElement no = null;
            XmlElement item = null;
            int i = 0;
            no = xdoc.CreateElement("ide");

            // Código da UF do emitente do Documento Fiscal
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("cUF");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Código Numérico que compõe a Chave de Acesso
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("cNF");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Natureza da Operação
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("natOp");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Indicador da forma de pagamento
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("indPag");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Código do modelo do Documento Fiscal
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("mod");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Série do Documento Fiscal
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("serie");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Número do Documento Fiscal		
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("nNF");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Data de emissão do Documento Fiscal
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("dEmi");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Data de saída ou da entrada da mercadoria/produto
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("dSaiEnt");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Hora de saída ou da entrada da mercadoria/produto
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("hSaiEnt");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Tipo do Documento Fiscal
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("tpNF");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Código do Município de Ocorrência do Fato Gerador
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("cMunFG");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Formato de impressão do Danfe
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("tpImp");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Forma de emissão da NF-e
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("tpEmis");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            // Digito Veri´ficador
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("cDV");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }



            // This check runs after the earlier fields are already appended to "ide". A null
            // certificate stops the build here with an exception, and the partly built node is
            // never returned.
            if (cert == null)
                throw new Exception("Cnpj da Nota inexistente nas configurações!");


            // Identificação do Ambiente
            i++;
            // tpAmb always comes from the certificate's ambiente_ and never from the record. The
            // i++ above still skips one record field, so the record must keep a placeholder in
            // that position for the later fields to line up.
            item = xdoc.CreateElement("tpAmb");
            item.InnerText = cert.ambiente_;
            no.AppendChild(item);

            // Finalidade de emissão da NF-e
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("finNFe");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Processo de emissão da NF-e
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("procEmi");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Versão do processo de emissão da NF-e
            i++;
            // verProc is always the fixed "2.00" here; the record field at this position is
            // skipped by the i++ but never read. This differs from the 3.10 and 4.00 builders,
            // which use the record value when it is present.
            item = xdoc.CreateElement("verProc");
            item.InnerText = "2.00";
            no.AppendChild(item);

            //Data e hora da entrada em contingência
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("dhCont");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Justificativa da entrada em contingência
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("xJust");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            return no;
        }

        /// <summary>
        /// Field order for layout 3.10: dhEmi and dhSaiEnt replace the separate date and time
        /// fields, and idDest, indFinal and indPres are added. Element order follows record order,
        /// so fields must not be reordered. The record needs at least 24 entries (indices 0 to 23).
        /// </summary>
        public static XmlNode getIdentificadores310(string[] dados, XmlDocument xdoc, Certificado cert)
        {
            Configs config = Configs.getConfs();
            XmlElement no = null;
            XmlElement item = null;
            int i = 0;
            no = xdoc.CreateElement("ide");

            // Código da UF do emitente do Documento Fiscal
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("cUF");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Código Numérico que compõe a Chave de Acesso
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("cNF");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Natureza da Operação
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("natOp");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Indicador da forma de pagamento
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("indPag");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Código do modelo do Documento Fiscal
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("mod");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Série do Documento Fiscal
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("serie");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Número do Documento Fiscal		
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("nNF");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Data e hora de emissão do Documento Fiscal
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("dhEmi");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Data e hora da saída ou da entrada da mercadoria/produto
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("dhSaiEnt");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Tipo do Documento Fiscal
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("tpNF");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Identificador de Local de destino da operação
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("idDest");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Código do Município de Ocorrência do Fato Gerador
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("cMunFG");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Formato de impressão do Danfe
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("tpImp");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Forma de emissão da NF-e
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("tpEmis");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            // Digito Veri´ficador
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("cDV");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }



            if (cert == null)
                throw new Exception("Cnpj da Nota inexistente nas configurações!");


            // Identificação do Ambiente
            i++;
            // As in the 2.00 builder, the environment comes from the certificate, and the skipped
            // record field must still be present to keep the later indices aligned.
            item = xdoc.CreateElement("tpAmb");
            item.InnerText = cert.ambiente_;
            no.AppendChild(item);

            // Finalidade de emissão da NF-e
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("finNFe");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Identificador de indicar se a operação foi com o consumidor final
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("indFinal");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Identificador de indicar se o comprador esta em atendimento presencial
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("indPres");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Processo de emissão da NF-e
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("procEmi");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Versão do processo de emissão da NF-e
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("verProc");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }
            else
            {
                //usar versao padrao da dll
                item = xdoc.CreateElement("verProc");
                // A blank verProc field falls back to "3.10", so the element is always present.
                item.InnerText = "3.10";   
                no.AppendChild(item);
            }

            //Data e hora da entrada em contingência
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("dhCont");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Justificativa da entrada em contingência
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("xJust");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            return no;
        }


        /// <summary>
        /// Layout 4.00 has no indPag, so mod follows natOp directly and every later field sits one
        /// position earlier than in getIdentificadores310. indIntermed adds one position after
        /// indPres. The record must hold at least 22 entries (indices 0 to 21), or reading xJust
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static XmlNode getIdentificadores_400(string[] dados, XmlDocument xdoc, Certificado cert)
        {
            // config is loaded but never used in this method, in any of the three header builders.
            Configs config = Configs.getConfs();
            XmlElement no = null;
            XmlElement item = null;
            string indPres = "";
            string tpNF = "";
            string finNFe = "";
            no = xdoc.CreateElement("ide");

            // Código da UF do emitente do Documento Fiscal
            int i = 1;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("cUF");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Código Numérico que compõe a Chave de Acesso
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("cNF");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Natureza da Operação
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("natOp");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Código do modelo do Documento Fiscal
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("mod");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Série do Documento Fiscal
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("serie");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Número do Documento Fiscal		
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("nNF");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Data e hora de emissão do Documento Fiscal
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("dhEmi");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Data e hora da saída ou da entrada da mercadoria/produto
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("dhSaiEnt");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Tipo do Documento Fiscal
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("tpNF");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
                // tpNF, finNFe and indPres are captured here but never read later in this method.
                tpNF = dados[i].Trim();
            }

            //Identificador de Local de destino da operação
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("idDest");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Código do Município de Ocorrência do Fato Gerador
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("cMunFG");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Formato de impressão do Danfe
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("tpImp");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Forma de emissão da NF-e
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("tpEmis");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            // Digito Veri´ficador
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("cDV");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }


            if (cert == null)
                throw new Exception("Cnpj da Nota inexistente nas configurações!");


            // Identificação do Ambiente
            i++;
            // The environment comes from the certificate. The i++ still consumes one record
            // position.
            item = xdoc.CreateElement("tpAmb");
            item.InnerText = cert.ambiente_;
            no.AppendChild(item);

            // Finalidade de emissão da NF-e
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("finNFe");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
                finNFe = dados[i].Trim();
            }
            i++;
            // add 080418 indFinal
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("indFinal");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Identificador de indicar se o comprador esta em atendimento presencial
			// Identificador de presença do comprador no estabelecimento comercial no momento da operação: (TAG: indPres) – NT 2019.001 (DNI Serviços)
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("indPres");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
                indPres = dados[i].Trim();

            }

			// Indicador de intermediador/marketplace: (TAG: indIntermed) 
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("indIntermed");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Processo de emissão da NF-e
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("procEmi");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Versão do processo de emissão da NF-e
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("verProc");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }
            else
            {
                //usar versao padrao da dll
                item = xdoc.CreateElement("verProc");
                // When the field is blank the fallback is "3.10", even though this builder is for
                // layout 4.00.
                item.InnerText = "3.10";
                no.AppendChild(item);
            }

            //Data e hora da entrada em contingência
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("dhCont");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            //Justificativa da entrada em contingência
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("xJust");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            return no;
        }

        /// <summary>
        /// A blank key yields an empty NFref element with no child, not null.
        /// </summary>
        public static XmlNode getChaveNFeReferenciadas(string[] dados, XmlDocument xdoc)
        {
            XmlElement no = null;
            XmlElement item = null;
            no = xdoc.CreateElement("NFref");

            int i = 1;
            if (dados[i].Trim().Length > 0)
            {
                item = xdoc.CreateElement("refNFe");
                item.InnerText = dados[i].Trim();
                no.AppendChild(item);
            }

            return no;
        }

        
        /// <summary>
        /// refNF is appended to NFref even when all six fields are blank, which leaves an empty
        /// refNF element. The record needs at least seven entries (indices 0 to 6).
        /// </summary>
        public static XmlNode getInfoNFeReferenciadas(string[] dados, XmlDocument xdoc)
        {
            XmlElement no = null;
            XmlElement item = null;
            XmlElement item1 = null;
            no = xdoc.CreateElement("NFref");
            item = xdoc.CreateElement("refNF");

            int i = 1;

            // Código da UF do emitente do Documento Fiscal
            if (dados[i].Trim().Length > 0)
            {
                item1 = xdoc.CreateElement("cUF");
                item1.InnerText = dados[i].Trim();
                item.AppendChild(item1);
            }

            // AAMM da nota referenciada
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item1 = xdoc.CreateElement("AAMM");
                item1.InnerText = dados[i].Trim();
                item.AppendChild(item1);
            }
            // CNPJ da nota referenciada
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item1 = xdoc.CreateElement("CNPJ");
                item1.InnerText = dados[i].Trim();
                item.AppendChild(item1);
            }

            //Código do modelo do Documento Fiscal
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item1 = xdoc.CreateElement("mod");
                item1.InnerText = dados[i].Trim();
                item.AppendChild(item1);
            }

            //Série do Documento Fiscal
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item1 = xdoc.CreateElement("serie");
                item1.InnerText = dados[i].Trim();
                item.AppendChild(item1);
            }

            //Número do Documento Fiscal		
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item1 = xdoc.CreateElement("nNF");
                item1.InnerText = dados[i].Trim();
                item.AppendChild(item1);
            }
            no.AppendChild(item);

            return no;
        }

        /// <summary>
        /// Same layout as refNF, but with IE in place of CNPJ. The record needs at least seven
        /// entries; an eighth entry, when present, is written as refCTe inside refNFP.
        /// </summary>
        public static XmlNode getInfoNFeReferenciadasProdutorRural(string[] dados, XmlDocument xdoc)
        {
            XmlElement no = null;
            XmlElement item = null;
            XmlElement item1 = null;
            no = xdoc.CreateElement("NFref");
            item = xdoc.CreateElement("refNFP");

            int i = 1;

            // Código da UF do emitente do Documento Fiscal
            if (dados[i].Trim().Length > 0)
            {
                item1 = xdoc.CreateElement("cUF");
                item1.InnerText = dados[i].Trim();
                item.AppendChild(item1);
            }

            // AAMM da nota referenciada
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item1 = xdoc.CreateElement("AAMM");
                item1.InnerText = dados[i].Trim();
                item.AppendChild(item1);
            }
            // IE do Emitente
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item1 = xdoc.CreateElement("IE");
                item1.InnerText = dados[i].Trim();
                item.AppendChild(item1);
            }
            //Código do modelo do Documento Fiscal
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item1 = xdoc.CreateElement("mod");
                item1.InnerText = dados[i].Trim();
                item.AppendChild(item1);
            }

            //Série do Documento Fiscal
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item1 = xdoc.CreateElement("serie");
                item1.InnerText = dados[i].Trim();
                item.AppendChild(item1);
            }

            //Número do Documento Fiscal		
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item1 = xdoc.CreateElement("nNF");
                item1.InnerText = dados[i].Trim();
                item.AppendChild(item1);
            }
            //monitor com anomalia, com 7 itens no array, mesmo pulando a tag CPF do Emitente. Para ambos os tipos.
            // nao estou usando xpath
            if (dados.Length > 7)
            {
                // The index moves from 6 to 7 only inside the length check, so a short record
                // never advances past its last entry.
                i++;
                if (dados[i].Trim().Length > 0)
                {
                    item1 = xdoc.CreateElement("refCTe");
                    item1.InnerText = dados[i].Trim();
                    item.AppendChild(item1);
                }
            }
            no.AppendChild(item);

            return no;
        }
        

        /// <summary>
        /// Unlike the other reference builders, this returns a bare refCTe element with no NFref
        /// wrapper, and it writes the element even when the value is blank.
        /// </summary>
        public static XmlNode getInfoNFeReferenciadasCTE(string[] dados, XmlDocument xdoc)
        {
            XmlElement no = null;
            int i = 0;
            i++;

            no = xdoc.CreateElement("refCTe");
            no.InnerText = dados[i].Trim();
            return no;
        }

        /// <summary>
        /// The record needs at least four entries. refECF is always appended, even when it has no
        /// children.
        /// </summary>
        public static XmlNode getInfoNFeReferenciadasCupomFiscal(string[] dados, XmlDocument xdoc)
        {
            XmlElement no = null;
            XmlElement item = null;
            XmlElement item1 = null;
            no = xdoc.CreateElement("NFref");
            item = xdoc.CreateElement("refECF");

            int i = 1;

            // Modelo do Documento Fiscal
            if (dados[i].Trim().Length > 0)
            {
                item1 = xdoc.CreateElement("mod");
                item1.InnerText = dados[i].Trim();
                item.AppendChild(item1);
            }

            // Número de ordem sequencial do ECF
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item1 = xdoc.CreateElement("nECF");
                item1.InnerText = dados[i].Trim();
                item.AppendChild(item1);
            }

            // Número do Contador de Ordem de Operação
            i++;
            if (dados[i].Trim().Length > 0)
            {
                item1 = xdoc.CreateElement("nCOO");
                item1.InnerText = dados[i].Trim();
                item.AppendChild(item1);
            }

            no.AppendChild(item);

            return no;
        }

        /// <summary>
        /// Every field from index 1 to 7 is read, so the record needs at least eight entries. The
        /// identifier (CNPJ or CPF) is built separately by getCNPJEmitente and getCPFEmitente.
        /// </summary>
        public static XmlNode getEmitente(string[] dados, XmlDocument xdoc)
        {

            XmlElement no = null;
            XmlElement item = null;
            no = xdoc.CreateElement("emit");

            //Informar a Razão Social ou Nome do Emitente
            if (dados[1].Trim().Length > 0)
            {
                item = xdoc.CreateElement("xNome");
                item.InnerText = dados[1].Trim();
                no.AppendChild(item);
            }

            //Informe o Nome Fantasia
            if (dados[2].Trim().Length > 0)
            {
                item = xdoc.CreateElement("xFant");
                item.InnerText = dados[2].Trim();
                no.AppendChild(item);
            }

            //Informe a Inscrição Estadual do Emitente
            if (dados[3].Trim().Length > 0)
            {
                item = xdoc.CreateElement("IE");
                // This writes back into dados[3], so the caller sees the stripped value
                // afterwards. Unlike the other fields the value is not trimmed after stripping;
                // only "-", "." and spaces are removed, and the result is upper-cased.
                dados[3] = dados[3].Replace("-", "");
                dados[3] = dados[3].Replace(".", "");
                dados[3] = dados[3].Replace(" ", "");
                item.InnerText = dados[3].ToUpper();
                no.AppendChild(item);
            }

            //Informe a Inscrição Estadual do Substituto Tributário
            if (dados[4].Trim().Length > 0)
            {
                item = xdoc.CreateElement("IEST");
                item.InnerText = dados[4].Trim();
                no.AppendChild(item);
            }

            //Informe o Inscrição Municipal do Prestador de Serviço
            if (dados[5].Trim().Length > 0)
            {
                item = xdoc.CreateElement("IM");
                item.InnerText = dados[5].Trim();
                no.AppendChild(item);
            }

            //Informe o CNAE fiscal
            if (dados[6].Trim().Length > 0)
            {
                item = xdoc.CreateElement("CNAE");
                item.InnerText = dados[6].Trim();
                no.AppendChild(item);
            }

            //Informe o Código de Regime Tributário
            if (dados[7].Trim().Length > 0)
            {
                item = xdoc.CreateElement("CRT");
                item.InnerText = dados[7].Trim();
                no.AppendChild(item);
            }

            return no;
        }

        /// <summary>
        /// The value is written even when blank, which produces an empty CNPJ element.
        /// </summary>
        public static XmlNode getCNPJEmitente(string[] dados, XmlDocument xdoc)
        {
            XmlElement no = null;
            no = xdoc.CreateElement("CNPJ");
            no.InnerText = dados[1].Trim();
            return no;
        }

        public static XmlNode getCPFEmitente(string[] dados, XmlDocument xdoc)
        {
            XmlElement no = null;
            no = xdoc.CreateElement("CPF");
            no.InnerText = dados[1].Trim();
            return no;
        }

        /// <summary>
        /// The record needs at least twelve entries (indices 0 to 11). Only fone is converted; the
        /// other fields are copied trimmed.
        /// </summary>
        public static XmlNode getEnderEmitente(string[] dados, XmlDocument xdoc)
        {
            XmlElement no = null;
            XmlElement item = null;
            no = xdoc.CreateElement("enderEmit");

            //Informe o Logradouro onde esta localizado o endereço do emitente
            if (dados[1].Trim().Length > 0)
            {
                item = xdoc.CreateElement("xLgr");
                item.InnerText = dados[1].Trim();
                no.AppendChild(item);
            }

            //Informe o Número do endereço do Emitente
            if (dados[2].Trim().Length > 0)
            {
                item = xdoc.CreateElement("nro");
                item.InnerText = dados[2].Trim();
                no.AppendChild(item);
            }

            //Informe o Complemento do endereço do emitente
            if (dados[3].Trim().Length > 0)
            {
                item = xdoc.CreateElement("xCpl");
                item.InnerText = dados[3].Trim();
                no.AppendChild(item);
            }

            //Informe o Bairro do endereço do emitente
            if (dados[4].Trim().Length > 0)
            {
                item = xdoc.CreateElement("xBairro");
                item.InnerText = dados[4].Trim();
                no.AppendChild(item);
            }

            //Informe o Código do Municipio da endereço do emitente
            if (dados[5].Trim().Length > 0)
            {
                item = xdoc.CreateElement("cMun");
                item.InnerText = dados[5].Trim();
                no.AppendChild(item);
            }

            //Informe o Nome do Municipio conforme a tabela do EDI
            if (dados[6].Trim().Length > 0)
            {
                item = xdoc.CreateElement("xMun");
                item.InnerText = dados[6].Trim();
                no.AppendChild(item);
            }

            //Informe a sigla da UF do Emitente.
            if (dados[7].Trim().Length > 0)
            {
                item = xdoc.CreateElement("UF");
                item.InnerText = dados[7].Trim();
                no.AppendChild(item);
            }

            //Informe o CEP do Emitente
            if (dados[8].Trim().Length > 0)
            {
                item = xdoc.CreateElement("CEP");
                item.InnerText = dados[8].Trim();
                no.AppendChild(item);
            }

            //Informe o País do endereço do emitente
            if (dados[9].Trim().Length > 0)
            {
                item = xdoc.CreateElement("cPais");
                item.InnerText = dados[9].Trim();
                no.AppendChild(item);
            }

            //Informe o Nome do país o endereço do emitente
            if (dados[10].Trim().Length > 0)
            {
                item = xdoc.CreateElement("xPais");
                item.InnerText = dados[10].Trim();
                no.AppendChild(item);
            }

            //Informe Telefone do Emitente.
            if (dados[11].Trim().Length > 0)
            {
                item = xdoc.CreateElement("fone");
                // The separators "(", ")", "-" and spaces are removed, and the value is kept as
                // text, so leading zeros stay.
                item.InnerText = dados[11].Trim().Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "");
                no.AppendChild(item);
            }


            return no;
        }

        /// <summary>
        /// The record needs at least twelve entries. Unlike the issuer address, fone here is copied
        /// as text, so separators and leading zeros are kept.
        /// </summary>
        public static XmlNode getFiscoEmitente(string[] dados, XmlDocument xdoc)
        {
            XmlElement no = null;
            XmlElement item = null;
            no = xdoc.CreateElement("avulsa");

            //Informe o CNPJ do Fisco emitente
            if (dados[1].Trim().Length > 0)
            {
                item = xdoc.CreateElement("CNPJ");
                item.InnerText = dados[1].Trim();
                no.AppendChild(item);
            }

            //Informe o Órgão Emitente
            if (dados[2].Trim().Length > 0)
            {
                item = xdoc.CreateElement("xOrgao");
                item.InnerText = dados[2].Trim();
                no.AppendChild(item);
            }

            //Informe a matrícula do Agente do Fisco Emitente
            if (dados[3].Trim().Length > 0)
            {
                item = xdoc.CreateElement("matr");
                item.InnerText = dados[3].Trim();
                no.AppendChild(item);
            }

            //Informe o nome do Agente do Fisco Emitente
            if (dados[4].Trim().Length > 0)
            {
                item = xdoc.CreateElement("xAgente");
                item.InnerText = dados[4].Trim();
                no.AppendChild(item);
            }

            //Informe o Telefone do Fisco Emitente
            if (dados[5].Trim().Length > 0)
            {
                item = xdoc.CreateElement("fone");
                item.InnerText = dados[5].Trim();
                no.AppendChild(item);
            }

            //Informe a Sigla da UF do Fisco Emitente
            if (dados[6].Trim().Length > 0)
            {
                item = xdoc.CreateElement("UF");
                item.InnerText = dados[6].Trim();
                no.AppendChild(item);
            }

            //Informe o Número do Documento de Arrecadação de Receita
            if (dados[7].Trim().Length > 0)
            {
                item = xdoc.CreateElement("nDAR");
                item.InnerText = dados[7].Trim();
                no.AppendChild(item);
            }

            //Informe a Data de Emissão do Documento de Arrecadação de Receita
            if (dados[8].Trim().Length > 0)
            {
                item = xdoc.CreateElement("dEmi");
                item.InnerText = dados[8].Trim();
                no.AppendChild(item);
            }

            //Informe o valor Total constante do Documento Arrecadação de Receita
            if (dados[9].Trim().Length > 0)
            {
                item = xdoc.CreateElement("vDAR");
                item.InnerText = dados[9].Trim();
                no.AppendChild(item);
            }

            //Informe o Número do Recibo de pagamento do Documento Arrecadação de Receita 
            if (dados[10].Trim().Length > 0)
            {
                item = xdoc.CreateElement("repEmi");
                item.InnerText = dados[10].Trim();
                no.AppendChild(item);
            }

            //Informe a Data de Pagamento constante do Documento de Arrecadação da Receita 
            if (dados[11].Trim().Length > 0)
            {
                item = xdoc.CreateElement("dPag");
                item.InnerText = dados[11].Trim();
                no.AppendChild(item);
            }

            return no;
        }

        /// <summary>
        /// The record needs at least five entries. IE and ISUF are normalised, and IE is always
        /// emitted, even when blank.
        /// </summary>
        public static XmlNode getDestinatario(string[] dados, XmlDocument xdoc)
        {
            XmlElement no = null;
            XmlElement item = null;
            no = xdoc.CreateElement("dest");

            //Informe a Razão social ou Nome do destinatário
            if (dados[1].Trim().Length > 0)
            {
                item = xdoc.CreateElement("xNome");
                item.InnerText = dados[1].Trim();
                no.AppendChild(item);
            }

            // Informe a Inscrição Estadual do destinatário
            // obrigatorio;
            if (dados[2].Trim().Length > 0)
            {
                item = xdoc.CreateElement("IE");
                // The separators are stripped from dados[2] itself, so the caller's array holds
                // the cleaned value after this call. Only "-", "." and spaces are removed. The
                // value is upper-cased but not trimmed, so tabs or other whitespace stay.
                dados[2] = dados[2].Replace("-", "");
                dados[2] = dados[2].Replace(".", "");
                dados[2] = dados[2].Replace(" ", "");
                item.InnerText = dados[2].ToUpper();
                no.AppendChild(item);
            }
            else
            {
                // When the field is blank an empty IE element is still written, so dest always
                // carries an IE element, with or without text.
                item = xdoc.CreateElement("IE");
                no.AppendChild(item);
            }
            //Informe o número da Inscrição SUFRAMA do Destinatario se for Zona Franca de Manaus
            if (dados[3].Trim().Length > 0)
            {
                dados[3] = dados[3].Replace("-", "");
                dados[3] = dados[3].Replace(".", "");
                dados[3] = dados[3].Replace(" ", "");
                // After the separators are removed the field can be empty, for example when it
                // held only "-" or ".". This check keeps Convert.ToInt32 from receiving an empty
                // string.
                if (dados[3].Length > 0)
                {
                    item = xdoc.CreateElement("ISUF");
                    // Convert.ToInt32 drops leading zeros ("0012345" becomes "12345") and throws
                    // on letters or on values above 2147483647. Only "-", "." and spaces are
                    // removed before the conversion, so other separators also throw.
                    item.InnerText = Convert.ToString(Convert.ToInt32(dados[3].Trim()));
                    no.AppendChild(item);
                }
            }

            //Informe o e-mail do destinatário
            if (dados[4].Trim().Length > 0)
            {
                item = xdoc.CreateElement("email");
                item.InnerText = dados[4].Trim();
                no.AppendChild(item);
            }

            return no;
        }

    }

}
