/*
 * Shows a dialog with the entry assembly's version and the configured application name in its
 * title. ShowModal sets the owner and blocks until the close handler ends the dialog.
 */
namespace FormGen
{
    using System;
    using System.Windows;
    
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            version.Content = "Version " + System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
            this.Title = string.Format("About {0}", FormGen.Properties.Settings.Default.ApplicationName);
        }

        public bool? ShowModal(Window owner)
        {
            this.Owner = owner;
            return this.ShowDialog();
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it and makes
            // ShowDialog return true.
            this.DialogResult = true;
        }
	}
}
