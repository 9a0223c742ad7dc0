/*
 * Reads text files while other processes may hold them open for writing. Also rewrites file names
 * into a dash-separated, lowercase form that keeps the extension exactly as given.
 */
using System;
using System.Text;
using System.IO;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

namespace Calrara.Fx.Utilities
{
    public static class FileUtils
    {
        public static async ValueTask<string> ReadAllTextWithoutLockAsync(string path)
        {
            return await ReadAllTextWithoutLockAsync(path, Encoding.UTF8);
        }

        public static string FormatFileName(string fileName)
        {
            fileName = Regex.Replace(fileName, "[^0-9a-zA-Z.]+", "-");
            // Example: in "a.b-c.txt" the extension ".txt" is kept and the name "a.b-c" has its
            // dot replaced, because the text after that dot contains a dash. The result is
            // "a-b-c.txt"; the extension's case is never lowered.
            string newName = Regex.Replace(Path.GetFileNameWithoutExtension(fileName), @"([!@#$%^&*()]|(?:[.](?![0-9a-zA-Z]+$)))", "-");
            string fileEnding = Path.GetExtension(fileName);

            return (newName.ToLower() + fileEnding);
        }

        /// <summary>
        /// FileShare.ReadWrite lets other handles keep the file open for reading and writing while
        /// it is read, and a missing file throws FileNotFoundException. The reader still follows a
        /// byte order mark over the given encoding.
        /// </summary>
        public static async ValueTask<string> ReadAllTextWithoutLockAsync(string path, Encoding encoding)
        {
            using FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            using StreamReader sr = new StreamReader(fs, encoding);
            return await sr.ReadToEndAsync();
        }
    }
}
