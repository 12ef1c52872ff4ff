namespace Borbolata_2._0
{
    using System.Windows;

    /// <summary>
    /// Main window: the panel and the idle-control settings.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            this.InitializeComponent();
        }
    }
}
