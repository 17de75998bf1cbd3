using System.Windows.Controls;

namespace ProxyChecker.View
{
    /// <summary>
    /// Панель плагина; DataContext - ProxyCheckerViewModel
    /// </summary>
    public partial class UCProxyChecker : UserControl
    {
        public UCProxyChecker()
        {
            InitializeComponent();
        }
    }
}
