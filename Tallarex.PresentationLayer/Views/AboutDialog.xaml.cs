using System.Reflection;
using System.Windows;
using Tallarex.PresentationLayer.Interfaces;

namespace Tallarex.PresentationLayer.Views
{
    /// <summary>
    /// About window: the software used and the program's version.
    /// </summary>
    public partial class AboutDialog : Window, IAboutDialog
    {
        public AboutDialog()
        {
            InitializeComponent();
            versionText.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
