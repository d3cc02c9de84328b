using System.Windows;

namespace AWCS
{
    /// <summary>
    /// It declares no members, so all behaviour comes from the Application base class.
    /// </summary>
    public partial class App : Application
    {
    }
}
