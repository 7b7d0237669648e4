/*
 * Collects a manga URL, save folder, book name and source site, then runs
 * NhatTruyenRepository.DownloadManga on a background thread. The progress bar and status controls
 * are handed to that method for it to update. Input is copied into fields on the UI thread before
 * the thread starts. The input controls stay disabled until the download ends or fails.
 */
using System;

using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using RaltaVia.Common;
using WpfApp1.NhatTruyen;

namespace RendaNia
{
    /// <summary>
    /// Interaction logic for UserControlCreate.xaml
    /// </summary>
    public partial class UserControlCreate : System.Windows.Controls.UserControl
    {
        string selected = null;
        string url = string.Empty;
        string path = string.Empty;
        string bookName = string.Empty;
        public UserControlCreate()
        {
            InitializeComponent();
        }

        private void btnDownload_Click_1(object sender, RoutedEventArgs e)
        {
            url = txtUrl.Text;
            path = txtSavePath.Text;
            bookName = txtEbookName.Text;
            // A URL and a save path are both required; the book name may be empty.
            if (!String.IsNullOrEmpty(url)&&!string.IsNullOrEmpty(path))
            {
                Thread thread = new Thread(new ThreadStart(DownloadManga));
                // A background thread does not keep the process alive if the window closes
                // mid-download.
                thread.IsBackground = true;
                thread.Start();
            }
            else
            {
                System.Windows.MessageBox.Show("Chưa có url truyện hoặc đường dẫn lưu");
            }
        }

        private void DownloadManga()
        {
            // BeginInvoke queues the update without waiting, since controls may only be changed on
            // the UI thread.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => {
                lblDownload.Text = "Đang tải truyện...";
                ControlEnable(false);
                }));
            
            NhatTruyenRepository ntr = new NhatTruyenRepository();
            // A failed download shows its error in place of the finished text.
            string done = "Đã tải truyện xong";
            try
            {
                // Runs on this worker thread and receives the controls themselves; selected stays
                // null until a site is picked.
                ntr.DownloadManga(url, path, bookName, prgbar, txtChap, lblStatus, drdSite, selected);
            }
            catch (Exception ex)
            {
                done = ex.Message;
            }
            
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => { 
                
                lblDownload.Text = done;
                ControlEnable(true);
            }));
        }

        private void ControlEnable(bool IsEnabled)
        {
            drdSite.IsEnabled = IsEnabled;
            btnDownload.IsEnabled = IsEnabled;
            txtUrl.IsEnabled = IsEnabled;
            txtSavePath.IsEnabled = IsEnabled;
            btnPickFolder.IsEnabled = IsEnabled;
        }
        private void drdSite_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores the chosen item's text, or null when the item has no content.
            selected = ((ComboBoxItem)drdSite.SelectedValue).Content?.ToString();
        }

        private void btnPickFolder_Click(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txtSavePath.Text = folderBrowserDialog.SelectedPath;
                // Defaults the book name to the folder's last segment, e.g. C:\Books\OnePiece
                // gives OnePiece.
                txtEbookName.Text = System.IO.Path.GetFileName(folderBrowserDialog.SelectedPath);
            }
        }

        private void stkDetail_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Lets the status label fill the space left below the fixed content: a height of 800
            // gives 270, and anything under 530 gives 0.
            lblStatus.Height = Math.Max(0, this.ActualHeight - 530);
        }
    }
}
