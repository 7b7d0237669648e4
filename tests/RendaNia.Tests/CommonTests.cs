/*
 * Checks ConvertDocToKepub end to end. It writes a one-run .docx into a new temporary folder,
 * converts it, opens the resulting book as a zip and looks for the sentence in its XHTML entries.
 * It needs pandoc on the PATH.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using NPOI.XWPF.UserModel;
using Xunit;

namespace RendaNia.Tests
{
    public class CommonTests
    {
        [Fact]
        public void ConvertDocToKepubWritesAKoboBookBesideTheDocx()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string filePath = $"{folder}/NHK20261213.docx";
            XWPFDocument doc = new XWPFDocument();
            XWPFRun run = doc.CreateParagraph().CreateRun();
            run.SetText("東京で雪が降りました");
            using (FileStream out1 = new FileStream(filePath, FileMode.Create))
            {
                doc.Write(out1);
            }

            WpfApp1.Common.Common.ConvertDocToKepub(filePath);

            using (ZipArchive book = ZipFile.OpenRead(Path.Combine(folder, "NHK20261213.kepub.epub")))
            {
                // All XHTML entries are joined because the text may sit in any chapter file of the
                // book.
                string text = string.Concat(book.Entries.Where(e => e.FullName.EndsWith(".xhtml"))
                    .Select(e => new StreamReader(e.Open()).ReadToEnd()));
                Assert.Contains("東京で雪が降りました", text);
            }
            Directory.Delete(folder, true);
        }
    }
}
