using System;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace BraroLio
{
    /// <summary>
    /// Per-company settings: printers and copy counts for NF-e, NFC-e and NFS, plus an image and a
    /// PDF directory. These are read from pipe-separated lines of bellelin.conf.
    /// </summary>
    public class regCNPJ
    {
        
        public string cnpj_ = "";
        public string razao_ = "";
        public string impressoraNFe_ = "";
        public int numcopiasNFe_ = 1;
        public string img_ = "";
        public string dirPDF_ = "";

        public string impressoraNFCe_ = "";
        public int numcopiasNFCe_ = 1;

        public string impressoraNFS_ = "";
        public int numcopiasNFS_ = 1;

        private static char[] sp = { '|' };


        public static bool existConfs()
        {
            string dir = Application.StartupPath;

            try
            {

                if (File.Exists(dir + "\\bellelin.conf")) return true;
                else return false;
            }
            catch (Exception ex)
            {

                MessageBox.Show("Erro existConfs()\n" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Finds the line for cnpj in bellelin.conf, skipping the first line, which holds database
        /// settings. Dots, slashes and dashes are ignored on both sides. It returns null if no line
        /// matches, on a read error, or on a malformed line.
        /// </summary>
        public static regCNPJ getRegCnpj(string cnpj)
        {
            regCNPJ regC = null;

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

                    while ((line = sr.ReadLine()) != null)
                    {
                        x = line.Split(sp);

                        cnpj = cnpj.Replace("/", "");
                        cnpj = cnpj.Replace(".", "");
                        cnpj = cnpj.Replace("-", "");

                        string xcnpj = x[0].Trim();
                        xcnpj = xcnpj.Replace("/", "");
                        xcnpj = xcnpj.Replace(".", "");
                        xcnpj = xcnpj.Replace("-", "");

                        if (xcnpj.Equals(cnpj))
                        {
                            regC = new regCNPJ();
                            regC.cnpj_ = x[0].Trim();
                            regC.razao_ = x[1].Trim();
                            regC.impressoraNFe_ = x[2].Trim();
                            // The first four fields are required. A shorter line throws
                            // IndexOutOfRange, shows a message and yields null. Later fields are
                            // optional and keep their defaults.
                            regC.numcopiasNFe_ = Convert.ToInt32(x[3].Trim());
                            if (x.Length > 4) regC.img_ = x[4].Trim();
                            if (x.Length > 5) regC.dirPDF_ = x[5].Trim();
                            if (x.Length > 6) regC.impressoraNFCe_ = x[6].Trim();
                            if (x.Length > 7) regC.numcopiasNFCe_ = Convert.ToInt32(x[7].Trim());
                            if (x.Length > 8) regC.impressoraNFS_ = x[8].Trim();
                            if (x.Length > 9) regC.numcopiasNFS_ = Convert.ToInt32(x[9].Trim());
                            return regC;
                        }

                    }
                }
                return regC;
            }
            catch (Exception ex)
            {

                MessageBox.Show("Erro getRegCnpj('" + cnpj + "')\n" + ex.Message);
                return null;
            }
            finally
            {
                if (sr != null) sr.Close();
            }
        }
    }
}
