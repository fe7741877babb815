/*
 * The application; App.xaml opens MainWindow at start.
 */
using System.Windows;

namespace GarteZa
{
    public partial class App : Application
    {
    }
}
