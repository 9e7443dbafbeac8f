/*
 * Holds the application's database settings and per-company printer settings and stores them in
 * bellelin.conf in the application's startup directory. registros.gravaConfs writes a
 * pipe-separated first line of connection settings followed by one line per ListView row.
 * registros.getConfs reads that file back into a regConfig whose cnpjs_ array has one regCNPJ per
 * company line. regConfig.getImpressora then copies one company's printer names and copy counts
 * into a regImpressora. Read and write errors are shown in a message box and reported as null or
 * false.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace BraroLio
{
    public class regConfig
    {
        public string servidor_ = "";
        public string banco_ = "";
        public string usuario_ = "";
        public string senha_ = "";
        /// <summary>
        /// Stays -1 when the first line of the file has five fields or fewer, because getConfs
        /// reads the port only from a sixth field.
        /// </summary>
        public int porta_ = -1;
        public string protocoloBanco_ = "";
        public bool initAutomatico_ = false;
        public bool somenteGeraPdf_ = false;


        /// <summary>
        /// Null until getConfs fills it, then sized exactly to the number of company lines read,
        /// possibly zero.
        /// </summary>
        public regCNPJ[] cnpjs_ = null ;

        /// <summary>
        /// Returns the first company whose cnpj_ equals cnpj exactly, punctuation included, unlike
        /// regCNPJ.getRegCnpj, which strips dots, slashes and dashes. It gives null when cnpjs_ is
        /// null or nothing matches. The result is a new object, so changing it leaves cnpjs_
        /// untouched.
        /// </summary>
        public regImpressora getImpressora(string cnpj)
        {
            regImpressora regImp = null;

            if (cnpjs_ == null) return regImp;

            foreach (regCNPJ rc in cnpjs_)
            {
                if (rc.cnpj_.Equals(cnpj))
                {
                    regImp = new regImpressora();

                    regImp.impressoraNFe_ = rc.impressoraNFe_;
                    regImp.numcopiasNFe_ = rc.numcopiasNFe_;

                    regImp.impressoraNFCe_ = rc.impressoraNFCe_;
                    regImp.numcopiasNFCe_ = rc.numcopiasNFCe_;

                    regImp.impressoraNFS_ = rc.impressoraNFS_;
                    regImp.numcopiasNFS_ = rc.numcopiasNFS_;

                    return regImp;
                }
            }
            return regImp;
        }
    }

    public class regImpressora
    {
        public string impressoraNFe_ = "";
        public int numcopiasNFe_ = 1;

        public string impressoraNFCe_ = "";
        public int numcopiasNFCe_ = 1;

        public string impressoraNFS_ = "";
        public int numcopiasNFS_ = 1;
    }

    public class registros
    {
        private static char[] sp = { '|' };

        /// <summary>
        /// Rewrites bellelin.conf. The first line holds database settings in the order getConfs
        /// reads them, followed by one line per list item with its subitems joined by '|'. A field
        /// containing '|' shifts every later column.
        /// </summary>
        public static bool gravaConfs(string servidor, string banco, string usuario, string senha, int porta, ListView lst, bool initAutomatico, bool somenteGeraPdfs, string protocoloBanco)
        {
            StreamWriter sw = null;
            string line = "";
            string dir = Application.StartupPath;

            try
            {
                sw = new StreamWriter(dir + "\\bellelin.conf", false, Encoding.Default);

                line = servidor + "|" + banco + "|" + usuario + "|" + senha + "|" + initAutomatico.ToString() + "|" + porta.ToString() + "|" + somenteGeraPdfs.ToString() + "|" + protocoloBanco;
                sw.WriteLine(line);

                if (lst != null)
                {
                    foreach (ListViewItem it in lst.Items)
                    {
                        string dirpdf = "";
                        if (it.SubItems.Count > 4) dirpdf = it.SubItems[4].Text.Trim();

                        line = "";
                        foreach (ListViewItem.ListViewSubItem si in it.SubItems)
                            line += si.Text + "|";

                        sw.WriteLine(line);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show("Erro gravaConfs\n" + e.Message);
                return false;
            }
            finally
            {
                if (sw != null)
                    sw.Close();
            }
        }

        /// <summary>
        /// Loads bellelin.conf into a regConfig. It returns null if the file is empty or on any
        /// parse error, and a config with no CNPJs if there are no further lines.
        /// </summary>
        public static regConfig getConfs()
        {
            regConfig cfg = null;


            StreamReader sr = null;
            string line = null;
            string[] x = null;
            string dir = Application.StartupPath;

            try
            {


                if (File.Exists(dir + "\\bellelin.conf"))
                {

                    sr = new StreamReader(dir + "\\bellelin.conf", Encoding.Default);
                    line = sr.ReadLine();
                    if (line == null) return null;

                    x = line.Split(sp);

                    cfg = new regConfig();

                    cfg.servidor_ = x[0].Trim();
                    cfg.banco_ = x[1].Trim();
                    cfg.usuario_ = x[2].Trim();
                    cfg.senha_ = x[3].Trim();
                    // Convert.ToBoolean parses the "True"/"False" text that gravaConfs writes with
                    // bool.ToString; any other text throws, and the whole load returns null.
                    cfg.initAutomatico_ = Convert.ToBoolean(x[4].Trim());

                    if (x.Length > 5) cfg.porta_ = Convert.ToInt32(x[5].Trim());
                    if (x.Length > 6) cfg.somenteGeraPdf_ = Convert.ToBoolean(x[6].Trim());
                    if (x.Length > 7) cfg.protocoloBanco_ = x[7].Trim();


                    // Room for 100 company lines; a 101st raises IndexOutOfRangeException, caught
                    // below, and the whole load returns null.
                    regCNPJ[] regs = new regCNPJ[100];

                    int i = 0;
                    while ((line = sr.ReadLine()) != null)
                    {
                        regs[i] = new regCNPJ();
                        x = line.Split(sp);

                        // A company line needs at least four fields; a shorter or blank line
                        // throws on x[1], x[2] or x[3] and fails the whole load.
                        regs[i].cnpj_ = x[0].Trim();
                        regs[i].razao_ = x[1].Trim();
                        regs[i].impressoraNFe_ = x[2].Trim();
                        regs[i].numcopiasNFe_ = Convert.ToInt32(x[3].Trim());
                        if (x.Length > 4) regs[i].img_ = x[4].Trim();
                        if (x.Length > 5) regs[i].dirPDF_ = x[5].Trim();
                        if (x.Length > 6) regs[i].impressoraNFCe_ = x[6].Trim();
                        if (x.Length > 7) regs[i].numcopiasNFCe_ = Convert.ToInt32(x[7].Trim());
                        if (x.Length > 8) regs[i].impressoraNFS_ = x[8].Trim();
                        if (x.Length > 9) regs[i].numcopiasNFS_ = Convert.ToInt32(x[9].Trim());

                        i++;
                    }

                    // Copies only the filled slots, so cnpjs_.Length equals the number of company
                    // lines.
                    cfg.cnpjs_ = new regCNPJ[i];
                    for (int ji = 0; ji < i; ji++) cfg.cnpjs_[ji] = regs[ji];
                }
                // cfg is still null here when bellelin.conf does not exist.
                return cfg;
            }
            catch (Exception ex)
            {

                MessageBox.Show("Erro getConfs()\n" + ex.Message);
                return null;
            }
            finally
            {
                if (sr != null) sr.Close();
            }
        }
    }
}
