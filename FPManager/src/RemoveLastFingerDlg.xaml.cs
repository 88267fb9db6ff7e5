using System.Windows;
using FPManager.Resources;

namespace FPManager.View
{
    /// <summary>
    /// Interaction logic for RemoveLastFingerDlg.xaml: the last finger takes the stored sign-in
    /// credential with it, so its removal needs the user's Windows password.
    /// </summary>
    public partial class RemoveLastFingerDlg : Window
    {
        /// <summary>
        /// True once the user entered the account's password; Cancel or closing leaves it false.
        /// </summary>
        public bool validPasswordEntered = false;

        public RemoveLastFingerDlg()
        {
            InitializeComponent();
            Title = Strings.Str_DeleteTitle;
            message_txt.Text = Strings.Str_DeleteLastEnrolledFinger;
            password_lbl.Text = Strings.Str_WindowsPassword;
            ok_btn.Content = Strings.Str_OKButton;
            cancel_btn.Content = Strings.ValidityWizardView_Button_Cancel;
            Owner = Application.Current.MainWindow;
            password_box.Focus();
        }

        private void ok_btn_Click(object sender, RoutedEventArgs e)
        {
            if (Win32.CheckWindowsPassword(password_box.Password) == 0)
            {
                validPasswordEntered = true;
                Close();
                return;
            }

            if (!MessageBoxUtils.WPFMessageBoxWindow.isDisplayed)
            {
                MessageBoxUtils.WPFMessageBox.Show(this, Strings.Str_WrongPassword, ValidityFMAWizard.appTitle,
                    MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
            }
            password_box.Clear();
            password_box.Focus();
        }
    }
}
