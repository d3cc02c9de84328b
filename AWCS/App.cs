using System.Windows;

namespace AWCS
{
    /// <summary>
    /// The application class of App.xaml; its constructor is in App.xaml.cs.
    /// </summary>
    public partial class App : Application
    {
    }
}
