using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using FPManager.Resources;
using winbioclasses;

namespace FPManager.View
{
    /// <summary>
    /// The wizard window. It shows one page at a time in the ValidityFMAWizardView frame. The pages
    /// move it only by pressing Back, Next or Nav_Btn, and set pageControl on load so that these
    /// buttons know where to go.
    /// </summary>
    public partial class ValidityFMAWizard : Window
    {
        public enum SensorStyle
        {
            Swipe = 0,
            Mouse = 1
        };

        public static string appTitle;
        /// <summary>
        /// The page on show: "Password", "FingerSelection" or "Enrollment"; empty between pages.
        /// </summary>
        public static string pageControl = string.Empty;
        public static bool bRemoveComplete = false;
        public static bool b_isSuspend = false;
        public static bool bConsoleDisConnect = false;
        public static bool isClose = false;
        /// <summary>
        /// Pressed like Back, by pages that move the wizard without the visible Back button.
        /// </summary>
        public static Button Nav_Btn;
        public static SensorStyle sensorStyle = SensorStyle.Swipe;
        /// <summary>
        /// The program's registry key, with the sensor and enrollment style and the third-party app.
        /// </summary>
        public static RegistryKey baseRegistryKey = Registry.LocalMachine;
        public static string fmaSubKey = @"SOFTWARE\FPManager";
        private const string sensorStyleRegKey = "SensorStyle";

        public ValidityFMAWizard()
        {
            InitializeComponent();
            appTitle = Strings.ValidityWizardDialog_Title;
            Title = appTitle;
            ReadSensorStyle();

            Nav_Btn = new Button();
            Nav_Btn.Click += Back_Click;
            ValidityFMAWizardView.gbtnBack.Click += Back_Click;
            ValidityFMAWizardView.gbtnNext.Click += Next_Click;

            // Finds the sensor, whose type the pages read, before the first page is built.
            Functions.NumberofSensors();

            // The password page comes first only while no sign-in credential is stored.
            ValidityFMAPasswordView.isEnrolled = Functions.IsCredentialsSet();
            if (ValidityFMAPasswordView.isEnrolled)
                ShowPage(new FingerSelectionView());
            else
                ShowPage(new ValidityFMAPasswordView());
        }

        /// <summary>
        /// A missing or non-integer value is logged and leaves the swipe style.
        /// </summary>
        private void ReadSensorStyle()
        {
            try
            {
                using (RegistryKey subkey = baseRegistryKey.OpenSubKey(fmaSubKey))
                {
                    if (subkey != null && subkey.GetValue(sensorStyleRegKey) != null)
                    {
                        sensorStyle = (SensorStyle)subkey.GetValue(sensorStyleRegKey);
                    }
                }
            }
            catch (Exception exp)
            {
                Win32.OutputDebugString("Exception Reading Registry: " + exp.Message);
            }
        }

        private void ShowPage(UserControl page)
        {
            bool success = page is ValidityFMAEnrollSuccessView;
            ValidityFMAWizardView.gbtnNext.Content = success ? Strings.ValidityWizardView_Button_Finish : Strings.ValidityWizardView_Button_MoveNext;
            ValidityFMAWizardView.gbtnBack.IsEnabled = !success && !(page is ValidityFMAPasswordView);
            wizard_view.page_content.Content = page;
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            switch (pageControl)
            {
                case "FingerSelection":
                    // The selection page presses Back for a picked finger that is not enrolled, or
                    // after the last finger (and the credential) went.
                    if (FingerSelectionView.selectedfingerforenrollment != 0 && ValidityFMAPasswordView.isEnrolled)
                    {
                        Functions.ListEnrolledFingers(ref FingerSwipeView.enrolledfingers);
                        ShowPage(new FingerSwipeView());
                    }
                    else
                    {
                        ShowPage(new ValidityFMAPasswordView());
                    }
                    break;
                case "Enrollment":
                    // Cancel on the swipe page: the capture stops and the finger stays unenrolled.
                    FingerSwipeView.cancelEnroll = true;
                    WinBioAPIS.WinBioCancel(FingerSwipeView.hSession);
                    ShowPage(new FingerSelectionView());
                    break;
            }
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            if (wizard_view.page_content.Content is ValidityFMAEnrollSuccessView)
            {
                Close();
                return;
            }
            switch (pageControl)
            {
                case "Password":
                    ValidityFMAPasswordView passwordPage = (ValidityFMAPasswordView)wizard_view.page_content.Content;
                    if (ValidityFMAPasswordView.identified || passwordPage.VerifyPassword())
                    {
                        ValidityFMAPasswordView.isEnrolled = true;
                        ShowPage(new FingerSelectionView());
                    }
                    break;
                case "FingerSelection":
                    Functions.ListEnrolledFingers(ref FingerSwipeView.enrolledfingers);
                    ShowPage(new ValidityFMAEnrollSuccessView());
                    break;
                case "Enrollment":
                    ShowPage(new FingerSelectionView());
                    break;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            isClose = true;
        }
    }
}
