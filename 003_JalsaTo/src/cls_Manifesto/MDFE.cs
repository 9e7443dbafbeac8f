using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Security;
using System.Text;
using System.Xml;
using BraroLio;
using JalsaTo.cls;

namespace JalsaTo.cls_Manifesto
{
    /// <summary>
    /// A toll voucher of the manifest (rodo/infANTT/valePed/disp).
    /// </summary>
    public class ValePedagio
    {
        public string CNPJForn = "";
        public string nCompra = "";
        public decimal vValePed;
    }

    /// <summary>
    /// An unloading town and the NF-e keys delivered there.
    /// </summary>
    public class Descarga
    {
        public Municipios municipio;
        public List<string> chaves = new List<string>();
    }

    /// <summary>
    /// The MDF-e 3.00 being edited (mdf), road modal. Its XML is the content of &lt;MDFe&gt; (infMDFe
    /// without signature), stored in mdfe.xml for the service to sign and send.
    /// </summary>
    public class MDFE
    {
        public static MDFE mdf = null;
        private static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        internal Emitente emit = new Emitente();
        internal EnderecoEmitente ender = new EnderecoEmitente();
        /// <summary>nMDF: the row's number in table mdfe, given on the first save.</summary>
        public int numero = 0;
        /// <summary>mod, serie, tpEmit, tpEmis, modal and dhEmi: a new manifest takes them from mdfe_config and keeps them.</summary>
        public string modelo = "";
        public string serie = "";
        public string tpEmit = "";
        public string tpEmis = "";
        public string modal = "";
        public string dhEmi = "";
        public string cMDF = "";
        public string id = "";
        public string RNTRC = "";
        public string infCpl = "";
        public string cUnid = "01";
        public decimal vCarga;
        public decimal qCarga;
        public List<Municipios> carregamento = new List<Municipios>();
        public List<string> percurso = new List<string>();
        public List<Descarga> descarga = new List<Descarga>();
        public Veiculos veiculo = new Veiculos();
        public List<string[]> condutores = new List<string[]>();   // { nome, cpf }
        public List<Veiculos> reboques = new List<Veiculos>();
        public List<ValePedagio> vales = new List<ValePedagio>();

        /// <summary>
        /// A new manifest of the company chosen in fSelecionaEmpresa; the issuer's data come from its
        /// last stored manifest, if any.
        /// </summary>
        public static void novoMDFE()
        {
            mdf = new MDFE();
            mdf.emit.cnpj_ = fAdicionaNotas.cnpj_;
            mdf.modelo = ConfiguracoesMDF.getModelo();
            mdf.serie = ConfiguracoesMDF.getSerie();
            mdf.tpEmit = ConfiguracoesMDF.getTipoEmitente();
            mdf.tpEmis = ConfiguracoesMDF.getFormaEmissao();
            mdf.modal = ConfiguracoesMDF.getModalidadeTransporte();
            regCNPJ r = regCNPJ.getRegCnpj(fAdicionaNotas.cnpj_);
            if (r != null)
                mdf.emit.xNome_ = r.razao_;
            try
            {
                DataTable t = Banco.consulta("SELECT xml FROM mdfe WHERE cnpj = ? AND xml IS NOT NULL ORDER BY numero DESC", fAdicionaNotas.cnpj_);
                if (t.Rows.Count > 0)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(t.Rows[0]["xml"].ToString());
                    mdf.lerEmitente(doc);
                }
            }
            catch (Exception)
            {
                // Without a readable earlier manifest the user types the issuer's data.
            }
        }

        public static bool loadFromXML(string xml)
        {
            try
            {
                mdf = ler(xml);
                return true;
            }
            catch (Exception ex)
            {
                DorvoTo.MessageErro("Impossível Carregar o MDFe!\n" + ex.Message);
                return false;
            }
        }

        public Municipios[] getArrayMunicipioCarregamento() { return carregamento.ToArray(); }
        public Municipios[] getArrayMunicipioDescarregamento()
        {
            Municipios[] a = new Municipios[descarga.Count];
            for (int i = 0; i < descarga.Count; i++)
                a[i] = descarga[i].municipio;
            return a;
        }
        public Veiculos getVeiculo() { return veiculo; }
        public ValePedagio[] getArrayValePedagio() { return vales.ToArray(); }

        /// <summary>
        /// Adds a note to the unloading town of its delivery place (entrega, else enderDest) and its
        /// value and gross weight to the totals. A key already in the manifest is left as it is.
        /// </summary>
        public void adicionaNFe(string chave, string xmlNFe)
        {
            foreach (Descarga existente in descarga)
                if (existente.chaves.Contains(chave))
                    return;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlNFe);
            XmlNode local = doc.GetElementsByTagName("entrega")[0] ?? doc.GetElementsByTagName("enderDest")[0];
            if (local == null)
                throw new Exception("NF-e sem endereço de entrega do destinatário");
            string cMun = v(local, "cMun");
            Descarga d = null;
            for (int i = 0; d == null && i < descarga.Count; i++)
                if (descarga[i].municipio.cMun == cMun)
                    d = descarga[i];
            if (d == null)
            {
                d = new Descarga();
                d.municipio = new Municipios(v(local, "UF"), cMun, v(local, "xMun"));
                descarga.Add(d);
            }
            d.chaves.Add(chave);
            vCarga += dec(v(doc.DocumentElement, "vNF"));
            foreach (XmlNode p in doc.GetElementsByTagName("pesoB"))
                qCarga += dec(p.InnerText);
        }

        public void removeNFe(string chave)
        {
            foreach (Descarga d in descarga)
                d.chaves.Remove(chave);
            for (int i = descarga.Count - 1; i >= 0; i--)
                if (descarga[i].chaves.Count == 0)
                    descarga.RemoveAt(i);
        }

        /// <summary>
        /// Stores the manifest with status "em digitação" (a new one first takes its number); the
        /// main window's Enviar queues it for the service. Throws when a required field is missing;
        /// false when the database failed (dbMDFE has shown why).
        /// </summary>
        public bool gravar()
        {
            valida();
            if (numero <= 0)
                numero = dbMDFE.getNumeroSequencialMDFe(emit.cnpj_);
            if (numero <= 0)
                return false;
            string xml = geraXML();
            return dbMDFE.gravaMDF(emit.cnpj_, numero, id, xml, StatusInternosMDF.STATUS_EM_DIGITACAO.getcStat(),
                StatusInternosMDF.STATUS_EM_DIGITACAO.getxMotivo());
        }

        private void valida()
        {
            string[,] obrigatorios = { { emit.cnpj_, "o CNPJ do emitente" }, { emit.ie_, "a IE do emitente" }, { emit.xNome_, "a razão social do emitente" },
                { ender.xLgr_, "o logradouro do emitente" }, { ender.nro_, "o número do endereço do emitente" }, { ender.xBairro_, "o bairro do emitente" },
                { ender.cMun_, "o município do emitente" }, { veiculo.placa, "o veículo" }, { veiculo.tara, "a tara do veículo" },
                { veiculo.tpRod, "o tipo de rodado do veículo" }, { veiculo.tpCar, "o tipo de carroceria do veículo" }, { veiculo.UF, "a UF do veículo" } };
            for (int i = 0; i < obrigatorios.GetLength(0); i++)
                if (obrigatorios[i, 0].Trim().Length == 0)
                    throw new Exception("Informe " + obrigatorios[i, 1] + "!");
            if (carregamento.Count == 0)
                throw new Exception("Informe o município de carregamento!");
            if (descarga.Count == 0)
                throw new Exception("Adicione as NF-e do manifesto!");
            if (condutores.Count == 0)
                throw new Exception("Informe o condutor do veículo!");
        }

        /// <summary>
        /// infMDFe with its Id: cUF, AAMM, CNPJ, mod, serie, nMDF, tpEmis, cMDF and the check digit.
        /// </summary>
        public string geraXML()
        {
            serie = int.Parse(serie).ToString();
            Certificado cert = Configs.getConfigCNPJ(emit.cnpj_);
            if (dhEmi.Length == 0)
                dhEmi = DateTime.Now.ToString("yyyy-MM-dd'T'HH:mm:sszzz", inv);
            string cUF = dbMDFE.convertCodUFtoInt(ender.UF_).ToString("00");
            if (cMDF.Length != 8)
                cMDF = new Random().Next(0, 100000000).ToString("00000000");
            string chave = cUF + dhEmi.Substring(2, 2) + dhEmi.Substring(5, 2) + emit.cnpj_ + modelo.PadLeft(2, '0') + serie.PadLeft(3, '0') +
                numero.ToString("000000000") + tpEmis + cMDF;
            chave += digito(chave);
            id = "MDFe" + chave;

            StringBuilder x = new StringBuilder("<infMDFe versao=\"3.00\" Id=\"" + id + "\"><ide>");
            x.Append(t("cUF", cUF) + t("tpAmb", cert != null && cert.ambiente_ == "1" ? "1" : "2") + t("tpEmit", tpEmit) +
                t("mod", modelo) + t("serie", serie) + t("nMDF", numero.ToString()) + t("cMDF", cMDF) + t("cDV", chave.Substring(43)) +
                t("modal", modal) + t("dhEmi", dhEmi) + t("tpEmis", tpEmis) +
                t("procEmi", "0") + t("verProc", Versao.versaoMDF_) + t("UFIni", carregamento[0].UF) + t("UFFim", descarga[descarga.Count - 1].municipio.UF));
            foreach (Municipios m in carregamento)
                x.Append("<infMunCarrega>" + t("cMunCarrega", m.cMun) + t("xMunCarrega", m.xMun) + "</infMunCarrega>");
            foreach (string uf in percurso)
                x.Append("<infPercurso>" + t("UFPer", uf) + "</infPercurso>");
            x.Append("</ide><emit>" + t("CNPJ", emit.cnpj_) + t("IE", emit.ie_) + t("xNome", emit.xNome_) + t("xFant", emit.xFant_, true) +
                "<enderEmit>" + t("xLgr", ender.xLgr_) + t("nro", ender.nro_) + t("xCpl", ender.xCpl_, true) + t("xBairro", ender.xBairro_) +
                t("cMun", ender.cMun_) + t("xMun", ender.xMun_) + t("CEP", ender.CEP_, true) + t("UF", ender.UF_) + t("fone", ender.fone_, true) +
                t("email", ender.email_, true) + "</enderEmit></emit>");
            x.Append("<infModal versaoModal=\"3.00\"><rodo>");
            if (RNTRC.Length > 0 || vales.Count > 0)
            {
                x.Append("<infANTT>" + t("RNTRC", RNTRC, true));
                if (vales.Count > 0)
                {
                    x.Append("<valePed>");
                    foreach (ValePedagio vp in vales)
                        x.Append("<disp>" + t("CNPJForn", vp.CNPJForn) + t("nCompra", vp.nCompra) + t("vValePed", vp.vValePed.ToString("0.00", inv)) + "</disp>");
                    x.Append("</valePed>");
                }
                x.Append("</infANTT>");
            }
            x.Append("<veicTracao>" + t("placa", veiculo.placa) + t("tara", veiculo.tara) + t("capKG", veiculo.capKG, true));
            foreach (string[] c in condutores)
                x.Append("<condutor>" + t("xNome", c[0]) + t("CPF", c[1]) + "</condutor>");
            x.Append(t("tpRod", veiculo.tpRod) + t("tpCar", veiculo.tpCar) + t("UF", veiculo.UF) + "</veicTracao>");
            foreach (Veiculos r in reboques)
                x.Append("<veicReboque>" + t("placa", r.placa) + t("tara", r.tara) + t("capKG", r.capKG) + t("tpCar", r.tpCar) + t("UF", r.UF) + "</veicReboque>");
            x.Append("</rodo></infModal><infDoc>");
            int qNFe = 0;
            foreach (Descarga d in descarga)
            {
                x.Append("<infMunDescarga>" + t("cMunDescarga", d.municipio.cMun) + t("xMunDescarga", d.municipio.xMun));
                foreach (string ch in d.chaves)
                    x.Append("<infNFe>" + t("chNFe", ch) + "</infNFe>");
                x.Append("</infMunDescarga>");
                qNFe += d.chaves.Count;
            }
            x.Append("</infDoc><tot>" + t("qNFe", qNFe.ToString()) + t("vCarga", vCarga.ToString("0.00", inv)) +
                t("cUnid", cUnid) + t("qCarga", qCarga.ToString("0.0000", inv)) + "</tot>");
            if (infCpl.Trim().Length > 0)
                x.Append("<infAdic>" + t("infCpl", infCpl) + "</infAdic>");
            return x.Append("</infMDFe>").ToString();
        }

        /// <summary>
        /// Modulo 11 check digit of the access key (weights 2 to 9 from the right; remainders 0 and 1 give 0).
        /// </summary>
        public static int digito(string chave)
        {
            int soma = 0, peso = 2;
            for (int i = chave.Length - 1; i >= 0; i--)
            {
                soma += (chave[i] - '0') * peso;
                peso = peso == 9 ? 2 : peso + 1;
            }
            return soma % 11 < 2 ? 0 : 11 - soma % 11;
        }

        private static string t(string tag, string valor, bool opcional = false)
        {
            valor = (valor ?? "").Trim();
            return opcional && valor.Length == 0 ? "" : "<" + tag + ">" + SecurityElement.Escape(valor) + "</" + tag + ">";
        }

        private static string v(XmlNode n, string tag)
        {
            XmlNode f = n.SelectSingleNode(".//*[local-name()='" + tag + "']");
            return f == null ? "" : f.InnerText;
        }

        private static decimal dec(string s)
        {
            decimal d;
            return decimal.TryParse(s, NumberStyles.Number, inv, out d) ? d : 0;
        }

        private static Municipios municipio(string cMun, string xMun)
        {
            return new Municipios(dbMDFE.convertCodUFtoStr(int.Parse(cMun.Substring(0, 2))), cMun, xMun);
        }

        private void lerEmitente(XmlDocument doc)
        {
            XmlNode e = doc.GetElementsByTagName("emit")[0], en = doc.GetElementsByTagName("enderEmit")[0];
            emit.cnpj_ = v(e, "CNPJ");
            emit.ie_ = v(e, "IE");
            emit.xNome_ = v(e, "xNome");
            emit.xFant_ = v(e, "xFant");
            ender.xLgr_ = v(en, "xLgr");
            ender.nro_ = v(en, "nro");
            ender.xCpl_ = v(en, "xCpl");
            ender.xBairro_ = v(en, "xBairro");
            ender.cMun_ = v(en, "cMun");
            ender.xMun_ = v(en, "xMun");
            ender.CEP_ = v(en, "CEP");
            ender.UF_ = v(en, "UF");
            ender.fone_ = v(en, "fone");
            ender.email_ = v(en, "email");
        }

        private static MDFE ler(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlElement inf = (XmlElement)doc.GetElementsByTagName("infMDFe")[0];
            MDFE m = new MDFE();
            m.id = inf.GetAttribute("Id");
            m.numero = int.Parse(v(inf, "nMDF"));
            m.cMDF = v(inf, "cMDF");
            m.modelo = v(inf, "mod");
            m.serie = v(inf, "serie");
            m.tpEmit = v(inf, "tpEmit");
            m.tpEmis = v(inf, "tpEmis");
            m.modal = v(inf, "modal");
            m.dhEmi = v(inf, "dhEmi");
            m.lerEmitente(doc);
            foreach (XmlNode n in doc.GetElementsByTagName("infMunCarrega"))
                m.carregamento.Add(municipio(v(n, "cMunCarrega"), v(n, "xMunCarrega")));
            foreach (XmlNode n in doc.GetElementsByTagName("UFPer"))
                m.percurso.Add(n.InnerText);
            foreach (XmlNode n in doc.GetElementsByTagName("infMunDescarga"))
            {
                Descarga d = new Descarga();
                d.municipio = municipio(v(n, "cMunDescarga"), v(n, "xMunDescarga"));
                foreach (XmlNode c in ((XmlElement)n).GetElementsByTagName("chNFe"))
                    d.chaves.Add(c.InnerText);
                m.descarga.Add(d);
            }
            m.RNTRC = v(inf, "RNTRC");
            foreach (XmlNode n in doc.GetElementsByTagName("disp"))
            {
                ValePedagio vp = new ValePedagio();
                vp.CNPJForn = v(n, "CNPJForn");
                vp.nCompra = v(n, "nCompra");
                vp.vValePed = dec(v(n, "vValePed"));
                m.vales.Add(vp);
            }
            foreach (XmlNode n in doc.GetElementsByTagName("condutor"))
                m.condutores.Add(new string[] { v(n, "xNome"), v(n, "CPF") });
            XmlNode vt = doc.GetElementsByTagName("veicTracao")[0];
            m.veiculo = new Veiculos();
            m.veiculo.placa = v(vt, "placa");
            m.veiculo.tara = v(vt, "tara");
            m.veiculo.capKG = v(vt, "capKG");
            m.veiculo.tpRod = v(vt, "tpRod");
            m.veiculo.tpCar = v(vt, "tpCar");
            m.veiculo.UF = v(vt, "UF");
            foreach (XmlNode n in doc.GetElementsByTagName("veicReboque"))
            {
                Veiculos r = new Veiculos();
                r.placa = v(n, "placa");
                r.tara = v(n, "tara");
                r.capKG = v(n, "capKG");
                r.tpCar = v(n, "tpCar");
                r.UF = v(n, "UF");
                m.reboques.Add(r);
            }
            m.vCarga = dec(v(inf, "vCarga"));
            m.qCarga = dec(v(inf, "qCarga"));
            m.cUnid = v(inf, "cUnid");
            m.infCpl = v(inf, "infCpl");
            return m;
        }
    }
}
