using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using FPManager.Resources;

namespace MessageBoxUtils
{
    /// <summary>
    /// Interaction logic for WPFMessageBoxWindow.xaml
    /// </summary>
    public partial class WPFMessageBoxWindow : Window
    {
        /// <summary>
        /// True while a box is shown. WPFMessageBox.Show sets it; the callers clear it after Show
        /// returns, and check it to keep a second box from opening over the first.
        /// </summary>
        public static bool isDisplayed = false;

        /// <summary>
        /// Names of App.xaml styles for the Yes, No and OK buttons of the next box; null keeps the
        /// default button style. The callers set them before Show and put them back to null.
        /// </summary>
        public static string _yesButtonStyleName = null;
        public static string _noButtonStyleName = null;
        public static string _okButtonStyleName = null;

        /// <summary>
        /// The button the user pressed. Closing the box by its title bar gives Cancel, or OK for an
        /// OK-only box and No for a Yes/No box.
        /// </summary>
        public MessageBoxResult Result { get; private set; }

        public WPFMessageBoxWindow(string messageBoxText, string caption, MessageBoxButton button,
            MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options)
        {
            InitializeComponent();
            Title = caption;
            message_txt.Text = messageBoxText;
            yes_btn.Content = Strings.Str_YesButton;
            no_btn.Content = Strings.Str_NoButton;
            ok_btn.Content = Strings.Str_OKButton;
            cancel_btn.Content = Strings.ValidityWizardView_Button_Cancel;

            if ((options & MessageBoxOptions.RtlReading) != 0)
            {
                FlowDirection = FlowDirection.RightToLeft;
            }
            if ((options & MessageBoxOptions.RightAlign) != 0)
            {
                message_txt.TextAlignment = TextAlignment.Right;
            }

            switch (button)
            {
                case MessageBoxButton.OK:
                    ShowButton(ok_btn, _okButtonStyleName);
                    Result = MessageBoxResult.OK;
                    break;
                case MessageBoxButton.OKCancel:
                    ShowButton(ok_btn, _okButtonStyleName);
                    ShowButton(cancel_btn, null);
                    Result = MessageBoxResult.Cancel;
                    break;
                case MessageBoxButton.YesNo:
                    ShowButton(yes_btn, _yesButtonStyleName);
                    ShowButton(no_btn, _noButtonStyleName);
                    Result = MessageBoxResult.No;
                    break;
                case MessageBoxButton.YesNoCancel:
                    ShowButton(yes_btn, _yesButtonStyleName);
                    ShowButton(no_btn, _noButtonStyleName);
                    ShowButton(cancel_btn, null);
                    Result = MessageBoxResult.Cancel;
                    break;
            }

            yes_btn.IsDefault = defaultResult == MessageBoxResult.Yes;
            no_btn.IsDefault = defaultResult == MessageBoxResult.No;
            ok_btn.IsDefault = defaultResult == MessageBoxResult.OK;
            cancel_btn.IsDefault = defaultResult == MessageBoxResult.Cancel;

            Icon systemIcon = null;
            switch (icon)
            {
                case MessageBoxImage.Hand:
                    systemIcon = SystemIcons.Hand;
                    break;
                case MessageBoxImage.Question:
                    systemIcon = SystemIcons.Question;
                    break;
                case MessageBoxImage.Exclamation:
                    systemIcon = SystemIcons.Exclamation;
                    break;
                case MessageBoxImage.Asterisk:
                    systemIcon = SystemIcons.Asterisk;
                    break;
            }
            if (systemIcon != null)
            {
                icon_img.Source = Imaging.CreateBitmapSourceFromHIcon(systemIcon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                icon_img.Visibility = Visibility.Visible;
            }
        }

        private void ShowButton(Button btn, string styleName)
        {
            btn.Visibility = Visibility.Visible;
            if (styleName != null)
            {
                btn.Style = (Style)FindResource(styleName);
            }
        }

        private void Close(MessageBoxResult result)
        {
            Result = result;
            Close();
        }

        private void yes_btn_Click(object sender, RoutedEventArgs e)
        {
            Close(MessageBoxResult.Yes);
        }

        private void no_btn_Click(object sender, RoutedEventArgs e)
        {
            Close(MessageBoxResult.No);
        }

        private void ok_btn_Click(object sender, RoutedEventArgs e)
        {
            Close(MessageBoxResult.OK);
        }

        private void cancel_btn_Click(object sender, RoutedEventArgs e)
        {
            Close(MessageBoxResult.Cancel);
        }
    }
}
