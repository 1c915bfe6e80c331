// Stands in for the Synapse 3 configurator's main window, which is not here.
namespace Synapse3Host
{
    using System.Windows;

    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            this.InitializeComponent();
        }
    }
}
