// STAND-IN, for tests and local runs only: stand-in for the cities' NFS-e services: ISSNet's ABRASF 1.0
// (RecepcionarLoteRps, ConsultarSituacaoLoteRps, ConsultarLoteRps, CancelarNfse) and Goiânia's ABRASF 2.0
// GerarNfse. The documents come and go as strings; state (lots, NFS-e numbers, cancellations) lives in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SefazStub
{
    static partial class Soap
    {
        /// <summary>
        /// Answers ISSNet's ABRASF 1.0 lot calls and Goiânia's GerarNfse from static in-memory
        /// dictionaries that start empty on each run, so protocols, NFS-e numbers and cancellations
        /// from an earlier run are unknown afterwards. NFS-e numbers count up from 1 per CNPJ, and
        /// both services share that count.
        /// </summary>
        const string Iss = "http://www.issnetonline.com.br/webserviceabrasf/vsd/";
        static readonly XNamespace Tc = Iss + "tipos_complexos.xsd", Gyn = "http://nfse.goiania.go.gov.br/xsd/nfse_gyn_v02.xsd";

        class Lot { public string Numero; public List<XElement> Nfse = new List<XElement>(); }

        static readonly Dictionary<string, Lot> lots = new Dictionary<string, Lot>();          // by protocol
        static readonly Dictionary<string, bool> nfses = new Dictionary<string, bool>();        // "cnpj|numero" -> cancelled
        static readonly Dictionary<string, int> lastNfse = new Dictionary<string, int>();       // last NFS-e number per CNPJ
        static readonly HashSet<string> rpsSeen = new HashSet<string>();                        // "cnpj|serie|numero"

        static string Stamp() => DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
        static string NextNfse(string cnpj) { lastNfse.TryGetValue(cnpj, out int n); nfses[cnpj + "|" + ++n] = false; return (lastNfse[cnpj] = n).ToString(); }
        static string CodVer() => Guid.NewGuid().ToString("N").Substring(0, 9).ToUpperInvariant();

        // An ISSNet answer: root in its "resposta" namespace. The callers find the NFS-e (InfNfse) children by the
        // prefixed name "tc:...", but messages (Codigo, Mensagem) and Sucesso/DataHora by unprefixed names, so only the
        // NFS-e list declares the tc prefix; elsewhere the complex types take a default namespace declaration.
        static string IssAnswer(string service, string root, string[] err, params object[] content)
        {
            XNamespace ns = Iss + service + "_resposta.xsd";
            if (err != null) content = new object[] { new XElement(ns + "ListaMensagemRetorno", new XElement(Tc + "MensagemRetorno",
                new XElement(Tc + "Codigo", err[0]), new XElement(Tc + "Mensagem", err[1]), new XElement(Tc + "Correcao", err[2]))) };
            var tc = err == null && root == "ConsultarLoteRpsResposta" ? new XAttribute(XNamespace.Xmlns + "tc", Tc.NamespaceName) : null;
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + new XElement(ns + root, tc, content)
                .ToString(SaveOptions.DisableFormatting);
        }

        static readonly string[] NoLot = { "E86", "Número do protocolo de recebimento inválido ou inexistente.", "Informe o protocolo devolvido pelo envio do lote." };

        static string RecepcionarLoteRps(XElement req)
        {
            var lote = D(req, "LoteRps");
            var rps = lote?.Descendants().Where(x => x.Name.LocalName == "InfRps").ToList() ?? new List<XElement>();
            if (rps.Count == 0)
                return IssAnswer("servico_enviar_lote_rps", "EnviarLoteRpsResposta", new[] { "E69", "Lote sem RPS.", "Informe ao menos um RPS no lote." });
            string cnpj = V(D(lote, "CpfCnpj"), "Cnpj");
            if (cnpj == "") cnpj = V(D(lote, "CpfCnpj"), "Cpf");
            string prot = Num(""), dh = Stamp();
            var lot = lots[prot] = new Lot { Numero = V(lote, "NumeroLote") };
            foreach (var r in rps)
            {
                // Each RPS becomes an NFS-e at once, with no schema check and no check for a
                // repeated RPS, unlike GerarNfse below, which refuses a repeat.
                var inf = new XElement(Tc + "InfNfse", new XElement(Tc + "Numero", NextNfse(cnpj)), new XElement(Tc + "CodigoVerificacao", CodVer()),
                    new XElement(Tc + "DataEmissao", dh));
                foreach (var c in r.Elements())
                {
                    string n = c.Name.LocalName;
                    if (n == "DataEmissao") inf.Add(new XElement(Tc + "DataEmissaoRps", c.Value), new XElement(Tc + "Competencia", c.Value));
                    else if (n == "Prestador") inf.Add(new XElement(Tc + "PrestadorServico", new XElement(Tc + "IdentificacaoPrestador", c.Elements())));
                    else if (n == "Tomador") inf.Add(new XElement(Tc + "TomadorServico", c.Elements()));
                    else if (n != "Status" && n != "RpsSubstituido") inf.Add(c);
                }
                lot.Nfse.Add(new XElement(Tc + "CompNfse", new XElement(Tc + "Nfse", inf)));
            }
            XNamespace ns = Iss + "servico_enviar_lote_rps_resposta.xsd";
            return IssAnswer("servico_enviar_lote_rps", "EnviarLoteRpsResposta", null,
                new XElement(ns + "NumeroLote", lot.Numero), new XElement(ns + "DataRecebimento", dh), new XElement(ns + "Protocolo", prot));
        }

        static string ConsultarSituacaoLoteRps(XElement req)
        {
            XNamespace ns = Iss + "servico_consultar_situacao_lote_rps_resposta.xsd";
            // Any known protocol reports Situacao 4, which ABRASF defines as processed with
            // success, because the lot's NFS-e were made on receipt. The code never gives ABRASF's
            // 2 (not yet processed) or 3 (processed with error).
            return lots.TryGetValue(V(req, "Protocolo"), out Lot lot)
                ? IssAnswer("servico_consultar_situacao_lote_rps", "ConsultarSituacaoLoteRpsResposta", null, new XElement(ns + "NumeroLote", lot.Numero), new XElement(ns + "Situacao", "4"))
                : IssAnswer("servico_consultar_situacao_lote_rps", "ConsultarSituacaoLoteRpsResposta", NoLot);
        }

        static string ConsultarLoteRps(XElement req)
        {
            XNamespace ns = Iss + "servico_consultar_lote_rps_resposta.xsd";
            return lots.TryGetValue(V(req, "Protocolo"), out Lot lot)
                ? IssAnswer("servico_consultar_lote_rps", "ConsultarLoteRpsResposta", null, new XElement(ns + "ListaNfse", lot.Nfse))
                : IssAnswer("servico_consultar_lote_rps", "ConsultarLoteRpsResposta", NoLot);
        }

        static string CancelarNfse(XElement req)
        {
            var id = D(req, "IdentificacaoNfse");
            string k = V(id, "Cnpj") + "|" + V(id, "Numero");
            const string svc = "servico_cancelar_nfse", root = "CancelarNfseResposta";
            if (!nfses.TryGetValue(k, out bool cancelled))
                return IssAnswer(svc, root, new[] { "E78", "NFS-e não encontrada para o prestador informado.", "Informe o número de uma NFS-e emitida pelo prestador." });
            if (cancelled)
                return IssAnswer(svc, root, new[] { "E79", "Essa NFS-e já está cancelada.", "A NFS-e não pode ser cancelada novamente." });
            nfses[k] = true;
            XNamespace ns = Iss + svc + "_resposta.xsd";
            return IssAnswer(svc, root, null, new XElement(ns + "Cancelamento", new XElement(Tc + "Confirmacao", new XElement(Tc + "Pedido", D(req, "Pedido")?.Elements()),
                new XElement(Tc + "InfConfirmacaoCancelamento", new XElement(Tc + "Sucesso", "true"), new XElement(Tc + "DataHora", Stamp())))));
        }

        // Goiânia: one RPS in, one NFS-e out (or the rejection of a repeated RPS). Success also carries L000 "NORMAL".
        static string GerarNfse(XElement req)
        {
            var decl = D(req, "InfDeclaracaoPrestacaoServico");
            string cnpj = V(D(decl, "Prestador"), "Cnpj"), idRps = V(D(decl, "IdentificacaoRps"), "Serie") + "|" + V(D(decl, "IdentificacaoRps"), "Numero");
            if (cnpj == "") cnpj = V(D(decl, "Prestador"), "Cpf");
            Func<string, string, string, XElement> msg = (c, m, f) => new XElement(Gyn + "ListaMensagemRetorno", new XElement(Gyn + "MensagemRetorno",
                new XElement(Gyn + "Codigo", c), new XElement(Gyn + "Mensagem", m), f == null ? null : new XElement(Gyn + "Correcao", f)));
            XElement ans;
            if (decl == null || !rpsSeen.Add(cnpj + "|" + idRps))
                ans = new XElement(Gyn + "GerarNfseResposta", decl == null ? msg("E160", "Arquivo em desacordo com o XML Schema.", "Envie um GerarNfseEnvio com o RPS.")
                    : msg("E10", "RPS já informado.", "Informe um número de RPS ainda não utilizado."));
            else
                ans = new XElement(Gyn + "GerarNfseResposta", new XElement(Gyn + "ListaNfse", new XElement(Gyn + "CompNfse", new XElement(Gyn + "Nfse", new XAttribute("versao", "2.00"),
                    new XElement(Gyn + "InfNfse", new XElement(Gyn + "Numero", NextNfse(cnpj)), new XElement(Gyn + "CodigoVerificacao", CodVer()),
                        new XElement(Gyn + "DataEmissao", Stamp()), new XElement(Gyn + "DeclaracaoPrestacaoServico", decl.Parent.Elements()))))),
                    msg("L000", "NORMAL", null));
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + ans.ToString(SaveOptions.DisableFormatting);
        }
    }
}
