/*
 * Runs a ten-finger picker page. On load it asks winbioclasses.Functions for the enrolled fingers
 * and marks each one's check box and circle as enrolled. After that the user can pick a finger by
 * clicking it, or by focusing it and pressing Return, and can ask to delete an enrolled one. Each
 * finger has a number from 1 to 10, a check box, an ellipse fill and a bool flag. The static
 * selectedfingerforenrollment holds the current pick and is handed to
 * FingerSwipeView.selectedfinger when a box loses focus. Checking a box whose flag is false
 * invokes the shared gbtnBack button, while isenrolledfinghighlighted and bnoenroll keep re-checks
 * made by code from counting as picks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using MessageBoxUtils;
using FPManager.Resources;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Peers;
using winbioclasses;


namespace FPManager.View
{
    /// <summary>
    /// Interaction logic for ValidityFMAFingerSelectionView.xaml
    /// </summary>

    public partial class ValidityFMAFingerSelectionView : UserControl
    {
        /// <summary>
        /// Current pick, shared by every instance because it is static: 0 means none, and 1 to 10
        /// are the numbers uncheckprevselectfinger maps to chk_LL, chk_LR, chk_LM, chk_LI, chk_LT,
        /// chk_RT, chk_RI, chk_RM, chk_RR and chk_RL, in that order. The constructor resets it, the
        /// Checked handlers and FocusCapture set it, and FocusLost hands it on and clears it.
        /// </summary>
        public static int selectedfingerforenrollment;
        /// <summary>
        /// Gate for the Checked handlers: while it is false, a checked box only changes its fill
        /// and does not become the pick. Window_Loaded holds it false while it re-checks enrolled
        /// boxes and sets it true after the loop.
        /// </summary>
        private bool isenrolledfinghighlighted;
        /// <summary>
        /// One-shot flag that the _Intermediate handlers set just before they re-check a box that
        /// stays enrolled. The Checked handler that reads it skips the pick and then clears it, so
        /// only that single re-check is affected.
        /// </summary>
        private bool bnoenroll;
        /// <summary>
        /// One flag per check box of the same suffix. Window_Loaded sets a flag true for each
        /// finger ListEnrolledFingers returns, and a delete that returns 0 sets it false. Each
        /// Checked handler invokes PageNavigation only when its flag is false.
        /// </summary>
        private bool LL, LR, LM, LI, LT, RT, RI, RM, RR, RL;
        /// <summary>
        /// Count from the most recent successful ListEnrolledFingers call in Window_Loaded; it
        /// decides whether gbtnNext is drawn white or gray.
        /// </summary>
        public static int enrolledfingers;
        /// <summary>
        /// Static; Window_Loaded sets it to false each time the page loads.
        /// </summary>
        public static bool sessionLock;
        /// <summary>
        /// One-shot timer started in the constructor; its single tick makes gbtnNext the default
        /// button and then stops the timer.
        /// </summary>
        private DispatcherTimer _timer;
        /// <summary>
        /// Answer of the most recent message box; each handler reads it only right after its own
        /// Show call.
        /// </summary>
        private MessageBoxResult _result;
        static ValidityFMAFingerSelectionView() { }
        static bool tabselection;


        /// <summary>
        /// Resets the shared state that an earlier instance may have left behind: the static pick
        /// goes back to 0, FingerSwipeView.enrolled to false and FingerSwipeView.sessionstate to
        /// "SelectionView", and the first instruction text is shown.
        /// </summary>
        public ValidityFMAFingerSelectionView()
        {            
            // InitializeComponent has to run first, because the next lines use
            // finger_selection_msg, a named element that it creates.
            InitializeComponent();
            selectedfingerforenrollment = 0;
            FingerSwipeView.enrolled = false;
            this.finger_selection_msg.Text = Strings.FingerSelectionPage_LabelText1;
            FingerSwipeView.sessionstate = "SelectionView";
            #region fixedissue_ValidityInuse
            // Delays making gbtnNext the default button by 1000 ms. DispatcherTimer ticks on the
            // dispatcher thread, so the tick may touch the button directly.
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(1000);
            _timer.Tick += delegate
            {
                // Window_Loaded sets IsDefault to false. If the load has already run when this
                // tick fires, the tick turns it back on.
                ValidityFMAWizardView.gbtnNext.IsDefault = true;
                // Stopping inside the tick keeps this to a single run per instance.
                _timer.Stop();
            };
            _timer.Start();
            #endregion
        }

        #region "Events"

        /// <summary>
        /// function to handle the loading of the control
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Back starts gray and is not the default button; a Checked handler turns it white
            // once a finger becomes the pick.
            ValidityFMAWizardView.gbtnBack.Foreground = System.Windows.Media.Brushes.Gray;
            ValidityFMAWizardView.gbtnBack.IsDefault = false;
            // Filled by ListEnrolledFingers through ref. If that call throws, control goes to the
            // catch and enrolledfingers keeps its earlier value.
            int enrolledfingers_count = 0;
            ValidityFMAWizard.pageControl = "FingerSelection"; // for proper back and forward navigation
            // Clears all ten boxes before the restore, so a box left checked from an earlier load
            // of this instance does not survive it. Each Unchecked handler that runs turns its
            // circle white.
            uncheckall();
            // Reset on every load, so the delete handlers call LoadPasswordWindow only when
            // delete_template becomes true after this point.
            winbioclasses.Functions.delete_template = false;
            try
            {
                // The count comes back through the ref argument. The loop uses that count, not
                // aFingers.Length, so the array must hold at least that many entries.
                winbiowrapper.Types.FingerPos[] aFingers = winbioclasses.Functions.ListEnrolledFingers(ref enrolledfingers_count);
                // False again on a second load, so restoring the boxes below picks no finger.
                isenrolledfinghighlighted = false;
                // Copied to the static field only after the call returns, so a throw leaves the
                // previous count in place.
                enrolledfingers = enrolledfingers_count;
                sessionLock = false;
                // Next is not the default button while the page settles. The constructor's timer
                // may still turn it back on.
                ValidityFMAWizardView.gbtnNext.IsDefault = false;
                // Example: two enrolled fingers give a count of 2 and a white Next; a count of 0
                // gives a gray one.
                if (enrolledfingers > 0)
                {
                    ValidityFMAWizardView.gbtnNext.Foreground = System.Windows.Media.Brushes.White;
                }
                else
                {
                    ValidityFMAWizardView.gbtnNext.Foreground = System.Windows.Media.Brushes.Gray;
                }
                for (int i = 0; i < enrolledfingers_count; i++)
                {
                    // Each entry is matched by its ToString text. Text that fits none of the ten
                    // cases is skipped and leaves its box unchecked.
                    switch (aFingers[i].ToString())
                    {
                        case "LH_THUMB":
                            // The flag is set before the box is checked. If chk_LT_Checked runs on
                            // this change, it finds LT already true and does not invoke
                            // PageNavigation during the load.
                            LT = true;
                            chk_LT.IsChecked = true;
                            // gr_circle is applied after the check because chk_LT_Checked, if it
                            // runs, paints b_circle; this later fill wins and shows the finger as
                            // enrolled.
                            LT_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                            break;
                        case "LH_INDEX":
                            // Same order as the case above: flag, then box, then fill.
                            LI = true;
                            chk_LI.IsChecked = true;
                            LI_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                            break;
                        case "LH_MIDDLE":
                            LM = true;
                            chk_LM.IsChecked = true;
                            LM_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                            break;
                        case "LH_RING":
                            LR = true;
                            chk_LR.IsChecked = true;
                            LR_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                            break;
                        case "LH_LITTLE":
                            LL = true;
                            chk_LL.IsChecked = true;
                            LL_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                            break;
                        case "RH_THUMB":
                            // The right-hand cases follow the same flag, box, fill order, so none
                            // of them navigates during the load.
                            RT = true;
                            chk_RT.IsChecked = true;
                            RT_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                            break;
                        case "RH_INDEX":
                            RI = true;
                            chk_RI.IsChecked = true;
                            RI_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                            break;
                        case "RH_MIDDLE":
                            RM = true;
                            chk_RM.IsChecked = true;
                            RM_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                            break;
                        case "RH_RING":
                            RR = true;
                            chk_RR.IsChecked = true;
                            RR_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                            break;
                        case "RH_LITTLE":
                            // Last of the ten cases; a finger reported twice just repeats the same
                            // three assignments.
                            RL = true;
                            chk_RL.IsChecked = true;
                            RL_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                            break;
                    }
                }
                // Set only after the loop, so the re-checks above never become the pick. If
                // ListEnrolledFingers throws, the flag keeps its earlier value, which is false on
                // a fresh instance.
                isenrolledfinghighlighted = true;
                // The LED is set to idle only when isSecureSensor is false; otherwise no LED call
                // is made here.
                if (!winbioclasses.Functions.isSecureSensor) {
                    winbioclasses.Functions.ConfigLED(winbioclasses.Functions.HP_SENSOR_LED_STATE_IDLE);
                }
            }
            catch (Exception exe)
            {
                // The failure goes to debug output and the user is told that the fingers could not
                // be read. The page stays up with whatever fingers were marked before the throw.
                Win32.OutputDebugString(exe.Message);
                // The box is shown only if no other WPFMessageBox is flagged as displayed, and the
                // flag is cleared after Show returns.
                if (!MessageBoxUtils.WPFMessageBoxWindow.isDisplayed)
                {
                    _result = MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, Strings.Str_EnumBiometricFail, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, MessageBoxOptions.None);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }
            }
        }

        /// <summary>
        /// function to uncheck all the fingers
        /// </summary>
        private void uncheckall()
        {
           
            // Sets each of the ten boxes to false, not null, so none of them is put in the third
            // state. A box that is already false does not change and raises no Unchecked event.
            chk_LL.IsChecked = false;
            chk_LR.IsChecked = false;
            chk_LM.IsChecked = false;
            chk_LI.IsChecked = false;
            chk_LT.IsChecked = false;
            chk_RT.IsChecked = false;
            chk_RI.IsChecked = false;
            chk_RM.IsChecked = false;
            chk_RR.IsChecked = false;
            chk_RL.IsChecked = false;    
            
        }
        /// <summary>
        /// function to uncheck the previously selected finger
        /// </summary>
        /// <param name="finger">selected finger</param>
        public void uncheckprevselectfinger(int finger)
        {
            // Maps 1 to 10 to the ten boxes, while 0 or any other value matches no case and
            // changes nothing. Example: picking chk_LI while 1 is held calls this with 1 and
            // clears chk_LL, which repaints it white.
            switch (finger)
            {
                case 1:
                    chk_LL.IsChecked = false;
                    break;
                case 2:
                    chk_LR.IsChecked = false;
                    break;
                case 3:
                    chk_LM.IsChecked = false;
                    break;
                case 4:
                    chk_LI.IsChecked = false;
                    break;
                case 5:
                    chk_LT.IsChecked = false;
                    break;
                case 6:
                    chk_RT.IsChecked = false;
                    break;
                case 7:
                    chk_RI.IsChecked = false;
                    break;
                case 8:
                    chk_RM.IsChecked = false;
                    break;
                case 9:
                    chk_RR.IsChecked = false;
                    break;
                case 10:
                    chk_RL.IsChecked = false;
                    break;
            }
        }
        /// <summary>
        /// if user visting the page at first time, no intermediate state will be called, only the check state will get called
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_LR_Checked(object sender, RoutedEventArgs e)
        {
            // b_circle marks the box as picked. Window_Loaded and chk_LR_Intermediate repaint it
            // gr_circle afterwards when the box stays enrolled.
            LR_elps.Fill = (DrawingBrush)FindResource("b_circle");            
            // Only a user pick counts: during the load isenrolledfinghighlighted is false, and
            // after a re-check by chk_LR_Intermediate bnoenroll is true.
            if (isenrolledfinghighlighted&&!bnoenroll)
            {                
                // Only one box may be the pick, so a previous nonzero pick is unchecked first.
                // Example: with 7 held, checking this box clears chk_RI and then stores 2.
                if (selectedfingerforenrollment != 0)
                {
                    uncheckprevselectfinger(selectedfingerforenrollment);
                }                
                selectedfingerforenrollment = 2;                
                // Back turns white once a pick exists; Window_Loaded made it gray.
                ValidityFMAWizardView.gbtnBack.Foreground = System.Windows.Media.Brushes.White;
            }
            // Cleared on every run, pick or not, so the one-shot flag never outlives the re-check
            // it was set for.
            bnoenroll = false;
            // LR is false for a finger that was not enrolled at load or has been deleted since.
            // Only then does checking this box invoke gbtnBack through PageNavigation.
            if (LR == false)
            {
                PageNavigation();
            }
        }
        /// <summary>
        /// asks whether to delete the enrolled finger; if not deleted, the finger stays marked as enrolled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_LR_Intermediate(object sender, RoutedEventArgs e)
        {
            // A sensor count of 0 or less skips the delete prompt, keeps the finger marked
            // enrolled and reports that no sensor is connected.
            int numberofsensors = 0;
            numberofsensors = winbioclasses.Functions.NumberofSensors();
            if (numberofsensors > 0)
            {
                // Yes is the default answer of this prompt, and isDisplayed is cleared once Show
                // returns.
                _result = MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, Strings.Str_DeleteEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, MessageBoxOptions.None);
                MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                if (_result == MessageBoxResult.Yes)
                {
                    // 2 is this box's number, the same value chk_LR_Checked stores. The code
                    // clears the box only when the call returns 0; any other return keeps it
                    // marked enrolled.
                    if (winbioclasses.Functions.DeleteTemplate(2) == 0)
                    {
                        // Clearing the box runs its white repaint. Setting LR to false makes a
                        // later check of this box invoke PageNavigation.
                        chk_LR.IsChecked = false;
                        LR = false;
                        // delete_template was reset to false by Window_Loaded. Only when it reads
                        // true after this delete does the page call LoadPasswordWindow.
                        if (winbioclasses.Functions.delete_template)
                        {
                            LoadPasswordWindow();
                        }
                    }
                    else
                    {
                        // bnoenroll is set before the re-check, so chk_LR_Checked, when it runs,
                        // does not take this box as the pick. The gr_circle fill then replaces the
                        // b_circle it painted.
                        bnoenroll = true;
                        chk_LR.IsChecked = true;
                        LR_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                    }
                }
                else
                {
                    // The user answered No, so the box is restored the same way as after a failed
                    // delete.
                    bnoenroll = true;
                    chk_LR.IsChecked = true;
                    LR_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                }
            }
            else
            {
                // No sensor: the restore happens before the message, so the box is green again
                // while the message is up.
                bnoenroll = true;                
                chk_LR.IsChecked = true;
                LR_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                if (!MessageBoxUtils.WPFMessageBoxWindow.isDisplayed)
                {
                    _result = MessageBoxUtils.WPFMessageBox.Show(System.Windows.Application.Current.MainWindow, Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.None);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }
            }
        }
        /// <summary>
        /// function to handle the Unchecked event of the LR check box
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void chk_LR_Unchecked(object sender, RoutedEventArgs e)
        {
            // Back to the plain white circle. Clearing Style removes any explicit style set on the
            // box.
            LR_elps.Fill = (DrawingBrush)FindResource("white_circle");
            chk_LR.Style = null;
        }
        /// <summary>
        /// function to handle the Unchecked event of the LL check box
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void chk_LL_Unchecked(object sender, RoutedEventArgs e)
        {
            // Runs for chk_LL whether it is cleared by uncheckall, by uncheckprevselectfinger(1)
            // or by a successful delete in chk_LL_Intermediate.
            LL_elps.Fill = (DrawingBrush)FindResource("white_circle");
            chk_LL.Style = null;
        }
        /// <summary>
        /// function to handle the Checked event of the LL check box
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void chk_LL_Checked(object sender, RoutedEventArgs e)
        {
            // Same flow as chk_LR_Checked, with 1 as this box's number and LL as its flag.
            LL_elps.Fill = (DrawingBrush)FindResource("b_circle");            
            if (isenrolledfinghighlighted && !bnoenroll)
            {
                if (selectedfingerforenrollment != 0)
                {
                    // Example: with 10 held, checking this box clears chk_RL before the pick
                    // becomes 1.
                    uncheckprevselectfinger(selectedfingerforenrollment);
                }                
                selectedfingerforenrollment = 1;                
                ValidityFMAWizardView.gbtnBack.Foreground = System.Windows.Media.Brushes.White;
            }
            bnoenroll = false;
            // LL set true by Window_Loaded keeps an enrolled LL box from invoking PageNavigation
            // when it is re-checked.
            if (LL == false)
            {
                PageNavigation();
            }
        }
        /// <summary>
        /// asks whether to delete the enrolled finger; if not deleted, the finger stays marked as enrolled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_LL_Intermediate(object sender, RoutedEventArgs e)
        {
            // Same prompt and restore paths as chk_LR_Intermediate, with 1 as the number passed to
            // DeleteTemplate.
            int numberofsensors = 0;
            numberofsensors = winbioclasses.Functions.NumberofSensors();
            if (numberofsensors > 0)
            {
                _result = MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, Strings.Str_DeleteEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, MessageBoxOptions.None);
                MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                if (_result == MessageBoxResult.Yes)
                {
                    // A 0 return clears chk_LL and LL; a nonzero return falls to the restore
                    // below.
                    if (winbioclasses.Functions.DeleteTemplate(1) == 0)
                    {
                        chk_LL.IsChecked = false;
                        LL = false;
                        if (winbioclasses.Functions.delete_template)
                        {
                            LoadPasswordWindow();
                        }
                    }
                    else
                    {
                        // Failed delete: the finger stays enrolled, and the flag keeps the
                        // re-check from becoming the pick.
                        bnoenroll = true;
                        chk_LL.IsChecked = true;
                        LL_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                    }
                }
                else
                {
                    bnoenroll = true;
                    chk_LL.IsChecked = true;
                    LL_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                }
                
            }
            else
            {
                // A count of 0 or less means the delete is never tried; the box is restored at
                // once.
                bnoenroll = true;
                chk_LL.IsChecked = true;
                LL_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                if (!MessageBoxUtils.WPFMessageBoxWindow.isDisplayed)
                {
                    _result = MessageBoxUtils.WPFMessageBox.Show(System.Windows.Application.Current.MainWindow, Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.None);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }
            }
            
        }
        /// <summary>
        /// function to handle the Checked event of the LM check box
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void chk_LM_Checked(object sender, RoutedEventArgs e)
        {
            // LM's handler, with 3 as the box number held in selectedfingerforenrollment.
            LM_elps.Fill = (DrawingBrush)FindResource("b_circle");            
            if (isenrolledfinghighlighted && !bnoenroll)
            {
                if (selectedfingerforenrollment != 0)
                {
                    uncheckprevselectfinger(selectedfingerforenrollment);
                }
                // Stored only after the earlier pick is unchecked; reversing the order would make
                // uncheckprevselectfinger clear this same box.
                selectedfingerforenrollment = 3;
                ValidityFMAWizardView.gbtnBack.Foreground = System.Windows.Media.Brushes.White;
            }
            bnoenroll = false;
            // An enrolled LM box does not navigate, so the handler stops here for it.
            if (LM == false)
            {
                PageNavigation();
            }
        }
        /// <summary>
        /// asks whether to delete the enrolled finger; if not deleted, the finger stays marked as enrolled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_LM_Intermediate(object sender, RoutedEventArgs e)
        {
            // Delete path for chk_LM, with 3 passed to DeleteTemplate.
            int numberofsensors = 0;
            numberofsensors = winbioclasses.Functions.NumberofSensors();
            if (numberofsensors > 0)
            {
                _result = MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, Strings.Str_DeleteEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, MessageBoxOptions.None);
                MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                if (_result == MessageBoxResult.Yes)
                {
                    if (winbioclasses.Functions.DeleteTemplate(3) == 0)
                    {
                        // Unchecking runs chk_LM_Unchecked and LM becomes false, so chk_LM now
                        // behaves like a finger that was never enrolled.
                        chk_LM.IsChecked = false;
                        LM = false;
                        if (winbioclasses.Functions.delete_template)
                        {
                            LoadPasswordWindow();
                        }
                    }
                    else
                    {
                        bnoenroll = true;
                        chk_LM.IsChecked = true;
                        LM_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                    }
                }
                else
                {
                    // No answer: bnoenroll set, box checked, green fill, in that order, so the
                    // Checked handler skips the pick and the green fill ends on top.
                    bnoenroll = true;
                    chk_LM.IsChecked = true;
                    LM_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                }
            }
            else
            {
                bnoenroll = true;
                chk_LM.IsChecked = true;
                LM_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                // The sensor message is skipped while another WPFMessageBox is flagged as
                // displayed; the restore above happens either way.
                if (!MessageBoxUtils.WPFMessageBoxWindow.isDisplayed)
                {
                    _result = MessageBoxUtils.WPFMessageBox.Show(System.Windows.Application.Current.MainWindow, Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.None);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }
            }
        }
        /// <summary>
        /// function to handle the Unchecked event of the LM check box
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void chk_LM_Unchecked(object sender, RoutedEventArgs e)
        {
            // LM's circle goes white and its explicit style is dropped.
            LM_elps.Fill = (DrawingBrush)FindResource("white_circle");
            chk_LM.Style = null;
        }
        /// <summary>
        /// function to handle the Unchecked event of the LI check box
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void chk_LI_Unchecked(object sender, RoutedEventArgs e)
        {
            // LI's circle goes white and its explicit style is dropped.
            LI_elps.Fill = (DrawingBrush)FindResource("white_circle");
            chk_LI.Style = null;
        }
        /// <summary>
        /// function to handle the Checked event of the LI check box
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void chk_LI_Checked(object sender, RoutedEventArgs e)
        {
            // LI's handler, with 4 as the box number.
            LI_elps.Fill = (DrawingBrush)FindResource("b_circle");            
            if (isenrolledfinghighlighted && !bnoenroll)
            {
                if (selectedfingerforenrollment != 0)
                {
                    // Example: with 4 already held, as after FocusCapture on this box, the box
                    // passed here is chk_LI itself.
                    uncheckprevselectfinger(selectedfingerforenrollment);
                }
                selectedfingerforenrollment = 4;
                ValidityFMAWizardView.gbtnBack.Foreground = System.Windows.Media.Brushes.White;
            }
            bnoenroll = false;
            // LI false means LI was not among the fingers listed at load, or was deleted since.
            if (LI == false)
            {
                PageNavigation();
            }
        }
        /// <summary>
        /// asks whether to delete the enrolled finger; if not deleted, the finger stays marked as enrolled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_LI_Intermediate(object sender, RoutedEventArgs e)
        {
            // Delete path for chk_LI, with 4 passed to DeleteTemplate.
            int numberofsensors = 0;
            numberofsensors = winbioclasses.Functions.NumberofSensors();
            if (numberofsensors > 0)
            {
                _result = MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, Strings.Str_DeleteEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, MessageBoxOptions.None);
                MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                if (_result == MessageBoxResult.Yes)
                {
                    // The return value alone decides the branch; 0 clears, anything else restores.
                    if (winbioclasses.Functions.DeleteTemplate(4) == 0)
                    {
                        chk_LI.IsChecked = false;
                        LI = false;
                        if (winbioclasses.Functions.delete_template)
                        {
                            LoadPasswordWindow();
                        }
                    }
                    else
                    {
                        // Same three-step restore as after a No answer.
                        bnoenroll = true;
                        chk_LI.IsChecked = true;
                        LI_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                    }
                }
                else
                {
                    bnoenroll = true;
                    chk_LI.IsChecked = true;
                    LI_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                }
            }
            else
            {
                // Restore without a prompt, because no sensor was counted.
                bnoenroll = true;
                chk_LI.IsChecked = true;
                LI_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                if (!MessageBoxUtils.WPFMessageBoxWindow.isDisplayed)
                {
                    _result = MessageBoxUtils.WPFMessageBox.Show(System.Windows.Application.Current.MainWindow, Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.None);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }
            }
        }
        /// <summary>
        /// function to handle the Checked event of the LT check box
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void chk_LT_Checked(object sender, RoutedEventArgs e)
        {
            // LT's handler, with 5 as the box number.
            LT_elps.Fill = (DrawingBrush)FindResource("b_circle");            
            if (isenrolledfinghighlighted && !bnoenroll)
            {
                if (selectedfingerforenrollment != 0)
                {
                    uncheckprevselectfinger(selectedfingerforenrollment);
                }
                // 5 is the value uncheckprevselectfinger maps back to chk_LT.
                selectedfingerforenrollment = 5;
                ValidityFMAWizardView.gbtnBack.Foreground = System.Windows.Media.Brushes.White;
            }
            bnoenroll = false;
            // LT is set before chk_LT is checked in Window_Loaded, so this branch is not taken
            // during the load.
            if (LT == false)
            {
                PageNavigation();
            }
        }
        /// <summary>
        /// asks whether to delete the enrolled finger; if not deleted, the finger stays marked as enrolled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_LT_Intermediate(object sender, RoutedEventArgs e)
        {
            // Delete path for chk_LT, with 5 passed to DeleteTemplate.
            int numberofsensors = 0;
            numberofsensors = winbioclasses.Functions.NumberofSensors();
            if (numberofsensors > 0)
            {
                _result = MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, Strings.Str_DeleteEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, MessageBoxOptions.None);
                MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                if (_result == MessageBoxResult.Yes)
                {
                    if (winbioclasses.Functions.DeleteTemplate(5) == 0)
                    {
                        // Cleared first and flagged false after; LoadPasswordWindow below runs
                        // only if delete_template is now true.
                        chk_LT.IsChecked = false;
                        LT = false;
                        if (winbioclasses.Functions.delete_template)
                        {
                            LoadPasswordWindow();
                        }
                    }
                    else
                    {
                        // Nonzero return: the finger stays marked enrolled.
                        bnoenroll = true;
                        chk_LT.IsChecked = true;
                        LT_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                    }
                }
                else
                {
                    bnoenroll = true;
                    chk_LT.IsChecked = true;
                    LT_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                }
               
            }
            else
            {
                // No sensor: restore, then at most one message.
                bnoenroll = true;
                chk_LT.IsChecked = true;
                LT_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                if (!MessageBoxUtils.WPFMessageBoxWindow.isDisplayed)
                {
                    _result = MessageBoxUtils.WPFMessageBox.Show(System.Windows.Application.Current.MainWindow, Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.None);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }
            }
            
        }
        /// <summary>
        /// function to handle the Unchecked event of the LT check box
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void chk_LT_Unchecked(object sender, RoutedEventArgs e)
        {
            // LT's circle goes white and its explicit style is dropped.
            LT_elps.Fill = (DrawingBrush)FindResource("white_circle");
            chk_LT.Style = null;
        }
        /// <summary>
        /// function to handle the Unchecked event of the RT check box
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>

        private void chk_RT_Unchecked(object sender, RoutedEventArgs e)
        {
            // RT's circle goes white and its explicit style is dropped.
            RT_elps.Fill = (DrawingBrush)FindResource("white_circle");
            chk_RT.Style = null;
        }
        /// <summary>
        /// function to handle the Checked event of the RT check box
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void chk_RT_Checked(object sender, RoutedEventArgs e)
        {
            // RT's handler, with 6 as the box number; it starts the right-hand numbers.
            RT_elps.Fill = (DrawingBrush)FindResource("b_circle");            
            if (isenrolledfinghighlighted && !bnoenroll)
            {
                if (selectedfingerforenrollment != 0)
                {
                    uncheckprevselectfinger(selectedfingerforenrollment);
                }
                // 6 is the value uncheckprevselectfinger maps back to chk_RT.
                selectedfingerforenrollment = 6;
                ValidityFMAWizardView.gbtnBack.Foreground = System.Windows.Media.Brushes.White;
            }
            bnoenroll = false;
            // Only a non-enrolled RT invokes gbtnBack.
            if (RT == false)
            {
                PageNavigation();
            }
        }
        /// <summary>
        /// asks whether to delete the enrolled finger; if not deleted, the finger stays marked as enrolled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_RT_Intermediate(object sender, RoutedEventArgs e)
        {
            // Delete path for chk_RT, with 6 passed to DeleteTemplate.
            int numberofsensors = 0;
            numberofsensors = winbioclasses.Functions.NumberofSensors();
            if (numberofsensors > 0)
            {
                _result = MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, Strings.Str_DeleteEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, MessageBoxOptions.None);
                MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                if (_result == MessageBoxResult.Yes)
                {
                    if (winbioclasses.Functions.DeleteTemplate(6) == 0)
                    {
                        // Successful delete: box cleared and RT false, so a later check of chk_RT
                        // invokes PageNavigation.
                        chk_RT.IsChecked = false;
                        RT = false;
                        if (winbioclasses.Functions.delete_template)
                        {
                            LoadPasswordWindow();
                        }
                    }
                    else
                    {
                        // The flag must be set before IsChecked, or chk_RT_Checked would store 6
                        // as the pick.
                        bnoenroll = true;
                        chk_RT.IsChecked = true;
                        RT_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                    }
                }
                else
                {
                    bnoenroll = true;
                    chk_RT.IsChecked = true;
                    RT_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                }
            }
            else
            {
                // Restore without a prompt, because NumberofSensors returned 0 or less.
                bnoenroll = true;
                chk_RT.IsChecked = true;
                RT_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                if (!MessageBoxUtils.WPFMessageBoxWindow.isDisplayed)
                {
                    _result = MessageBoxUtils.WPFMessageBox.Show(System.Windows.Application.Current.MainWindow, Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.None);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }
            }
            
        }
        /// <summary>
        /// function to handle the Checked event of the RI check box
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void chk_RI_Checked(object sender, RoutedEventArgs e)
        {
            // RI's handler, with 7 as the box number.
            RI_elps.Fill = (DrawingBrush)FindResource("b_circle");            
            if (isenrolledfinghighlighted && !bnoenroll)
            {
                if (selectedfingerforenrollment != 0)
                {
                    uncheckprevselectfinger(selectedfingerforenrollment);
                }
                // 7 is the value uncheckprevselectfinger maps back to chk_RI.
                selectedfingerforenrollment = 7;
                ValidityFMAWizardView.gbtnBack.Foreground = System.Windows.Media.Brushes.White;
            }
            bnoenroll = false;
            // Only a non-enrolled RI invokes gbtnBack.
            if (RI == false)
            {
                PageNavigation();
            }
        }
        /// <summary>
        /// asks whether to delete the enrolled finger; if not deleted, the finger stays marked as enrolled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_RI_Intermediate(object sender, RoutedEventArgs e)
        {
            // Delete path for chk_RI, with 7 passed to DeleteTemplate.
            int numberofsensors = 0;
            numberofsensors = winbioclasses.Functions.NumberofSensors();
            if (numberofsensors > 0)
            {
                // This prompt is shown through the Show overload with no owner window; the other
                // nine delete prompts pass Application.Current.MainWindow.
                _result = MessageBoxUtils.WPFMessageBox.Show(Strings.Str_DeleteEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, MessageBoxOptions.None);
                MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                if (_result == MessageBoxResult.Yes)
                {
                    if (winbioclasses.Functions.DeleteTemplate(7) == 0)
                    {
                        // A 0 return clears chk_RI and RI.
                        chk_RI.IsChecked = false;
                        RI = false;
                        if (winbioclasses.Functions.delete_template)
                        {
                            LoadPasswordWindow();
                        }
                    }
                    else
                    {
                        // Nonzero return: the finger stays marked enrolled, and the re-check is
                        // not a pick.
                        bnoenroll = true;
                        chk_RI.IsChecked = true;
                        RI_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                    }
                }
                else
                {
                    bnoenroll = true;
                    chk_RI.IsChecked = true;
                    RI_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                }
            }
            else
            {
                // No sensor: restore before the message.
                bnoenroll = true;
                chk_RI.IsChecked = true;
                RI_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                if (!MessageBoxUtils.WPFMessageBoxWindow.isDisplayed)
                {
                    _result = MessageBoxUtils.WPFMessageBox.Show(System.Windows.Application.Current.MainWindow, Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.None);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }
            }
            
        }
        /// <summary>
        /// function to handle the Unchecked event of the RI check box
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void chk_RI_Unchecked(object sender, RoutedEventArgs e)
        {
            // RI's circle goes white and its explicit style is dropped.
            RI_elps.Fill = (DrawingBrush)FindResource("white_circle");
            chk_RI.Style = null;
        }

    
        /// <summary>
        /// function to handle the Unchecked event of the RM check box
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void chk_RM_Unchecked(object sender, RoutedEventArgs e)
        {
            // RM's circle goes white and its explicit style is dropped.
            RM_elps.Fill = (DrawingBrush)FindResource("white_circle");
            chk_RM.Style = null;
        }
        /// <summary>
        /// function to handle the Checked event of the RM check box
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void chk_RM_Checked(object sender, RoutedEventArgs e)
        {
            // RM's handler, with 8 as the box number.
            RM_elps.Fill = (DrawingBrush)FindResource("b_circle");            
            if (isenrolledfinghighlighted && !bnoenroll)
            {
                if (selectedfingerforenrollment != 0)
                {
                    uncheckprevselectfinger(selectedfingerforenrollment);
                }
                // 8 is the value uncheckprevselectfinger maps back to chk_RM.
                selectedfingerforenrollment = 8;
                ValidityFMAWizardView.gbtnBack.Foreground = System.Windows.Media.Brushes.White;
            }
            bnoenroll = false;
            // Only a non-enrolled RM invokes gbtnBack.
            if (RM == false)
            {
                PageNavigation();
            }
        }
        /// <summary>
        /// asks whether to delete the enrolled finger; if not deleted, the finger stays marked as enrolled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_RM_Intermediate(object sender, RoutedEventArgs e)
        {
            // Delete path for chk_RM, with 8 passed to DeleteTemplate.
            int numberofsensors = 0;
            numberofsensors = winbioclasses.Functions.NumberofSensors();
            if (numberofsensors > 0)
            {
                _result = MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, Strings.Str_DeleteEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, MessageBoxOptions.None);
                MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                if (_result == MessageBoxResult.Yes)
                {
                    if (winbioclasses.Functions.DeleteTemplate(8) == 0)
                    {
                        // A 0 return clears chk_RM and RM.
                        chk_RM.IsChecked = false;
                        RM = false;
                        if (winbioclasses.Functions.delete_template)
                        {
                            LoadPasswordWindow();
                        }
                    }
                    else
                    {
                        // Nonzero return: the finger stays marked enrolled.
                        bnoenroll = true;
                        chk_RM.IsChecked = true;
                        RM_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                    }
                }
                else
                {
                    bnoenroll = true;
                    chk_RM.IsChecked = true;
                    RM_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                }
            }
            else
            {
                // No sensor: restore, then at most one message.
                bnoenroll = true;
                chk_RM.IsChecked = true;
                RM_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                if (!MessageBoxUtils.WPFMessageBoxWindow.isDisplayed)
                {
                    _result = MessageBoxUtils.WPFMessageBox.Show(System.Windows.Application.Current.MainWindow, Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.None);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }
            }
           
        }
        /// <summary>
        /// function to handle the Checked event of the RR check box
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void chk_RR_Checked(object sender, RoutedEventArgs e)
        {
            // RR's handler, with 9 as the box number.
            RR_elps.Fill = (DrawingBrush)FindResource("b_circle");            
            if (isenrolledfinghighlighted && !bnoenroll)
            {
                if (selectedfingerforenrollment != 0)
                {
                    uncheckprevselectfinger(selectedfingerforenrollment);
                }
                // 9 is the value uncheckprevselectfinger maps back to chk_RR.
                selectedfingerforenrollment = 9;
                ValidityFMAWizardView.gbtnBack.Foreground = System.Windows.Media.Brushes.White;
            }
            bnoenroll = false;
            // Only a non-enrolled RR invokes gbtnBack.
            if (RR == false)
            {
                PageNavigation();
            }
        }
        /// <summary>
        /// asks whether to delete the enrolled finger; if not deleted, the finger stays marked as enrolled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_RR_Intermediate(object sender, RoutedEventArgs e)
        {
            // Delete path for chk_RR, with 9 passed to DeleteTemplate.
            int numberofsensors = 0;
            numberofsensors = winbioclasses.Functions.NumberofSensors();
            if (numberofsensors > 0)
            {
                _result = MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, Strings.Str_DeleteEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, MessageBoxOptions.None);
                MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                if (_result == MessageBoxResult.Yes)
                {
                    if (winbioclasses.Functions.DeleteTemplate(9) == 0)
                    {
                        // A 0 return clears chk_RR and RR.
                        chk_RR.IsChecked = false;
                        RR = false;
                        if (winbioclasses.Functions.delete_template)
                        {
                            LoadPasswordWindow();
                        }
                    }
                    else
                    {
                        // Nonzero return: the finger stays marked enrolled.
                        bnoenroll = true;
                        chk_RR.IsChecked = true;
                        RR_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                    }
                }
                else
                {
                    bnoenroll = true;
                    chk_RR.IsChecked = true;
                    RR_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                }
            }
            else
            {
                // No sensor: restore, then at most one message.
                bnoenroll = true;
                chk_RR.IsChecked = true;
                RR_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                if (!MessageBoxUtils.WPFMessageBoxWindow.isDisplayed)
                {
                    _result = MessageBoxUtils.WPFMessageBox.Show(System.Windows.Application.Current.MainWindow, Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.None);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }
            }
           
        }
        /// <summary>
        /// function to handle the Unchecked event of the RR check box
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void chk_RR_Unchecked(object sender, RoutedEventArgs e)
        {
            // RR's circle goes white and its explicit style is dropped.
            RR_elps.Fill = (DrawingBrush)FindResource("white_circle");
            chk_RR.Style = null;
        }
        /// <summary>
        /// function to handle the Unchecked event of the RL check box
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void chk_RL_Unchecked(object sender, RoutedEventArgs e)
        {
            // RL's circle goes white and its explicit style is dropped.
            RL_elps.Fill = (DrawingBrush)FindResource("white_circle");
            chk_RL.Style = null;
        }
        /// <summary>
        /// function to handle the Checked event of the RL check box
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void chk_RL_Checked(object sender, RoutedEventArgs e)
        {
            // RL's handler, with 10 as the highest box number.
            RL_elps.Fill = (DrawingBrush)FindResource("b_circle");            
            if (isenrolledfinghighlighted && !bnoenroll)
            {
                if (selectedfingerforenrollment != 0)
                {
                    uncheckprevselectfinger(selectedfingerforenrollment);
                }
                // 10 is the value uncheckprevselectfinger maps back to chk_RL.
                selectedfingerforenrollment = 10;
                ValidityFMAWizardView.gbtnBack.Foreground = System.Windows.Media.Brushes.White;
            }
            bnoenroll = false;
            // Only a non-enrolled RL invokes gbtnBack.
            if (RL == false)
            {
                PageNavigation();
            }
        }
        /// <summary>
        /// asks whether to delete the enrolled finger; if not deleted, the finger stays marked as enrolled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_RL_Intermediate(object sender, RoutedEventArgs e)
        {
            // Delete path for chk_RL, with 10 passed to DeleteTemplate.
            int numberofsensors = 0;
            numberofsensors = winbioclasses.Functions.NumberofSensors();
            if (numberofsensors > 0)
            {
                _result = MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, Strings.Str_DeleteEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, MessageBoxOptions.None);
                MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                if (_result == MessageBoxResult.Yes)
                {
                    if (winbioclasses.Functions.DeleteTemplate(10) == 0)
                    {
                        // A 0 return clears chk_RL and RL.
                        chk_RL.IsChecked = false;
                        RL = false;
                        if (winbioclasses.Functions.delete_template)
                        {
                            LoadPasswordWindow();
                        }
                    }
                    else
                    {
                        // Nonzero return: the finger stays marked enrolled.
                        bnoenroll = true;
                        chk_RL.IsChecked = true;
                        RL_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                    }
                }
                else
                {
                    bnoenroll = true;
                    chk_RL.IsChecked = true;
                    RL_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                }
            }            
            else
            {
                // No sensor: restore, then at most one message.
                bnoenroll = true;
                chk_RL.IsChecked = true;
                RL_elps.Fill = (DrawingBrush)FindResource("gr_circle");
                if (!MessageBoxUtils.WPFMessageBoxWindow.isDisplayed)
                {
                    _result = MessageBoxUtils.WPFMessageBox.Show(System.Windows.Application.Current.MainWindow, Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.None);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }
            }
           
            
        }

        #endregion

        /// <summary>
        /// function to navigate page
        /// </summary>
        private void PageNavigation()
        {
            // Raises a click on gbtnBack through UI Automation, so whatever is attached to that
            // button runs as if it had been pressed. The Checked handlers and LoadPasswordWindow
            // all leave the page this way.
            System.Windows.Automation.Peers.ButtonAutomationPeer peer = new System.Windows.Automation.Peers.ButtonAutomationPeer(ValidityFMAWizardView.gbtnBack);
            IInvokeProvider invokeProv = peer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
            // Invoke raises the button's Click.
            invokeProv.Invoke();
        }
        /// <summary>
        /// function to keep finger selection for enrollment based on tabbing
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void FocusCapture(object sender, RoutedEventArgs e)
        {
            // Expects sender to be a CheckBox with a Tag; a null sender or a null Tag throws in
            // the next two lines.
            CheckBox chk = sender as CheckBox;
            // The focus rectangle is removed, so focus shows only through the circle fill set
            // below.
            chk.FocusVisualStyle = null;
            // Tag text "1" to "10" is the finger number, in the same order as
            // uncheckprevselectfinger. Any other text matches no case and leaves the pick as it
            // was.
            string finger = chk.Tag.ToString();
            switch(finger)
            {
                case "1":                    
                    // Only an unchecked box turns blue; a checked box keeps the fill it already
                    // has. The pick is set either way, and the previous pick is not unchecked
                    // here.
                    if(chk_LL.IsChecked == false)
                        LL_elps.Fill = (DrawingBrush)FindResource("b_circle");
                    // Example: focusing the box tagged "1" while chk_LL is unchecked paints
                    // LL_elps blue and sets the pick to 1, ready for UserControl_KeyDown.
                    selectedfingerforenrollment = 1;
                break;
                case "2":          
                    if(chk_LR.IsChecked == false)
                        LR_elps.Fill = (DrawingBrush)FindResource("b_circle");                   
                    selectedfingerforenrollment = 2;
                break;
                case "3":                    
                    if(chk_LM.IsChecked == false)
                        LM_elps.Fill = (DrawingBrush)FindResource("b_circle");                    
                    selectedfingerforenrollment = 3;
                break;
                case "4":                   
                    if(chk_LI.IsChecked == false)
                        LI_elps.Fill = (DrawingBrush)FindResource("b_circle"); 
                    selectedfingerforenrollment = 4;
                    break;
                case "5":                    
                    if(chk_LT.IsChecked == false)
                        LT_elps.Fill = (DrawingBrush)FindResource("b_circle");
                    selectedfingerforenrollment = 5;
                break;
                case "6":       
                    if(chk_RT.IsChecked == false)
                        RT_elps.Fill = (DrawingBrush)FindResource("b_circle");
                    selectedfingerforenrollment = 6;
                break;
                case "7":                    
                    if(chk_RI.IsChecked == false)
                        RI_elps.Fill = (DrawingBrush)FindResource("b_circle");
                    selectedfingerforenrollment = 7;
                break;
                case "8":                    
                    if(chk_RM.IsChecked == false)
                        RM_elps.Fill = (DrawingBrush)FindResource("b_circle");
                    selectedfingerforenrollment = 8;
                    break;
                case "9":
                    if(chk_RR.IsChecked == false)
                        RR_elps.Fill = (DrawingBrush)FindResource("b_circle");
                    selectedfingerforenrollment = 9;
                break;
                case "10":
                    if (chk_RL.IsChecked == false)
                        RL_elps.Fill = (DrawingBrush)FindResource("b_circle");
                    selectedfingerforenrollment = 10;
                break;


            }
        }
        /// <summary>
        /// function to handle the LostFocus event of the check boxes
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void FocusLost(object sender, RoutedEventArgs e)
        {
             CheckBox chk = sender as CheckBox;
             // The explicit style is also dropped when focus leaves, as in the Unchecked handlers.
             chk.Style = null;
             string finger = chk.Tag.ToString();
             // The pick is handed to FingerSwipeView before it is cleared. Swapping
             // these two lines would always hand over 0.
             FingerSwipeView.selectedfinger = selectedfingerforenrollment;             
             selectedfingerforenrollment = 0;
             // Only unchecked boxes go back to white; a checked box keeps its fill. Example:
             // leaving the box tagged "4" with chk_LI unchecked hands 4 to FingerSwipeView, sets
             // the pick to 0 and paints LI_elps white.
             switch(finger)
            {
                case "1":                    
                    if(chk_LL.IsChecked == false)
                        LL_elps.Fill = (DrawingBrush)FindResource("white_circle");
                    break;
                case "2":                    
                    if(chk_LR.IsChecked == false)
                        LR_elps.Fill = (DrawingBrush)FindResource("white_circle");
                    break;
                case "3":                                     
                    if(chk_LM.IsChecked == false)
                        LM_elps.Fill = (DrawingBrush)FindResource("white_circle");
                    break;
                case "4":                   
                    if(chk_LI.IsChecked == false)
                        LI_elps.Fill = (DrawingBrush)FindResource("white_circle");
                    break;
                case "5":                    
                    if(chk_LT.IsChecked == false)
                        LT_elps.Fill = (DrawingBrush)FindResource("white_circle");
                    break;
                case "6":                   
                    if(chk_RT.IsChecked == false)
                        RT_elps.Fill = (DrawingBrush)FindResource("white_circle");
                    break;
                case "7":                   
                    if(chk_RI.IsChecked == false)
                        RI_elps.Fill = (DrawingBrush)FindResource("white_circle");
                    break;
                case "8":                    
                    if(chk_RM.IsChecked == false)
                        RM_elps.Fill = (DrawingBrush)FindResource("white_circle");
                    break;
                case "9":
                    if(chk_RR.IsChecked == false)
                        RR_elps.Fill = (DrawingBrush)FindResource("white_circle");
                    break;
                case "10":                    
                    if(chk_RL.IsChecked == false)
                        RL_elps.Fill = (DrawingBrush)FindResource("white_circle");
                    break;
            }
        }

        /// <summary>
        /// Runs on each change of mouse capture on chk_LL: it drops the explicit style and turns an
        /// unchecked box back to white, clearing a blue fill that focus left behind.
        /// </summary>
        private void chk_LL_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            chk_LL.Style = null;
            if (chk_LL.IsChecked == false)
                LL_elps.Fill = (DrawingBrush)FindResource("white_circle");
        }

        /// <summary>
        /// Same as the chk_LL handler, for chk_LR and LR_elps.
        /// </summary>
        private void chk_LR_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            chk_LR.Style = null;
            if (chk_LR.IsChecked == false)
                LR_elps.Fill = (DrawingBrush)FindResource("white_circle");
        }

        /// <summary>
        /// Same as the chk_LL handler, for chk_RM and RM_elps.
        /// </summary>
        private void chk_RM_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            chk_RM.Style = null;
            if (chk_RM.IsChecked == false)
                RM_elps.Fill = (DrawingBrush)FindResource("white_circle");
        }

        /// <summary>
        /// Same as the chk_LL handler, for chk_LM and LM_elps.
        /// </summary>
        private void chk_LM_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            chk_LM.Style = null;
            if (chk_LM.IsChecked == false)
                LM_elps.Fill = (DrawingBrush)FindResource("white_circle");
        }

        /// <summary>
        /// Same as the chk_LL handler, for chk_LI and LI_elps.
        /// </summary>
        private void chk_LI_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            chk_LI.Style = null;
            if (chk_LI.IsChecked == false)
                LI_elps.Fill = (DrawingBrush)FindResource("white_circle");
        }

        /// <summary>
        /// Same as the chk_LL handler, for chk_LT and LT_elps.
        /// </summary>
        private void chk_LT_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            chk_LT.Style = null;
            if (chk_LT.IsChecked == false)
                LT_elps.Fill = (DrawingBrush)FindResource("white_circle");
        }

        /// <summary>
        /// Same as the chk_LL handler, for chk_RT and RT_elps.
        /// </summary>
        private void chk_RT_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            chk_RT.Style = null;
            if (chk_RT.IsChecked == false)
                RT_elps.Fill = (DrawingBrush)FindResource("white_circle");
        }

        /// <summary>
        /// Same as the chk_LL handler, for chk_RI and RI_elps.
        /// </summary>
        private void chk_RI_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            chk_RI.Style = null;
            if (chk_RI.IsChecked == false)
                RI_elps.Fill = (DrawingBrush)FindResource("white_circle");
        }

        /// <summary>
        /// Same as the chk_LL handler, for chk_RR and RR_elps.
        /// </summary>
        private void chk_RR_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            chk_RR.Style = null;
            if (chk_RR.IsChecked == false)
                RR_elps.Fill = (DrawingBrush)FindResource("white_circle");
        }

        /// <summary>
        /// Same as the chk_LL handler, for chk_RL and RL_elps.
        /// </summary>
        private void chk_RL_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            chk_RL.Style = null;
            if (chk_RL.IsChecked == false)
                RL_elps.Fill = (DrawingBrush)FindResource("white_circle");
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Clears the shared page marker that Window_Loaded set to "FingerSelection", so it no
            // longer names this page once the page is unloaded.
            ValidityFMAWizard.pageControl = string.Empty;
        }

        private void LoadPasswordWindow()
        {
            // Runs after a delete that returned 0 while delete_template was set. isEnrolled on
            // ValidityFMAPasswordView is cleared before the page moves on.
            ValidityFMAWizardView.gbtnBack.Foreground = System.Windows.Media.Brushes.White;
            ValidityFMAPasswordView.isEnrolled = false;
            // The same gbtnBack invoke that a pick of a non-enrolled finger triggers.
            PageNavigation();
        }

        /// <summary>
        /// Return acts on the finger held in selectedfingerforenrollment, usually set by
        /// FocusCapture. A checked box is set to null and the pick is cleared, while an unchecked
        /// box is checked. Other keys, and Return with no pick, do nothing.
        /// </summary>
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (selectedfingerforenrollment != 0)
                {
                    tabselection = true;
                    // Next stops being the default button, so this Return does not click gbtnNext
                    // as well.
                    ValidityFMAWizardView.gbtnNext.IsDefault = false;
                    // Example: with the pick at 3 and chk_LM checked, the pick becomes 0 and
                    // chk_LM becomes null. With chk_LM unchecked, chk_LM is checked and its
                    // Checked handler decides what follows.
                    switch (selectedfingerforenrollment)
                    {
                        case 1:
                            if (chk_LL.IsChecked == true)
                            {
                                // The pick is cleared before the box changes, so nothing is held
                                // as the pick while the third state is handled.
                                selectedfingerforenrollment = 0;
                                // null, not false, puts the box in its third state instead of
                                // unchecking it.
                                chk_LL.IsChecked = null;
                            }
                            else
                            {
                                // Checking from the keyboard goes through the same Checked handler
                                // as a click.
                                chk_LL.IsChecked = true;
                            }
                            break;
                        case 2:
                            if (chk_LR.IsChecked == true)
                            {
                                selectedfingerforenrollment = 0;
                                // Same as case 1, for chk_LR: a checked box goes to null and the
                                // pick to 0.
                                chk_LR.IsChecked = null;
                            }
                            else
                            {
                                chk_LR.IsChecked = true;
                            }
                            break;
                        case 3:
                            if (chk_LM.IsChecked == true)
                            {
                                selectedfingerforenrollment = 0;
                                chk_LM.IsChecked = null;
                            }
                            else
                            {
                                // Unchecked chk_LM: checking it runs chk_LM_Checked, which may
                                // invoke PageNavigation if LM is false.
                                chk_LM.IsChecked = true;
                            }
                            break;
                        case 4:
                            if (chk_LI.IsChecked == true)
                            {
                                selectedfingerforenrollment = 0;
                                chk_LI.IsChecked = null;
                            }
                            else
                            {
                                chk_LI.IsChecked = true;
                            }
                            break;
                        case 5:
                            if (chk_LT.IsChecked == true)
                            {
                                selectedfingerforenrollment = 0;
                                // Same as case 1, for chk_LT.
                                chk_LT.IsChecked = null;
                            }
                            else
                            {
                                chk_LT.IsChecked = true;
                            }
                            break;
                        case 6:
                            if (chk_RT.IsChecked == true)
                            {
                                selectedfingerforenrollment = 0;
                                // Same as case 1, for chk_RT.
                                chk_RT.IsChecked = null;
                            }
                            else
                            {
                                chk_RT.IsChecked = true;
                            }
                            break;
                        case 7:
                            if (chk_RI.IsChecked == true)
                            {
                                selectedfingerforenrollment = 0;
                                chk_RI.IsChecked = null;
                            }
                            else
                            {
                                // Unchecked chk_RI is checked, as in the other cases.
                                chk_RI.IsChecked = true;
                            }
                            break;
                        case 8:
                            if (chk_RM.IsChecked == true)
                            {
                                selectedfingerforenrollment = 0;
                                chk_RM.IsChecked = null;
                            }
                            else
                            {
                                chk_RM.IsChecked = true;
                            }
                            break;
                        case 9:
                            if (chk_RR.IsChecked == true)
                            {
                                selectedfingerforenrollment = 0;
                                // Same as case 1, for chk_RR.
                                chk_RR.IsChecked = null;
                            }
                            else
                            {
                                chk_RR.IsChecked = true;
                            }
                            break;
                        case 10:
                            if (chk_RL.IsChecked == true)
                            {
                                selectedfingerforenrollment = 0;
                                // Last case: a checked chk_RL goes to null and the pick to 0.
                                // Values outside 1 to 10 match no case, and the key does nothing
                                // beyond turning off IsDefault.
                                chk_RL.IsChecked = null;
                            }
                            else
                            {
                                chk_RL.IsChecked = true;
                            }
                            break;
                    }
                }
            }
        }
    }
}
