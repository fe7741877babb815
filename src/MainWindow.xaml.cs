/*
 * The main window; its DataContext, a new MainViewModel, is set in MainWindow.xaml.
 */
using System.Windows;

namespace GarteZa
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            this.InitializeComponent();
        }
    }
}
