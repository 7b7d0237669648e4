/*
 * Downloads news from the site picked in a drop-down. A worker thread disables the controls, runs
 * the repository that matches the selected site name and passes it the progress bar, download
 * label and status box to update, then enables the controls again.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Threading;
using RaltaVia.Common;
using WpfApp1;
using WpfApp1.Model;
using RendaNia.Repository.SlackMessage;
using System.Threading;
using WpfApp1.NhatTruyen;
using System.IO;

namespace RendaNia
{
    /// <summary>
    /// Interaction logic for UserControlTinTuc.xaml
    /// </summary>
    public partial class UserControlTinTuc : System.Windows.Controls.UserControl
    {
        FileStream fileImage;
        /// <summary>
        /// Holds the chosen drop-down item's text, which DownloadNews matches against the site
        /// names.
        /// </summary>
        string selection = string.Empty;

        public UserControlTinTuc()
        {
            InitializeComponent();
        }

        private void btnDownload_Click_1(object sender, RoutedEventArgs e)
        {
            // This is a foreground thread, so the process stays alive until the download finishes
            // unless it is ended through Environment.Exit.
            Thread thread = new Thread(new ThreadStart(DownloadNews));
            thread.Start();
        }

        private void DownloadNews()
        {
            // Invoke waits for the UI thread, so the controls are disabled before any download
            // starts.
            Application.Current.Dispatcher.Invoke(() => { ControlEnable(false); });
            // selection stays empty until a site is picked. In that case no case matches, and the
            // controls are simply re-enabled.
            // A failed download is shown to the user, and the controls are re-enabled after it.
            try
            {
                switch (selection)
                {
                    case "news.tbs.co.jp":
                        TBSNews tbsNews = new TBSNews();
                        tbsNews.DownloadTBSNews(prgbar, lblDownload, txtStatus);
                        break;
                    case "ixledor-hh":
                        SlackMessageRepository slackRepository = new SlackMessageRepository();
                        // GetAwaiter().GetResult() blocks this worker thread until the async
                        // download finishes and rethrows its original exception rather than an
                        // AggregateException.
                        slackRepository.DownloadSlackMessageAsync(prgbar, lblDownload, txtStatus, fileImage).GetAwaiter().GetResult();
                        break;
                    case "asahi.com":
                        AsahiNewsRepository asahi = new AsahiNewsRepository();
                        asahi.DownloadAsahiNews(prgbar, lblDownload, txtStatus);
                        break;
                    case "nhk.or.jp":
                        NHKRepository nhk = new NHKRepository();
                        nhk.DownloadNHKNews(prgbar, lblDownload, txtStatus);
                        break;
                    case "matcha-jp.com":
                        MatchaRepository news = new MatchaRepository();
                        news.DownloadMatchaAsync(prgbar, lblDownload, txtStatus).GetAwaiter().GetResult();
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            Application.Current.Dispatcher.Invoke(() => { ControlEnable(true); });
        }

        private void ControlEnable(bool IsEnabled)
        {
            drdSite.IsEnabled = IsEnabled;
            btnDownload.IsEnabled = IsEnabled;
        }

        private void drdSite_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores null when the item has no content, and null matches no site.
            this.selection = ((ComboBoxItem)drdSite.SelectedValue).Content?.ToString();
        }

        private void stkDetail_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Sizes the status box to the layout height minus 375, never below 0; e.g. 600 gives
            // 225.
            txtStatus.Height = Math.Max(0, this.grdLayout.ActualHeight - 375);
        }
    }
}
