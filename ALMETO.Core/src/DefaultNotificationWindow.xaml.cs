/*
 * Defines a WPF window that exposes a DataTemplate through the NotificationTemplate dependency
 * property, so the template can be set, styled or bound like any dependency property.
 */
namespace ALMETO.Core
{
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;


    public partial class DefaultNotificationWindow : Window
    {
        /// <summary>
        /// Registered without metadata, so the default value is null and no change callback runs.
        /// </summary>
        public static readonly DependencyProperty NotificationTemplateProperty =
            DependencyProperty.Register(
            "NotificationTemplate",
            typeof(DataTemplate),
            typeof(DefaultNotificationWindow));

        public DefaultNotificationWindow()
        {
            InitializeComponent();
        }

        public DataTemplate NotificationTemplate
        {
            get { return (DataTemplate)GetValue(NotificationTemplateProperty); }
            set { SetValue(NotificationTemplateProperty, value); }
        }
    }
}
