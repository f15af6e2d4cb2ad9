/*
 * Shows one message's full details; the window binds to the MessageModel passed in, which is set
 * as its data context.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlnoRio
{
    /// <summary>
    /// Interaction logic for MessageDetailsWindow.xaml
    /// </summary>
    public partial class MessageDetailsWindow : Window
    {
        public MessageDetailsWindow(MessageModel message)
        {
            InitializeComponent();
            this.DataContext = message;
        }
    }
}
