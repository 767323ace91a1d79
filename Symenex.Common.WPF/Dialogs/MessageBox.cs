namespace Symenex.Common.WPF.Dialogs
{
    // The values are those of the WPF enums of the same names.
    public enum MessageBoxButtons
    {
        YesNo = 4
    }

    public enum MessageBoxImage
    {
        Question = 32,
        Warning = 48
    }

    public enum MessageBoxResult
    {
        Yes = 6
    }

    /// <summary>
    /// A thin wrapper over WPF's MessageBox.
    /// </summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxImage image)
        {
            return (MessageBoxResult)System.Windows.MessageBox.Show(text, caption, (System.Windows.MessageBoxButton)buttons,
                                                                    (System.Windows.MessageBoxImage)image);
        }
    }
}
