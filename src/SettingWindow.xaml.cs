/*
 * Settings dialog that copies App.Config into its controls when opened and writes them back only
 * when OK passes port validation.
 */
using System.Windows;

namespace FenlaDor
{
    /// <summary>
    /// SettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SettingWindow : Window
    {
        public SettingWindow()
        {
            InitializeComponent();
            PortBox.Text = App.Config.ListenPort.ToString();
            SaveLogBox.IsChecked = App.Config.SaveLog;
            // Mode 1 selects the first entry and any other value selects the second, so index plus
            // one restores 1 or 2.
            SaveModeBox.SelectedIndex = App.Config.SaveMode == 1 ? 0 : 1;
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            // ushort parsing rejects text, negatives and values above 65535, keeping the dialog
            // open with the old settings.
            if (!ushort.TryParse(PortBox.Text, out ushort port))
            {
                MessageBox.Show("端口号必须是 0 到 65535 之间的整数", "设置");
                return;
            }
            App.Config.ListenPort = port;
            App.Config.SaveLog = SaveLogBox.IsChecked == true;
            App.Config.SaveMode = SaveModeBox.SelectedIndex + 1;
            Close();
        }
    }
}
