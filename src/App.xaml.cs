using System.Windows;

namespace WpfLindenmayerSystemCS
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
