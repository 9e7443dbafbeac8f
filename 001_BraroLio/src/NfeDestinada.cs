/*
 * Builds distribution request XML files for NF-e and CT-e, and reads and updates per-document
 * state in the database through the Mysql wrapper over ODBC. The two request builders compose a
 * distDFeInt document from the certificate's environment and state, the company's CNPJ or CPF and
 * the last NSU. They then publish it into cfg.dirInput_ through a temporary file and a rename. The
 * lookup methods open their own Mysql object, run one parameterized query through consultaPorChave
 * and close it, returning a fallback ("0", false, "" or 0) when no row exists or an exception is
 * logged. salvaXmlDownloadNfeManifestada takes the nfeProc element of a downloaded document and
 * writes it to disk with the same temp-and-rename steps.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Text;
using System.Xml;
using Microsoft.VisualBasic;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Security.Cryptography;
using System.Data;
using System.Data.Odbc;

namespace BraroLio
{
    public class NfeDestinada
    {
       
         public const int ZERO = 0;
         public const int LAST = 1;

        /// <summary>
        /// Errors are logged, not thrown, so the caller gets no signal when the request file was
        /// not produced.
        /// </summary>
        public static void geraArquivosdePedidodeNfeDestinada(Configs cfg,Certificado cert,string cnpj,string ultNSU)
        {
          
            string cons = "";
            string dir = "";
            string arq = "";

            try
            {
                cons = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
               "<distDFeInt xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.01\">" +
               "<tpAmb>" + cert.ambiente_ + "</tpAmb>" +
               "<cUFAutor>" + WebAddr.getCodUf(cert.uf_).ToString() + "</cUFAutor>";
                // Only the trimmed length picks the tag: 14 characters give a CNPJ element and any
                // other length a CPF element, but the untrimmed value is what gets written.
                if (cnpj.Trim().Length == 14) cons += "<CNPJ>" + cnpj + "</CNPJ>";
                else cons += "<CPF>" + cnpj + "</CPF>";
                // ultNSU is left-padded with zeros to 15 characters, so "123" becomes
                // "000000000000123"; a longer value is kept as is, since PadLeft never truncates.
                cons += "<distNSU><ultNSU>" + ultNSU.PadLeft(15,'0') +  "</ultNSU></distNSU>" +
               "</distDFeInt>";

               

                dir = cfg.dirInput_;
                // The content goes to a .tmp name first, so the final -consNFDest.xml name only
                // appears once the whole text is written and closed.
                arq = dir + "\\" + cnpj + "-consNFDest.xml.tmp";
                if (File.Exists(arq)) File.Delete(arq);
                StreamWriter sw = new StreamWriter(arq, false, Encoding.Default);
                sw.Write(cons);
                sw.Close();
                // A previous request for the same company is removed first, because Rename throws
                // when the target name already exists.
                if (File.Exists(arq.Replace(".tmp","").Trim())) File.Delete(arq.Replace(".tmp", "").Trim());
                Microsoft.VisualBasic.FileSystem.Rename(arq, dir + "\\" + cnpj + "-consNFDest.xml");
            }
            catch (Exception ex)
            {
                // Newlines are replaced so the message is passed as a single line.
                string msg = ex.Message.Replace('\n', ' ');
                Logs.addLog("NfeDestinada","geraArquivosdePedidodeNfeDestinada()", msg, cfg, cert, "cnpj - " + cnpj);
            }
        }

        /// <summary>
        /// Same steps as the NF-e builder, but with the CT-e namespace and version and the
        /// -consCTEDest.xml name, so both requests for one company can sit in the input directory
        /// together.
        /// </summary>
        public static void geraArquivosdePedidodeCTEDestinada(Configs cfg, Certificado cert, string cnpj, string ultNSU)
        {

            string cons = "";
            string dir = "";
            string arq = "";

            try
            {
                cons = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
               "<distDFeInt xmlns=\"http://www.portalfiscal.inf.br/cte\" versao=\"1.00\">" +
               "<tpAmb>" + cert.ambiente_ + "</tpAmb>" +
               "<cUFAutor>" + WebAddr.getCodUf(cert.uf_).ToString() + "</cUFAutor>";
                if (cnpj.Trim().Length == 14) cons += "<CNPJ>" + cnpj + "</CNPJ>";
                else cons += "<CPF>" + cnpj + "</CPF>";
                cons += "<distNSU><ultNSU>" + ultNSU.PadLeft(15, '0') + "</ultNSU></distNSU>" +
               "</distDFeInt>";



                dir = cfg.dirInput_;
                arq = dir + "\\" + cnpj + "-consCTEDest.xml.tmp";
                if (File.Exists(arq)) File.Delete(arq);
                StreamWriter sw = new StreamWriter(arq, false, Encoding.Default);
                sw.Write(cons);
                sw.Close();
                if (File.Exists(arq.Replace(".tmp", "").Trim())) File.Delete(arq.Replace(".tmp", "").Trim());
                Microsoft.VisualBasic.FileSystem.Rename(arq, dir + "\\" + cnpj + "-consCTEDest.xml");
            }
            catch (Exception ex)
            {
                string msg = ex.Message.Replace('\n', ' ');
                Logs.addLog("NfeDestinada", "geraArquivosdePedidodeCTEDestinada()", msg, cfg, cert, "cnpj - " + cnpj);
            }
        }

        /// <summary>
        /// Runs a query that has exactly one '?' placeholder and returns the filled DataSet, whose
        /// Tables[0] holds the result rows; every lookup in this class goes through here.
        /// </summary>
        private static DataSet consultaPorChave(Mysql mysql, string strsql, string chave)
        {
            OdbcCommand cmd = mysql.getStatement(strsql);
            cmd.Parameters.Clear();
            // OdbcCommand binds parameters by position, so this value fills the single '?' and the
            // @chave name plays no part in matching. A null key is sent as an empty string.
            cmd.Parameters.Add("@chave", OdbcType.VarChar).Value = chave ?? "";
            DataSet ds = new DataSet();
            using (OdbcDataAdapter da = new OdbcDataAdapter(cmd))
            {
                da.Fill(ds);
            }
            // Only the command is disposed here; the Mysql object stays open and the caller closes
            // it.
            cmd.Dispose();
            return ds;
        }
       
        /// <summary>
        /// Returns the last NSU stored for the company in cnpjnsu, or "0" when there is no row, the
        /// column is blank, or any step throws; the request builders pad that "0" to fifteen zeros.
        /// </summary>
        public static string getNSU(Configs cfg, string cnpj, int tipo)
        {
            string UltNSU = "0";
            string strsql = "";
            
            try
            {
                Mysql mysql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_,cfg.protocoloBanco_);

                strsql = " SELECT ultnsu, cnpj from cnpjnsu where cnpj = ?";
                DataView dv = consultaPorChave(mysql, strsql, cnpj).Tables[0].DefaultView;
                if (dv != null)
                {
                    if (dv.Count > 0)
                    {
                        UltNSU = dv[0]["ultnsu"].ToString().Trim();

                        if (UltNSU.Length == 0) UltNSU = "0";
                    }
                    dv.Dispose();
                }

                mysql.close();
                return UltNSU;
            }
            catch (Exception ex)
            {

                string msg = ex.Message.Replace('\n', ' ');
                Logs.addLog("NfeDestinada","getUltimoNSU()", msg, cfg, null, "cnpj - " + cnpj);
                return "0";
            }
        }

        /// <summary>
        /// Same steps as getNSU but against cnpjnsuCTE, so the CT-e sequence is kept apart from the
        /// NF-e one.
        /// </summary>
        public static string getNSUCTE(Configs cfg, string cnpj, int tipo)
        {
            string UltNSU = "0";
            string strsql = "";

            try
            {
                Mysql mysql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                strsql = " SELECT ultnsu, cnpj from cnpjnsuCTE where cnpj = ?";
                DataView dv = consultaPorChave(mysql, strsql, cnpj).Tables[0].DefaultView;
                if (dv != null)
                {
                    if (dv.Count > 0)
                    {
                        UltNSU = dv[0]["ultnsu"].ToString().Trim();

                        if (UltNSU.Length == 0) UltNSU = "0";
                    }
                    dv.Dispose();
                }

                mysql.close();
                return UltNSU;
            }
            catch (Exception ex)
            {

                string msg = ex.Message.Replace('\n', ' ');
                Logs.addLog("NfeDestinada", "getNSUCTE()", msg, cfg, null, "cnpj - " + cnpj);
                return "0";
            }
        }

        public static bool notaJaSalvaAutomaticamente(string chNFe,Configs cfg)
        { 
            bool jaSalva = false;
            try
            {
                Mysql mysql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                string strsql = "SELECT xmlsalvo FROM resnfe WHERE chnfe = ?";
                DataView dv = consultaPorChave(mysql, strsql, chNFe).Tables[0].DefaultView;
                if (dv != null)
                {
                    if (dv.Count > 0)
                    {
                        // Convert.ToBoolean on a string accepts only "True" or "False" in any
                        // case; "1", "0" or a null column (empty text) throws FormatException,
                        // which the catch turns into false, so a missing row and an unreadable
                        // flag both read as not saved.
                        jaSalva = Convert.ToBoolean(dv[0]["xmlsalvo"].ToString().Trim());
                    }
                    dv.Dispose();
                }


                mysql.close();
                return jaSalva;
            }
            catch (Exception ex)
            {

                Logs.addLog("NfeDestinada", "notaJaSalvaAutomaticamente()", ex.Message, chNFe);
                return false;
            }
        }

        public static void setNotaJaSalvaAutomaticamente(string chNFe, Configs cfg)
        {
            try
            {
                Mysql mysql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                // The parameters below are added in the order of the two '?' marks, flag first and
                // key second; swapping the Add calls would bind the key to xmlsalvo.
                string strsql = "UPDATE resnfe SET xmlsalvo = ? WHERE chnfe = ?";
                OdbcCommand cmd = mysql.getStatement(strsql);
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@xmlsalvo", OdbcType.Text).Value = true;
                cmd.Parameters.Add("@chnfe", OdbcType.VarChar).Value = chNFe ?? "";
                // When no row has this key nothing is updated and nothing is reported.
                cmd.ExecuteNonQuery();
                cmd.Dispose();

                mysql.close();
            }
            catch (Exception ex)
            {

                Logs.addLog("NfeDestinada", "setNotaJaSalvaAutomaticamente()", ex.Message, chNFe);
            }
        }

        /// <summary>
        /// Returns true once the nfeProc part of the downloaded XML is stored as
        /// &lt;chNFe&gt;-procNFe.xml under path, creating the directory if needed; any failure is
        /// logged and gives false.
        /// </summary>
        public static bool salvaXmlDownloadNfeManifestada(string chNFe, string xmlDownManifesto, string path)
        {
            try
            {

                XmlDocument xml = new XmlDocument();
                xml.InnerXml = xmlDownManifesto;
                // For a document without nfeProc, the empty node list yields null at index 0 and
                // the NullReferenceException ends in the catch, returning false. Only the first
                // nfeProc is kept, with a fresh XML declaration in front.
                string xmlNfe = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>" + xml.GetElementsByTagName("nfeProc")[0].OuterXml;

                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                if (File.Exists(path + "\\" + chNFe + "-procNFe.xml.tmp"))
                    File.Delete(path + "\\" + chNFe + "-procNFe.xml.tmp");

                // With no encoding given, StreamWriter writes UTF-8 without a byte order mark,
                // which agrees with the declaration prepended above.
                using (StreamWriter sw = new StreamWriter(path + "\\" + chNFe + "-procNFe.xml.tmp",false))
                {
                    sw.Write(xmlNfe);
                    sw.Close();
                    sw.Dispose();
                }

                // An older file for the same key is replaced, since Rename fails while the target
                // exists.
                if (File.Exists(path + "\\" + chNFe + "-procNFe.xml"))
                    File.Delete(path + "\\" + chNFe + "-procNFe.xml");

                FileSystem.Rename(path + "\\" + chNFe + "-procNFe.xml.tmp", path + "\\" + chNFe + "-procNFe.xml");
                return true;
            }
            catch (Exception ex)
            {

                Logs.addLog("NfeDestinada", "salvaXmlDownload()", ex.Message, chNFe);
                return false;
            }
        }


        /// <summary>
        /// Returns the stored procnfedownload text for the key, or "" when there is no row or on
        /// error. The int port is turned back into text, so the regConfig default of -1 is passed
        /// as "-1".
        /// </summary>
        public static string getDownXmlOfChNfe(regConfig cfg, string chnfe)
        {
            
            string xmlDown = "";
            try
            {
                Mysql mysql = new Mysql(cfg.servidor_, cfg.porta_.ToString(), cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                string strsql = " SELECT procnfedownload from resnfe where chnfe = ?";
                DataView dv = consultaPorChave(mysql, strsql, chnfe).Tables[0].DefaultView;
                if (dv.Count > 0) xmlDown = dv[0]["procnfedownload"].ToString();
                dv.Dispose();

                mysql.close();
                return xmlDown;
            }
            catch (Exception ex)
            {
                string msg = ex.Message.Replace('\n', ' ');
                Logs.addLog("NfeDestinada", "getDownXmlOfChNfe()", msg, null, null, "chnfe - " + chnfe);
                return "";
            }
        }

        /// <summary>
        /// Adapter for callers holding a Configs: copies the connection settings into a regConfig.
        /// Convert.ToInt32 runs outside any try block, so a non-numeric portaBanco_ throws
        /// FormatException to the caller instead of yielding "".
        /// </summary>
        public static string getDownXmlOfChNfe(Configs cfg, string chnfe)
        {
            regConfig rg = new regConfig();

            rg.servidor_ = cfg.servidor_;
            rg.banco_ = cfg.banco_;
            rg.usuario_ = cfg.usuario_;
            rg.senha_ = cfg.senha_;
            rg.porta_ = Convert.ToInt32(cfg.portaBanco_);
            rg.protocoloBanco_ = cfg.protocoloBanco_;

            return getDownXmlOfChNfe(rg, chnfe);
        }

        /// <summary>
        /// Returns csitconf for the key. A missing row gives 0, and a null column becomes "" and
        /// fails Convert.ToInt32, which the catch also turns into 0, so those cases look the same
        /// as a stored 0.
        /// </summary>
        public static int getSitConfOfNFe(Configs cfg, string chnfe){
            int csitconf = 0;
            try
            {
                Mysql mysql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);

                string strsql = " SELECT csitconf from resnfe where chnfe = ?";
                DataView dv = consultaPorChave(mysql, strsql, chnfe).Tables[0].DefaultView;
                if (dv.Count > 0) csitconf = Convert.ToInt32(dv[0]["csitconf"].ToString());
                dv.Dispose();

                mysql.close();
                return csitconf;
            }
            catch (Exception ex)
            {
                Logs.addLog("NfeDestinada", "getSitConfOfNFe()", ex.Message, chnfe);
                return 0;
            }
        }
    }
}
