/*
 * Builds one Word document of the day's news from an RSS feed and converts it to an e-book. Each
 * feed item gives a title and a link, and each linked page is downloaded while progress goes to
 * the UI thread. From the first article element on a page, the code adds a bold title and one
 * paragraph per p element, then closes the article with a break. The file goes to the folder in
 * the news_path setting, and a message box reports the end.
 */
using NPOI.XWPF.UserModel;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using WpfApp1.Model;

namespace WpfApp1
{
    public class TBSNews
    {
        public void DownloadTBSNews(ProgressBar prgbar, TextBlock txtChap, TextBox txtStatus)
        {
            var urlnews = "https://news.tbs.co.jp/rss/news_all.xml";
            WebClient client = new WebClient();
            client.Encoding = Encoding.UTF8;
            XDocument doc = XDocument.Parse(client.DownloadString(urlnews));
            // Items are taken wherever they stand, so both RSS 2.0 and RDF feeds are read.
            var entries = (from item in doc.Descendants()
                           where item.Name.LocalName == "item"
                           select new ItemModel
                           {
                               // A missing title or link gives null, and a null link makes
                               // DownloadString throw ArgumentNullException.
                               title = item.Elements().Where(i => i.Name.LocalName == "title").FirstOrDefault()?.Value,
                               link = item.Elements().Where(i => i.Name.LocalName == "link").FirstOrDefault()?.Value
                           }).ToList();
            // With (?s) the body can span lines, and the lazy .+? ends it at the first closing
            // article tag. Only the first match is used.
            var pattern = "(?s)<article[^>]*>(?<body>.+?)<\\/article>";
            MyWebClient w = new MyWebClient();
            w.Encoding = Encoding.UTF8;
            XWPFDocument doc2 = new XWPFDocument();
            NPOI.POIXMLProperties p = doc2.GetProperties();
            NPOI.CoreProperties core = p.CoreProperties;
            core.Creator = "fb.me/RendaNia";
            core.Description = "RendaNia";
            core.Identifier = "RendaNia";
            core.Title = "TBS News " + DateTime.Now.ToString("yyyyMMdd");
            for (int i = 0; i < entries.Count; i++)
            {
                string content = w.DownloadString(entries[i].link);
                var matches = new Regex(pattern, RegexOptions.IgnoreCase).Matches(content);
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    prgbar.Value = (i + 1) * 100 / entries.Count;
                    txtChap.Text = "Downloading " + entries[i].title;
                    txtStatus.AppendText(entries[i].link + "\n");
                    txtStatus.ScrollToEnd();
                }));
                // A page without an article element adds nothing to the document but still counts
                // toward progress.
                if (matches.Count > 0)
                {
                    XWPFParagraph para = doc2.CreateParagraph();
                    XWPFRun title = para.CreateRun();
                    title.SetText(entries[i].title);
                    title.IsBold = true;
                    title.FontSize = 20;
                    // Each p element of the body becomes one paragraph, its inner tags removed.
                    var rex2 = new Regex("(?s)<p[^>]*>(?<text>.+?)<\\/p>", RegexOptions.IgnoreCase);
                    foreach (Match article in rex2.Matches(matches[0].Groups["body"].Value))
                    {
                        XWPFParagraph p2 = doc2.CreateParagraph();
                        XWPFRun r2 = p2.CreateRun();
                        // Inner tags are stripped but entities are not decoded, so &amp; stays as
                        // it was written.
                        r2.SetText(Regex.Replace(article.Groups["text"].Value, "<[^>]+>", string.Empty).Trim());
                        r2.FontSize = 14;
                    }
                    XWPFParagraph p3 = doc2.CreateParagraph();
                    XWPFRun r3 = p3.CreateRun();
                    // An empty paragraph holding a break separates one article from the next.
                    r3.AddBreak();
                }
            }
            string path = ConfigurationManager.AppSettings.Get("news_path");
            // The date is read again here, so a run that crosses midnight gets a file name one day
            // later than the title set above.
            string filePath = $"{path}/TBS{DateTime.Now.ToString("yyyyMMdd")}.docx";
            FileStream out1 = new FileStream(filePath, FileMode.Create);
            doc2.Write(out1);
            out1.Close();
            Common.Common.ConvertDocToKepub(filePath);
            MessageBox.Show("download tbs news success");
        }
    }
}
