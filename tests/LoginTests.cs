/*
 * Tests fLogin.login against table usuarios, and the users window fPerfilUser saving through
 * gravaPerfil and through its own controls and save handler. fLogin.perfil is static and shared by
 * every login, and the asserts read the profile of the last successful one. The second test
 * removes its user before and after use.
 */
using BraroLio;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>The login window's check and the users window's save, against table usuarios.</summary>
    public class LoginTests
    {
        [Fact]
        public void LoginFillsTheProfileOnlyWithTheRightPassword()
        {
            // Cleared first, so the Null assert proves that a wrong password leaves the profile
            // unset.
            fLogin.perfil = null;
            Assert.False(new fLogin().login("admin", "errada"));
            Assert.Null(fLogin.perfil);
            // An unknown user fails even with a password that is valid for another user.
            Assert.False(new fLogin().login("ninguem", "admin"));

            // Depends on an admin/admin user bound to Harness.Cnpj, with rights nfeacess and
            // emailclear, already in the database.
            Assert.True(new fLogin().login("admin", "admin"));
            Assert.Equal("admin", fLogin.perfil.usr);
            Assert.True(fLogin.perfil.isAdmin());
            Assert.Equal(Harness.Cnpj, fLogin.perfil.cnpjs);
            Assert.True(fLogin.perfil.nfeacess && fLogin.perfil.emailclear);
        }

        [Fact]
        public void UserSavedInTheUsersWindowLogsInWithItsRightsAndNewPassword()
        {
            // Clears a row left by an earlier run that failed before its final cleanup.
            Harness.Exec("DELETE FROM usuarios WHERE usr = 'operador'");
            var tela = new fPerfilUser();
            // nfemail is not set here, and the assert at 224 expects it to be false after login.
            tela.gravaPerfil(new PerfilUsr { usr = "operador", pwd = "um", tipo = "usuario", cnpjs = Harness.Cnpj, nfeimp = true });
            Assert.True(new fLogin().login("operador", "um"));
            Assert.False(fLogin.perfil.isAdmin());
            Assert.True(fLogin.perfil.nfeimp);
            Assert.False(fLogin.perfil.nfemail);

            // Editing the same user in the window replaces its row: new password, type and rights.
            tela.Show();
            // The fields below are set once the existing user is selected in the list, so the save
            // edits that user instead of adding a new one.
            Janela.Campo<ListBox>(tela, "lstUsuarios").SelectedItem = "operador";
            Janela.Campo<TextBox>(tela, "eSenha").Text = "dois";
            Janela.Campo<ComboBox>(tela, "cmbTipo").Text = "admin";
            // The CNPJ list is emptied; the assert at 243 expects the saved profile's cnpjs to be
            // "".
            Janela.Campo<TextBox>(tela, "eCnpjs").Text = "";
            CheckedListBox direitos = Janela.Campo<CheckedListBox>(tela, "lstDireitos");
            direitos.SetItemChecked(direitos.Items.IndexOf("nfeimp"), false);
            direitos.SetItemChecked(direitos.Items.IndexOf("nfemail"), true);
            // The click runs through Janela.Responde, and the text it returns must contain
            // "Usuário gravado!".
            Assert.Contains("Usuário gravado!", Janela.Responde(() => Janela.Clica(tela, "btnGravar_Click")));
            tela.Close();
            // Exactly one row must remain, so the edit replaced the user's row instead of adding a
            // second one.
            Assert.Single(Harness.Query("SELECT * FROM usuarios WHERE usr = 'operador'"));
            // The old password must now be refused, and the new one accepted on the next line.
            Assert.False(new fLogin().login("operador", "um"));
            Assert.True(new fLogin().login("operador", "dois"));
            Assert.True(fLogin.perfil.isAdmin());
            Assert.True(fLogin.perfil.nfemail);
            Assert.False(fLogin.perfil.nfeimp);
            Assert.Equal("", fLogin.perfil.cnpjs);
            // Not in a finally block, so a failed run leaves the row behind; the DELETE at 218
            // removes it on the next run.
            Harness.Exec("DELETE FROM usuarios WHERE usr = 'operador'");
        }
    }
}
