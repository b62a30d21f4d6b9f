/*
 * Tests whether a file can be opened for exclusive writing, and counts an IOException, such as a
 * sharing violation while another process still writes, as locked; other exceptions, such as
 * access denied, propagate to the caller.
 */
using System.IO;

namespace MfpService.Helpers
{
    public static class FileUtils
    {
        public static bool FileLocked(string fileName)
        {
            try
            {
                using (var file = File.Open(fileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
                {
                    file.Close();
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
        }
    }
}
