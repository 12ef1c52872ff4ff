/*
 * Code-behind for a WPF user control whose interface is defined entirely in its XAML; the class
 * adds no behaviour of its own.
 */
namespace Borbolata_2._0.MarchaLenta
{
    using System.Windows.Controls;
    using IntegerUpDown = Xceed.Wpf.Toolkit.IntegerUpDown;
    using DecimalUpDown = Xceed.Wpf.Toolkit.DecimalUpDown;

    /// <summary>
    /// Interaction logic for ControleMarchaLentaView.xaml
    /// </summary>
    public partial class ControleMarchaLentaView : UserControl
    {
        public ControleMarchaLentaView()
        {
            // Loads the markup-defined content; without this call the control would render empty.
            this.InitializeComponent();
        }
    }
}
