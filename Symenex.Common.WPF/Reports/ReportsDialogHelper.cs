using System.Resources;
using Symenex.Common.WPF.Dialogs;

namespace Symenex.Reports.Helpers
{
    public static class ReportsDialogHelper
    {
        // Properties/Resources.resx is read by name: a generated class would not be in the
        // temporary assembly that the markup compiler builds for CommonResources.xaml.
        private static readonly ResourceManager Texts =
            new ResourceManager("Symenex.Common.WPF.Properties.Resources", typeof(ReportsDialogHelper).Assembly);

        /// <summary>
        /// Asks whether to create the reports for the document and, on Yes, runs the extension's
        /// CreateReports. Does nothing without an extension.
        /// </summary>
        public static void ShowReportsDialog(object extension)
        {
            if (extension == null)
            {
                return;
            }
            if (MessageBox.Show(Texts.GetString("CreateReportsQuestion"), Texts.GetString("CreateReportsTitle"),
                                MessageBoxButtons.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                Ribbon.Common.Helpers.RunMethod(extension, "CreateReports", new string[0]);
            }
        }
    }
}
