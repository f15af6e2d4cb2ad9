/*
 * Lists server messages in a window that binds to itself and fetches them when it loads. It shows
 * a loading panel meanwhile and closes with an error box on failure. A double-click or a row's
 * button opens a details window for that message. The converters below turn a message's read flag
 * into font weight and background, choose text direction from its first uncased letter, and
 * collapse elements bound to empty values.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace AlnoRio
{
    public partial class MessagesWindow : Window
    {
        /// <summary>
        /// Filled in place rather than replaced: MessagesWindow raises no property-change notice,
        /// so a new collection would not reach an existing binding.
        /// </summary>
        public ObservableCollection<MessageModel> Messages { get; set; } = new();

        public MessagesWindow()
        {
            InitializeComponent();
            // Binding to the window itself lets markup reach Messages directly.
            this.DataContext = this;
            this.Loaded += MessagesWindow_Loaded;
        }

        private async void MessagesWindow_Loaded(object sender, RoutedEventArgs e)
        {
            await LoadMessagesAsync();
        }

        private async Task LoadMessagesAsync()
        {
            try
            {
                // The list is hidden until the fetch finishes and the items are copied in.
                LoadingPanel.Visibility = Visibility.Visible;
                MessagesListBox.Visibility = Visibility.Collapsed;
                var messages = await MessageController.GetMessagesAsync();
                Messages.Clear();
                foreach (var m in messages)
                    Messages.Add(m);
                LoadingPanel.Visibility = Visibility.Collapsed;
                MessagesListBox.Visibility = Visibility.Visible;
            }
            catch
            {
                // Reached when GetMessagesAsync fails: no server, an error status or bad JSON.
                MessageBox.Show("Failed to load messages from server.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                // Closing here ends the window; the list is never shown after a failed fetch.
                this.Close();
            }
        }

        // Double-click: Show full details window
        private void MessagesListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // SelectedItem is null when nothing is selected, so the double-click then does
            // nothing.
            var selectedItem = MessagesListBox.SelectedItem as MessageModel;
            if (selectedItem != null)
            {
                // MessageModel does not raise change notifications, so the items are refreshed
                // to give the row its read look.
                selectedItem.is_read = true;
                MessagesListBox.Items.Refresh();
                var detailsWindow = new MessageDetailsWindow(selectedItem);
                detailsWindow.ShowDialog();
            }
        }

        private void ViewDetails_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            // Only a Tag holding a MessageModel opens details; unlike the double-click, this path
            // leaves the read flag alone.
            if (button?.Tag is MessageModel message)
            {
                var detailsWindow = new MessageDetailsWindow(message);
                detailsWindow.ShowDialog();
            }
        }
    }
    public class ReadToFontWeightConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Read gives normal weight and unread gives bold; a non-bool value makes the cast
            // throw.
            return (bool)value ? FontWeights.Normal : FontWeights.Bold;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    public class ReadToBackgroundConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unread gets a new light-yellow brush on each call; read gets the shared white brush.
            return !(bool)value
                ? new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 220)) // Light yellow
                : System.Windows.Media.Brushes.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    public class TextDirectionConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null, non-string and blank text default to left-to-right.
            if (value is not string text || string.IsNullOrWhiteSpace(text))
                return System.Windows.FlowDirection.LeftToRight;

            foreach (char c in text)
            {
                // Only the first uncased letter decides, since Latin letters and digits are
                // skipped. So "Hi שלום" is right-to-left, while "Hi 你好" stays left-to-right
                // because that character is outside the ranges below.
                if (char.GetUnicodeCategory(c) == System.Globalization.UnicodeCategory.OtherLetter)
                {
                    if (IsRtlCharacter(c)) return System.Windows.FlowDirection.RightToLeft;
                    return System.Windows.FlowDirection.LeftToRight;
                }
            }

            return System.Windows.FlowDirection.LeftToRight;
        }

        private bool IsRtlCharacter(char c)
        {
            // Covers Hebrew and three Arabic blocks; other right-to-left scripts fall through to
            // left-to-right.
            return (c >= 0x0600 && c <= 0x06FF) || // Arabic
                   (c >= 0x0750 && c <= 0x077F) || // Arabic Supplement
                   (c >= 0x08A0 && c <= 0x08FF) || // Arabic Extended-A
                   (c >= 0x0590 && c <= 0x05FF);   // Hebrew
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    public class NullToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Empty or whitespace text collapses too; a number such as 0 still shows, since its
            // string is not blank.
            return (value == null || string.IsNullOrWhiteSpace(value.ToString())) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
