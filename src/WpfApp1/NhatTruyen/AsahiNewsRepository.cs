/*
 * Builds a Word file from the Asahi headline feed. The RDF feed gives each item's title and link,
 * each linked page is downloaded, and the first ArticleText div is split into its <p> paragraphs
 * under a bold title. A page without that div adds nothing. Progress goes to the UI through the
 * dispatcher, and the file is saved under the news_path setting and then passed to
 * ConvertDocToKepub.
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

namespace WpfApp1.NhatTruyen
{
    public class AsahiNewsRepository
    {
        public void DownloadAsahiNews(ProgressBar prgbar, TextBlock txtChap, TextBox txtStatus)
        {
            var urlnews = "http://rss.asahi.com/rss/asahi/newsheadlines.rdf";
            WebClient client = new WebClient();
            client.Encoding = Encoding.UTF8;
            XDocument doc = XDocument.Parse(client.DownloadString(urlnews));
            // In this RDF feed the items are direct children of the root; names are matched by
            // local name, ignoring namespaces, and a missing title or link leaves null.
            var entries = (from item in doc.Root.Elements()
                          where item.Name.LocalName == "item"
                          select new ItemModel
                          {
                              title = item.Elements().Where(i => i.Name.LocalName == "title").FirstOrDefault()?.Value,
                              link = item.Elements().Where(i => i.Name.LocalName == "link").FirstOrDefault()?.Value
                          }).ToList();
            // The lazy match with (?s) ends at the first </div>, so a div nested inside the
            // article cuts its text short.
            var pattern = "(?s)<div class=\"ArticleText\">(.+?)<\\/div>";
            MyWebClient w = new MyWebClient();
            w.Encoding = Encoding.UTF8;
            XWPFDocument doc2 = new XWPFDocument();
            NPOI.POIXMLProperties p = doc2.GetProperties();
            NPOI.CoreProperties core = p.CoreProperties;
            core.Creator = "fb.me/RendaNia";
            core.Description = "RendaNia";
            core.Identifier = "RendaNia";
            core.Title = "Asahi News " + DateTime.Now.ToString("yyyyMMdd");
            for (int i = 0; i < entries.Count; i++)
            {
                // Pages are fetched one at a time on the calling thread; a failed request throws
                // out of the method before any file is written.
                string content = w.DownloadString(entries[i].link);
                var rex = new Regex(pattern, RegexOptions.IgnoreCase);
                var matches = rex.Matches(content);
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // The same formula as the NHK download: the last entry gives 100.
                    var value = ((i + 1) * 100) / entries.Count;
                    prgbar.Value = value;
                    txtChap.Text = "Downloading " + entries[i].title;
                    txtStatus.AppendText(entries[i].link + "\n");
                    txtStatus.ScrollToEnd();
                }));
                if (matches.Count > 0)
                {
                    XWPFParagraph para = doc2.CreateParagraph();
                    XWPFRun title = para.CreateRun();
                    title.SetText(entries[i].title);
                    title.IsBold = true;
                    title.FontSize = 20;
                    var pattern2 = "(?s)<p>.+?<\\/p>";
                    var rex2 = new Regex(pattern2, RegexOptions.IgnoreCase);
                    // Only the first ArticleText match is used, and tags inside a paragraph other
                    // than its <p> wrappers stay in the text.
                    var matches2 = rex2.Matches(matches[0].Value);
                    foreach (var article in matches2)
                    {
                        XWPFParagraph p2 = doc2.CreateParagraph();
                        XWPFRun r2 = p2.CreateRun();
                        r2.SetText(article.ToString().Replace("<p>", string.Empty).Replace("</p>", string.Empty));
                        r2.FontSize = 14;
                    }
                    // An empty paragraph holding a break separates articles.
                    XWPFParagraph p3 = doc2.CreateParagraph();
                    XWPFRun r3 = p3.CreateRun();
                    r3.AddBreak();
                }
            }
            string path = ConfigurationManager.AppSettings.Get("news_path");
            // The name carries today's date, so a second run on the same day overwrites the file.
            string filePath = $"{path}/ASAHI{DateTime.Now.ToString("yyyyMMdd")}.docx";
            FileStream out1 = new FileStream(filePath, FileMode.Create);
            doc2.Write(out1);
            out1.Close();
            Common.Common.ConvertDocToKepub(filePath);
            MessageBox.Show("download tbs news success");
        }
    }
}
