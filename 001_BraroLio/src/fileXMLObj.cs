/*
 * Reads and writes XML text files and reports the outcome in a fileXMLObj instead of throwing. ok_
 * tells success, msg_ holds the error text and xml_ the content read. writeXmlFile replaces any
 * existing file with the given text, and getXmlFromFile loads a file into one string.
 */
using System;
using System.IO;

namespace BraroLio
{
    public class fileXMLObj
    {
        public bool ok_ = true;
        public String xml_ = "";
        public String msg_ = "";
        public fileXMLObj()
        {

        }
        private static String fnameFile_ = "";
        public static fileXMLObj writeXmlFile(String fname, String xml)
        {
            StreamWriter outfile = null;
            fileXMLObj ret = new fileXMLObj();
            try
            {
                if (File.Exists(fname))
                    File.Delete(fname);

                outfile = File.CreateText(fname);
                outfile.Write(xml);
                return ret;
            }
            catch (Exception e)
            {
                ret.ok_ = false;
                ret.msg_ = e.Message;
                return ret;
            }
            finally
            {
                // The writer is closed on both the success and the error path, and closing is what
                // writes the buffered text to disk.
                if (outfile != null)
                    outfile.Close();
            }
        }
        public static fileXMLObj getXmlFromFile(String fname)
        {
            StreamReader outfile = null;
            fileXMLObj ret = new fileXMLObj();
            String aux = "";
            try
            {
                // A missing file returns ok_ false with a message naming the path, without raising
                // an exception.
                if (!File.Exists(fname))
                {
                    ret.ok_ = false;
                    ret.msg_ = "Arquivo " + fname + " inexistente ";
                    return ret;
                }
                outfile = File.OpenText(fname);
                // ReadLine drops line breaks, so lines are joined with no separator: "<a>",
                // "<b/>", "</a>" become "<a><b/></a>". Spacing inside each line is kept.
                while (!outfile.EndOfStream)
                    aux += outfile.ReadLine();
                ret.ok_ = true;
                ret.xml_ = aux;
                fnameFile_ = fname;
                return ret;
            }
            catch (Exception e)
            {
                ret.ok_ = false;
                ret.msg_ = e.Message.ToString();
                return ret;
            }
            finally
            {
                if (outfile != null)
                    outfile.Close();
            }
        }
    }
}
