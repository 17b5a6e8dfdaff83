// Замена библиотеки MahApps.Metro (пакет не отдаётся NuGet'ом здесь): окна программы наследуют
// MetroWindow и пишут его в XAML как xmlns "http://metro.mahapps.com/winfx/xaml/controls" или
// "clr-namespace:MahApps.Metro.Controls;assembly=MahApps.Metro". Здесь это простое окно WPF.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}
