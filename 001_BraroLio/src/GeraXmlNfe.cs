using System;
using System.Xml.Linq;
using System.Xml;
using System.Security.Cryptography.X509Certificates;

namespace BraroLio
{
    public class GeraXmlNfe
    {
        /// <summary>
        /// Este metodo realiza a juncao do xml do nfe assinado com o xml retornado do webService da SEFAZ
        /// XML final para ser enviado, ou seja, formato de remessa
        /// </summary>
        /// <param name="xmlAssinado_"></param>
        /// <param name="xmlProcRet_"></param>
        /// <returns></returns>
        public static string geraFormatoRemessa(
            string xmlAssinado_,
            string xmlProcRet_)
        {
            string id = "";            
            try
            {
                #region variaveis

                string xmlAssinado = xmlAssinado_;
                string xmlProcRet = xmlProcRet_;

                XmlDocument meuXml = new XmlDocument();
                meuXml.InnerXml = xmlProcRet;

                XmlDocument docXML = new XmlDocument();

                // Read first so the catch can log the invoice key; if chNFe is absent, Item(0) is
                // null and the exception is logged with an empty key.
                id = meuXml.GetElementsByTagName("chNFe").Item(0).InnerText; //id do xml

                //atributos do xml retEnviNFe Protocolo
                String Id = null;

                // Id is optional on infProt, so it stays null when absent and the rebuilt infProt
                // then has no Id attribute.
                for (int i = 0; i < meuXml.GetElementsByTagName("infProt").Item(0).Attributes.Count; i++)
                {
                    if (meuXml.GetElementsByTagName("infProt").Item(0).Attributes[i].Name.Equals("Id"))
                        Id = meuXml.GetElementsByTagName("infProt").Item(0).Attributes[i].Value;
                }

                XmlNodeList Lista;                
                Lista = meuXml.GetElementsByTagName("protNFe");
                // The protNFe version is reused both on the rebuilt protocol and on the nfeProc
                // root, so the two always match.
                String versao = Lista[0].Attributes["versao"].InnerText;
                //Fim de Pegar atributos

                //Ambiente
                String tpAmb_ = meuXml.GetElementsByTagName("tpAmb").Item(0).InnerText;

                //versao do aplicativo
                String verAplic_ = meuXml.GetElementsByTagName("verAplic").Item(0).InnerText;

                //Data e hora do recibo
                String dhRecbto_ = meuXml.GetElementsByTagName("dhRecbto").Item(0).InnerText;

                //Numero do protocolo
                String nProt_ = meuXml.GetElementsByTagName("nProt").Item(0).InnerText;

                //Digest Value
                String digVal_ = meuXml.GetElementsByTagName("digVal").Item(0).InnerText;

                //codigo do status
                String cStat_ = "100";
                                
                //motivo
                String xMotivo_ = "Autorizado o uso da NF-e";

                #endregion

                #region "montagem do xml"

                //montagem do protocolo
                XElement prot = new XElement("protNFe");

                //carrega a versao
                prot.Add(new XAttribute("versao", versao));

                //inicio infProt
                XElement xInfProt = new XElement("infProt");

                // The child order below fixes the element order inside the written infProt,
                // whatever the order in the returned XML.
                if (Id != null)
                    xInfProt.Add(new XAttribute("Id", Id));

                xInfProt.Add(new XElement("tpAmb", tpAmb_));
                xInfProt.Add(new XElement("verAplic", verAplic_));
                xInfProt.Add(new XElement("chNFe", id));
                xInfProt.Add(new XElement("dhRecbto", dhRecbto_));
                xInfProt.Add(new XElement("nProt", nProt_));
                xInfProt.Add(new XElement("digVal", digVal_));
                // cStat and xMotivo are always written as authorized, whatever status the returned
                // XML carries.
                xInfProt.Add(new XElement("cStat", cStat_));
                xInfProt.Add(new XElement("xMotivo", xMotivo_));

                //final infProt
                prot.Add(xInfProt);

                #endregion

                #region "finalizacao da operacao"

                //quebrar a nota para pegar so o cabecealho necessario, evitando problemas no marcador
                //da assinatura
                int inicio = xmlAssinado.IndexOf("<NFe");
                // Only the opening of the signed NFe is copied; the closing tag is cut off here
                // and written back as "\n</NFe>\n" below. If "<NFe" or "</NFe" is missing, IndexOf
                // gives -1 and Substring throws, which ends in the catch and a null return.
                int final = xmlAssinado.IndexOf("</NFe");
                string myXmlAssinado = xmlAssinado.Substring(inicio, final - inicio);                

                // The XML declaration is written as UTF-8 text; the caller must save the string in
                // that encoding for the header to hold.
                String textoRetorno = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>" +
                    "<nfeProc xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\""+versao+"\">" + 
                    myXmlAssinado + "\n</NFe>\n" + prot.ToString() + "</nfeProc>";

                return textoRetorno;

                #endregion
            }
            catch (Exception e){
                // Any failure is logged with the key read so far and reported to the caller as
                // null, never as an exception.
                Logs.addLog("GeraXmlNfe", "geraFormatoRemessa()", e.Message, id);
                return null;
            }
        }

        /// <summary>
        /// Este método realiza a junção do xml de cancelamento da NF-e assinado com o protocolo
        /// válido retornado da Sefaz. Obs. Arquivo modelo geralmento tem nome proc-canc.xml
        /// </summary>
        /// <param name="xmlCancelamentoSigned"></param>
        /// <param name="xmlRetornoCancelamento"></param>
        /// <returns></returns>
        public static string geraFormatoRemessaCancelamento(string xmlCancelamentoSigned, string xmlRetornoCancelamento)
        {
            string retorno = "";

            //carregando os dados do xml pra ver que versao e para
            //verificar que tipo de arquivo de cancelamento eh
            XmlDocument v = new XmlDocument();
            // This parse is not guarded, so malformed input throws out of this method, unlike
            // geraFormatoRemessa.
            v.InnerXml = xmlCancelamentoSigned;

            //eh o novo modelo de evento
            if (v.DocumentElement.Name.Equals("evento"))
            {
                #region "consultas xml"

                XmlDocument meuXml = new XmlDocument();
                meuXml.InnerXml = xmlCancelamentoSigned;

                XmlNode evento = (XmlNode)meuXml.GetElementsByTagName("evento")[0];

                //inicio da mensagem de remessa do cancelamento
                retorno = "<procEventoNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\">\n";

                //carrega o xml assinado do cancelamento
                retorno += "<evento xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\">\n";
                // Only the inner content is copied, because the wrapper is rewritten with a fixed
                // namespace and version 1.00.
                retorno += evento.InnerXml;
                retorno += "</evento>\n";

                //carrega o xml de retorno
                meuXml.InnerXml = xmlRetornoCancelamento;

                // If the reply has no retEvento, the indexer gives null and InnerXml throws a
                // NullReferenceException.
                XmlNode retEvento = (XmlNode)meuXml.GetElementsByTagName("retEvento")[0];
                retorno += "<retEvento versao=\"1.00\">\n";
                retorno += retEvento.InnerXml;
                retorno += "</retEvento>\n";

                //fim da mensagem de cancelamento
                retorno += "</procEventoNFe>";

                #endregion
            }
            else
            {
                // The older layout appends both inputs as given, so each must be a fragment
                // without its own XML declaration.
                retorno = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>" +
                "<procCancNFe versao=\"2.00\" xmlns=\"http://www.portalfiscal.inf.br/nfe\">";

                retorno += xmlCancelamentoSigned;

                retorno += xmlRetornoCancelamento;

                retorno += "</procCancNFe>";
            }

            return retorno;
        }
    }
}
