/*
 * Builds timestamped file names and creates timestamped record directories. In each public method,
 * the nine characters not allowed in Windows file names are replaced in the model text with '_'.
 * The time parts come from DateTime.Now, which is read separately for the date, hour, minute and
 * second.
 */
using System;
using System.IO;

namespace TalbeNia.Shared.IO
{
    public static class IOPath
    {
        public static string GenerateFileName(string model, string fileExtension, string tag, bool includeDate)
        {
            // The nine characters / \ : * ? " < > | each become '_', so "A/B" becomes "A_B".
            model = model.Replace('/', '_');
            model = model.Replace('\\', '_');
            model = model.Replace(':', '_');
            model = model.Replace('*', '_');
            model = model.Replace('?', '_');
            model = model.Replace('"', '_');
            model = model.Replace('<', '_');
            model = model.Replace('>', '_');
            model = model.Replace('|', '_');
            // yyyy-MM-dd_HHH-mmM-ssS-[modelname]-[tag].[ext]
            string prefixDate = DateTime.Now.ToString("yyyy-MM-dd") + "_";
            // Each part reads DateTime.Now again, so a call made across a second boundary can mix
            // values from two moments.
            string infix = DateTime.Now.Hour.ToString("D2") + "H" + "-" + DateTime.Now.Minute.ToString("D2") + "M" + "-" + DateTime.Now.Second.ToString("D2") + "S-";
            string postfix = model;

            if (!includeDate)
            {
                prefixDate = "";
            }

            // fileExtension is given without a dot. For example, at 09:05:07 with model "A/B", tag
            // "log", extension "csv" and includeDate false, the result is
            // "09H-05M-07S-A_B-log.csv".
            return prefixDate + infix + postfix + "-" + tag + "." + fileExtension;
        }

        public static string GenerateRecordDirectory(string basePath, string model)
        {
            model = model.Replace('/', '_');
            model = model.Replace('\\', '_');
            model = model.Replace(':', '_');
            model = model.Replace('*', '_');
            model = model.Replace('?', '_');
            model = model.Replace('"', '_');
            model = model.Replace('<', '_');
            model = model.Replace('>', '_');
            model = model.Replace('|', '_');

            return GenerateRecordDirectoryInternal(basePath, "", model);
        }

        public static string GenerateErrorHistoryDirectory(string basePath, string model)
        {
            model = model.Replace('/', '_');
            model = model.Replace('\\', '_');
            model = model.Replace(':', '_');
            model = model.Replace('*', '_');
            model = model.Replace('?', '_');
            model = model.Replace('"', '_');
            model = model.Replace('<', '_');
            model = model.Replace('>', '_');
            model = model.Replace('|', '_');

            // "-OutdoorHistory" is appended directly after the model name in the folder name.
            return GenerateRecordDirectoryInternal(basePath, "-OutdoorHistory", model);
        }

        private static string GenerateRecordDirectoryInternal(string basePath, string tag, string model)
        {
            // The date part ends with a backslash, so it becomes a parent folder holding one
            // time-named folder per recording.
            string prefixDate = DateTime.Now.ToString("yyyy-MM-dd") + "\\";
            string infix = DateTime.Now.Hour.ToString("D2") + "H" + "-" + DateTime.Now.Minute.ToString("D2") + "M" + "-" + DateTime.Now.Second.ToString("D2") + "S-";
            string postfix = model;

            // A backslash is added after basePath, so basePath should not end with one.
            string fullPath = basePath + "\\" + prefixDate + infix + postfix + tag;
            if (!Directory.Exists(fullPath))
            {
                // CreateDirectory also creates any missing parent folders. The path is returned
                // whether the folder is new or already existed.
                Directory.CreateDirectory(fullPath);
            }

            return fullPath;
        }
    }
}
