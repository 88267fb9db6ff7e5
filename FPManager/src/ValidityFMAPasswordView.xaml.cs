using System.Windows;
using System.Windows.Controls;
using FPManager.Resources;
using winbioclasses;

namespace FPManager.View
{
    /// <summary>
    /// Interaction logic for ValidityFMAPasswordView.xaml: the page that asks for the user's
    /// Windows password, which is stored as the biometric sign-in credential with the first finger.
    /// </summary>
    public partial class ValidityFMAPasswordView : UserControl
    {
        /// <summary>
        /// True while the password credential is known: stored already, or typed and checked here.
        /// </summary>
        public static bool isEnrolled = false;
        /// <summary>
        /// Set by SetWindowsPassword once it gave a password-less account its password.
        /// </summary>
        public static bool identified = false;
        /// <summary>
        /// The checked Windows password, for Functions.SetCredentials.
        /// </summary>
        public static string mypwd;

        /// <summary>
        /// What CheckWindowsPassword gives for an empty password on an account that has none.
        /// </summary>
        private const int ERROR_ACCOUNT_RESTRICTION = 1327;

        public ValidityFMAPasswordView()
        {
            InitializeComponent();
            password_msg.Text = Functions.isTouchSensor ? Strings.PasswordPage_LabelText_touch : Strings.PasswordPage_LabelText;
            password_lbl.Text = Strings.Str_WindowsPassword;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ValidityFMAWizard.pageControl = "Password"; // for proper back and forward navigation
            ValidityFMAWizardView.gTitleText.Text = Strings.PageDisplayName_Password;
            ValidityFMAWizardView.gbtnNext.IsDefault = true;
            password_box.Focus();
        }

        /// <summary>
        /// Called by the wizard's Next: true, with mypwd set, when the typed password is the
        /// account's; otherwise the user is told and stays on this page. An account that has no
        /// password (Next with the box empty) first gets one in SetWindowsPassword, which presses
        /// Next again itself.
        /// </summary>
        public bool VerifyPassword()
        {
            string message = null;
            if (password_box.Password.Length == 0)
            {
                int blankCheck = Win32.CheckWindowsPassword(string.Empty);
                if (blankCheck == 0 || blankCheck == ERROR_ACCOUNT_RESTRICTION)
                {
                    SetWindowsPassword setPassword = new SetWindowsPassword();
                    setPassword.Owner = Window.GetWindow(this);
                    setPassword.ShowDialog();
                    return false;
                }
                message = Strings.Str_ValidPassword;
            }
            else if (Win32.CheckWindowsPassword(password_box.Password) != 0)
            {
                message = Strings.Str_WrongPassword;
            }
            else
            {
                mypwd = password_box.Password;
                return true;
            }

            if (!MessageBoxUtils.WPFMessageBoxWindow.isDisplayed)
            {
                MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, message, ValidityFMAWizard.appTitle,
                    MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
            }
            password_box.Clear();
            password_box.Focus();
            return false;
        }
    }
}
