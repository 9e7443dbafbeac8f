// STAND-IN, for tests and local runs only: stand-in for the tax authority's NF-e / NFC-e services
// (authorisation, receipt query, protocol query, number voiding, events, distribution of documents), answering
// in the published 4.00 / 1.00 / 1.01 layouts. State lives in memory: receipts, authorised and cancelled notes,
// voided ranges, registered events and, per CNPJ, the documents to distribute with their NSU.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace SefazStub
{
    static partial class Soap
    {
        static readonly XNamespace Nfe = "http://www.portalfiscal.inf.br/nfe";

        class Note
        {
            public string Key, Prot, Emit, Dest;
            public bool Cancelled;
            public XElement NFe, ProtNFe;
            public List<XElement> Events = new List<XElement>();
        }

        class Receipt { public string CUF, TpAmb, Dh; public List<XElement> Prots; }

        static readonly Dictionary<string, Note> notes = new Dictionary<string, Note>();
        static readonly Dictionary<string, Receipt> receipts = new Dictionary<string, Receipt>();
        static readonly HashSet<string> eventKeys = new HashSet<string>();
        static readonly List<string[]> voided = new List<string[]>(); // cnpj, mod, serie, ini, fin
        static readonly Dictionary<string, List<XElement>> dist = new Dictionary<string, List<XElement>>(); // docZip per CNPJ

        static XElement N(string name, params object[] content) => new XElement(Nfe + name, content);
        static XAttribute Versao(string v) => new XAttribute("versao", v);

        static XElement EnviNFe(XElement req)
        {
            var nfes = req.Elements().Where(x => x.Name.LocalName == "NFe").ToList();
            string v = Ver(req, "4.00"), dh = Now(), tpAmb = V(nfes.FirstOrDefault(), "tpAmb"), cUF = V(nfes.FirstOrDefault(), "cUF");
            bool sinc = V(req, "indSinc") == "1";
            Func<string, string, object, XElement> ret = (st, mot, last) => N("retEnviNFe", Versao(v), N("tpAmb", tpAmb), N("verAplic", VerAplic),
                N("cStat", st), N("xMotivo", mot), N("cUF", cUF), N("dhRecbto", dh), last);
            if (nfes.Count == 0) return ret("225", "Rejeição: Falha no Schema XML do lote de NFe", null);
            if (sinc && nfes.Count > 1) return ret("452", "Rejeição: Solicitada resposta síncrona para Lote com mais de uma NF-e (indSinc=1)", null);
            // Any number of notes is authorised in one batch here, while the real service rejects
            // a batch of more than 50 NF-e.
            var prots = nfes.Select(n => Authorise(n, dh)).ToList();
            if (sinc) return ret("104", "Lote processado", prots[0]);
            string nRec = Num(cUF + "1");
            receipts[nRec] = new Receipt { CUF = cUF, TpAmb = tpAmb, Dh = dh, Prots = prots };
            return ret("103", "Lote recebido com sucesso", N("infRec", N("nRec", nRec), N("tMed", "1")));
        }

        // Authorises one note (or rejects a repeated key) and returns its protNFe.
        static XElement Authorise(XElement nfe, string dh)
        {
            var inf = Child(nfe, "infNFe");
            string key = (inf?.Attribute("Id")?.Value ?? "").Replace("NFe", ""), tpAmb = V(inf, "tpAmb");
            string st = "100", mot = "Autorizado o uso da NF-e", prot = null;
            // Only the key length and repeated keys are checked here, while the real service also
            // validates the schema, the signature and the note's content against its key.
            if (key.Length != 44) { st = "225"; mot = "Rejeição: Falha no Schema XML da NFe"; }
            else if (notes.TryGetValue(key, out Note old)) { st = "204"; mot = "Rejeição: Duplicidade de NF-e [nProt:" + old.Prot + "]"; }
            else prot = Num("1" + key.Substring(0, 2) + Yy);
            var protNFe = N("protNFe", Versao(Ver(nfe.Parent, "4.00")), N("infProt", prot == null ? null : new XAttribute("Id", "ID" + prot),
                N("tpAmb", tpAmb), N("verAplic", VerAplic), N("chNFe", key), N("dhRecbto", dh), prot == null ? null : N("nProt", prot),
                N("digVal", V(D(nfe, "Signature"), "DigestValue")), N("cStat", st), N("xMotivo", mot)));
            if (prot != null)
            {
                var n = notes[key] = new Note
                {
                    Key = key, Prot = prot, NFe = new XElement(nfe), ProtNFe = protNFe,
                    Emit = Doc(Child(inf, "emit")), Dest = Doc(Child(inf, "dest"))
                };
                Distribute(n.Dest, "resNFe_v1.01.xsd", ResNFe(n, "1"));
            }
            return protNFe;
        }

        static string Doc(XElement party) => Child(party, "CNPJ")?.Value ?? Child(party, "CPF")?.Value ?? "";

        static XElement ConsReciNFe(XElement req)
        {
            string nRec = V(req, "nRec");
            receipts.TryGetValue(nRec, out Receipt r);
            return N("retConsReciNFe", Versao(Ver(req, "4.00")), N("tpAmb", r?.TpAmb ?? V(req, "tpAmb")), N("verAplic", VerAplic), N("nRec", nRec),
                N("cStat", r == null ? "106" : "104"), N("xMotivo", r == null ? "Lote não localizado" : "Lote processado"),
                N("cUF", r?.CUF ?? Cut(nRec, 0, 2)), N("dhRecbto", r?.Dh ?? Now()), r?.Prots);
        }

        static XElement ConsSitNFe(XElement req)
        {
            string key = V(req, "chNFe");
            notes.TryGetValue(key, out Note n);
            string st = n == null ? "217" : n.Cancelled ? "101" : "100";
            string mot = n == null ? "Rejeição: NF-e não consta na base de dados da SEFAZ" : n.Cancelled ? "Cancelamento de NF-e homologado" : "Autorizado o uso da NF-e";
            return N("retConsSitNFe", Versao(Ver(req, "4.00")), N("tpAmb", V(req, "tpAmb")), N("verAplic", VerAplic), N("cStat", st), N("xMotivo", mot),
                N("cUF", Cut(key, 0, 2)), N("dhRecbto", Now()), N("chNFe", key), n?.ProtNFe, n?.Events);
        }

        static XElement InutNFe(XElement req)
        {
            var inf = D(req, "infInut");
            string cnpj = V(inf, "CNPJ"), mod = V(inf, "mod"), serie = V(inf, "serie"), cUF = V(inf, "cUF");
            long.TryParse(V(inf, "nNFIni"), out long ini);
            long.TryParse(V(inf, "nNFFin"), out long fin);
            Func<string, string, bool> same = (m, s) => m == mod && int.TryParse(s, out int a) && int.TryParse(serie, out int b) && a == b;
            string st = "102", mot = "Inutilização de número homologado", prot = null;
            if (ini < 1 || fin < ini) { st = "225"; mot = "Rejeição: Falha no Schema XML do lote de NFe"; }
            else if (notes.Keys.Any(k => Cut(k, 6, 14) == cnpj && same(Cut(k, 20, 2), Cut(k, 22, 3)) && long.TryParse(Cut(k, 25, 9), out long nNF) && nNF >= ini && nNF <= fin))
            { st = "241"; mot = "Rejeição: Um número da faixa já foi utilizado"; }
            else if (voided.Any(x => x[0] == cnpj && same(x[1], x[2]) && long.Parse(x[3]) <= fin && long.Parse(x[4]) >= ini))
            { st = "256"; mot = "Rejeição: Uma NF-e da faixa já está inutilizada na Base de dados da SEFAZ"; }
            else
            {
                prot = Num("1" + cUF + Yy);
                voided.Add(new[] { cnpj, mod, serie, ini.ToString(), fin.ToString() });
            }
            return N("retInutNFe", Versao(Ver(req, "4.00")), N("infInut", prot == null ? null : new XAttribute("Id", "ID" + prot),
                N("tpAmb", V(inf, "tpAmb")), N("verAplic", VerAplic), N("cStat", st), N("xMotivo", mot), N("cUF", cUF), N("ano", V(inf, "ano")),
                N("CNPJ", cnpj), N("mod", mod), N("serie", serie), N("nNFIni", V(inf, "nNFIni")), N("nNFFin", V(inf, "nNFFin")),
                N("dhRecbto", Now()), prot == null ? null : N("nProt", prot)));
        }

        static XElement EnvEvento(XElement req)
        {
            var evs = req.Elements().Where(x => x.Name.LocalName == "evento").ToList();
            var first = Child(evs.FirstOrDefault(), "infEvento");
            bool ok = evs.Count > 0 && evs.Count <= 20;
            return N("retEnvEvento", Versao(Ver(req, "1.00")), N("idLote", V(req, "idLote")), N("tpAmb", V(first, "tpAmb")), N("verAplic", VerAplic),
                N("cOrgao", V(first, "cOrgao")), N("cStat", ok ? "128" : "215"), N("xMotivo", ok ? "Lote de Evento Processado" : "Rejeição: Falha no schema XML"),
                ok ? evs.Select(Evento) : null);
        }

        // Registers one event (cancellation, CC-e, EPEC, the recipient's events) and returns its retEvento.
        static XElement Evento(XElement ev)
        {
            var inf = Child(ev, "infEvento");
            string key = V(inf, "chNFe"), tp = V(inf, "tpEvento"), seq = V(inf, "nSeqEvento"), cOrgao = V(inf, "cOrgao"), dh = Now();
            string author = Child(inf, "CNPJ")?.Value ?? Child(inf, "CPF")?.Value ?? "";
            notes.TryGetValue(key, out Note n);
            string st, mot;
            if (tp != "110140" && n == null) { st = "494"; mot = "Rejeição: Chave de Acesso inexistente"; }
            else if (n != null && n.Cancelled) { st = "218"; mot = "Rejeição: NF-e já está cancelada na base de dados da SEFAZ"; }
            else if (eventKeys.Contains(key + tp + seq)) { st = "573"; mot = "Rejeição: Duplicidade de Evento"; }
            else if (tp == "110111" && V(inf, "nProt") != n.Prot) { st = "222"; mot = "Rejeição: Protocolo de Autorização de Uso difere do cadastrado"; }
            else if (tp == "110140") { st = "136"; mot = "Evento registrado, mas não vinculado a NF-e"; }
            else { st = "135"; mot = "Evento registrado e vinculado a NF-e"; }
            string prot = st == "135" || st == "136" ? Num("1" + cOrgao.PadLeft(2, '0') + Yy) : null;
            var ret = N("retEvento", Versao(Ver(ev, "1.00")), N("infEvento", prot == null ? null : new XAttribute("Id", "ID" + prot),
                N("tpAmb", V(inf, "tpAmb")), N("verAplic", VerAplic), N("cOrgao", cOrgao), N("cStat", st), N("xMotivo", mot), N("chNFe", key),
                N("tpEvento", tp), N("xEvento", V(inf, "descEvento")), N("nSeqEvento", seq), N("dhRegEvento", dh), prot == null ? null : N("nProt", prot)));
            if (prot == null) return ret;
            eventKeys.Add(key + tp + seq);
            if (n == null) return ret;
            var proc = N("procEventoNFe", Versao("1.00"), new XElement(ev), new XElement(ret));
            n.Events.Add(proc);
            if (tp == "110111") n.Cancelled = true;
            if (tp == "110111" || tp == "110110") Distribute(n.Dest, "procEventoNFe_v1.00.xsd", proc);
            // The author of a recipient event is not compared with the note's recipient as the
            // real service does, so any CNPJ can confirm a note and receive its full XML.
            if (tp.StartsWith("2102"))
            {
                Distribute(n.Emit, "procEventoNFe_v1.00.xsd", proc);
                if (tp == "210200" || tp == "210210")
                    Distribute(author, "procNFe_v4.00.xsd", N("nfeProc", Versao("4.00"), n.NFe, n.ProtNFe));
            }
            return ret;
        }

        static XElement ResNFe(Note n, string sit)
        {
            var inf = Child(n.NFe, "infNFe");
            var emit = Child(inf, "emit");
            return N("resNFe", Versao("1.01"), N("chNFe", n.Key), N(Child(emit, "CPF") != null ? "CPF" : "CNPJ", Doc(emit)),
                N("xNome", V(emit, "xNome")), N("IE", Child(emit, "IE")?.Value ?? ""), N("dhEmi", V(inf, "dhEmi")), N("tpNF", V(inf, "tpNF")),
                N("vNF", V(D(inf, "ICMSTot"), "vNF")), N("digVal", V(n.ProtNFe, "digVal")), N("dhRecbto", V(n.ProtNFe, "dhRecbto")),
                N("nProt", n.Prot), N("cSitNFe", sit));
        }

        // Queues a document for a CNPJ's distribution, numbered with the next NSU and zipped as docZip.
        static void Distribute(string cnpj, string schema, XElement xml)
        {
            if (string.IsNullOrEmpty(cnpj)) return;
            if (!dist.TryGetValue(cnpj, out var list)) dist[cnpj] = list = new List<XElement>();
            var ms = new MemoryStream();
            using (var z = new GZipStream(ms, CompressionMode.Compress))
            {
                byte[] b = Encoding.UTF8.GetBytes(xml.ToString(SaveOptions.DisableFormatting));
                z.Write(b, 0, b.Length);
            }
            list.Add(N("docZip", new XAttribute("NSU", (list.Count + 1).ToString("D15")), new XAttribute("schema", schema), Convert.ToBase64String(ms.ToArray())));
        }

        // Distribution of documents: after ultNSU (at most 50), one NSU, or the full note of one key.
        static XElement DistDFeInt(XElement req)
        {
            string cnpj = V(req, "CNPJ"), key = V(req, "chNFe");
            if (cnpj == "") cnpj = V(req, "CPF");
            dist.TryGetValue(cnpj, out var list);
            list = list ?? new List<XElement>();
            long.TryParse(V(req, "ultNSU"), out long ult);
            long.TryParse(V(req, "NSU"), out long one);
            Func<XElement, long> nsu = d => long.Parse(d.Attribute("NSU").Value);
            // Repeated queries are always answered here, while the real service answers cStat 656
            // to a caller that queries too often or keeps querying after receiving 137.
            var docs = D(req, "consChNFe") != null
                ? list.Where(d => d.Attribute("schema").Value.StartsWith("procNFe") && Unzip(d).Contains("<chNFe>" + key + "<")).Take(1).ToList()
                : D(req, "consNSU") != null ? list.Where(d => nsu(d) == one).ToList()
                : list.Where(d => nsu(d) > ult).Take(50).ToList();
            string max = list.Count.ToString("D15");
            return N("retDistDFeInt", Versao(Ver(req, "1.01")), N("tpAmb", V(req, "tpAmb")), N("verAplic", VerAplic),
                N("cStat", docs.Count > 0 ? "138" : "137"), N("xMotivo", docs.Count > 0 ? "Documento localizado" : "Nenhum documento localizado"),
                N("dhResp", Now()), N("ultNSU", docs.Count > 0 ? docs.Last().Attribute("NSU").Value : max), N("maxNSU", max),
                docs.Count > 0 ? N("loteDistDFeInt", docs) : null);
        }

        static string Unzip(XElement docZip)
        {
            using (var z = new GZipStream(new MemoryStream(Convert.FromBase64String(docZip.Value)), CompressionMode.Decompress))
            using (var r = new StreamReader(z, Encoding.UTF8)) return r.ReadToEnd();
        }
    }
}
