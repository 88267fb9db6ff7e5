using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using FPManager.Resources;

namespace FPManager.View
{
    /// <summary>
    /// Interaction logic for ValidityFMAWizardView.xaml
    /// </summary>
    public partial class ValidityFMAWizardView : UserControl
    {
        /// <summary>
        /// Static handles let other views drive Next and Back and set the page title. Each new
        /// instance overwrites them.
        /// </summary>
        public static Button gbtnNext, gbtnBack;
        public static TextBlock gTitleText;
        public ValidityFMAWizardView()
        {
            InitializeComponent();
            gbtnNext = Next_btn;
            gbtnBack = Back_btn;
            gTitleText = title_text;
            Back_btn.Content = Strings.ValidityWizardView_Button_MovePrevious;
            Next_btn.Content = Strings.ValidityWizardView_Button_MoveNext;
            password_header.Text = Strings.PageHeader_Label_Password;
            enroll_header.Text = Strings.PageHeader_Label_EnrollFinger;
        }
    }
}
