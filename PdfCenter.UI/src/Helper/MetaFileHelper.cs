/*
 * Reads the first line of a small text file and returns it trimmed. The result is an empty string
 * when the line is missing or blank, or when the file cannot be read. A file that does not exist
 * is created empty so later reads find it, and every failure is logged instead of thrown.
 */
using Common.Logging;
using System;
using System.IO;
using System.Reflection;

namespace PdfCenter.UI.Helper
{
    public static class MetaFileHelper
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Get content from file with PCA FIN
        /// </summary>
        /// <param name="metaFileName"></param>
        public static string GetValueFromMetaFile(string metaFileName)
        {
            string metaValue = string.Empty;
            try
            {
                using (StreamReader reader = new StreamReader(metaFileName))
                {
                    string rowMeta = reader.ReadLine();
                    // A null line from an empty file, or a line of only whitespace, leaves the
                    // result empty; a line "  AB12 " gives "AB12".
                    if (!string.IsNullOrEmpty(rowMeta) && !string.IsNullOrWhiteSpace(rowMeta))
                    {
                        metaValue = rowMeta.Trim();
                    }
                }
            }
            catch (FileNotFoundException exc)
            {
                try
                {
                    // Dispose releases the handle File.Create opens, so the new empty file is not
                    // left locked; the caller still gets an empty string.
                    File.Create(metaFileName).Dispose();
                    Logger.Error(exc.ToString());
                }
                catch (Exception e)
                {
                    Logger.Error("Could not create fin meta file at " + metaFileName);
                    Logger.Error(e.ToString());
                }
            }
            catch (Exception e)
            {
                Logger.Info($"metaFileName: {metaFileName}");
                Logger.Error(e.ToString());
            }

            return metaValue;
        }
    }
}
