/*
 * Resolves NF-e style web service endpoint URLs and related per-state values from an integer
 * operation number (the constants below), an environment flag and a two-letter state code.
 * getAddrWWW picks between two external lookup classes by document model. The two SVC methods hold
 * their own tables, one for ambiente "1" and one for any other value, and return null for an
 * operation they do not list. getCodUf and getTImeZoneInt turn a state code into a number and a
 * UTC hour offset, and getTImeZone formats such an offset as an unsigned "hh:00" string, so the
 * last two can be chained. Every member is static and the class holds no state, so calls can come
 * in any order.
 */
using System;
using System.Windows.Forms;

namespace BraroLio
{
    public class WebAddr
    {
        /// <summary>
        /// Operation numbers passed as tipo to the address methods: 1 to 9 are unsuffixed, 10 to 16
        /// carry _310, 20 and 30 stand alone, and 401 to 407 carry _400, so no two share a value.
        /// The SVC switches use them as case labels, so two labels with the same value would be a
        /// compile error. getCodUf also reads six of the _310 values, so renumbering those changes
        /// the state codes it returns.
        /// </summary>
        public const int NFERECEPCAO = 1;
        public const int NFERETRECEPCAO = 2;
        public const int NFECANCELAMENTO = 3;
        public const int NFEINUTILIZACAO = 4;
        public const int NFESTATUSSERVICO = 5;
        public const int NFECONSULTAPROTOCOLO = 6;
        public const int RECEPCAOEVENTO = 7;
        /// <summary>
        /// NFECONSULTANFEDEST and NFEDOWNLOADNF have no case in either SVC method, so passing them
        /// there returns null.
        /// </summary>
        public const int NFECONSULTANFEDEST = 8;
        public const int NFEDOWNLOADNF = 9;
        public const int NFEAUTORIZACAO_310 = 10;
        public const int NFERETAUTORIZACAO_310 = 11;
        public const int NFEINUTILIZACAO_310 = 12;
        public const int NFECONSULTAPROTOCOLO_310 = 13;
        public const int NFESTATUSSERVICO_310 = 14;
        public const int NFECONSULTACADASTRO_310 = 15;
        public const int RECEPCAOEVENTO_310 = 16;

        /// <summary>
        /// NFEDISTIRBUICAODFE, and CTEDISTRIBUICAODFE below, likewise have no case in the SVC
        /// methods and get null there.
        /// </summary>
        public const int NFEDISTIRBUICAODFE = 20;

        public const int CTEDISTRIBUICAODFE = 30;


        /// <summary>
        /// The _400 series starts at 401, well clear of 1 to 30. NFECONSULTACADASTRO_400 (407) is
        /// the only one of them with no case in the SVC methods, so it yields null there.
        /// </summary>
        public const int NFEINUTILIZACAO_400 = 401;
        public const int NFECONSULTAPROTOCOLO_400 = 402;
        public const int NFESTATUSSERVICO_400 = 403;
        public const int RECEPCAOEVENTO_400 = 404;
        public const int NFEAUTORIZACAO_400 = 405;
        public const int NFERETAUTORIZACAO_400 = 406;
        public const int NFECONSULTACADASTRO_400 = 407;

        /// <summary>
        /// Maps an exact, case-sensitive two-letter state code to a number: "SP" gives 35, while
        /// "sp", " SP" or any unlisted text falls to default and returns 0, so 0 marks an unknown
        /// code. A null UF also reaches default, because a switch on a null string matches no case
        /// and does not throw.
        /// </summary>
        public static int getCodUf(string UF)
        {
            int icUF = 0;
            switch (UF)
            {
                // Six cases take their number from an operation constant rather than a literal: AC
                // gets 12 from NFEINUTILIZACAO_310, then AM 13, AP 16, PA 15, RO 11 and RR 14.
                // These results move with those constants.
                case "AC":
                    icUF = NFEINUTILIZACAO_310;
                    break;
                case "AL":
                    icUF = 27;
                    break;
                case "AM":
                    icUF = NFECONSULTAPROTOCOLO_310;
                    break;
                case "AP":
                    icUF = RECEPCAOEVENTO_310;
                    break;
                case "BA":
                    icUF = 29;
                    break;
                case "CE":
                    icUF = 23;
                    break;
                case "DF":
                    icUF = 53;
                    break;
                case "ES":
                    icUF = 32;
                    break;
                case "GO":
                    icUF = 52;
                    break;
                case "MA":
                    icUF = 21;
                    break;
                case "MG":
                    icUF = 31;
                    break;
                case "MS":
                    icUF = 50;
                    break;
                case "MT":
                    icUF = 51;
                    break;
                case "PA":
                    icUF = NFECONSULTACADASTRO_310;
                    break;
                case "PB":
                    icUF = 25;
                    break;
                case "PE":
                    icUF = 26;
                    break;
                case "PI":
                    icUF = 22;
                    break;
                case "PR":
                    icUF = 41;
                    break;
                case "RJ":
                    icUF = 33;
                    break;
                case "RN":
                    icUF = 24;
                    break;
                case "RO":
                    icUF = NFERETAUTORIZACAO_310;
                    break;
                case "RR":
                    icUF = NFESTATUSSERVICO_310;
                    break;
                case "RS":
                    icUF = 43;
                    break;
                case "SC":
                    icUF = 42;
                    break;
                case "SE":
                    icUF = 28;
                    break;
                case "SP":
                    icUF = 35;
                    break;
                case "TO":
                    icUF = 17;
                    break;
                default:
                    return 0;
            }
            return icUF;
        }

        /// <summary>
        /// Turns a negative whole-hour offset into its magnitude as "hh:00" with no sign, so -4
        /// gives "04:00". Any other value, including 0, a positive offset or -5, falls back to
        /// "03:00", the same text as -3. Fed by getTImeZoneInt, which only yields -3 or -4, the
        /// chain gives "03:00" or "04:00".
        /// </summary>
        public static string getTImeZone(int t)
        {
            switch (t)
            {
                case -1: return "01:00";
                case -2: return "02:00";
                case -3: return "03:00";
                case -4: return "04:00";
                default: return "03:00";
            }
        }

        /// <summary>
        /// Returns the UTC hour offset for a state code: -4 for AC, AM, RR, RO, MS and MT, and -3
        /// for every other string, since d starts at -3 and the remaining checks only set -3 again.
        /// Comparison is exact and case-sensitive, so "ac" gives -3. A null uf throws
        /// NullReferenceException on the first Equals call. For example,
        /// getTImeZone(getTImeZoneInt("MT")) traces to -4 and then "04:00".
        /// </summary>
        public static int getTImeZoneInt(string uf)
        {
            int d = -3;
            if (uf.Equals("AC")) d = -4;
            if (uf.Equals("AM")) d = -4;
            if (uf.Equals("RR")) d = -4;
            if (uf.Equals("RO")) d = -4;
            if (uf.Equals("MS")) d = -4;
            if (uf.Equals("MT")) d = -4;
            if (uf.Equals("PA")) d = -3;
            if (uf.Equals("AP")) d = -3;
            if (uf.Equals("TO")) d = -3;
            if (uf.Equals("MA")) d = -3;
            if (uf.Equals("PI")) d = -3;
            if (uf.Equals("CE")) d = -3;
            if (uf.Equals("RN")) d = -3;
            if (uf.Equals("PB")) d = -3;
            if (uf.Equals("PE")) d = -3;
            if (uf.Equals("AL")) d = -3;
            if (uf.Equals("SE")) d = -3;
            if (uf.Equals("BA")) d = -3;
            if (uf.Equals("MG")) d = -3;
            if (uf.Equals("ES")) d = -3;
            if (uf.Equals("RJ")) d = -3;
            if (uf.Equals("SP")) d = -3;
            if (uf.Equals("PR")) d = -3;
            if (uf.Equals("SC")) d = -3;
            if (uf.Equals("RS")) d = -3;
            if (uf.Equals("GO")) d = -3;
            if (uf.Equals("DF")) d = -3;
            return d;
        }

        public static string getAddrWWW_SCAN(string ambiente, int tipo)
        {
            return "";
        }

        /// <summary>
        /// Looks up an endpoint for the RS virtual service. ambiente "1" selects the first table,
        /// and any other value, such as "2" or an empty string, selects the second, whose hosts
        /// carry homologacao. A null ambiente throws on Equals. An operation number with no case,
        /// such as 8, 20 or 407, returns null rather than an empty string, so callers need a null
        /// check.
        /// </summary>
        public static string getAddrWWW_SVC_RS(string ambiente, int tipo)
        {
            if (ambiente.Equals("1"))
            {
                switch (tipo)
                {
                    case NFERECEPCAO:
                        return "https://nfe.sefazvirtual.rs.gov.br/ws/Nferecepcao/NFeRecepcao2.asmx";
                    case NFERETRECEPCAO:
                        return "https://nfe.sefazvirtual.rs.gov.br/ws/NfeRetRecepcao/NfeRetRecepcao2.asmx";
                    // In this table the unsuffixed cancel and inutilization operations point at
                    // the svc.fazenda.gov.br host, not at the RS host used by the neighbouring
                    // cases.
                    case NFECANCELAMENTO:
                        return "https://www.svc.fazenda.gov.br/NfeCancelamento2/NfeCancelamento2.asmx";
                    case NFEINUTILIZACAO:
                        return "https://www.svc.fazenda.gov.br/NfeInutilizacao2/NfeInutilizacao2.asmx";
                    case NFESTATUSSERVICO:
                    return "https://nfe.sefazvirtual.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx";
                    case NFECONSULTAPROTOCOLO:
                        return "https://nfe.sefazvirtual.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx";
                    // RECEPCAOEVENTO uses the nfe.sefaz.rs.gov.br host, while RECEPCAOEVENTO_310
                    // and RECEPCAOEVENTO_400 use nfe.svrs.rs.gov.br; each number picks its own
                    // address.
                    case RECEPCAOEVENTO:
                        return "https://nfe.sefaz.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";


                    case NFEAUTORIZACAO_310:
                        return "https://nfe.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
                    case NFERETAUTORIZACAO_310:
                        return "https://nfe.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx";


                    case NFEINUTILIZACAO_310:
                        return "https://nfe.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx";
                    case NFECONSULTAPROTOCOLO_310:
                        return "https://nfe.svrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx";
                    case NFESTATUSSERVICO_310:
                        return "https://nfe.svrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx";
                    case NFECONSULTACADASTRO_310:
                        return "AAAAAAAAAAAA";
                    case RECEPCAOEVENTO_310:
                        return "https://nfe.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                    case NFEINUTILIZACAO_400:
                        return "AAAAAAAAA";
                    case NFECONSULTAPROTOCOLO_400:
                        // The _400 cases reuse the paths of their _310 neighbours with a 4 on the
                        // service name. NfeConsulta2.asmx becomes NfeConsulta4.asmx, and
                        // NFeAutorizacao.asmx becomes NFeAutorizacao4.asmx.
                        return "https://nfe.svrs.rs.gov.br/ws/NfeConsulta/NfeConsulta4.asmx";
                    case NFESTATUSSERVICO_400:
                        return "https://nfe.svrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico4.asmx";
                    case RECEPCAOEVENTO_400:
                        return "https://nfe.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento4.asmx";
                    case NFEAUTORIZACAO_400:
                        return "https://nfe.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao4.asmx";
                    case NFERETAUTORIZACAO_400:
                        return "https://nfe.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao4.asmx"; 
                    default:
                        return null;
                }

            }
            else
            {
                // For the _310 and _400 operations this table matches the first case by case, with
                // only the host changed from nfe.svrs.rs.gov.br to nfe-homologacao.svrs.rs.gov.br.
                switch (tipo)
                {
                    case NFERECEPCAO:
                        return "https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/Nferecepcao/NFeRecepcao2.asmx";
                    case NFERETRECEPCAO:
                        return "https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/NfeRetRecepcao/NfeRetRecepcao2.asmx";
                    // Cancel and inutilization here go to hom.svc.fazenda.gov.br, the same host
                    // split as in the first table.
                    case NFECANCELAMENTO:
                        return "https://hom.svc.fazenda.gov.br/NfeCancelamento2/NfeCancelamento2.asmx";
                    case NFEINUTILIZACAO:
                        return "https://hom.svc.fazenda.gov.br/NfeInutilizacao2/NfeInutilizacao2.asmx";
                    case NFESTATUSSERVICO:
                        return "https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx";
                    case NFECONSULTAPROTOCOLO:
                        return "https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx";
                    case RECEPCAOEVENTO:
                        return "https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                    case NFEAUTORIZACAO_310:
                        return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
                    case NFERETAUTORIZACAO_310:
                        return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx";
                    case NFEINUTILIZACAO_310:
                        return "https://nfe-homologacao.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx";
                    case NFECONSULTAPROTOCOLO_310:
                        return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx";
                    case NFESTATUSSERVICO_310:
                        return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx";
                    case NFECONSULTACADASTRO_310:
                        return "AAAAAAAAAAAA";
                    case RECEPCAOEVENTO_310:
                        return "https://nfe-homologacao.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                    case NFEINUTILIZACAO_400:
                        return "AAAAAAAAA";
                    case NFECONSULTAPROTOCOLO_400:
                        return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeConsulta/NfeConsulta4.asmx";
                    case NFESTATUSSERVICO_400:
                        return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico4.asmx";
                    case RECEPCAOEVENTO_400:
                        return "https://nfe-homologacao.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento4.asmx";
                    case NFEAUTORIZACAO_400:
                        return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao4.asmx";
                    case NFERETAUTORIZACAO_400:
                        return "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao4.asmx";

                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Same contract as getAddrWWW_SVC_RS: "1" picks the first table and anything else the
        /// second, a null ambiente throws, and unlisted operations return null. Every URL here is
        /// on the svc.fazenda.gov.br domain, with the www host in the first table and the hom host
        /// in the second.
        /// </summary>
        public static string getAddrWWW_SVC_AN(string ambiente, int tipo)
        {
            if (ambiente.Equals("1"))
            {
                switch (tipo)
                {
                    case NFERECEPCAO:
                        return "https://www.svc.fazenda.gov.br/NfeRecepcao2/NfeRecepcao2.asmx";
                    case NFERETRECEPCAO:
                        return "https://www.svc.fazenda.gov.br/NfeRetRecepcao2/NfeRetRecepcao2.asmx";
                    case NFECANCELAMENTO:
                        return "https://www.svc.fazenda.gov.br/NfeCancelamento2/NfeCancelamento2.asmx";
                    case NFEINUTILIZACAO:
                        return "https://www.svc.fazenda.gov.br/NfeInutilizacao2/NfeInutilizacao2.asmx";
                    case NFESTATUSSERVICO:
                        return "https://www.svc.fazenda.gov.br/NfeStatusServico2/NfeStatusServico2.asmx";
                    // NFECONSULTAPROTOCOLO and NFECONSULTAPROTOCOLO_310 return the same
                    // NfeConsulta2 address. So do the two status numbers and the two event
                    // reception numbers, so either number of each pair reaches one endpoint.
                    case NFECONSULTAPROTOCOLO:
                        return "https://www.svc.fazenda.gov.br/NfeConsulta2/NfeConsulta2.asmx";
                    case RECEPCAOEVENTO:
                        return "https://www.svc.fazenda.gov.br/RecepcaoEvento/RecepcaoEvento.asmx";
                    
                    
                    case NFEAUTORIZACAO_310:
                        return "https://www.svc.fazenda.gov.br/NfeAutorizacao/NfeAutorizacao.asmx";
                    // In production, NFERETAUTORIZACAO_310 uses a separate NfeRetAutorizacao path,
                    // as the test branch does.
                    case NFERETAUTORIZACAO_310:
                        return "https://www.svc.fazenda.gov.br/NfeRetAutorizacao/NfeRetAutorizacao.asmx";

                    case NFEINUTILIZACAO_310:
                        return "AAAAAAAAAAAA";
                    case NFECONSULTAPROTOCOLO_310:
                        return "https://www.svc.fazenda.gov.br/NfeConsulta2/NfeConsulta2.asmx";
                    case NFESTATUSSERVICO_310:
                        return "https://www.svc.fazenda.gov.br/NfeStatusServico2/NfeStatusServico2.asmx";
                    case NFECONSULTACADASTRO_310:
                        return "AAAAAAAAAAAA";
                    case RECEPCAOEVENTO_310:
                        return "https://www.svc.fazenda.gov.br/RecepcaoEvento/RecepcaoEvento.asmx";
                    case NFEINUTILIZACAO_400:
                        return "AAAAAAAAA";
                    // For _400 the paths follow a new pattern: the service name gains an NFe
                    // prefix and a 4 suffix, as in NFeConsultaProtocolo4, instead of reusing the
                    // NfeConsulta2 path.
                    case NFECONSULTAPROTOCOLO_400:
                        return "https://www.svc.fazenda.gov.br/NFeConsultaProtocolo4/NFeConsultaProtocolo4.asmx";
                    case NFESTATUSSERVICO_400:
                        return "https://www.svc.fazenda.gov.br/NFeStatusServico4/NFeStatusServico4.asmx";
                    case RECEPCAOEVENTO_400:
                        return "https://www.svc.fazenda.gov.br/NFeRecepcaoEvento4/NFeRecepcaoEvento4.asmx";
                    case NFEAUTORIZACAO_400:
                        return "https://www.svc.fazenda.gov.br/NFeAutorizacao4/NFeAutorizacao4.asmx";
                    case NFERETAUTORIZACAO_400:
                        return "https://www.svc.fazenda.gov.br/NFeRetAutorizacao4/NFeRetAutorizacao4.asmx";
                    default:
                        return null;
                }
              
            }
            else
            {
                switch (tipo)
                {
                    case NFERECEPCAO:
                        return "https://hom.svc.fazenda.gov.br/NfeRecepcao2/NfeRecepcao2.asmx";
                    case NFERETRECEPCAO:
                        return "https://hom.svc.fazenda.gov.br/NfeRetRecepcao2/NfeRetRecepcao2.asmx";
                    case NFECANCELAMENTO:
                        return "https://hom.svc.fazenda.gov.br/NfeCancelamento2/NfeCancelamento2.asmx";
                    case NFEINUTILIZACAO:
                        return "https://hom.svc.fazenda.gov.br/NfeInutilizacao2/NfeInutilizacao2.asmx";
                    case NFESTATUSSERVICO:
                        return "https://hom.svc.fazenda.gov.br/NfeStatusServico2/NfeStatusServico2.asmx";
                    case NFECONSULTAPROTOCOLO:
                        return "https://hom.svc.fazenda.gov.br/NfeConsulta2/NfeConsulta2.asmx";
                    case RECEPCAOEVENTO:
                        return "https://hom.svc.fazenda.gov.br/RecepcaoEvento/RecepcaoEvento.asmx";


                    case NFEAUTORIZACAO_310:
                        return "https://hom.svc.fazenda.gov.br/NfeAutorizacao/NfeAutorizacao.asmx";
                    case NFERETAUTORIZACAO_310:
                        return "https://hom.svc.fazenda.gov.br/NfeRetAutorizacao/NfeRetAutorizacao.asmx";

                    case NFEINUTILIZACAO_310:
                        return "AAAAAAAAAAAA";
                    case NFECONSULTAPROTOCOLO_310:
                        return "https://hom.svc.fazenda.gov.br/NfeConsulta2/NfeConsulta2.asmx";
                    case NFESTATUSSERVICO_310:
                        return "https://hom.svc.fazenda.gov.br/NfeStatusServico2/NfeStatusServico2.asmx";
                    case NFECONSULTACADASTRO_310:
                        return "AAAAAAAAAAAA";
                    case RECEPCAOEVENTO_310:
                        return "https://hom.svc.fazenda.gov.br/RecepcaoEvento/RecepcaoEvento.asmx";
                    case NFEINUTILIZACAO_400:
                        return "AAAAAAAAA";
                    case NFECONSULTAPROTOCOLO_400:
                        return "https://hom.svc.fazenda.gov.br/NFeConsultaProtocolo4/NFeConsultaProtocolo4.asmx";
                    case NFESTATUSSERVICO_400:
                        return "https://hom.svc.fazenda.gov.br/NFeStatusServico4/NFeStatusServico4.asmx";
                    case RECEPCAOEVENTO_400:
                        return "https://hom.svc.fazenda.gov.br/NFeRecepcaoEvento4/NFeRecepcaoEvento4.asmx";
                    case NFEAUTORIZACAO_400:
                        return "https://hom.svc.fazenda.gov.br/NFeAutorizacao4/NFeAutorizacao4.asmx";
                    case NFERETAUTORIZACAO_400:
                        return "https://hom.svc.fazenda.gov.br/NFeRetAutorizacao4/NFeRetAutorizacao4.asmx";

                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Routes by document model. mod is trimmed and compared exactly, so "65" or " 65 " goes to
        /// WebAddrNFCe.getAddrWWWNFCe, and any other text, such as "55" or "", goes to
        /// WebAddr4.getAddrWWW4. Both receive ambiente, uf and tipo unchanged. A null mod throws
        /// before either is called. Neither SVC method is called from here.
        /// </summary>
        public static string getAddrWWW(string ambiente, string uf, int tipo, string mod)
        {
            if (mod.Trim().Equals("65")) return WebAddrNFCe.getAddrWWWNFCe(ambiente, uf, tipo);
            else return WebAddr4.getAddrWWW4(ambiente, uf, tipo);
        }

        /// <summary>
        /// Returns a service-invoice address for three exact, case-sensitive city codes, choosing
        /// by ambiente "1" versus anything else. An unknown city returns an empty string, unlike
        /// the null from the SVC methods. ambiente is read only after a city matches, so a null
        /// ambiente throws for "APG" but not for an unknown city. A null cidade throws on the first
        /// Equals.
        /// </summary>
        public static string getAddrNFS(string ambiente, string cidade)
        {
            if (cidade.Equals("APG"))
            {
                if (ambiente.Equals("1")) return "http://www.issnetonline.com.br/webserviceabrasf/aparecidadegoiania/servicos.asmx";
                else return "http://www.issnetonline.com.br/webserviceabrasf/homologacao/servicos.asmx";
            }
            else if (cidade.Equals("GYN"))
            {
                // GYN returns the same address for both ambiente values, so the flag has no effect
                // for this city.
                if (ambiente.Equals("1")) return "https://nfse.goiania.go.gov.br/ws/nfse.asmx";
                else return "https://nfse.goiania.go.gov.br/ws/nfse.asmx";
            }
            else if (cidade.Equals("GUR"))
            {
                // For GUR the address used when ambiente is not "1" differs only by the treino-
                // prefix on the host.
                if (ambiente.Equals("1")) return "https://gurupi-to.issintel.com.br/webservices/abrasf/api";
                else return "https://gurupi-to.treino-issintel.com.br/webservices/abrasf/api";
            }
            else return "";
        }
    } // WebAddr class
} // BraroLio namespace
