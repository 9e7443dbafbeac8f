/*
 * Resolves NFC-e web-service endpoint URLs and QR-code consultation pages by state (UF) and
 * environment, and adds a SHA-1 hex digest helper. Each lookup is a cascade of string comparisons:
 * the UF is uppercased, ambiente "1" picks production and any other string picks homologation,
 * then a switch on the integer service code returns a fixed string. Misses come back as text such
 * as "Não definido", "Não há" or "Não encontrada" rather than null or an exception. The methods
 * are static and share no state.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Text;
using MailBee.Mime;
using System.Xml.Serialization;

namespace BraroLio
{
    /// <summary>
    /// All members are static and no state is kept between calls, so the methods can be called in
    /// any order.
    /// </summary>
    public class WebAddrNFCe
    {
        /* Chave SHA1 */
        private static byte[] GetHash(string inputString)
        {
            // SHA1.Create returns the default SHA-1 implementation, and the digest is always 20
            // bytes whatever the input length.
            HashAlgorithm algorithm = SHA1.Create();
            // The string is encoded as UTF-8 before hashing, so accented characters add more than
            // one byte each. A null input throws in GetBytes.
            return algorithm.ComputeHash(Encoding.UTF8.GetBytes(inputString));
        }

        /// <summary>
        /// Returns the SHA-1 of inputString as 40 uppercase hexadecimal characters, two per digest
        /// byte.
        /// </summary>
        public static string GetHashString(string inputString)
        {
            StringBuilder sb = new StringBuilder();
            // The "X2" format writes each byte as two uppercase hex digits with a leading zero.
            // For example, byte 10 becomes "0A" and 255 becomes "FF", which keeps the output
            // length fixed at 40.
            foreach (byte b in GetHash(inputString))
                sb.Append(b.ToString("X2"));

            return sb.ToString();
        }
        /// <summary>
        /// Returns the NFC-e QR-code consultation page for a state. Only BA and GO are handled. The
        /// uf comparison ignores case through ToUpper, but ambiente must match "1" exactly.
        /// </summary>
        public static string getUrlQrCode(string ambiente, string uf)
        {
            string URL;
            // A uf of "ba" matches here after ToUpper. A null uf throws before any comparison is
            // made.
            if (uf.ToUpper().Equals("BA"))
            {
                // ambiente is compared as a string, so "1" gives the production page while "01", "
                // 1" or "2" all give the homologation page.
                if (ambiente.Equals("1")) URL = "http://nfe.sefaz.ba.gov.br/servicos/nfce/modulos/geral/NFCEC_consulta_chave_acesso.aspx";
                else URL = "http://hnfe.sefaz.ba.gov.br/servicos/nfce/modulos/geral/NFCEC_consulta_chave_acesso.aspx";
            }
            else if (uf.ToUpper().Equals("GO"))
            {
                if (ambiente.Equals("1")) URL = "http://nfe.sefaz.go.gov.br/nfeweb/sites/nfce/danfeNFCe";
                else URL = "http://homolog.sefaz.go.gov.br/nfeweb/sites/nfce/danfeNFCe";
            }
            else URL = "Não definido";
            // Any other UF yields the literal "Não definido", never null, so a caller checking
            // only for null will treat it as a URL.
            return URL;
        }
        /// <summary>
        /// Pega o Endereço de web
        /// </summary>
        /// <param name="ambiente">Ambiente de transmissão</param>
        /// <param name="uf">UF responsavel pela transmissão</param>
        /// <param name="tipo">Serviço desejado</param>
        /// <returns></returns>    
        public static string getAddrWWWNFCe(string ambiente, string uf, int tipo)
        {
            // Resolution runs in three stages. First an if/else-if chain handles AM, GO, MT, PR,
            // PE and RS. Then a separate if handles a group of fifteen UFs that share hosts. Last
            // comes the final fallback. The UF lists do not overlap, so at most one stage can
            // match.
            Configs config = Configs.getConfs();
            /*********************************************************************************************
              METODO PARA SELECIONAR O WEBSERVICES  
             *********************************************************************************************/
            /*
             AM - Amazonas
             */
            if (uf.ToUpper().Equals("AM"))
            {
                // Within each UF, an ambiente equal to the string "1" picks production. Every
                // other value, including "2", "01" or an empty string, picks homologation, and a
                // null ambiente throws here.
                if (ambiente.Equals("1"))
                {
                    // Codes 10 to 16 return the services named in the paths: 10 NfeAutorizacao, 11
                    // NfeRetAutorizacao, 12 NfeInutilizacao2, 13 NfeConsulta2, 14
                    // NfeStatusServico2, 15 cadastro consultation and 16 RecepcaoEvento. The order
                    // of the case labels has no effect.
                    switch (tipo)
                    {
                        // For example, tipo 10 with ambiente "1" and uf "am" returns this
                        // authorization endpoint, because ToUpper turns "am" into "AM".
                        case 10: return "https://nfe.sefaz.am.gov.br/services2/services/NfeAutorizacao";
                        case 11: return "https://nfe.sefaz.am.gov.br/services2/services/NfeRetAutorizacao";
                        case 12: return "https://nfe.sefaz.am.gov.br/services2/services/NfeInutilizacao2";
                        case 13: return "https://nfe.sefaz.am.gov.br/services2/services/NfeConsulta2";
                        case 14: return "https://nfe.sefaz.am.gov.br/services2/services/NfeStatusServico2";
                        case 16: return "https://nfe.sefaz.am.gov.br/services2/services/RecepcaoEvento";
                        case 15: return "https://nfe.sefaz.am.gov.br/services2/services/cadconsultacadastro2";
                        // In AM, as in every UF except GO, codes 401 to 406 return the same fixed
                        // text, which is not a URL.
                        case 401: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 402: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 403: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 404: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 405: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 406: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                    }
                }
                else
                {
                    // The AM homologation switch has no case 15. Tipo 15 therefore exits the
                    // switch, skips the shared-UF block because AM is not in that list, and
                    // returns "Não encontrada".
                    switch (tipo)
                    {
                        case 10: return "https://homnfce.sefaz.am.gov.br/nfce-services/services/NfeAutorizacao";
                        case 11: return "https://homnfce.sefaz.am.gov.br/nfce-services/services/NfeRetAutorizacao";
                        case 12: return "https://homnfce.sefaz.am.gov.br/nfce-services/services/NfeInutilizacao2";
                        // Consultation in AM homologation returns the text "Não há" instead of a
                        // URL. This differs from the general miss text, so a result check must
                        // look for both texts.
                        case 13: return "Não há";
                        case 14: return "https://homnfce.sefaz.am.gov.br/nfce-services/services/NfeStatusServico2";
                        case 16: return "https://homnfce.sefaz.am.gov.br/nfce-services/services/RecepcaoEvento";
                        case 401: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 402: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 403: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 404: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 405: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 406: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                    }
                }              
            }
            /*
            GO - Goiás
            */
            else if (uf.ToUpper().Equals("GO"))
            {
                // GO is the only UF whose switches return addresses for codes 401 to 406 in both
                // environments. It is also the only UF whose homologation switch answers code 15.
                if (ambiente.Equals("1"))
                {
                    switch (tipo)
                    {
                        // GO, MT and PR addresses end in "?wsdl", while AM, PE, RS, SP and the
                        // shared group do not. The shape of the returned string therefore varies
                        // by UF for the same code.
                        case 10: return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeAutorizacao?wsdl";
                        case 11: return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeRetAutorizacao?wsdl";
                        case 12: return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeInutilizacao2?wsdl";
                        case 13: return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeConsulta2?wsdl";
                        case 14: return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeStatusServico2?wsdl";
                        case 16: return "https://nfe.sefaz.go.gov.br/nfe/services/v2/RecepcaoEvento?wsdl";
                        case 15: return "https://nfe.sefaz.go.gov.br/nfe/services/v2/CadConsultaCadastro2?wsdl";
                        // Codes 401 to 406 return the version-4 services named in the path: 401
                        // inutilization, 402 protocol consultation, 403 status, 404 event
                        // reception, 405 authorization and 406 authorization return. The order
                        // differs from codes 10 to 16; for example, 401 is inutilization while 10
                        // is authorization.
                        case 401: return "https://nfe.sefaz.go.gov.br/nfe/services/NFeInutilizacao4?wsdl";
                        case 402: return "https://nfe.sefaz.go.gov.br/nfe/services/NFeConsultaProtocolo4?wsdl";
                        case 403: return "https://nfe.sefaz.go.gov.br/nfe/services/NFeStatusServico4?wsdl";
                        case 404: return "	https://nfe.sefaz.go.gov.br/nfe/services/NFeRecepcaoEvento4?wsdl";
                        case 405: return "https://nfe.sefaz.go.gov.br/nfe/services/NFeAutorizacao4?wsdl";
                        case 406: return "https://nfe.sefaz.go.gov.br/nfe/services/NFeRetAutorizacao4?wsdl";
                    }
                }
                else
                {
                    // GO homologation changes only the host, and every code maps to the same path
                    // as in production. For example, tipo 13 with ambiente "2" returns the
                    // NfeConsulta2 WSDL on the homologation host.
                    switch (tipo)
                    {
                        case 10: return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeAutorizacao?wsdl";
                        case 11: return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeRetAutorizacao?wsdl";
                        case 12: return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeInutilizacao2?wsdl";
                        case 13: return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeConsulta2?wsdl";
                        case 14: return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeStatusServico2?wsdl";
                        case 16: return "https://homolog.sefaz.go.gov.br/nfe/services/v2/RecepcaoEvento?wsdl";
                        case 15: return "https://homolog.sefaz.go.gov.br/nfe/services/v2/CadConsultaCadastro2?wsdl";
                        case 401: return "https://homolog.sefaz.go.gov.br/nfe/services/NFeInutilizacao4?wsdl";
                        case 402: return "https://homolog.sefaz.go.gov.br/nfe/services/NFeConsultaProtocolo4?wsdl";
                        case 403: return "https://homolog.sefaz.go.gov.br/nfe/services/NFeStatusServico4?wsdl";
                        case 404: return "https://homolog.sefaz.go.gov.br/nfe/services/NFeRecepcaoEvento4?wsdl";
                        case 405: return "https://homolog.sefaz.go.gov.br/nfe/services/NFeAutorizacao4?wsdl";
                        case 406: return "https://homolog.sefaz.go.gov.br/nfe/services/NFeRetAutorizacao4?wsdl";
                    }
                }
                
            }
            /*
            MT - Mato Grosso
            */
            else if (uf.ToUpper().Equals("MT"))
            {
                // MT production handles codes 10 to 16, including 15, with its paths under a v2
                // services folder.
                if (ambiente.Equals("1"))
                {
                    switch (tipo)
                    {
                        case 10: return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeAutorizacao?wsdl";
                        case 11: return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeRetAutorizacao?wsdl";
                        case 12: return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeInutilizacao2?wsdl";
                        case 13: return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeConsulta2?wsdl";
                        case 14: return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeStatusServico2?wsdl";
                        case 16: return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/RecepcaoEvento?wsdl";
                        // Code 15 returns the cadastro consultation endpoint for MT production
                        // only.
                        case 15: return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/CadConsultaCadastro2?wsdl";
                        case 401: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 402: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 403: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 404: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 405: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 406: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                    }
                }
                else
                {
                    // MT homologation answers only codes 401 to 406, all with the fixed text. Any
                    // code from 10 to 16 falls through to "Não encontrada".
                    switch (tipo)
                    {
                        case 401: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 402: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 403: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 404: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 405: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 406: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                    }
                }
            }

            /*
            PR - Paraná
            */
            else if (uf.ToUpper().Equals("PR"))
            {
                // PR uses its own paths with a 3 suffix and has no case 15 in either environment,
                // so tipo 15 for PR ends at the final fallback.
                if (ambiente.Equals("1"))
                {
                    switch (tipo)
                    {
                        case 10: return "https://nfce.fazenda.pr.gov.br/nfce/NFeAutorizacao3?wsdl";
                        case 11: return "https://nfce.fazenda.pr.gov.br/nfce/NFeRetAutorizacao3?wsdl";
                        case 12: return "https://nfce.fazenda.pr.gov.br/nfce/NFeInutilizacao3?wsdl";
                        case 13: return "https://nfce.fazenda.pr.gov.br/nfce/NFeConsulta3?wsdl";
                        case 14: return "https://nfce.fazenda.pr.gov.br/nfce/NFeStatusServico3?wsdl";
                        case 16: return "https://nfce.fazenda.pr.gov.br/nfce/NFeRecepcaoEvento?wsdl";
                        case 401: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 402: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 403: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 404: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 405: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 406: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                    }
                }
                else
                {
                    // PR homologation adds a homologacao prefix to the production host and keeps
                    // the same paths.
                    switch (tipo)
                    {
                        case 10: return "https://homologacao.nfce.fazenda.pr.gov.br/nfce/NFeAutorizacao3?wsdl";
                        case 11: return "https://homologacao.nfce.fazenda.pr.gov.br/nfce/NFeRetAutorizacao3?wsdl";
                        case 12: return "https://homologacao.nfce.fazenda.pr.gov.br/nfce/NFeInutilizacao3?wsdl";
                        case 13: return "https://homologacao.nfce.fazenda.pr.gov.br/nfce/NFeConsulta3?wsdl";
                        case 14: return "https://homologacao.nfce.fazenda.pr.gov.br/nfce/NFeStatusServico3?wsdl";
                        case 16: return "https://homologacao.nfce.fazenda.pr.gov.br/nfce/NFeRecepcaoEvento?wsdl";
                        case 401: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 402: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 403: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 404: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 405: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 406: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                    }
                }
            }

            /*
             *PE - Pernambuco
             */
            else if (uf.ToUpper().Equals("PE"))
            {
                // PE handles codes 10 to 14 and 16 only, so a request for 15 falls out of the
                // switch to "Não encontrada".
                if (ambiente.Equals("1"))
                {
                    switch (tipo)
                    {
                        case 10: return "https://nfce.sefaz.pe.gov.br/nfce-ws/services/NfeAutorizacao";
                        case 11: return "https://nfce.sefaz.pe.gov.br/nfce-ws/services/NfeRetAutorizacao";
                        case 12: return "https://nfce.sefaz.pe.gov.br/nfce-ws/services/NfeInutilizacao2";
                        case 13: return "https://nfce.sefaz.pe.gov.br/nfce-ws/services/NfeConsulta2";
                        case 14: return "https://nfce.sefaz.pe.gov.br/nfce-ws/services/NfeStatusServico2";
                        case 16: return "https://nfce.sefaz.pe.gov.br/nfce-ws/services/RecepcaoEvento";
                        case 401: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 402: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 403: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 404: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 405: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 406: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                    }
                }
                else
                {
                    // PE homologation mirrors production on a separate host, and code 13 is
                    // present here, unlike in AM.
                    switch (tipo)
                    {
                        case 10: return "https://nfcehomolog.sefaz.pe.gov.br/nfce-ws/services/NfeAutorizacao";
                        case 11: return "https://nfcehomolog.sefaz.pe.gov.br/nfce-ws/services/NfeRetAutorizacao";
                        case 12: return "https://nfcehomolog.sefaz.pe.gov.br/nfce-ws/services/NfeInutilizacao2";
                        case 13: return "https://nfcehomolog.sefaz.pe.gov.br/nfce-ws/services/NfeConsulta2";
                        case 14: return "https://nfcehomolog.sefaz.pe.gov.br/nfce-ws/services/NfeStatusServico2";
                        case 16: return "https://nfcehomolog.sefaz.pe.gov.br/nfce-ws/services/RecepcaoEvento";
                        case 401: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 402: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 403: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 404: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 405: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 406: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                    }
                }
            }
            /*
            RS - Rio Grande do Sul
            */
            else if (uf.ToUpper().Equals("RS"))
            {
                // RS uses its own hosts rather than those of the shared group below, and RS is not
                // in that group's list, so it never reaches that block.
                if (ambiente.Equals("1"))
                {
                    switch (tipo)
                    {
                        case 10: return "https://nfce.sefazrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
                        case 11: return "https://nfce.sefazrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx";
                        case 12: return "https://nfce.sefazrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx";
                        case 13: return "https://nfce.sefazrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx";
                        case 14: return "https://nfce.sefazrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx";
                        case 16: return "https://nfce.sefazrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                        case 401: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 402: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 403: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 404: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 405: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 406: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                    }
                }
                else
                {
                    // As in production, RS homologation has no code 15.
                    switch (tipo)
                    {
                        case 10: return "https://nfce-homologacao.sefazrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
                        case 11: return "https://nfce-homologacao.sefazrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx";
                        case 12: return "https://nfce-homologacao.sefazrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx";
                        case 13: return "https://nfce-homologacao.sefazrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx";
                        case 14: return "https://nfce-homologacao.sefazrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx";
                        case 16: return "https://nfce-homologacao.sefazrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                        case 401: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 402: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 403: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 404: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 405: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 406: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                    }
                }               
            }
            /*
            SP - São Paulo
            */
            else if (uf.ToUpper().Equals("SP"))
            {
                // SP answers code 15 only in production, because the homologation switch below
                // omits it. The same call therefore returns a URL or "Não encontrada" depending on
                // ambiente.
                if (ambiente.Equals("1"))
                {
                    switch (tipo)
                    {
                        case 10: return "https://nfe.fazenda.sp.gov.br/ws/nfeautorizacao.asmx";
                        case 11: return "https://nfe.fazenda.sp.gov.br/ws/nferetautorizacao.asmx";
                        case 12: return "https://nfe.fazenda.sp.gov.br/ws/nfeinutilizacao2.asmx";
                        case 13: return "https://nfe.fazenda.sp.gov.br/ws/nfeconsulta2.asmx";
                        case 14: return "https://nfe.fazenda.sp.gov.br/ws/nfestatusservico2.asmx";
                        case 16: return "https://nfe.fazenda.sp.gov.br/ws/recepcaoevento.asmx";
                        case 15: return "https://nfe.fazenda.sp.gov.br/ws/cadconsultacadastro2.asmx";
                        case 401: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 402: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 403: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 404: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 405: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 406: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                    }
                }
                else
                {
                    // SP homologation uses a host with an nfce label and a homologacao prefix,
                    // while production uses a host without either.
                    switch (tipo)
                    {
                        case 10: return "https://homologacao.nfce.fazenda.sp.gov.br/ws/nfeautorizacao.asmx";
                        case 11: return "https://homologacao.nfce.fazenda.sp.gov.br/ws/nferetautorizacao.asmx";
                        case 12: return "https://homologacao.nfce.fazenda.sp.gov.br/ws/nfeinutilizacao2.asmx";
                        case 13: return "https://homologacao.nfce.fazenda.sp.gov.br/ws/nfeconsulta2.asmx";
                        case 14: return "https://homologacao.nfce.fazenda.sp.gov.br/ws/nfestatusservico2.asmx";
                        case 16: return "https://homologacao.nfce.fazenda.sp.gov.br/ws/recepcaoevento.asmx";
                        case 401: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 402: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 403: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 404: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 405: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 406: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                    }
                }

            } 
            /*
            AC - Acre
            AL - Alagoas
            AP - Amapá
            BA - Bahia
            DF - Distrito Federal
            ES - Espírito Santo
            PB - Paraíba
            RJ - Rio de Janeiro
            RN - Rio Grande do Norte
            RO - Rondônia
            RR - Roraima
            SC - Santa Catarina
            SE - Sergipe
            TO - Tocantins
            CE - Ceará
            */
            if (uf.ToUpper().Equals("AC") ||
                uf.ToUpper().Equals("AL") ||
                uf.ToUpper().Equals("AP") ||
                uf.ToUpper().Equals("BA") ||
                uf.ToUpper().Equals("DF") ||
                uf.ToUpper().Equals("ES") ||
                uf.ToUpper().Equals("PB") ||
                uf.ToUpper().Equals("RJ") ||
                uf.ToUpper().Equals("RN") ||
                uf.ToUpper().Equals("RO") ||
                uf.ToUpper().Equals("RR") ||
                uf.ToUpper().Equals("SC") ||
                uf.ToUpper().Equals("SE") ||
                uf.ToUpper().Equals("TO") ||
                uf.ToUpper().Equals("CE"))
            {
                // This block is a plain if, not part of the else-if chain, and it is true only for
                // the fifteen UFs listed. For example, "ce" uppercases to "CE", matches, and uses
                // the shared hosts.
                if (ambiente.Equals("1"))
                {
                    switch (tipo)
                    {
                        // All fifteen UFs share one set of endpoints, so adding a UF to this group
                        // needs only another comparison in the condition above.
                        case 10: return "https://nfce.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
                        case 11: return "https://nfce.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx";
                        case 12: return "https://nfce.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx";
                        case 13: return "https://nfce.svrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx";
                        case 14: return "https://nfce.svrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx";
                        case 16: return "https://nfce.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                        // In production, code 15 goes to a separate cadastro host rather than the
                        // host used by the other codes. Homologation has no code 15.
                        case 15: return "https://cad.svrs.rs.gov.br/ws/cadconsultacadastro/cadconsultacadastro2.asmx";
                        case 401: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 402: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 403: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 404: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 405: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 406: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                    }
                }
                else
                {
                    // Homologation for the group returns the same paths on the homologation host
                    // for codes 10 to 14 and 16.
                    switch (tipo)
                    {
                        case 10: return "https://nfce-homologacao.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
                        case 11: return "https://nfce-homologacao.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx";
                        case 12: return "https://nfce-homologacao.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx";
                        case 13: return "https://nfce-homologacao.svrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx";
                        case 14: return "https://nfce-homologacao.svrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx";
                        case 16: return "https://nfce-homologacao.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                        case 401: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 402: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 403: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 404: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 405: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                        case 406: return "AAAAAAAAAAAAAAAAAAAAAAAAA";
                    }
                }
            }
            // This is reached for an unknown UF, or for a known UF whose environment switch lacks
            // the requested code. The text is returned instead of null; for example, uf "MG" with
            // any tipo ends here.
            return "Não encontrada";
        }
    }
}
