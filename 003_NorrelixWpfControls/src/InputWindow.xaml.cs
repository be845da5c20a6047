/*
 * Asks the user for a line of text. The constructor puts the caption in the title and the
 * description in the group box header, and prefills the box. The button only closes the window,
 * and the caller then reads InputContent.
 */
using System.Windows;

namespace Norrelix.Wpf.Controls
{
    /// <summary>
    /// Interaktionslogik für InputWindow.xaml
    /// </summary>
    public partial class InputWindow
    {
        public InputWindow(string caption, string description, string templateContent = "")
        {
            InitializeComponent();
            Title = caption;
            GroupBoxInput.Header = description;
            InputBox.Text = templateContent;
        }

        /// <summary>
        /// Gibt der im Fenster enthaltene Text zurück
        /// </summary>
        public string InputContent
        {
            get
            {
                return InputBox.Text;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
