/*
 * Decides by scanning text whether a file looks like a recorded DVR log, a display rule file or a
 * protocol file, and reads the model name from a DVR log. ValidDVRFile checks the extension and
 * then combines four line scans. Each scan opens the file again, reads it from the start line by
 * line, and stops at the first line that holds its marker. ValidDisplayFile reads the whole file
 * and accepts it as plain UTF-8 text or, failing that, as bytes decrypted with CryptoAES.
 */
using System;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace TalbeNia.Shared
{
    public class FileControl
    {
        public static bool ValidDVRFile(string fileName)
        {
            if (File.Exists(fileName) == false) return false;

            string extension = Path.GetExtension(fileName);
            extension = extension.ToUpper();
            // Because of ToUpper, ".ndvr" also passes. Because Contains is used, any extension
            // that includes ".NDVR" is accepted.
            if (extension.Contains(".NDVR") == false) return false;

            // All four scans run even when an earlier one fails, so the file is read up to four
            // times.
            bool bValidVersion = ValidVersion(fileName);
            bool bValidModelName = ValidModelName(fileName);
            bool bValidDataStamp = ValidDateStamp(fileName);
            bool bValidStartTime = ValidStartTime(fileName);

            // The file is valid only when all four checks hold.
            if (bValidVersion && bValidModelName != false && bValidDataStamp != false && bValidStartTime == true)
                return true;

            return false;
        }

        public static bool ValidVersion(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return false;
            }

            StreamReader sr = new StreamReader(fileName);
            sr.BaseStream.Seek(0, SeekOrigin.Begin);

            while (!sr.EndOfStream)
            {
                string strInLine = sr.ReadLine();
                // Only the presence of the marker is checked. Its value is not read.
                if (strInLine.Contains("ProtocolVersion"))
                {
                    sr.Close();
                    return true;
                }
            }

            sr.Close();
            return false;
        }

        public static bool ValidModelName(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return false;
            }

            StreamReader sr = new StreamReader(fileName);
            sr.BaseStream.Seek(0, SeekOrigin.Begin);

            while (!sr.EndOfStream)
            {
                string strInLine = sr.ReadLine();
                if (strInLine.Contains("ModelName"))
                {
                    sr.Close();
                    return true;
                }
            }

            sr.Close();
            return false;
        }

        public static bool ValidDateStamp(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return false;
            }

            StreamReader sr = new StreamReader(fileName);
            sr.BaseStream.Seek(0, SeekOrigin.Begin);

            while (!sr.EndOfStream)
            {
                string strInLine = sr.ReadLine();
                if (strInLine.Contains("StartDateStamp"))
                {
                    // The first line containing StartDateStamp decides the result. A line without
                    // '=' gives false.
                    string[] splitResult = strInLine.Split('=');
                    // Split cuts at every '=', so splitResult[1] is the text between the first and
                    // second '='. The regex is not anchored, so the shape four digits, dash, two
                    // digits, dash, two digits may appear anywhere in that text.
                    string pattern = @"\d{4}-\d{2}-\d{2}";
                    sr.Close();
                    if (splitResult.Length > 1 && Regex.IsMatch(splitResult[1], pattern))
                        return true;
                    else
                        return false;
                }
            }

            sr.Close();
            return false;
        }

        public static string GetDVRModelKey(string fileName)
        {
            if (!File.Exists(fileName))
                return null;

            StreamReader sr = new StreamReader(fileName);
            string TargetUpperString = "ModelName";
            string[] SplitResult = null;
            sr.BaseStream.Seek(0, SeekOrigin.Begin);

            while (!sr.EndOfStream)
            {
                string strInLine = sr.ReadLine();
                // Only the first line with "ModelName" is used. The result is the text between its
                // first and second '=', trimmed. For example, "ModelName = AB12" gives "AB12".
                if (strInLine.Contains(TargetUpperString))
                {
                    SplitResult = strInLine.Split('=');
                    sr.Close();
                    return SplitResult[1].Trim();
                }
            }
            sr.Close();
            // The result is null when the file is missing or no line holds "ModelName".
            return null;
        }

        public static bool ValidProtocolFile(string fileName)
        {
            // Only existence is checked. The content is not read.
            if (File.Exists(fileName) == false)
                return false;

            return true;
        }

        public static bool ValidDisplayFile(string fileName)
        {
            if (!File.Exists(fileName))
                return false;

            bool bResult = false;
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            // The buffer has the full file length, and the bytes are read with a single Read call.
            byte[] originBytes = new byte[fs.Length];

            int ReadCount = fs.Read(originBytes, 0, originBytes.Length);
            if (ReadCount < 0)
            {
                fs.Close();
                return false;
            }

            string strOrigin = System.Text.Encoding.UTF8.GetString(originBytes);
            // A plain-text rule file is accepted without decrypting, as long as both the opening
            // and the closing DisplayRule tags appear.
            if (strOrigin.Contains("<DisplayRule") && strOrigin.Contains("</DisplayRule>"))
            {
                bResult = true;
            }
            else
            {
                // Otherwise the bytes are treated as encrypted. The decrypted UTF-8 text must
                // contain the same two tags.
                byte[] decodedBytes = CryptoAES.Decrypt(originBytes, "CRYPTO_KEY_PLACEHOLDER");
                String strSanitized = System.Text.Encoding.UTF8.GetString(decodedBytes);
                if (strSanitized.Contains("<DisplayRule") && strSanitized.Contains("</DisplayRule>"))
                {
                    bResult = true;
                }
            }

            fs.Close();

            return bResult;
        }

        public static bool ValidStartTime(string fileName)
        {
            if (!File.Exists(fileName))
                return false;

            StreamReader sr = new StreamReader(fileName);
            sr.BaseStream.Seek(0, SeekOrigin.Begin);

            while (!sr.EndOfStream)
            {
                string strInLine = sr.ReadLine();
                // The first line holding any of the three markers decides the result.
                // splitResult[1] always exists because each marker contains '/'. It is the text
                // right after the first '/', which must contain a time such as 12:34:56.78.
                if (strInLine.Contains("RCV/") || strInLine.Contains("NOISE/") || strInLine.Contains("SND/"))
                {
                    string[] splitResult = strInLine.Split('/');
                    string pattern = @"\d{2}:\d{2}:\d{2}.\d{2}";
                    sr.Close();
                    if (Regex.IsMatch(splitResult[1], pattern))
                        return true;
                    else
                        return false;
                }                
            }

            sr.Close();
            return false;
        }
    }
}
