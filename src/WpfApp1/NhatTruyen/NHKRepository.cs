/*
 * Builds a Word file from NHK's news feed. The RSS channel items give titles and links, each
 * linked page is downloaded, and the body of its news_textmore div is split at <br /> tags into
 * paragraphs under a bold title. A page without that div adds nothing. Progress is posted to the
 * UI thread, and the document is saved under news_path with today's date, then passed to
 * ConvertDocToKepub. A network or parse failure throws before any file is written.
 */
using NPOI.Util;
using NPOI.XWPF.UserModel;
using System;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using WpfApp1.Model;
using System.IO;

namespace WpfApp1.NhatTruyen
{
    public class NHKRepository
    {
        public void DownloadNHKNews(ProgressBar prgbar, TextBlock txtChap, TextBox txtStatus)
        {
            var urlnews = "https://www.nhk.or.jp/rss/news/cat0.xml";
            WebClient client = new WebClient();
            client.Encoding = Encoding.UTF8;
            XDocument doc = XDocument.Parse(client.DownloadString(urlnews));
            // In RSS 2.0 the items sit inside channel under the root; names are compared by local
            // name.
            var channel = doc.Root.Elements().Where(i => i.Name.LocalName == "channel").ToList();
            var entries = (from item in channel
                          from element in item.Elements()
                          where element.Name.LocalName == "item"
                          select new ItemModel
                          {

                              title = element.Elements().Where(i => i.Name.LocalName == "title").FirstOrDefault()?.Value,
                              link = element.Elements().Where(i => i.Name.LocalName == "link").FirstOrDefault()?.Value,

                          }).ToList();
            // The lazy match stops at the first </div>, and the body group holds the div's inner
            // HTML.
            var pattern = "(?s)<div id=\"news_textmore\">(?<body>.+?)<\\/div>";
            MyWebClient w = new MyWebClient();
            w.Encoding = Encoding.UTF8;
            XWPFDocument doc2 = new XWPFDocument();
            NPOI.POIXMLProperties p = doc2.GetProperties();
            NPOI.CoreProperties core = p.CoreProperties;
            core.Creator = "fb.me/RendaNia";
            core.Description = "RendaNia";
            core.Identifier = "RendaNia";
            core.Title = "NHK News " + DateTime.Now.ToString("yyyyMMdd");
            for (int i = 0; i < entries.Count; i++)
            {
                // Pages are fetched one after another, so this method blocks its thread until
                // every entry is done.
                string content = w.DownloadString(entries[i].link);
                var rex = new Regex(pattern, RegexOptions.IgnoreCase);
                var matches = rex.Matches(content);
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Percent where the last entry reaches 100, e.g. entry 4 of 8 gives 400 / 8 =
                    // 50.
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
                    // Each run of text between <br /> line breaks becomes one paragraph.
                    var pattern2 = "(?s)(?<=^|<br \\/>)(?:(?!<br \\/>).)+";
                    var rex2 = new Regex(pattern2, RegexOptions.IgnoreCase);
                    // The lookbehind anchors each match at the body's start or just after a break,
                    // and the lookahead stops it before the next break, so "a<br />b" gives "a"
                    // and "b"; two breaks in a row give no empty piece.
                    var matches2 = rex2.Matches(matches[0].Groups["body"].Value);
                    foreach (var article in matches2)
                    {
                        XWPFParagraph p2 = doc2.CreateParagraph();
                        XWPFRun r2 = p2.CreateRun();
                        // Only <p> wrappers are removed; any other tags inside a piece stay in the
                        // text.
                        r2.SetText(article.ToString().Replace("<p>",string.Empty).Replace("</p>", string.Empty));
                        r2.FontSize = 14;
                    }
                    // An empty paragraph holding a break separates articles.
                    XWPFParagraph p3 = doc2.CreateParagraph();
                    XWPFRun r3 = p3.CreateRun();
                    r3.AddBreak();
                }
            }
            string path = ConfigurationManager.AppSettings.Get("news_path");
            // A second run on the same day overwrites this file because FileMode.Create replaces
            // it.
            string filePath = $"{path}/NHK{DateTime.Now.ToString("yyyyMMdd")}.docx";
            FileStream out1 = new FileStream(filePath, FileMode.Create);
            doc2.Write(out1);
            out1.Close();
            Common.Common.ConvertDocToKepub(filePath);
            MessageBox.Show("download tbs news success");
        }
    }
}
