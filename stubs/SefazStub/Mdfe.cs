// STAND-IN, for tests and local runs only: stand-in for the tax authority's MDF-e services (reception,
// receipt query, events, situation query), answering in the published 3.00 layouts. State lives in memory.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SefazStub
{
    static partial class Soap
    {
        static readonly XNamespace Mdf = "http://www.portalfiscal.inf.br/mdfe";

        class Manifest { public string Key, Prot, Stat = "100"; public XElement ProtMDFe; public List<XElement> Events = new List<XElement>(); }

        static readonly Dictionary<string, Manifest> manifests = new Dictionary<string, Manifest>();
        static readonly Dictionary<string, Receipt> mdfReceipts = new Dictionary<string, Receipt>();

        static XElement M(string name, params object[] content) => new XElement(Mdf + name, content);

        static XElement EnviMDFe(XElement req)
        {
            string v = Ver(req, "3.00"), dh = Now();
            var mdfes = req.Elements().Where(x => x.Name.LocalName == "MDFe").ToList();
            string tpAmb = V(mdfes.FirstOrDefault(), "tpAmb"), cUF = V(mdfes.FirstOrDefault(), "cUF");
            bool ok = mdfes.Count > 0;
            string nRec = ok ? Num(cUF + "1") : null;
            var prots = new List<XElement>();
            foreach (var m in mdfes)
            {
                var inf = Child(m, "infMDFe");
                string key = (inf?.Attribute("Id")?.Value ?? "").Replace("MDFe", ""), st = "100", mot = "Autorizado o uso do MDF-e", prot = null;
                // Only the key length and earlier keys are checked here, while the real service
                // also validates the XML schema and the signature and rejects a document that
                // fails them.
                if (key.Length != 44) { st = "225"; mot = "Rejeição: Falha no Schema XML do MDF-e"; }
                else if (manifests.TryGetValue(key, out Manifest old)) { st = "204"; mot = "Rejeição: Duplicidade de MDF-e [nProt:" + old.Prot + "]"; }
                else prot = Num("9" + key.Substring(0, 2) + Yy);
                var p = M("protMDFe", Versao(v), M("infProt", prot == null ? null : new XAttribute("Id", "ID" + prot), M("tpAmb", tpAmb),
                    M("verAplic", VerAplic), M("chMDFe", key), M("dhRecbto", dh), prot == null ? null : M("nProt", prot),
                    M("digVal", V(D(m, "Signature"), "DigestValue")), M("cStat", st), M("xMotivo", mot)));
                prots.Add(p);
                if (prot != null) manifests[key] = new Manifest { Key = key, Prot = prot, ProtMDFe = p };
            }
            if (ok) mdfReceipts[nRec] = new Receipt { CUF = cUF, TpAmb = tpAmb, Dh = dh, Prots = prots };
            return M("retEnviMDFe", Versao(v), M("tpAmb", tpAmb), M("cUF", cUF), M("verAplic", VerAplic),
                M("cStat", ok ? "103" : "225"), M("xMotivo", ok ? "Arquivo recebido com sucesso" : "Rejeição: Falha no Schema XML do MDF-e"),
                ok ? M("infRec", M("nRec", nRec), M("dhRecbto", dh), M("tMed", "1")) : null);
        }

        static XElement ConsReciMDFe(XElement req)
        {
            string nRec = V(req, "nRec");
            mdfReceipts.TryGetValue(nRec, out Receipt r);
            return M("retConsReciMDFe", Versao(Ver(req, "3.00")), M("tpAmb", r?.TpAmb ?? V(req, "tpAmb")), M("verAplic", VerAplic), M("nRec", nRec),
                M("cStat", r == null ? "106" : "104"), M("xMotivo", r == null ? "Arquivo não localizado" : "Arquivo processado"),
                M("cUF", r?.CUF ?? Cut(nRec, 0, 2)), r?.Prots);
        }

        // Cancellation 110111, closing 110112, driver inclusion 110114 (and any other event of a known manifest).
        static XElement EventoMDFe(XElement ev)
        {
            var inf = Child(ev, "infEvento");
            string key = V(inf, "chMDFe"), tp = V(inf, "tpEvento"), cOrgao = V(inf, "cOrgao"), dh = Now(), st, mot;
            manifests.TryGetValue(key, out Manifest m);
            // A closed manifest (Stat 132) still accepts events here, cancellation included, while
            // the real service refuses to cancel an MDF-e that has been closed.
            if (m == null) { st = "217"; mot = "Rejeição: MDF-e não consta na base de dados da SEFAZ"; }
            else if (m.Stat == "101") { st = "218"; mot = "Rejeição: MDF-e já está cancelado na base de dados da SEFAZ"; }
            else if (tp == "110111" && V(inf, "nProt") != m.Prot) { st = "222"; mot = "Rejeição: Protocolo de Autorização de Uso difere do cadastrado"; }
            else { st = "135"; mot = "Evento registrado e vinculado a MDF-e"; }
            string prot = st == "135" ? Num("9" + cOrgao.PadLeft(2, '0') + Yy) : null;
            var ret = M("retEventoMDFe", Versao(Ver(ev, "3.00")), M("infEvento", prot == null ? null : new XAttribute("Id", "ID" + prot),
                M("tpAmb", V(inf, "tpAmb")), M("verAplic", VerAplic), M("cOrgao", cOrgao), M("cStat", st), M("xMotivo", mot), M("chMDFe", key),
                M("tpEvento", tp), M("xEvento", V(inf, "descEvento")), M("nSeqEvento", V(inf, "nSeqEvento")), M("dhRegEvento", dh),
                prot == null ? null : M("nProt", prot)));
            if (prot != null)
            {
                m.Events.Add(M("procEventoMDFe", Versao(Ver(ev, "3.00")), new XElement(ev), new XElement(ret)));
                if (tp == "110111") m.Stat = "101";
                if (tp == "110112") m.Stat = "132";
            }
            return ret;
        }

        static XElement ConsSitMDFe(XElement req)
        {
            string key = V(req, "chMDFe");
            manifests.TryGetValue(key, out Manifest m);
            string st = m?.Stat ?? "217";
            string mot = st == "100" ? "Autorizado o uso do MDF-e" : st == "101" ? "Cancelamento de MDF-e homologado"
                       : st == "132" ? "Encerramento de MDF-e homologado" : "Rejeição: MDF-e não consta na base de dados da SEFAZ";
            return M("retConsSitMDFe", Versao(Ver(req, "3.00")), M("tpAmb", V(req, "tpAmb")), M("verAplic", VerAplic), M("cStat", st),
                M("xMotivo", mot), M("cUF", Cut(key, 0, 2)), m?.ProtMDFe, m?.Events);
        }
    }
}
