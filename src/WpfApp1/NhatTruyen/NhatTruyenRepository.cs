/*
 * Downloads a whole comic from its page into one Word document and then turns that document into
 * an e-book. The comic page gives the title and the chapter links, which are reversed so the
 * oldest comes first. For each chapter, progress is reported on the UI thread, the chapter page is
 * downloaded, and a bold title paragraph is added, followed by one picture paragraph per page
 * image. The finished .docx is written under path and handed to ConvertDocToKepub. One client
 * serves every request, so the Referer set for images stays on it for the later chapter pages too.
 */
using HtmlAgilityPack;
using NPOI.Util;
using NPOI.XWPF.UserModel;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using WpfApp1.Model;

namespace WpfApp1.NhatTruyen
{
    public class NhatTruyenRepository : BaseRepository
    {
        public void DownloadManga(string url, string path, string bookName, ProgressBar prgbar, TextBlock txtChap, TextBox txtStatus, ComboBox drdSite, string selected)
        {
            // A site that this repository does not read does nothing.
            if (selected != "nhattruyen.com")
            {
                return;
            }
            MyWebClient w = new MyWebClient();
            w.Encoding = Encoding.UTF8;
            HtmlDocument page = new HtmlDocument();
            page.LoadHtml(w.DownloadString(url));
            // A page without the title heading gives an empty title instead of failing.
            string comicTitle = HtmlEntity.DeEntitize(page.DocumentNode.SelectSingleNode("//h1[@class='title-detail']")?.InnerText ?? string.Empty).Trim();
            // The site lists the newest chapter first.
            var chapters = (page.DocumentNode.SelectNodes("//div[@id='nt_listchapter']//div[contains(@class,'chapter')]/a")
                            ?? Enumerable.Empty<HtmlNode>())
                .Select(a => new ItemModel
                {
                    title = HtmlEntity.DeEntitize(a.InnerText).Trim(),
                    link = a.GetAttributeValue("href", string.Empty)
                }).Reverse().ToList();
            XWPFDocument doc = new XWPFDocument();
            NPOI.POIXMLProperties p = doc.GetProperties();
            NPOI.CoreProperties core = p.CoreProperties;
            core.Creator = "fb.me/RendaNia";
            core.Description = "RendaNia";
            core.Identifier = "RendaNia";
            // A null or empty bookName falls back to the comic title. If both are empty, the file
            // is named just .docx.
            if (string.IsNullOrEmpty(bookName))
            {
                bookName = comicTitle;
            }
            core.Title = bookName;
            for (int i = 0; i < chapters.Count; i++)
            {
                // Invoke is synchronous, so the lambda reads the current i. With 3 chapters,
                // integer division makes the bar show 33, then 66, then 100.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    prgbar.Value = (i + 1) * 100 / chapters.Count;
                    txtChap.Text = "Downloading " + chapters[i].title;
                    txtStatus.AppendText(chapters[i].link + "\n");
                    txtStatus.ScrollToEnd();
                }));
                HtmlDocument chapter = new HtmlDocument();
                chapter.LoadHtml(w.DownloadString(chapters[i].link));
                XWPFParagraph para = doc.CreateParagraph();
                XWPFRun title = para.CreateRun();
                title.SetText(chapters[i].title);
                title.IsBold = true;
                var images = chapter.DocumentNode.SelectNodes("//div[@class='page-chapter']/img") ?? Enumerable.Empty<HtmlNode>();
                foreach (var img in images)
                {
                    // Pages are loaded lazily: the real address is in data-original when the page
                    // sets it.
                    string src = img.GetAttributeValue("data-original", img.GetAttributeValue("src", string.Empty)).Trim();
                    // A protocol-relative address such as //host/1.jpg gets https: added in front.
                    // A relative path such as /1.jpg would make new Uri throw.
                    if (src.StartsWith("//"))
                    {
                        src = "https:" + src;
                    }
                    var uri = new Uri(src);
                    // The image hosts refuse a request that does not come from the comic page.
                    w.Headers[HttpRequestHeader.Referer] = url;
                    byte[] bytes = w.DownloadData(uri);
                    // The type follows only the path's ending, in any letter case: .PNG gives PNG,
                    // and any other ending gives JPEG.
                    var type = uri.AbsolutePath.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? PictureType.PNG : PictureType.JPEG;
                    XWPFRun r2 = doc.CreateParagraph().CreateRun();
                    // Every page is placed at the same 414 by 621 points, whatever its pixel size.
                    r2.AddPicture(new MemoryStream(bytes), (int)type, Path.GetFileName(uri.LocalPath), Units.ToEMU(414), Units.ToEMU(621));
                }
            }
            string filePath = Path.Combine(path, bookName + ".docx");
            FileStream out1 = new FileStream(filePath, FileMode.Create);
            doc.Write(out1);
            out1.Close();
            // The conversion runs only after the stream is closed, so pandoc reads the complete
            // file.
            Common.Common.ConvertDocToKepub(filePath);
        }
    }
}
