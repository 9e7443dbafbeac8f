using System;
using System.IO;
using System.Windows.Forms;

namespace BraroLio
{
    /// <summary>
    /// The monitor's sort choice, kept in pesquisa.conf beside the executable as "campo|seq":
    /// field 0 key, 1 date; order 2 ascending, 3 descending.
    /// </summary>
    public class regPesquisa
    {
        public int campoOrdenacao = 0;
        public int seqOrdenacao = 2;

        private static string arquivo()
        {
            return Application.StartupPath + "\\pesquisa.conf";
        }

        /// <summary>
        /// The stored choice, or the defaults (key, ascending) when there is no file yet or it
        /// cannot be read. Never null.
        /// </summary>
        public static regPesquisa getConfs()
        {
            regPesquisa rp = new regPesquisa();
            try
            {
                if (File.Exists(arquivo()))
                {
                    string[] x = File.ReadAllText(arquivo()).Split('|');
                    int campo = Convert.ToInt32(x[0].Trim());
                    int seq = Convert.ToInt32(x[1].Trim());
                    rp.campoOrdenacao = campo;
                    rp.seqOrdenacao = seq;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro getConfs()\n" + ex.Message);
            }
            return rp;
        }

        public static void gravaConfs(int campo, int seq)
        {
            try
            {
                File.WriteAllText(arquivo(), campo.ToString() + "|" + seq.ToString());
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro gravaConfs\n" + ex.Message);
            }
        }
    }
}
