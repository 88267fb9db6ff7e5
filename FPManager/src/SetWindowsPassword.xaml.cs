/*
 * Collects a new Windows password twice and, when both entries match, sets it on the signed-in
 * account through NetUserChangePassword. It then moves the enrollment wizard forward.
 * Window_Loaded fills the username and domain fields from the current Windows identity, and
 * save_btn_Click later passes them to the API call. On success the handler records the result in
 * static fields and in ValidityFMAPasswordView, clicks the wizard's Next button in code and closes
 * the window. Window_Closing and cancel_btn_Click shut the application down when no password was
 * set.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using System.Security.Principal;

namespace FPManager.View
{
    /// <summary>
    /// Interaction logic for SetWindowsPassword.xaml
    /// </summary>
    public partial class SetWindowsPassword : Window
    {
        /// <summary>
        /// Static, so the value outlives this window and is shared by every instance;
        /// Window_Closing reads it to tell a close after a successful save from any other close.
        /// </summary>
        public static bool passwordset ;
        /// <summary>
        /// Set to true together with passwordset once the API call returns 0.
        /// </summary>
        public static bool passwordnew;
        public SetWindowsPassword()
        {
            InitializeComponent();
            passwordBox1.Focus();
            this.Title = FPManager.Resources.Strings.Str_CreatePassword_title;
        //Set Button Always Enable
            save_btn.IsEnabled=true;
        }

        #region Properties
        /// <summary>
        /// Wraps the first box; save_btn_Click compares it with ConfirmPassword and, on success,
        /// hands it to ValidityFMAPasswordView.mypwd.
        /// </summary>
        public string Password
        {
            get
            {
                return passwordBox1.Password;
            }
            set
            {
                passwordBox1.Password = value;
            }
        }
        public string ConfirmPassword
        {
            get
            {
                return passwordBox2.Password;
            }
            set
            {
                passwordBox2.Password = value;
            }
        }
        #endregion

        MessageBoxResult _result;

        /// <summary>
        /// Has three outcomes: an empty first entry shows an error and stops; unequal entries show
        /// an error and clear both boxes; equal entries go to the API call, and a non-zero return
        /// from it is handled like a mismatch.
        /// </summary>
        private void save_btn_Click(object sender, RoutedEventArgs e)
        {
            //Check for password entry is empty
            if (passwordBox1.Password==string.Empty)
            {
                // The box is shown only when no other is already open, and the shared flag is
                // reset to false once Show returns.
                if (!MessageBoxUtils.WPFMessageBoxWindow.isDisplayed)
                {
                    _result = MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, FPManager.Resources.Strings.Str_ValidPassword, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MessageBoxOptions.None); 
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }
                this.Activate();
                passwordBox1.Focus();
                return;
            }

            // Zero means the two entries are the same, character for character.
            int compareval = String.CompareOrdinal(this.Password,this.ConfirmPassword);
            if (compareval == 0)
            {
                try
                {
                    // Uses the domain and username captured in Window_Loaded, with an empty string
                    // as the old password; a return of 0 means success and any other value is an
                    // error code.
                    uint ret = NetUserChangePassword(domain, username, "", passwordBox1.Password);
                    if (ret !=0)
                    {
                        if (!MessageBoxUtils.WPFMessageBoxWindow.isDisplayed)
                        {
                            _result = MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, FPManager.Resources.Strings.Str_CreatePassword, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MessageBoxOptions.None); 
                            MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                        }
                        // Both boxes are cleared so the pair must be typed again from the start.
                        passwordBox1.Clear();
                        passwordBox2.Clear();
                        this.Activate();
                        passwordBox1.Focus();
                    }
                    else
                    {
                        //Set Save Button Disable
                   save_btn.IsEnabled=false;

                        ValidityFMAWizardView.gbtnNext.IsDefault = true;
                        ValidityFMAPasswordView.identified = true;
                        // Invoking Next through its automation Invoke pattern raises the button's
                        // Click as if the user had pressed it, so the wizard moves on without
                        // calling its handler directly.
                        ButtonAutomationPeer peer = new ButtonAutomationPeer(ValidityFMAWizardView.gbtnNext);
                        IInvokeProvider invokeProv = peer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
                        invokeProv.Invoke();
                        // passwordset must be true before Close below, or Window_Closing would
                        // shut the application down.
                        passwordset = true;
                        passwordnew = true;
                        ValidityFMAPasswordView.mypwd = Password;
                        this.Close();
                    }
                }
                catch (Exception err)
                {
                    // Any exception from the block above is shown in a plain message box, and the
                    // window stays open.
                    MessageBox.Show(err.Message);
                }
            }
            else
            {
                if (!MessageBoxUtils.WPFMessageBoxWindow.isDisplayed)
                {
                    _result = MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, FPManager.Resources.Strings.Str_CreatePassword, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MessageBoxOptions.None); 
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false; 
                }
                passwordBox1.Clear();
                passwordBox2.Clear();
                this.Activate();
                passwordBox1.Focus();
            }
        }

        #region WindowsAPI
        //Set user password using NetUserChangePassword function
        [DllImport("netapi32.dll", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern UInt32 NetUserChangePassword(
                    [MarshalAs(UnmanagedType.LPWStr)] string domainname,
                    [MarshalAs(UnmanagedType.LPWStr)] string username,
                    [MarshalAs(UnmanagedType.LPWStr)] string oldpassword,
                    [MarshalAs(UnmanagedType.LPWStr)] string newpassword);
        
        #endregion
      
        /// <summary>
        /// Close raises Window_Closing, which also calls Shutdown while passwordset is false.
        /// </summary>
        private void cancel_btn_Click(object sender, RoutedEventArgs e)
        {
            passwordBox1.Clear();
            passwordBox2.Clear();
            this.Close();
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Marks the command bound to this handler in the XAML as unavailable and stops the routed
        /// query here, so parent elements cannot enable it.
        /// </summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// Any close while passwordset is false, including the title-bar close button, ends the
        /// application.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //if the window dosen't close through the finish button
            if (!passwordset)
            {
                Application.Current.Shutdown();
            }
        }

        string username;
        string domain;
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
          using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
          {
            username = identity.Name.Split('\\')[1];
            domain = identity.Name.Split('\\')[0];
          }
        }
    }
}
