namespace Borbolata_2._0.Painel
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PainelView.xaml
    /// </summary>
    public partial class PainelView : UserControl
    {
        public PainelView()
        {
            // Loads the XAML; radialGauge, needle and SaidaACField are null before this.
            this.InitializeComponent();
        }
    }
}
