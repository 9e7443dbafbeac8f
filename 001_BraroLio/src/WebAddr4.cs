/*
 * Picks the web-service address for a fiscal-document request from three inputs: an environment
 * flag, a two-letter state code and a numeric service code. The single static method handles two
 * state-independent codes first. It then walks a chain of independent state checks. Inside the
 * matching state block, an environment test chooses a production switch or a test switch, and the
 * matching case returns a literal string. Nothing is cached or shared between calls, and no call
 * order is needed. When no branch returns, control reaches the end and the method returns a fixed
 * text, not null and not an exception.
 */
using System;
using System.Xml.XPath;

namespace BraroLio
{
    /// <summary>
    /// Has no fields or instance members, so there is nothing to construct or initialise; callers
    /// use the static lookup directly, and calls cannot interfere with each other.
    /// </summary>
    public class WebAddr4
    {
        /// <summary>
        /// Returns a literal address string chosen by ambiente, uf and tipo. Only the exact text
        /// "1" in ambiente selects production; any other value selects the test branch. uf is
        /// upper-cased before each comparison, so "sp" and "SP" behave the same, but surrounding
        /// spaces are not trimmed, so " SP" matches nothing. tipo codes 1 to 16 and 401 to 407 are
        /// looked up per state; 20 and 30 do not depend on the state. For example, ("1", "sp", 405)
        /// enters the SP block, takes the production switch and returns its case 405 entry.
        /// </summary>
        public static string getAddrWWW4(string ambiente, string uf, int tipo)
        {

            Configs d = Configs.getConfs();

            // Handled before uf is used at all, so for codes 20 and 30 the state code is ignored
            // and may even be null. Example: ("2", null, 20) skips every state check and returns
            // the test distribution address, because ambiente is not "1".
            if (tipo == 20) // URL do Serviço de Distribuição NFE
            {
                // Equals compares the text exactly, so "01", " 1" or "true" all go to the else
                // branch and get the test address. A null ambiente throws NullReferenceException
                // here, because Equals is called on the instance itself.
                if (ambiente.Equals("1"))
                    return "https://www1.nfe.fazenda.gov.br/NFeDistribuicaoDFe/NFeDistribuicaoDFe.asmx";
                else
                    return "https://hom.nfe.fazenda.gov.br/NFeDistribuicaoDFe/NFeDistribuicaoDFe.asmx";
            } // final Nfe Distribuição

            // URL do Serviço de Distribuição CTE
            else if (tipo == 30)
            {
                // Same production-versus-test split as code 20, for the other document type's
                // distribution service; uf is again never read on this path, so a null or unknown
                // state code is harmless here.
                if (ambiente.Equals("1"))
                    return "https://www1.cte.fazenda.gov.br/CTeDistribuicaoDFe/CTeDistribuicaoDFe.asmx";
                else
                    return "https://hom1.cte.fazenda.gov.br/CTeDistribuicaoDFe/CTeDistribuicaoDFe.asmx";
            } // final cte Distribuição

            // From here on uf.ToUpper() runs, so a null uf throws NullReferenceException for any
            // tipo other than 20 and 30. ToUpper follows the current culture. The state checks are
            // separate if statements, not else-if. When the switch inside a matching block has no
            // case for tipo, control leaves that block and runs the remaining checks. None of them
            // can match the same code, so the call ends at the final fallback return.
            if (uf.ToUpper().Equals("AM")) // Amazonas
            {
                // Production requires exactly "1"; the else below covers every other value,
                // including an empty string.
                if (ambiente.Equals("1"))
                { // produção
                    // This switch lists cases 1 to 16 and 401 to 406 but not 407, so tipo 407 for
                    // AM falls through to the fallback text. The order of the case labels, such as
                    // 6 before 5, has no effect on which case runs.
                    switch (tipo)
                    {
                        // Nfe
                        case 1:
                            // Cases 1 to 7 share one host and directory; only the last path
                            // segment changes from one service to the next.
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeRecepcao2";

                        case 2:
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeRetRecepcao2";

                        case 3:
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeCancelamento2";

                        case 4:
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeInutilizacao2";

                        case 6:
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeConsulta2";

                        case 5:
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeStatusServico2";

                        case 7:
                            return "https://nfe.sefaz.am.gov.br/services2/services/RecepcaoEvento";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            // Codes 8 and 9 leave the state host and use the national production
                            // host. Most state blocks below repeat these two strings unchanged, so
                            // a change to the national endpoints has to be copied into each block.
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10: // Recepção da NFC-e sincrona
                            // The authorization pair 10 and 11 points at different endpoints from
                            // the reception pair 1 and 2, even though both pairs use the same path
                            // prefix.
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeAutorizacao";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeRetAutorizacao";
                        case 12: // Inutilização de numeração da NFC-e
                            // This string equals the one for case 4. Likewise 13 repeats 6, 14
                            // repeats 5 and 16 repeats 7. A change to one member of such a pair
                            // must be made to its twin as well, or the two codes will stop
                            // reaching the same service.
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeInutilizacao2";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeConsulta2";
                        case 14: // Status do serviço da NFC-e
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeStatusServico2";
                        case 15: // Consulta Cadastro
                            // 15 has no twin among codes 1 to 7, and its last path segment is
                            // written in lower case, unlike its neighbours.
                            return "https://nfe.sefaz.am.gov.br/services2/services/cadconsultacadastro2";
                        case 16: // Eventos da NFC-e
                            return "https://nfe.sefaz.am.gov.br/services2/services/RecepcaoEvento";

                        // 4.00
                        case 401:
                            // Going by their path names, the 4.00 codes map as follows: 401 is
                            // inutilization, 402 is protocol query, 403 is service status, 404 is
                            // event reception, 405 is authorization and 406 is authorization
                            // return. The other state blocks use the same numbers for the same
                            // services, adding 407 for register query where it is present.
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeInutilizacao4";
                        case 402:
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeConsulta4";
                        case 403:
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeStatusServico4";
                        case 404:
                            return "https://nfe.sefaz.am.gov.br/services2/services/RecepcaoEvento4";
                        case 405:
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeAutorizacao4";
                        case 406:
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeRetAutorizacao4";


                    }
                }
                else
                { // homologação
                    // The test switch mirrors the production one case for case, including the
                    // absence of 407. Apart from 8 and 9, only the host name changes, so a path
                    // edit in one switch usually needs the same edit in the other.
                    switch (tipo)
                    {
                        // Nfe
                        case 1:
                            // Same path as production case 1, on this state's test host.
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeRecepcao2";

                        case 2:
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeRetRecepcao2";

                        case 3:
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeCancelamento2";

                        case 4:
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeInutilizacao2";

                        case 6:
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeConsulta2";

                        case 5:
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeStatusServico2";

                        case 7:
                            return "https://homnfe.sefaz.am.gov.br/services2/services/RecepcaoEvento";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            // 8 and 9 use the national test host, the counterpart of the national
                            // production host used above.
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10: // Recepção da NFC-e sincrona
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeAutorizacao";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeRetAutorizacao";
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeInutilizacao2";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeConsulta2";
                        case 14: // Status do serviço da NFC-e
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeStatusServico2";
                        case 15: // Consulta Cadastro
                            return "https://homnfe.sefaz.am.gov.br/services2/services/cadconsultacadastro2";
                        case 16: // Eventos da NFC-e
                            return "https://homnfe.sefaz.am.gov.br/services2/services/RecepcaoEvento";

                        // 4.00
                        case 401:
                            // The 4.00 test entries keep the same path segments as production. A
                            // path change therefore has to be made in both switches.
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeInutilizacao4";
                        case 402:
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeConsulta4";
                        case 403:
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeStatusServico4";
                        case 404:
                            return "https://homnfe.sefaz.am.gov.br/services2/services/RecepcaoEvento4";
                        case 405:
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeAutorizacao4";
                        case 406:
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeRetAutorizacao4";
                    }
                }
            }

            // BA is checked after the AM block has been passed over. The order does not matter,
            // because a given upper-cased code matches at most one state block.
            if (uf.ToUpper().Equals("BA"))
            { // Bahia
                if (ambiente.Equals("1"))
                { // produção
                    // This switch covers 1 to 16 and 401 to 407, so every 4.00 code has an entry
                    // for BA production.
                    switch (tipo)
                    {
                        case 1:
                            // Codes 1 to 6 live in one shared directory on the state host, each
                            // with its own .asmx file.
                            return "https://nfe.sefaz.ba.gov.br/webservices/nfenw/NfeRecepcao2.asmx";

                        case 2:
                            return "https://nfe.sefaz.ba.gov.br/webservices/nfenw/NfeRetRecepcao2.asmx";

                        case 3:
                            return "https://nfe.sefaz.ba.gov.br/webservices/nfenw/NfeCancelamento2.asmx";

                        case 4:
                            return "https://nfe.sefaz.ba.gov.br/webservices/nfenw/NfeInutilizacao2.asmx";

                        case 5:
                            return "https://nfe.sefaz.ba.gov.br/webservices/nfenw/NfeStatusServico2.asmx";

                        case 6:
                            return "https://nfe.sefaz.ba.gov.br/webservices/nfenw/NfeConsulta2.asmx";
                        case 7:
                            // Event reception sits in a different directory from services 1 to 6,
                            // so its path cannot be built by swapping only the file name.
                            return "https://nfe.sefaz.ba.gov.br/webservices/sre/RecepcaoEvento.asmx";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        // From 10 to 14, each service has its own directory named after it, unlike
                        // the shared directory used by 1 to 6.
                        case 10:
                            return "https://nfe.sefaz.ba.gov.br/webservices/NfeAutorizacao/NfeAutorizacao.asmx";
                        case 11:
                            return "https://nfe.sefaz.ba.gov.br/webservices/NfeRetAutorizacao/NfeRetAutorizacao.asmx";
                        case 12:
                            return "https://nfe.sefaz.ba.gov.br/webservices/NfeInutilizacao/NfeInutilizacao.asmx";
                        case 13:
                            return "https://nfe.sefaz.ba.gov.br/webservices/NfeConsulta/NfeConsulta.asmx";
                        case 14:
                            return "https://nfe.sefaz.ba.gov.br/webservices/NfeStatusServico/NfeStatusServico.asmx";
                        case 15:
                            // 15 goes back to the shared directory used by 1 to 6.
                            return "https://nfe.sefaz.ba.gov.br/webservices/nfenw/CadConsultaCadastro2.asmx";
                        case 16:
                            // 16 points into the same directory as 7 but writes the file name in
                            // lower case, so the two strings are not equal.
                            return "https://nfe.sefaz.ba.gov.br/webservices/sre/recepcaoevento.asmx";
                        // 4.00
                        case 401:
                            // Each 4.00 service again has its own directory. Case 407 is listed
                            // between 403 and 404, which does not affect matching.
                            return "https://nfe.sefaz.ba.gov.br/webservices/NFeInutilizacao4/NFeInutilizacao4.asmx";
                        case 402:
                            return "https://nfe.sefaz.ba.gov.br/webservices/NFeConsultaProtocolo4/NFeConsultaProtocolo4.asmx";
                        case 403:
                            return "https://nfe.sefaz.ba.gov.br/webservices/NFeStatusServico4/NFeStatusServico4.asmx";
                        // Register query for the 4.00 layout. It is present in both BA switches.
                        case 407:
                            return "https://nfe.sefaz.ba.gov.br/webservices/CadConsultaCadastro4/CadConsultaCadastro4.asmx";
                        case 404:
                            return "https://nfe.sefaz.ba.gov.br/webservices/NFeRecepcaoEvento4/NFeRecepcaoEvento4.asmx";
                        case 405:
                            return "https://nfe.sefaz.ba.gov.br/webservices/NFeAutorizacao4/NFeAutorizacao4.asmx";
                        case 406:
                            return "https://nfe.sefaz.ba.gov.br/webservices/NFeRetAutorizacao4/NFeRetAutorizacao4.asmx";
                    }
                }
                else { // homologação
                    // Test switch with the same case set as production, 1 to 16 and 401 to 407, on
                    // the state test host.
                    switch (tipo)
                    {
                        case 1:
                            // Same directory and file as production case 1, under the test host
                            // name.
                            return "https://hnfe.sefaz.ba.gov.br/webservices/nfenw/NfeRecepcao2.asmx";

                        case 2:
                            return "https://hnfe.sefaz.ba.gov.br/webservices/nfenw/NfeRetRecepcao2.asmx";

                        case 3:
                            return "https://hnfe.sefaz.ba.gov.br/webservices/nfenw/NfeCancelamento2.asmx";

                        case 4:
                            return "https://hnfe.sefaz.ba.gov.br/webservices/nfenw/NfeInutilizacao2.asmx";

                        case 5:
                            return "https://hnfe.sefaz.ba.gov.br/webservices/nfenw/NfeStatusServico2.asmx";

                        case 6:
                            return "https://hnfe.sefaz.ba.gov.br/webservices/nfenw/NfeConsulta2.asmx";

                        case 7:
                            return "https://hnfe.sefaz.ba.gov.br/webservices/sre/RecepcaoEvento.asmx";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            // National test host, as in the test switches of the other blocks.
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            return "https://hnfe.sefaz.ba.gov.br/webservices/NfeAutorizacao/NfeAutorizacao.asmx";
                        case 11:
                            return "https://hnfe.sefaz.ba.gov.br/webservices/NfeRetAutorizacao/NfeRetAutorizacao.asmx";
                        case 12:
                            return "https://hnfe.sefaz.ba.gov.br/webservices/NfeInutilizacao/NfeInutilizacao.asmx";
                        case 13:
                            return "https://hnfe.sefaz.ba.gov.br/webservices/NfeConsulta/NfeConsulta.asmx";
                        case 14:
                            return "https://hnfe.sefaz.ba.gov.br/webservices/NfeStatusServico/NfeStatusServico.asmx";
                        case 15:
                            return "https://hnfe.sefaz.ba.gov.br/webservices/nfenw/CadConsultaCadastro2.asmx";
                        case 16:
                            return "https://hnfe.sefaz.ba.gov.br/webservices/sre/recepcaoevento.asmx";
                        // 4.00
                        case 401:
                            // The 4.00 test paths mirror the production ones directory for
                            // directory.
                            return "https://hnfe.sefaz.ba.gov.br/webservices/NFeInutilizacao4/NFeInutilizacao4.asmx";
                        case 402:
                            return "https://hnfe.sefaz.ba.gov.br/webservices/NFeConsultaProtocolo4/NFeConsultaProtocolo4.asmx";
                        case 403:
                            return "https://hnfe.sefaz.ba.gov.br/webservices/NFeStatusServico4/NFeStatusServico4.asmx";
                        case 407:
                            return "https://hnfe.sefaz.ba.gov.br/webservices/CadConsultaCadastro4/CadConsultaCadastro4.asmx";
                        case 404:
                            return "https://hnfe.sefaz.ba.gov.br/webservices/NFeRecepcaoEvento4/NFeRecepcaoEvento4.asmx";
                        case 405:
                            return "https://hnfe.sefaz.ba.gov.br/webservices/NFeAutorizacao4/NFeAutorizacao4.asmx";
                        case 406:
                            return "https://hnfe.sefaz.ba.gov.br/webservices/NFeRetAutorizacao4/NFeRetAutorizacao4.asmx";
                    }
                }
            }

            // GO block. As with the others, upper-casing makes "go" or "Go" match.
            if (uf.ToUpper().Equals("GO"))
            { // Goias
                if (ambiente.Equals("1"))
                { // produção
                    // Every address in this switch except 8 and 9 ends with the wsdl query suffix.
                    // The method returns the text unchanged, so callers receive that suffix as
                    // part of the address.
                    switch (tipo)
                    {
                        // Nfe
                        case 1:
                            // Codes 1 to 16 sit under a versioned services path on the state host.
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeRecepcao2?wsdl";

                        case 2:
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeRetRecepcao2?wsdl";

                        case 3:
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeCancelamento2?wsdl";

                        case 4:
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeInutilizacao2?wsdl";

                        case 6:
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeConsulta2?wsdl";

                        case 5:
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeStatusServico2?wsdl";

                        case 7:
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/RecepcaoEvento?wsdl";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            // 8 and 9 are plain national addresses with no query suffix, unlike
                            // the rest of this switch.
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10: // Recepção da NFC-e sincrona
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeAutorizacao?wsdl";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeRetAutorizacao?wsdl";
                        // 12 and 13 reuse the strings of 4 and 6, and below, 14 reuses 5 and 16
                        // reuses 7.
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeInutilizacao2?wsdl";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeConsulta2?wsdl";
                        case 14: // Status do serviço da NFC-e
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeStatusServico2?wsdl";
                        case 15: // Consulta Cadastro
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/CadConsultaCadastro2?wsdl";
                        case 16: // Eventos da NFC-e
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/RecepcaoEvento?wsdl";
                        // 4.00

                        case 401:
                            // The 4.00 entries drop the versioned segment used by 1 to 16, so
                            // their path prefix differs from that of the older services on the
                            // same host.
                            return "https://nfe.sefaz.go.gov.br/nfe/services/NFeInutilizacao4?wsdl";
                        case 402:
                            return "https://nfe.sefaz.go.gov.br/nfe/services/NFeConsultaProtocolo4?wsdl";
                        case 403:
                            return "https://nfe.sefaz.go.gov.br/nfe/services/NFeStatusServico4?wsdl";
                        // 407 is present in both GO switches.
                        case 407:
                            return "https://nfe.sefaz.go.gov.br/nfe/services/CadConsultaCadastro4?wsdl";
                        case 404:
                            return "https://nfe.sefaz.go.gov.br/nfe/services/NFeRecepcaoEvento4?wsdl";
                        case 405:
                            return "https://nfe.sefaz.go.gov.br/nfe/services/NFeAutorizacao4?wsdl";
                        case 406:
                            return "https://nfe.sefaz.go.gov.br/nfe/services/NFeRetAutorizacao4?wsdl";
                    }
                }
                else
                { // homologação
                    // Test switch on a separate test host. Its case set and query suffixes match
                    // production one for one.
                    switch (tipo)
                    {
                        case 1:
                            // Same path as production case 1, with the test host name.
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeRecepcao2?wsdl";

                        case 2:
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeRetRecepcao2?wsdl";

                        case 3:
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeCancelamento2?wsdl";

                        case 4:
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeInutilizacao2?wsdl";

                        case 6:
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeConsulta2?wsdl";

                        case 5:
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeStatusServico2?wsdl";

                        case 7:
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/RecepcaoEvento?wsdl";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10: // Recepção da NFC-e sincrona
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeAutorizacao?wsdl";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeRetAutorizacao?wsdl";
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeInutilizacao2?wsdl";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeConsulta2?wsdl";
                        case 14: // Status do serviço da NFC-e
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeStatusServico2?wsdl";
                        case 15: // Consulta Cadastro
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/CadConsultaCadastro2?wsdl";
                        case 16: // Eventos da NFC-e
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/RecepcaoEvento?wsdl";
                        // 4.00

                        case 401:
                            // The 4.00 test paths also drop the versioned segment, as in
                            // production.
                            return "https://homolog.sefaz.go.gov.br/nfe/services/NFeInutilizacao4?wsdl";
                        case 402:
                            return "https://homolog.sefaz.go.gov.br/nfe/services/NFeConsultaProtocolo4?wsdl";
                        case 403:
                            return "https://homolog.sefaz.go.gov.br/nfe/services/NFeStatusServico4?wsdl";
                        case 407:
                            return "https://homolog.sefaz.go.gov.br/nfe/services/CadConsultaCadastro4?wsdl";
                        case 404:
                            return "https://homolog.sefaz.go.gov.br/nfe/services/NFeRecepcaoEvento4?wsdl";
                        case 405:
                            return "https://homolog.sefaz.go.gov.br/nfe/services/NFeAutorizacao4?wsdl";
                        case 406:
                            return "https://homolog.sefaz.go.gov.br/nfe/services/NFeRetAutorizacao4?wsdl";
                    }
                }
            }

            // MG block. Its two switches do not have the same case set, as the notes below show.
            if (uf.ToUpper().Equals("MG"))
            { // Minas Gerais
                if (ambiente.Equals("1"))
                { // produção
                    // Cases 1 to 16 return addresses on this state's host, except 8 and 9, which
                    // use the national host.
                    switch (tipo)
                    {
                        case 1:
                            // Shared path prefix for 1 to 16, except 8 and 9, and for the 4.00
                            // entries in production.
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeRecepcao2";

                        case 2:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeRetRecepcao2";

                        case 3:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeCancelamento2";

                        case 4:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeInutilizacao2";

                        case 6:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeConsulta2";

                        // 5 and 14 return the same string here. Its file name differs from the one
                        // the test switch returns for 5 and 14, so the two switches are not simple
                        // host swaps of each other. Edit each one on its own.
                        case 5:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeStatus2";

                        case 7:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/RecepcaoEvento";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10: // Recepção da NFC-e sincrona
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeAutorizacao";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeRetAutorizacao";
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeInutilizacao2";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeConsulta2";
                        case 14: // Status do serviço da NFC-e
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeStatus2";
                        case 15: // Consulta Cadastro
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/cadconsultacadastro2";
                        case 16: // Eventos da NFC-e
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/RecepcaoEvento";
                         // 4.00
                        case 401:
                            // The 4.00 production entries keep the same prefix as the older
                            // services, unlike in GO.
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NFeInutilizacao4";
                        case 402:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NFeConsultaProtocolo4";
                        case 403:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NFeStatusServico4";
                        case 407:
                            return "AAAAAAAAAAAAAAA";
                        case 404:
                            // Event reception for the 4.00 layout, on the same prefix as the other
                            // 4.00 production entries.
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NFeRecepcaoEvento4";
                        case 405:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NFeAutorizacao4";
                        case 406:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NFeRetAutorizacao4";

                    }
                }
                else
                { // homologação
                    // In this state's test branch, addresses use this state's own test host,
                    // except 8 and 9, which use the national test host.
                    switch (tipo)
                    {
                        case 1:
                            // MG test host. The directory matches production.
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeRecepcao2";

                        case 2:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeRetRecepcao2";

                        case 3:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeCancelamento2";

                        case 4:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeInutilizacao2";

                        case 6:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeConsulta2";

                        // The file name here differs from production case 5, so copying a path
                        // between the two MG switches needs a check.
                        case 5:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeStatusServico2";

                        case 7:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/RecepcaoEvento";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10: // Recepção da NFC-e sincrona
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeAutorizacao";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeRetAutorizacao";
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeInutilizacao2";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeConsulta2";
                        case 14: // Status do serviço da NFC-e
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeStatusServico2";
                        case 15: // Consulta Cadastro
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/cadconsultacadastro2";
                        case 16: // Eventos da NFC-e
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/RecepcaoEvento";
                         // 4.00
                        case 401:
                            // This test switch has no 407 case, so ("2", "MG", 407) reaches the
                            // fallback text.
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NFeInutilizacao4";
                        // The test 402 file name differs from production 402.
                        case 402:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NFeConsulta4";
                        case 403:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NFeStatusServico4";
                        case 405:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NFeAutorizacao4";
                        case 406:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NFeRetAutorizacao4";
                        // Matches 404 but only breaks out of the switch without returning. Control
                        // then passes the remaining state checks, none of which match MG, and ends
                        // at the fallback. So ("2", "MG", 404) returns "Não encontrada", while
                        // ("1", "MG", 404) returns an address.
                        case 404:
                            break;
                    }
                }
            }

            // MS block. Its production and test switches differ in their 4.00 case set.
            if (uf.ToUpper().Equals("MS"))
            { // Mato Grosso do sul
                if (ambiente.Equals("1"))
                { // produção
                    // The production case set is 1 to 16 and 401 to 407.
                    switch (tipo)
                    {
                        case 1:
                            // Codes 1 to 16 sit under a production-specific services directory on
                            // the state host.
                            return "https://nfe.fazenda.ms.gov.br/producao/services2/NfeRecepcao2";

                        case 2:
                            return "https://nfe.fazenda.ms.gov.br/producao/services2/NfeRetRecepcao2";

                        case 3:
                            return "AAAAAAAAAAAAA";

                        case 4:
                            return "https://nfe.fazenda.ms.gov.br/producao/services2/NfeInutilizacao2";

                        case 6:
                            return "https://nfe.fazenda.ms.gov.br/producao/services2/NfeConsulta2";

                        case 5:
                            return "https://nfe.fazenda.ms.gov.br/producao/services2/NfeStatusServico2";

                        case 7:
                            return "https://nfe.fazenda.ms.gov.br/producao/services2/RecepcaoEvento";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            // National production host, shared with most other blocks.
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        // 10 and 11 differ from 1 and 2. Below, 12, 13, 14 and 16 repeat 4, 6, 5
                        // and 7.
                        case 10: // Recepção da NFC-e sincrona
                            return "https://nfe.fazenda.ms.gov.br/producao/services2/NfeAutorizacao";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://nfe.fazenda.ms.gov.br/producao/services2/NfeRetAutorizacao";
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://nfe.fazenda.ms.gov.br/producao/services2/NfeInutilizacao2";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://nfe.fazenda.ms.gov.br/producao/services2/NfeConsulta2";
                        case 14: // Status do serviço da NFC-e
                            return "https://nfe.fazenda.ms.gov.br/producao/services2/NfeStatusServico2";
                        case 15: // Consulta Cadastro
                            return "https://nfe.fazenda.ms.gov.br/producao/services2/CadConsultaCadastro2";
                        case 16: // Eventos da NFC-e
                            return "https://nfe.fazenda.ms.gov.br/producao/services2/RecepcaoEvento";
                         // 4.00
                        case 401:
                            // The 4.00 entries move to a separate directory on the same host, so
                            // their prefix differs from that of codes 1 to 16.
                            return "https://nfe.fazenda.ms.gov.br/ws/NFeInutilizacao4";
                        case 402:
                            return "https://nfe.fazenda.ms.gov.br/ws/NFeConsultaProtocolo4";
                        case 403:
                            return "https://nfe.fazenda.ms.gov.br/ws/NFeStatusServico4";
                        case 407:
                            return "https://nfe.fazenda.ms.gov.br/ws/CadConsultaCadastro4";
                        case 404:
                            return "https://nfe.fazenda.ms.gov.br/ws/NFeRecepcaoEvento4";
                        case 405:
                            return "https://nfe.fazenda.ms.gov.br/ws/NFeAutorizacao4";
                        case 406:
                            return "https://nfe.fazenda.ms.gov.br/ws/NFeRetAutorizacao4";

                    }
                }
                else
                { // homologação
                    // Test switch on a different host, whose directory name marks the test
                    // environment. There is no 407 case.
                    switch (tipo)
                    {
                        case 1:
                            // Same file as production case 1, under the test host and directory.
                            return "https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeRecepcao2";

                        case 2:
                            return "https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeRetRecepcao2";

                        case 3:
                            return "AAAAAAAAAAAAA";

                        case 4:
                            return "https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeInutilizacao2";

                        case 6:
                            return "https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeConsulta2";

                        case 5:
                            return "https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeStatusServico2";

                        case 7:
                            return "https://homologacao.nfe.ms.gov.br/homologacao/services2/RecepcaoEvento";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            return "AAAAAAAAAAAAAA";
                        // Url Nfe Download
                        case 9:
                            return "AAAAAAAAAAAAAA";
                        case 10: // Recepção da NFC-e sincrona
                            // Test counterpart of production case 10, in the same test directory
                            // as codes 1 to 7.
                            return "https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeAutorizacao";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeRetAutorizacao";
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeInutilizacao2";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeConsulta2";
                        case 14: // Status do serviço da NFC-e
                            return "https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeStatusServico2";
                        case 15: // Consulta Cadastro
                            return "https://homologacao.nfe.ms.gov.br/homologacao/services2/CadConsultaCadastro2";
                        case 16: // Eventos da NFC-e
                            return "https://homologacao.nfe.ms.gov.br/homologacao/services2/RecepcaoEvento";
                        // The 4.00 test entries follow the production directory layout on the test
                        // host, with no 407 case.
                        case 401:
                            return "https://homologacao.nfe.ms.gov.br/ws/NFeInutilizacao4";
                        case 402:
                            return "https://homologacao.nfe.ms.gov.br/ws/NFeConsultaProtocolo4";
                        case 403:
                            return "https://homologacao.nfe.ms.gov.br/ws/NFeStatusServico4";
                        case 404:
                            return "https://homologacao.nfe.ms.gov.br/ws/NFeRecepcaoEvento4";
                        case 405:
                            return "https://homologacao.nfe.ms.gov.br/ws/NFeAutorizacao4";
                        case 406:
                            return "https://homologacao.nfe.ms.gov.br/ws/NFeRetAutorizacao4";
                    }
                }
            }

            // MT block. Its two switches differ in which entries carry the query suffix.
            if (uf.ToUpper().Equals("MT"))
            { // Mato Grosso
                if (ambiente.Equals("1"))
                { // produção
                    // The production case set is 1 to 16 and 401 to 407.
                    switch (tipo)
                    {
                        case 1:
                            // Production addresses here carry the wsdl query suffix, except 8 and
                            // 9.
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeRecepcao2?wsdl";

                        case 2:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeRetRecepcao2?wsdl";

                        case 3:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeCancelamento2?wsdl";

                        case 4:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeInutilizacao2?wsdl";

                        case 5:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeStatusServico2?wsdl";

                        case 6:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeConsulta2?wsdl";

                        case 7:
                            // Event reception shares the versioned directory with codes 1 to 6.
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/RecepcaoEvento?wsdl";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10: // Recepção da NFC-e sincrona
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeAutorizacao?wsdl";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeRetAutorizacao?wsdl";
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeInutilizacao2?wsdl";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeConsulta2?wsdl";
                        case 14: // Status do serviço da NFC-e
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeStatusServico2?wsdl";
                        case 15: // Consulta Cadastro
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/CadConsultaCadastro2?wsdl";
                        case 16: // Eventos da NFC-e
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/RecepcaoEvento?wsdl";
                         // 4.00
                        case 401:
                            // Unlike GO, the 4.00 entries keep the versioned path segment of the
                            // older services.
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeInutilizacao4?wsdl";
                        case 402:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeConsulta4?wsdl";
                        case 403:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeStatusServico4?wsdl";
                        case 407:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/CadConsultaCadastro4?wsdl";
                        // The 404 file name extends the older event name with a 4, rather than
                        // starting with the document-type prefix as in some other blocks.
                        case 404:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/RecepcaoEvento4?wsdl";
                        case 405:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeAutorizacao4?wsdl";
                        case 406:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeRetAutorizacao4?wsdl";

                    }
                }
                else
                { // homologação
                    // Test switch with the same case set as production, including 407.
                    switch (tipo)
                    {
                        case 1:
                            // Cases 1 to 6 here have no wsdl query suffix, while 7, 10 to 16 and
                            // the 4.00 entries carry it. The text is returned unchanged, so both
                            // forms reach callers as written.
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeRecepcao2";

                        case 2:
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeRetRecepcao2";

                        case 3:
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeCancelamento2";

                        case 4:
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeInutilizacao2";

                        case 5:
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeStatusServico2";

                        case 6:
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeConsulta2";

                        case 7:
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/RecepcaoEvento?wsdl";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            // National test host.
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10: // Recepção da NFC-e sincrona
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeAutorizacao?wsdl";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeRetAutorizacao?wsdl";
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeInutilizacao2?wsdl";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeConsulta2?wsdl";
                        case 14: // Status do serviço da NFC-e
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeStatusServico2?wsdl";
                        case 15: // Consulta Cadastro
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/CadConsultaCadastro2?wsdl";
                        case 16: // Eventos da NFC-e
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/RecepcaoEvento?wsdl";
                         // 4.00
                        case 401:
                            // The 4.00 test entries keep the versioned path, as in production, and
                            // carry the suffix.
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeInutilizacao4?wsdl";
                        case 402:
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeConsulta4?wsdl";
                        case 403:
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeStatusServico4?wsdl";
                        case 407:
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/CadConsultaCadastro4?wsdl";
                        case 404:
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/RecepcaoEvento4?wsdl";
                        case 405:
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeAutorizacao4?wsdl";
                        case 406:
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeRetAutorizacao4?wsdl";
                    }
                }
            }

            // PE block. Codes 1 to 16 and the 4.00 entries share one services directory per
            // environment.
            if (uf.ToUpper().Equals("PE"))
            { // Pernanbuco
                if (ambiente.Equals("1"))
                { // produção
                    // The production case set is 1 to 16 and 401 to 407.
                    switch (tipo)
                    {
                        case 1:
                            // 1 to 16 and the 4.00 entries share one services directory on the
                            // state host.
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeRecepcao2";

                        case 2:
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeRetRecepcao2";

                        case 3:
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeCancelamento2";

                        case 4:
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeInutilizacao2";

                        case 6:
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeConsulta2";

                        case 5:
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeStatusServico2";

                        case 7:
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/RecepcaoEvento";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        // Only 10 and 11 carry the wsdl query suffix in this switch; the other
                        // entries have none.
                        case 10: // Recepção da NFC-e sincrona
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeAutorizacao?wsdl";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeRetAutorizacao?wsdl";
                        // 12 to 14 and 16 reuse the strings of 4, 6, 5 and 7. Of the codes in 10
                        // to 16, only 10, 11 and 15 have their own entries.
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeInutilizacao2";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeConsulta2";
                        case 14: // Status do serviço da NFC-e
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeStatusServico2";
                        case 15: // Consulta Cadastro
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/CadConsultaCadastro2";
                        case 16: // Eventos da NFC-e
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/RecepcaoEvento";
                         // 4.00
                        case 401:
                            // The 4.00 file names here start with the document-type prefix, unlike
                            // the older names above.
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NFeInutilizacao4";
                        case 402:
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NFeConsultaProtocolo4";
                        case 403:
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NFeStatusServico4";
                        case 407:
                            return "AAAAAAAAAAAAAAA";
                        case 404:
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NFeRecepcaoEvento4";
                        case 405:
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NFeAutorizacao4";
                        case 406:
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NFeRetAutorizacao4";

                    }
                }
                else
                { // homologação
                    // Test switch on a separate host. It mirrors production's suffix pattern, with
                    // the suffix only on 10 and 11.
                    switch (tipo)
                    {
                        case 1:
                            // Same path as production case 1, under the test host.
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeRecepcao2";

                        case 2:
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeRetRecepcao2";

                        case 3:
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeCancelamento2";

                        case 4:
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeInutilizacao2";

                        case 6:
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeConsulta2";

                        case 5:
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeStatusServico2";

                        case 7:
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/RecepcaoEvento";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            // National test host.
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10: // Recepção da NFC-e sincrona
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeAutorizacao?wsdl";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeRetAutorizacao?wsdl";
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeInutilizacao2";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeConsulta2";
                        case 14: // Status do serviço da NFC-e
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeStatusServico2";
                        case 15: // Consulta Cadastro
                            return "AAAAAAAAAAAA";
                        case 16: // Eventos da NFC-e
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/RecepcaoEvento";
                         // 4.00
                        case 401:
                            // The 4.00 test entries repeat the production file names on the test
                            // host.
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NFeInutilizacao4";
                        case 402:
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NFeConsultaProtocolo4";
                        case 403:
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NFeStatusServico4";
                        case 407:
                            return "AAAAAAAAAAAAAAA";
                        case 404:
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NFeRecepcaoEvento4";
                        case 405:
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NFeAutorizacao4";
                        case 406:
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NFeRetAutorizacao4";
                    }
                }
            }

            // PR block. It uses three different host names within each environment.
            if (uf.ToUpper().Equals("PR"))
            { // Paraná
                if (ambiente.Equals("1"))
                { // produção
                    // The production case set is 1 to 16 and 401 to 407.
                    switch (tipo)
                    {
                        case 1:
                            // Codes 1 to 6 share one host and directory, with the wsdl suffix.
                            return "https://nfe2.fazenda.pr.gov.br/nfe/NFeRecepcao2?wsdl";

                        case 2:
                            return "https://nfe2.fazenda.pr.gov.br/nfe/NFeRetRecepcao2?wsdl";

                        case 3:
                            return "AAAAAAAAAAAAA";

                        case 4:
                            return "https://nfe2.fazenda.pr.gov.br/nfe/NFeInutilizacao2?wsdl";

                        case 6:
                            return "https://nfe2.fazenda.pr.gov.br/nfe/NFeConsulta2?wsdl";

                        case 5:
                            return "https://nfe2.fazenda.pr.gov.br/nfe/NFeStatusServico2?wsdl";

                        // 7 uses a separate events directory on the same host as 1 to 6.
                        case 7:
                            return "https://nfe2.fazenda.pr.gov.br/nfe-evento/NFeRecepcaoEvento?wsdl";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        // 10 to 16 move to a different host name, and 10 to 14 have file names
                        // ending in 3 instead of 2. So, unlike most blocks, 12 to 14 do not repeat
                        // 4, 6 and 5, and 16 does not repeat 7.
                        case 10: // Recepção da NFC-e sincrona
                            return "https://nfe.fazenda.pr.gov.br/nfe/NFeAutorizacao3?wsdl";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://nfe.fazenda.pr.gov.br/nfe/NFeRetAutorizacao3?wsdl";
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://nfe.fazenda.pr.gov.br/nfe/NFeInutilizacao3?wsdl";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://nfe.fazenda.pr.gov.br/nfe/NFeConsulta3?wsdl";
                        case 14: // Status do serviço da NFC-e
                            return "https://nfe.fazenda.pr.gov.br/nfe/NFeStatusServico3?wsdl";
                        // 15 keeps a 2 at the end of its file name, on the same host as 10 to 14.
                        case 15: // Consulta Cadastro
                            return "https://nfe.fazenda.pr.gov.br/nfe/CadConsultaCadastro2?wsdl";
                        case 16: // Eventos da NFC-e
                            return "https://nfe.fazenda.pr.gov.br/nfe/NFeRecepcaoEvento?wsdl";
                         // 4.00
                        case 401:
                            // The 4.00 entries use a third host name, distinct from the two above.
                            return "https://nfe.sefa.pr.gov.br/nfe/NFeInutilizacao4?wsdl";
                        case 402:
                            return "https://nfe.sefa.pr.gov.br/nfe/NFeConsultaProtocolo4?wsdl";
                        case 403:
                            return "https://nfe.sefa.pr.gov.br/nfe/NFeStatusServico4?wsdl";
                        case 407:
                            return "https://nfe.sefa.pr.gov.br/nfe/CadConsultaCadastro4?wsdl";
                        case 404:
                            return "https://nfe.sefa.pr.gov.br/nfe/NFeRecepcaoEvento4?wsdl";
                        case 405:
                            return "https://nfe.sefa.pr.gov.br/nfe/NFeAutorizacao4?wsdl";
                        case 406:
                            return "https://nfe.sefa.pr.gov.br/nfe/NFeRetAutorizacao4?wsdl";
                    }
                }
                else
                { // homologação
                    // Test switch. Its host names follow the same three-way split as production:
                    // one for 1 to 7, one for 10 to 16 and one for the 4.00 entries.
                    switch (tipo)
                    {
                        case 1:
                            // Same path as production case 1, with the first test host.
                            return "https://homologacao.nfe2.fazenda.pr.gov.br/nfe/NFeRecepcao2?wsdl";

                        case 2:
                            return "https://homologacao.nfe2.fazenda.pr.gov.br/nfe/NFeRetRecepcao2?wsdl";

                        case 3:
                            return "AAAAAAAAAAAAA";

                        case 4:
                            return "https://homologacao.nfe2.fazenda.pr.gov.br/nfe/NFeInutilizacao2?wsdl";

                        case 6:
                            return "https://homologacao.nfe2.fazenda.pr.gov.br/nfe/NFeConsulta2?wsdl";

                        case 5:
                            return "https://homologacao.nfe2.fazenda.pr.gov.br/nfe/NFeStatusServico2?wsdl";

                        case 7:
                            return "https://homologacao.nfe2.fazenda.pr.gov.br/nfe-evento/NFeRecepcaoEvento?wsdl";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            // National test host.
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10: // Recepção da NFC-e sincrona
                            // Test counterpart of production case 10, on the second test host with
                            // the same file name.
                            return "https://homologacao.nfe.fazenda.pr.gov.br/nfe/NFeAutorizacao3?wsdl";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://homologacao.nfe.fazenda.pr.gov.br/nfe/NFeRetAutorizacao3?wsdl";
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://homologacao.nfe.fazenda.pr.gov.br/nfe/NFeInutilizacao3?wsdl";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://homologacao.nfe.fazenda.pr.gov.br/nfe/NFeConsulta3?wsdl";
                        case 14: // Status do serviço da NFC-e
                            return "https://homologacao.nfe.fazenda.pr.gov.br/nfe/NFeStatusServico3?wsdl";
                        case 15: // Consulta Cadastro
                            return "https://homologacao.nfe.fazenda.pr.gov.br/nfe/CadConsultaCadastro2?wsdl";
                        case 16: // Eventos da NFC-e
                            return "https://homologacao.nfe.fazenda.pr.gov.br/nfe/NFeRecepcaoEvento?wsdl";
                        // 4.00

                        case 401:
                            // The 4.00 test entries carry no wsdl suffix, while the production
                            // 4.00 entries do.
                            return "https://homologacao.nfe.sefa.pr.gov.br/nfe/NFeInutilizacao4";
                        case 402:
                            return "https://homologacao.nfe.sefa.pr.gov.br/nfe/NFeConsultaProtocolo4";
                        case 403:
                            return "https://homologacao.nfe.sefa.pr.gov.br/nfe/NFeStatusServico4";
                        case 407:
                            return "https://homologacao.nfe.sefa.pr.gov.br/nfe/CadConsultaCadastro4";
                        case 404:
                            return "https://homologacao.nfe.sefa.pr.gov.br/nfe/NFeRecepcaoEvento4";
                        case 405:
                            return "https://homologacao.nfe.sefa.pr.gov.br/nfe/NFeAutorizacao4";
                        case 406:
                            return "https://homologacao.nfe.sefa.pr.gov.br/nfe/NFeRetAutorizacao4";
                    }
                }
            }

            // RS block. Several of its services use different host names within the same
            // environment.
            if (uf.ToUpper().Equals("RS"))
            { // Rio Grande do Sul
                if (ambiente.Equals("1"))
                { // produção
                    // The production case set is 1 to 16 and 401 to 407.
                    switch (tipo)
                    {
                        case 1:
                            // Each older service sits in its own lower-case directory on the state
                            // host.
                            return "https://nfe.sefaz.rs.gov.br/ws/nferecepcao/NfeRecepcao2.asmx";

                        case 2:
                            return "https://nfe.sefaz.rs.gov.br/ws/nferetrecepcao/NfeRetRecepcao2.asmx";

                        case 3:
                            return "https://nfe.sefaz.rs.gov.br/ws/nfecancelamento/NfeCancelamento2.asmx";

                        case 4:
                            return "https://nfe.sefaz.rs.gov.br/ws/nfeinutilizacao/NfeInutilizacao2.asmx";

                        case 6:
                            return "https://nfe.sefaz.rs.gov.br/ws/nfeconsulta/NfeConsulta2.asmx";

                        case 5:
                            return "https://nfe.sefaz.rs.gov.br/ws/nfestatusservico/NfeStatusServico2.asmx";

                        case 7:
                            return "https://nfe.sefaz.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            // In production, this is the one state block whose 8 and 9 stay on the
                            // state host instead of the national one.
                            return "https://nfe.sefaz.rs.gov.br/ws/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://nfe.sefaz.rs.gov.br/ws/NfeDownloadNF/NfeDownloadNF.asmx";
                        // 10 to 16 and the 4.00 entries use a host name different from the one
                        // used by 1 to 9.
                        case 10: // Recepção da NFC-e sincrona
                            return "https://nfe.sefazrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://nfe.sefazrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx";
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://nfe.sefazrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://nfe.sefazrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx";
                        case 14: // Status do serviço da NFC-e
                            return "https://nfe.sefazrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx";
                        // 15 and, below, 407 use a separate register host.
                        case 15: // Consulta Cadastro
                            return "https://cad.sefazrs.rs.gov.br/ws/cadconsultacadastro/cadconsultacadastro2.asmx";
                        case 16: // Eventos da NFC-e
                            return "https://nfe.sefazrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                         // 4.00
                        case 401:
                            // The 4.00 entries reuse the directories of the matching services in
                            // 10 to 16, with a 4 in the file name.
                            return "https://nfe.sefazrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao4.asmx";
                        case 402:
                            return "https://nfe.sefazrs.rs.gov.br/ws/NfeConsulta/NfeConsulta4.asmx";
                        case 403:
                            return "https://nfe.sefazrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico4.asmx";
                        case 407:
                            return "https://cad.sefazrs.rs.gov.br/ws/cadconsultacadastro/cadconsultacadastro4.asmx";
                        case 404:
                            return "https://nfe.sefazrs.rs.gov.br/ws/recepcaoevento/recepcaoevento4.asmx";
                        case 405:
                            return "https://nfe.sefazrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao4.asmx";
                        case 406:
                            return "https://nfe.sefazrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao4.asmx";

                    }
                }
                else
                { // homologação
                    // Test switch. It has no 407 case, so 407 in test mode falls through to the
                    // fallback.
                    switch (tipo)
                    {
                        case 1:
                            // Same path as production case 1, on the state test host.
                            return "https://homologacao.nfe.sefaz.rs.gov.br/ws/nferecepcao/NfeRecepcao2.asmx";

                        case 2:
                            return "https://homologacao.nfe.sefaz.rs.gov.br/ws/nferetrecepcao/NfeRetRecepcao2.asmx";

                        case 3:
                            return "https://homologacao.nfe.sefaz.rs.gov.br/ws/nfecancelamento/NfeCancelamento2.asmx";

                        case 4:
                            return "https://homologacao.nfe.sefaz.rs.gov.br/ws/nfeinutilizacao/NfeInutilizacao2.asmx";

                        case 6:
                            return "https://homologacao.nfe.sefaz.rs.gov.br/ws/nfeconsulta/NfeConsulta2.asmx";

                        case 5:
                            return "https://homologacao.nfe.sefaz.rs.gov.br/ws/nfestatusservico/NfeStatusServico2.asmx";

                        case 7:
                            return "https://homologacao.nfe.sefaz.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            return "https://homologacao.nfe.sefaz.rs.gov.br/ws/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://homologacao.nfe.sefaz.rs.gov.br/ws/NfeDownloadNF/NfeDownloadNF.asmx";
                        // 10, 12 to 14 and 16 use one test host, while 11 below uses another host
                        // name. So in test mode the authorization pair does not share a host.
                        case 10: // Recepção da NFC-e sincrona
                            return "https://nfe-homologacao.sefazrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx";
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://nfe-homologacao.sefazrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://nfe-homologacao.sefazrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx";
                        case 14: // Status do serviço da NFC-e
                            return "https://nfe-homologacao.sefazrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx";
                        // This string is the same as production case 15, so register queries go to
                        // the same address in both environments.
                        case 15: // Consulta Cadastro
                            return "https://cad.sefazrs.rs.gov.br/ws/cadconsultacadastro/cadconsultacadastro2.asmx";
                        case 16: // Eventos da NFC-e
                            return "https://nfe-homologacao.sefazrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                         // 4.00
                        case 401:
                            // The 4.00 test entries mirror the production directories on the test
                            // host.
                            return "https://nfe-homologacao.sefazrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao4.asmx";
                        case 402:
                            return "https://nfe-homologacao.sefazrs.rs.gov.br/ws/NfeConsulta/NfeConsulta4.asmx";
                        case 403:
                            return "https://nfe-homologacao.sefazrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico4.asmx";
                        case 404:
                            return "https://nfe-homologacao.sefazrs.rs.gov.br/ws/recepcaoevento/recepcaoevento4.asmx";
                        case 405:
                            return "https://nfe-homologacao.sefazrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao4.asmx";
                        case 406:
                            return "https://nfe-homologacao.sefazrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao4.asmx";
                    }
                }
            }

            // SP block. It has two directory layouts in each environment.
            if (uf.ToUpper().Equals("SP"))
            { // São Paulo
                if (ambiente.Equals("1"))
                { // produção
                    // The production case set is 1 to 16 and 401 to 407.
                    switch (tipo)
                    {
                        case 1:
                            // Codes 1 to 6 share a services directory with lower-case file names.
                            return "https://nfe.fazenda.sp.gov.br/nfeweb/services/nferecepcao2.asmx";

                        case 2:
                            return "https://nfe.fazenda.sp.gov.br/nfeweb/services/nferetrecepcao2.asmx";

                        case 3:
                            return "https://nfe.fazenda.sp.gov.br/nfeweb/services/nfecancelamento2.asmx";

                        case 4:
                            return "https://nfe.fazenda.sp.gov.br/nfeweb/services/nfeinutilizacao2.asmx";

                        case 6:
                            return "https://nfe.fazenda.sp.gov.br/nfeweb/services/nfeconsulta2.asmx";

                        case 5:
                            return "https://nfe.fazenda.sp.gov.br/nfeweb/services/nfestatusservico2.asmx";

                        // 7 lives in a separate events directory.
                        case 7:
                            return "https://nfe.fazenda.sp.gov.br/eventosWEB/services/RecepcaoEvento.asmx";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        // 10 to 16 and the 4.00 entries share a single shorter directory on the
                        // same host.
                        case 10: // Recepção da NFC-e sincrona
                            return "https://nfe.fazenda.sp.gov.br/ws/nfeautorizacao.asmx";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://nfe.fazenda.sp.gov.br/ws/nferetautorizacao.asmx";
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://nfe.fazenda.sp.gov.br/ws/nfeinutilizacao2.asmx";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://nfe.fazenda.sp.gov.br/ws/nfeconsulta2.asmx";
                        case 14: // Status do serviço da NFC-e
                            return "https://nfe.fazenda.sp.gov.br/ws/nfestatusservico2.asmx";
                        case 15: // Consulta Cadastro
                            return "https://nfe.fazenda.sp.gov.br/ws/cadconsultacadastro2.asmx";
                        case 16: // Eventos da NFC-e
                            return "https://nfe.fazenda.sp.gov.br/ws/recepcaoevento.asmx";
                         // 4.00
                        case 401:
                            // The 4.00 file names are all lower case, in the same directory as
                            // codes 10 to 16.
                            return "https://nfe.fazenda.sp.gov.br/ws/nfeinutilizacao4.asmx";
                        case 402:
                            return "https://nfe.fazenda.sp.gov.br/ws/nfeconsultaprotocolo4.asmx";
                        case 403:
                            return "https://nfe.fazenda.sp.gov.br/ws/nfestatusservico4.asmx";
                        case 407:
                            return "https://nfe.fazenda.sp.gov.br/ws/cadconsultacadastro4.asmx";
                        case 404:
                            return "https://nfe.fazenda.sp.gov.br/ws/nferecepcaoevento4.asmx";
                        case 405:
                            return "https://nfe.fazenda.sp.gov.br/ws/nfeautorizacao4.asmx";
                        case 406:
                            return "https://nfe.fazenda.sp.gov.br/ws/nferetautorizacao4.asmx";

                    }
                }
                else
                { // homologação
                    // Test switch with the same case set as production, including 407, on the test
                    // host.
                    switch (tipo)
                    {
                        case 1:
                            // Same path as production case 1, under the test host.
                            return "https://homologacao.nfe.fazenda.sp.gov.br/nfeweb/services/nferecepcao2.asmx";

                        case 2:
                            return "https://homologacao.nfe.fazenda.sp.gov.br/nfeweb/services/nferetrecepcao2.asmx";

                        case 3:
                            return "https://homologacao.nfe.fazenda.sp.gov.br/nfeweb/services/nfecancelamento2.asmx";

                        case 4:
                            return "https://homologacao.nfe.fazenda.sp.gov.br/nfeweb/services/nfeinutilizacao2.asmx";

                        case 6:
                            return "https://homologacao.nfe.fazenda.sp.gov.br/nfeweb/services/nfeconsulta2.asmx";

                        case 5:
                            return "https://homologacao.nfe.fazenda.sp.gov.br/nfeweb/services/nfestatusservico2.asmx";

                        case 7:
                            return "https://homologacao.nfe.fazenda.sp.gov.br/eventosWEB/services/RecepcaoEvento.asmx";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10: // Recepção da NFC-e sincrona
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/nfeautorizacao.asmx";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/nferetautorizacao.asmx";
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/nfeinutilizacao2.asmx";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/nfeconsulta2.asmx";
                        case 14: // Status do serviço da NFC-e
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/nfestatusservico2.asmx";
                        case 15: // Consulta Cadastro
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/cadconsultacadastro2.asmx";
                        case 16: // Eventos da NFC-e
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/recepcaoevento.asmx";
                         // 4.00
                        case 401:
                            // The 4.00 test entries repeat the production file names.
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/nfeinutilizacao4.asmx";
                        case 402:
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/nfeconsultaprotocolo4.asmx";
                        case 403:
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/nfestatusservico4.asmx";
                        case 407:
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/cadconsultacadastro4.asmx";
                        case 404:
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/nferecepcaoevento4.asmx";
                        case 405:
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/nfeautorizacao4.asmx";
                        case 406:
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/nferetautorizacao4.asmx";
                    }
                }
            }
            // Shared group. uf is upper-cased for each of the sixteen comparisons, so "pa" or "Ce"
            // matches. All of these codes get identical addresses, and the order of the list has
            // no effect on the result.
            if (uf.ToUpper().Equals("AC") || uf.ToUpper().Equals("AL") || uf.ToUpper().Equals("AP") || uf.ToUpper().Equals("DF") || uf.ToUpper().Equals("ES") || uf.ToUpper().Equals("PB") || uf.ToUpper().Equals("PI") || uf.ToUpper().Equals("RJ") || uf.ToUpper().Equals("RN") || uf.ToUpper().Equals("RO") || uf.ToUpper().Equals("RR") || uf.ToUpper().Equals("SC") || uf.ToUpper().Equals("SE") || uf.ToUpper().Equals("TO") || uf.ToUpper().Equals("PA") || uf.ToUpper().Equals("CE"))
            { // Svrs
                // Production requires exactly "1", as in the state blocks.
                if (ambiente.Equals("1"))
                { // produção
                    // The production case set is 1 to 16 and 401 to 407.
                    switch (tipo)
                    {
                        case 1:
                            // 1 to 7 use one host name, and 10 to 16 and the 4.00 entries use
                            // another; 15 and 407 use a register host.
                            return "https://nfe.sefazvirtual.rs.gov.br/ws/nferecepcao/NfeRecepcao2.asmx";

                        case 2:
                            return "https://nfe.sefazvirtual.rs.gov.br/ws/nferetrecepcao/NfeRetRecepcao2.asmx";

                        case 3:
                            return "https://nfe.sefazvirtual.rs.gov.br/ws/nfecancelamento/NfeCancelamento2.asmx";

                        case 4:
                            return "https://nfe.sefazvirtual.rs.gov.br/ws/nfeinutilizacao/NfeInutilizacao2.asmx";

                        case 6:
                            return "https://nfe.sefazvirtual.rs.gov.br/ws/nfeconsulta/NfeConsulta2.asmx";

                        case 5:
                            return "https://nfe.sefazvirtual.rs.gov.br/ws/nfestatusservico/NfeStatusServico2.asmx";

                        case 7:
                            return "https://nfe.sefazvirtual.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        // Codes 10 to 16 use the second host name, with each service in its own
                        // directory.
                        case 10: // Recepção da NFC-e sincrona
                            return "https://nfe.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://nfe.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx";
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://nfe.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://nfe.svrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx";
                        case 14: // Status do serviço da NFC-e
                            return "https://nfe.svrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx";
                        // Register host, shared with case 407 below.
                        case 15: // Consulta Cadastro
                            return "https://cad.svrs.rs.gov.br/ws/cadconsultacadastro/cadconsultacadastro2.asmx";
                        case 16: // Eventos da NFC-e
                            return "https://nfe.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                         // 4.00
                        case 401:
                            // The 4.00 entries reuse the directories of 10 to 16, with a 4 in the
                            // file name.
                            return "https://nfe.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao4.asmx";
                        case 402:
                            return "https://nfe.svrs.rs.gov.br/ws/NfeConsulta/NfeConsulta4.asmx";
                        case 403:
                            return "https://nfe.svrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico4.asmx";
                        case 407:
                            return "https://cad.svrs.rs.gov.br/ws/cadconsultacadastro/cadconsultacadastro4.asmx";
                        case 404:
                            return "https://nfe.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento4.asmx";
                        case 405:
                            return "https://nfe.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao4.asmx";
                        case 406:
                            return "https://nfe.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao4.asmx";

                    }
                }
                else
                { // homologação
                    // Test switch. It has no 407 case, so 407 in test mode falls through to the
                    // fallback.
                    switch (tipo)
                    {
                        case 1:
                            // Same path as production case 1, under the test host.
                            return "https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/nferecepcao/NfeRecepcao2.asmx";

                        case 2:
                            return "https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/nferetrecepcao/NfeRetRecepcao2.asmx";

                        case 3:
                            return "https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/nfecancelamento/NfeCancelamento2.asmx";

                        case 4:
                            return "https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/nfeinutilizacao/NfeInutilizacao2.asmx";

                        case 6:
                            return "https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/nfeconsulta/NfeConsulta2.asmx";

                        case 5:
                            return "https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/nfestatusservico/NfeStatusServico2.asmx";

                        case 7:
                            return "https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10: // Recepção da NFC-e sincrona
                            return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx";
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://nfe-homologacao.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx";
                        case 14: // Status do serviço da NFC-e
                            return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx";
                        // Same string as production case 15, so this register query does not
                        // change with the environment.
                        case 15: // Consulta Cadastro
                            return "https://cad.svrs.rs.gov.br/ws/cadconsultacadastro/cadconsultacadastro2.asmx";
                        case 16: // Eventos da NFC-e
                            return "https://nfe-homologacao.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                         // 4.00
                        case 401:
                            // The 4.00 test entries mirror the production directories on the test
                            // host.
                            return "https://nfe-homologacao.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao4.asmx";
                        case 402:
                            return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeConsulta/NfeConsulta4.asmx";
                        case 403:
                            return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico4.asmx";
                        case 404:
                            return "https://nfe-homologacao.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento4.asmx";
                        case 405:
                            return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao4.asmx";
                        case 406:
                            return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao4.asmx";
                    }
                }
            }

            // MA is checked separately from the shared group above and gets its own set of
            // addresses.
            if (uf.ToUpper().Equals("MA"))
            {
                if (ambiente.Equals("1"))
                { // Produção

                    // The production case set is 1 to 16 and 401 to 407.
                    switch (tipo)
                    {
                        case 1:
                            // Each service has a directory and a file with the same name on a
                            // single host.
                            return "https://www.sefazvirtual.fazenda.gov.br/NfeRecepcao2/NfeRecepcao2.asmx";

                        case 2:
                            return "https://www.sefazvirtual.fazenda.gov.br/NFeRetRecepcao2/NFeRetRecepcao2.asmx";

                        case 3:
                            return "https://www.sefazvirtual.fazenda.gov.br/NFeCancelamento2/NFeCancelamento2.asmx";

                        case 4:
                            return "https://www.sefazvirtual.fazenda.gov.br/NFeInutilizacao2/NFeInutilizacao2.asmx";

                        // 6 and 13 name the same service with different letter case in the path,
                        // so the two strings differ.
                        case 6:
                            return "https://www.sefazvirtual.fazenda.gov.br/nfeconsulta2/nfeconsulta2.asmx";

                        case 5:
                            return "https://www.sefazvirtual.fazenda.gov.br/NFeStatusServico2/NFeStatusServico2.asmx";

                        case 7:
                            return "https://www.sefazvirtual.fazenda.gov.br/RecepcaoEvento/RecepcaoEvento.asmx";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        // Codes 10 to 16 stay on the same host as 1 to 7.
                        case 10: // Recepção da NFC-e sincrona
                            return "https://www.sefazvirtual.fazenda.gov.br/NfeAutorizacao/NfeAutorizacao.asmx";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://www.sefazvirtual.fazenda.gov.br/NfeRetAutorizacao/NfeRetAutorizacao.asmx";
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://www.sefazvirtual.fazenda.gov.br/NfeInutilizacao2/NfeInutilizacao2.asmx";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://www.sefazvirtual.fazenda.gov.br/NfeConsulta2/NfeConsulta2.asmx";
                        case 14: // Status do serviço da NFC-e
                            return "https://www.sefazvirtual.fazenda.gov.br/NfeStatusServico2/NfeStatusServico2.asmx";
                        case 15: // Consulta Cadastro
                            return "AAAAAAAAAAAA";
                        case 16: // Eventos da NFC-e
                            return "https://www.sefazvirtual.fazenda.gov.br/RecepcaoEvento/RecepcaoEvento.asmx";
                         // 4.00
                        case 401:
                            // The 4.00 production entries stay on the same host as 1 to 16, each
                            // in its own directory.
                            return "https://www.sefazvirtual.fazenda.gov.br/NFeInutilizacao4/NFeInutilizacao4.asmx";
                        case 402:
                            return "https://www.sefazvirtual.fazenda.gov.br/NFeConsultaProtocolo4/NFeConsultaProtocolo4.asmx";
                        case 403:
                            return "https://www.sefazvirtual.fazenda.gov.br/NFeStatusServico4/NFeStatusServico4.asmx";
                        case 407:
                            return "AAAAAAAAAAAAAAA";
                        case 404:
                            return "https://www.sefazvirtual.fazenda.gov.br/NFeRecepcaoEvento4/NFeRecepcaoEvento4.asmx";
                        case 405:
                            return "https://www.sefazvirtual.fazenda.gov.br/NFeAutorizacao4/NFeAutorizacao4.asmx";
                        case 406:
                            return "https://www.sefazvirtual.fazenda.gov.br/NFeRetAutorizacao4/NFeRetAutorizacao4.asmx";

                    }
                }
                else { // Homologação
                    // Test switch for MA.
                    switch (tipo)
                    {
                        case 1:
                            // Same path as production case 1, under the test host name.
                            return "https://hom.sefazvirtual.fazenda.gov.br/NfeRecepcao2/NfeRecepcao2.asmx";

                        case 2:
                            return "https://hom.sefazvirtual.fazenda.gov.br/NFeRetRecepcao2/NFeRetRecepcao2.asmx";

                        case 3:
                            return "https://hom.sefazvirtual.fazenda.gov.br/NFeCancelamento2/NFeCancelamento2.asmx";

                        case 4:
                            return "https://hom.sefazvirtual.fazenda.gov.br/NFeInutilizacao2/NFeInutilizacao2.asmx";

                        case 6:
                            return "https://hom.sefazvirtual.fazenda.gov.br/nfeconsulta2/nfeconsulta2.asmx";

                        case 5:
                            return "https://hom.sefazvirtual.fazenda.gov.br/NFeStatusServico2/NFeStatusServico2.asmx";

                        case 7:
                            return "https://hom.sefazvirtual.fazenda.gov.br/RecepcaoEvento/RecepcaoEvento.asmx";
                        // Url Nfe Consulta Destinadas
                        case 8:
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        // Url Nfe Download
                        case 9:
                            return "https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10: // Recepção da NFC-e sincrona
                            return "https://hom.sefazvirtual.fazenda.gov.br/NfeAutorizacao/NfeAutorizacao.asmx";
                        case 11: // Retorno da Autorização da NFC-e
                            return "https://hom.sefazvirtual.fazenda.gov.br/NfeRetAutorizacao/NfeRetAutorizacao.asmx";
                        case 12: // Inutilização de numeração da NFC-e
                            return "https://hom.sefazvirtual.fazenda.gov.br/NfeInutilizacao2/NfeInutilizacao2.asmx";
                        case 13: // Consulta protocolo de autorização da NFC-e
                            return "https://hom.sefazvirtual.fazenda.gov.br/NfeConsulta2/NfeConsulta2.asmx";
                        case 14: // Status do serviço da NFC-e
                            return "https://hom.sefazvirtual.fazenda.gov.br/NfeStatusServico2/NfeStatusServico2.asmx";
                        case 15: // Consulta Cadastro
                            return "AAAAAAAAAAAA";
                        case 16: // Eventos da NFC-e
                            return "https://hom.sefazvirtual.fazenda.gov.br/RecepcaoEvento/RecepcaoEvento.asmx";
                         // 4.00
                        case 402:
                            return "https://hom.svc.fazenda.gov.br/NFeConsultaProtocolo4/NFeConsultaProtocolo4.asmx";
                        case 403:
                            return "https://hom.svc.fazenda.gov.br/NFeStatusServico4/NFeStatusServico4.asmx";
                        case 404:
                            return "https://hom.svc.fazenda.gov.br/NFeRecepcaoEvento4/NFeRecepcaoEvento4.asmx";
                        case 405:
                            return "https://hom.svc.fazenda.gov.br/NFeAutorizacao4/NFeAutorizacao4.asmx";
                        case 406:
                            return "https://hom.svc.fazenda.gov.br/NFeRetAutorizacao4/NFeRetAutorizacao4.asmx";
                    }
                }
            }


            // Reached when uf matches no block, when the chosen switch has no case for tipo, or
            // after the MG test 404 break. The result is plain text, not null and not an
            // exception, so callers must compare against this exact string to detect a miss.
            return "Não encontrada";
        }
    }
}
