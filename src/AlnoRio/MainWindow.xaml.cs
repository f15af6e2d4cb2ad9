/*
 * Hosts the web app in a WebView2 control, with toolbar buttons for history, reload and fixed
 * pages. The constructor starts two unawaited tasks. One fetches server messages and may pop up an
 * unseen one. The other builds the browser environment, opens the home page and subscribes the
 * navigation handlers, which drive the loading overlay, the Back and Forward states and same-view
 * link opening.
 */
using System;
using System.IO;
using System.Windows;
using WebApp;
using Microsoft.Web.WebView2.Core;
using AlnoRio;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace AlnoRio
{
    public partial class MainWindow : Window
    {
        private readonly string? HomeUrl = "https://alnorio.example/app/app.html";

        public MainWindow()
        {
            InitializeComponent();
            // Runs without being awaited, so the window keeps building while the message request
            // is in flight.
            LoadMessages();
            try
            {
                InitializeAsync();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error initializing WebView2:\n" + ex.Message, "Initialization Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Declared async void so the constructor can call it; LoadMessagesAsync swallows its own
        /// network, parse and file errors, so nothing is reported here.
        /// </summary>
        private async void LoadMessages()
        {
            MessageController messageController = new();
            await messageController.LoadMessagesAsync();
        }

        private async void InitializeAsync()
        {
            try
            {
                // The browser profile (cookies, cache) is kept in
                // LocalApplicationData\AlnoRioApp, so sessions persist between runs.
                string userDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AlnoRioApp");
                Directory.CreateDirectory(userDataFolder);

                // A null browser folder makes WebView2 use the installed runtime; the profile
                // folder is passed as the user data folder.
                var env = await CoreWebView2Environment.CreateAsync(null, userDataFolder);
                // CoreWebView2 is usable only after this await; the CoreWebView2 calls below and
                // in the click handlers rely on it.
                await MainWebBrowser.EnsureCoreWebView2Async(env);

                // Load homepage and start tracking navigations
                MainWebBrowser.CoreWebView2.Navigate(HomeUrl);

                // Handlers are attached only once the core exists; before that, history and
                // overlay state are not tracked.
                MainWebBrowser.CoreWebView2.HistoryChanged += CoreWebView2_HistoryChanged;
                MainWebBrowser.CoreWebView2.NewWindowRequested += CoreWebView2_NewWindowRequested;
                MainWebBrowser.CoreWebView2.NavigationStarting += CoreWebView2_NavigationStarting;
                MainWebBrowser.CoreWebView2.NavigationCompleted += CoreWebView2_NavigationCompleted;
            }
            catch (Exception ex)
            {
                // Catches runtime, folder and environment failures; the window stays open without
                // a loaded page.
                MessageBox.Show("WebView2 failed to load:\n" + ex.Message, "Loading Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void CoreWebView2_NavigationStarting(object? sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // Show loading overlay
            LoadingOverlay.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// NavigationCompleted is raised for failed navigations too, so the overlay also hides
        /// after an error.
        /// </summary>
        private void CoreWebView2_NavigationCompleted(object? sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // Hide loading overlay
            LoadingOverlay.Visibility = Visibility.Collapsed;
        }

        private void CoreWebView2_NewWindowRequested(object? sender, CoreWebView2NewWindowRequestedEventArgs e)
        {
            // Open internal links inside the same window
            try
            {
                // Marking the request handled stops WebView2 from opening a separate window; the
                // target URI is then loaded in this view instead.
                e.Handled = true;
                MainWebBrowser.CoreWebView2.Navigate(e.Uri);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to open link:\n" + ex.Message, "Navigation Error", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void CoreWebView2_HistoryChanged(object? sender, object e)
        {
            // Runs the button updates through the window's dispatcher; from the UI thread, Invoke
            // runs the delegate at once.
            Dispatcher.Invoke(() =>
            {
                BackButton.IsEnabled = MainWebBrowser.CoreWebView2.CanGoBack;
                ForwardButton.IsEnabled = MainWebBrowser.CoreWebView2.CanGoForward;
            });
        }

        private void MainWebBrowser_Navigated(object sender, NavigationEventArgs e)
        {
            BackButton.IsEnabled = MainWebBrowser.CanGoBack;
            ForwardButton.IsEnabled = MainWebBrowser.CanGoForward;
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            // The check turns a click with no history into a no-op.
            if (MainWebBrowser.CanGoBack)
            {
                MainWebBrowser.GoBack();
            }
        }

        private void ForwardButton_Click(object sender, RoutedEventArgs e)
        {
            if (MainWebBrowser.CanGoForward)
            {
                MainWebBrowser.GoForward();
            }
        }

        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            MainWebBrowser.Reload();
        }

        private void HomeButton_Click(object sender, RoutedEventArgs e)
        {
            MainWebBrowser.CoreWebView2.Navigate(HomeUrl);
        }

        private void TradeButton_Click(object sender, RoutedEventArgs e)
        {
            // Fixed pages on the same site replace the current page in this view.
            MainWebBrowser.CoreWebView2.Navigate("https://alnorio.example/trade.html");
        }

        private void DemoTradeButton_Click(object sender, RoutedEventArgs e)
        {
            MainWebBrowser.CoreWebView2.Navigate("https://alnorio.example/demo.html");
        }

        private void LearnButton_Click(object sender, RoutedEventArgs e)
        {
            MainWebBrowser.CoreWebView2.Navigate("https://alnorio.example/learn.html");
        }

        private void MessagesButton_Click(object sender, RoutedEventArgs e)
        {
            var messagesWindow = new MessagesWindow();
            // ShowDialog blocks this window until the messages list closes; that window fetches
            // its own copy from the server.
            messagesWindow.ShowDialog();
        }

        private void AboutButton_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("Trade Perpetual markets with up to 1001x leverage, ultra-low fees, and unmatched liquidity. \"AlnoRio\" UVP is its seamless and simple trading experience, Empowering traders without limits.\n\nAlnoRio.example\r\n", "About us", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
