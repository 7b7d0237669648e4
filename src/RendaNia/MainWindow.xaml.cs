/*
 * Holds the main window. Choosing a menu item swaps one newly created view into GridMain, and the
 * open and close menu buttons toggle each other. The title area drags the window and maximizes it
 * on a double-click, and the exit button ends the process.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

namespace RendaNia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // Shows the year read once, when the window is created.
            txtCopyRight.Text = $"Copyright © {DateTime.Now.Year}";
        }

        private void ButtonOpenMenu_Click(object sender, RoutedEventArgs e)
        {
            // The two buttons are shown alternately, so exactly one is visible after each click.
            ButtonCloseMenu.Visibility = Visibility.Visible;
            ButtonOpenMenu.Visibility = Visibility.Collapsed;
        }

        private void ButtonCloseMenu_Click(object sender, RoutedEventArgs e)
        {
            ButtonCloseMenu.Visibility = Visibility.Collapsed;
            ButtonOpenMenu.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// GridMain is cleared first so only one view shows at a time. Each selection builds a new
        /// view, so any state in the old one is lost. An item name other than the three below
        /// leaves the grid empty.
        /// </summary>
        private void ListViewMenu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UserControl usc = null;
            GridMain.Children.Clear();
            switch (((ListViewItem)((ListView)sender).SelectedItem).Name)
            {
                case "ItemHome":
                    usc = new UserControlHome();
                    GridMain.Children.Add(usc);
                    break;
                case "ItemCreate":
                    usc = new UserControlCreate();
                    GridMain.Children.Add(usc);
                    break;
                case "ItemNews":
                    usc = new UserControlTinTuc();
                    GridMain.Children.Add(usc);
                    break;
            }
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Grid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only a double-click toggles the window, between maximized and normal.
            if (e.ClickCount == 2)
            {
                if (this.WindowState == WindowState.Maximized)
                {
                    this.WindowState = WindowState.Normal;
                }
                else
                {
                    this.WindowState = WindowState.Maximized;
                }
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole process at once, including any download threads still running.
            Environment.Exit(0);
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            ProcessStartInfo goToUrl = new ProcessStartInfo(e.Uri.AbsoluteUri);
            Process.Start(goToUrl);
            e.Handled = true;
        }
    }
}
