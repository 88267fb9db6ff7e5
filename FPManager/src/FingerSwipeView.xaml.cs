/*
 * Runs the fingerprint enrollment page of a wizard on top of the Windows Biometric Framework. The
 * constructor settles the enrollment style and loads the prompt, success and error image sets. The
 * Loaded handler then starts a BackgroundWorker whose DoWork opens a WinBio session, begins
 * enrollment for the selected finger and loops over WinBioEnrollCapture until a sample completes
 * enrollment or a failure ends the loop. The worker thread may not touch WPF controls, so it sends
 * every visual change through Dispatcher.BeginInvoke or through ReportProgress, whose handler
 * turns status codes into text and otherwise redraws the progress bar. When DoWork returns,
 * RunWorkerCompleted reads static flags such as enrolled, duplicatefinger and cancelEnroll, shows
 * the outcome dialog and advances the wizard by invoking its Next button.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.ComponentModel;
using System.Threading;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using FPManager.ViewModel;
using FPManager.Resources;
using MessageBoxUtils;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using Microsoft.Win32;
using winbiowrapper.Types;
using winbioclasses;


namespace FPManager.View
{
    /// <summary>
    /// Interaction logic for FingerSwipeView.xaml
    /// </summary>
    public partial class FingerSwipeView : UserControl
    {
        
        /// <summary>
        /// Created in the constructor and set as the DataContext for the XAML bindings.
        /// </summary>
        private readonly FMAViewModel _FMAViewModel;        
        /// <summary>
        /// WinBio session handle shared by the whole class. BackgroundWorker_DoWork opens it, the
        /// capture loop, GetFingerStateNoLock and GetFingerStateOld use it, and DoWork closes it
        /// and sets it back to IntPtr.Zero when done. Because it is static, all instances share one
        /// handle.
        /// </summary>
        public static IntPtr hSession = IntPtr.Zero;
        /// <summary>
        /// Set true only after WinBioEnrollCommit succeeds. The constructor resets it, and
        /// RunWorkerCompleted uses it to choose the success dialog.
        /// </summary>
        public static bool enrolled = false;
        /// <summary>
        /// Goes up by one on each successful commit and is never reset in this class. When it
        /// equals 1, the ENROLLSUCCESS progress case sets firstEnrollment.
        /// </summary>
        public static int enrolledfingers = 0;
        /// <summary>
        /// Set when the commit returns the already-enrolled result; DoWork resets it at the start
        /// of each run.
        /// </summary>
        public static bool duplicatefinger = false;
        /// <summary>
        /// Set by the ENROLLSUCCESS progress case only when enrolledfingers is exactly 1.
        /// </summary>
        public static bool firstEnrollment = false;
        public static string sessionstate = string.Empty;

        /// <summary>
        /// Image numbers that LoadImageLists tries run from 0 to iMaxSwipes - 1; this is also the
        /// default number of expected samples.
        /// </summary>
        public static int iMaxSwipes = 24;
        /// <summary>
        /// Denominator for the progress bar width and for NonGuided image scaling. It starts at 24
        /// because static initializers run in textual order, and SetupForSensorType lowers it to 5
        /// for swipe sensors.
        /// </summary>
        public static int iMaxExpectedSwipes = iMaxSwipes;
        /// <summary>
        /// Counts every capture attempt, good or bad. The constructor resets it, and the capture
        /// loop uses it to tell a failure within the first five captures from a later one.
        /// </summary>
        public static int swipecount = 0;
        /// <summary>
        /// Step by which GetImageIndex and HandleEnrollErrors move back once an index runs past the
        /// end of an image list, so the last three images repeat.
        /// </summary>
        private int imageIndexAdjustmentAmount = 3;
        private bool bNewTemplate;
        private EnrollState enrollState = EnrollState.WaitingForFirstTouch;
        /// <summary>
        /// Starts as Unknown; GetRegistySettings replaces Unknown with NonGuided or Guided2 in
        /// every case.
        /// </summary>
        private EnrollStyle enrollStyle = EnrollStyle.Unknown;
        private string enrollStyleRegKey = "EnrollStyle";

        public static bool cancelEnroll = false;
        public static int selectedfinger = 0;

        /// <summary>
        /// Accepted samples so far. The worker writes it and drawProgressBar reads it on the UI
        /// thread. When enrollment completes it is forced to iMaxExpectedSwipes so the bar shows
        /// full.
        /// </summary>
        public int goodswipes = 0;
        /// <summary>
        /// Rejected captures since the last accepted one; each good sample resets it to 0.
        /// </summary>
        public int errorCount = 0;
        /// <summary>
        /// Negative offset that the progress bar code builds up in steps of 2, keeping the bar
        /// inside its border when more samples arrive than expected.
        /// </summary>
        public int progressAdjustment = 0;
        /// <summary>
        /// Negative offset that GetImageIndex builds up in steps of imageIndexAdjustmentAmount once
        /// the raw index reaches the image count.
        /// </summary>
        public int imageIndexAdjustment = 0;
        /// <summary>
        /// Set by the capture loop when the sensor is gone, or when capture fails within the first
        /// five attempts. It stops RunWorkerCompleted from showing the failure dialog and from
        /// advancing.
        /// </summary>
        private bool noSensorconnected = false;
        private bool toCommit = false;
        private Storyboard guided2TopStoryboard;
        private Storyboard guided2MiddleStoryboard;
        private Storyboard guided2BottomStoryboard;
        private List<BitmapImage> enrollPromptImages;
        private List<BitmapImage> enrollSuccessImages;
        private List<BitmapImage> enrollErrorImages;
        /// <summary>
        /// Starts at -1 so that an error before any good sample uses error image 0, because
        /// HandleEnrollErrors adds 1.
        /// </summary>
        private int enrollSuccessImageIndex = -1;
        private int enrollErrorImageIndex;
        private int enrollPromptImageIndex;
        private string beginCapturePrompt;
        private string continueCapturePrompt;
        private string badCaptureStatus;
        private string poorQualityStatus;
        /// <summary>
        /// Set by WaitForLiftWorker_DoWork once WinBioLocateSensor returns on the lift session.
        /// </summary>
        public bool bFingerOnSensor = false;

        /// <summary>
        /// Drives the capture loop. It is static and replaced in every new instance's constructor,
        /// so it refers to the most recently created view.
        /// </summary>
        public static BackgroundWorker m_BackgroundWorker;
        public static BackgroundWorker m_WaitForLiftWorker;
        private IntPtr hWaitForLiftSession = IntPtr.Zero;
        private SolidColorBrush fpBackBrush;
        private MessageBoxResult _result = MessageBoxResult.OK;

        /// <summary>
        /// Parameterless delegate that wraps the anonymous methods passed to
        /// Dispatcher.BeginInvoke, which needs a concrete delegate type.
        /// </summary>
        public delegate void SimpleDelegate();

        private enum EnrollState
        {
            Unknown = 0,
            WaitingForFirstTouch = 1,
            WaitingForTouch = 2,
            WaitingForImage = 3,
            WaitingForLift = 4,
            Completed = 5,
            Error = 6
        };

        /// <summary>
        /// Chooses the image set, prompt text, background and animation. Only NonGuided and Guided2
        /// have dedicated branches; Guided1 and Unknown get the generic images, the dark blue
        /// background and no animation.
        /// </summary>
        private enum EnrollStyle
        {
            Unknown = 0,
            NonGuided = 1,
            Guided1 = 2,
            Guided2 = 3
        };
        
        public FingerSwipeView()
        {
            InitializeComponent();
            // Order matters here: GetRegistySettings must run before SetupForSensorType and
            // LoadImageLists, because both read enrollStyle to pick strings and image file names.
            GetRegistySettings();
            _FMAViewModel = new FMAViewModel();
            DataContext = _FMAViewModel;

            // ProgressChanged and RunWorkerCompleted run on the thread that calls RunWorkerAsync,
            // which is the UI thread in UserControl_Loaded. That is why those handlers can set
            // controls directly while DoWork cannot.
            m_BackgroundWorker = new BackgroundWorker();
            m_BackgroundWorker.WorkerReportsProgress = true;
            m_BackgroundWorker.WorkerSupportsCancellation = true;
            m_BackgroundWorker.DoWork += new DoWorkEventHandler(BackgroundWorker_DoWork);
            m_BackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(BackgroundWorker_ProgressChanged);
            m_BackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker_RunWorkerCompleted);

            m_WaitForLiftWorker = new BackgroundWorker();
            m_WaitForLiftWorker.WorkerReportsProgress = false;
            m_WaitForLiftWorker.WorkerSupportsCancellation = true;
            m_WaitForLiftWorker.DoWork += new DoWorkEventHandler(WaitForLiftWorker_DoWork);
            m_WaitForLiftWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WaitForLiftWorker_RunWorkerCompleted);

            // Resets the shared static state for a new attempt and takes the finger chosen on the
            // selection page. DoWork reads that selection again and overrides this value only when
            // the selection is non-zero.
            FingerSwipeView.sessionstate = "FingerSwipeView";
            FingerSwipeView.enrolled = false;
            FingerSwipeView.swipecount = 0;
            FingerSwipeView.selectedfinger = FingerSelectionView.selectedfingerforenrollment;
            // Makes the wizard's Back button the default, so pressing Enter triggers Back while
            // this page is shown.
            ValidityFMAWizardView.gbtnBack.IsDefault = true;
            Functions.NumberofSensors();

            SetupForSensorType();
            LoadImageLists();
        }

        /// <summary>
        /// Reads the enrollment style from the wizard's registry subkey, then replaces it when it
        /// is Unknown or the sensor is not a touch sensor.
        /// </summary>
        private void GetRegistySettings()
        {
            RegistryKey basekey = ValidityFMAWizard.baseRegistryKey;
            RegistryKey subkey = null;

            try
            {
                subkey = basekey.OpenSubKey(ValidityFMAWizard.fmaSubKey);
                if (subkey != null)
                {
                    // This cast unboxes the stored value, so it needs an integer (DWORD) value. A
                    // missing or non-integer value throws, the exception is logged, and
                    // enrollStyle stays Unknown for the fallback below.
                    enrollStyle = (EnrollStyle)subkey.GetValue(enrollStyleRegKey);
                }
            }
            catch(Exception exp)
            {
                Win32.OutputDebugString("Exception Reading Rgistry: " + exp.Message);
            }
            finally
            {
                // Closed in finally so the key handle is released even when the read throws.
                if (subkey != null)
                    subkey.Close();
            }

            // The stored style applies only to touch sensors. Swipe sensors, and an Unknown style,
            // fall back to Guided2 or NonGuided according to Functions.UseGuidedEnrollment. A
            // stored Guided1 on a touch sensor is kept.
            if (enrollStyle == EnrollStyle.Unknown || !Functions.isTouchSensor)
            {
                if (Functions.UseGuidedEnrollment())
                {
                    enrollStyle = EnrollStyle.Guided2;
                }
                else
                    enrollStyle = EnrollStyle.NonGuided;
            }
        }

        private void LoadImageLists()
        {
            enrollPromptImages = new List<BitmapImage>();
            enrollSuccessImages = new List<BitmapImage>();
            enrollErrorImages = new List<BitmapImage>();

            // Theme infix for the file names. Guided2 with x = 5 gives enrollPromptGuided2_5.png,
            // and NonGuided gives enrollPromptNonGuided5.png. Other styles use bare names such as
            // enrollPrompt5.png.
            string themeCat = "";
            string imagePath = "";
            if (enrollStyle == EnrollStyle.NonGuided)
            {
                themeCat = "NonGuided";
            }
            else if (enrollStyle == EnrollStyle.Guided2)
            {
                themeCat = "Guided2_";
            }

            // Tries numbers 0 to 23 for each of the three sets independently. Each list keeps only
            // the images that loaded, in order, so a gap shifts later images down. That is why
            // later indexing is bounded by each list's Count rather than by iMaxSwipes.
            for (int x = 0; x < iMaxSwipes; x++)
            {
                try
                {
                    imagePath = @"pack://application:,,,/FPManager;component/View/Resources/Images/enrollPrompt" + themeCat + x + ".png";
                    BitmapImage enroll = new BitmapImage(new Uri(imagePath));
                    enrollPromptImages.Add(enroll);
                }
                catch (Exception)
                {
                    //If we fail to load an image, that's fine.  We'll reuse images on display
                }

                try
                {
                    imagePath = @"pack://application:,,,/FPManager;component/View/Resources/Images/enrollSuccess" + themeCat + x + ".png";
                    BitmapImage success = new BitmapImage(new Uri(imagePath));
                    enrollSuccessImages.Add(success);
                }
                catch (Exception)
                {
                    //If we fail to load an image, that's fine.  We'll reuse images on display
                }

                try
                {
                    imagePath = @"pack://application:,,,/FPManager;component/View/Resources/Images/enrollError" + themeCat + x + ".png";
                    BitmapImage error = new BitmapImage(new Uri(imagePath));
                    enrollErrorImages.Add(error);
                }
                catch (Exception)
                {
                    //If we fail to load an image, that's fine.  We'll reuse images on display
                }
            }
        }
        /// <summary>
        /// Picks the prompt and status strings from the sensor type and the style. Touch sensors
        /// use the same text for bad and poor captures and leave iMaxExpectedSwipes unchanged;
        /// swipe sensors set it to 5.
        /// </summary>
        private void SetupForSensorType()
        {
            if (Functions.isTouchSensor)
            {
                if (enrollStyle == EnrollStyle.NonGuided)
                {
                    beginCapturePrompt = Strings.Str_PlaceFinger;
                    continueCapturePrompt = Strings.Str_LiftAndPlaceFinger;
                    badCaptureStatus = Strings.Str_BadTouch;
                    poorQualityStatus = Strings.Str_BadTouch;
                }
                else
                {
                    beginCapturePrompt = Strings.Str_PlaceFingerArea;
                    continueCapturePrompt = Strings.Str_LiftAndPlaceFingerArea;
                    badCaptureStatus = Strings.Str_BadTouchGuided;
                    poorQualityStatus = Strings.Str_BadTouchGuided;
                }
            }
            else
            {
                beginCapturePrompt = Strings.Str_WaitingForSwipe;
                continueCapturePrompt = Strings.Str_WaitingForSwipeAgain;
                badCaptureStatus = Strings.Str_BadSwipe;
                poorQualityStatus = Strings.Str_PoorQualitySwipe;
                iMaxExpectedSwipes = 5;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            guided2TopStoryboard = (Storyboard)this.Resources["Guided2TopStoryboard"];
            guided2MiddleStoryboard = (Storyboard)this.Resources["Guided2MiddleStoryboard"];
            guided2BottomStoryboard = (Storyboard)this.Resources["Guided2BottomStoryboard"];

            // Clears the cancel flag so a cancellation from an earlier attempt does not suppress
            // this attempt's dialogs and navigation.
            cancelEnroll = false;
            ValidityFMAWizard.b_isSuspend = false;
            ValidityFMAWizardView.gTitleText.Text = Strings.Str_EnrollFingerprint;
            enroll_prompt.Text = beginCapturePrompt;

            fpBackBrush = new SolidColorBrush();

            // Background behind the fingerprint image. NonGuided gets dark grey. Guided2 gets a
            // transparent background, a fixed 179 by 309 grid and the standard background image.
            // Every other style gets dark blue.
            if (enrollStyle == EnrollStyle.NonGuided)
            {
                fpBackBrush.Color = System.Windows.Media.Color.FromRgb(50, 50, 50);
            }
            else if (enrollStyle == EnrollStyle.Guided2)
            {
                fp_grid.Width = 179;
                fp_grid.Height = 309;

                fpBackBrush = Brushes.Transparent;

                background_img.Visibility = System.Windows.Visibility.Visible; //Standard background image for guided2 enrollment
            }
            else
            {
                fpBackBrush.Color = System.Windows.Media.Color.FromRgb(10, 22, 28);
            }
            fp_grid.Background = fpBackBrush;
            // The subfactor's byte value picks the Enrolling image; for example, subfactor 2 loads
            // Enrolling2.png.
            int currentfinger = Convert.ToByte(Functions.DetermineSubfactor(selectedfinger));
            CurrentlyEnrollling.Source = new BitmapImage(new Uri("pack://application:,,,/FPManager;component/View/Resources/Images/Enrolling" + currentfinger + ".png"));

            Functions.ConfigLED(Functions.HP_SENSOR_LED_STATE_ACTIVE);
            ValidityFMAWizard.pageControl = "Enrollment";

            // Started last, after the prompt and background are set, because DoWork immediately
            // posts images and text to these controls.
            m_BackgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Maps a sample count to an image index. NonGuided scales the count across the list: with
        /// 24 images and 5 expected swipes, count 3 gives 3 * 24 / 5 = 14 in integer division, and
        /// with 24 expected the index equals the count. Other styles use the count directly. Both
        /// add imageIndexAdjustment.
        /// </summary>
        private int GetImageIndex(int curIndex, int maxImages)
        {
            int imageIndex;
            if (enrollStyle == EnrollStyle.NonGuided)
                imageIndex = (curIndex * maxImages) / iMaxExpectedSwipes + imageIndexAdjustment;
            else
                imageIndex = curIndex + imageIndexAdjustment;

            // Past the end, the index steps back by imageIndexAdjustmentAmount and the offset is
            // kept. With 24 images, count 24 gives 21 and an adjustment of -3. Counts 25 and 26
            // give 22 and 23, and count 27 reaches 24 again, giving 21 with -6, so the last three
            // images cycle. Only one step back is taken per call.
            if (imageIndex >= maxImages)
            {
                imageIndexAdjustment -= imageIndexAdjustmentAmount;
                imageIndex -= imageIndexAdjustmentAmount;
            }

            return imageIndex;
        }

        /// <summary>
        /// Only Guided2 shows an animation, and the index modulo 3 picks the region. Index 7 gives
        /// 1 and the middle animation; any multiple of 3 gives the top one. Other styles leave the
        /// animations unchanged.
        /// </summary>
        private void DisplayEnrollAnimation(int curIndex)
        {
            if (enrollStyle == EnrollStyle.Guided2)
            {
            HideEnrollAnimation();
            curIndex = curIndex % 3;
        if (curIndex == 1)
                {
                    MiddleAnimation.Visibility = Visibility.Visible;
                }
                else if (curIndex == 2)
                {
                    BottomAnimation.Visibility = Visibility.Visible;
                }
                else
                {
                    TopAnimation.Visibility = Visibility.Visible;
                }
            }
        }
        private void HideEnrollAnimation()
        {
            TopAnimation.Visibility = Visibility.Hidden;
            MiddleAnimation.Visibility = Visibility.Hidden;
            BottomAnimation.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// When the page leaves the visual tree, clears the wizard's page marker and its removal
        /// and disconnect flags.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ValidityFMAWizard.pageControl = string.Empty;
            ValidityFMAWizard.bRemoveComplete = false;
            ValidityFMAWizard.bConsoleDisConnect = false;
        }


        /// <summary>
        /// Runs on the UI thread. ProgressPercentage carries either an ENROLLSTATUS code or a
        /// good-swipe count. Any value that matches none of the listed statuses falls to default,
        /// which redraws the bar from the goodswipes field rather than from the reported value.
        /// </summary>
        private void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            switch ((ENROLLSTATUS)e.ProgressPercentage)
            {
                case ENROLLSTATUS.ENROLLSUCCESS:
                    swipe_status.Text = Strings.Str_EnrollSuccess;
                    // Marks the first finger enrolled, since enrolledfingers only counts upward.
                    if (FingerSwipeView.enrolledfingers == 1)
                    {
                        FingerSwipeView.firstEnrollment = true;                       
                    }
                    break;
                case ENROLLSTATUS.BADSWIPE:
                    swipe_status.Text = badCaptureStatus;
                    swipe_status.Foreground = Brushes.Yellow;
                    break;
                case ENROLLSTATUS.SENSORDISCONNECTED:
                    swipe_status.Text = Strings.Str_FingerprintReaderNotDeected;
                    swipe_status.Foreground = Brushes.Yellow;
                    break;
                case ENROLLSTATUS.FP_MERGE_FAILURE:
                    swipe_status.Text = poorQualityStatus;
                    swipe_status.Foreground = Brushes.Yellow;
                    break;
                case ENROLLSTATUS.FP_POOR_QUALITY:
                    swipe_status.Text = poorQualityStatus;
                    swipe_status.Foreground = Brushes.Yellow;
                    break;
                // The too-fast text depends on the sensor type; the other position and speed codes
                // use the swipe wording for both sensor types.
                case ENROLLSTATUS.FP_TOO_FAST:
                    if (Functions.isTouchSensor)
                        swipe_status.Text = Strings.Str_TooFastTouch;
                    else
                        swipe_status.Text = Strings.Str_TooFastSwipe;
                    swipe_status.Foreground = Brushes.Yellow;
                    break;
                case ENROLLSTATUS.FP_TOO_HIGH:
                    swipe_status.Text = Strings.Str_TooHighSwipe;
                    swipe_status.Foreground = Brushes.Yellow;
                    break;
                case ENROLLSTATUS.FP_TOO_LEFT:
                    swipe_status.Text = Strings.Str_TooLeftSwipe;
                    swipe_status.Foreground = Brushes.Yellow;
                    break;
                case ENROLLSTATUS.FP_TOO_LOW:
                    swipe_status.Text = Strings.Str_TooLowSwipe;
                    swipe_status.Foreground = Brushes.Yellow;
                    break;
                case ENROLLSTATUS.FP_TOO_RIGHT:
                    swipe_status.Text = Strings.Str_TooRightSwipe;
                    swipe_status.Foreground = Brushes.Yellow;
                    break;
                case ENROLLSTATUS.FP_TOO_SHORT:
                    swipe_status.Text = Strings.Str_TooShortSwipe;
                    swipe_status.Foreground = Brushes.Yellow;
                    break;
                case ENROLLSTATUS.FP_TOO_SKEWED:
                    swipe_status.Text = Strings.Str_TooSkewSwipe;
                    swipe_status.Foreground = Brushes.Yellow;
                    break;
                case ENROLLSTATUS.FP_TOO_SLOW:
                    swipe_status.Text = Strings.Str_TooSlowSwipe;
                    swipe_status.Foreground = Brushes.Yellow;
                    break;

                case ENROLLSTATUS.FINGER_ALREADY_ENROLLED:
                    swipe_status.Text = Strings.Str_FingerAlreadyEnrolled;
                    swipe_status.Foreground = Brushes.Yellow;
                    break;
                default:
                    drawProgressBar();
                    break;
            }
        }

        /// <summary>
        /// Decides the outcome after DoWork returns. It relies on the static flags rather than
        /// e.Error, because DoWork catches and logs its own exceptions.
        /// </summary>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (FingerSwipeView.enrolled || FingerSwipeView.duplicatefinger)
            {
                // The isDisplayed check keeps a second dialog from opening while one is already
                // up. The flag is cleared after Show returns so later dialogs are not blocked.
                if ((FingerSwipeView.enrolled == true) && !(WPFMessageBoxWindow.isDisplayed))
                {
                    // Gives the OK button the continue style for this dialog only; the style name
                    // is reset to null afterwards so later dialogs use the default button.
                    WPFMessageBoxWindow._okButtonStyleName = "continueButtonStyle";
                    _result = WPFMessageBox.Show(Application.Current.MainWindow,
                        Strings.Str_EnrollSuccessMessage,
                        Strings.Str_FingerprintEnrolled,
                        MessageBoxButton.OK,
                        MessageBoxImage.None,
                        MessageBoxResult.OK,
                        MessageBoxOptions.None);
                    WPFMessageBoxWindow.isDisplayed = false;
                    WPFMessageBoxWindow._okButtonStyleName = null;
                }

                else if ((FingerSwipeView.duplicatefinger == true) && !(WPFMessageBoxWindow.isDisplayed))
                {
                    _result = WPFMessageBox.Show(Application.Current.MainWindow, Strings.Str_AlreadyEnrolledFinger, ValidityFMAWizard.appTitle,
                       MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, MessageBoxOptions.None);
                    WPFMessageBoxWindow.isDisplayed = false;
                }

                // Both the success and the duplicate outcome move on to finger selection unless
                // the user cancelled.
                if (!FingerSwipeView.cancelEnroll)
                {
                    movetofingerselection();
                }
            }
            else
            {
                // Shows the failure dialog only if the user did not cancel and the capture loop
                // did not flag a missing sensor. Those other cases leave the page with no dialog
                // and no navigation.
                if ((!FingerSwipeView.cancelEnroll) && (noSensorconnected == false) && !(WPFMessageBoxWindow.isDisplayed))
                {
                    _result = WPFMessageBox.Show(Application.Current.MainWindow, Strings.Str_Enrollmentfail, ValidityFMAWizard.appTitle,
                        MessageBoxButton.OK, MessageBoxImage.Stop, MessageBoxResult.OK, MessageBoxOptions.None);
                    WPFMessageBoxWindow.isDisplayed = false;

                    WinBioAPIS.WinBioCancel(FingerSwipeView.hSession);
                    WinBioAPIS.WinBioEnrollDiscard(FingerSwipeView.hSession);
                    movetofingerselection();
                }
            }
        }

        /// <summary>
        /// Moves the wizard forward by invoking its Next button through a UI Automation peer, which
        /// raises the button's Click as a user click would. Nothing happens while cancelEnroll is
        /// set.
        /// </summary>
        public void movetofingerselection()
        {
            if (!FingerSwipeView.cancelEnroll)
            {
                ButtonAutomationPeer peer = new ButtonAutomationPeer(ValidityFMAWizardView.gbtnNext);
                IInvokeProvider invokeProv;
                invokeProv = peer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
                invokeProv.Invoke();
            }
        }

        /// <summary>
        /// Draws two bars as fractions of iMaxExpectedSwipes: progress_rect for good samples, and
        /// error_rect for good samples plus errors. If the sum overflows, errors are first clamped
        /// to 1, and then the good count is pulled back by 2 through progressAdjustment. With 24
        /// expected, 22 good and 4 errors give 26; errors become 1, the total becomes 23, and
        /// nothing more changes.
        /// </summary>
        private void drawProgressBarWithErrorInfo()
        {
            int goodcount = goodswipes + progressAdjustment;
            if (goodcount < 0)
            {
                goodcount = 0;
            }

            int totalcount = goodcount + errorCount;
            if (totalcount > iMaxExpectedSwipes)
            {
                if (errorCount > 1)
                {
                    errorCount = 1;
                    totalcount = goodcount + errorCount;
                }
                if (totalcount > iMaxExpectedSwipes)
                {
                    progressAdjustment -= 2;
                    totalcount -= 2;
                    goodcount -= 2;

                    if (goodcount < 0)
                    {
                        goodcount = 0;
                    }
                }
            }

            error_rect.Width = progress_border.ActualWidth * (totalcount) / iMaxExpectedSwipes;
            progress_rect.Width = progress_border.ActualWidth * (goodcount) / iMaxExpectedSwipes;
        }

        /// <summary>
        /// Sizes progress_rect to goodswipes + progressAdjustment out of iMaxExpectedSwipes, with a
        /// floor of 0. It reads the fields, so it shows the worker's latest counts whenever the UI
        /// thread runs it.
        /// </summary>
        private void drawProgressBar()
        {
            int goodcount = goodswipes + progressAdjustment;
            if (goodcount < 0)
            {
                goodcount = 0;
            }

            // An overflow pulls the bar back by 2 and keeps that offset. With 24 expected, 26 good
            // gives 24 with an adjustment of -2; then 27 gives 25, so the adjustment becomes -4
            // and the count 23. The bar therefore hovers just under full while samples keep
            // arriving.
            if (goodcount > iMaxExpectedSwipes)
            {
                progressAdjustment -= 2;
                goodcount -= 2;

                if (goodcount < 0)
                {
                    goodcount = 0;
                }
            }
            // ActualWidth is a double, so the width is computed in floating point; 23 of 24 on a
            // 240-wide border gives 230.
            progress_rect.Width = progress_border.ActualWidth * (goodcount) / iMaxExpectedSwipes;
        }

        /// <summary>
        /// Cancel uses the wizard's Back button the same way, so cancelling does whatever Back
        /// does.
        /// </summary>
        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            ButtonAutomationPeer peer = new ButtonAutomationPeer(ValidityFMAWizardView.gbtnBack);
            IInvokeProvider invokeProv;
            invokeProv = peer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
            invokeProv.Invoke();

        }

        private void WaitForFingerLift()
        {
            try
            {
                // Uses its own session, stored in the field so WaitForLiftWorker_DoWork can locate
                // the sensor on it.
                uint result = WinBioAPIS.WinBioOpenSession(
                   WINBIO_BIOMETRIC_TYPE.WINBIO_TYPE_FINGERPRINT,
                   WINBIO_POOL_TYPE.WINBIO_POOL_SYSTEM,
                   WINBIO_SESSION_FLAGS.WINBIO_FLAG_DEFAULT,
                   IntPtr.Zero,
                   0,
                   IntPtr.Zero,
                   ref hWaitForLiftSession);

                if (result == 0)
                {
                    bFingerOnSensor = false;

                    // Wait for finger Lift...
                    do
                    {
                        Thread.Sleep(360);

                        m_WaitForLiftWorker.RunWorkerAsync();
                        Thread.Sleep(20);

                        // Stop Background worker if there no finger on sensor
                        if (!bFingerOnSensor)
                        {
                            m_BackgroundWorker.Dispose();
                        }
                    } while (bFingerOnSensor);

                    // Finger Lift detected

                    result = WinBioAPIS.WinBioCloseSession(hWaitForLiftSession);
                }
            }
            catch (Exception exp)
            {
                Win32.OutputDebugString("Exception caught in Welberex FMA in WaitForFingerLift" + exp.Message);
            }
        }

        /// <summary>
        /// WinBioLocateSensor returns once a sensor in the session is touched, and only then is
        /// bFingerOnSensor set. An exception is logged and leaves the flag unchanged.
        /// </summary>
        private void WaitForLiftWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                uint unitId = 0;
                WinBioAPIS.WinBioLocateSensor(hWaitForLiftSession, ref unitId);

                bFingerOnSensor = true;
            }
            catch (Exception exp)
            {
                Win32.OutputDebugString("Exception caught in Welberex FMA in WaitForLiftWorker_DoWork " + exp.Message);
            }
        }

        private void WaitForLiftWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }


        /// <summary>
        /// Reads the sensor's finger state on a private session: open, lock the unit, send the
        /// finger-state control code, read a uint back, unlock, close. It returns
        /// VFM_EVENT_FP_STATUS_NONE whenever the open, the lock or the control call fails.
        /// </summary>
        private uint GetFingerState()
        {
           
            int OutBufferSize = 0;
            uint result = 0;
            uint hResult = 0;
            // This local handle hides the static hSession, so the method never touches the
            // enrollment session.
            IntPtr hSession = IntPtr.Zero;
            uint fingerstate = Functions.VFM_EVENT_FP_STATUS_NONE;            

            try
            {
                hResult = WinBioAPIS.WinBioOpenSession(
                   WINBIO_BIOMETRIC_TYPE.WINBIO_TYPE_FINGERPRINT,
                   WINBIO_POOL_TYPE.WINBIO_POOL_SYSTEM,
                   WINBIO_SESSION_FLAGS.WINBIO_FLAG_DEFAULT,
                   IntPtr.Zero,
                   0,
                   IntPtr.Zero,
                   ref hSession);


                if (hResult == 0)
                {
                    // Locking gives this session exclusive use of the unit for the control call.
                    // The unlock below runs only when the lock succeeded.
                    hResult = WinBioAPIS.WinBioLockUnit(hSession, Functions.unitid_global);

                    if (hResult == 0)
                    {
                        uint empty = 0;
                        // Get finger state
                        IntPtr ioctlInBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(empty));
                        Marshal.StructureToPtr(empty, ioctlInBuffer, false);

                        // The output is a 4-byte uint preset to 9 and passed with its size; it is
                        // read back only when the control call returns 0.
                        uint ioctlOutBufferinit = 9;

                        IntPtr ioctlInOutBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(ioctlOutBufferinit));
                        Marshal.StructureToPtr(ioctlOutBufferinit, ioctlInOutBuffer, false);

                        hResult = WinBioAPIS.WinBioControlUnit(hSession,
                                                        Functions.unitid_global,
                                                        WINBIO_COMPONENT.WINBIO_COMPONENT_SENSOR,
                                   Functions.IOCTL_BIOMETRIC_OBNEREX_GET_FINGER_STATE,
                                                        ioctlInBuffer,
                                                        Marshal.SizeOf(empty), //expecting the size to be 0 but this works where 0 doesn't
                                                        ioctlInOutBuffer,
                                                        Marshal.SizeOf(ioctlOutBufferinit),
                                                        ref OutBufferSize,
                                                        ref result);

                        if (hResult == 0)
                        {
                            fingerstate = (uint)Marshal.PtrToStructure(ioctlInOutBuffer, typeof(uint));
                        }

                        Marshal.FreeHGlobal(ioctlInBuffer);
                        Marshal.FreeHGlobal(ioctlInOutBuffer);
                        hResult = WinBioAPIS.WinBioUnlockUnit(hSession, Functions.unitid_global);
                    }
                }
            }

            catch (Exception exp)
            {
                Win32.OutputDebugString("Exception caught in Welberex FMA in GetFingerState" + exp.Message);
            }

            // The session is closed outside the try so it is released even if a call inside
            // throws.
            if (hSession != IntPtr.Zero)
            {
                hResult = WinBioAPIS.WinBioCloseSession(hSession);	//call winbio then code to close session
            }

            return fingerstate;            
        }

        /// <summary>
        /// Sends the same control call as GetFingerState, but on the static hSession and without
        /// opening or locking a session. It therefore depends on the enrollment session already
        /// being open.
        /// </summary>
        private uint GetFingerStateNoLock()
        {
            int OutBufferSize = 0;
            uint result = 0;
            uint hResult = 0;
            uint fingerstate = Functions.VFM_EVENT_FP_STATUS_NONE;
            try
            {
                // Get finger state
                uint empty = 0;
                IntPtr ioctlInBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(empty));
                Marshal.StructureToPtr(empty, ioctlInBuffer, false);

                uint ioctlOutBufferinit = 9;

                IntPtr ioctlInOutBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(ioctlOutBufferinit));
                Marshal.StructureToPtr(ioctlOutBufferinit, ioctlInOutBuffer, false);

                hResult = WinBioAPIS.WinBioControlUnit(hSession,
                                                Functions.unitid_global,
                                                WINBIO_COMPONENT.WINBIO_COMPONENT_SENSOR,
                                                Functions.IOCTL_BIOMETRIC_OBNEREX_GET_FINGER_STATE,
                                                ioctlInBuffer,
                                                Marshal.SizeOf(empty), //expecting the size to be 0 but this works where 0 doesn't
                                                ioctlInOutBuffer,
                                                Marshal.SizeOf(ioctlOutBufferinit),
                                                ref OutBufferSize,
                                                ref result);
               if (hResult == 0)
                {
                    fingerstate = (uint)Marshal.PtrToStructure(ioctlInOutBuffer, typeof(uint));
                }

                Marshal.FreeHGlobal(ioctlInBuffer);
                Marshal.FreeHGlobal(ioctlInOutBuffer);
            }
            catch (Exception exp)
            {
                Win32.OutputDebugString("Exception caught in Welberex FMA in GetFingerState" + exp.Message);
            }

            return fingerstate;
        }

        /// <summary>
        /// Passes pointers to two stack locals as the in and out buffers, so the control call
        /// writes the state straight into result. result is returned whether or not the call
        /// succeeded, and it stays VFM_EVENT_FP_STATUS_NONE if the lock fails.
        /// </summary>
        unsafe private uint GetFingerStateOld()
        {
            int intoutputBufferSize = 0;
            uint uioutputBufferSize = 0;
            uint result = Functions.VFM_EVENT_FP_STATUS_NONE;
            uint uHResult;
            
            uint ControlCode = 0;

            uint* uiInBuffer = &ControlCode;
            uint* uiOutBuffer = &result;

            try
            {

                uHResult = WinBioAPIS.WinBioLockUnit(hSession, Functions.unitid_global);
                if (uHResult == 0)
                {

                    // Get finger state

                    // call the WinBio ControlUnit API

                    uHResult = WinBioAPIS.WinBioControlUnit(hSession,
                                                    Functions.unitid_global,
                                                    WINBIO_COMPONENT.WINBIO_COMPONENT_SENSOR,
                               Functions.IOCTL_BIOMETRIC_OBNEREX_GET_FINGER_STATE,
                                                    (IntPtr)uiInBuffer,
                                                    Marshal.SizeOf(ControlCode),
                                                    (IntPtr)uiOutBuffer,
                                                    Marshal.SizeOf(result),
                                                    ref intoutputBufferSize,
                                                    ref uioutputBufferSize);

                    uHResult = WinBioAPIS.WinBioUnlockUnit(hSession, Functions.unitid_global);
                }

                
            }
            catch (Exception exp)
            {
                Win32.OutputDebugString("Exception caught in FPManager, GetFingerState: " + exp.Message);
            }

            return result;
        }


        /// <summary>
        /// Blocks until a sensor is touched, using a throwaway session, then closes that session
        /// and waits a further 360 ms.
        /// </summary>
        private void WaitForFingerTouchOld()
        {
            IntPtr hSession = IntPtr.Zero;

            uint hResult;

            try
            {
                hResult = WinBioAPIS.WinBioOpenSession(
                    WINBIO_BIOMETRIC_TYPE.WINBIO_TYPE_FINGERPRINT,
                    WINBIO_POOL_TYPE.WINBIO_POOL_SYSTEM,
                    WINBIO_SESSION_FLAGS.WINBIO_FLAG_DEFAULT,
                    IntPtr.Zero,
                    0,
                    IntPtr.Zero,
                    ref hSession);

                if (hResult == 0)
                {

                    uint unitId = 0;

                    hResult = WinBioAPIS.WinBioLocateSensor(hSession, ref unitId);
                }
            }

            catch (Exception exp)
            {
                Win32.OutputDebugString("Exception caught in Welberex FMA in WaitForFingerTouch" + exp.Message);
            }

            if (hSession != IntPtr.Zero)
            {
                hResult = WinBioAPIS.WinBioCloseSession(hSession);	//call winbio then code to close session
            }

            System.Threading.Thread.Sleep(360);
        }

        /// <summary>
        /// Handles one rejected capture on the worker thread. It counts the error, shows the error
        /// image that follows the last success image, pauses in guided styles, and then reports the
        /// reject reason as an ENROLLSTATUS so ProgressChanged shows the matching text.
        /// </summary>
        private void HandleEnrollErrors(WINBIO_REJECT_DETAIL reject)
        {
            errorCount++;
            // The error image follows the last success image: after success index 4 it shows error
            // image 5. Past the end of a 24-image list, index 24 wraps to 0 in Guided2, while
            // other styles use Count - 3, which is 21.
            enrollErrorImageIndex = enrollSuccessImageIndex + 1;
            if (enrollErrorImageIndex >= enrollErrorImages.Count)
            {
                if (enrollStyle == EnrollStyle.Guided2)
                    enrollErrorImageIndex = enrollErrorImageIndex % enrollErrorImages.Count;
                else
                    enrollErrorImageIndex = enrollErrorImages.Count - imageIndexAdjustmentAmount;
            }

            // This delegate reads enrollErrorImageIndex when the UI thread runs it, not when it is
            // posted.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(delegate()
            {
                swipe_status.Text = string.Empty;
                drawProgressBar();
                error_img.Source = enrollErrorImages[enrollErrorImageIndex];
                error_img.Visibility = Visibility.Visible;

                DisplayEnrollAnimation(enrollErrorImageIndex);
            }));

            // In guided styles the worker sleeps for one second so the error image stays visible,
            // then hides it. NonGuided leaves it shown until the next good sample hides it.
            if (enrollStyle != EnrollStyle.NonGuided)
            {
                Thread.Sleep(1000);
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(delegate()
                {
                    error_img.Visibility = Visibility.Hidden;
                }));
            }

            // Each listed reject reason maps to the ENROLLSTATUS of the same name, and
            // ReportProgress delivers it to ProgressChanged on the UI thread.
            switch (reject)
            {
                case WINBIO_REJECT_DETAIL.WINBIO_FP_TOO_HIGH:
                    m_BackgroundWorker.ReportProgress((int)ENROLLSTATUS.FP_TOO_HIGH);
                    break;
                case WINBIO_REJECT_DETAIL.WINBIO_FP_TOO_LOW:
                    m_BackgroundWorker.ReportProgress((int)ENROLLSTATUS.FP_TOO_LOW);
                    break;
                case WINBIO_REJECT_DETAIL.WINBIO_FP_TOO_LEFT:
                    m_BackgroundWorker.ReportProgress((int)ENROLLSTATUS.FP_TOO_LEFT);
                    break;
                case WINBIO_REJECT_DETAIL.WINBIO_FP_TOO_RIGHT:
                    m_BackgroundWorker.ReportProgress((int)ENROLLSTATUS.FP_TOO_RIGHT);
                    break;
                case WINBIO_REJECT_DETAIL.WINBIO_FP_TOO_FAST:
                    m_BackgroundWorker.ReportProgress((int)ENROLLSTATUS.FP_TOO_FAST);
                    break;
                case WINBIO_REJECT_DETAIL.WINBIO_FP_TOO_SLOW:
                    m_BackgroundWorker.ReportProgress((int)ENROLLSTATUS.FP_TOO_SLOW);
                    break;
                case WINBIO_REJECT_DETAIL.WINBIO_FP_POOR_QUALITY:
                    m_BackgroundWorker.ReportProgress((int)ENROLLSTATUS.FP_POOR_QUALITY);
                    break;
                case WINBIO_REJECT_DETAIL.WINBIO_FP_TOO_SKEWED:
                    m_BackgroundWorker.ReportProgress((int)ENROLLSTATUS.FP_TOO_SKEWED);
                    break;
                case WINBIO_REJECT_DETAIL.WINBIO_FP_TOO_SHORT:
                    m_BackgroundWorker.ReportProgress((int)ENROLLSTATUS.FP_TOO_SHORT);
                    break;
                case WINBIO_REJECT_DETAIL.WINBIO_FP_MERGE_FAILURE:
                    m_BackgroundWorker.ReportProgress((int)ENROLLSTATUS.FP_MERGE_FAILURE);
                    break;
                // Unlisted reasons, including WINBIO_FP_SUCCESS, get the generic unknown-error
                // text, posted directly.
                default:
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(delegate()
                    {
                        swipe_status.Text = Strings.Str_UnknownError;
                        swipe_status.Foreground = Brushes.Yellow;
                    }));
                    break;
            }
        }

        /// <summary>
        /// Performs the whole enrollment on the worker thread. A failed open or a failed
        /// WinBioEnrollBegin only posts a message and returns with enrolled still false, so
        /// RunWorkerCompleted shows the failure dialog unless the user cancelled.
        /// </summary>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            uint hResult;
            WINBIO_REJECT_DETAIL reject = WINBIO_REJECT_DETAIL.WINBIO_FP_SUCCESS;
            bool enroll_success = false;
            // Reset at the start of every run so a duplicate or commit flag from an earlier run
            // cannot leak into this run's result.
            duplicatefinger = false;
            toCommit = false;

            Functions.gbiometrics_disabled = false;

            // A zero selection on the finger page keeps the value the constructor set.
            if (FingerSelectionView.selectedfingerforenrollment != 0)
                selectedfinger = FingerSelectionView.selectedfingerforenrollment;

            try
            {
                // The handle goes into the static hSession, which the capture loop uses and which
                // is closed and zeroed at the end.
                hResult = WinBioAPIS.WinBioOpenSession(
                WINBIO_BIOMETRIC_TYPE.WINBIO_TYPE_FINGERPRINT,
                WINBIO_POOL_TYPE.WINBIO_POOL_SYSTEM,
                WINBIO_SESSION_FLAGS.WINBIO_FLAG_DEFAULT,
                IntPtr.Zero,
                0,
                IntPtr.Zero,
                ref hSession);

                if (hResult != 0)
                {

                    // This one open failure sets gbiometrics_disabled and shows the biometrics-off
                    // text; any other open failure shows the generic failure text. Either way the
                    // method skips capturing and falls through to the end.
                    if (hResult == 0x80098032)
                    {
                        Functions.gbiometrics_disabled = true;
                        // Need to exit as the user has turned biometrics off - no point to go on
                        swipe_status.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(delegate()
                        {
                            swipe_status.Text = Strings.Str_Biometrics_Off;
                            swipe_status.Foreground = Brushes.Yellow;
                        }));
                    }
                    else
                    {
                        // probably an error
                        swipe_status.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(delegate()
                        {
                            swipe_status.Text = Strings.Str_EnrollmentFailed;
                            swipe_status.Foreground = Brushes.Yellow;
                        }));
                    }
                }
                else
                {
                    WINBIO_BIOMETRIC_SUBTYPE fingersubfactor = Functions.DetermineSubfactor(selectedfinger);

                    // For a zero subfactor nothing is captured and the session is just closed.
                    if (Convert.ToByte(fingersubfactor) != 0)
                    {
                        // Finger selected...
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(delegate()
                        {
                            swipe_img.Source = enrollPromptImages[0];
                            enroll_prompt.Text = beginCapturePrompt;
                            DisplayEnrollAnimation(0);
                        }));

                        // Enroll capture with selected finger
                        hResult = WinBioAPIS.WinBioEnrollBegin(hSession, fingersubfactor, Functions.unitid_global);

                        // A failed WinBioEnrollBegin means the loop never starts. This one result
                        // gets the already-enrolled text and others get the generic failure text,
                        // but duplicatefinger is not set, so RunWorkerCompleted treats it as a
                        // failure.
                        if (hResult != 0)
                        {
                            if (hResult == 0x8009801C)
                            {
                                swipe_status.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(delegate()
                                {
                                    swipe_status.Text = Strings.Str_FingerAlreadyEnrolled;
                                    swipe_status.Foreground = Brushes.Yellow;
                                }));
                            }
                            else
                            {
                                swipe_status.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(delegate()
                                {
                                    swipe_status.Text = Strings.Str_EnrollmentFailed;
                                    swipe_status.Foreground = Brushes.Yellow;
                                }));
                            }
                        }
                        else
                        {
                            ValidityFMAWizard.bRemoveComplete = false;

                            // Each pass captures one sample. The loop ends only in the completion
                            // case or in the failure cases that set capturing to false.
                            bool capturing = true;
                            while (capturing)
                            {

                                if (enrollState != EnrollState.WaitingForFirstTouch)
                                    enrollState = EnrollState.WaitingForTouch;
                                enrollState = EnrollState.WaitingForImage;

                                // Wait for fingerpint swipe
                                hResult = WinBioAPIS.WinBioEnrollCapture(hSession, ref reject);
                                // WinBioEnrollCapture above blocks until one sample is taken or
                                // fails, and it writes the reject reason. Every return, good or
                                // bad, counts toward swipecount.
                                swipecount++;

                                enrollState = EnrollState.WaitingForLift;

                                // The prompt switches to the continue text after the first capture
                                // and stays there.
                                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(delegate()
                                {
                                    this.enroll_prompt.Text = continueCapturePrompt;
                                }));



                                // hResult decides the step. 0 finishes and commits, and the next
                                // case either adds a sample or handles a rejection. Of the error
                                // cases, one is handled as a rejection, one is ignored, and the
                                // rest stop the loop.
                                switch (hResult)
                                {
                                    case 0: //Enough samples captured
                                        errorCount = 0;
                                        // The index is computed on the worker before posting, and
                                        // the delegate reads the field when it runs.
                                        enrollSuccessImageIndex = GetImageIndex(goodswipes, enrollSuccessImages.Count);
                                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(delegate()
                                        {
                                            swipe_status.Text = string.Empty;
                                            swipe_img.Source = enrollSuccessImages[enrollSuccessImageIndex];
                                            error_img.Visibility = Visibility.Hidden;
                                            HideEnrollAnimation();
                                        }));

                                        // Reports the count so ProgressChanged redraws the bar,
                                        // then holds 500 ms so the last success image is seen
                                        // before the done image replaces it.
                                        m_BackgroundWorker.ReportProgress(goodswipes);
                                        Thread.Sleep(500);

                                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(delegate()
                                        {
                                            if (enrollStyle == EnrollStyle.NonGuided)
                                                swipe_img.Source = new BitmapImage(new Uri("pack://application:,,,/FPManager;component/View/Resources/Images/enrollSuccessDoneNonGuided.png"));
                                            else if (enrollStyle == EnrollStyle.Guided2)
                                                swipe_img.Source = new BitmapImage(new Uri("pack://application:,,,/FPManager;component/View/Resources/Images/enrollSuccessDoneGuided2.png"));
                                            else
                                                swipe_img.Source = new BitmapImage(new Uri("pack://application:,,,/FPManager;component/View/Resources/Images/enrollSuccessDone.png"));
                                        }));

                                        // goodswipes is set to the expected total and both
                                        // adjustments to 0, so the final redraw shows a full bar
                                        // of ActualWidth * iMaxExpectedSwipes /
                                        // iMaxExpectedSwipes.
                                        toCommit = true;
                                        goodswipes = iMaxExpectedSwipes;
                                        progressAdjustment = 0;
                                        imageIndexAdjustment = 0;
                                        m_BackgroundWorker.ReportProgress(goodswipes);

                                        WINBIO_IDENTITY identity = new WINBIO_IDENTITY();
                                        if (toCommit)
                                        {
                                            hResult = WinBioAPIS.WinBioEnrollCommit(hSession, ref identity, ref bNewTemplate);
                                            // A commit failure empties the progress bar and shows
                                            // the whole-enrollment error image for the style.
                                            if (hResult != 0)
                                            {
                                                goodswipes = 0;
                                                progressAdjustment = 0;
                                                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(delegate()
                                                {
                                                    drawProgressBar();
                                                    enroll_prompt.Text = Strings.Str_EnrollmentFailed;
                                                    if (enrollStyle == EnrollStyle.NonGuided)
                                                        swipe_img.Source = new BitmapImage(new Uri("pack://application:,,,/FPManager;component/View/Resources/Images/enrollErrorAllNonGuided.png"));
                                                    else if (enrollStyle == EnrollStyle.Guided2)
                                                        swipe_img.Source = new BitmapImage(new Uri("pack://application:,,,/FPManager;component/View/Resources/Images/enrollErrorAllGuided2.png"));
                                                    else
                                                        swipe_img.Source = new BitmapImage(new Uri("pack://application:,,,/FPManager;component/View/Resources/Images/enrollErrorAll.png"));
                                                }));

                                                // Only this commit result marks a duplicate.
                                                // RunWorkerCompleted then shows the already-enrolled
                                                // dialog and moves on, instead of showing the
                                                // failure dialog.
                                                if (hResult == 0x8009802B)
                                                {
                                                    m_BackgroundWorker.ReportProgress((int)ENROLLSTATUS.FINGER_ALREADY_ENROLLED);
                                                    duplicatefinger = true;
                                                }
                                                else
                                                {
                                                    swipe_status.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(delegate()
                                                    {
                                                        swipe_status.Text = Strings.Str_EnrollmentFailed;
                                                        swipe_status.Foreground = Brushes.Yellow;
                                                    }));
                                                }
                                            }
                                            else
                                            {
                                                // Success sets the static enrolled flag that
                                                // RunWorkerCompleted reads, and counts the finger.
                                                enroll_success = true;
                                                enrolled = true;
                                                enrolledfingers++;
                                                enrollState = EnrollState.Completed;
                                                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(delegate()
                                                {
                                                    enroll_prompt.Text = Strings.Str_EnrollSuccess;
                                                }));
                                            }
                                        }

                                        // After a successful commit, Functions.SetCredentials runs
                                        // only when Functions.IsCredentialsSet reports that none
                                        // are set yet.
                                        if (enroll_success && !Functions.IsCredentialsSet())
                                        {
                                            Functions.SetCredentials();
                                        }

                                        // The loop ends after the commit, whether it succeeded or
                                        // not.
                                        capturing = false;
                                        break;

                                    // With a zero reject reason this result is an accepted sample
                                    // and the loop continues; with a non-zero reason it is handled
                                    // as a rejection.
                                    case 0x00090001:
                                        if (reject == 0)
                                        {
                                            errorCount = 0;
                                            // The index uses the count before the increment, so
                                            // the first accepted sample shows success image 0. In
                                            // NonGuided with 5 expected and 24 images, counts 0 to
                                            // 4 give 0, 4, 9, 14 and 19.
                                            enrollSuccessImageIndex = GetImageIndex(goodswipes, enrollSuccessImages.Count);
                                            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(delegate()
                                            {
                                                swipe_status.Text = string.Empty;
                                                enroll_prompt.Text = continueCapturePrompt;
                                                swipe_img.Source = enrollSuccessImages[enrollSuccessImageIndex];
                                                error_img.Visibility = Visibility.Hidden;

                                                DisplayEnrollAnimation(enrollSuccessImageIndex);
                                            }));

                                            goodswipes++;

                                            m_BackgroundWorker.ReportProgress(goodswipes);


                                            // Guided2 pauses 250 ms so the success frame is seen
                                            // before the next prompt frame replaces it.
                                            if (enrollStyle == EnrollStyle.Guided2)
                                                Thread.Sleep(250);

                                            // The prompt frame uses the new count, so after sample
                                            // 3 Guided2 shows prompt image 3 when there is no
                                            // adjustment. NonGuided keeps the success image, and
                                            // its animation call does nothing.
                                            enrollPromptImageIndex = GetImageIndex(goodswipes, enrollPromptImages.Count);
                                            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(delegate()
                                            {
                                                if (enrollStyle != EnrollStyle.NonGuided)
                                                    swipe_img.Source = enrollPromptImages[enrollPromptImageIndex];
                                                DisplayEnrollAnimation(enrollPromptImageIndex);
                                            }));
                                        }
                                        else
                                        {
                                            HandleEnrollErrors(reject);
                                        }
                                        break;

                                    // Treated as a rejected capture, using the reason the capture
                                    // call returned.
                                    case 0x80098008:
                                        HandleEnrollErrors(reject);
                                        break;

                                    // This result is ignored: errorCount is unchanged and the loop
                                    // captures again.
                                    case 0x8009800F:
                                        break;

                                    // Ends the attempt with the failure text. If this happens
                                    // within the first five captures, noSensorconnected is set, so
                                    // RunWorkerCompleted shows no failure dialog and does not
                                    // advance.
                                    case 0x8009802C:
                                        swipe_status.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(delegate()
                                        {
                                            swipe_status.Text = Strings.Str_EnrollmentFailed;
                                            swipe_status.Foreground = Brushes.Yellow;
                                        }));

                                        if (swipecount < 5)
                                        {
                                            noSensorconnected = true;
                                        }
                                        capturing = false;
                                        break;

                                    // Ends the attempt. With no sensors left it reports a
                                    // disconnect and sets noSensorconnected. With a sensor still
                                    // present it shows the failure text and sets cancelEnroll,
                                    // which also suppresses the dialog and blocks
                                    // movetofingerselection.
                                    case 0x80098004:
                                        {
                                            int numsensor = 0;

                                            numsensor = Functions.NumberofSensors();

                                            if (numsensor == 0)
                                            {
                                                m_BackgroundWorker.ReportProgress((int)ENROLLSTATUS.SENSORDISCONNECTED);
                                                noSensorconnected = true;
                                            }
                                            else
                                            {
                                                swipe_status.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(delegate()
                                                {
                                                    swipe_status.Text = Strings.Str_EnrollmentFailed;
                                                    swipe_status.Foreground = Brushes.Yellow;
                                                }));
                                                // Sensor exist but driver has problem to connect it...
                                                // We cannot find how to recreate driver in software...
                                                // Cancel enroll
                                                cancelEnroll = true;
                                            }
                                            capturing = false;
                                            break;
                                        }
                                    // Any other result stops capturing with the
                                    // reader-not-detected text. noSensorconnected stays false, so
                                    // the failure dialog still follows.
                                    default:
                                        swipe_status.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(delegate()
                                        {
                                            swipe_status.Text = Strings.Str_FingerprintReaderNotDeected;
                                            swipe_status.Foreground = Brushes.Yellow;
                                        }));
                                        capturing = false;
                                        break;
                                }
                            }

                        }
                    }

                }


                // The static handle is closed and set back to zero so later code sees no open
                // session.
                if (hSession != IntPtr.Zero)
                {
                    hResult = WinBioAPIS.WinBioCloseSession(hSession);
                    hSession = IntPtr.Zero;
                }

            }
            catch (Exception exp)
            {
                // Exceptions are only logged; RunWorkerCompleted then decides the outcome from
                // whatever flags were set before the throw.
                Win32.OutputDebugString("Exception caught in Welberex FMA while enroll finger: " + exp.Message);
            }
        }
    }
}
