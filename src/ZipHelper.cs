using System.IO;
using System.IO.Compression;

namespace WindowsFormsApp1
{
    /// <summary>
    /// Widget packages and project archives: a zip of a folder's files.
    /// </summary>
    public static class ZipHelper
    {
        /// <summary>Extracts every entry into folder, overwriting files that are there.</summary>
        public static void UnZip(string zipfile, string folder)
        {
            using (ZipArchive zip = ZipFile.OpenRead(zipfile))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    string target = Path.Combine(folder, entry.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    if (entry.Name != "") entry.ExtractToFile(target, true);
                }
            }
        }
        /// <summary>
        /// Zips the files under folder. lock.ini is left out: the running program holds it open,
        /// and it belongs to no project.
        /// </summary>
        public static void Zip(string folder, string zipfile)
        {
            string root = Path.GetFullPath(folder);
            File.Delete(zipfile);
            using (ZipArchive zip = ZipFile.Open(zipfile, ZipArchiveMode.Create))
            {
                foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                {
                    string name = f.Substring(root.Length).TrimStart('/', '\\').Replace('\\', '/');
                    if (name != "lock.ini") zip.CreateEntryFromFile(f, name);
                }
            }
        }
    }
}
