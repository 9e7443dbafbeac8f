/*
 * Holds the static version strings for the NFe and MDF parts.
 */
namespace BraroLio
{
    public class Versao
    {
        public Versao()
        {
        }
        public static string versaoNfe_ = "4.00.31";
        public static string versaoMDF_ = "3.00.11";
    }

}
