namespace Borbolata_2._0
{
    using System.Windows;
    using Borbolata_2._0.Services.Firmware;

    /// <summary>
    /// Starts Borbolata 2.0: connects the controller if it is plugged in, then opens the main
    /// window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            FirmwareServiceFactory.Instance.ConnectHidDevice();
            new MainWindow().Show();
        }
    }
}
