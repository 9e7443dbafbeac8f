using System;
using System.Windows.Forms;
using BraroLio;

namespace JalsaTo
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The login window fills fLogin.perfil, which the main window reads.
            if (new fLogin().ShowDialog() != DialogResult.OK) return;
            Application.Run(new fMdfePrincipal());
        }
    }
}
