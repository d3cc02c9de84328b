/*
 * Declares the WPF application class; its constructor adds no setup of its own.
 */
using Microsoft.Win32;
using System.Windows;



namespace AWCS
{
    public partial class App : Application {

    	public App() {
    	}
    }
}
