/*
 * Looks up a web-service address from three inputs: a two-letter state code, an environment flag
 * and a numeric service type. Each combination maps to one hard-coded string. Control passes
 * through a chain of independent if blocks, one per state code or group of codes. Inside the
 * matching block, the environment flag picks one of two switch statements on the service type, and
 * a matching case returns at once. A type with no case breaks out of its switch, every later block
 * fails its code test, and the method ends with a fixed not-found text. The method keeps no data
 * of its own between calls.
 */
using System;

namespace BraroLio
{
    /// <summary>
    /// Holds only the static lookup below and declares no fields, so callers use
    /// WebAddr2.getAddrWWW2 directly and never need an instance.
    /// </summary>
    class WebAddr2
    {
        /// <summary>
        /// ambiente selects the production switch only when it is exactly "1"; any other non-null
        /// string selects the homologation switch. uf is a state code matched after upper-casing.
        /// tipo picks the service, and every switch in this method has cases 1 through 16. The
        /// result is never null: a case literal, or "Não encontrada" when nothing matches. Example:
        /// ("1", "sp", 5) upper-cases "sp" to "SP", fails every test before the SP block, takes the
        /// production switch and returns its case 5 string.
        /// </summary>
        public static string getAddrWWW2(string ambiente, string uf, int tipo)
        {
            // Configs.getConfs runs on every call, before uf is examined. Any exception it raises
            // reaches the caller even when uf would have matched no block.
            Configs conf1 = Configs.getConfs();

            // Every block uses the same test: uf is upper-cased with the current culture, then
            // compared with ordinal equality. "am", "Am" and "AM" all match; " AM" and "AM " do
            // not, because nothing trims. A null uf throws NullReferenceException here, before any
            // block runs. The blocks test distinct codes, so at most one block is entered, and
            // moving blocks around changes no result.
            if (uf.ToUpper().Equals("AM")) 
            {
                #region AM
                // Only the exact string "1" selects production. The comparison is ordinal and
                // case-sensitive, so "2", "01", " 1", the empty string and any other text all fall
                // to the homologation switch. A null ambiente throws NullReferenceException, but
                // only after uf has matched a block. With an unknown uf, ambiente is never read,
                // so a null there still yields the not-found text.
                if (ambiente.Equals("1")) //producao
                {
                    // Cases 1 to 7 form one group and 10 to 16 another. In this switch, cases 12,
                    // 13, 14 and 16 return exactly the same strings as 4, 6, 5 and 7. Each pair is
                    // two separate literals, so editing one case of a pair leaves its twin
                    // unchanged.
                    switch (tipo)
                    {
                        // Every case ends in return, so no case falls through into the next. The
                        // first label whose value equals tipo decides the whole result of the
                        // call.
                        case 1:
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeRecepcao2";
                        case 2:
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeRetRecepcao2";
                        case 3:
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeCancelamento2";
                        case 4:
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeInutilizacao2";
                        // Labels 6 and 5 appear out of numeric order here and in several later
                        // switches. A C# switch selects by value, not by position, so reordering
                        // these labels never changes what is returned.
                        case 6:
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeConsulta2";
                        case 5:
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeStatusServico2";
                        case 7:
                            return "https://nfe.sefaz.am.gov.br/services2/services/RecepcaoEvento";
                        // Cases 8 and 9 return addresses outside this state's own host. The same
                        // two production strings recur unchanged in the production switch of
                        // almost every other block, so updating one of them means editing each
                        // block that repeats it.
                        case 8:
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        // Cases 10 and 11 have no counterpart among 1 to 7. Their strings appear
                        // only here within the AM production switch, as does case 15.
                        case 10:
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeAutorizacao";
                        case 11:
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeRetAutorizacao";
                        case 12:
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeInutilizacao2";
                        case 13:
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeConsulta2";
                        case 14:
                            return "https://nfe.sefaz.am.gov.br/services2/services/NfeStatusServico2";
                        case 15:
                            return "https://nfe.sefaz.am.gov.br/services2/services/cadconsultacadastro2";
                        case 16:
                            return "https://nfe.sefaz.am.gov.br/services2/services/RecepcaoEvento";
                        // An unmatched tipo (0, a negative value, or anything above 16) leaves the
                        // switch through this break. The else branch is skipped because the if
                        // branch ran, control leaves the AM block, and every later uf test fails.
                        // Example: ("1", "AM", 17) passes this break and ends at the final
                        // not-found return.
                        default:
                            break;
                    }
                }
                else //homologacao
                {
                    // Mirrors the production switch case for case: the same sixteen labels and the
                    // same path after the host, with only the host changed. Cases 8 and 9 use the
                    // homologation forms of the shared strings. Example: ("2", "am", 13) reaches
                    // here because "2" is not "1", and returns the same text as case 6 of this
                    // switch.
                    switch (tipo)
                    {
                        case 1:
                            // Any ambiente other than "1" lands in this switch, so a call such as
                            // ("", "AM", 1) returns this string rather than the not-found text.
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
                        case 8:
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeAutorizacao";
                        case 11:
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeRetAutorizacao";
                        case 12:
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeInutilizacao2";
                        case 13:
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeConsulta2";
                        case 14:
                            return "https://homnfe.sefaz.am.gov.br/services2/services/NfeStatusServico2";
                        case 15:
                            return "https://homnfe.sefaz.am.gov.br/services2/services/cadconsultacadastro2";
                        case 16:
                            return "https://homnfe.sefaz.am.gov.br/services2/services/RecepcaoEvento";
                        default:
                            break;
                    }
                }
                #endregion
            }
            // Unlike AM, BA does not return identical strings for the paired cases. Cases 12, 13
            // and 14 use per-service directories whose names lack the trailing 2, while case 15
            // shares the directory of cases 1 to 6. Every own-host address in both BA switches
            // ends in .asmx.
            if (uf.ToUpper().Equals("BA")) //<!-- BAHIA -->
            {
                #region BA
                if (ambiente.Equals("1")) //producao
                {
                    switch (tipo)
                    {
                        case 1:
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
                            return "https://nfe.sefaz.ba.gov.br/webservices/sre/RecepcaoEvento.asmx";
                        case 8:
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            // Cases 10 and 11 each sit in a directory named after the service.
                            // This layout is shared by 12, 13 and 14 but not by 1 to 7, so the two
                            // groups cannot be derived from one another by a single text change.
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
                            return "https://nfe.sefaz.ba.gov.br/webservices/nfenw/CadConsultaCadastro2.asmx";
                        // Case 16 differs from case 7 only in the letter case of its final path
                        // segment. The two literals are distinct strings, so any code comparing
                        // returned addresses as text treats them as different.
                        case 16:
                            return "https://nfe.sefaz.ba.gov.br/webservices/sre/recepcaoevento.asmx";
                        default:
                            break;
                    }
                }
                else //homologacao
                {
                    // Keeps the same labels and paths as the BA production switch with only the
                    // host swapped, and uses the homologation forms of the shared strings for 8
                    // and 9. Because the two switches line up case for case, an edit to one can be
                    // checked against the other.
                    switch (tipo)
                    {
                        case 1:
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
                        case 8:
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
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
                        default:
                            break;
                    }
                }
                #endregion
            }
            // In both CE switches, cases 10 to 16 end with a "?wsdl" query and cases 1 to 7 do
            // not. So case 12 differs from 4, 13 from 6, 14 from 5 and 16 from 7 only by that
            // suffix. The suffix is returned as part of the text; nothing here adds or removes it.
            if (uf.ToUpper().Equals("CE")) //<!-- CEARA -->
            {
                #region CE
                if (ambiente.Equals("1")) //producao
                {
                    switch (tipo)
                    {
                        case 1:                            
                            return "https://nfe.sefaz.ce.gov.br/nfe2/services/NfeRecepcao2";
                        case 2:
                            return "https://nfe.sefaz.ce.gov.br/nfe2/services/NfeRetRecepcao2";
                        case 3:
                            return "https://nfe.sefaz.ce.gov.br/nfe2/services/NfeCancelamento2";
                        case 4:
                            return "https://nfe.sefaz.ce.gov.br/nfe2/services/NfeInutilizacao2";
                        case 6:
                            return "https://nfe.sefaz.ce.gov.br/nfe2/services/NfeConsulta2";
                        case 5:
                            return "https://nfe.sefaz.ce.gov.br/nfe2/services/NfeStatusServico2";
                        case 7:
                            return "https://nfe.sefaz.ce.gov.br/nfe2/services/RecepcaoEvento";
                        case 8:
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            // The query suffix is part of this literal. A caller that appends its
                            // own suffix to a case 10 result for CE ends up with it twice; for
                            // cases 1 to 7 it does not.
                            return "https://nfe.sefaz.ce.gov.br/nfe2/services/NfeAutorizacao?wsdl";
                        case 11:
                            return "https://nfe.sefaz.ce.gov.br/nfe2/services/NfeRetAutorizacao?wsdl";
                        case 12:
                            return "https://nfe.sefaz.ce.gov.br/nfe2/services/NfeInutilizacao2?wsdl";
                        case 13:
                            return "https://nfe.sefaz.ce.gov.br/nfe2/services/NfeConsulta2?wsdl";
                        case 14:
                            return "https://nfe.sefaz.ce.gov.br/nfe2/services/NfeStatusServico2?wsdl";
                        case 15:
                            return "https://nfe.sefaz.ce.gov.br/nfe2/services/CadConsultaCadastro2?wsdl";
                        case 16:
                            return "https://nfe.sefaz.ce.gov.br/nfe2/services/RecepcaoEvento?wsdl";
                        default:
                            break;
                    }
                }
                else //homologacao
                {
                    // Follows the production pattern on the homologation host, including the
                    // suffix on 10 to 16 only. The blank line after case 8 has no effect on the
                    // switch.
                    switch (tipo)
                    {
                        case 1:
                            return "https://nfeh.sefaz.ce.gov.br/nfe2/services/NfeRecepcao2";
                        case 2:
                            return "https://nfeh.sefaz.ce.gov.br/nfe2/services/NfeRetRecepcao2";
                        case 3:
                            return "https://nfeh.sefaz.ce.gov.br/nfe2/services/NfeCancelamento2";
                        case 4:
                            return "https://nfeh.sefaz.ce.gov.br/nfe2/services/NfeInutilizacao2";
                        case 6:
                            return "https://nfeh.sefaz.ce.gov.br/nfe2/services/NfeConsulta2";
                        case 5:
                            return "https://nfeh.sefaz.ce.gov.br/nfe2/services/NfeStatusServico2";
                        case 7:
                            return "https://nfeh.sefaz.ce.gov.br/nfe2/services/RecepcaoEvento";
                        case 8:
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";

                        case 9:
                            return "https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            return "https://nfeh.sefaz.ce.gov.br/nfe2/services/NfeAutorizacao?wsdl";
                        case 11:
                            return "https://nfeh.sefaz.ce.gov.br/nfe2/services/NfeRetAutorizacao?wsdl";
                        case 12:
                            return "https://nfeh.sefaz.ce.gov.br/nfe2/services/NfeInutilizacao2?wsdl";
                        case 13:
                            return "https://nfeh.sefaz.ce.gov.br/nfe2/services/NfeConsulta2?wsdl";
                        case 14:
                            return "https://nfeh.sefaz.ce.gov.br/nfe2/services/NfeStatusServico2?wsdl";
                        case 15:
                            return "https://nfeh.sefaz.ce.gov.br/nfe2/services/CadConsultaCadastro2?wsdl";
                        case 16:
                            return "https://nfeh.sefaz.ce.gov.br/nfe2/services/RecepcaoEvento?wsdl";
                        default:
                            break;
                    }
                    #endregion
                }
            }
            // Every GO own-host address, in both environments, ends with "?wsdl". The paired cases
            // return identical strings: 12 equals 4, 13 equals 6, 14 equals 5 and 16 equals 7.
            // Only 8 and 9 leave the GO host, using the shared strings.
            if (uf.ToUpper().Equals("GO")) //<!-- GOIAS 15/04/2010-->
            {
                #region GO
                if (ambiente.Equals("1")) //producao
                {
                    switch (tipo)
                    {
                        case 1:
                            // Example: ("1", "go", 1) upper-cases to "GO", fails the AM, BA and CE
                            // tests, matches here and returns this string with its suffix.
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
                        case 8:
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeAutorizacao?wsdl";
                        case 11:
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeRetAutorizacao?wsdl";
                        case 12:
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeInutilizacao2?wsdl";
                        case 13:
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeConsulta2?wsdl";
                        case 14:
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeStatusServico2?wsdl";
                        case 15:
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/CadConsultaCadastro2?wsdl";
                        case 16:
                            return "https://nfe.sefaz.go.gov.br/nfe/services/v2/RecepcaoEvento?wsdl";
                        default:
                            break;
                    }
                }
                else //homologacao
                {
                    // Same paths and suffixes as the GO production switch under the homologation
                    // host. A call with ambiente "0" reaches here because only "1" means
                    // production.
                    switch (tipo)
                    {
                        case 1:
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
                        case 8:
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeAutorizacao?wsdl";
                        case 11:
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeRetAutorizacao?wsdl";
                        case 12:
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeInutilizacao2?wsdl";
                        case 13:
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeConsulta2?wsdl";
                        case 14:
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeStatusServico2?wsdl";
                        case 15:
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/CadConsultaCadastro2?wsdl";
                        case 16:
                            return "https://homolog.sefaz.go.gov.br/nfe/services/v2/RecepcaoEvento?wsdl";
                        default:
                            break;
                    }
                }
                #endregion
            }
            // In the homologation switch below, types 1 to 7 and 10 to 16 return addresses on
            // "hnfe.fazenda.mg.gov.br".
            if (uf.ToUpper().Equals("MG"))//<!-- MINAS GERAIS -->
            {
                #region MG
                // The MG production switch follows the AM layout. Paired cases share strings (12
                // repeats 4, 13 repeats 6, 14 repeats 5, 16 repeats 7), cases 8 and 9 use the
                // shared strings, and no MG address carries a query suffix.
                if (ambiente.Equals("1")) //producao
                {
                    switch (tipo)
                    {
                        case 1:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeRecepcao2";
                        case 2:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeRetRecepcao2";
                        case 3:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeCancelamento2";
                        case 4:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeInutilizacao2";
                        case 6:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeConsulta2";
                        case 5:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeStatus2";
                        case 7:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/RecepcaoEvento";
                        case 8:
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeAutorizacao";
                        case 11:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeRetAutorizacao";
                        case 12:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeInutilizacao2";
                        case 13:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeConsulta2";
                        case 14:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/NfeStatus2";
                        case 15:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/cadconsultacadastro2";
                        case 16:
                            return "https://nfe.fazenda.mg.gov.br/nfe2/services/RecepcaoEvento";
                        default:
                            break;
                    }
                }
                else //homologacao
                {
                    // Here too, 12, 13, 14 and 16 return the same text as 4, 6, 5 and 7, so each
                    // pair must be edited together to stay in step.
                    switch (tipo)
                    {
                        case 1:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeRecepcao2";
                        case 2:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeRetRecepcao2";
                        case 3:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeCancelamento2";
                        case 4:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeInutilizacao2";
                        case 6:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeConsulta2";
                        case 5:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeStatusServico2";
                        case 7:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/RecepcaoEvento";
                        case 8:
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeAutorizacao";
                        case 11:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeRetAutorizacao";
                        case 12:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeInutilizacao2";
                        case 13:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeConsulta2";
                        case 14:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeStatusServico2";
                        case 15:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/cadconsultacadastro2";
                        case 16:
                            return "https://hnfe.fazenda.mg.gov.br/nfe2/services/RecepcaoEvento";
                        default:
                            break;
                    }
                }
                #endregion
            }
            // The MS production and homologation switches differ in both host and first path
            // segment, so one cannot be produced from the other by swapping the host alone. Within
            // each MS switch, 12, 13, 14 and 16 repeat 4, 6, 5 and 7.
            if (uf.ToUpper().Equals("MS")) //<!-- MATO_GROSSO_DOSUL -->
            {
                #region MS
                if (ambiente.Equals("1")) //producao
                {
                    switch (tipo)
                    {
                        case 1:
                            // The first path segment carries the environment name, which is why
                            // the homologation switch below spells out every path again instead of
                            // sharing this one.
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
                        case 8:
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            return "https://nfe.fazenda.ms.gov.br/producao/services2/NfeAutorizacao";
                        case 11:
                            return "https://nfe.fazenda.ms.gov.br/producao/services2/NfeRetAutorizacao";
                        case 12:
                            return "https://nfe.fazenda.ms.gov.br/producao/services2/NfeInutilizacao2";
                        case 13:
                            return "https://nfe.fazenda.ms.gov.br/producao/services2/NfeConsulta2";
                        case 14:
                            return "https://nfe.fazenda.ms.gov.br/producao/services2/NfeStatusServico2";
                        case 15:
                            return "https://nfe.fazenda.ms.gov.br/producao/services2/CadConsultaCadastro2";
                        case 16:
                            return "https://nfe.fazenda.ms.gov.br/producao/services2/RecepcaoEvento";
                        default:
                            break;
                    }
                }
                else //homologacao
                {
                    switch (tipo)
                    {
                        case 1:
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
                        case 8:
                            return "AAAAAAAAAAAAAA";
                        case 9:
                            return "AAAAAAAAAAAAAA";
                        case 10:
                            return "https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeAutorizacao";
                        case 11:
                            return "https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeRetAutorizacao";
                        case 12:
                            return "https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeInutilizacao2";
                        case 13:
                            return "https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeConsulta2";
                        case 14:
                            return "https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeStatusServico2";
                        case 15:
                            return "https://homologacao.nfe.ms.gov.br/homologacao/services2/CadConsultaCadastro2";
                        case 16:
                            return "https://homologacao.nfe.ms.gov.br/homologacao/services2/RecepcaoEvento";
                        default:
                            break;
                    }
                }
                #endregion
            }
            // The MT production switch ends every own-host address with "?wsdl". The homologation
            // switch omits the suffix for cases 1 to 6 and adds it from case 7 on. In production
            // the pairs 12/4, 13/6, 14/5 and 16/7 are equal. In homologation, 12, 13 and 14 differ
            // from 4, 6 and 5 only by the suffix, while 16 still equals 7.
            if (uf.ToUpper().Equals("MT")) //<!-- MATO GROSSO -->
            {
                #region MT
                if (ambiente.Equals("1")) //producao
                {
                    switch (tipo)
                    {
                        case 1:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeRecepcao2?wsdl";
                        case 2:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeRetRecepcao2?wsdl";
                        case 3:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeCancelamento2?wsdl";
                        case 4:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeInutilizacao2?wsdl";
                        // Labels here run 5 then 6 in numeric order, unlike most other switches;
                        // either order gives the same result.
                        case 5:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeStatusServico2?wsdl";
                        case 6:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeConsulta2?wsdl";
                        case 7:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/RecepcaoEvento?wsdl";
                        case 8:
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeAutorizacao?wsdl";
                        case 11:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeRetAutorizacao?wsdl";
                        case 12:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeInutilizacao2?wsdl";
                        case 13:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeConsulta2?wsdl";
                        case 14:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeStatusServico2?wsdl";
                        case 15:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/CadConsultaCadastro2?wsdl";
                        case 16:
                            return "https://nfe.sefaz.mt.gov.br/nfews/v2/services/RecepcaoEvento?wsdl";
                        default:
                            break;
                    }
                }
                else //homologacao
                {
                    switch (tipo)
                    {
                        case 1:
                            // Unlike the MT production strings, cases 1 to 6 in this switch carry
                            // no query suffix. The same service can therefore come back in two
                            // textual forms depending on ambiente.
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
                        case 8:
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeAutorizacao?wsdl";
                        case 11:
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeRetAutorizacao?wsdl";
                        case 12:
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeInutilizacao2?wsdl";
                        case 13:
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeConsulta2?wsdl";
                        case 14:
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeStatusServico2?wsdl";
                        case 15:
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/CadConsultaCadastro2?wsdl";
                        case 16:
                            return "https://homologacao.sefaz.mt.gov.br/nfews/v2/services/RecepcaoEvento?wsdl";
                        default:
                            break;
                    }
                }
                #endregion
            }
            // Only cases 10 and 11 carry the "?wsdl" suffix, in both PE switches. All other
            // own-host cases end at the service name, and 12, 13, 14 and 16 match 4, 6, 5 and 7
            // exactly.
            if (uf.ToUpper().Equals("PE"))//<!-- PERNAMBUCO -->
            {
                #region PE
                if (ambiente.Equals("1")) //producao
                {
                    switch (tipo)
                    {
                        case 1:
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
                        case 8:
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            // Example: ("1", "PE", 10) returns this string with the suffix, while
                            // ("1", "PE", 12) returns the same text as case 4 with none.
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeAutorizacao?wsdl";
                        case 11:
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeRetAutorizacao?wsdl";
                        case 12:
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeInutilizacao2";
                        case 13:
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeConsulta2";
                        case 14:
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeStatusServico2";
                        case 15:
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/CadConsultaCadastro2";
                        case 16:
                            return "https://nfe.sefaz.pe.gov.br/nfe-service/services/RecepcaoEvento";
                        default:
                            break;
                    }
                }
                else //homologacao
                {
                    // Same paths and suffix pattern as PE production on the homologation host.
                    // Cases 12, 13, 14 and 16 again repeat 4, 6, 5 and 7.
                    switch (tipo)
                    {
                        case 1:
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
                        case 8:
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeAutorizacao?wsdl";
                        case 11:
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeRetAutorizacao?wsdl";
                        case 12:
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeInutilizacao2";
                        case 13:
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeConsulta2";
                        case 14:
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeStatusServico2";
                        case 15:
                            return "AAAAAAAAAAAA";
                        case 16:
                            return "https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/RecepcaoEvento";
                        default:
                            break;
                    }
                }
                #endregion
            }
            // PR cases 1 to 7 and 10 to 16 live on different hosts in both environments. The first
            // group uses service names ending in 2, with event reception in its own directory. The
            // second group uses names ending in 3 for 10 to 14, a name ending in 2 for 15, and the
            // event service for 16. Every PR own-host address ends with "?wsdl", so, unlike AM,
            // case 12 never returns the same text as case 4.
            if (uf.ToUpper().Equals("PR"))//<!-- PARANA -->
            {
                #region PR
                if (ambiente.Equals("1")) //producao
                {
                    switch (tipo)
                    {
                        case 1:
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
                        case 7:
                            return "https://nfe2.fazenda.pr.gov.br/nfe-evento/NFeRecepcaoEvento?wsdl";
                        case 8:
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            // From case 10 on, the host no longer matches the one used by cases 1
                            // to 7, so a host change must be made in both groups separately.
                            return "https://nfe.fazenda.pr.gov.br/nfe/NFeAutorizacao3?wsdl";
                        case 11:
                            return "https://nfe.fazenda.pr.gov.br/nfe/NFeRetAutorizacao3?wsdl";
                        case 12:
                            return "https://nfe.fazenda.pr.gov.br/nfe/NFeInutilizacao3?wsdl";
                        case 13:
                            return "https://nfe.fazenda.pr.gov.br/nfe/NFeConsulta3?wsdl";
                        case 14:
                            return "https://nfe.fazenda.pr.gov.br/nfe/NFeStatusServico3?wsdl";
                        case 15:
                            return "https://nfe.fazenda.pr.gov.br/nfe/CadConsultaCadastro2?wsdl";
                        case 16:
                            return "https://nfe.fazenda.pr.gov.br/nfe/NFeRecepcaoEvento?wsdl";
                        default:
                            break;
                    }
                }
                else //homologacao
                {
                    // Each PR homologation host prefixes the matching production host of its
                    // group, and paths and suffixes are unchanged. Example: ("2", "pr", 14)
                    // returns the homologation form of the case 14 production string.
                    switch (tipo)
                    {
                        case 1:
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
                        case 8:
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            return "https://homologacao.nfe.fazenda.pr.gov.br/nfe/NFeAutorizacao3?wsdl";
                        case 11:
                            return "https://homologacao.nfe.fazenda.pr.gov.br/nfe/NFeRetAutorizacao3?wsdl";
                        case 12:
                            return "https://homologacao.nfe.fazenda.pr.gov.br/nfe/NFeInutilizacao3?wsdl";
                        case 13:
                            return "https://homologacao.nfe.fazenda.pr.gov.br/nfe/NFeConsulta3?wsdl";
                        case 14:
                            return "https://homologacao.nfe.fazenda.pr.gov.br/nfe/NFeStatusServico3?wsdl";
                        case 15:
                            return "https://homologacao.nfe.fazenda.pr.gov.br/nfe/CadConsultaCadastro2?wsdl";
                        case 16:
                            return "https://homologacao.nfe.fazenda.pr.gov.br/nfe/NFeRecepcaoEvento?wsdl";
                        default:
                            break;
                    }
                }
                #endregion
            }
            // RS is the only block whose cases 8 and 9 point at its own host rather than the
            // strings repeated by the other blocks. Cases 10 to 16 use a second host family. Case
            // 15 uses a third host and is returned unchanged in both RS switches, so ambiente
            // never alters the RS case 15 result.
            if (uf.ToUpper().Equals("RS"))//<!-- RIO GRANDE DO SUL -->
            {
                #region RS
                if (ambiente.Equals("1")) //producao
                {
                    switch (tipo)
                    {
                        case 1:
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
                        // These two cases stay on the same host as cases 1 to 7, so an RS host
                        // change for the first group covers 8 and 9 as well.
                        case 8:
                            return "https://nfe.sefaz.rs.gov.br/ws/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://nfe.sefaz.rs.gov.br/ws/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            // This host differs from the one used by cases 1 to 9, so 12, 13 and
                            // 14 never equal 4, 6 and 5 for RS, even though the file names
                            // coincide apart from letter case.
                            return "https://nfe.sefazrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
                        case 11:
                            return "https://nfe.sefazrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx";
                        case 12:
                            return "https://nfe.sefazrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx";
                        case 13:
                            return "https://nfe.sefazrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx";
                        case 14:
                            return "https://nfe.sefazrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx";
                        case 15:
                            // Identical to the homologation case 15 string below. Example: ("1",
                            // "RS", 15) and ("2", "RS", 15) return the same text.
                            return "https://cad.sefazrs.rs.gov.br/ws/cadconsultacadastro/cadconsultacadastro2.asmx";
                        case 16:
                            return "https://nfe.sefazrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                        default:
                            break;
                    }
                }
                else //homologacao
                {
                    // For cases 1 to 9, the RS homologation addresses prefix the production host
                    // of that group with the environment name. Cases 10 to 16 use a separate
                    // homologation host, except case 15, which repeats the production string.
                    switch (tipo)
                    {
                        case 1:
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
                        case 8:
                            return "https://homologacao.nfe.sefaz.rs.gov.br/ws/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://homologacao.nfe.sefaz.rs.gov.br/ws/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            return "https://nfe-homologacao.sefazrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
                        case 11:
                            return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx";
                        case 12:
                            return "https://nfe-homologacao.sefazrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx";
                        case 13:
                            return "https://nfe-homologacao.sefazrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx";
                        case 14:
                            return "https://nfe-homologacao.sefazrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx";
                        case 15:
                            return "https://cad.sefazrs.rs.gov.br/ws/cadconsultacadastro/cadconsultacadastro2.asmx";
                        case 16:
                            return "https://nfe-homologacao.sefazrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                        default:
                            break;
                    }
                }
                #endregion
            }
            // SP cases 1 to 6 sit under one service directory with all-lowercase file names, and
            // event reception (case 7) under another. Cases 10 to 16 sit under a third directory.
            // So 12, 13 and 14 never equal 4, 6 and 5, although their file names coincide, and 16
            // differs from 7 in both directory and letter case.
            if (uf.ToUpper().Equals("SP"))//<!-- SÃO PAULO -->
            {
                #region SP
                if (ambiente.Equals("1")) //producao
                {
                    switch (tipo)
                    {
                        case 1:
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
                        case 7:
                            return "https://nfe.fazenda.sp.gov.br/eventosWEB/services/RecepcaoEvento.asmx";
                        case 8:
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            // Like every case from 10 to 16 in SP, this address is one directory
                            // below the host. The older group from 1 to 7 is two directories deep.
                            return "https://nfe.fazenda.sp.gov.br/ws/nfeautorizacao.asmx";
                        case 11:
                            return "https://nfe.fazenda.sp.gov.br/ws/nferetautorizacao.asmx";
                        case 12:
                            return "https://nfe.fazenda.sp.gov.br/ws/nfeinutilizacao2.asmx";
                        case 13:
                            return "https://nfe.fazenda.sp.gov.br/ws/nfeconsulta2.asmx";
                        case 14:
                            return "https://nfe.fazenda.sp.gov.br/ws/nfestatusservico2.asmx";
                        case 15:
                            return "https://nfe.fazenda.sp.gov.br/ws/cadconsultacadastro2.asmx";
                        case 16:
                            return "https://nfe.fazenda.sp.gov.br/ws/recepcaoevento.asmx";
                        default:
                            break;
                    }
                }
                else //homologacao
                {
                    // Each SP homologation address is the production address with a prefix added
                    // to the host; every path and file name is unchanged.
                    switch (tipo)
                    {
                        case 1:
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
                        case 8:
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/nfeautorizacao.asmx";
                        case 11:
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/nferetautorizacao.asmx";
                        case 12:
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/nfeinutilizacao2.asmx";
                        case 13:
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/nfeconsulta2.asmx";
                        case 14:
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/nfestatusservico2.asmx";
                        case 15:
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/cadconsultacadastro2.asmx";
                        case 16:
                            return "https://homologacao.nfe.fazenda.sp.gov.br/ws/recepcaoevento.asmx";
                        default:
                            break;
                    }
                }
                #endregion
            }
            //SVRS ACRE,ALAGOAS,AMAPA,DISTRITO_FEDERAL,ESPIRITO_SANTO,PARAIBA,RIO_DE_JANEIRO,RIO_GRANDE_DO_NORTE,RONDONIA,RORAIMA,SANTA_CATARINA,SERGIPE,TOCANTINS
            if (uf.ToUpper().Equals("AC") || uf.ToUpper().Equals("AL") || uf.ToUpper().Equals("AP") || uf.ToUpper().Equals("DF") || uf.ToUpper().Equals("ES") || uf.ToUpper().Equals("PB") || uf.ToUpper().Equals("RJ") || uf.ToUpper().Equals("RN") || uf.ToUpper().Equals("RO") || uf.ToUpper().Equals("RR") || uf.ToUpper().Equals("SC") || uf.ToUpper().Equals("SE") || uf.ToUpper().Equals("TO"))
            {
                #region SVRS
                // Reached for any of the thirteen codes tested just above. All of them share this
                // one pair of switches, so editing an address here changes the result for every
                // one of those codes at once. While evaluating the condition, ToUpper runs again
                // for each comparison, and the || chain stops at the first code that matches.
                if (ambiente.Equals("1")) //producao
                {
                    // Cases 1 to 7 use one host, cases 10 to 14 and 16 a second, and case 15 a
                    // third host reserved for registry lookups. So, as in RS, 12, 13 and 14 never
                    // return the same text as 4, 6 and 5.
                    switch (tipo)
                    {
                        case 1:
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
                        case 8:
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            // Example: ("1", "sc", 10) fails every single-code block above,
                            // matches "SC" in the shared condition, takes this production switch
                            // and returns this string. The same call with "rj" returns the
                            // identical text.
                            return "https://nfe.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
                        case 11:
                            return "https://nfe.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx";
                        case 12:
                            return "https://nfe.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx";
                        case 13:
                            return "https://nfe.svrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx";
                        case 14:
                            return "https://nfe.svrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx";
                        case 15:
                            // Same string as case 15 of the homologation switch below. For these
                            // thirteen codes, ambiente has no effect on type 15.
                            return "https://cad.svrs.rs.gov.br/ws/cadconsultacadastro/cadconsultacadastro2.asmx";
                        case 16:
                            return "https://nfe.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                        default:
                            break;
                    }
                }
                else //homologacao
                {
                    // Cases 1 to 7 prefix the production host with the environment name, cases 10
                    // to 14 and 16 use their own homologation host, and cases 8 and 9 use the
                    // homologation forms of the shared strings.
                    switch (tipo)
                    {
                        case 1:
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
                        case 8:
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
                        case 11:
                            return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx";
                        case 12:
                            return "https://nfe-homologacao.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx";
                        case 13:
                            return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx";
                        case 14:
                            return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx";
                        case 15:
                            return "https://cad.svrs.rs.gov.br/ws/cadconsultacadastro/cadconsultacadastro2.asmx";
                        case 16:
                            return "https://nfe-homologacao.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                        default:
                            break;
                    }
                }
                #endregion
            }
            //<!-- SEFAZ VIRTUAL MARANHÃO, PARÁ E PIAUHY-->
            if (uf.ToUpper().Equals("MA") || uf.ToUpper().Equals("PA") || uf.ToUpper().Equals("PI"))
            {
                #region MA_PA_PI
                // Serves the three codes tested just above with one pair of switches. All own-host
                // addresses sit on one host per environment, each service in a directory of its
                // own name. Under a culture with special dotted-i casing, lower-case "pi"
                // upper-cases to a different string and does not match, while upper-case input
                // compares the same under any culture.
                if (ambiente.Equals("1")) //producao
                {
                    switch (tipo)
                    {
                        case 1:
                            return "https://www.sefazvirtual.fazenda.gov.br/NfeRecepcao2/NfeRecepcao2.asmx";
                        case 2:
                            return "https://www.sefazvirtual.fazenda.gov.br/NFeRetRecepcao2/NFeRetRecepcao2.asmx";
                        case 3:
                            return "https://www.sefazvirtual.fazenda.gov.br/NFeCancelamento2/NFeCancelamento2.asmx";
                        case 4:
                            return "https://www.sefazvirtual.fazenda.gov.br/NFeInutilizacao2/NFeInutilizacao2.asmx";
                        case 6:
                            return "https://www.sefazvirtual.fazenda.gov.br/nfeconsulta2/nfeconsulta2.asmx";
                        case 5:
                            return "https://www.sefazvirtual.fazenda.gov.br/NFeStatusServico2/NFeStatusServico2.asmx";
                        case 7:
                            return "https://www.sefazvirtual.fazenda.gov.br/RecepcaoEvento/RecepcaoEvento.asmx";
                        case 8:
                            return "https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            // Cases 12, 13 and 14 below name the same services as 4, 6 and 5, but
                            // with different letter case in the path, so they are distinct
                            // strings. Case 16 equals case 7 exactly.
                            return "https://www.sefazvirtual.fazenda.gov.br/NfeAutorizacao/NfeAutorizacao.asmx";
                        case 11:
                            return "https://www.sefazvirtual.fazenda.gov.br/NfeRetAutorizacao/NfeRetAutorizacao.asmx";
                        case 12:
                            return "https://www.sefazvirtual.fazenda.gov.br/NfeInutilizacao2/NfeInutilizacao2.asmx";
                        case 13:
                            return "https://www.sefazvirtual.fazenda.gov.br/NfeConsulta2/NfeConsulta2.asmx";
                        case 14:
                            return "https://www.sefazvirtual.fazenda.gov.br/NfeStatusServico2/NfeStatusServico2.asmx";
                        case 15:
                            return "AAAAAAAAAAAA";
                        case 16:
                            return "https://www.sefazvirtual.fazenda.gov.br/RecepcaoEvento/RecepcaoEvento.asmx";
                        default:
                            break;
                    }
                }
                else //homologacao
                {
                    // Same directories and file names as the production switch on the homologation
                    // host, with the homologation forms of the shared strings for cases 8 and 9.
                    switch (tipo)
                    {
                        case 1:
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
                        case 8:
                            return "https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx";
                        case 9:
                            return "https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx";
                        case 10:
                            return "https://hom.sefazvirtual.fazenda.gov.br/NfeAutorizacao/NfeAutorizacao.asmx";
                        case 11:
                            return "https://hom.sefazvirtual.fazenda.gov.br/NfeRetAutorizacao/NfeRetAutorizacao.asmx";
                        case 12:
                            return "https://hom.sefazvirtual.fazenda.gov.br/NfeInutilizacao2/NfeInutilizacao2.asmx";
                        case 13:
                            return "https://hom.sefazvirtual.fazenda.gov.br/NfeConsulta2/NfeConsulta2.asmx";
                        case 14:
                            return "https://hom.sefazvirtual.fazenda.gov.br/NfeStatusServico2/NfeStatusServico2.asmx";
                        case 15:
                            return "AAAAAAAAAAAA";
                        case 16:
                            return "https://hom.sefazvirtual.fazenda.gov.br/RecepcaoEvento/RecepcaoEvento.asmx";
                        default:
                            break;
                    }
                }
                #endregion
            }


            // Reached only when uf matched no block, or matched one whose switch has no case for
            // tipo. ambiente alone never leads here, since both branches of every block have full
            // switches. The result is ordinary text, not null and not an exception, so a caller
            // detects failure only by comparing with this exact literal, accented character
            // included. Example: ("1", "XX", 1) and ("2", "SP", 0) both return it.
            return "Não encontrada";
        }
    }
}
