using System.Collections.Generic;
using System.Windows;

namespace PaneHost
{
    /// <summary>
    /// The example's Word extension: the object that the pane finds by its type name and calls by
    /// reflection. Each call only shows what it was asked to do.
    /// </summary>
    public class ExtensionWord
    {
        /// <summary>
        /// [1] file path, [3] attached, [4] plugin name.
        /// </summary>
        public List<string[]> GetOpenDocumentsForLinking()
        {
            return new List<string[]>
            {
                new[] { "1", @"C:\Documents\Specification.docx", "", "True", "Archive" },
                new[] { "2", @"C:\Documents\Glossary.docx", "", "False", "" }
            };
        }

        public void MergeLinkedDocumentTerms(string filePath, string plugInName, string attachmentStatus)
        {
            MessageBox.Show($"MergeLinkedDocumentTerms: {filePath}, plugin '{plugInName}', attached {attachmentStatus}");
        }

        /// <summary>
        /// Keys are the ParameterValue of the Regions in Panes.xml, and "All".
        /// </summary>
        public Dictionary<string, string> GetDataReady()
        {
            return new Dictionary<string, string>
            {
                { "TermsComments", "Terms comments" },
                { "NotesComments", "Notes comments" },
                { "All", "All comments" }
            };
        }

        public void CreateComments(string key)
        {
            MessageBox.Show($"CreateComments: {key}");
        }

        public void DeleteComments(string key)
        {
            MessageBox.Show($"DeleteComments: {key}");
        }

        public void CreateReports()
        {
            MessageBox.Show("CreateReports");
        }
    }
}
