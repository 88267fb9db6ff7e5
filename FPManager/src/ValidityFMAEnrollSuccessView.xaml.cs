/*
 * Shows the enrollment success page. On load it reports how many fingers were enrolled and shows
 * or hides a button that launches an external application found by Win32.TPApp_Check. Clicking
 * that button starts the application and closes the hosting window. The constructor also records
 * the session state in FingerSwipeView.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32;
using System.Diagnostics;
using System.ServiceProcess;

namespace FPManager.View
{
    /// <summary>
    /// Interaction logic for ValidityFMAEnrollSuccessView.xaml
    /// </summary>

    public partial class ValidityFMAEnrollSuccessView : UserControl
    {
        public ValidityFMAEnrollSuccessView()
        {
            InitializeComponent();
            // Static state shared through FingerSwipeView, set as soon as this page is built.
            FingerSwipeView.sessionstate="EnrollSuccess";
        }

        private void getstarted_Click(object sender, RoutedEventArgs e)
        {
            Process proc = new Process();
            try
            {
                string TPApp = Win32.TPApp_Check();
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.FileName = TPApp;

// One particular application also gets a command-line argument; a null path from TPApp_Check makes
// Contains throw here, and the catch below reports it.
if (TPApp.Contains("LastPass"))
                    proc.StartInfo.Arguments = "--winbio";

                proc.StartInfo.CreateNoWindow = true;
                proc.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, FPManager.Resources.Strings.ValidityWizardDialog_Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // The started app runs on; only this handle to it is let go.
                proc.Dispose();
                // Runs whether or not the launch succeeded, so the wizard window closes after
                // every click.
                Window wnd = Window.GetWindow(this);
                wnd.Close();
            }
        }
        RegistryKey baseRegistryKey = Registry.LocalMachine;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ValidityFMAWizardView.gbtnNext.Foreground = Brushes.White;


            string TPApp = Win32.TPApp_Check();

            // A null result means no application was found, so the button and its label are
            // hidden.
            if (TPApp == null)
            {
                getstarted.IsEnabled = false;
                getstarted.Foreground = Brushes.Silver;
web_label.Visibility = Visibility.Hidden;
                getstarted.Visibility = Visibility.Hidden;
            }
            else
            {
                getstarted.IsEnabled = true;
                getstarted.Foreground = Brushes.White;
            }

            // The count fills the format string's placeholder, e.g. 2 enrolled fingers put 2 into
            // the message; with zero, the image and title keep their XAML state.
            if (FingerSwipeView.enrolledfingers > 0)
            {
                Success_img.Visibility = Visibility.Visible;
                title_lbl.Visibility = Visibility.Visible;
                title_lbl.Text = string.Format(FPManager.Resources.Strings.Str_EnrolledFingerMsg, FingerSwipeView.enrolledfingers);
            }
        }
    }
}
