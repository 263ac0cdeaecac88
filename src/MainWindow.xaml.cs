/*
 * Runs a tray-resident window that listens on a UDP port and treats each datagram as a JSON
 * DebugMessag. Each message is shown in the colored log box and, if enabled, appended to a text
 * file. On Loaded, the window reads the config, creates the ConsoleBox, starts a timer that
 * mirrors the server state into the menus, and then starts listening. Data arrives on socket
 * threads and goes through WriteMsg, which sends display work to the UI thread and uses a lock to
 * serialize file writes. A datagram that reads exactly "exit" shuts the application down after a
 * delay.
 */
using HandyControl.Controls;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using HPSocket.Udp;
using HPSocket;
using System.Text;
using Newtonsoft.Json;

namespace FenlaDor
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : HandyControl.Controls.Window
    {
        /// <summary>
        /// The same instance is reused across stops and starts; StartWork reads the port from
        /// App.Config on each start.
        /// </summary>
        UdpServer server = new UdpServer();
        DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.Render);
        /// <summary>
        /// Stays null until Loaded runs, so WriteMsg must not be called before the window has
        /// loaded.
        /// </summary>
        ConsoleBox debug;
        /// <summary>
        /// Guards the open-append-close sequence, because WriteMsg can run at the same time on
        /// several socket threads.
        /// </summary>
        readonly object logLock = new object();
        public MainWindow()
        {
            InitializeComponent();
            Init();
            Loaded += MainWindow_Loaded;
            Closing += MainWindow_Closing;
        }

        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!App.SaveConfig())
                System.Windows.MessageBox.Show("配置保存失败, 设置没有被保存!", "设置");
            // Cancelling the close keeps the process and the listener running; the window is only
            // hidden, and double-clicking the tray icon shows it again. The config is saved on
            // every close attempt.
            e.Cancel = true;
            Visibility = Visibility.Hidden;
            NotifyIcon.ShowBalloonTip("CyroVan", "窗口只是被隐藏了, 我在右下角图标!", HandyControl.Data.NotifyIconInfoType.Info);
        }

        private void Init()
        {
            // Puts the window's bottom-right corner at the work area's bottom-right. For example,
            // a 1920x1040 work area and a 400x300 window give Left 1520 and Top 740.
            Left = SystemParameters.WorkArea.Width - Width;
            Top = SystemParameters.WorkArea.Height - Height;
        }

        private void MainWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The config must be read before StartWork so the listen port comes from the file and
            // not from the default 6789.
            App.ReadConfig();
            debug = new ConsoleBox(Log);
            timer.Interval = TimeSpan.FromMilliseconds(300);
            timer.Tick += Timer_Tick;
            timer.IsEnabled = true;
            timer.Start();
            StartWork();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Starting and Started enable only the Stop items, and Stopping and Stopped enable
            // only the Start items, in both the window and tray menus. Any other state leaves the
            // items as they were.
            switch (server.State)
            {
                case HPSocket.ServiceState.Starting:
                    StartWorkMenuItem.IsEnabled = false;
                    StopWorkMenuItem.IsEnabled = true;
                    NotifyStartWorkMenuItem.IsEnabled = false;
                    NotifyStopWorkMenuItem.IsEnabled = true;
                    break;
                case HPSocket.ServiceState.Started:
                    StartWorkMenuItem.IsEnabled = false;
                    StopWorkMenuItem.IsEnabled = true;
                    NotifyStartWorkMenuItem.IsEnabled = false;
                    NotifyStopWorkMenuItem.IsEnabled = true;
                    break;
                case HPSocket.ServiceState.Stopping:
                    StartWorkMenuItem.IsEnabled = true;
                    StopWorkMenuItem.IsEnabled = false;
                    NotifyStartWorkMenuItem.IsEnabled = true;
                    NotifyStopWorkMenuItem.IsEnabled = false;
                    break;
                case HPSocket.ServiceState.Stopped:
                    StartWorkMenuItem.IsEnabled = true;
                    StopWorkMenuItem.IsEnabled = false;
                    NotifyStartWorkMenuItem.IsEnabled = true;
                    NotifyStopWorkMenuItem.IsEnabled = false;
                    break;
            }
            StatusLabel.Content = server.State.ToString();
        }

        private void WriteMsg(DebugMessag message)
        {
            // The ConsoleBox call must run on the UI thread. Invoke is synchronous, so a socket
            // thread waits until the line is displayed before it writes the file.
            Action<DebugMessag> action = (msg) =>
            {
                // A msgtype outside the five values displays nothing, but it is still written to
                // the file.
                switch (msg.msgtype)
                {
                    case DebugMessag.type.Normal:
                        debug.General(msg);
                        break;
                    case DebugMessag.type.Info:
                        debug.info(msg);
                        break;
                    case DebugMessag.type.Success:
                        debug.Success(msg);
                        break;
                    case DebugMessag.type.Error:
                        debug.Error(msg);
                        break;
                    case DebugMessag.type.Warning:
                        debug.Warning(msg);
                        break;
                }
            };
            if (!Dispatcher.CheckAccess())
                Dispatcher.Invoke(new Action(() => action(message)));
            else
                action(message);
            if (!App.Config.SaveLog) return;
            string LogDirPath = AppDomain.CurrentDomain.BaseDirectory + "log";
            try
            {
                if (!Directory.Exists(LogDirPath))
                    Directory.CreateDirectory(LogDirPath);
                string SavePath = LogDirPath+"\\";
                // SaveMode 1 gives one file per tag; for example, tag "a:b" becomes a_b.txt. Any
                // other value gives one file per day, built from the message time with slashes
                // replaced by dashes.
                if (App.Config.SaveMode == 1)
                    SavePath += ToLogFileName(message.tag) + ".txt";
                else
                    SavePath += Other.StampToDatetime(message.time, false).ToShortDateString().Replace("/", "-") + ".txt";
                // Both paths are resolved and their prefixes compared, and the write is skipped if
                // the tag-derived name would resolve outside the log directory.
                var logDirFull = Path.GetFullPath(LogDirPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                if (!Path.GetFullPath(SavePath).StartsWith(logDirFull, StringComparison.OrdinalIgnoreCase))
                    return;
                lock (logLock)
                {
                    // The file is opened and closed for each message, so no handle stays open
                    // between calls. Any IO failure is swallowed below; the line is still shown
                    // but missing from the file.
                    var Writer = File.AppendText(SavePath);
                    Writer.WriteLine(message.ToString());
                    Writer.Close();
                }
            }
            catch (Exception) { }
        }
        private static string ToLogFileName(string tag)
        {
            // Colons are replaced first, then every character listed by
            // Path.GetInvalidFileNameChars. An empty tag gives an empty name, so the file is named
            // just ".txt".
            var chars = tag.Replace(":", "_").ToCharArray();
            var invalid = Path.GetInvalidFileNameChars();
            for (int i = 0; i < chars.Length; i++)
                if (Array.IndexOf(invalid, chars[i]) >= 0)
                    chars[i] = '_';
            return new string(chars);
        }
        private void StartWork()
        {
            // Stopping a running server first lets this method also serve as a restart.
            if (server.State == HPSocket.ServiceState.Started)
                server.Stop();
            server.Port = App.Config.ListenPort;
            // Removing the handler before adding it keeps exactly one handler attached across
            // repeated starts.
            server.OnReceive -= Server_OnReceive;
            server.OnReceive += Server_OnReceive;
            server.Start();
            WriteMsg(new DebugMessag()
            {
                msg = $"开始监听端口: {server.Port}",
                msgtype = DebugMessag.type.Normal,
                tag = "SystemMessage"
            });
        }
        private void StopWork()
        {
            if (server.State == HPSocket.ServiceState.Started || server.State == HPSocket.ServiceState.Starting)
            {
                server.Stop();
                WriteMsg(new DebugMessag()
                {
                    msg = $"监听端口被关闭: {server.Port}",
                    msgtype = DebugMessag.type.Warning,
                    tag = "SystemMessage"
                });
            }
        }
        private HandleResult Server_OnReceive(IServer sender, IntPtr connId, byte[] data)
        {
            try
            {
                // The whole datagram is decoded as UTF-8. It must be exactly the text exit, with
                // no trailing newline, to trigger shutdown.
                var str = BytesHelper.ToStr(data, Encoding.UTF8);
                if (str == "exit")
                {
                    // Shutdown is handed to a pool thread, which calls Other.Sleep(2000) and then
                    // dispatches to the UI thread. This lets the receive callback return before
                    // the server is stopped.
                    Task.Run(() =>
                    {
                        Other.Sleep(2000);
                        Dispatcher.Invoke(new Action(() =>
                        {
                            StopWork();
                            NotifyIcon.Dispose();
                            System.Windows.Application.Current.Shutdown();
                        }));
                    });
                    return HandleResult.Error;
                }
                // Any other payload must be a JSON DebugMessag. Invalid JSON throws and is dropped
                // without notice, and a JSON null gives null, which is skipped.
                var msg = JsonConvert.DeserializeObject<DebugMessag>(str);
                if (msg != null)
                    WriteMsg(msg);
            }catch(Exception) { }
            return HandleResult.Ok;
        }

        private void StartWorkMenuItemClick(object sender, RoutedEventArgs e)
        {
            StartWork();
        }

        private void StopWorkMenuItemClick(object sender, RoutedEventArgs e)
        {
            StopWork();
        }

        private void SettingMenuItemClick(object sender, RoutedEventArgs e)
        {
            // The old port is captured before the dialog, which may change App.Config.ListenPort.
            // The server restarts only if the port changed and it was running, so a stopped server
            // stays stopped.
            var port = server.Port;
            var win = new SettingWindow() { Owner = this };
            win.ShowDialog();
            if(App.Config.ListenPort != port && server.HasStarted)
            {
                StopWork();
                StartWork();
            }
        }

        private void ClearAllLogMenuItemClick(object sender, RoutedEventArgs e)
        {
            // Deletes all saved log files, and WriteMsg recreates the directory on the next
            // message. The on-screen log is left as it is.
            var path = AppDomain.CurrentDomain.BaseDirectory + "log";
            if (Directory.Exists(path))
                Directory.Delete(path, true);
        }

        private void OpenLogMenuItemClick(object sender, RoutedEventArgs e)
        {
            var path = AppDomain.CurrentDomain.BaseDirectory + "log";
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo("explorer.exe");
            startInfo.Arguments = path;
            System.Diagnostics.Process.Start(startInfo);
        }

        private void ClearScreenMenuItemClick(object sender, RoutedEventArgs e)
        {
            // Clears only the display; the files on disk are kept.
            Log.Document.Blocks.Clear();
        }

        private void ExitMenuItemClick(object sender, RoutedEventArgs e)
        {
            // Runs the same stop, icon disposal and shutdown sequence as the remote exit command,
            // but directly on the UI thread.
            StopWork();
            NotifyIcon.Dispose();
            System.Windows.Application.Current.Shutdown();
        }

        private void NotifyIcon_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Visible;
        }

        private void TestOutputMenuItemClick(object sender, RoutedEventArgs e)
        {
            // Writes one message of each type with a shared tag. This exercises every ConsoleBox
            // color and, in SaveMode 1, writes to a single tag-named log file.
            var msg = new DebugMessag()
            {
                msgtype = DebugMessag.type.Warning,
                msg = "This is Warning",
                tag = "测试输出"
            };
            WriteMsg(msg);
            msg = new DebugMessag()
            {
                msgtype = DebugMessag.type.Info,
                msg = "This is Info",
                tag = "测试输出"
            };
            WriteMsg(msg);
            msg = new DebugMessag()
            {
                msgtype = DebugMessag.type.Success,
                msg = "This is Success",
                tag = "测试输出"
            };
            WriteMsg(msg);
            msg = new DebugMessag()
            {
                msgtype = DebugMessag.type.Error,
                msg = "This is Error",
                tag = "测试输出"
            };
            WriteMsg(msg);
            msg = new DebugMessag()
            {
                msgtype = DebugMessag.type.Normal,
                msg = "This is Normal",
                tag = "测试输出"
            };
            WriteMsg(msg);
        }
    }
}
