/*
 * Maps an MDF-e service code and an environment flag to the web-service endpoint URL for that
 * service. Callers pass one of the six integer constants below and tpAmb. The value 1 selects the
 * production set; any other value selects the homologation set, whose hosts add "-homologacao" to
 * the host name. Unknown service codes yield null.
 */
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using MailBee.Mime;
using System.Xml.Serialization;

namespace BraroLio
{
    public class WebAddrMdf
    {
        /// <summary>
        /// These are the service codes accepted by getAddrWWW, numbered 1 to 6. Adding a service
        /// needs a new constant and a new case in both environment branches.
        /// </summary>
        public const int MDFERECEPCAO = 1;
        public const int MDFERETRECEPCAO = 2;
        public const int MDFERECEPCAOEVENTO = 3;
        public const int MDFECONSULTA = 4;
        public const int MDFESTATUSSERVICO = 5;
        public const int MDFECONSNAOENC = 6;
        /// <summary>
        /// Pega o Endereço de web
        /// </summary>
        /// <param name="servico">Serviço do MDF-e</param>
        /// <param name="tpAmb">Ambiente de transmissão</param>
        /// <returns></returns>
        public static string getAddrWWW(int servico, int tpAmb)
        {
            // Only tpAmb == 1 selects production. A value of 0, 2 or any other falls to the
            // homologation branch; for example, tpAmb = 2 with servico = 4 returns the
            // homologation MDFeConsulta endpoint.
            if (tpAmb == 1)
            {
                switch (servico)
                {
                    case MDFERECEPCAO: return "https://mdfe.svrs.rs.gov.br/ws/MDFerecepcao/MDFeRecepcao.asmx";
                    case MDFERETRECEPCAO: return "https://mdfe.svrs.rs.gov.br/ws/MDFeRetRecepcao/MDFeRetRecepcao.asmx";
                    case MDFERECEPCAOEVENTO: return "https://mdfe.svrs.rs.gov.br/ws/MDFeRecepcaoEvento/MDFeRecepcaoEvento.asmx";
                    case MDFECONSULTA: return "https://mdfe.svrs.rs.gov.br/ws/MDFeConsulta/MDFeConsulta.asmx";
                    case MDFESTATUSSERVICO: return "https://mdfe.svrs.rs.gov.br/ws/MDFeStatusServico/MDFeStatusServico.asmx";
                    case MDFECONSNAOENC: return "https://mdfe.svrs.rs.gov.br/ws/MDFeConsNaoEnc/MDFeConsNaoEnc.asmx";
                }
            }
            else
            {
                switch (servico)
                {
                    case MDFERECEPCAO: return "https://mdfe-homologacao.svrs.rs.gov.br/ws/MDFerecepcao/MDFeRecepcao.asmx";
                    case MDFERETRECEPCAO: return "https://mdfe-homologacao.svrs.rs.gov.br/ws/MDFeRetRecepcao/MDFeRetRecepcao.asmx";
                    case MDFERECEPCAOEVENTO: return "https://mdfe-homologacao.svrs.rs.gov.br/ws/MDFeRecepcaoEvento/MDFeRecepcaoEvento.asmx";
                    case MDFECONSULTA: return "https://mdfe-homologacao.svrs.rs.gov.br/ws/MDFeConsulta/MDFeConsulta.asmx";
                    case MDFESTATUSSERVICO: return "https://mdfe-homologacao.svrs.rs.gov.br/ws/MDFeStatusServico/MDFeStatusServico.asmx";
                    case MDFECONSNAOENC: return "https://mdfe-homologacao.svrs.rs.gov.br/ws/MDFeConsNaoEnc/MDFeConsNaoEnc.asmx";
                }
            }
            // This is reached when servico is outside 1 to 6 in either environment. Callers get
            // null rather than an exception, so they must check the result before building a
            // request.
            return null;
        }
    }
}
