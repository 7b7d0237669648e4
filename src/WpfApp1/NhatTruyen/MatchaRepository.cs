/*
 * Builds a Word file from Matcha's newest articles. The first latest-list page is fetched, and
 * each thumbnail block gives an article link. Each article is loaded with HtmlAgilityPack, and the
 * children of its content div are written in order: h2 and p as text, each div as at most one
 * picture, anything else skipped. An exception inside the article loop shows a message box and
 * ends the run without writing a file. Otherwise the document is saved under news_path and passed
 * to ConvertDocToKepub.
 */
using HtmlAgilityPack;
using NPOI.Util;
using NPOI.XWPF.UserModel;
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WpfApp1.Common;

namespace WpfApp1.NhatTruyen
{
    public class MatchaRepository
    {
        public async Task DownloadMatchaAsync(ProgressBar prgbar, TextBlock txtChap, TextBox txtStatus)
        {
         
            var url = "https://matcha-jp.com/jp/?type=latest&page=1";
            // Each thumbnail div with exactly this inline style yields the article's relative link
            // and its thumbnail URL; the img group is not read below.
            var pattern = "(?s)<div class=\"thumb c-ratioBox\" style=\"padding-bottom: 62.5%\">.*?href=\"(?<link>.+?)\".*?data-src=\"(?<img>.+?)\"";
            MyWebClient w = new MyWebClient();
            w.Encoding = Encoding.UTF8;
            XWPFDocument doc = new XWPFDocument();
            NPOI.POIXMLProperties p = doc.GetProperties();
            NPOI.CoreProperties core = p.CoreProperties;
            core.Creator = "fb.me/RendaNia";
            core.Description = "RendaNia";
            core.Identifier = "RendaNia";
            core.Title = "Matcha News " + DateTime.Now.ToString("yyyyMMdd");
            // The list page is fetched before the try, so a failure here goes to the caller rather
            // than to a message box.
            string content = w.DownloadString(url);
            var rex = new Regex(pattern, RegexOptions.IgnoreCase);
            var matches = rex.Matches(content);
            try
            {
                if (matches.Count > 0)
                {
                    foreach (Match link in matches)
                    {

                        var lnk = link.Groups["link"].Value;
                        var web = new HtmlWeb();
                        // Article links are relative, so the site root is prefixed; each article
                        // is awaited before the next is loaded.
                        var body = await web.LoadFromWebAsync("https://matcha-jp.com" + lnk);
                        // An exact class match, so a div with added or reordered class names is
                        // not found and the article is skipped.
                        var nodecontent = body.DocumentNode.SelectSingleNode("//div[@class='article_content jp']");

                        if (nodecontent == null) {
                            continue;
                        }
                        // Only direct children are walked; deeper content is reached through
                        // InnerText or the div search below.
                        foreach (var node in nodecontent.ChildNodes)
                        {
                            string currentNode = node.Name;
                            switch (currentNode)
                            {
                                case "h2":
                                case "p":
                                    XWPFParagraph pnoidung = doc.CreateParagraph();
                                    XWPFRun nd = pnoidung.CreateRun();
                                    // Only the text is written: inline tags are dropped and
                                    // entities decoded.
                                    nd.SetText(HtmlEntity.DeEntitize(node.InnerText));
                                    nd.FontSize = 14;
                                    if (node.Name == "h2")
                                        nd.IsBold = true;
                                    break;
                                case "div":
                                    // Only this div and the ones inside it are searched, so each
                                    // div gives its own image block.
                                    var getimg = node.SelectSingleNode("descendant-or-self::div[@class='medium-insert-images medium-insert-images-wide']");
                                    if (!string.IsNullOrEmpty(getimg?.InnerHtml))
                                    {
                                        // Only the first data-src in the block is taken, so a
                                        // block holding several images yields one picture.
                                        var plinkimg = "data-src=\"(?<link>.+?)\"";
                                        var plinkimg_rex = new Regex(plinkimg, RegexOptions.IgnoreCase);
                                        var lnk_matches = plinkimg_rex.Matches(getimg.InnerHtml);
                                        if (lnk_matches.Count > 0) {
                                            // The urlimg field is overwritten for each image and
                                            // holds the last image URL after the run.
                                            urlimg = lnk_matches[0].Groups["link"].Value;
                                            using (var client = new WebClient())
                                            {
                                                XWPFParagraph p2 = doc.CreateParagraph();
                                                XWPFRun r2 = p2.CreateRun();
                                                // This setting is process-wide through
                                                // ServicePointManager and applies to every later
                                                // request.
                                                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                                                var uri = new Uri(urlimg);
                                                var filename = Path.GetFileName(uri.LocalPath);
                                                byte[] bytes = client.DownloadData(uri);
                                                // Every image is added at a fixed 414x276 point
                                                // size, whatever its proportions, as PNG or else
                                                // JPEG by its file name.
                                                var type = filename.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? PictureType.PNG : PictureType.JPEG;
                                                // Units.ToEMU converts the point sizes to EMUs;
                                                // every picture is added under the same name.
                                                r2.AddPicture(new MemoryStream(bytes), (int)type, "image1", Units.ToEMU(414), Units.ToEMU(276));
                                            }
                                        }
                                            
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Returning here skips the save, so one failing article or image loses the whole
                // document.
                MessageBox.Show(ex.Message);
                return;
            }
            string path = ConfigurationManager.AppSettings.Get("news_path");
            string filePath = $"{path}/Matcha{DateTime.Now.ToString("yyyyMMdd")}.docx";
            FileStream out1 = new FileStream(filePath, FileMode.Create);
            doc.Write(out1);
            out1.Close();
            Common.Common.ConvertDocToKepub(filePath);
            MessageBox.Show("download tbs news success");
        }
        private string urlimg = string.Empty;
        Stream streamimg;
        private async Task DownloadImg() {
            streamimg = Common.Common.DownloadImageFromUrl(urlimg);
        }
    }
}
