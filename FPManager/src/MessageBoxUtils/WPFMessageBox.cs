using System.Windows;

namespace MessageBoxUtils
{
    /// <summary>
    /// Shows a message box in the program's own style (WPFMessageBoxWindow), in the forms of
    /// System.Windows.MessageBox.Show. WPFMessageBoxWindow.isDisplayed is true from the moment the
    /// box opens; the callers clear it once Show returns.
    /// </summary>
    public static class WPFMessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button,
            MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options)
        {
            return Show(null, messageBoxText, caption, button, icon, defaultResult, options);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button,
            MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            return Show(owner, messageBoxText, caption, button, icon, defaultResult, MessageBoxOptions.None);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button,
            MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options)
        {
            WPFMessageBoxWindow window = new WPFMessageBoxWindow(messageBoxText, caption, button, icon, defaultResult, options);
            if (owner != null && owner.IsVisible)
            {
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            WPFMessageBoxWindow.isDisplayed = true;
            window.ShowDialog();
            return window.Result;
        }
    }
}
