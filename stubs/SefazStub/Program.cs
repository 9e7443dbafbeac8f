// STAND-IN, for tests and local runs only: a stand-in for the tax authority's SOAP web services (NF-e, NFC-e,
// MDF-e, NFS-e), the licence server and the storage server. It is not the real service and never reaches it.
// It listens on 127.0.0.1 as the HTTP proxy that the settings name (usaProxy/endProxy/portaProxy): plain http
// requests arrive with an absolute URI; https ones arrive as CONNECT, after which it ends TLS itself with a
// certificate for the asked host, signed by the local test CA that stubs/start-stubs.sh makes (run/ca).
// Usage: mono SefazStub.exe [port=3128] [ca folder=run/ca] [data folder=run]
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SefazStub
{
    /// <summary>
    /// Accepts each loopback connection on its own thread and reads HTTP proxy requests from it. It
    /// answers them locally instead of forwarding them: form posts go to the file-based storage
    /// handler, other POSTs go to the SOAP handler, and the rest get a plain hint. After a CONNECT
    /// it answers 200 and ends TLS itself with a leaf certificate for that host from the test CA,
    /// where a real proxy would relay the bytes to the host unread.
    /// </summary>
    static class Program
    {
        public static string CaDir = "run/ca", DataDir = "run";

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 3128;
            if (args.Length > 1) CaDir = args[1];
            if (args.Length > 2) DataDir = args[2];
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Log("stand-in listening on 127.0.0.1:" + port);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        public static void Log(string s)
        {
            lock (typeof(Program)) Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + s);
        }

        // One connection: proxy requests in a loop (keep-alive); a CONNECT turns the rest of it into TLS.
        static void Serve(TcpClient client)
        {
            using (client)
            {
                Stream s = client.GetStream();
                string host = "", scheme = "http";
                try
                {
                    Req req;
                    while ((req = Req.Read(s)) != null)
                    {
                        if (req.Method == "CONNECT")
                        {
                            host = req.Target.Split(':')[0];
                            Raw(s, "HTTP/1.1 200 Connection established\r\n\r\n");
                            var ssl = new SslStream(s, false);
                            // Only TLS 1.0 to 1.2 are offered, and the false argument asks for no
                            // client certificate. The client certificate that the real SEFAZ
                            // services require for mutual TLS is therefore neither requested nor
                            // checked here.
                            ssl.AuthenticateAsServer(Certs.For(host), false, SslProtocols.Tls12 | SslProtocols.Tls11 | SslProtocols.Tls, false);
                            s = ssl;
                            scheme = "https";
                            continue;
                        }
                        string path = req.Target;
                        if (Uri.TryCreate(path, UriKind.Absolute, out Uri u) && u.Scheme.StartsWith("http"))
                        {
                            host = u.Host;
                            path = u.PathAndQuery;
                        }
                        else if (req.Headers.TryGetValue("Host", out string h) && scheme == "http") host = h.Split(':')[0];
                        int status; string ctype; string body;
                        try { Dispatch(host, path, req, out status, out ctype, out body); }
                        catch (Exception e) { status = 500; ctype = "text/plain; charset=utf-8"; body = "stand-in error: " + e.Message; Log("ERROR " + e); }
                        Log($"{req.Method} {scheme}://{host}{path} -> {status} {Summary(body)}");
                        byte[] b = Encoding.UTF8.GetBytes(body);
                        Raw(s, $"HTTP/1.1 {status} {(status == 200 ? "OK" : "Error")}\r\nContent-Type: {ctype}\r\nContent-Length: {b.Length}\r\n" + (req.Close ? "Connection: close\r\n" : "") + "\r\n");
                        s.Write(b, 0, b.Length);
                        s.Flush();
                        if (req.Close) break;
                    }
                }
                catch (Exception e) when (e is IOException || e is AuthenticationException || e is ObjectDisposedException)
                {
                    if (!(e is IOException)) Log("connection to " + host + ": " + e.Message);
                }
                catch (Exception e) { Log("connection to " + host + ": " + e); }
            }
        }

        static string Summary(string body)
        {
            var m = Regex.Matches(WebUtility.HtmlDecode(body), "<(?:\\w+:)?(cStat|Codigo|Protocolo|Situacao|Sucesso|return)(?:\\s[^>]*)?>([^<]*)<");
            return m.Count > 0 ? string.Join(" ", m.Cast<Match>().Take(3).Select(x => x.Groups[1].Value + "=" + x.Groups[2].Value))
                               : body.Length > 60 ? body.Substring(0, 60) : body;
        }

        static void Raw(Stream s, string text)
        {
            byte[] b = Encoding.ASCII.GetBytes(text);
            s.Write(b, 0, b.Length);
            s.Flush();
        }

        static void Dispatch(string host, string path, Req req, out int status, out string ctype, out string body)
        {
            status = 200;
            string reqType = req.Headers.TryGetValue("Content-Type", out string ct) ? ct : "";
            string text = Encoding.UTF8.GetString(req.Body);
            if (req.Method != "POST")
            {
                ctype = "text/plain; charset=utf-8";
                body = "stand-in for " + host + path + ": POST a SOAP request\n";
            }
            else if (reqType.Contains("x-www-form-urlencoded"))
            {
                ctype = "text/plain; charset=utf-8";
                body = Storage(host, path, text);
            }
            else
            {
                ctype = (reqType.Contains("soap+xml") ? "application/soap+xml" : "text/xml") + "; charset=utf-8";
                string action = req.Headers.TryGetValue("SOAPAction", out string sa) ? sa : Regex.Match(reqType, "action=\"?([^\";]*)").Groups[1].Value;
                body = Soap.Answer(text, action, out status);
            }
        }

        // Stand-in for the storage server's GravaNFe: keeps each note it is sent as <data>/storage/<cnpj>/<chave>.xml
        // and answers in the caller's "code|text" form.
        static readonly object storageLock = new object();

        static string Storage(string host, string path, string form)
        {
            var f = new Dictionary<string, string>();
            foreach (var p in form.Split('&').Select(x => x.Split(new[] { '=' }, 2)))
                f[Uri.UnescapeDataString(p[0].Replace('+', ' '))] = p.Length > 1 ? Uri.UnescapeDataString(p[1].Replace('+', ' ')) : "";
            f.TryGetValue("chave", out string chave);
            f.TryGetValue("cnpj", out string cnpj);
            f.TryGetValue("xml", out string xml);
            if (!path.EndsWith("/GravaNFe", StringComparison.OrdinalIgnoreCase) || chave == null || !Regex.IsMatch(chave, "^[0-9]{44}$"))
                return "0|Parametros invalidos.";
            if (cnpj == null || !Regex.IsMatch(cnpj, "^[0-9]{11,14}$"))
                return "0|Cnpj informado nao cadastrado no Storage.";
            string dir = Path.Combine(DataDir, "storage", cnpj), file = Path.Combine(dir, chave + ".xml");
            lock (storageLock)
            {
                if (File.Exists(file)) return "0|Nota ja existe no Storage.";
                Directory.CreateDirectory(dir);
                File.WriteAllText(file, xml ?? "", new UTF8Encoding(false));
            }
            return "1|Nota gravada com sucesso.";
        }
    }

    // One HTTP/1.x request as a proxy receives it (head, then a Content-Length or chunked body).
    class Req
    {
        public string Method, Target, Version;
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Body = new byte[0];
        public bool Close => Version == "HTTP/1.0" && !Has("Connection", "keep-alive") && !Has("Proxy-Connection", "keep-alive")
                             || Has("Connection", "close") || Has("Proxy-Connection", "close");

        bool Has(string h, string v) => Headers.TryGetValue(h, out string x) && x.IndexOf(v, StringComparison.OrdinalIgnoreCase) >= 0;

        public static Req Read(Stream s)
        {
            string line;
            do { line = Line(s); if (line == null) return null; } while (line.Length == 0);
            var parts = line.Split(' ');
            if (parts.Length < 3) throw new IOException("bad request line");
            var r = new Req { Method = parts[0].ToUpperInvariant(), Target = parts[1], Version = parts[2] };
            while (!string.IsNullOrEmpty(line = Line(s)))
            {
                int i = line.IndexOf(':');
                if (i > 0) r.Headers[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
            if (r.Method == "CONNECT") return r;
            if (r.Has("Expect", "100-continue"))
            {
                byte[] c = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                s.Write(c, 0, c.Length);
                s.Flush();
            }
            var body = new MemoryStream();
            if (r.Has("Transfer-Encoding", "chunked"))
            {
                int n;
                while ((n = Convert.ToInt32(Line(s).Split(';')[0].Trim(), 16)) > 0)
                {
                    Copy(s, body, n);
                    Line(s);
                }
                while (!string.IsNullOrEmpty(Line(s))) { }
            }
            else if (r.Headers.TryGetValue("Content-Length", out string len))
                Copy(s, body, int.Parse(len));
            r.Body = body.ToArray();
            return r;
        }

        static void Copy(Stream s, Stream to, int n)
        {
            var buf = new byte[8192];
            while (n > 0)
            {
                int k = s.Read(buf, 0, Math.Min(n, buf.Length));
                if (k <= 0) throw new IOException("connection closed in the body");
                to.Write(buf, 0, k);
                n -= k;
            }
        }

        static string Line(Stream s)
        {
            var b = new List<byte>();
            int c;
            while ((c = s.ReadByte()) >= 0 && c != '\n') b.Add((byte)c);
            if (c < 0 && b.Count == 0) return null;
            return Encoding.ASCII.GetString(b.ToArray()).TrimEnd('\r');
        }
    }

    // Leaf certificates per asked host, signed by the test CA. Mono has no CertificateRequest, so openssl makes
    // them once per host (one shared leaf key) and they are cached as PKCS#12 under <ca>/hosts/.
    static class Certs
    {
        static readonly Dictionary<string, X509Certificate2> cache = new Dictionary<string, X509Certificate2>();

        public static X509Certificate2 For(string host)
        {
            // A host with other characters, or an empty one, gets the localhost certificate, so a
            // client that checks the name it asked for will refuse the handshake.
            host = Regex.IsMatch(host, "^[A-Za-z0-9.-]{1,200}$") ? host.ToLowerInvariant() : "localhost";
            lock (cache)
            {
                if (cache.TryGetValue(host, out var cert)) return cert;
                string ca = Program.CaDir, dir = Path.Combine(ca, "hosts"), key = Path.Combine(ca, "leaf.key");
                string b = Path.Combine(dir, host), pfx = b + ".pfx";
                Directory.CreateDirectory(dir);
                if (!File.Exists(key)) OpenSsl("genrsa", "-out", key, "2048");
                if (!File.Exists(pfx))
                {
                    File.WriteAllText(b + ".ext", "basicConstraints=CA:FALSE\nkeyUsage=digitalSignature,keyEncipherment\nextendedKeyUsage=serverAuth\n" +
                        "subjectAltName=" + (IPAddress.TryParse(host, out _) ? "IP:" : "DNS:") + host + "\n");
                    OpenSsl("req", "-new", "-key", key, "-subj", "/CN=" + host, "-out", b + ".csr");
                    OpenSsl("x509", "-req", "-in", b + ".csr", "-CA", Path.Combine(ca, "ca.crt"), "-CAkey", Path.Combine(ca, "ca.key"),
                        "-set_serial", "0x" + Guid.NewGuid().ToString("N").Substring(0, 16), "-days", "825", "-sha256", "-extfile", b + ".ext", "-out", b + ".crt");
                    // Mono cannot read OpenSSL 3's default PKCS#12 algorithms; the legacy ones it can.
                    OpenSsl("pkcs12", "-export", "-inkey", key, "-in", b + ".crt", "-out", pfx + ".tmp", "-passout", "pass:stub",
                        "-certpbe", "PBE-SHA1-3DES", "-keypbe", "PBE-SHA1-3DES", "-macalg", "sha1");
                    File.Move(pfx + ".tmp", pfx);
                }
                return cache[host] = new X509Certificate2(pfx, "stub", X509KeyStorageFlags.Exportable);
            }
        }

        static void OpenSsl(params string[] args)
        {
            var psi = new ProcessStartInfo("openssl", string.Join(" ", args.Select(a => "\"" + a + "\"")))
            { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            using (var p = Process.Start(psi))
            {
                string err = p.StandardError.ReadToEnd();
                p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new Exception("openssl " + args[0] + ": " + err);
            }
        }
    }
}
