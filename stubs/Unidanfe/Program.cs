// Stand-in for danfe\unidanfe.exe, the outside program that renders and prints DANFE, DACCE and DAMDFE
// documents, which can't be had here. It takes the same named arguments (arquivo, nfe, configuracao,
// impressora, copias, imprimir, visualizar, Logotipo, NomePDF, PastaPDF, arquivoauxiliar, ArquivoEPEC,
// SaidaErros, Delete, configurar), reads the XML it is given and:
//  - writes a one-page PDF of the document's main fields to NomePDF (or PastaPDF\<key>.pdf);
//  - with visualizar=1, writes that PDF to the temp folder in place of a preview window;
//  - with imprimir=1 (the default), appends one line per copy naming the printer to
//    unidanfe-print.log beside this exe, in place of printing;
//  - with Delete=1, deletes the input files (arquivo and nfe).
// configurar=1 (the settings window) only logs. Errors are logged, and the exit code is then 1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

static class Program
{
    static readonly bool Unix = Path.DirectorySeparatorChar == '/';
    static string logFile;

    static int Main(string[] args)
    {
        // Under Mono a caller's "<dir>\danfe\unidanfe.exe" reaches us with the backslashes kept in our
        // own location, so it is normalised before finding the folder.
        logFile = Path.Combine(Path.GetDirectoryName(Fix(Assembly.GetEntryAssembly().Location)), "unidanfe-print.log");
        var a = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (string arg in args)
        {
            int eq = arg.IndexOf('=');
            if (eq > 0) a[arg.Substring(0, eq).Trim()] = arg.Substring(eq + 1).Trim().Trim('"');
        }
        try
        {
            if (Arg(a, "configurar") == "1") { Log("configurar"); return 0; }
            string arquivo = Fix(Arg(a, "arquivo"));
            if (arquivo.Length == 0) throw new ArgumentException("arquivo= is missing");
            var doc = new XmlDocument();
            doc.Load(arquivo);
            string key;
            List<string> lines = Fields(doc, a, out key);

            string pdf = Fix(Arg(a, "NomePDF")), pasta = Fix(Arg(a, "PastaPDF"));
            if (pdf.Length > 0 && !Path.IsPathRooted(pdf))
                pdf = Path.Combine(pasta.Length > 0 ? pasta : Path.GetDirectoryName(Path.GetFullPath(arquivo)), pdf);
            else if (pdf.Length == 0 && pasta.Length > 0)
                pdf = Path.Combine(pasta, key + ".pdf");
            if (pdf.Length > 0) WritePdf(pdf, lines);

            if (Arg(a, "visualizar") == "1")
            {
                string preview = Path.Combine(Path.GetTempPath(), "unidanfe-" + key + ".pdf");
                WritePdf(preview, lines);
                Log("visualizar\t" + preview + "\t" + arquivo);
            }
            if (Arg(a, "imprimir", "1") == "1")
            {
                int copias = int.Parse(Arg(a, "copias", "1"));
                for (int i = 1; i <= copias; i++)
                    Log("imprimir\timpressora=" + Arg(a, "impressora", "PADRAO") + "\tcopia=" + i + "/" + copias
                        + "\tconfiguracao=" + Arg(a, "configuracao", "RETRATO") + "\tchave=" + key + "\t" + arquivo);
            }
            if (Arg(a, "Delete") == "1")
            {
                File.Delete(arquivo);
                if (Arg(a, "nfe").Length > 0) File.Delete(Fix(Arg(a, "nfe")));
            }
            return 0;
        }
        catch (Exception e)
        {
            Log("erro\t" + e.Message + "\t" + string.Join(" ", args));
            Console.Error.WriteLine(e.Message);
            return 1;
        }
    }

    static string Arg(Dictionary<string, string> a, string k, string def = "")
    {
        string v;
        return a.TryGetValue(k, out v) && v.Length > 0 ? v : def;
    }

    static string Fix(string path) { return Unix ? path.Replace('\\', '/') : path; }

    static void Log(string line)
    {
        File.AppendAllText(logFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + line + Environment.NewLine);
    }

    static XmlElement El(XmlNode scope, string name)
    {
        if (scope == null) return null;
        XmlNodeList l = scope is XmlDocument ? ((XmlDocument)scope).GetElementsByTagName(name) : ((XmlElement)scope).GetElementsByTagName(name);
        return l.Count > 0 ? (XmlElement)l[0] : null;
    }

    static string T(XmlNode scope, params string[] names)
    {
        foreach (string n in names) { XmlElement e = El(scope, n); if (e != null) return e.InnerText.Trim(); }
        return "";
    }

    static string Party(XmlElement e)
    {
        return e == null ? "" : T(e, "xNome") + "  " + T(e, "CNPJ", "CPF", "idEstrangeiro");
    }

    // The document's main fields as text lines: NF-e/NFC-e, CC-e (with its NF-e from nfe=) or MDF-e.
    static List<string> Fields(XmlDocument doc, Dictionary<string, string> a, out string key)
    {
        var l = new List<string>();
        XmlElement nfe = El(doc, "infNFe"), mdfe = El(doc, "infMDFe"), ev = El(doc, "infEvento");
        if (nfe == null && mdfe == null && ev != null)
        {
            key = T(ev, "chNFe");
            l.Add("DACCE - CARTA DE CORRECAO ELETRONICA");
            l.Add("Chave da NF-e: " + key);
            l.Add("Evento: " + T(ev, "tpEvento") + "  Sequencia: " + T(ev, "nSeqEvento") + "  Data: " + T(ev, "dhEvento"));
            l.Add("Emitente: " + T(ev, "CNPJ", "CPF"));
            l.Add("Correcao: " + T(ev, "xCorrecao"));
            if (Arg(a, "nfe").Length > 0)
            {
                var n = new XmlDocument();
                n.Load(Fix(Arg(a, "nfe")));
                l.Add("NF-e: numero " + T(n, "nNF") + "  serie " + T(n, "serie") + "  emitente " + Party(El(n, "emit")));
            }
        }
        else if (mdfe != null)
        {
            key = mdfe.GetAttribute("Id").Replace("MDFe", "");
            l.Add("DAMDFE - DOCUMENTO AUXILIAR DO MANIFESTO ELETRONICO DE DOCUMENTOS FISCAIS");
            l.Add("Chave: " + key);
            l.Add("Numero: " + T(mdfe, "nMDF") + "  Serie: " + T(mdfe, "serie") + "  Emissao: " + T(mdfe, "dhEmi"));
            l.Add("Emitente: " + Party(El(mdfe, "emit")));
            l.Add("Percurso: " + T(mdfe, "UFIni") + " a " + T(mdfe, "UFFim"));
            l.Add("Valor da carga: " + T(mdfe, "vCarga") + "  Quantidade: " + T(mdfe, "qCarga"));
        }
        else if (nfe != null)
        {
            key = nfe.GetAttribute("Id").Replace("NFe", "");
            l.Add(T(nfe, "mod") == "65" ? "DANFE NFC-e - DOCUMENTO AUXILIAR DA NOTA FISCAL DE CONSUMIDOR ELETRONICA"
                                        : "DANFE - DOCUMENTO AUXILIAR DA NOTA FISCAL ELETRONICA");
            l.Add("Chave de acesso: " + key);
            l.Add("Numero: " + T(nfe, "nNF") + "  Serie: " + T(nfe, "serie") + "  Emissao: " + T(nfe, "dhEmi", "dEmi"));
            l.Add("Natureza da operacao: " + T(nfe, "natOp"));
            l.Add("Emitente: " + Party(El(nfe, "emit")));
            l.Add("Destinatario: " + Party(El(nfe, "dest")));
            l.Add("Valor total da nota: " + T(El(nfe, "ICMSTot"), "vNF"));
        }
        else throw new InvalidDataException("no infNFe, infMDFe or infEvento in " + Arg(a, "arquivo"));

        string prot = T(doc, "nProt");
        XmlDocument aux = Load(Arg(a, "arquivoauxiliar"));
        if (prot.Length == 0 && aux != null) prot = T(aux, "protocolonfe");
        l.Add("Protocolo de autorizacao: " + (prot.Length > 0 ? prot + "  " + T(doc, "dhRecbto", "dhRegEvento") : "(sem protocolo)"));
        XmlDocument epec = Load(Arg(a, "ArquivoEPEC"));
        if (epec != null) l.Add("EPEC: protocolo " + T(epec, "nProt"));
        if (aux != null && T(aux, "textocanhoto").Length > 0) l.Add("Canhoto: " + T(aux, "textocanhoto"));
        l.Add("Configuracao: " + Arg(a, "configuracao", "RETRATO") + "  Logotipo: " + Arg(a, "Logotipo", "-"));
        return l;
    }

    static XmlDocument Load(string file)
    {
        file = Fix(file);
        if (file.Length == 0 || !File.Exists(file)) return null;
        var d = new XmlDocument();
        d.Load(file);
        return d;
    }

    // A minimal PDF 1.4: one A4 page of Helvetica text lines, long lines wrapped at a space.
    static void WritePdf(string file, List<string> lines)
    {
        var text = new StringBuilder("BT /F1 9 Tf 13 TL 40 800 Td\n");
        int n = 0;
        foreach (string line in lines)
            for (string s = line; s.Length > 0 && n < 55; n++)
            {
                int cut = s.Length <= 85 ? s.Length : s.LastIndexOf(' ', 85) > 40 ? s.LastIndexOf(' ', 85) + 1 : 85;
                string part = s.Substring(0, cut).TrimEnd();
                s = s.Substring(cut);
                text.Append('(').Append(part.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
            }
        text.Append("ET");
        string[] objs = {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            "<< /Length " + text.Length + " >>\nstream\n" + text + "\nendstream" };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (int i = 0; i < objs.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append(i + 1).Append(" 0 obj\n").Append(objs[i]).Append("\nendobj\n");
        }
        int xref = pdf.Length;
        pdf.Append("xref\n0 ").Append(objs.Length + 1).Append("\n0000000000 65535 f \n");
        foreach (int o in offsets) pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
        pdf.Append("trailer\n<< /Size ").Append(objs.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
        // One byte per character (Latin-1, which WinAnsi matches for Portuguese letters), so the
        // offsets above are byte offsets.
        var bytes = new byte[pdf.Length];
        for (int i = 0; i < pdf.Length; i++) bytes[i] = pdf[i] < 256 ? (byte)pdf[i] : (byte)'?';
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
        File.WriteAllBytes(file, bytes);
    }
}
