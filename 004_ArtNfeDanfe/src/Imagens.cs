using System.Drawing;
using System.Resources;

namespace ArtNfeDanfe
{
    // The program's images, read from Imagens.resx.
    internal class Imagens
    {
        private static readonly ResourceManager recursos = new ResourceManager(typeof(Imagens));

        internal static Icon printer_icon
        {
            get { return (Icon)recursos.GetObject("printer_icon"); }
        }
    }
}
