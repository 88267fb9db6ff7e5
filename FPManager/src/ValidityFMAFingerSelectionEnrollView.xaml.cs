using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.ServiceProcess;
using Types = winbiowrapper.Types;
using winbioclasses;
using MessageBoxUtils;
using System.Windows.Controls;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Windows.Markup;
using System.Resources;

namespace FPManager.View
{
	/// <summary>
	/// Interaction logic for ValidityFMAFingerSelectionEnrollView.xaml
	/// </summary>
	public partial class ValidityFMAFingerSelectionEnrollView : UserControl
	{

		#region Members
		/// <summary>
		/// Finger number of the current selection, 1 to 10 in FillBlue's order (1 is chk_LL, 10 is
		/// chk_RL), with 0 meaning none. The focus, Checked and Return-key handlers set or read it,
		/// Enrollmode picks the hand picture and ring from it, and DoWork copies it into
		/// selectedFinger when each run starts.
		/// </summary>
		public static int selectedfingerforenrollment = 0;
		/// <summary>
		/// Count of enrolled fingers as last read through Functions.ListEnrolledFingers. DoWork
		/// adds one after a successful commit, and ReloadEnrollments copies it into numfing to
		/// bound its loop over enrollments.
		/// </summary>
		public static int enrolledfingers = 0;
		public static bool sessionLock = false;
		/// <summary>
		/// Set by LoadPasswordWindow just before it navigates after a delete; cleared again in
		/// Window_Loaded.
		/// </summary>
		public static bool loadPassword = false;
		/// <summary>
		/// Handle of the open biometric session, shared by the worker thread and the UI handlers;
		/// IntPtr.Zero means no session. Each place that closes the session sets it back to zero,
		/// so the others see it as closed and skip their own close.
		/// </summary>
		public static IntPtr hSession = IntPtr.Zero;
		/// <summary>
		/// While false, the Checked handlers paint the circle but leave selectedfingerforenrollment
		/// alone. Window_Loaded and can_btn_Click hold it false while they tick the enrolled boxes
		/// in code, so those ticks don't count as a user's choice.
		/// </summary>
		private bool isenrolledfinghighlighted = false;
		/// <summary>
		/// Set by a Return-key toggle. While it is true PageNavigation does not press Nav_Btn;
		/// Window_Loaded and ReloadEnrollments clear it.
		/// </summary>
		private static bool tabselection = false;
		/// <summary>
		/// One-shot flag, set just before a declined or failed delete re-ticks a box, so the
		/// Checked handler raised by that tick keeps the current selection; the handler clears it
		/// again.
		/// </summary>
		private bool bnoenroll = false;
		/// <summary>
		/// One flag per finger box, true when ReloadEnrollments found that finger in the enrolled
		/// list. A Checked handler starts enrollment only when its flag is false, and a successful
		/// delete clears it so the next tick enrolls again.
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
		
		#endregion

		/// <summary>
		/// Builds a new worker for this instance and stores it in the static m_BackgroundWorker, so
		/// the static always refers to the newest control's worker. Progress and cancellation are
		/// switched on because DoWork calls ReportProgress and showme_btn_Click calls CancelAsync.
		/// </summary>
		public ValidityFMAFingerSelectionEnrollView()
		{
			this.InitializeComponent();
			// The field is static and may still hold a number from an earlier page, so each new
			// instance starts with no selection.
			selectedfingerforenrollment = 0;
			m_BackgroundWorker = new BackgroundWorker();
			m_BackgroundWorker.WorkerReportsProgress = true;
			m_BackgroundWorker.WorkerSupportsCancellation = true;
			m_BackgroundWorker.DoWork += new DoWorkEventHandler(this.BackgroundWorker_DoWork);
			m_BackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(this.BackgroundWorker_ProgressChanged);
			m_BackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.BackgroundWorker_RunWorkerCompleted);
			// Exposes this instance's can_btn through the static cancelBtn.
			cancelBtn = this.can_btn;
		}

		#region Methods
		/// <summary>
		/// Resets the static flags left over from an earlier visit, reads the enrolled fingers and
		/// ticks their boxes. isenrolledfinghighlighted stays false while the boxes are ticked, so
		/// their Checked handlers do not record a selection, and it is set true only at the end.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			sessionLock = false;
			loadPassword = false;
			tabselection = false;
			isenrolledfinghighlighted = false;
			this.uncheckall();
			// ListEnrolledFingers returns the array and fills numfing through ref; enrolledfingers
			// mirrors that count for ReloadEnrollments.
			enrollments = Functions.ListEnrolledFingers(ref numfing);
			enrolledfingers = numfing;
			this.ReloadEnrollments();
			// Names this page while it is loaded; UserControl_Unloaded sets it back to empty.
			ValidityFMAWizard.pageControl = "FingerSelection";
			isenrolledfinghighlighted = true;
		}

		/// <summary>
		/// Rebuilds the ticked state of all ten boxes from enrollments and clears the
		/// per-enrollment flags. With one or more enrolled fingers the text is Str_FingerSelection2
		/// followed by Str_FingerSelection1; with none it is only Str_FingerSelection2.
		/// </summary>
		private void ReloadEnrollments()
		{
			Functions.delete_template = false;
			inEnroll = false;
			tabselection = false;
			if (enrolledfingers >= 1)
			{
				this.subtitle_ident.Text = FPManager.Resources.Strings.Str_Enroll_Title;
				this.content_iden.Text = FPManager.Resources.Strings.Str_FingerSelection2 + " " + FPManager.Resources.Strings.Str_FingerSelection1;
			}
			else
			{
				this.subtitle_ident.Text = FPManager.Resources.Strings.Str_FingerSelection_Title;
				this.content_iden.Text = FPManager.Resources.Strings.Str_FingerSelection2;
			}

			// Unticking first raises Unchecked on every box that was ticked, turning it white
			// before the enrolled ones are painted blue again below.
			this.uncheckall();

			// Keeps numfing equal to enrolledfingers, which DoWork may have raised after a commit,
			// because the loop below runs up to numfing.
			if (enrolledfingers != numfing)
			{
				numfing = enrolledfingers;
			}

			// An entry whose text matches none of the ten names falls to default and ticks
			// nothing.
			for (int count = 0; count < numfing; count++)
			{
				string enrolledFinger = enrollments[count].ToString();
				switch (enrolledFinger)
				{
					case "LH_THUMB":
						// The flag is set before IsChecked so that chk_LT_Checked, raised by the
						// next line, sees LT as true and does not call Enrollmode. Swapping these
						// two lines would start an enrollment for a finger that is already
						// enrolled. The same order holds in every case below.
						LT = true;
						chk_LT.IsChecked = true;
						this.FillBlue(5);
						break;
					case "LH_INDEX" :
						LI = true;
						chk_LI.IsChecked = true;
						this.FillBlue(4);
						break;
					case "LH_MIDDLE":
						LM = true;
						chk_LM.IsChecked = true;
						this.FillBlue(3);
						break;
					case "LH_RING":
						LR = true;
						chk_LR.IsChecked = true;
						this.FillBlue(2);
						break;
					case "LH_LITTLE":
						LL = true;
						chk_LL.IsChecked = true;
						this.FillBlue(1);
						break;
					case "RH_THUMB":
						RT = true;
						chk_RT.IsChecked = true;
						this.FillBlue(6);
						break;
					case "RH_INDEX":
						RI = true;
						chk_RI.IsChecked = true;
						this.FillBlue(7);
						break;
					case "RH_MIDDLE":
						RM = true;
						chk_RM.IsChecked = true;
						this.FillBlue(8);
						break;
					case "RH_RING":
						RR = true;
						chk_RR.IsChecked = true;
						this.FillBlue(9);
						break;
					case "RH_LITTLE":
						RL = true;
						chk_RL.IsChecked = true;
						this.FillBlue(10);
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Paints the circle for finger number fingnum with the blue image from the application's
		/// pack resources; any number outside 1 to 10 changes nothing. A new brush and bitmap are
		/// built on every call.
		/// </summary>
		private void FillBlue(int fingnum)
		{
			ImageBrush brush = new ImageBrush();
			brush.ImageSource = new BitmapImage(new Uri("pack://application:,,,/FingerprintManager_FingerCircle_Blue.png"));
			switch (fingnum)
			{
				case 1:
					this.elps_LL.Fill = brush;
					break;
				case 2:
					this.elps_LR.Fill = brush;
					break;
				case 3:
					this.elps_LM.Fill = brush;
					break;
				case 4:
					this.elps_LI.Fill = brush;
					break;
				case 5:
					this.elps_LT.Fill = brush;
					break;
				case 6:
					this.elps_RT.Fill = brush;
					break;
				case 7:
					this.elps_RI.Fill = brush;
					break;
				case 8:
					this.elps_RM.Fill = brush;
					break;
				case 9:
					this.elps_RR.Fill = brush;
					break;
				case 10:
					this.elps_RL.Fill = brush;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Counterpart of FillBlue with the white image and the same number-to-circle mapping. It
		/// runs when a box is unticked, or when hover or focus ends on an unticked box.
		/// </summary>
		private void FillWhite(int fingnum)
		{
			ImageBrush brush = new ImageBrush();
			brush.ImageSource = new BitmapImage(new Uri("pack://application:,,,/FingerprintManager_FingerCircle_White.png"));
			switch (fingnum)
			{
				case 1:
					this.elps_LL.Fill = brush;
					break;
				case 2:
					this.elps_LR.Fill = brush;
					break;
				case 3:
					this.elps_LM.Fill = brush;
					break;
				case 4:
					this.elps_LI.Fill = brush;
					break;
				case 5:
					this.elps_LT.Fill = brush;
					break;
				case 6:
					this.elps_RT.Fill = brush;
					break;
				case 7:
					this.elps_RI.Fill = brush;
					break;
				case 8:
					this.elps_RM.Fill = brush;
					break;
				case 9:
					this.elps_RR.Fill = brush;
					break;
				case 10:
					this.elps_RL.Fill = brush;
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// Runs whenever chk_LL becomes ticked, whether by the user or by code. The circle is
		/// always painted blue. The selection moves to 1 only for a user's choice
		/// (isenrolledfinghighlighted true and bnoenroll false), after the finger recorded before
		/// it has its box unticked. Enrollment starts only when LL shows the finger is not
		/// enrolled. Example: after a declined delete, bnoenroll and LL are both true, so only the
		/// paint happens and bnoenroll is reset.
		/// </summary>
		private void chk_LL_Checked(object sender, RoutedEventArgs e)
		{
			this.FillBlue(1);
			if (isenrolledfinghighlighted && !bnoenroll)
			{
				if (selectedfingerforenrollment != 0)
				{
					this.uncheckprevselectfinger(selectedfingerforenrollment);
				}
				selectedfingerforenrollment = 1;
			}
			// Cleared on every pass, so bnoenroll affects exactly one Checked event.
			bnoenroll = false;
			if (!LL)
			{
				this.Enrollmode();
			}
		}

		/// <summary>
		/// Same steps as chk_LL_Checked for finger number 2, gated by LR.
		/// </summary>
		private void chk_LR_Checked(object sender, RoutedEventArgs e)
		{
			this.FillBlue(2);
			if (isenrolledfinghighlighted && !bnoenroll)
			{
				if (selectedfingerforenrollment != 0)
				{
					this.uncheckprevselectfinger(selectedfingerforenrollment);
				}
				selectedfingerforenrollment = 2;
			}
			bnoenroll = false;
			if (!LR)
			{
				this.Enrollmode();
			}
		}

		/// <summary>
		/// Same steps for finger number 3, gated by LM.
		/// </summary>
		private void chk_LM_Checked(object sender, RoutedEventArgs e)
		{
			this.FillBlue(3);
			if (isenrolledfinghighlighted && !bnoenroll)
			{
				if (selectedfingerforenrollment != 0)
				{
					this.uncheckprevselectfinger(selectedfingerforenrollment);
				}
				selectedfingerforenrollment = 3;
			}
			bnoenroll = false;
			if (!LM)
			{
				this.Enrollmode();
			}
		}

		/// <summary>
		/// Same steps for finger number 4, gated by LI.
		/// </summary>
		private void chk_LI_Checked(object sender, RoutedEventArgs e)
		{
			this.FillBlue(4);
			if (isenrolledfinghighlighted && !bnoenroll)
			{
				if (selectedfingerforenrollment != 0)
				{
					this.uncheckprevselectfinger(selectedfingerforenrollment);
				}
				selectedfingerforenrollment = 4;
			}
			bnoenroll = false;
			if (!LI)
			{
				this.Enrollmode();
			}
		}

		/// <summary>
		/// Same steps for finger number 5, gated by LT.
		/// </summary>
		private void chk_LT_Checked(object sender, RoutedEventArgs e)
		{
			this.FillBlue(5);
			if (isenrolledfinghighlighted && !bnoenroll)
			{
				if (selectedfingerforenrollment != 0)
				{
					this.uncheckprevselectfinger(selectedfingerforenrollment);
				}
				selectedfingerforenrollment = 5;
			}
			bnoenroll = false;
			if (!LT)
			{
				this.Enrollmode();
			}
		}

		/// <summary>
		/// Same steps for finger number 6, gated by RT.
		/// </summary>
		private void chk_RT_Checked(object sender, RoutedEventArgs e)
		{
			this.FillBlue(6);
			if (isenrolledfinghighlighted && !bnoenroll)
			{
				if (selectedfingerforenrollment != 0)
				{
					this.uncheckprevselectfinger(selectedfingerforenrollment);
				}
				selectedfingerforenrollment = 6;
			}
			bnoenroll = false;
			if (!RT)
			{
				this.Enrollmode();
			}
		}

		/// <summary>
		/// Same steps for finger number 7, gated by RI.
		/// </summary>
		private void chk_RI_Checked(object sender, RoutedEventArgs e)
		{
			this.FillBlue(7);
			if (isenrolledfinghighlighted && !bnoenroll)
			{
				if (selectedfingerforenrollment != 0)
				{
					this.uncheckprevselectfinger(selectedfingerforenrollment);
				}
				selectedfingerforenrollment = 7;
			}
			bnoenroll = false;
			if (!RI)
			{
				this.Enrollmode();
			}
		}

		/// <summary>
		/// Same steps for finger number 8, gated by RM.
		/// </summary>
		private void chk_RM_Checked(object sender, RoutedEventArgs e)
		{
			this.FillBlue(8);
			if (isenrolledfinghighlighted && !bnoenroll)
			{
				if (selectedfingerforenrollment != 0)
				{
					this.uncheckprevselectfinger(selectedfingerforenrollment);
				}
				selectedfingerforenrollment = 8;
			}
			bnoenroll = false;
			if (!RM)
			{
				this.Enrollmode();
			}
		}

		/// <summary>
		/// Same steps for finger number 9, gated by RR.
		/// </summary>
		private void chk_RR_Checked(object sender, RoutedEventArgs e)
		{
			this.FillBlue(9);
			if (isenrolledfinghighlighted && !bnoenroll)
			{
				if (selectedfingerforenrollment != 0)
				{
					this.uncheckprevselectfinger(selectedfingerforenrollment);
				}
				selectedfingerforenrollment = 9;
			}
			bnoenroll = false;
			if (!RR)
			{
				this.Enrollmode();
			}
		}

		/// <summary>
		/// Same steps for finger number 10, gated by RL.
		/// </summary>
		private void chk_RL_Checked(object sender, RoutedEventArgs e)
		{
			this.FillBlue(10);
			if (isenrolledfinghighlighted && !bnoenroll)
			{
				if (selectedfingerforenrollment != 0)
				{
					this.uncheckprevselectfinger(selectedfingerforenrollment);
				}
				selectedfingerforenrollment = 10;
			}
			bnoenroll = false;
			if (!RL)
			{
				this.Enrollmode();
			}
		}
		
		/// <summary>
		/// Turns the circle white and clears the box's local Style, so the box falls back to its
		/// default look. The other nine Unchecked handlers do the same for their own numbers.
		/// </summary>
		private void chk_LL_Unchecked(object sender, RoutedEventArgs e)
		{
			this.FillWhite(1);
			chk_LL.Style = null;
		}

		private void chk_LR_Unchecked(object sender, RoutedEventArgs e)
		{
			this.FillWhite(2);
			chk_LR.Style = null;
		}

		private void chk_LM_Unchecked(object sender, RoutedEventArgs e)
		{
			this.FillWhite(3);
			chk_LM.Style = null;
		}

		private void chk_LI_Unchecked(object sender, RoutedEventArgs e)
		{
			this.FillWhite(4);
			chk_LI.Style = null;
		}

		private void chk_LT_Unchecked(object sender, RoutedEventArgs e)
		{
			this.FillWhite(5);
			chk_LT.Style = null;
		}

		private void chk_RT_Unchecked(object sender, RoutedEventArgs e)
		{
			this.FillWhite(6);
			chk_RT.Style = null;
		}

		private void chk_RI_Unchecked(object sender, RoutedEventArgs e)
		{
			this.FillWhite(7);
			chk_RI.Style = null;
		}

		private void chk_RM_Unchecked(object sender, RoutedEventArgs e)
		{
			this.FillWhite(8);
			chk_RM.Style = null;
		}

		private void chk_RR_Unchecked(object sender, RoutedEventArgs e)
		{
			this.FillWhite(9);
			chk_RR.Style = null;
		}

		private void chk_RL_Unchecked(object sender, RoutedEventArgs e)
		{
			this.FillWhite(10);
			chk_RL.Style = null;
		}

		/// <summary>
		/// Offers to delete the enrolled finger 2. With no sensor, it re-ticks the box and shows
		/// Str_SensornotConnected if no other box is open. With a sensor, it asks Yes/No with Yes
		/// preselected; on Yes it calls Functions.DeleteTemplate(2) and takes 0 as success. On
		/// success the box is unticked and LR cleared, so a later tick enrolls the finger again. On
		/// No or a non-zero result the box is re-ticked with bnoenroll set, so its Checked handler
		/// neither moves the selection nor starts enrollment.
		/// </summary>
		private void chk_LR_Intermediate(object sender, RoutedEventArgs e)
		{

			#region Intermediate
			int numSensor = 0;
			// The sensor count is read again on each attempt; 0 or a negative count takes the else
			// branch.
			numSensor = Functions.NumberofSensors();
			if (numSensor > 0)
			{
				_result = MessageBoxUtils.WPFMessageBox.Show( Application.Current.MainWindow, FPManager.Resources.Strings.Str_DeleteEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, System.Windows.MessageBoxOptions.None);
				// Show leaves isDisplayed true, so it is cleared at once; otherwise every later
				// isDisplayed check would skip its box.
				MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
				if (_result == MessageBoxResult.Yes)
				{
					if (Functions.DeleteTemplate(2) == 0)
					{
						chk_LR.IsChecked = false;
						LR = false;
						// Read after the delete; when it is true the page moves on to the password
						// view through LoadPasswordWindow. ReloadEnrollments clears it again.
						if (Functions.delete_template)
						{
							this.LoadPasswordWindow();
						}
					}
					else
					{
						// bnoenroll must be set before IsChecked, because the next line raises the
						// Checked handler that reads it.
						bnoenroll = true;
						chk_LR.IsChecked = true;
						this.FillBlue(2);
					}
				}
				else
				{
					bnoenroll = true;
					chk_LR.IsChecked = true;
					this.FillBlue(2);
				}
			}
			else
			{
				bnoenroll = true;
				chk_LR.IsChecked = true;
				this.FillBlue(2);
				// The notice is skipped while another box is already on screen.
				if (!WPFMessageBoxWindow.isDisplayed)
				{
					_result = MessageBoxUtils.WPFMessageBox.Show( Application.Current.MainWindow, FPManager.Resources.Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, System.Windows.MessageBoxOptions.None);
					MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
				}
			}
			#endregion
		}

		/// <summary>
		/// Same flow as chk_LR_Intermediate for finger 1: DeleteTemplate(1), chk_LL and LL.
		/// </summary>
		private void chk_LL_Intermediate(object sender, RoutedEventArgs e)
		{
			#region Intermediate
			int numSensor = 0;
			numSensor = Functions.NumberofSensors();
			if (numSensor > 0)
			{
				_result = MessageBoxUtils.WPFMessageBox.Show( Application.Current.MainWindow, FPManager.Resources.Strings.Str_DeleteEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, System.Windows.MessageBoxOptions.None);
				MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
				if (_result == MessageBoxResult.Yes)
				{
					if (Functions.DeleteTemplate(1) == 0)
					{
						chk_LL.IsChecked = false;
						LL = false;
						if (Functions.delete_template)
						{
							this.LoadPasswordWindow();
						}
					}
					else
					{
						bnoenroll = true;
						chk_LL.IsChecked = true;
						this.FillBlue(1);
					}
				}
				else
				{
					bnoenroll = true;
					chk_LL.IsChecked = true;
					this.FillBlue(1);
				}
			}
			else
			{
				bnoenroll = true;
				chk_LL.IsChecked = true;
				this.FillBlue(1);
				if (!WPFMessageBoxWindow.isDisplayed)
				{
					_result = MessageBoxUtils.WPFMessageBox.Show( Application.Current.MainWindow, FPManager.Resources.Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, System.Windows.MessageBoxOptions.None);
					MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
				}
			}
			#endregion
		}

		/// <summary>
		/// Same flow for finger 3: DeleteTemplate(3), chk_LM and LM.
		/// </summary>
		private void chk_LM_Intermediate(object sender, RoutedEventArgs e)
		{
			#region Intermediate
			int numSensor = 0;
			numSensor = Functions.NumberofSensors();
			if (numSensor > 0)
			{
				_result = MessageBoxUtils.WPFMessageBox.Show( Application.Current.MainWindow, FPManager.Resources.Strings.Str_DeleteEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, System.Windows.MessageBoxOptions.None);
				MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
				if (_result == MessageBoxResult.Yes)
				{
					if (Functions.DeleteTemplate(3) == 0)
					{
						chk_LM.IsChecked = false;
						LM = false;
						if (Functions.delete_template)
						{
							this.LoadPasswordWindow();
						}
					}
					else
					{
						bnoenroll = true;
						chk_LM.IsChecked = true;
						this.FillBlue(3);
					}
				}
				else
				{
					bnoenroll = true;
					chk_LM.IsChecked = true;
					this.FillBlue(3);
				}
			}
			else
			{
				bnoenroll = true;
				chk_LM.IsChecked = true;
				this.FillBlue(3);
				if (!WPFMessageBoxWindow.isDisplayed)
				{
					_result = MessageBoxUtils.WPFMessageBox.Show( Application.Current.MainWindow, FPManager.Resources.Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, System.Windows.MessageBoxOptions.None);
					MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
				}
			}
			#endregion
		}

		/// <summary>
		/// Same flow for finger 4: DeleteTemplate(4), chk_LI and LI.
		/// </summary>
		private void chk_LI_Intermediate(object sender, RoutedEventArgs e)
		{
			#region Intermediate
			int numSensor = 0;
			numSensor = Functions.NumberofSensors();
			if (numSensor > 0)
			{
				_result = MessageBoxUtils.WPFMessageBox.Show( Application.Current.MainWindow, FPManager.Resources.Strings.Str_DeleteEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, System.Windows.MessageBoxOptions.None);
				MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
				if (_result == MessageBoxResult.Yes)
				{
					if (Functions.DeleteTemplate(4) == 0)
					{
						chk_LI.IsChecked = false;
						LI = false;
						if (Functions.delete_template)
						{
							this.LoadPasswordWindow();
						}
					}
					else
					{
						bnoenroll = true;
						chk_LI.IsChecked = true;
						this.FillBlue(4);
					}
				}
				else
				{
					bnoenroll = true;
					chk_LI.IsChecked = true;
					this.FillBlue(4);
				}
			}
			else
			{
				bnoenroll = true;
				chk_LI.IsChecked = true;
				this.FillBlue(4);
				if (!WPFMessageBoxWindow.isDisplayed)
				{
					_result = MessageBoxUtils.WPFMessageBox.Show( Application.Current.MainWindow, FPManager.Resources.Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, System.Windows.MessageBoxOptions.None);
					MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
				}
			}
			#endregion
		}
		/// <summary>
		/// Same flow for finger 5: DeleteTemplate(5), chk_LT and LT.
		/// </summary>
		private void chk_LT_Intermediate(object sender, RoutedEventArgs e)
		{
			#region Intermediate
			int numSensor = 0;
			numSensor = Functions.NumberofSensors();
			if (numSensor > 0)
			{
				_result = MessageBoxUtils.WPFMessageBox.Show( Application.Current.MainWindow, FPManager.Resources.Strings.Str_DeleteEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, System.Windows.MessageBoxOptions.None);
				MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
				if (_result == MessageBoxResult.Yes)
				{
					if (Functions.DeleteTemplate(5) == 0)
					{
						chk_LT.IsChecked = false;
						LT = false;
						if (Functions.delete_template)
						{
							this.LoadPasswordWindow();
						}
					}
					else
					{
						bnoenroll = true;
						chk_LT.IsChecked = true;
						this.FillBlue(5);
					}
				}
				else
				{
					bnoenroll = true;
					chk_LT.IsChecked = true;
					this.FillBlue(5);
				}
			}
			else
			{
				bnoenroll = true;
				chk_LT.IsChecked = true;
				this.FillBlue(5);
				if (!WPFMessageBoxWindow.isDisplayed)
				{
					_result = MessageBoxUtils.WPFMessageBox.Show( Application.Current.MainWindow, FPManager.Resources.Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, System.Windows.MessageBoxOptions.None);
					MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
				}
			}
			#endregion
		}

		/// <summary>
		/// Same flow for finger 6: DeleteTemplate(6), chk_RT and RT.
		/// </summary>
		private void chk_RT_Intermediate(object sender, RoutedEventArgs e)
		{
			#region Intermediate
			int numSensor = 0;
			numSensor = Functions.NumberofSensors();
			if (numSensor > 0)
			{
				_result = MessageBoxUtils.WPFMessageBox.Show( Application.Current.MainWindow, FPManager.Resources.Strings.Str_DeleteEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, System.Windows.MessageBoxOptions.None);
				MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
				if (_result == MessageBoxResult.Yes)
				{
					if (Functions.DeleteTemplate(6) == 0)
					{
						chk_RT.IsChecked = false;
						RT = false;
						if (Functions.delete_template)
						{
							this.LoadPasswordWindow();
						}
					}
					else
					{
						bnoenroll = true;
						chk_RT.IsChecked = true;
						this.FillBlue(6);
					}
				}
				else
				{
					bnoenroll = true;
					chk_RT.IsChecked = true;
					this.FillBlue(6);
				}
			}
			else
			{
				bnoenroll = true;
				chk_RT.IsChecked = true;
				this.FillBlue(6);
				if (!WPFMessageBoxWindow.isDisplayed)
				{
					_result = MessageBoxUtils.WPFMessageBox.Show( Application.Current.MainWindow, FPManager.Resources.Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, System.Windows.MessageBoxOptions.None);
					MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
				}
			}
			#endregion
		}

		/// <summary>
		/// Same flow for finger 7: DeleteTemplate(7), chk_RI and RI.
		/// </summary>
		private void chk_RI_Intermediate(object sender, RoutedEventArgs e)
		{
			#region Intermediate
			int numSensor = 0;
			numSensor = Functions.NumberofSensors();
			if (numSensor > 0)
			{
				// This Show overload passes no owner, so the confirmation opens without being
				// centred over the main window.
				_result = MessageBoxUtils.WPFMessageBox.Show(FPManager.Resources.Strings.Str_DeleteEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, System.Windows.MessageBoxOptions.None);
				MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
				if (_result == MessageBoxResult.Yes)
				{
					if (Functions.DeleteTemplate(7) == 0)
					{
						chk_RI.IsChecked = false;
						RI = false;
						if (Functions.delete_template)
						{
							this.LoadPasswordWindow();
						}
					}
					else
					{
						bnoenroll = true;
						chk_RI.IsChecked = true;
						this.FillBlue(7);
					}
				}
				else
				{
					bnoenroll = true;
					chk_RI.IsChecked = true;
					this.FillBlue(7);
				}
			}
			else
			{
				bnoenroll = true;
				chk_RI.IsChecked = true;
				this.FillBlue(7);
				if (!WPFMessageBoxWindow.isDisplayed)
				{
					_result = MessageBoxUtils.WPFMessageBox.Show( Application.Current.MainWindow, FPManager.Resources.Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, System.Windows.MessageBoxOptions.None);
					MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
				}
			}
			#endregion
		}

		/// <summary>
		/// Same flow for finger 8: DeleteTemplate(8), chk_RM and RM.
		/// </summary>
		private void chk_RM_Intermediate(object sender, RoutedEventArgs e)
		{
			#region Intermediate
			int numSensor = 0;
			numSensor = Functions.NumberofSensors();
			if (numSensor > 0)
			{
				_result = MessageBoxUtils.WPFMessageBox.Show( Application.Current.MainWindow, FPManager.Resources.Strings.Str_DeleteEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, System.Windows.MessageBoxOptions.None);
				MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
				if (_result == MessageBoxResult.Yes)
				{
					if (Functions.DeleteTemplate(8) == 0)
					{
						chk_RM.IsChecked = false;
						RM = false;
						if (Functions.delete_template)
						{
							this.LoadPasswordWindow();
						}
					}
					else
					{
						bnoenroll = true;
						chk_RM.IsChecked = true;
						this.FillBlue(8);
					}
				}
				else
				{
					bnoenroll = true;
					chk_RM.IsChecked = true;
					this.FillBlue(8);
				}
			}
			else
			{
				bnoenroll = true;
				chk_RM.IsChecked = true;
				this.FillBlue(8);
				if (!WPFMessageBoxWindow.isDisplayed)
				{
					_result = MessageBoxUtils.WPFMessageBox.Show( Application.Current.MainWindow, FPManager.Resources.Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, System.Windows.MessageBoxOptions.None);
					MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
				}
			}
			#endregion
		}

		/// <summary>
		/// Same flow for finger 9: DeleteTemplate(9), chk_RR and RR.
		/// </summary>
		private void chk_RR_Intermediate(object sender, RoutedEventArgs e)
		{
			#region Intermediate
			int numSensor = 0;
			numSensor = Functions.NumberofSensors();
			if (numSensor > 0)
			{
				_result = MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, FPManager.Resources.Strings.Str_DeleteEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, System.Windows.MessageBoxOptions.None);
				MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
				if (_result == MessageBoxResult.Yes)
				{
					if (Functions.DeleteTemplate(9) == 0)
					{
						chk_RR.IsChecked = false;
						RR = false;
						if (Functions.delete_template)
						{
							this.LoadPasswordWindow();
						}
					}
					else
					{
						bnoenroll = true;
						chk_RR.IsChecked = true;
						this.FillBlue(9);
					}
				}
				else
				{
					bnoenroll = true;
					chk_RR.IsChecked = true;
					this.FillBlue(9);
				}
			}
			else
			{
				bnoenroll = true;
				chk_RR.IsChecked = true;
				this.FillBlue(9);
				if (!WPFMessageBoxWindow.isDisplayed)
				{
					_result = MessageBoxUtils.WPFMessageBox.Show( Application.Current.MainWindow, FPManager.Resources.Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, System.Windows.MessageBoxOptions.None);
					MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
				}
			}
			#endregion
		}

		/// <summary>
		/// Same flow for finger 10: DeleteTemplate(10), chk_RL and RL.
		/// </summary>
		private void chk_RL_Intermediate(object sender, RoutedEventArgs e)
		{
			#region Intermediate
			int numSensor = 0;
			numSensor = Functions.NumberofSensors();
			if (numSensor > 0)
			{
				_result = MessageBoxUtils.WPFMessageBox.Show( Application.Current.MainWindow, FPManager.Resources.Strings.Str_DeleteEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, System.Windows.MessageBoxOptions.None);
				MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
				if (_result == MessageBoxResult.Yes)
				{
					if (Functions.DeleteTemplate(10) == 0)
					{
						chk_RL.IsChecked = false;
						RL = false;
						if (Functions.delete_template)
						{
							this.LoadPasswordWindow();
						}
					}
					else
					{
						bnoenroll = true;
						chk_RL.IsChecked = true;
						this.FillBlue(10);
					}
				}
				else
				{
					bnoenroll = true;
					chk_RL.IsChecked = true;
					this.FillBlue(10);
				}
			}
			else
			{
				bnoenroll = true;
				chk_RL.IsChecked = true;
				this.FillBlue(10);
				if (!WPFMessageBoxWindow.isDisplayed)
				{
					_result = MessageBoxUtils.WPFMessageBox.Show( Application.Current.MainWindow, FPManager.Resources.Strings.Str_SensornotConnected, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, System.Windows.MessageBoxOptions.None);
					MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
				}
			}
			#endregion
		}

		/// <summary>
		/// The sender must be a CheckBox whose Tag text is "1" to "10", which gives the finger
		/// number. The handler hides the focus rectangle, paints an unticked box blue as a focus
		/// cue, and records the number, so that Return in UserControl_KeyDown acts on this box. A
		/// ticked box is already blue and only has its number recorded.
		/// </summary>
		private void FocusCapture(object sender, RoutedEventArgs e)
		{
			CheckBox chkbox = sender as CheckBox;
			chkbox.FocusVisualStyle = null;
			string index = chkbox.Tag.ToString();

			switch (index)
			{
				case "1":
					if (chk_LL.IsChecked == false)
					{
						this.FillBlue(1);
					}
					selectedfingerforenrollment = 1;
					break;
				case "2":
					if (chk_LR.IsChecked == false)
					{
						this.FillBlue(2);
					}
					selectedfingerforenrollment = 2;
					break;
				case "3":
					if (chk_LM.IsChecked == false)
					{
						this.FillBlue(3);
					}
					selectedfingerforenrollment = 3;
					break;
				case "4":
					if (chk_LI.IsChecked == false)
					{
						this.FillBlue(4);
					}
					selectedfingerforenrollment = 4;
					break;
				case "5":
					if (chk_LT.IsChecked == false)
					{
						this.FillBlue(5);
					}
					selectedfingerforenrollment = 5;
					break;
				case "6":
					if (chk_RT.IsChecked == false)
					{
						this.FillBlue(6);
					}
					selectedfingerforenrollment = 6;
					break;
				case "7":
					if (chk_RI.IsChecked == false)
					{
						this.FillBlue(7);
					}
					selectedfingerforenrollment = 7;
					break;
				case "8":
					if (chk_RM.IsChecked == false)
					{
						this.FillBlue(8);
					}
					selectedfingerforenrollment = 8;
					break;
				case "9":
					if (chk_RR.IsChecked == false)
					{
						this.FillBlue(9);
					}
					selectedfingerforenrollment = 9;
					break;
				case "10":
					if (chk_RL.IsChecked == false)
					{
						this.FillBlue(10);
					}
					selectedfingerforenrollment = 10;
					break;
				default:
					break;
			}

		}

		/// <summary>
		/// Clears the selection to 0, so Return does nothing until a box gets focus again. It also
		/// drops the local style and turns an unticked box white; ticked boxes stay blue.
		/// </summary>
		private void FocusLost(object sender, RoutedEventArgs e)
		{
			CheckBox chkbox = sender as CheckBox;
			chkbox.Style = null;
			string index = chkbox.Tag.ToString();

			selectedfingerforenrollment = 0;
			switch (index)
			{
				case "1":
					if (chk_LL.IsChecked == false)
					{
						this.FillWhite(1);
					}
					break;
				case "2":
					if (chk_LR.IsChecked == false)
					{
						this.FillWhite(2);
					}
					break;
				case "3":
					if (chk_LM.IsChecked == false)
					{
						this.FillWhite(3);
					}
					break;
				case "4":
					if (chk_LI.IsChecked == false)
					{
						this.FillWhite(4);
					}
					break;
				case "5":
					if (chk_LT.IsChecked == false)
					{
						this.FillWhite(5);
					}
					break;
				case "6":
					if (chk_RT.IsChecked == false)
					{
						this.FillWhite(6);
					}
					break;
				case "7":
					if (chk_RI.IsChecked == false)
					{
						this.FillWhite(7);
					}
					break;
				case "8":
					if (chk_RM.IsChecked == false)
					{
						this.FillWhite(8);
					}
					break;
				case "9":
					if (chk_RR.IsChecked == false)
					{
						this.FillWhite(9);
					}
					break;
				case "10":
					if (chk_RL.IsChecked == false)
					{
						this.FillWhite(10);
					}
					break;
				default:
					break;
			}
		}

		#region Mouse Events
		
		/// <summary>
		/// Runs when chk_LL gains or loses mouse capture. It drops the local style and whitens the
		/// circle if the box is unticked, undoing any blue from hover or focus.
		/// </summary>
		private void chk_LL_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			chk_LL.Style = null;
			if (chk_LL.IsChecked == false)
			{
				this.FillWhite(1);
			}
		}

		private void chk_LR_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			chk_LR.Style = null;
			if (chk_LR.IsChecked == false)
			{
				this.FillWhite(2);
			}
		}

		/// <summary>
		/// Finger number 8 belongs to chk_RM in every mapping of this class.
		/// </summary>
		private void chk_RM_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			chk_RM.Style = null;
			if (chk_RM.IsChecked == false)
			{
				this.FillWhite(8);
			}
		}

		private void chk_LM_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			chk_LM.Style = null;
			if (chk_LM.IsChecked == false)
			{
				this.FillWhite(3);
			}
		}

		private void chk_LI_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			chk_LI.Style = null;
			if (chk_LI.IsChecked == false)
			{
				this.FillWhite(4);
			}
		}

		private void chk_LT_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			chk_LT.Style = null;
			if (chk_LT.IsChecked == false)
			{
				this.FillWhite(5);
			}
		}

		private void chk_RT_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			chk_RT.Style = null;
			if (chk_RT.IsChecked == false)
			{
				this.FillWhite(6);
			}
		}

		private void chk_RI_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			chk_RI.Style = null;
			if (chk_RI.IsChecked == false)
			{
				this.FillWhite(7);
			}
		}

		private void chk_RR_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			chk_RR.Style = null;
			if (chk_RR.IsChecked == false)
			{
				this.FillWhite(9);
			}
		}

		private void chk_RL_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			chk_RL.Style = null;
			if (chk_RL.IsChecked == false)
			{
				this.FillWhite(10);
			}
		}

		#endregion

		/// <summary>
		/// Parameterless delegate type that wraps the lambdas passed to Dispatcher.BeginInvoke,
		/// which takes a Delegate rather than a bare lambda.
		/// </summary>
		public delegate void SimpleDelegate();

		#region Events

		/// <summary>
		/// Clears the page name that Window_Loaded set.
		/// </summary>
		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			ValidityFMAWizard.pageControl = string.Empty;
		}

		/// <summary>
		/// Records that the password page should load, clears ValidityFMAPasswordView.isEnrolled,
		/// and then presses the wizard's navigation button through PageNavigation.
		/// </summary>
		private void LoadPasswordWindow()
		{
			loadPassword = true;
			ValidityFMAPasswordView.isEnrolled = false;
			this.PageNavigation();
		}

		/// <summary>
		/// Invokes ValidityFMAWizard.Nav_Btn through its UI Automation peer, which raises its Click
		/// as if it were pressed. This is skipped while tabselection is true.
		/// </summary>
		private void PageNavigation()
		{
			if (!tabselection)
			{
				var peer = new ButtonAutomationPeer(ValidityFMAWizard.Nav_Btn);
				var invokeProv = peer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
				invokeProv.Invoke();
			}
		}

		/// <summary>
		/// Unticks the box for number finger; 0 or any number outside 1 to 10 does nothing.
		/// Unticking raises that box's Unchecked handler, which paints it white.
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

		/// <summary>
		/// Hover highlight: an unticked box turns blue while the pointer is over it, and
		/// MouseLeave_Checkbox undoes this. Ticked boxes are already blue and are left alone. The
		/// Tag supplies the number, as in FocusCapture.
		/// </summary>
		private void MouseEnter_Checkbox(object sender, MouseEventArgs e)
		{
			CheckBox chkbox = sender as CheckBox;
			string index = chkbox.Tag.ToString();

			switch (index)
			{
				case "1":
					if (chk_LL.IsChecked == false)
					{
						this.FillBlue(1);
					}
					break;
				case "2":
					if (chk_LR.IsChecked == false)
					{
						this.FillBlue(2);
					}
					break;
				case "3":
					if (chk_LM.IsChecked == false)
					{
						this.FillBlue(3);
					}
					break;
				case "4":
					if (chk_LI.IsChecked == false)
					{
						this.FillBlue(4);
					}
					break;
				case "5":
					if (chk_LT.IsChecked == false)
					{
						this.FillBlue(5);
					}
					break;
				case "6":
					if (chk_RT.IsChecked == false)
					{
						this.FillBlue(6);
					}
					break;
				case "7":
					if (chk_RI.IsChecked == false)
					{
						this.FillBlue(7);
					}
					break;
				case "8":
					if (chk_RM.IsChecked == false)
					{
						this.FillBlue(8);
					}
					break;
				case "9":
					if (chk_RR.IsChecked == false)
					{
						this.FillBlue(9);
					}
					break;
				case "10":
					if (chk_RL.IsChecked == false)
					{
						this.FillBlue(10);
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Ends the hover highlight by turning an unticked box white again; ticked boxes keep their
		/// blue.
		/// </summary>
		private void MouseLeave_Checkbox(object sender, MouseEventArgs e)
		{
			CheckBox chkbox = sender as CheckBox;
			string index = chkbox.Tag.ToString();

			switch (index)
			{
				case "1":
					if (chk_LL.IsChecked == false)
					{
						this.FillWhite(1);
					}
					break;
				case "2":
					if (chk_LR.IsChecked == false)
					{
						this.FillWhite(2);
					}
					break;
				case "3":
					if (chk_LM.IsChecked == false)
					{
						this.FillWhite(3);
					}
					break;
				case "4":
					if (chk_LI.IsChecked == false)
					{
						this.FillWhite(4);
					}
					break;
				case "5":
					if (chk_LT.IsChecked == false)
					{
						this.FillWhite(5);
					}
					break;
				case "6":
					if (chk_RT.IsChecked == false)
					{
						this.FillWhite(6);
					}
					break;
				case "7":
					if (chk_RI.IsChecked == false)
					{
						this.FillWhite(7);
					}
					break;
				case "8":
					if (chk_RM.IsChecked == false)
					{
						this.FillWhite(8);
					}
					break;
				case "9":
					if (chk_RR.IsChecked == false)
					{
						this.FillWhite(9);
					}
					break;
				case "10":
					if (chk_RL.IsChecked == false)
					{
						this.FillWhite(10);
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Return toggles the box recorded in selectedfingerforenrollment. A ticked box goes to
		/// null, its third state, rather than false, and the selection is cleared. An unticked box
		/// becomes ticked, which raises its Checked handler and may start enrollment. Example:
		/// focus on chk_RI (Tag "7"), then Return on an enrolled finger sets the selection to 0 and
		/// chk_RI.IsChecked to null.
		/// </summary>
		private void UserControl_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				if (selectedfingerforenrollment != 0)
				{
					// The flag stays true afterwards, so a delete made from the keyboard does not
					// press Nav_Btn in PageNavigation until ReloadEnrollments or Window_Loaded
					// clears it.
					tabselection = true;
					switch (selectedfingerforenrollment)
					{
						case 1:
							if (chk_LL.IsChecked == true)
							{
								selectedfingerforenrollment = 0;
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
								selectedfingerforenrollment = 0;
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
								chk_RL.IsChecked = null;
							}
							else
							{
								chk_RL.IsChecked = true;
							}
							break;
						default:
							break;
					}
				}
			}
		}
		/// <summary>
		/// Swaps the capture view for the video panel and stops the capture in progress.
		/// cancelEnroll is set so that RunWorkerCompleted shows no failure box. The session is then
		/// cancelled and closed, and hSession is zeroed so DoWork does not close it again. DoWork
		/// does not read CancellationPending itself. The play button starts with the pause look
		/// because the storyboard is running.
		/// </summary>
		private void showme_btn_Click(object sender, RoutedEventArgs e)
		{
			beginStoryBoard.Storyboard.Begin();
			swipe_prog.Visibility = Visibility.Hidden;
			swipe_progress.Visibility = Visibility.Hidden;
			can_btn.Visibility = Visibility.Hidden;
			video_play.Visibility = Visibility.Visible;
			play_btn.Visibility = Visibility.Visible;
			cancelEnroll = true;
			
			m_BackgroundWorker.CancelAsync();
			WinBioAPIS.WinBioCancel(hSession);
			WinBioAPIS.WinBioCloseSession(hSession);
			hSession = IntPtr.Zero;
			play_btn.Style = (Style)this.FindResource("PauseBtnUp");
			isPaused = false;
			isPlayed = false;

			beginStoryBoard.Storyboard.Begin();
		}

		/// <summary>
		/// Stops the video and marks it paused, so the next play_btn_Checked restarts the
		/// storyboard from the start.
		/// </summary>
		private void enroll_video_MediaEnded(object sender, RoutedEventArgs e)
		{
			enroll_video.Stop();
			play_btn.Style = (Style)this.FindResource("PlayBtnUp");
			isPaused = true;
			isPlayed = false;
		}

		/// <summary>
		/// Closes the video panel and brings back the capture view. The selection is restored from
		/// selectedFinger, which DoWork saved, because focus handlers may have cleared
		/// selectedfingerforenrollment in the meantime. The worker is restarted unless the last run
		/// already enrolled the finger.
		/// </summary>
		private void cls_btn_Click(object sender, RoutedEventArgs e)
		{
			beginStoryBoard.Storyboard.Stop();
			video_play.Visibility = Visibility.Hidden;
			swipe_prog.Visibility = Visibility.Visible;
			swipe_progress.Visibility = Visibility.Visible;
			can_btn.Visibility = Visibility.Visible;
			selectedfingerforenrollment = this.selectedFinger;
			if (!enrolled)
			{
				m_BackgroundWorker.RunWorkerAsync();
			}
		}
		#endregion

		#region Enrollment
		
		/// <summary>
		/// Unticks all ten boxes; each box that was ticked raises Unchecked and turns white. The LL
		/// to RL flags are left unchanged.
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
		/// Shows the enrollment panel for the selected finger and starts the worker. can_btn stays
		/// disabled until DoWork has a session and a subfactor and enables it again. Numbers 1 to 5
		/// get one hand picture and 6 to 10 the other, and the matching ring is made visible.
		/// Example: selection 4 loads the left picture and shows elp_LI. With selection 0 no
		/// picture or ring changes, but the worker still starts.
		/// </summary>
		private void Enrollmode()
		{
			this.Selection_border.Visibility = Visibility.Hidden;
			this.Enroll_border.Visibility = Visibility.Visible;
			this.swipe_prog.Foreground = Brushes.Black;
			this.swipe_prog.Text = FPManager.Resources.Strings.Str_WaitForSwipe;
			this.can_btn.IsEnabled = false;

			if (selectedfingerforenrollment > 0 && selectedfingerforenrollment <= 5)
			{
				this.hand_img.Source = new BitmapImage(new Uri("pack://application:,,,/FingerprintManager_Hand_Single_Left.png"));
			}
			else if (selectedfingerforenrollment != 0)
			{
				this.hand_img.Source = new BitmapImage(new Uri("pack://application:,,,/FingerprintManager_Hand_Single_NoRings.png"));
				
			}
			switch (selectedfingerforenrollment)
			{
				case 1:
					this.elp_LL.Opacity = 1;
					break;
				case 2:
					this.elp_LR.Opacity = 1;
					break;
				case 3:
					this.elp_LM.Opacity = 1;
					break;
				case 4:
					this.elp_LI.Opacity = 1;
					break;
				case 5:
					this.elp_LT.Opacity = 1;
					break;
				case 6:
					this.elp_RT.Opacity = 1;
					break;
				case 7:
					this.elp_RI.Opacity = 1;
					break;
				case 8:
					this.elp_RM.Opacity = 1;
					break;
				case 9:
					this.elp_RR.Opacity = 1;
					break;
				case 10:
					this.elp_RL.Opacity = 1;
					break;
			}

			// RunWorkerAsync throws InvalidOperationException while the worker is still busy, so
			// this must only be reached after the previous run has completed.
			m_BackgroundWorker.RunWorkerAsync();

		}

		/// <summary>
		/// Resets the enrollment panel for its next use: every ring hidden, text and bar emptied,
		/// the success mark hidden, and the button label set back to Cancel from Finish.
		/// </summary>
		private void HideAll()
		{
			this.elp_LL.Opacity = 0;
			this.elp_LR.Opacity = 0;
			this.elp_LM.Opacity = 0;
			this.elp_LI.Opacity = 0;
			this.elp_LT.Opacity = 0;
			this.elp_RT.Opacity = 0;
			this.elp_RI.Opacity = 0;
			this.elp_RM.Opacity = 0;
			this.elp_RR.Opacity = 0;
			this.elp_RL.Opacity = 0;
			this.swipe_prog.Text = string.Empty;
			this.swipe_progress.Value = 0;
			this.swipe_sucs.Visibility = Visibility.Hidden;
			this.can_btn.Content = FPManager.Resources.Strings.ValidityWizardView_Button_Cancel;
		}

		/// <summary>
		/// Static, so it holds the worker of the most recently constructed instance.
		/// </summary>
		public static BackgroundWorker m_BackgroundWorker;
		private MessageBoxResult _result = System.Windows.MessageBoxResult.None;
		/// <summary>
		/// Captures made in the current run, reset at the start of DoWork; the "more than 12" and
		/// "fewer than 5" checks read it.
		/// </summary>
		private int swipecount = 0;
		private int goodswipes = 0;
		/// <summary>
		/// Enrolled finger names, read by ReloadEnrollments up to numfing entries.
		/// </summary>
		public static winbiowrapper.Types.FingerPos[] enrollments;
		/// <summary>
		/// True once a commit succeeded in this run; it steers RunWorkerCompleted and
		/// cls_btn_Click.
		/// </summary>
		public static bool enrolled = false;
		/// <summary>
		/// Set when the commit reports a duplicate; RunWorkerCompleted then shows the
		/// already-enrolled message.
		/// </summary>
		public static bool duplicatefinger = false;
		public static bool toCommit = false;
		/// <summary>
		/// When true, RunWorkerCompleted shows no failure box, since a sensor message is already
		/// shown in swipe_prog.
		/// </summary>
		private bool noSensorconnected = false;
		public static bool inEnroll = false;
		private bool bNewTemplate = false;
		public static Button cancelBtn = null;
		/// <summary>
		/// Set when the user stops a run through showme_btn_Click or can_btn_Click, so
		/// RunWorkerCompleted shows no failure box; DoWork clears it when a run starts.
		/// </summary>
		public static bool cancelEnroll = false;
		/// <summary>
		/// Copy taken at the start of DoWork, so a run keeps its finger even if the focus handlers
		/// change the static selection meanwhile.
		/// </summary>
		private int selectedFinger = 0;
		private int numfing;
		/// <summary>
		/// isPaused and isPlayed track the video state for the play button handlers; MediaEnded
		/// sets isPaused.
		/// </summary>
		private bool isPaused = false;
		private bool isPlayed = false;
		public static string notSet = string.Empty;

		#region Background Worker
		/// <summary>
		/// Runs on a worker thread, so every control change is posted through
		/// Dispatcher.BeginInvoke or ReportProgress. Per-run flags are reset first. It opens a
		/// session, maps the finger to a subfactor, begins enrollment and loops on captures until a
		/// commit or an error stops it. Exceptions are only logged, so RunWorkerCompleted decides
		/// by the flags alone.
		/// </summary>
		private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			uint retVal = 0;
			Types.WINBIO_REJECT_DETAIL rejectDetail = Types.WINBIO_REJECT_DETAIL.WINBIO_FP_SUCCESS;
			bool retmade = false;
			duplicatefinger = false;
			toCommit = false;
			Functions.gbiometrics_disabled = false;
			inEnroll = true;
			selectedFinger = selectedfingerforenrollment;
			cancelEnroll = false;
			swipecount = 0;
			// The returned count is discarded here.
			Functions.NumberofSensors();
			enrolled = false;
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(
			() =>
			{
				this.swipe_prog.Text = FPManager.Resources.Strings.Str_WaitForSwipe;
				this.swipe_prog.Foreground = Brushes.Black;
				this.swipe_progress.Value = 0;
				
			}));

			try
			{
				Win32.OutputDebugString("ValidityFMA: Enrollment --> Enroll finger");
				// The handle comes back through ref into the static hSession, where the Cancel and
				// video handlers can reach it.
				retVal = WinBioAPIS.WinBioOpenSession(Types.WINBIO_BIOMETRIC_TYPE.WINBIO_TYPE_FINGERPRINT, Types.WINBIO_POOL_TYPE.WINBIO_POOL_SYSTEM, Types.WINBIO_SESSION_FLAGS.WINBIO_FLAG_DEFAULT, IntPtr.Zero, 0, IntPtr.Zero, ref hSession);
				if (retVal != 0)
				{
					// For this result the code sets Functions.gbiometrics_disabled and shows
					// Str_Biometrics_Off; any other non-zero result shows Str_Enrollmentfail.
					if (retVal == 0x80098032)
					{
						Functions.gbiometrics_disabled = true;
						this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(
						() =>
						{
							this.swipe_prog.Text = FPManager.Resources.Strings.Str_Biometrics_Off;
							this.swipe_prog.Foreground = Brushes.Red;
						}));
					}
					else
					{
						this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(
						() =>
						{
							this.swipe_prog.Text = FPManager.Resources.Strings.Str_Enrollmentfail;
							this.swipe_prog.Foreground = Brushes.Red;
						}));
					}
				}
				else
				{
					Types.WINBIO_BIOMETRIC_SUBTYPE subfactor = Functions.DetermineSubfactor(this.selectedFinger);

					// A subfactor of 0 skips enrollment with no message here; RunWorkerCompleted
					// then sees no enrollment and may show the failure box.
					if (subfactor != 0)
					{
						this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(
							() =>
							{
								this.can_btn.IsEnabled = true;
							}));
						Win32.OutputDebugString("ValidityFMA: Enrollment --> Sessionopened, BeginEnroll");
						retVal = WinBioAPIS.WinBioEnrollBegin(hSession, subfactor, Functions.unitid_global);
						
						if (retVal != 0)
						{
							// This EnrollBegin result shows Str_AlreadyEnrolledFinger, and any
							// other failure shows Str_Enrollmentfail. Both enable Cancel and make
							// it default, so Enter leaves the panel.
							if (retVal == 0x8009801C)
							{
								this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(
							() =>
							{
								this.swipe_prog.Text = FPManager.Resources.Strings.Str_AlreadyEnrolledFinger;
								this.swipe_prog.Foreground = Brushes.Red;
								this.can_btn.IsEnabled = true;
								this.can_btn.IsDefault = true;
							}));
							}
							else
							{
								this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(
								() =>
								{
									this.swipe_prog.Text = FPManager.Resources.Strings.Str_Enrollmentfail;
									this.swipe_prog.Foreground = Brushes.Red;
									this.can_btn.IsEnabled = true;
									this.can_btn.IsDefault = true;
								}));
							}
						}
						else
						{
							ValidityFMAWizard.bRemoveComplete = false;
							this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(
							() =>
							{
								this.can_btn.IsEnabled = true;
								this.can_btn.IsDefault = true;
							}));
							bool stopCapture = false;
							// Each pass waits in WinBioEnrollCapture for one capture or error;
							// setting stopCapture ends the loop after the current pass.
							while (!stopCapture)
							{
								Win32.OutputDebugString("ValidityFMA: Enrollment --> Waiting for Swipe...");
								retVal = WinBioAPIS.WinBioEnrollCapture(hSession, ref rejectDetail);
								Win32.OutputDebugString("ValidityFMA: Enrollment --> Swipe Captured");
								swipecount++;
								switch (retVal)
								{
									case 0:
										toCommit = true;
										goodswipes++;
										Types.WINBIO_IDENTITY Identity = new Types.WINBIO_IDENTITY();

										if (toCommit)
										{
											Win32.OutputDebugString("ValidityFMA: Enrollment --> Winbio Commit enrolled template");
											retVal = WinBioAPIS.WinBioEnrollCommit(hSession, ref Identity, ref bNewTemplate);
											if (retVal != 0)
											{
												// The code treats this commit result as a duplicate
												// finger: it reports 15 and sets duplicatefinger,
												// and RunWorkerCompleted then shows the
												// already-enrolled box and returns to the selection
												// panel.
												if (retVal == 0x8009802B)
												{
													m_BackgroundWorker.ReportProgress(15);
													duplicatefinger = true;
													Win32.OutputDebugString("ValidityFMA: Enrollment --> Failed to save enrolled template, duplicate fingerprint");
													stopCapture = true;
													// This break leaves case 0 of the switch, skipping
													// the credential step below, and stopCapture ends
													// the loop.
													break;
												}
												else
												{
													Win32.OutputDebugString("ValidityFMA: Enrollment --> Failed to save enrolled template");
													this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(
													() =>
													{
														this.swipe_prog.Text = FPManager.Resources.Strings.Str_Enrollmentfail;
														this.swipe_prog.Foreground = Brushes.Red;
													}));
													stopCapture = true;
													break;
												}
											}
											else
											{
												retmade = true;
												enrolled = true;
												// Adjusted here to match the new template;
												// RunWorkerCompleted reads the list again anyway.
												enrolledfingers++;
												// 100 triggers the complete state in
												// BackgroundWorker_ProgressChanged.
												m_BackgroundWorker.ReportProgress(100);
												Win32.OutputDebugString("ValidityFMA: Enrollment --> Saved enrolled template successfully");
												
											}
										}

										// Credentials are set once: only when none are set yet and
										// this run saved a template.
										if (!Functions.IsCredentialsSet())
										{
											if (retmade)
											{
												Functions.SetCredentials();
											}
										}

										stopCapture = true; //Commit done, enroll done
										break;

									// Both results land here. 0x00090001 with a success detail is
									// taken as an accepted partial capture; every other
									// combination goes to the reject-detail switch below.
									case 0x00090001:
									case 0x80098008:
										if (retVal == 0x00090001 && rejectDetail == Types.WINBIO_REJECT_DETAIL.WINBIO_FP_SUCCESS)
										{
											goodswipes++;
											// Each accepted partial adds 15 to the bar. Example:
											// after 6 accepted captures the bar reads 90, and
											// ProgressBar keeps Value within its Minimum and
											// Maximum.
											m_BackgroundWorker.ReportProgress(15);
											this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(
												() =>
												{
													this.swipe_prog.Text = FPManager.Resources.Strings.Str_WaitForSwipe;
													this.swipe_prog.Foreground = Brushes.Black;
												}));
											Win32.OutputDebugString("ValidityFMA: Enrollment --> Good quality swipe captured");
											// Every capture counts toward swipecount, rejected
											// ones included. Example: if the 13th capture is still
											// only an accepted partial, 13 > 12 shows
											// Str_Enrollmentfail and ends the loop.
											if (swipecount > 12)
											{
												this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(
												() =>
												{
													this.swipe_prog.Text = FPManager.Resources.Strings.Str_Enrollmentfail;
													this.swipe_prog.Foreground = Brushes.Red;
												}));
												stopCapture = true;
											}
											break;
										}
										// Each listed detail is reported as an ENROLLSTATUS value,
										// which ProgressChanged turns into a hint, and the loop
										// then waits for another capture. A detail not listed here
										// also continues, without a hint.
										switch (rejectDetail)
										{
											case Types.WINBIO_REJECT_DETAIL.WINBIO_FP_TOO_HIGH:
												m_BackgroundWorker.ReportProgress((int)Types.ENROLLSTATUS.FP_TOO_HIGH);
												Win32.OutputDebugString("ValidityFMA: Enrollment --> Bad swipe, FPTooHigh");
												break;
											case Types.WINBIO_REJECT_DETAIL.WINBIO_FP_TOO_LOW:
												m_BackgroundWorker.ReportProgress((int)Types.ENROLLSTATUS.FP_TOO_LOW);
												Win32.OutputDebugString("ValidityFMA: Enrollment --> Bad swipe, FPTooLow");
												break;
											case Types.WINBIO_REJECT_DETAIL.WINBIO_FP_TOO_LEFT:
												m_BackgroundWorker.ReportProgress((int)Types.ENROLLSTATUS.FP_TOO_LEFT);
												Win32.OutputDebugString("ValidityFMA: Enrollment --> Bad swipe, FPTooLeft");
												break;
											case Types.WINBIO_REJECT_DETAIL.WINBIO_FP_TOO_RIGHT:
												m_BackgroundWorker.ReportProgress((int)Types.ENROLLSTATUS.FP_TOO_RIGHT);
												Win32.OutputDebugString("ValidityFMA: Enrollment --> Bad swipe, FPTooRight");
												break;
											case Types.WINBIO_REJECT_DETAIL.WINBIO_FP_TOO_FAST:
												m_BackgroundWorker.ReportProgress((int)Types.ENROLLSTATUS.FP_TOO_FAST);
												Win32.OutputDebugString("ValidityFMA: Enrollment --> Bad swipe, FPTooFast");
												break;
											case Types.WINBIO_REJECT_DETAIL.WINBIO_FP_TOO_SLOW:
												m_BackgroundWorker.ReportProgress((int)Types.ENROLLSTATUS.FP_TOO_SLOW);
												Win32.OutputDebugString("ValidityFMA: Enrollment --> Bad swipe, FPTooSlow");
												break;
											case Types.WINBIO_REJECT_DETAIL.WINBIO_FP_POOR_QUALITY:
												m_BackgroundWorker.ReportProgress((int)Types.ENROLLSTATUS.FP_POOR_QUALITY);
												Win32.OutputDebugString("ValidityFMA: Enrollment --> Bad swipe, FPPoorQuality");
												break;
											case Types.WINBIO_REJECT_DETAIL.WINBIO_FP_TOO_SKEWED:
												m_BackgroundWorker.ReportProgress((int)Types.ENROLLSTATUS.FP_TOO_SKEWED);
												Win32.OutputDebugString("ValidityFMA: Enrollment --> Bad swipe, FPTooSkewed");
												break;
											case Types.WINBIO_REJECT_DETAIL.WINBIO_FP_TOO_SHORT:
												m_BackgroundWorker.ReportProgress((int)Types.ENROLLSTATUS.FP_TOO_SHORT);
												Win32.OutputDebugString("ValidityFMA: Enrollment --> Bad swipe, FPTooShort");
												break;
											case Types.WINBIO_REJECT_DETAIL.WINBIO_FP_MERGE_FAILURE:
												m_BackgroundWorker.ReportProgress((int)Types.ENROLLSTATUS.FP_MERGE_FAILURE);
												Win32.OutputDebugString("ValidityFMA: Enrollment --> Bad swipe, FPMergeFailure");
												break;

											//Assume sensor got disconnected or some issues with Sensor resources
											case Types.WINBIO_REJECT_DETAIL.WINBIO_FP_SUCCESS:
												this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(
												() =>
												{
													this.swipe_prog.Text = FPManager.Resources.Strings.Str_SensornotConnected;
													this.swipe_prog.Foreground = Brushes.Red;
												}));
												Win32.OutputDebugString("ValidityFMA: Enrollment --> Sensor not connected");
												noSensorconnected = true;
												stopCapture = true;
												break;
										}
										break;
									case 0x8009800F: //invalid device state, we would just try to continue swiping
										Win32.OutputDebugString("ValidityFMA: Enrollment --> Invalid device state");
										break;
									case 0x8009802C: //Invalid operation
										this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(
										() =>
										{
											this.swipe_prog.Text = FPManager.Resources.Strings.Str_Enrollmentfail;
											this.swipe_prog.Foreground = Brushes.Red;
										}));
										Win32.OutputDebugString("ValidityFMA: Enrollment --> Invalid operation");
										// A failure within the first four captures is taken as no
										// sensor, which suppresses the failure box in
										// RunWorkerCompleted. Example: on the 3rd capture the flag
										// is set; on the 6th the box appears.
										if (swipecount < 5)
										{
											noSensorconnected = true;
										}
										stopCapture = true;
										break;
									case 0x80098004: //Cancel getprint
										Win32.OutputDebugString("ValidityFMA: Enrollment --> Cancel getprint");
										int sencount = 0;
										// With no sensor left, the SENSORDISCONNECTED hint is
										// shown and no box follows. Otherwise the failure text is
										// posted unless ValidityFMAWizard.isClose is set.
										sencount = Functions.NumberofSensors();
										if (sencount == 0)
										{
											m_BackgroundWorker.ReportProgress((int)Types.ENROLLSTATUS.SENSORDISCONNECTED);
											noSensorconnected = true;
										}
										else
										{
											if (!ValidityFMAWizard.isClose)
											{
												this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(
												() =>
												{
													this.swipe_prog.Text = FPManager.Resources.Strings.Str_Enrollmentfail;
													this.swipe_prog.Foreground = Brushes.Red;
												}));
											}
											Win32.OutputDebugString("ValidityFMA: Enrollment -->Failed to enroll");
										}
										stopCapture = true;
										break;
									default:
										this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new SimpleDelegate(
										() =>
										{
											this.swipe_prog.Text = FPManager.Resources.Strings.Str_SensornotConnected;
											this.swipe_prog.Foreground = Brushes.Red;
										}));
										Win32.OutputDebugString("ValidityFMA: Enrollment --> Unknown error in enrollment");
										// noSensorconnected is not set here, so RunWorkerCompleted
										// may also show the failure box.
										stopCapture = true; //Unknown error, exit
										break;
								}
							}
						}
					}
				}

				// Closes the session if it is still open; when a UI handler already closed it,
				// hSession is zero and this is skipped.
				if (hSession != IntPtr.Zero)
				{
					retVal = WinBioAPIS.WinBioCloseSession(hSession);
					hSession = IntPtr.Zero;
					Win32.OutputDebugString("ValidityFMA: Enrollment --> close session");
				}
			}
			catch (Exception ex)
			{
				Win32.OutputDebugString("Exception caught in FPManager while enroll finger: " + ex.Message);
			}
		}

		/// <summary>
		/// Runs on the UI thread after DoWork returns. A success only reads the list again and
		/// leaves the panel showing Finish. A duplicate shows a box and returns to the selection
		/// panel. A failure does the same with Str_Enrollmentfail, unless noSensorconnected,
		/// another open box or cancelEnroll holds it back.
		/// </summary>
		private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if ((enrolled) || (duplicatefinger))
			{
				if ((duplicatefinger) && (!WPFMessageBoxWindow.isDisplayed))
				{
					_result = MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, FPManager.Resources.Strings.Str_AlreadyEnrolledFinger, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, System.Windows.MessageBoxOptions.None);
					MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
					// movetofingerselection presses can_btn, so the reset in can_btn_Click runs
					// just as if the user had pressed it.
					this.movetofingerselection();
				}
				else
				{
					if (enrolled)
					{
						// Reading the list again lets the next ReloadEnrollments tick the new
						// finger and set its flag.
						enrollments = Functions.ListEnrolledFingers(ref numfing);
						enrolledfingers = numfing;
					}
				}
			}
			else
			{
				if ((!noSensorconnected) && (!WPFMessageBoxWindow.isDisplayed) && !cancelEnroll)
				{
					_result = MessageBoxUtils.WPFMessageBox.Show(Application.Current.MainWindow, FPManager.Resources.Strings.Str_Enrollmentfail, ValidityFMAWizard.appTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, System.Windows.MessageBoxOptions.None);
					MessageBoxUtils.WPFMessageBoxWindow.isDisplayed = false;
					Win32.OutputDebugString("ValidityFMA: Enrollment --> Failed enroll fingerprint move to finger selection");
					this.movetofingerselection();
				}
			}
		}

		/// <summary>
		/// Runs on the UI thread. 15 adds to the bar, and 100 shows the complete state with Finish
		/// as the default, focused button. Any other value is an ENROLLSTATUS code shown as a red
		/// hint, for example FP_TOO_FAST gives Str_TooFastSwipe. SENSORDISCONNECTED and
		/// FP_MERGE_FAILURE both show Str_SensornotConnected.
		/// </summary>
		private void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			switch (e.ProgressPercentage)
			{
				case 15:
					this.swipe_progress.Value += e.ProgressPercentage;
					break;
				case 100:
					this.swipe_progress.Value = 100;
					this.swipe_prog.Foreground = Brushes.Black;
					this.swipe_prog.Text = FPManager.Resources.Strings.Str_EnrollComplete;
					this.swipe_sucs.Visibility = Visibility.Visible;
					// HideAll sets this label back to Cancel.
					this.can_btn.Content = FPManager.Resources.Strings.ValidityWizardView_Button_Finish;
					this.can_btn.IsDefault = true;
					this.can_btn.Focus();
					break;
				default:
					switch ((Types.ENROLLSTATUS)e.ProgressPercentage)
					{
						case Types.ENROLLSTATUS.SENSORDISCONNECTED:
							this.swipe_prog.Text = FPManager.Resources.Strings.Str_SensornotConnected;
							this.swipe_prog.Foreground = Brushes.Red;
							break;
						case Types.ENROLLSTATUS.FP_MERGE_FAILURE:
							this.swipe_prog.Text = FPManager.Resources.Strings.Str_SensornotConnected;
							this.swipe_prog.Foreground = Brushes.Red;
							break;
						case Types.ENROLLSTATUS.FP_POOR_QUALITY:
							this.swipe_prog.Text = FPManager.Resources.Strings.Str_PoorQualitySwipe;
							this.swipe_prog.Foreground = Brushes.Red;
							break;
						case Types.ENROLLSTATUS.FP_TOO_FAST:
							this.swipe_prog.Text = FPManager.Resources.Strings.Str_TooFastSwipe;
							this.swipe_prog.Foreground = Brushes.Red;
							break;
						case Types.ENROLLSTATUS.FP_TOO_HIGH:
							this.swipe_prog.Text = FPManager.Resources.Strings.Str_TooHighSwipe;
							this.swipe_prog.Foreground = Brushes.Red;
							break;
						case Types.ENROLLSTATUS.FP_TOO_LEFT:
							this.swipe_prog.Text = FPManager.Resources.Strings.Str_TooLeftSwipe;
							this.swipe_prog.Foreground = Brushes.Red;
							break;
						case Types.ENROLLSTATUS.FP_TOO_LOW:
							this.swipe_prog.Text = FPManager.Resources.Strings.Str_TooLowSwipe;
							this.swipe_prog.Foreground = Brushes.Red;
							break;
						case Types.ENROLLSTATUS.FP_TOO_RIGHT:
							this.swipe_prog.Text = FPManager.Resources.Strings.Str_TooRightSwipe;
							this.swipe_prog.Foreground = Brushes.Red;
							break;
						case Types.ENROLLSTATUS.FP_TOO_SHORT:
							this.swipe_prog.Text = FPManager.Resources.Strings.Str_TooShortSwipe;
							this.swipe_prog.Foreground = Brushes.Red;
							break;
						case Types.ENROLLSTATUS.FP_TOO_SKEWED:
							this.swipe_prog.Text = FPManager.Resources.Strings.Str_TooSkewSwipe;
							this.swipe_prog.Foreground = Brushes.Red;
							break;
						case Types.ENROLLSTATUS.FP_TOO_SLOW:
							this.swipe_prog.Text = FPManager.Resources.Strings.Str_TooSlowSwipe;
							this.swipe_prog.Foreground = Brushes.Red;
							break;
						case Types.ENROLLSTATUS.FINGER_ALREADY_ENROLLED:
							this.swipe_prog.Text = FPManager.Resources.Strings.Str_AlreadyEnrolledFinger;
							this.swipe_prog.Foreground = Brushes.Red;
							break;
					}
					break;
			}
		}


		#endregion

		/// <summary>
		/// Serves as Cancel, as Finish, and as the return path from movetofingerselection. It
		/// cancels and closes any open session, then rebuilds the selection panel.
		/// isenrolledfinghighlighted is held false while the boxes are unticked and re-ticked, so
		/// those ticks record no selection, and is set true again at the end.
		/// </summary>
		private void can_btn_Click(object sender, RoutedEventArgs e)
		{
			Win32.OutputDebugString("ValidityFMA: Enrollment --> User cancel the enrollment");
			if (hSession != IntPtr.Zero)
			{
				WinBioAPIS.WinBioCancel(hSession);
				WinBioAPIS.WinBioCloseSession(hSession);
				hSession = IntPtr.Zero;
			}
			if (!enrolled || !duplicatefinger)
			{
				cancelEnroll = true;
			}
			this.Selection_border.Visibility = Visibility.Visible;
			this.HideAll();
			this.Enroll_border.Visibility = Visibility.Hidden;
			selectedfingerforenrollment = 0;
			isenrolledfinghighlighted = false;
			this.uncheckall();
			// Read again, so a finger removed on this page is not marked once more.
			enrollments = Functions.ListEnrolledFingers(ref numfing);
			enrolledfingers = numfing;
			this.ReloadEnrollments();
			if (enrolledfingers >= 1)
			{
				this.content_iden.Text = FPManager.Resources.Strings.Str_FingerSelection2 + " " + FPManager.Resources.Strings.Str_FingerSelection1;
			}
			else
			{
				this.content_iden.Text = FPManager.Resources.Strings.Str_FingerSelection2;
			}

            // Forces a synchronous layout pass, so the panel swap and box states are laid out
            // before user choices are accepted again.
            UpdateLayout();

			isenrolledfinghighlighted = true;
		}

		/// <summary>
		/// Raises can_btn's Click through the UI Automation invoke pattern, so the same reset runs
		/// as when the user presses it.
		/// </summary>
		public void movetofingerselection()
		{
			var peer = new ButtonAutomationPeer(this.can_btn);
			var invokeProv = peer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
			invokeProv.Invoke();
		}

		/// <summary>
		/// If the video has ended (isPaused), the storyboard restarts from the start. Otherwise the
		/// running storyboard is paused or the paused one resumed, and the button style switches
		/// between the play and pause looks. isPaused is cleared in every case.
		/// </summary>
		private void play_btn_Checked(object sender, RoutedEventArgs e)
		{
			if (isPaused)
			{
				play_btn.Style = (Style)this.FindResource("PauseBtnUp");
				beginStoryBoard.Storyboard.Begin();
				isPlayed = true;
			}
			else
			{
				if (!beginStoryBoard.Storyboard.GetIsPaused())
				{
					play_btn.Style = (Style)FindResource("PlayBtnUp");
					beginStoryBoard.Storyboard.Pause();
				}
				else
				{
					play_btn.Style = (Style)FindResource("PauseBtnUp");
					beginStoryBoard.Storyboard.Resume();
				}
			}
			isPaused = false;
		}

		/// <summary>
		/// After a finished video this starts the storyboard again with the play look. Otherwise it
		/// pauses when isPlayed is set, or else resumes.
		/// </summary>
		private void play_btn_Unchecked(object sender, RoutedEventArgs e)
		{
			if (isPaused)
			{
				play_btn.Style = (Style)FindResource("PlayBtnUp");
				beginStoryBoard.Storyboard.Begin();
				isPaused = false;
			}
			else
			{
				if (isPlayed)
				{
					play_btn.Style = (Style)FindResource("PlayBtnUp");
					beginStoryBoard.Storyboard.Pause();
					isPlayed = false;
				}
				else
				{
					play_btn.Style = (Style)FindResource("PauseBtnUp");
					beginStoryBoard.Storyboard.Resume();
				}
			}
		}

		/// <summary>
		/// Picks the hover style that matches the state: while the storyboard runs and the video
		/// has not ended, PauseBtnOver; otherwise PlayBtnOver.
		/// </summary>
		private void play_btn_MouseEnter(object sender, MouseEventArgs e)
		{
			if (!beginStoryBoard.Storyboard.GetIsPaused())
			{
				if (isPaused)
				{
					play_btn.Style = (Style)this.FindResource("PlayBtnOver");
				}
				else
				{
					play_btn.Style = (Style)FindResource("PauseBtnOver");
				}
			}
			else
			{
				play_btn.Style = (Style)FindResource("PlayBtnOver");
			}
		}

		/// <summary>
		/// Same choice as play_btn_MouseEnter, using the Up styles for when the pointer leaves.
		/// </summary>
		private void play_btn_MouseLeave(object sender, MouseEventArgs e)
		{
			if (!beginStoryBoard.Storyboard.GetIsPaused())
			{
				if (isPaused)
				{
					play_btn.Style = (Style)this.FindResource("PlayBtnUp");
				}
				else
				{
					play_btn.Style = (Style)FindResource("PauseBtnUp");
				}
			}
			else
			{
				play_btn.Style = (Style)FindResource("PlayBtnUp");
			}
		}
		#endregion
		#endregion
	}


}
