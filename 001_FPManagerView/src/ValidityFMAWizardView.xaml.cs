using System.Windows;
using System.Windows.Controls;
using FPManager.DataModel;
using System.Windows.Media.Animation;

namespace FPManager.View
{
    /// <summary>
    /// Interaction logic for ValidityFMAWizardView.xaml
    /// </summary>
    public partial class ValidityFMAWizardView : UserControl
    {
        /// <summary>
        /// Static handles let other views drive Next and Back. Each new instance overwrites them.
        /// </summary>
        public static Button gbtnNext, gbtnBack;
        public ValidityFMAWizardView()
        {
            InitializeComponent();
            gbtnNext = Next_btn;
            gbtnBack = Back_btn;
        }
    }
}
