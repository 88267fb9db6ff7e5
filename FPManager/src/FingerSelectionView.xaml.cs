using System;
using System.Collections.Generic;
using System.Windows;      //Required to work with RoutedEventArgs class
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Security.Principal;
using winbioclasses;
using winbiowrapper;
using winbiowrapper.Types;
using FPManager.View;
using FPManager.Resources;
using MessageBoxUtils;
using System.ServiceProcess;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Automation.Provider;

namespace FPManager.View
{
    /// <summary>
    /// Interaction logic for FingerSelectionView.xaml
    /// </summary>
    ///
    public partial class FingerSelectionView : UserControl
    {
        /// <summary>
        /// define the selected finger from the users to enroll
        /// </summary>
        public static int selectedfingerforenrollment = 0;

        /// <summary>
        /// Gets or Sets the number of enrolled fingers
        /// </summary>
        public static int enrolledfingers = 0;

        /// <summary>
        /// To check whether acquiring is going on
        /// </summary>
        public static bool sessionLock = false;

        /// <summary>
        /// Handle session opened by WinBioOpenSession
        /// </summary>
        public static IntPtr hSession = IntPtr.Zero;

        /// <summary>
        /// To update the message in FingerSelectionView page
        /// </summary>
        public static TextBlock fingerVerifyStatus = null;

        /// <summary>
        /// Highest finger number. fingerInfoList holds maxFingers + 1 entries so that positions 1
        /// to 10 index it directly. chk_RL uses maxFingers as its own number, so this must stay
        /// equal to the Tag of chk_RL, 10.
        /// </summary>
        private const int maxFingers = 10;

        /// <summary>
        /// Image layers and a feedback timer for one finger position. m_fingerNum follows the
        /// checkbox Tag numbering, from 1 (left little) to 10 (right little), with 0 as the extra
        /// first entry.
        /// </summary>
        private class FingerInfo
        {
            public DispatcherTimer m_verifyTimer;
            public Image m_enrolledImage;
            public Image m_hoverImage;
            public Image m_highlightImage;
            public Image m_focusImage;
            public int m_fingerNum;
            public FingerInfo(int fingerNum, Image enrolledImage, Image hoverImage, Image highlightImage, Image focusImage)
            {
                m_fingerNum = fingerNum;
                m_enrolledImage = enrolledImage;
                m_hoverImage = hoverImage;
                m_highlightImage = highlightImage;
                m_focusImage = focusImage;
                // The Tick handler stops the timer, so it fires once per Start and clears the
                // feedback 2000 ms later.
                m_verifyTimer = new DispatcherTimer();
                m_verifyTimer.Interval = TimeSpan.FromMilliseconds(2000);
                m_verifyTimer.Tick += (s, e) =>
                {
                    // Entry 0 shares its images with entry 1, so it leaves the highlight alone.
                    if (m_fingerNum != 0)
                        m_highlightImage.Visibility = Visibility.Hidden;
                    // Reads the static text block, which Window_Loaded sets to this view's
                    // finger_verify_status. It must be set before a timer ticks.
                    FingerSelectionView.fingerVerifyStatus.Text = string.Empty;
                    m_verifyTimer.Stop();
                };
                
            }
        }
        /// <summary>
        /// False while Window_Loaded restores the enrolled boxes, so those programmatic Checked
        /// events do not count as a selection.
        /// </summary>
        private bool isenrolledfinghighlighted = false;
        /// <summary>
        /// Set just before a handler re-checks a box after a declined, failed or reader-less
        /// removal. The Checked handler then keeps the current selection and clears the flag again.
        /// </summary>
        private bool bnoenroll = false;
        /// <summary>
        /// Each flag is true for a finger found enrolled on load and cleared once its template is
        /// deleted. A Checked event leads to enrollment only while the finger's flag is false.
        /// </summary>
        private bool LL = false;
        private bool LR = false;
        private bool LM = false;
        private bool LI = false;
        private bool LT = false;
        private bool RT = false;
        private bool RI = false;
        private bool RM = false;
        private bool RR = false;
        private bool RL = false;

        private List<FingerInfo> fingerInfoList;

        /// <summary>
        /// WinBioIdentify results other than success: no enrolled finger matched, the swipe could
        /// not be read, the session was cancelled.
        /// </summary>
        private const uint WINBIO_E_UNKNOWN_ID = 0x80098003;
        private const uint WINBIO_E_BAD_CAPTURE = 0x80098008;
        private const uint WINBIO_E_CANCELED = 0x80098004;

        /// <summary>
        /// Indicates whether the view is currently loaded
        /// </summary>
        private static bool isViewLoaded = false;

        public delegate void SimpleDelegate();
        private MessageBoxResult _result;

        /// <summary>
        /// Static, so it always refers to the worker of the most recently constructed view.
        /// </summary>
        public static BackgroundWorker m_ThreadWorker;

        /// <summary>
        /// Resets shared static state for a fresh selection: no finger selected,
        /// FingerSwipeView.enrolled cleared and its sessionstate set to this page. The worker is
        /// created here but only started in Window_Loaded.
        /// </summary>
        public FingerSelectionView()
        {
            InitializeComponent();

            FingerSelectionView.selectedfingerforenrollment = 0;

            FingerSwipeView.enrolled = false;

            LoadFingerInfoList();
            // The prompt text depends on whether the reader is a touch sensor or a swipe sensor.
            if (winbioclasses.Functions.isTouchSensor)
            {
                finger_selection_msg.Text = FPManager.Resources.Strings.Str_AddRemovePrompt;
            }
            else
            {
                finger_selection_msg.Text = FPManager.Resources.Strings.Str_AddRemovePromptSwipe;
            }
            FingerSwipeView.sessionstate = "SelectionView";

            //worker thread to keep the session as synchronous reads
            m_ThreadWorker = new BackgroundWorker();
            m_ThreadWorker.WorkerReportsProgress = true;
            m_ThreadWorker.WorkerSupportsCancellation = true;
            m_ThreadWorker.DoWork += new DoWorkEventHandler(ThreadWorker_DoWork);
            // RunWorkerCompleted closes hSession whether the run finished or was cancelled.
            m_ThreadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ThreadWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// Builds entries 0 to maxFingers, eleven in all. Entry 0 reuses the left little images so
        /// that fingerInfoList[n] is the finger whose checkbox Tag is n. For example, Tag "3" gives
        /// entry 3, the left middle. Numbers 1 to 5 run from left little to left thumb, and 6 to 10
        /// run from right thumb to right little.
        /// </summary>
        private void LoadFingerInfoList()
        {
            fingerInfoList = new List<FingerInfo>();
            FingerInfo finger = null;
            int i;
            for (i = 0; i <= maxFingers; i++)
            {
                switch (i)
                {
                    case 0:
                    case 1:
                        finger = new FingerInfo(i, left_pinky_enrolled,
                            left_pinky_hover, left_pinky_highlight, left_pinky_focus);
                        break;
                    case 2:
                        finger = new FingerInfo(i, left_ring_enrolled,
                            left_ring_hover, left_ring_highlight, left_ring_focus);
                        break;
                    case 3:
                        finger = new FingerInfo(i, left_middle_enrolled,
                            left_middle_hover, left_middle_highlight, left_middle_focus);
                        break;
                    case 4:
                        finger = new FingerInfo(i, left_index_enrolled,
                            left_index_hover, left_index_highlight, left_index_focus);
                        break;
                    case 5:
                        finger = new FingerInfo(i, left_thumb_enrolled,
                            left_thumb_hover, left_thumb_highlight, left_thumb_focus);
                        break;
                    case 6:
                        finger = new FingerInfo(i, right_thumb_enrolled,
                            right_thumb_hover, right_thumb_highlight, right_thumb_focus);
                        break;
                    case 7:
                        finger = new FingerInfo(i, right_index_enrolled,
                            right_index_hover, right_index_highlight, right_index_focus);
                        break;
                    case 8:
                        finger = new FingerInfo(i, right_middle_enrolled,
                            right_middle_hover, right_middle_highlight, right_middle_focus);
                        break;
                    case 9:
                        finger = new FingerInfo(i, right_ring_enrolled,
                            right_ring_hover, right_ring_highlight, right_ring_focus);
                        break;
                    case 10:
                        finger = new FingerInfo(i, right_pinky_enrolled,
                            right_pinky_hover, right_pinky_highlight, right_pinky_focus);
                        break;
                }
                // Every value of i hits a case, so no null entry is added.
                fingerInfoList.Add(finger);
            }
        }

        /// <summary>
        /// Runs on every load. It clears all boxes and images, reads the enrolled fingers from the
        /// biometric store, marks them, sets up the wizard buttons and title, focuses a default
        /// finger and starts the worker.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            int enrolledfingers_count = 0;
            ValidityFMAWizard.pageControl = "FingerSelection";
            winbiowrapper.Types.FingerPos[] enrolledFingers;
            // uncheckall raises Unchecked for boxes that were checked, hiding their enrolled
            // images. hideAllCircles then hides every layer, including hover, highlight and focus,
            // so the hands start blank whatever a previous load left.
            uncheckall();
            hideAllCircles();

            // The Indeterminate handlers read this flag after DeleteTemplate, so it has to start
            // false on each load.
            Functions.delete_template = false; //Reset Reference count for delete template API

            //method to get the enrolledfinger positions
            enrolledFingers = winbioclasses.Functions.ListEnrolledFingers(ref enrolledfingers_count);

            //number of enrolled fingers
            FingerSelectionView.enrolledfingers = enrolledfingers_count;

            //Template has been enrolled or deleted so sensor can be used by the session
            FingerSelectionView.sessionLock = false;

            isViewLoaded = true;
            // Static, so the FingerInfo timers, which hold no reference to the view, can clear the
            // text. The last loaded view wins.
            FingerSelectionView.fingerVerifyStatus = finger_verify_status;

            //Button properties
            ValidityFMAWizardView.gbtnBack.IsDefault = false;
            // IsDefault is false on both wizard buttons so that Return is not taken by a default
            // button and reaches UserControl_KeyDown. Back must be enabled because PageNavigation
            // invokes it through its automation peer, and Invoke throws ElementNotEnabledException
            // on a disabled button.
            ValidityFMAWizardView.gbtnBack.IsEnabled = true;

            ValidityFMAWizardView.gbtnNext.IsDefault = false;
            ValidityFMAWizardView.gbtnNext.IsEnabled = true;

            ValidityFMAWizardView.gTitleText.Text = FPManager.Resources.Strings.Str_AddOrRemoveFingerprints;

            // Restores the boxes of the enrolled fingers. isenrolledfinghighlighted is false here,
            // a second load included, so the Checked events these assignments raise leave
            // selectedfingerforenrollment alone. In every case the finger's flag is set before its
            // box is checked, so the Checked handler sees the finger as enrolled and skips
            // PageNavigation. Swapping the two lines would send the wizard to enrollment during
            // load.
            isenrolledfinghighlighted = false;
            for (int i = 0; i < enrolledfingers_count; i++)
            {
                // Positions are matched by their enum member name. A name with no case below
                // checks no box. Only the first enrolledfingers_count entries are read, so the
                // array must hold at least that many.
                string EnrolledFinger = enrolledFingers[i].ToString();

                switch (EnrolledFinger)
                {
                    case "LH_THUMB":
                        {
                            LT = true;
                            chk_LT.IsChecked = true;
                            break;
                        }
                    case "LH_INDEX":
                        {
                            LI = true;
                            chk_LI.IsChecked = true;
                            break;
                        }
                    case "LH_MIDDLE":
                        {
                            LM = true;
                            chk_LM.IsChecked = true;
                            break;
                        }
                    case "LH_RING":
                        {
                            LR = true;
                            chk_LR.IsChecked = true;
                            break;
                        }
                    case "LH_LITTLE":
                        {
                            LL = true;
                            chk_LL.IsChecked = true;
                            break;
                        }
                    case "RH_THUMB":
                        {
                            RT = true;
                            chk_RT.IsChecked = true;
                            break;
                        }
                    case "RH_INDEX":
                        {
                            RI = true;
                            chk_RI.IsChecked = true;
                            break;
                        }
                    case "RH_MIDDLE":
                        {
                            RM = true;
                            chk_RM.IsChecked = true;
                            break;
                        }
                    case "RH_RING":
                        {
                            RR = true;
                            chk_RR.IsChecked = true;
                            break;
                        }
                    case "RH_LITTLE":
                        {
                            RL = true;
                            chk_RL.IsChecked = true;
                            break;
                        }
                }
            }
            // From here on a Checked event counts as a user selection and updates
            // selectedfingerforenrollment.
            isenrolledfinghighlighted = true;
            // Focus raises GotFocus, which runs FocusCapture. The selection therefore starts as 6
            // with a mouse-style sensor and as 1 otherwise, and Return acts on that finger at
            // once.
            if (ValidityFMAWizard.sensorStyle == ValidityFMAWizard.SensorStyle.Mouse)
            {
                chk_RT.Focus(); //focus is right thumb for mouse style sensor
            }
            else
            {
                chk_LL.Focus(); //focus is on left little for swipe sensor
            }

            Functions.ConfigLED(Functions.HP_SENSOR_LED_STATE_IDLE);

            // Running background worker to ensure the session state.			
            m_ThreadWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Returns true only if the user confirms. The count is read again from the biometric store
        /// because enrolledfingers is set only on load. Removing the last finger needs a valid
        /// password in RemoveLastFingerDlg. Any other count, zero included, gets a Yes/No question
        /// with Yes as the default.
        /// </summary>
        private bool ConfirmRemove()
        {
            bool isconfirmed = false;
            int fingerCount = 0;

            winbioclasses.Functions.ListEnrolledFingers(ref fingerCount);

            if (fingerCount == 1)
            {
                RemoveLastFingerDlg removeLastFingerDialog = new RemoveLastFingerDlg();
                removeLastFingerDialog.ShowDialog();

                if (removeLastFingerDialog.validPasswordEntered == true)
                {
                    isconfirmed = true;
                }
            }
            else
            {
                // The button style names are static on the message box window. They are set only
                // for this call and put back to null after it, so other message boxes keep the
                // default buttons.
                MessageBoxUtils.WPFMessageBoxWindow._yesButtonStyleName = "removeButtonStyle"; //modifing yes button style
                MessageBoxUtils.WPFMessageBoxWindow._noButtonStyleName = "cancelButtonStyle"; //modifing no button style

                _result =
                    MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow,
                    FPManager.Resources.Strings.Str_RemoveFingerprintMessage, FPManager.Resources.Strings.Str_RemoveFingerprint,
                    MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.Yes);
                // Cleared after Show returns so that the isDisplayed checks elsewhere let the next
                // message box open.
                MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                MessageBoxUtils.WPFMessageBoxWindow._yesButtonStyleName = null;
                MessageBoxUtils.WPFMessageBoxWindow._noButtonStyleName = null;
                if (_result == MessageBoxResult.Yes)
                {
                    isconfirmed = true;
                }
            }
            return isconfirmed;
        }

        /// <summary>
        /// Changes only the UI. Each box that was checked raises Unchecked and hides its enrolled
        /// image, and no template is touched.
        /// </summary>
        private void uncheckall()
        {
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
        /// Hides all four layers of every finger. Window_Loaded calls it before the enrolled
        /// fingers are marked again.
        /// </summary>
        private void hideAllCircles()
        {
            left_index_highlight.Visibility = Visibility.Hidden;
            left_index_hover.Visibility = Visibility.Hidden;
            left_index_enrolled.Visibility = Visibility.Hidden;
            left_index_focus.Visibility = Visibility.Hidden;

            left_middle_highlight.Visibility = Visibility.Hidden;
            left_middle_hover.Visibility = Visibility.Hidden;
            left_middle_enrolled.Visibility = Visibility.Hidden;
            left_middle_focus.Visibility = Visibility.Hidden;

            left_ring_highlight.Visibility = Visibility.Hidden;
            left_ring_hover.Visibility = Visibility.Hidden;
            left_ring_enrolled.Visibility = Visibility.Hidden;
            left_ring_focus.Visibility = Visibility.Hidden;

            left_pinky_highlight.Visibility = Visibility.Hidden;
            left_pinky_hover.Visibility = Visibility.Hidden;
            left_pinky_enrolled.Visibility = Visibility.Hidden;
            left_pinky_focus.Visibility = Visibility.Hidden;

            left_thumb_highlight.Visibility = Visibility.Hidden;
            left_thumb_hover.Visibility = Visibility.Hidden;
            left_thumb_enrolled.Visibility = Visibility.Hidden;
            left_thumb_focus.Visibility = Visibility.Hidden;

            right_index_highlight.Visibility = Visibility.Hidden;
            right_index_hover.Visibility = Visibility.Hidden;
            right_index_enrolled.Visibility = Visibility.Hidden;
            right_index_focus.Visibility = Visibility.Hidden;

            right_middle_highlight.Visibility = Visibility.Hidden;
            right_middle_hover.Visibility = Visibility.Hidden;
            right_middle_enrolled.Visibility = Visibility.Hidden;
            right_middle_focus.Visibility = Visibility.Hidden;

            right_ring_highlight.Visibility = Visibility.Hidden;
            right_ring_hover.Visibility = Visibility.Hidden;
            right_ring_enrolled.Visibility = Visibility.Hidden;
            right_ring_focus.Visibility = Visibility.Hidden;

            right_pinky_highlight.Visibility = Visibility.Hidden;
            right_pinky_hover.Visibility = Visibility.Hidden;
            right_pinky_enrolled.Visibility = Visibility.Hidden;
            right_pinky_focus.Visibility = Visibility.Hidden;

            right_thumb_highlight.Visibility = Visibility.Hidden;
            right_thumb_hover.Visibility = Visibility.Hidden;
            right_thumb_enrolled.Visibility = Visibility.Hidden;
            right_thumb_focus.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Unchecks only the box for the given number, 1 to 10, and any other value does nothing.
        /// No template is deleted; Unchecked only hides the enrolled image.
        /// </summary>
        public void uncheckprevselectfinger(int finger)
        {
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

                default:
                    break;
            }
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_LR_Checked
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_LR - event handler to handle ring finger checked status
        //             left_ring_enrolled circle should be available if the enrolled is true
        //
        // Implementation notes : PageNavigation() can allow the page will naviate to fingerswipe pae
        /////////////////////////////////////////////////////////////////////////////        

        private void chk_LR_Checked(object sender, RoutedEventArgs e)
        {
            // With IsThreeState a click cycles unchecked, checked, indeterminate, unchecked. A
            // click on an unenrolled (unchecked) finger lands here. A click on an enrolled
            // (checked) finger goes to the Indeterminate handler, which is the removal path.
            left_ring_enrolled.Visibility = Visibility.Visible;
            if (isenrolledfinghighlighted == true)
            {
                if (!bnoenroll)
                {
                    // Unchecks whichever box the stored number points to before this finger takes
                    // its place, so only one number is held at a time.
                    if (FingerSelectionView.selectedfingerforenrollment != 0)
                    {
                        uncheckprevselectfinger(FingerSelectionView.selectedfingerforenrollment);
                    }

                    FingerSelectionView.selectedfingerforenrollment = 2;
                }
            }
            // Cleared on every Checked, so the flag suppresses only the one event raised by the
            // re-check it was set for.
            bnoenroll = false;

            // Only an unenrolled finger leads on to enrollment. Re-checking an enrolled finger
            // keeps the user on this page.
            if (!LR)
            {
                PageNavigation();
            }
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_LR_Intermediate 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_LR - event handler to handle ring finger intermediate status
        //             confirmation message pops up for removing the finger
        //
        // Implementation notes : ConfirmRemove confirmation for removing finger
        //                        NumberofSensors- used to get the sensor availability
        //                        Functions.DeleteTemplate - to delete the template
        /////////////////////////////////////////////////////////////////////////////

        private void chk_LR_Intermediate(object sender, RoutedEventArgs e)
        {
            // Removal needs at least one attached reader. With none, the box is put back to
            // checked and the user is told.
            int sensorAvailability = 0;
            sensorAvailability = winbioclasses.Functions.NumberofSensors();

            if (sensorAvailability > 0)
            {
                // The && short-circuits, so DeleteTemplate(2) runs only after the user confirms. A
                // return of 0 means the template was deleted. Any other value falls to the else
                // branch, the same as a refusal.
                if (ConfirmRemove() &&
                    winbioclasses.Functions.DeleteTemplate(2) == 0)
                {
                    // Setting false raises Unchecked, which hides the enrolled image. LR is
                    // cleared so a later check of this box starts enrollment.
                    chk_LR.IsChecked = false;
                    LR = false;

                    // delete_template is reset to false on each load and read right after
                    // DeleteTemplate. Whatever that call leaves in it decides whether
                    // LoadPasswordWindow runs.
                    if (Functions.delete_template == true)
                    {
                        LoadPasswordWindow();
                    }
                }
                else
                {
                    // The finger is still enrolled, so the box goes back to checked. bnoenroll is
                    // set first so the Checked event this raises keeps the current selection. LR
                    // is still true, so no navigation follows.
                    bnoenroll = true;
                    chk_LR.IsChecked = true;
                }
            }
            else
            {
                bnoenroll = true;
                chk_LR.IsChecked = true;

                // Skipped while another message box is up, so repeated attempts without a reader
                // do not stack dialogs. isDisplayed is reset once Show returns.
                if (MessageBoxUtils.WPFMessageBoxWindow.isDisplayed == false)
                {
                    _result =
                        MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, FPManager.Resources.Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }
            }
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_LR_Unchecked 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_LR - event handler to handle ring finger unchecked status
        //             left_ring_enrolled circle should be invisible if the enrolled is true        
        /////////////////////////////////////////////////////////////////////////////

        private void chk_LR_Unchecked(object sender, RoutedEventArgs e)
        {
            left_ring_enrolled.Visibility = Visibility.Hidden;
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_LL_Unchecked 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function :  chk_LL - event handler to handle little finger unchecked status
        //             left_pinky_enrolled circle should be invisible if the enrolled is true       
        /////////////////////////////////////////////////////////////////////////////

        private void chk_LL_Unchecked(object sender, RoutedEventArgs e)
        {
            left_pinky_enrolled.Visibility = Visibility.Hidden;
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_LL_Checked 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_LL - event handler to handle little finger checked status
        //             left_pinky_enrolled circle should be available if the enrolled is true
        //
        // Implementation notes : PageNavigation() can allow the page will naviate to fingerswipe pae
        /////////////////////////////////////////////////////////////////////////////

        private void chk_LL_Checked(object sender, RoutedEventArgs e)
        {
            // Same flow as chk_LR_Checked, for finger 1.
            left_pinky_enrolled.Visibility = Visibility.Visible;
            if (isenrolledfinghighlighted == true)
            {
                if (!bnoenroll)
                {
                    if (FingerSelectionView.selectedfingerforenrollment != 0)
                    {
                        uncheckprevselectfinger(FingerSelectionView.selectedfingerforenrollment);
                    }

                    FingerSelectionView.selectedfingerforenrollment = 1;
                }
            }
            bnoenroll = false;

            if (!LL)
            {
                PageNavigation();
            }
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_LL_Intermediate 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_LL - event handler to handle little finger intermediate status
        //             confirmation message pops up for removing the finger
        //
        // Implementation notes : ConfirmRemove confirmation for removing finger
        //                        NumberofSensors- used to get the sensor availability
        //                        Functions.DeleteTemplate - to delete the template         
        /////////////////////////////////////////////////////////////////////////////

        private void chk_LL_Intermediate(object sender, RoutedEventArgs e)
        {
            int sensorAvailability = 0;

            sensorAvailability = winbioclasses.Functions.NumberofSensors();

            if (sensorAvailability > 0)
            {
                // DeleteTemplate(1) runs only after confirmation, as in chk_LR_Intermediate. On
                // refusal or failure the box is re-checked under bnoenroll.
                if (ConfirmRemove() &&
                    winbioclasses.Functions.DeleteTemplate(1) == 0)
                {
                    chk_LL.IsChecked = false;
                    LL = false;

                    if (Functions.delete_template == true)
                    {
                        LoadPasswordWindow();
                    }
                }
                else
                {
                    bnoenroll = true;
                    chk_LL.IsChecked = true;
                }
            }

            else
            {
                bnoenroll = true;
                chk_LL.IsChecked = true;

                if (MessageBoxUtils.WPFMessageBoxWindow.isDisplayed == false)
                {
                    _result =
                        MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, FPManager.Resources.Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }
            }
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_LM_Checked 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_LM - event handler to handle middle finger checked status
        //             left_middle_enrolled circle should be available if the enrolled is true
        //
        // Implementation notes : PageNavigation() can allow the page will naviate to fingerswipe pae
        /////////////////////////////////////////////////////////////////////////////

        private void chk_LM_Checked(object sender, RoutedEventArgs e)
        {
            // Same flow as chk_LR_Checked, for finger 3.
            left_middle_enrolled.Visibility = Visibility.Visible;
            if (isenrolledfinghighlighted == true)
            {
                if (!bnoenroll)
                {
                    if (FingerSelectionView.selectedfingerforenrollment != 0)
                    {
                        uncheckprevselectfinger(FingerSelectionView.selectedfingerforenrollment);
                    }

                    FingerSelectionView.selectedfingerforenrollment = 3;
                }
            }
            bnoenroll = false;

            if (!LM)
            {
                PageNavigation();
            }
        }
        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_LM_Intermediate 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_LM - event handler to handle middle finger intermediate status
        //             confirmation message pops up for removing the finger
        //
        // Implementation notes : ConfirmRemove confirmation for removing finger
        //                        NumberofSensors- used to get the sensor availability
        //                        Functions.DeleteTemplate - to delete the template        
        /////////////////////////////////////////////////////////////////////////////

        private void chk_LM_Intermediate(object sender, RoutedEventArgs e)
        {
            int sensorAvailability = 0;

            sensorAvailability = winbioclasses.Functions.NumberofSensors();

            if (sensorAvailability > 0)
            {
                // DeleteTemplate(3) runs only after confirmation. A return of 0 clears LM so the
                // finger can be enrolled again.
                if (ConfirmRemove() &&
                    winbioclasses.Functions.DeleteTemplate(3) == 0)
                {
                    chk_LM.IsChecked = false;
                    LM = false;

                    if (Functions.delete_template == true)
                    {
                        LoadPasswordWindow();
                    }
                }
                else
                {
                    bnoenroll = true;
                    chk_LM.IsChecked = true;
                }
            }

            else
            {
                bnoenroll = true;
                chk_LM.IsChecked = true;

                if (MessageBoxUtils.WPFMessageBoxWindow.isDisplayed == false)
                {
                    _result =
                        MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, FPManager.Resources.Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }

            }

        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_LM_Unchecked 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_LM - event handler to handle middle finger unchecked status
        //             left_middle_enrolled circle should be invisible if the enrolled is true
        /////////////////////////////////////////////////////////////////////////////

        private void chk_LM_Unchecked(object sender, RoutedEventArgs e)
        {

            left_middle_enrolled.Visibility = Visibility.Hidden;
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_LI_Unchecked 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_LI - event handler to handle index finger unchecked status
        //             left_index_enrolled circle should be invisible if the enrolled is true
        /////////////////////////////////////////////////////////////////////////////

        private void chk_LI_Unchecked(object sender, RoutedEventArgs e)
        {
            left_index_enrolled.Visibility = Visibility.Hidden;
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_LI_Checked 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_LI - event handler to handle index finger checked status
        //             left_index_enrolled circle should be available if the enrolled is true
        //
        // Implementation notes : PageNavigation() can allow the page will naviate to fingerswipe pae
        //                        and will inform the user to swipe the index finger
        /////////////////////////////////////////////////////////////////////////////

        private void chk_LI_Checked(object sender, RoutedEventArgs e)
        {
            // Same flow as chk_LR_Checked, for finger 4.
            left_index_enrolled.Visibility = Visibility.Visible;
            if (isenrolledfinghighlighted == true)
            {
                if (!bnoenroll)
                {
                    if (FingerSelectionView.selectedfingerforenrollment != 0)
                    {
                        uncheckprevselectfinger(FingerSelectionView.selectedfingerforenrollment);
                    }

                    FingerSelectionView.selectedfingerforenrollment = 4;
                }
            }
            bnoenroll = false;

            if (!LI)
            {
                PageNavigation();
            }



        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_LI_Intermediate 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_LI - event handler to handle index finger intermediate status
        //             confirmation message pops up for removing the finger
        //
        // Implementation notes : ConfirmRemove confirmation for removing finger
        //                        NumberofSensors- used to get the sensor availability
        //                        Functions.DeleteTemplate - to delete the template  
        /////////////////////////////////////////////////////////////////////////////

        private void chk_LI_Intermediate(object sender, RoutedEventArgs e)
        {
            int sensorAvailability = 0;

            sensorAvailability = winbioclasses.Functions.NumberofSensors();

            if (sensorAvailability > 0)
            {
                // DeleteTemplate(4) runs only after confirmation. On refusal or failure the box is
                // re-checked under bnoenroll.
                if (ConfirmRemove() &&
                    winbioclasses.Functions.DeleteTemplate(4) == 0)
                {
                    chk_LI.IsChecked = false;
                    LI = false;

                    if (Functions.delete_template == true)
                    {
                        LoadPasswordWindow();
                    }
                }
                else
                {
                    bnoenroll = true;
                    chk_LI.IsChecked = true;
                }
            }

            else
            {
                bnoenroll = true;
                chk_LI.IsChecked = true;
                if (MessageBoxUtils.WPFMessageBoxWindow.isDisplayed == false)
                {
                    _result =
                        MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, FPManager.Resources.Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }
            }
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_LT_Checked 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_LT - event handler to handle thumb finger checked status
        //             left_thumb_enrolled circle should be available if the enrolled is true
        //
        // Implementation notes : PageNavigation() can allow the page will naviate to fingerswipe pae
        /////////////////////////////////////////////////////////////////////////////

        private void chk_LT_Checked(object sender, RoutedEventArgs e)
        {

            // Same flow as chk_LR_Checked, for finger 5, the last on the left hand.
            left_thumb_enrolled.Visibility = Visibility.Visible;
            if (isenrolledfinghighlighted == true)
            {
                if (!bnoenroll)
                {
                    if (FingerSelectionView.selectedfingerforenrollment != 0)
                    {
                        uncheckprevselectfinger(FingerSelectionView.selectedfingerforenrollment);
                    }

                    FingerSelectionView.selectedfingerforenrollment = 5;
                }

            }
            bnoenroll = false;

            if (!LT)
            {
                PageNavigation();
            }
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_LT_Intermediate 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_LT - event handler to handle thumb finger intermediate status
        //             confirmation message pops up for removing the finger
        //
        // Implementation notes : ConfirmRemove confirmation for removing finger
        //                        NumberofSensors- used to get the sensor availability
        //                        Functions.DeleteTemplate - to delete the template         
        /////////////////////////////////////////////////////////////////////////////

        private void chk_LT_Intermediate(object sender, RoutedEventArgs e)
        {
            int sensorAvailability = 0;

            sensorAvailability = winbioclasses.Functions.NumberofSensors();

            if (sensorAvailability > 0)
            {
                // DeleteTemplate(5) runs only after confirmation. A return of 0 clears LT so the
                // finger can be enrolled again.
                if (ConfirmRemove() &&
                    winbioclasses.Functions.DeleteTemplate(5) == 0)
                {
                    chk_LT.IsChecked = false;
                    LT = false;

                    if (Functions.delete_template == true)
                    {
                        LoadPasswordWindow();
                    }
                }
                else
                {
                    bnoenroll = true;
                    chk_LT.IsChecked = true;
                }
            }


            else
            {
                bnoenroll = true;
                chk_LT.IsChecked = true;

                if (MessageBoxUtils.WPFMessageBoxWindow.isDisplayed == false)
                {
                    _result =
                        MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, FPManager.Resources.Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }

            }

        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_LT_Unchecked 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_LT - event handler to handle thumb finger unchecked status
        //             left_thumb_enrolled circle should be invisible if the enrolled is true
        ///////////////////////////////////////////////////////////////////////////// 

        private void chk_LT_Unchecked(object sender, RoutedEventArgs e)
        {
            left_thumb_enrolled.Visibility = Visibility.Hidden;
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_RT_Unchecked 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_RT - event handler to handle thumb finger unchecked status
        //             right_thumb_enrolled circle should be invisible if the enrolled is true
        /////////////////////////////////////////////////////////////////////////////

        private void chk_RT_Unchecked(object sender, RoutedEventArgs e)
        {
            right_thumb_enrolled.Visibility = Visibility.Hidden;
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_RT_Checked 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_RT - event handler to handle thumb finger checked status
        //             right_thumb_enrolled circle should be available if the enrolled is true
        //
        // Implementation notes : PageNavigation() can allow the page will naviate to fingerswipe pae
        /////////////////////////////////////////////////////////////////////////////

        private void chk_RT_Checked(object sender, RoutedEventArgs e)
        {
            // Same flow as chk_LR_Checked, for finger 6, the first on the right hand.
            right_thumb_enrolled.Visibility = Visibility.Visible;
            if (isenrolledfinghighlighted == true)
            {
                if (!bnoenroll)
                {
                    if (FingerSelectionView.selectedfingerforenrollment != 0)
                    {
                        uncheckprevselectfinger(FingerSelectionView.selectedfingerforenrollment);
                    }

                    FingerSelectionView.selectedfingerforenrollment = 6;
                }
            }
            bnoenroll = false;

            if (!RT)
            {
                PageNavigation();
            }
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_RT_Intermediate 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_RT - event handler to handle thumb finger intermediate status
        //             confirmation message pops up for removing the finger
        //
        // Implementation notes : ConfirmRemove confirmation for removing finger
        //                        NumberofSensors- used to get the sensor availability
        //                        Functions.DeleteTemplate - to delete the template        
        /////////////////////////////////////////////////////////////////////////////

        private void chk_RT_Intermediate(object sender, RoutedEventArgs e)
        {
            int sensorAvailability = 0;

            sensorAvailability = winbioclasses.Functions.NumberofSensors();

            if (sensorAvailability > 0)
            {
                // DeleteTemplate(6) runs only after confirmation. On refusal or failure the box is
                // re-checked under bnoenroll.
                if (ConfirmRemove() &&
                    winbioclasses.Functions.DeleteTemplate(6) == 0)
                {
                    chk_RT.IsChecked = false;
                    RT = false;

                    if (Functions.delete_template == true)
                    {
                        LoadPasswordWindow();
                    }
                }
                else
                {
                    bnoenroll = true;
                    chk_RT.IsChecked = true;
                }
            }

            else
            {
                bnoenroll = true;
                chk_RT.IsChecked = true;

                if (MessageBoxUtils.WPFMessageBoxWindow.isDisplayed == false)
                {
                    _result =
                        MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, FPManager.Resources.Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }
            }
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_RI_Checked 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_RI - event handler to handle index finger checked status
        //             right_index_enrolled circle should be available if the enrolled is true
        //
        // Implementation notes : PageNavigation() can allow the page will naviate to fingerswipe pae
        /////////////////////////////////////////////////////////////////////////////

        private void chk_RI_Checked(object sender, RoutedEventArgs e)
        {
            // Same flow as chk_LR_Checked, for finger 7.
            right_index_enrolled.Visibility = Visibility.Visible;
            if (isenrolledfinghighlighted == true)
            {
                if (!bnoenroll)
                {
                    if (FingerSelectionView.selectedfingerforenrollment != 0)
                    {
                        uncheckprevselectfinger(FingerSelectionView.selectedfingerforenrollment);
                    }

                    FingerSelectionView.selectedfingerforenrollment = 7;
                }
            }
            bnoenroll = false;

            if (!RI)
            {
                PageNavigation();
            }
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_RI_Intermediate 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_RI - event handler to handle index finger intermediate status
        //             confirmation message pops up for removing the finger
        //
        // Implementation notes : ConfirmRemove confirmation for removing finger
        //                        NumberofSensors- used to get the sensor availability
        //                        Functions.DeleteTemplate - to delete the template  
        /////////////////////////////////////////////////////////////////////////////

        private void chk_RI_Intermediate(object sender, RoutedEventArgs e)
        {
            int sensorAvailability = 0;

            sensorAvailability = winbioclasses.Functions.NumberofSensors();

            if (sensorAvailability > 0)
            {
                // DeleteTemplate(7) runs only after confirmation. A return of 0 clears RI so the
                // finger can be enrolled again.
                if (ConfirmRemove() &&
                    winbioclasses.Functions.DeleteTemplate(7) == 0)
                {
                    chk_RI.IsChecked = false;
                    RI = false;

                    if (Functions.delete_template == true)
                    {
                        LoadPasswordWindow();
                    }
                }
                else
                {
                    bnoenroll = true;
                    chk_RI.IsChecked = true;
                }
            }

            else
            {
                bnoenroll = true;
                chk_RI.IsChecked = true;

                if (MessageBoxUtils.WPFMessageBoxWindow.isDisplayed == false)
                {
                    _result =
                        MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, FPManager.Resources.Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }
            }
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_RI_Unchecked 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_RI - event handler to handle index finger unchecked status
        //             right_index_enrolled circle should be invisible if the enrolled is true
        /////////////////////////////////////////////////////////////////////////////

        private void chk_RI_Unchecked(object sender, RoutedEventArgs e)
        {
            right_index_enrolled.Visibility = Visibility.Hidden;
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_RM_Unchecked 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_RM - event handler to handle middle finger unchecked status
        //             right_middle_enrolled circle should be invisible if the enrolled is true
        /////////////////////////////////////////////////////////////////////////////

        private void chk_RM_Unchecked(object sender, RoutedEventArgs e)
        {
            right_middle_enrolled.Visibility = Visibility.Hidden;
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_RM_Checked 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_RM - event handler to handle middle finger checked status
        //             right_middle_enrolled circle should be available if the enrolled is true
        //
        // Implementation notes : PageNavigation() can allow the page will naviate to fingerswipe pae
        /////////////////////////////////////////////////////////////////////////////        

        private void chk_RM_Checked(object sender, RoutedEventArgs e)
        {
            // Same flow as chk_LR_Checked, for finger 8.
            right_middle_enrolled.Visibility = Visibility.Visible;
            if (isenrolledfinghighlighted == true)
            {
                if (!bnoenroll)
                {
                    if (FingerSelectionView.selectedfingerforenrollment != 0)
                    {
                        uncheckprevselectfinger(FingerSelectionView.selectedfingerforenrollment);
                    }

                    FingerSelectionView.selectedfingerforenrollment = 8;
                }
            }
            bnoenroll = false;

            if (!RM)
            {
                PageNavigation();
            }
        }


        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_RM_Intermediate 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_RM - event handler to handle middle finger intermediate status
        //             confirmation message pops up for removing the finger
        //
        // Implementation notes : ConfirmRemove confirmation for removing finger
        //                        NumberofSensors- used to get the sensor availability
        //                        Functions.DeleteTemplate - to delete the template        
        /////////////////////////////////////////////////////////////////////////////        
        private void chk_RM_Intermediate(object sender, RoutedEventArgs e)
        {
            int sensorAvailability = 0;

            sensorAvailability = winbioclasses.Functions.NumberofSensors();

            if (sensorAvailability > 0)
            {

                // DeleteTemplate(8) runs only after confirmation. On refusal or failure the box is
                // re-checked under bnoenroll.
                if (ConfirmRemove() &&
                    winbioclasses.Functions.DeleteTemplate(8) == 0)
                {
                    chk_RM.IsChecked = false;
                    RM = false;

                    if (Functions.delete_template == true)
                    {
                        LoadPasswordWindow();
                    }
                }
                else
                {
                    bnoenroll = true;
                    chk_RM.IsChecked = true;
                }
            }

            else
            {
                bnoenroll = true;
                chk_RM.IsChecked = true;

                if (MessageBoxUtils.WPFMessageBoxWindow.isDisplayed == false)
                {
                    _result =
                        MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, FPManager.Resources.Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }
            }
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_RR_Checked 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_RR - event handler to handle ring finger checked status
        //             right_ring_enrolled circle should be available if the enrolled is true
        //
        // Implementation notes : PageNavigation() can allow the page will naviate to fingerswipe pae
        /////////////////////////////////////////////////////////////////////////////

        private void chk_RR_Checked(object sender, RoutedEventArgs e)
        {
            // Same flow as chk_LR_Checked, for finger 9.
            right_ring_enrolled.Visibility = Visibility.Visible;
            if (isenrolledfinghighlighted == true)
            {
                if (!bnoenroll)
                {
                    if (FingerSelectionView.selectedfingerforenrollment != 0)
                    {
                        uncheckprevselectfinger(FingerSelectionView.selectedfingerforenrollment);
                    }

                    FingerSelectionView.selectedfingerforenrollment = 9;
                }
            }
            bnoenroll = false;

            if (!RR)
            {
                PageNavigation();
            }

        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_RR_Intermediate 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_RR - event handler to handle ring finger intermediate status
        //             confirmation message pops up for removing the finger
        //
        // Implementation notes : ConfirmRemove confirmation for removing finger
        //                        NumberofSensors- used to get the sensor availability
        //                        Functions.DeleteTemplate - to delete the template  
        /////////////////////////////////////////////////////////////////////////////

        private void chk_RR_Intermediate(object sender, RoutedEventArgs e)
        {
            int sensorAvailability = 0;

            sensorAvailability = winbioclasses.Functions.NumberofSensors();

            if (sensorAvailability > 0)
            {
                // DeleteTemplate(9) runs only after confirmation. A return of 0 clears RR so the
                // finger can be enrolled again.
                if (ConfirmRemove() &&
                    winbioclasses.Functions.DeleteTemplate(9) == 0)
                {
                    chk_RR.IsChecked = false;
                    RR = false;

                    if (Functions.delete_template == true)
                    {
                        LoadPasswordWindow();
                    }

                }
                else
                {
                    bnoenroll = true;
                    chk_RR.IsChecked = true;
                }

            }

            else
            {
                bnoenroll = true;
                chk_RR.IsChecked = true;

                if (MessageBoxUtils.WPFMessageBoxWindow.isDisplayed == false)
                {
                    _result =
                        MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, FPManager.Resources.Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }
            }
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_RR_Unchecked 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_RR - event handler to handle ring finger unchecked status
        //             right_ring_enrolled circle should be invisible if the enrolled is true
        /////////////////////////////////////////////////////////////////////////////        

        private void chk_RR_Unchecked(object sender, RoutedEventArgs e)
        {
            right_ring_enrolled.Visibility = Visibility.Hidden;
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_RL_Unchecked 
        //
        // Parameters:  sender - checkbox
        //              e - routed event
        // Return value : no
        // Function : chk_RL - event handler to handle pinky finger unchecked status
        //             right_pinky_enrolled circle should be invisible if the enrolled is true
        /////////////////////////////////////////////////////////////////////////////

        private void chk_RL_Unchecked(object sender, RoutedEventArgs e)
        {
            right_pinky_enrolled.Visibility = Visibility.Hidden;
        }
        
        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_RL_Checked 
        //
        // Parameters: sender - checkbox 
        // Parameters : e - routed argument 
        // Return value : NA 
        // Function : chk_RL -This function is executed when checked event is executed
        // 
        // 
        // Implementation notes : PageNavigation() can allow the page will naviate to fingerswipe pae
        //                        and will inform the user to swipe the pinky finger
        /////////////////////////////////////////////////////////////////////////////
        private void chk_RL_Checked(object sender, RoutedEventArgs e)
        {
            // Same flow as chk_LR_Checked, for finger number maxFingers, 10.
            right_pinky_enrolled.Visibility = Visibility.Visible;
            if (isenrolledfinghighlighted == true)
            {
                if (!bnoenroll)
                {
                    if (FingerSelectionView.selectedfingerforenrollment != 0)
                    {
                        uncheckprevselectfinger(FingerSelectionView.selectedfingerforenrollment);
                    }

                    FingerSelectionView.selectedfingerforenrollment = maxFingers;
                }
            }
            bnoenroll = false;

            if (!RL)
            {
                PageNavigation();
            }
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: chk_RL_Intermediate 
        // 
        // Parameters : sender - checkbox 
        // Parameters : e - routed argument 
        // Return value : NA 
        // Function : chk_RL - This function is executed when indeterminate event is executed
        // 
        // 
        // Implementation notes : ConfirmRemove confirmation for removing finger
        //                        NumberofSensors- used to get the sensor availability
        //                        Functions.DeleteTemplate - to delete the template 
        /////////////////////////////////////////////////////////////////////////////
        private void chk_RL_Intermediate(object sender, RoutedEventArgs e)
        {
            int sensorAvailability = 0;

            sensorAvailability = winbioclasses.Functions.NumberofSensors();

            if (sensorAvailability > 0)
            {
                // maxFingers is 10 here, the right little finger's number in DeleteTemplate.
                if (ConfirmRemove() &&
                    winbioclasses.Functions.DeleteTemplate(maxFingers) == 0)
                {
                    chk_RL.IsChecked = false;
                    RL = false;

                    if (Functions.delete_template == true)
                    {
                        LoadPasswordWindow();
                    }

                }
                else
                {
                    bnoenroll = true;
                    chk_RL.IsChecked = true;
                }
            }
            else
            {
                bnoenroll = true;
                chk_RL.IsChecked = true;

                if (MessageBoxUtils.WPFMessageBoxWindow.isDisplayed == false)
                {
                    _result =
                        MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, 
                        FPManager.Resources.Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
                    MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
                }
            }
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: PageNavigation 
        // 
        // Parameters:  none
        // Return value : none 
        // Function : PageNavigation - allow to navigate to fingerswipe/mousefingerenroll page 
        // based on the user choice of finger enrollment.
        // Implementation notes : none 
        /////////////////////////////////////////////////////////////////////////////        
        private void PageNavigation()
        {
            // Raises the wizard Back button's Click through its automation peer, as a real click
            // would, so Back's own handling picks the next page. Window_Loaded enables Back,
            // because Invoke on a disabled button throws.
            ButtonAutomationPeer backButtonAutomationPeer = new ButtonAutomationPeer(ValidityFMAWizardView.gbtnBack);
            // ButtonAutomationPeer supports the Invoke pattern, so the cast does not give null.
            IInvokeProvider invokeProv = backButtonAutomationPeer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
            invokeProv.Invoke();
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: exit_Click 
        //
        // Parameters:  sender - Exit_btn
        //              e - routed event
        // Return value : none
        // Function : exit_Click - This function is used to exit from the session
        /////////////////////////////////////////////////////////////////////////////        

        private void exit_Click(object sender, RoutedEventArgs e)
        {
            // The count is read fresh. With zero or two or more fingers the window closes at once.
            // With exactly one the user is asked first, and No keeps it open.
            int fingerCount = 0;
            winbioclasses.Functions.ListEnrolledFingers(ref fingerCount);

            //With only one enrolled finger, the user confirms before the application is closed.
            if (fingerCount == 1)
            {
                MessageBoxResult result =
                           MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow,
                           Strings.Str_SecondEnrollWarning,
                           Strings.ValidityWizardDialog_Title, MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.Yes);

                MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;

                if (result == MessageBoxResult.Yes)
                {
                    Application.Current.MainWindow.Close();
                }
            }
            else
            {
                Application.Current.MainWindow.Close();
            }           
        }
        /// <summary>
        /// Runs on GotFocus for every checkbox through the style's EventSetter. It stores the box's
        /// Tag as the selected finger, which UserControl_KeyDown then acts on.
        /// </summary>
        private void FocusCapture(object sender, RoutedEventArgs e)
        {
            CheckBox fingerhover = sender as CheckBox;
            // The finger's focus image stands in for the default focus rectangle.
            fingerhover.FocusVisualStyle = null;
            // Tag is compared as text. A tag outside "1" to "10" leaves the images and the
            // selection unchanged.
            string fingername = fingerhover.Tag.ToString();
            switch (fingername)
            {
                case "1":
                    left_pinky_focus.Visibility = Visibility.Visible;
                    selectedfingerforenrollment = 1;
                    break;
                case "2":
                    left_ring_focus.Visibility = Visibility.Visible;
                    selectedfingerforenrollment = 2;
                    break;
                case "3":
                    left_middle_focus.Visibility = Visibility.Visible;
                    selectedfingerforenrollment = 3;
                    break;
                case "4":
                    left_index_focus.Visibility = Visibility.Visible;
                    selectedfingerforenrollment = 4;
                    break;
                case "5":
                    left_thumb_focus.Visibility = Visibility.Visible;
                    selectedfingerforenrollment = 5;
                    break;
                case "6":
                    right_thumb_focus.Visibility = Visibility.Visible;
                    selectedfingerforenrollment = 6;
                    break;
                case "7":
                    right_index_focus.Visibility = Visibility.Visible;
                    selectedfingerforenrollment = 7;
                    break;
                case "8":
                    right_middle_focus.Visibility = Visibility.Visible;
                    selectedfingerforenrollment = 8;
                    break;
                case "9":
                    right_ring_focus.Visibility = Visibility.Visible;
                    selectedfingerforenrollment = 9;
                    break;
                case "10":
                    right_pinky_focus.Visibility = Visibility.Visible;
                    selectedfingerforenrollment = maxFingers;
                    break;

                default:
                    break;
            }
        }
        private void FocusLost(object sender, RoutedEventArgs e)
        {
            CheckBox fingerhover = sender as CheckBox;
            string fingername = fingerhover.Tag.ToString();
            // The selection is handed to FingerSwipeView.selectedfinger before it is cleared.
            // Reversing these two lines would always pass on 0. Until another box gets focus the
            // selection stays 0 and Return is ignored.
            FingerSwipeView.selectedfinger = FingerSelectionView.selectedfingerforenrollment;
            selectedfingerforenrollment = 0;
            switch (fingername)
            {
                case "1":
                    left_pinky_focus.Visibility = Visibility.Hidden;
                    break;
                case "2":
                    left_ring_focus.Visibility = Visibility.Hidden;
                    break;
                case "3":
                    left_middle_focus.Visibility = Visibility.Hidden;
                    break;
                case "4":
                    left_index_focus.Visibility = Visibility.Hidden;
                    break;
                case "5":
                    left_thumb_focus.Visibility = Visibility.Hidden;
                    break;
                case "6":
                    right_thumb_focus.Visibility = Visibility.Hidden;
                    break;
                case "7":
                    right_index_focus.Visibility = Visibility.Hidden;
                    break;
                case "8":
                    right_middle_focus.Visibility = Visibility.Hidden;
                    break;
                case "9":
                    right_ring_focus.Visibility = Visibility.Hidden;
                    break;
                case "10":
                    right_pinky_focus.Visibility = Visibility.Hidden;
                    break;
                default:
                    break;
            }
        }

        private void OnMouseEnter(object sender, RoutedEventArgs e)
        {
            CheckBox fingerhover = sender as CheckBox;
            // Tag must be numeric, or Convert.ToInt32 throws FormatException. For example, Tag "7"
            // shows fingerInfoList[7].m_hoverImage, the right index.
            int fingerpos = Convert.ToInt32(fingerhover.Tag.ToString());
            // Keeps the index within 1 to maxFingers, the entries tied to a checkbox.
            if (fingerpos > 0 && fingerpos <= maxFingers)
            {
                fingerInfoList[fingerpos].m_hoverImage.Visibility = Visibility.Visible;
            }
        }

        private void OnMouseLeave(object sender, RoutedEventArgs e)
        {
            CheckBox fingerhover = sender as CheckBox;
            int fingerpos = Convert.ToInt32(fingerhover.Tag.ToString());
       
            // Same range check as OnMouseEnter, so the hover image set there is the one hidden
            // here.
            if (fingerpos > 0 && fingerpos <= maxFingers)
            {
                fingerInfoList[fingerpos].m_hoverImage.Visibility = Visibility.Hidden;
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            isViewLoaded = false;
            // The session is cancelled first so that any pending operation on it ends, and only
            // then closed. Zeroing the handle stops ThreadWorker_RunWorkerCompleted from closing
            // it a second time.
            if (hSession != IntPtr.Zero)
            {
                winbioclasses.WinBioAPIS.WinBioCancel(hSession);
                winbioclasses.WinBioAPIS.WinBioCloseSession(hSession);
                hSession = IntPtr.Zero;
            }

            // Window_Loaded sets this to "FingerSelection", and it is cleared whenever the view
            // unloads.
            ValidityFMAWizard.pageControl = String.Empty;
        }

        /// <summary>
        /// ValidityFMAPasswordView.isEnrolled is cleared before the Back invoke, so it is already false when
        /// the next page is chosen.
        /// </summary>
        private void LoadPasswordWindow()
        {
            ValidityFMAPasswordView.isEnrolled = false;
            PageNavigation();
        }

        /// <summary>
        /// Return acts on the selected finger like a click. A checked (enrolled) box moves to
        /// indeterminate and starts removal. An unchecked or indeterminate box is checked, which
        /// starts enrollment for an unenrolled finger. Nothing happens while the selection is 0.
        /// </summary>
        void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && FingerSelectionView.selectedfingerforenrollment != 0)
            {
                switch (FingerSelectionView.selectedfingerforenrollment)
                {
                    case 1:
                        if (chk_LL.IsChecked == true)
                        {
                            chk_LL.IsChecked = null;
                        }
                        else
                        {
                            chk_LL.IsChecked = true;
                        }
                        break;
                    case 2:
                        if (chk_LR.IsChecked == true)
                        {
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
                            chk_LM.IsChecked = null;
                        }
                        else
                        {
                            chk_LM.IsChecked = true;
                        }
                        break;
                    case 4:
                        if (chk_LI.IsChecked == true)
                        {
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
                            chk_RI.IsChecked = null;
                        }
                        else
                        {
                            chk_RI.IsChecked = true;
                        }
                        break;
                    case 8:
                        if (chk_RM.IsChecked == true)
                        {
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

        #region THREADING

        //////////////////////////////////////////////////////////////////////////// 
        // Name: ThreadWorker_DoWork 
        //
        // Parameters:  sender - BackgroundWorker 
        //              e - DoWork Event Argument  
        // Return value : none 
        // Function : ThreadWorker_DoWork - keeps a session open while the view is loaded and
        // identifies each finger swiped on the sensor among the user's enrolled fingers
        // 
        // Implementation notes : a matched finger's highlight and the status text show until its
        // FingerInfo timer ticks; a failed match uses entry 0, which has no highlight of its own.
        // UserControl_Unloaded cancels and closes the session, which ends the loop.
        ///////////////////////////////////////////////////////////////////////////// 
        void ThreadWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            IntPtr session = IntPtr.Zero;
            uint hResult = winbioclasses.WinBioAPIS.WinBioOpenSession(WINBIO_BIOMETRIC_TYPE.WINBIO_TYPE_FINGERPRINT,
                WINBIO_POOL_TYPE.WINBIO_POOL_SYSTEM, WINBIO_SESSION_FLAGS.WINBIO_FLAG_DEFAULT, IntPtr.Zero, 0, IntPtr.Zero, ref session);

            if (hResult != 0)
            {
                // Without a session fingers are still added and removed, only not identified.
                string failText = (hResult == 0x80098032) ? Strings.Str_Biometrics_Off : Strings.Str_SensornotConnected;
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new SimpleDelegate(delegate()
                {
                    finger_verify_status.Text = failText;
                }));
                return;
            }
            hSession = session;
            // Only the signed-in user's own fingers count as a match.
            SecurityIdentifier user;
            using (WindowsIdentity current = WindowsIdentity.GetCurrent())
                user = current.User;

            // A newer view, or the unload, replaces or clears hSession; this loop then ends.
            while (isViewLoaded && !worker.CancellationPending && hSession == session)
            {
                // Functions holds the lock while it reads or changes the store; identification
                // waits until it is done.
                if (sessionLock)
                {
                    System.Threading.Thread.Sleep(100);
                    continue;
                }

                uint unitId = 0;
                WINBIO_IDENTITY identity = new WINBIO_IDENTITY();
                WINBIO_BIOMETRIC_SUBTYPE subfactor = WINBIO_BIOMETRIC_SUBTYPE.WINBIO_SUBTYPE_NO_INFORMATION;
                WINBIO_REJECT_DETAIL reject = WINBIO_REJECT_DETAIL.WINBIO_FP_SUCCESS;

                // Blocks until a finger is swiped or the session is cancelled.
                hResult = winbioclasses.WinBioAPIS.WinBioIdentify(session, ref unitId, ref identity, ref subfactor, ref reject);

                // The view unloaded, or a newer one took over, while the call waited.
                if (hSession != session)
                {
                    break;
                }

                FingerInfo finger = null;
                string status;
                if (hResult == 0 && identity.Type == WINBIO_IDENTITY_TYPE.WINBIO_ID_TYPE_SID &&
                    new SecurityIdentifier(identity.AccountSid, 0) == user)
                {
                    for (int i = 1; i <= maxFingers; i++)
                    {
                        if (Functions.DetermineSubfactor(i) == subfactor)
                        {
                            finger = fingerInfoList[i];
                        }
                    }
                    status = Strings.Str_VerifySuccess;
                }
                else if (hResult == 0 || hResult == WINBIO_E_UNKNOWN_ID)
                {
                    // Another user's finger, or no enrolled finger at all.
                    status = Functions.isTouchSensor ? Strings.Str_VerifyFailed_touch : Strings.Str_VerifyFailed;
                }
                else if (hResult == WINBIO_E_BAD_CAPTURE)
                {
                    status = Functions.isTouchSensor ? Strings.Str_VerifyBadSwipe_touch : Strings.Str_VerifyBadSwipe;
                }
                else if (hResult == WINBIO_E_CANCELED)
                {
                    // Cancelled for work on the store, which holds sessionLock.
                    continue;
                }
                else
                {
                    // The sensor went away or the store cannot be read: the user is told once.
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new SimpleDelegate(ShowEnumBiometricFailMessage));
                    break;
                }

                if (finger == null)
                {
                    finger = fingerInfoList[0];
                }
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new SimpleDelegate(delegate()
                {
                    if (finger.m_fingerNum != 0)
                        finger.m_highlightImage.Visibility = Visibility.Visible;
                    finger_verify_status.Text = status;
                    finger.m_verifyTimer.Stop();
                    finger.m_verifyTimer.Start();
                }));
            }
        }

        //////////////////////////////////////////////////////////////////////////// 
        // Name: ThreadWorker_RunWorkerCompleted 
        //
        // Parameters:  sender - BackgroundWorker 
        //              e - RunWorkerCompleted Event Argument  
        // Return value : none 
        // Function : ThreadWorker_RunWorkerCompleted - trapping the worker cancel process and cancel 
        // the session on cancel
        // 
        // Implementation notes : none 
        ///////////////////////////////////////////////////////////////////////////// 
        void ThreadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // If Running worker is cancelled,closing the session
            if (hSession != IntPtr.Zero)
            {
                // Runs on the thread that started the worker, after the run ends, cancelled or
                // not. The handle is zeroed after closing so UserControl_Unloaded does not close
                // it twice.
                winbioclasses.WinBioAPIS.WinBioCloseSession(hSession);
                hSession = IntPtr.Zero;
            }
        }

        void ShowEnumBiometricFailMessage()
        {
            // Shown only when no other message box is up. isDisplayed is reset once the user
            // closes this one.
            if (MessageBoxUtils.WPFMessageBoxWindow.isDisplayed == false)
            {
                _result =
                MessageBoxUtils.WPFMessageBox.Show(
                    System.Windows.Application.Current.MainWindow,
                    FPManager.Resources.Strings.Str_EnumBiometricFail,
                    ValidityFMAWizard.appTitle, MessageBoxButton.OK,
                    MessageBoxImage.Exclamation, MessageBoxResult.OK);
                MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
            }
        }

        #endregion
    }
}
