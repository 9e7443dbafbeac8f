/*
 * Pads or cuts values to fixed-width text fields: strings are cut to the width and padded on the
 * right with spaces, and numbers are cut to the width and padded on the left with zeros.
 */
using System;

namespace BraroLio
{
    class FuncoesAuxiliares
    {
        public static String completString(String arg, int len)
        {
            String r = "";
            String ret;

            if (arg != null && arg.Length > len)
                arg = arg.Substring(0, len);

            if (arg == null)
                arg = "";

            for (int i = 0; i < (len - arg.Length); i++)
                r += " ";

            ret = arg + r;

            return ret;
        }
        public static String completNumber(int arg, int len)
        {
            return completNumber(Convert.ToString(arg), len);
        }
        /// <summary>
        /// Cutting keeps the leftmost characters, so completNumber(12345, 3) gives "123" and
        /// completNumber(7, 3) gives "007". A null becomes a run of zeros.
        /// </summary>
        public static String completNumber(String arg, int len)
        {
            String r = "";
            String ret;

            if (arg != null && arg.Length > len)
                arg = arg.Substring(0, len);

            if (arg == null)
                arg = "";

            for (int i = 0; i < (len - arg.Length); i++)
                r += "0";

            ret = r + arg;

            return ret;
        }
    }
}
