using System.Diagnostics;
using System.IO;
using System.Net;

namespace WpfApp1.Common
{
    public static class Common
    {
        /// <summary>
        /// Writes a Kobo book, name.kepub.epub, beside the .docx with pandoc (on PATH) and waits
        /// until it is written.
        /// </summary>
        public static void ConvertDocToKepub(string filePath)
        {
            string bookPath = Path.ChangeExtension(filePath, ".kepub.epub");
            ProcessStartInfo info = new ProcessStartInfo("pandoc", $"\"{filePath}\" -o \"{bookPath}\"");
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            using (Process pandoc = Process.Start(info))
            {
                pandoc.WaitForExit();
            }
        }

        public static Stream DownloadImageFromUrl(string url)
        {
            using (WebClient client = new WebClient())
            {
                return new MemoryStream(client.DownloadData(url));
            }
        }
    }
}
