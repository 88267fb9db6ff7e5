using System.Windows.Controls;

namespace FPManager.View
{
    /// <summary>
    /// Interaction logic for ValidityFMAWizardView.xaml
    /// </summary>
    public partial class ValidityFMAWizardView : UserControl
    {
        /// <summary>
        /// Code-behind is empty beyond loading the XAML; the page's logic lives elsewhere.
        /// </summary>
        public ValidityFMAWizardView()
        {
            // Without this call the Grid from the XAML is never created.
            InitializeComponent();
        }
    }
}
