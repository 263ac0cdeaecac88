// Stand-in for HandyControl, which the package registry doesn't serve: only the Window,
// NotifyIcon and NotifyIconInfoType that FenlaDor's MainWindow uses. The tray icon is a
// System.Windows.Forms.NotifyIcon.
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Markup;
using Forms = System.Windows.Forms;

[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Controls")]

namespace HandyControl.Data
{
    public enum NotifyIconInfoType
    {
        None,
        Info,
        Warning,
        Error,
    }
}

namespace HandyControl.Controls
{
    /// <summary>
    /// Adds nothing to the WPF window, unlike HandyControl's Window, which draws its own styled
    /// title bar and border.
    /// </summary>
    public class Window : System.Windows.Window
    {
    }

    public class NotifyIcon : FrameworkElement, IDisposable
    {
        private readonly Forms.NotifyIcon icon = new Forms.NotifyIcon() { Icon = SystemIcons.Application, Visible = true };
        public event RoutedEventHandler MouseDoubleClick;

        public NotifyIcon()
        {
            icon.MouseDoubleClick += (s, e) => MouseDoubleClick?.Invoke(this, new RoutedEventArgs());
            icon.MouseClick += (s, e) =>
            {
                if (e.Button == Forms.MouseButtons.Right && ContextMenu != null)
                    ContextMenu.IsOpen = true;
            };
        }

        public string Text
        {
            get => icon.Text;
            set => icon.Text = value;
        }

        public void ShowBalloonTip(string title, string content, Data.NotifyIconInfoType infoType)
        {
            if (icon.Visible)
                icon.ShowBalloonTip(3000, title, content, (Forms.ToolTipIcon)infoType);
        }

        public void Dispose()
        {
            icon.Visible = false;
            icon.Dispose();
        }
    }
}
