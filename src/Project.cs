/*
 * Defines the WPF application class, whose constructor adds no setup of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenlaDor
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class Project : Application
    {
        public Project()
        {
        }
    }
}
