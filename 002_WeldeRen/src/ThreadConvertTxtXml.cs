/*
 * Converts text files dropped in the configured input folder into XML in repeated passes, one file
 * group after another: NFE text files first, then cancellation SPF files, correction letter files
 * and CANINU files, and the two PS_ groups last only when processaNotasABRASF_ is set. Each file
 * is handed to one method of a shared ConvertLayoutTxtToXml instance. On success the source is
 * deleted or moved into the proc subfolder; on failure the source gets an .erro suffix. A failed
 * file is logged and followed by a 5 second pause, and a finished pass waits 15 seconds.
 * initThread keeps starting passes while Sincronize.inExec() returns true.
 */
using System;
using Microsoft.VisualBasic.FileIO;
using System.IO;
using System.Threading;

namespace WeldeRen
{
    public class ThreadConvertTxtXml
    {

        /// <summary>
        /// There is no delay in this loop; the pause comes from the 15 second sleep at the end of
        /// each pass.
        /// </summary>
        public static void initThread()
        {

            while (BraroLio.Sincronize.inExec())
            {
                initConvertTxtXML();
            }
        }


        public static void initConvertTxtXML()
        {
            BraroLio.Configs c = BraroLio.Configs.getConfs();


            // These are Directory.GetFiles wildcard patterns, matched only in dirInput_ itself and
            // not in its subfolders.
            string filter_nfe = "NFE*.txt";
            string filter_cancelamento = "ACN_NPG_*.SPF";
            string filter_nfs = "PS_NFe*.txt";
            string filter_cancelamento_nfs = "PS_NPG_*.SPF";
            string filter_cartaCorrecao = "CCe_*.txt";
            string filter_canInut = "CANINU_*.txt";
            // Holds the file being handled so that log entries can name it; it is set to null
            // after an error is logged.
            string currentFile = "";

            BraroLio.ConvertLayoutTxtToXml convert = new BraroLio.ConvertLayoutTxtToXml();
            // Subfolder where an NFE source file goes when its converted output is empty.
            string path_movTo = c.dirInput_ + "\\proc";
            
            try
            {
                

                // GetFiles throws if dirInput_ does not exist, which skips the whole pass and goes
                // to the outer catch: log, then a 15 second wait.
                string[] files = Directory.GetFiles(c.dirInput_, filter_nfe);

                // Checked on every pass, so the folder is recreated if it is removed while the
                // thread runs.
                if (!Directory.Exists(path_movTo)) Directory.CreateDirectory(path_movTo);
                
                foreach (string filename in files)
                {


                    // Each file has its own try block, so a failure on one file is logged and the
                    // loop moves on to the next file.
                    try
                    {
                        currentFile = filename;

                        // The test runs on the full path, directory included, and is
                        // case-sensitive. Paths that contain the lowercase text nfe_ are left in
                        // place and are listed again on every pass.
                        if (filename.IndexOf("nfe_") == -1)
                        {

                            FileInfo origFile = new FileInfo(filename);

                            string newFile = "";                        

                            
                            
                            // An empty file is renamed to name.txt.erro in place without
                            // conversion. The new name no longer matches NFE*.txt, so it is not
                            // picked up again.
                            if (origFile.Length == 0)
                            {
                                System.IO.File.Move(filename, filename + ".erro");
                                continue;
                            }

                            // A null result means the conversion failed, and the source is renamed
                            // with .erro added in its own folder. Any other result is the name of
                            // the output file inside dirInput_.
                            if ((newFile = convert.convertTxtNfeToXml(filename)) == null)
                            {
                                Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(filename, Microsoft.VisualBasic.FileIO.FileSystem.GetName(filename) + ".erro");

                            }
                            else
                            {
                                // FileInfo.Length throws if the output file does not exist. The
                                // per-file catch then logs the error, and the source stays in
                                // place for the next pass.
                                FileInfo fInfo = new FileInfo(c.dirInput_ + "\\" + newFile);

                                // If the output has content, the source is deleted. If the output
                                // is empty, the source moves into proc under its own name;
                                // File.Move throws when that name already exists there.
                                if (fInfo.Length > 0)
                                    File.Delete(filename);
                                else
                                    File.Move(filename, path_movTo + "\\" + origFile.Name);

                            }
                        }
                    }
                    catch (Exception e)
                    {
                        BraroLio.Logs.addLog("ThreadConvertTxtXml", "initThread()-ThreadConvertTxtXml", e.Message, c, null, currentFile);
                        currentFile = null;

                        // Pauses for 5 seconds after every failed file, so a batch of bad files
                        // slows the pass down.
                        Thread.Sleep(5000);
                    }

                }

                // The next four groups follow one rule: a non-null result from the converter
                // deletes the source, and null renames it with .erro so the pattern no longer
                // matches it.
                files = Directory.GetFiles(c.dirInput_, filter_cancelamento);



                foreach (string filename in files)
                {

                    try
                    {

                        currentFile = filename;


                        if (convert.convertTxtCancelamentoToXmlViaEvento(filename) != null)
                            File.Delete(filename);
                        else
                            Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(filename, Microsoft.VisualBasic.FileIO.FileSystem.GetName(filename) + ".erro");                        
                    }
                    catch (Exception e)
                    {
                        BraroLio.Logs.addLog("ThreadConvertTxtXml", "initThread()-convertTxtCancelamentoToXml", e.Message, c, null, currentFile);
                        currentFile = null;

                        Thread.Sleep(5000);
                    }
                }

                files = Directory.GetFiles(c.dirInput_, filter_cartaCorrecao);

                foreach (string filename in files)
                {

                    try
                    {

                        currentFile = filename;

                        if (convert.convertTxtCartaCorrecaoToXml(filename) != null)
                            File.Delete(filename);
                        else
                            Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(filename, Microsoft.VisualBasic.FileIO.FileSystem.GetName(filename) + ".erro");
                    }
                    catch (Exception e)
                    {
                        BraroLio.Logs.addLog("ThreadConvertTxtXml", "initThread()-convertTxtCartaCorrecaoToXml", e.Message, c, null, currentFile);
                        currentFile = null;

                        Thread.Sleep(5000);
                    }

                }

                files = Directory.GetFiles(c.dirInput_, filter_canInut);

                foreach (string filename in files)
                {

                    try
                    {

                        currentFile = filename;

                        if (convert.convertTxtCANINUToACN_NPG_SPF(filename) != null)
                            File.Delete(filename);
                        else
                            Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(filename, Microsoft.VisualBasic.FileIO.FileSystem.GetName(filename) + ".erro");
                    }
                    catch (Exception e)
                    {
                        BraroLio.Logs.addLog("ThreadConvertTxtXml", "initThread()-convertTxtCANINUToXml", e.Message, c, null, currentFile);
                        currentFile = null;

                        Thread.Sleep(5000);
                    }
                }

                // The PS_NFe and PS_NPG groups are read only when processaNotasABRASF_ is set;
                // otherwise files of those kinds stay in the folder untouched.
                if (c.processaNotasABRASF_)
                {
                    files = Directory.GetFiles(c.dirInput_, filter_nfs);



                    foreach (string filename in files)
                    {

                        try
                        {

                            currentFile = filename;

                            if (convert.convertTxtNfsToXml(filename) != null)
                                File.Delete(filename);
                            else
                                Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(filename, Microsoft.VisualBasic.FileIO.FileSystem.GetName(filename) + ".erro");
                        }
                        catch (Exception e)
                        {
                            BraroLio.Logs.addLog("ThreadConvertTxtXml", "initThread()-convertTxtNfsToXml", e.Message, c, null, currentFile);
                            currentFile = null;

                            Thread.Sleep(5000);
                        }
                    }

                    files = Directory.GetFiles(c.dirInput_, filter_cancelamento_nfs);

                    foreach (string filename in files)
                    {

                        try
                        {

                            currentFile = filename;

                            if (convert.convertTxtCancelamentoToXml_NFS(filename) != null)
                                File.Delete(filename);
                            else
                                Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(filename, Microsoft.VisualBasic.FileIO.FileSystem.GetName(filename) + ".erro");
                        }
                        catch (Exception e)
                        {
                            BraroLio.Logs.addLog("ThreadConvertTxtXml", "initThread()-convertTxtCancelamentoToXml_NFS", e.Message, c, null, currentFile);
                            currentFile = null;

                            Thread.Sleep(5000);
                        }
                    }

                }
                // Waits 15 seconds after a complete pass; initThread then starts the next pass.
                Thread.Sleep(15000);
            }
            catch (ThreadInterruptedException)
            {
                // An interrupt ends only this pass. initThread checks inExec again and may start
                // another pass.
                return;
            }
            catch (Exception e)
            {
                // Errors raised outside the per-file blocks, such as a missing input folder, land
                // here and are logged with the last value of currentFile.
                BraroLio.Logs.addLog("ThreadConvertTxtXml", "initThread()-ThreadConvertTxtXml", e.Message, c, null, currentFile);

                try
                {
                    // The wait also applies after an error, so a lasting failure is not retried in
                    // a tight loop.
                    Thread.Sleep(15000);
                }
                catch (ThreadInterruptedException)
                {
                    return;
                }
            }
        }
    }
}
