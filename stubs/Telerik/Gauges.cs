// Stand-in for the Telerik UI radial gauge controls (RadRadialGauge, RadialScale, Needle), which
// the package registry does not serve. Plain controls that hold what the XAML puts in them and
// draw no dial.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows.Controls
{
    public class RadRadialGauge : ContentControl
    {
    }

    public class RadialScale : Control
    {
        public Collection<UIElement> Indicators { get; } = new Collection<UIElement>();
    }

    public class Needle : Control
    {
    }
}
