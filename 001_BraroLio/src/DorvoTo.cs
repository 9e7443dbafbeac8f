/*
 * Static wrappers around MessageBox.Show that show modal dialogs with fixed Portuguese captions
 * and icons and return the button pressed. Only MessagePergunta offers Yes and No; the others show
 * OK alone.
 */
using System.Windows.Forms;

namespace BraroLio
{
    public class DorvoTo
    {
        public static DialogResult MessageOK(string msg)
        {
            return MessageBox.Show(msg,
            "Sucesso",
            MessageBoxButtons.OK,
            MessageBoxIcon.Asterisk);
        }

        public static DialogResult MessagePergunta(string msg)
        {
            return MessageBox.Show(msg,
                        "Pergunta",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question);
        }

        public static DialogResult MessageErro(string msg)
        {
            return MessageBox.Show(msg,
            "Erro",
            MessageBoxButtons.OK,
            MessageBoxIcon.Hand);
        }
    }

}
