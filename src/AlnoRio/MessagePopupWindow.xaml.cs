/*
 * Modal popup for a single unseen message, bound to the MessageModel given to the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlnoRio
{
    /// <summary>
    /// Interaction logic for MessagePopupWindow.xaml
    /// </summary>
    public partial class MessagePopupWindow : Window
    {
        public MessagePopupWindow(MessageModel message)
        {
            InitializeComponent();
            this.DataContext = message;
        }
    }
}
