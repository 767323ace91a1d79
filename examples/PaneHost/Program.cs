using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using Symenex.SDS.Wpf.Pane;

namespace PaneHost
{
    /// <summary>
    /// Does the host's part: creates the pane, hands it the shared objects and the pane nodes of
    /// Panes.xml, and shows it in a window.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var application = new Application();
            var panes = new XmlDocument();
            panes.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Panes.xml"));

            var pane = new BasePain
            {
                SharedObjects = new SortedList<string, object> { { "Extension", new ExtensionWord() } },
                TabSelectedID = "Notes"
            };
            pane.ListSdsXmlPaneNodes = panes.GetElementsByTagName("Pane", "http://tempuri.org/SymenexSDSPane.xsd").Cast<XmlNode>().ToList();
            // As a ribbon button of the host would: the Terms tab loads its control on this selection.
            pane.SelectPane("Terms");

            var window = new Window { Title = "Pane host", Content = pane, Width = 420, Height = 560 };
            window.Closed += (sender, e) => pane.Dispose();
            application.Run(window);
        }
    }
}
