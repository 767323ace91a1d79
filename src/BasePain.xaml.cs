/*
 * Hosts a set of panes, each described by an XML node, as the tabs of a WPF tab control. Each
 * pane's control is loaded by reflection only when its tab is first selected, and that pane's
 * caption and description are shown above it. Callers set Word, Document, SharedObjects and
 * TabSelectedID before assigning ListSdsXmlPaneNodes, because that setter builds the tabs and at
 * once loads the selected one with those values. The shared objects list also supplies the
 * extension object, found by its type name, which backs the reports button, the comments menu and
 * the open documents menu through reflective calls and two private command classes. Selecting a
 * tab refreshes the settings command, the comments menu and the contextual help state, and Dispose
 * releases tab contents and shared objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Linq;
using Symenex.ContextualHelp;
using Symenex.Helpers;
using Symenex.Reports.Helpers;

namespace Symenex.SDS.Wpf.Pane
{
    [Obsolete("This control has to be removed as obsolete.")]
    public partial class BasePain : UserControl, IDisposable, INotifyPropertyChanged
    {
        #region private properties
        #region Pane
        /// <summary>
        /// Pane definitions in tab order. The index of each node equals the index of its TabItem,
        /// and RibbonFlagAttribute relies on that to read the flag of the selected tab.
        /// </summary>
        private List<XmlNode> _listSdsXmlPaneNodes;

        public List<XmlNode> ListSdsXmlPaneNodes
        {
            get
            {
                return _listSdsXmlPaneNodes;
            }
            set
            {
                // Detached while the items are cleared and rebuilt, so that neither runs CreateContent.
                tabControl1.SelectionChanged -= tabControl1_SelectionChanged;
                _listSdsXmlPaneNodes = value;

                // The IDs of an earlier list are cleared with its TabItems.
                if (tabControl1.Items.Count > 0)
                {
                    tabControl1.Items.Clear();
                    _dictionaryTabsById.Clear();
                }
                for (int i = 0; i < _listSdsXmlPaneNodes.Count; i++)
                {
                    // The ID is used both to pick the selected tab and as the key under which
                    // SelectPane finds the tab later.
                    var strId = Ribbon.Common.Helpers.GetAttributeValueByNames(_listSdsXmlPaneNodes[i], "ID");

                    var xmlAttributeCaption = _listSdsXmlPaneNodes[i].Attributes["Caption"];
                    var xmlAttributeIcon = _listSdsXmlPaneNodes[i].Attributes["Icon"];

                    var selected = false;
                    // Selects the tab whose ID matches TabSelectedID ignoring case, so "Terms"
                    // matches "TERMS". When no ID was given, the first tab is selected. When an ID
                    // was given but no pane has it, this loop selects no tab.
                    if (!string.IsNullOrEmpty(_stringTabSelectedID))
                    {
                        if (string.Compare(strId, _stringTabSelectedID, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            selected = true;
                        }
                    }
                    else
                    {
                        if (i == 0)
                        {
                            selected = true;
                        }
                    }
                    var tabItem = new TabItem { Tag = _listSdsXmlPaneNodes[i] };

                    // The icon wins over the caption as the header. If the resolved icon file
                    // exists it is shown as an image. If not, the resolved path text itself
                    // becomes the header, and the caption then appears only as the tooltip.
                    if (xmlAttributeIcon != null)
                    {
                        var iconPath = Ribbon.Common.Helpers.ResolveImagePathParameter(xmlAttributeIcon.Value);
                        if (File.Exists(iconPath))
                        {
                            var iconBitmapImage = new BitmapImage(new Uri(iconPath));
                            var imageIcon = new Image { Source = iconBitmapImage, Margin = new Thickness(5, 5, 5, 5) };
                            tabItem.Header = imageIcon;
                        }
                        else
                        {
                            tabItem.Header = iconPath;
                        }
                    }
                    else
                    {
                        tabItem.Header = xmlAttributeCaption?.Value;
                    }
                    // With only one pane, its header is collapsed to zero height and hidden, while
                    // its content is still shown.
                    if (_listSdsXmlPaneNodes.Count == 1)
                    {
                        tabItem.MinHeight = 0;
                        tabItem.Height = 0;
                        tabItem.Visibility = Visibility.Hidden;
                    }
                    if (xmlAttributeCaption != null)
                    {
                        tabItem.ToolTip = xmlAttributeCaption.Value;
                    }
                    tabItem.VerticalContentAlignment = VerticalAlignment.Stretch;
                    tabItem.HorizontalContentAlignment = HorizontalAlignment.Stretch;

                    ICommand ret;
                    // Only the selected tab is loaded here, with a fresh command slot. The other
                    // tabs keep their XmlNode Tag until they are first selected.
                    if (selected)
                    {
                        ret = null;
                        CreateContent(tabItem, _word, _document, textBoxTitle, textBoxDescription, _sortedListSharedObjects,
                                      ref ret, Dispatcher);
                        tabControl1.SelectedItem = tabItem;
                        SettingsClick = ret;
                    }

                    // With duplicate IDs only the first tab is registered, so SelectPane can reach
                    // only that one.
                    if (!_dictionaryTabsById.ContainsKey(strId))
                    {
                        _dictionaryTabsById.Add(strId, tabItem);
                    }

                    // Items.Add returns the new index. On a list built from empty, that index
                    // equals i, and it is what SelectedIndex and _selectedTab receive.
                    var selectIndex = tabControl1.Items.Add(tabItem);
                    if (selected)
                    {
                        tabControl1.SelectedIndex = selectIndex;
                        _selectedTab = selectIndex;
                    }
                }
                // The handler is attached after the loop, so adding and selecting items above does
                // not run CreateContent a second time.
                tabControl1.SelectionChanged += tabControl1_SelectionChanged;
            }
        }

        private Dictionary<string, TabItem> _dictionaryTabsById = new Dictionary<string, TabItem>();
        private string _stringTabSelectedID = string.Empty;

        /// <summary>
        /// Read only while the pane list setter builds tabs, so it must be set before
        /// ListSdsXmlPaneNodes. Setting it afterwards has no effect until the list is assigned
        /// again.
        /// </summary>
        public string TabSelectedID
        {
            set
            {
                _stringTabSelectedID = value;
            }
        }
        #endregion

        #region word/document

        /// <summary>
        /// Passed unchanged by reflection to each loaded control's Word property. The first tab is
        /// loaded inside the pane list setter, so this must be set before that list.
        /// </summary>
        private object _word;
        public object Word
        {
            get
            {
                return _word;
            }
            set
            {
                _word = value;
            }
        }

        /// <summary>
        /// Handed to each loaded control's Document property at load time, the same way as Word.
        /// </summary>
        private object _document;
        public object Document
        {
            get
            {
                return _document;
            }
            set
            {
                _document = value;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Index of the tab selected while the list was built. Later selection changes do not
        /// update it.
        /// </summary>
        int _selectedTab;

        /// <summary>
        /// Decides, per ribbon flag, whether help exists and shows it. It is disposed in Dispose.
        /// </summary>
        private readonly ContextualHelp.ContextualHelp _contextualHelp = new ContextualHelp.ContextualHelp();

        public BasePain()
        {
            InitializeComponent();
            Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/Symenex.Common.WPF;component/CommonResources.xaml", UriKind.Relative) });
            // DataContext is assigned through the dispatcher at Background priority rather than
            // directly. Bindings therefore first resolve against this control after the
            // constructor and higher priority dispatcher work have finished.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                DataContext = this;
            }), System.Windows.Threading.DispatcherPriority.Background, null);
        }

        void tabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The current command goes in by ref. CreateContent assigns the tab control's own
            // SettingsClick, whether it loads the control or finds it loaded.
            ICommand ret = SettingsClick;

            // On the first selection of a tab this loads its control. On later selections it only
            // reads the control's command and restores the title and description texts.
            CreateContent((TabItem)tabControl1.SelectedItem, _word, _document, textBoxTitle, textBoxDescription,
                     _sortedListSharedObjects, ref ret, Dispatcher);
            SettingsClick = ret;

            // Comments menu items depend on the extension's ready data, so they are rebuilt on
            // each tab change.
            RefreshCommentsMenuItems();
			// Raised so bindings re-read the flag of the newly selected tab and whether contextual
			// help is offered for it.
			PropertiesChanged("RibbonFlagAttribute", nameof(IsContextualHelpVisible));
        }

        /// <summary>
        /// Creates or revisits the content of one tab. Before the first load, Tag holds the pane
        /// XmlNode; after it, Tag holds a three-item string array of caption, description and flag,
        /// so the Tag's type records whether loading already happened. Any exception is shown in a
        /// message box. The returned value is the existing content on a revisit and null after a
        /// first load.
        /// </summary>
        private static object CreateContent(TabItem tabItem, object word, object document, TextBlock textBlock, TextBlock textBlockDescription, SortedList<string,object> sharedObjects, ref ICommand settingsClick, System.Windows.Threading.Dispatcher dispatcher)
        {
            object ret = null;
            try
            {
                string[] strParams = null;

                // A string[] Tag means this tab was loaded before. Only its settings command and the
                // title and description text are refreshed, and no new control is created.
                if (tabItem.Tag.GetType().Equals(typeof(string[])))
                {
                    ret = tabItem.Content;
                    // A Windows Forms control sits inside a WindowsFormsHost, so the host's Child
                    // is asked for SettingsClick; a WPF control is asked directly. The result is
                    // null when there is no such ICommand.
                    settingsClick = Ribbon.Common.Helpers.GetObjectProperty((ret as WindowsFormsHost)?.Child ?? ret, "SettingsClick", "System.Object") as ICommand;
                }
                else
                    if (tabItem.Tag != null)
                {
                    var xmlNodeTabItem = tabItem.Tag as XmlNode;
                var xmlAttributeAssembly = xmlNodeTabItem.Attributes["Assembly"];
                var xmlAttributeType = xmlNodeTabItem.Attributes["Type"];
                var xmlAttributeWpf = xmlNodeTabItem.Attributes["Wpf"];
                var xmlAttributeCaption = xmlNodeTabItem.Attributes["Caption"];
                var xmlAttributeDescription = xmlNodeTabItem.Attributes["Description"];
                var xmlAttributeFlag = xmlNodeTabItem.Attributes["Flag"];

                // The Assembly and Type attributes are read without a null check here. The control
                // is created by type name in the current application domain.
                var control = Ribbon.Common.Helpers.LoadType(AppDomain.CurrentDomain, xmlAttributeAssembly.Value,
                                                         xmlAttributeType.Value);
                var controlType = Ribbon.Common.Helpers.CheckControlType(control);
                // Windows Forms controls start hidden and are wrapped in a WindowsFormsHost, while
                // WPF user controls become the content as they are. A control of any other kind
                // still receives the properties set below but is not placed in the tab.
                if (controlType == Ribbon.Common.Helpers.ControlType.Form)
                {
                    ((System.Windows.Forms.Control)control).Visible = false;
                    var host = new WindowsFormsHost { Child = (System.Windows.Forms.Control)control };
                    tabItem.Content = host;
                }
                else
                    if (controlType == Ribbon.Common.Helpers.ControlType.UserControl)
                {
                    tabItem.Content = control;
                }
                // Every shared object is given this pane's dispatcher through its Dispatcher
                // property before the list itself is handed to the loaded control.
                for (int i = 0; sharedObjects != null && i < sharedObjects.Count; i++)
                {
                    Ribbon.Common.Helpers.SetObjectProperty(sharedObjects.Values[i], "Dispatcher", "System.Windows.Threading.Dispatcher", dispatcher);
                }
                if (sharedObjects != null)
                {
                    Ribbon.Common.Helpers.SetObjectProperty(control, "SharedObjects",
                                                            "System.Collections.Generic.SortedList`2[System.String,System.Object]",
                                                            sharedObjects);
                }
                // Word and Document are set only at load time, so a tab keeps the values these
                // fields held when it was first selected.
                Ribbon.Common.Helpers.SetObjectProperty(control, "Word", "System.Object", word);
                Ribbon.Common.Helpers.SetObjectProperty(control, "Document", "System.Object", document);
                // The node's first child carries further property values that are applied to the
                // control.
                if (xmlNodeTabItem.HasChildNodes)
                {
                    Ribbon.Common.Helpers.SetObjectProperties(control, xmlNodeTabItem.FirstChild);
                }
                settingsClick = Ribbon.Common.Helpers.GetObjectProperty(control, "SettingsClick", "System.Object") as ICommand;
                // Caption falls back to the Type name, so a missing or empty Caption still yields
                // a title. For example, no Caption and a Type of "Ns.TermsPane" gives the title
                // "Ns.TermsPane". Description and flag stay null when absent.
                strParams = new string[3];
                if (xmlAttributeCaption != null && !string.IsNullOrEmpty(xmlAttributeCaption.Value))
                {
                    strParams[0] = xmlAttributeCaption.Value;
                }
                else
                {
                    strParams[0] = xmlAttributeType.Value;
                }
                if (xmlAttributeDescription != null && !string.IsNullOrEmpty(xmlAttributeDescription.Value))
                {
                    strParams[1] = xmlAttributeDescription.Value;
                }
                if (xmlAttributeFlag != null && !string.IsNullOrEmpty(xmlAttributeFlag.Value))
                {
                    // The flag is also set on the control's own Flag property.
                    strParams[2] = xmlAttributeFlag.Value;
                    Ribbon.Common.Helpers.SetObjectProperty(control, "Flag", "System.String", xmlAttributeFlag.Value);
                }
                // Replacing the Tag marks the tab as loaded. After this, the pane's XmlNode is no
                // longer reachable through the tab.
                tabItem.Tag = strParams;
            }
                if (strParams == null)
                {
                    strParams = (string[])tabItem.Tag;
                }
                // Each header line is shown only when it has text. An empty entry collapses the
                // line so it takes no space.
                if (strParams.Length > 0 && !string.IsNullOrEmpty(strParams[0]))
                {
                textBlock.Text = strParams[0];
                textBlock.Visibility = Visibility.Visible;
            }
                else
                {
                    textBlock.Text = string.Empty;
                    textBlock.Visibility = Visibility.Collapsed;
                }
                if (strParams.Length > 1 && !string.IsNullOrEmpty(strParams[1]))
                {
                    textBlockDescription.Text = strParams[1];
                    textBlockDescription.Visibility = Visibility.Visible;
                }
                else
                {
                    textBlockDescription.Text = string.Empty;
                    textBlockDescription.Visibility = Visibility.Collapsed;
                }
        }
            catch (Exception ex)
            {
                // ReSharper disable once LocalizableElement
                MessageBox.Show(ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Keyed list of shared objects, handed to every loaded control. It is also searched by
        /// type name for the extension object by ExtensionObject and CreateComments.
        /// </summary>
        SortedList<string, object> _sortedListSharedObjects;
        public SortedList<string, object> SharedObjects
        {
            get
            {
                return _sortedListSharedObjects;
            }
            set
            {
                _sortedListSharedObjects = value;
            }
        }

		/// <summary>
		/// Runs the extension's parameterless CreateReports method off the UI thread while a wait
		/// cursor is shown.
		/// </summary>
		private void imageReport_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
		
			object objectExtension = ExtensionObject;
			if (objectExtension != null)
			{
				var createReports = objectExtension.GetType().GetMethods().Where(mi => mi.Name == "CreateReports").First(mi => !mi.GetParameters().Any());
				var oldCursor = Cursor;
                      
				if (createReports != null)
				{
				    // Invoke blocks until the cursor change has run at Render priority, so the
				    // wait cursor is in place before the worker starts.
				    Dispatcher.Invoke((Action)(() =>
				    {
				        Cursor = Cursors.Wait;
                    }), System.Windows.Threading.DispatcherPriority.Render, null);

					var backgroundWorker = new System.ComponentModel.BackgroundWorker();
					backgroundWorker.DoWork += ( o, dwe ) =>
					{
					    // The worker pauses four times for 50 ms, 200 ms in all, before calling
					    // CreateReports.
					    System.Threading.Thread.Sleep(50);
					    System.Threading.Thread.Sleep(50);
					    System.Threading.Thread.Sleep(50);
					    System.Threading.Thread.Sleep(50);
					    Ribbon.Common.Helpers.RunMethod(objectExtension, "CreateReports", new string[0]);
					};
					// BackgroundWorker raises RunWorkerCompleted on the thread that started it, so
					// the cursor is restored on the UI thread. The inner exception's message is
					// shown when there is one, and otherwise the error's own message.
					backgroundWorker.RunWorkerCompleted += (o, rwce) =>
					{
					    Cursor = oldCursor;
					    if (rwce.Error != null)
					    {
					        MessageBox.Show((rwce.Error.InnerException ?? rwce.Error).Message);
					    }
					};
					backgroundWorker.RunWorkerAsync();

				}
			}
		}

        /// <summary>
        /// Changes the selection only when the ID is known and that tab is not already selected.
        /// The assignment raises SelectionChanged, which loads the tab if needed. Unknown IDs are
        /// ignored, and the lookup here is case-sensitive, unlike the match in the pane list
        /// setter.
        /// </summary>
        public void SelectPane(string stringId)
        {
            if (_dictionaryTabsById.ContainsKey(stringId))
            {
                if (!_dictionaryTabsById[stringId].IsSelected)
                {
                    tabControl1.SelectedItem = _dictionaryTabsById[stringId];
                }
            }
        }

        #region SettingsClick Command//SettingsClickProperty 

        /// <summary>
        /// Registered as a dependency property so it can be bound to the command of the current
        /// pane's control. It is null when that control exposes no SettingsClick command.
        /// </summary>
        public static readonly DependencyProperty SettingsClickProperty =
            DependencyProperty.Register("SettingsClick", typeof(ICommand), typeof(BasePain));

        public ICommand SettingsClick
        {
            get
            {
                return (ICommand)GetValue(SettingsClickProperty);
            }
            set
            {
                SetValue(SettingsClickProperty, value);
            }
        }

        #endregion

        #region ImageOpenMenu commands
        /// <summary>
        /// Shared handler for both menu buttons. It rebuilds only the list behind the clicked
        /// button, then sets the menu's DataContext to this control, because a ContextMenu is
        /// outside the visual tree and does not inherit it. Finally it opens the menu.
        /// </summary>
        private void contextMenuButton_MouseLeftButtonUp(object sender, EventArgs e)
        {
            var imageOpenMenu = sender as FrameworkElement;

            if (imageOpenMenu == imageOpenComments)
            { 
                RefreshCommentsMenuItems();
            }
            else if (imageOpenMenu == imageOpenDocuments)
            { 
                RefreshOpenDocumentsMenuItems(); 
            }

            imageOpenMenu.ContextMenu.DataContext = this;
            imageOpenMenu.ContextMenu.IsOpen = true;
        }

        private void reportsButton_Click(object sender, EventArgs e)
        {
            ShowReportsDialog();
        }

        /// <summary>
        /// Handle click on the help button.
        /// </summary>
        private void HandleContextualHelpButtonClick(object sender, EventArgs e)
        {
            ShowContextualHelp();
        }

        /// <summary>
        /// Flag of the selected pane, read from the pane node at the same index as the selected
        /// tab. It is empty when there is no list or no selection, and null when the selected pane
        /// has no Flag attribute.
        /// </summary>
        public string RibbonFlagAttribute => ListSdsXmlPaneNodes == null || tabControl1.SelectedIndex < 0 ? string.Empty : ListSdsXmlPaneNodes[tabControl1.SelectedIndex].Attributes.Cast<XmlAttribute>().Where(a => a.LocalName == "Flag").Select(attr => attr.Value).FirstOrDefault();

        private ICommand _CreateComments;
        /// <summary>
        /// Built once an ExtensionWord shared object is found; until then, each read searches again
        /// and returns null. SharedObjects must be set before the first read, as the list is not
        /// null-checked here.
        /// </summary>
        public ICommand CreateComments
        {
            get
            {
                if (_CreateComments == null)
                {
                    object extensionWord = null;
                    for (var i = 0; i < _sortedListSharedObjects.Count; i++)
                    {
                        if (string.Compare(_sortedListSharedObjects.Values[i].GetType().Name, "ExtensionWord",
                                           StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            extensionWord = _sortedListSharedObjects.Values[i];
                            break;
                        }
                    }
                    if (extensionWord != null)
                    {
                        _CreateComments = new CreateCommentsCommand(extensionWord, ListSdsXmlPaneNodes);
                    }
                }
                return _CreateComments;

            }
        }

        /// <summary>
        /// Bound to by the comments menu. It is created lazily and afterwards only cleared and
        /// refilled, so bindings keep the same instance.
        /// </summary>
        ObservableCollection<System.Windows.Controls.Control> _commentsMenuItems;
        public ObservableCollection<System.Windows.Controls.Control> CommentsMenuItems
        {
            get
            {
                if (_commentsMenuItems == null)
                {
                    RefreshCommentsMenuItems();
                }
                return _commentsMenuItems;
            }
        }

        [Obsolete]
        private void RefreshCommentsMenuItems()
        {
            // The same collection instance is kept and cleared, as for the open documents menu.
            if (_commentsMenuItems == null)
            {
                _commentsMenuItems = new ObservableCollection<System.Windows.Controls.Control>();
            }

            _commentsMenuItems.Clear();

            // Without an extension object, the menu stays empty.
            if (this.ExtensionObject != null)
            {
                // A null result from GetDataReady is treated as no ready data.
                var dataReady = (Dictionary<string, string>)Symenex.Ribbon.Common.Helpers.RunMethod(this.ExtensionObject, "GetDataReady", new string[0]) ?? new Dictionary<string, string>();
                // One item per ready key, named after the pane whose Region has that key.
                foreach (var item in dataReady)
                {
                    _commentsMenuItems.Add(new MenuItem
                    {
                        Header = GetPaneCaption(item.Key, ListSdsXmlPaneNodes) ?? item.Value,
                        Command = this.CreateComments,
                        CommandParameter = item.Key
                    });
                }
                // No ready data yields a single item with parameter "-1", which CanExecute allows
                // and Execute acts on with no further call. Otherwise a Clear item is added after
                // the items for each key.
                if (dataReady.Count == 0)
                {
                    _commentsMenuItems.Add(new MenuItem { Header = Properties.Resources.NoCommentDataReady, Command = this.CreateComments, CommandParameter = "-1" });
                }
                else
                {
                    _commentsMenuItems.Add(new MenuItem { Header = Properties.Resources.ClearComments, Command = this.CreateComments, CommandParameter = "Clear" });
                }
            }
        }

        #region static methods
        /// <summary>
        /// Maps a report type to the Caption of the pane containing a Region whose ParameterValue
        /// equals it. Each XmlNode is copied into an XElement under one root so LINQ to XML can
        /// query all panes together, and only elements in the pane schema namespace match. The
        /// result is null when no Region matches, and the first caption when several do.
        /// </summary>
        private static string GetPaneCaption(string reportType, List<XmlNode> xmlPaneNodes)
        {
            var xPanes = new XDocument(
                new XElement("root", xmlPaneNodes.Select(x => { using (var xNodeReader = new XmlNodeReader(x)) { return XElement.Load(xNodeReader); } })));
            XNamespace ns = XNamespace.Get("http://tempuri.org/SymenexSDSPane.xsd");
            var paneCaptions = xPanes.Descendants(ns + "Region").Attributes("ParameterValue").Where(x => x.Value == reportType).Select(x => x.Parent).Ancestors(ns + "Pane").Attributes("Caption");
            return paneCaptions.Select(x => x.Value).FirstOrDefault();
        }

        #endregion

        /// <summary>
        /// Refreshes just before the menu opens, so it reflects the current ready data.
        /// </summary>
        private void CommentsMenu_Opening(object sender, ContextMenuEventArgs e)
        {
            RefreshCommentsMenuItems();
        }


        private void ShowReportsDialog()
        {
            ReportsDialogHelper.ShowReportsDialog(ExtensionObject);
        }

        /// <summary>
        /// Recomputed on each read from the selected pane's flag. PropertyChanged for it is raised
        /// on tab changes.
        /// </summary>
        public bool IsContextualHelpVisible => _contextualHelp.IsAvailable(RibbonFlagAttribute);

    	/// <summary>
    	/// Shows help only when it is available for the current flag.
    	/// </summary>
    	private void ShowContextualHelp()
        {
            if (_contextualHelp.IsAvailable(RibbonFlagAttribute))
            {
                _contextualHelp.Show(RibbonFlagAttribute);
            }
        }
        #endregion

        #region OpenDocument
        ICommand _OpenDocument;
        /// <summary>
        /// Created on first read with the ExtensionObject value at that moment, and a later
        /// extension object is not picked up. If there was none at that point, this command's
        /// CanExecute stays false.
        /// </summary>
        public ICommand OpenDocument
        {
            get
            {
                if (_OpenDocument == null)
                {
                    _OpenDocument = new OpenDocumentCommand(this.ExtensionObject);
                }
                return _OpenDocument;
            }
        }

        ObservableCollection<System.Windows.Controls.Control> _openDocumentsMenuItems;
        public ObservableCollection<System.Windows.Controls.Control> OpenDocumentsMenuItems
        {
            get
            {
                if (_openDocumentsMenuItems == null)
                {
                    RefreshOpenDocumentsMenuItems();
                }
                return _openDocumentsMenuItems;
            }
        }

        /// <summary>
        /// Refresh menu items in _openDocumentsMenuItems collection.
        /// </summary>
        private void RefreshOpenDocumentsMenuItems()
        {
            if (_openDocumentsMenuItems == null)
            {
                _openDocumentsMenuItems = new ObservableCollection<System.Windows.Controls.Control>();
            }

            _openDocumentsMenuItems.Clear();

            //checking extenstion object
            if (this.ExtensionObject != null)
            {
                //getting open documents for ribbon
                object openDocumentsObj = Symenex.Ribbon.Common.Helpers.RunMethod(this.ExtensionObject, "GetOpenDocumentsForLinking", new string[0]);
                // Each entry is read by index up to 4, so every array needs at least five items.
                if (openDocumentsObj != null)
                {
                    //openDocumentsList containts following data
                    //array[1] - file path
                    //array[3] - file attached (if true file is attached to current document)
                    //array[4] - plugin name (is not empty when the file is taken from DDA or CMS)
                    List<string[]> openDocumentsList = openDocumentsObj as List<string[]>;

                    foreach(string[] openDocumentParams in openDocumentsList)
                    {
                        //Create Menu item
                        string header = openDocumentParams[1];

                        // The full path is the header unless it passes both character checks. In
                        // that case only the file name without its extension is kept, so a path
                        // ending in Spec.docx gives "Spec".
                        if (!DocumentNameProcessing.CheckIfContainsInvalidFileNameCharacters(openDocumentParams[1]) &&
                            !DocumentNameProcessing.CheckIfContainsInvalidFilePathCharacters(openDocumentParams[1]))
                        {
                            //fix menu item header

                            header = Path.GetFileNameWithoutExtension(openDocumentParams[1]);
                        }

                        System.Windows.Controls.MenuItem menuItem = new System.Windows.Controls.MenuItem()
                        {
                            Header = header,
                            Command = this.OpenDocument,
                            CommandParameter = openDocumentParams
                        };

                        bool isAttached = false;

                        // A value that fails to parse, such as an empty string, leaves isAttached
                        // false.
                        bool.TryParse(openDocumentParams[3], out isAttached);

                        menuItem.IsChecked = isAttached;

                        // Attached entries are checked. An attached entry with no plugin name is
                        // disabled; with one, the name is appended, so "Spec" with plugin "Name"
                        // reads "Spec (Name)".
                        if (isAttached && string.IsNullOrEmpty(openDocumentParams[4]))
                        {
                            //document is attached but copy in Word doesn't exist (lets say it is a copy of original)
                            menuItem.IsEnabled = false;
                        }

                        if (isAttached && !string.IsNullOrEmpty(openDocumentParams[4]))
                        {
                            menuItem.Header = menuItem.Header + string.Format(" ({0})", openDocumentParams[4]);
                        }

                        this._openDocumentsMenuItems.Add(menuItem);

                    }
                }
            }
        }

        /// <summary>
        /// Refreshes menu items in _openDocumentsMenuItems when menu is opening.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenDocumentsMenu_Opening(object sender, ContextMenuEventArgs e)
        {
            RefreshOpenDocumentsMenuItems();
        }

        /// <summary>
        /// Command to execute open document linking
        /// </summary>
        private class OpenDocumentCommand : System.Windows.Input.ICommand
        {
            object _extensionObject;

            /// <summary>
            /// Holds the extension object given at creation; the command never looks it up again.
            /// </summary>
            public OpenDocumentCommand(object extensionObject)
            {
                _extensionObject = extensionObject;
            }

            #region ICommand Members

            /// <summary>
            /// Defines the method that determines whether the command can execute in its current state.
            /// </summary>
            /// <param name="parameter"></param>
            public bool CanExecute(object parameter)
            {
                return _extensionObject != null;
            }

            /// <summary>
            /// Not raised by this class, so bound items are not told through it when CanExecute
            /// would change.
            /// </summary>
            public event EventHandler CanExecuteChanged;

            /// <summary>
            /// Defines the method to be called when the command is invoked.
            /// </summary>
            /// <param name="parameter"></param>
            public void Execute(object parameter)
            {
                if (_extensionObject != null)
                {
                    string[] parameters = parameter as string[];
                    // The array items passed on are 1 (file path), 4 (plugin name) and 3 (attached).
                    string fileNameOrFilePath = parameters[1];
                    string plugInName = parameters[4];
                    string attachmentStatus = parameters[3];

                    // The three values are passed as strings in this order: path, plugin name,
                    // attached flag.
                    Symenex.Ribbon.Common.Helpers.RunMethod(_extensionObject, "MergeLinkedDocumentTerms",
                        new string[] { "System.String", "System.String", "System.String" },
                        fileNameOrFilePath, plugInName, attachmentStatus);
                }
                return;
            }

            #endregion
        }
        #endregion

        #region ExtensionObject [object]
        /// <summary>
        /// Cached after the first successful search of the shared objects for a value whose runtime
        /// type name is ExtensionWord, ignoring case. While none is found, each read searches again
        /// and returns null.
        /// </summary>
        object _extensionObject;
        public object ExtensionObject
        {
            get
            {
                if (_extensionObject == null)
                {
                    for (var i = 0; _sortedListSharedObjects != null && i < _sortedListSharedObjects.Count; i++)
                    {
                        if (string.Compare(_sortedListSharedObjects.Values[i].GetType().Name, "ExtensionWord",
                                           StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            _extensionObject = _sortedListSharedObjects.Values[i];
                            break;
                        }
                    }
                }

                return _extensionObject;
            }
        }

        #endregion

        #region CreateCommentsCommand : ICommand

        #region private commands

        /// <summary>
        /// Handles the comments menu, whose parameters are a ready-data key, "Clear", "-1" or
        /// "All". The extension object and pane list are held by weak references, so this cached
        /// command does not keep them alive. Once they are collected, Target returns null.
        /// </summary>
        private class CreateCommentsCommand : System.Windows.Input.ICommand
        {
            WeakReference _extensionWord;
            WeakReference _xmlPaneNodes;
            private List<XmlNode> XmlPaneNodes
            {
                get
                {
                    return _xmlPaneNodes.Target as List<XmlNode>;
                }
                set
                {
                    _xmlPaneNodes = new WeakReference(value);
                }
            }

            private object ExtensionWord
            {
                get
                {
                    return this._extensionWord.Target;
                }
                set
                {
                    _extensionWord = new WeakReference(value);
                }
            }

            public CreateCommentsCommand(object extensionWord, List<XmlNode> xmlPaneNodes)
            {
                this.ExtensionWord = extensionWord;
                this.XmlPaneNodes = xmlPaneNodes;
            }

            /// <summary>
            /// Allowed when the parameter is a key in the current ready data; otherwise only
            /// "Clear" and "-1" are allowed. A null parameter is never allowed. Each call asks the
            /// extension for its ready data again.
            /// </summary>
            public bool CanExecute(object parameter)
            {
                if (parameter == null)
                    return false;
                var extensionWordDataReady =
                (Dictionary<string, string>)Symenex.Ribbon.Common.Helpers.RunMethod(ExtensionWord, "GetDataReady", new string[0]);
                if (extensionWordDataReady == null ||
                !extensionWordDataReady.ContainsKey(parameter.ToString()))
                {
                    return parameter.ToString() == "Clear" || parameter.ToString() == "-1";
                }
                return true;
            }

            /// <summary>
            /// Forwarded to CommandManager.RequerySuggested, so WPF re-queries CanExecute after
            /// input and focus changes.
            /// </summary>
            public event EventHandler CanExecuteChanged
            {
                add
                {
                    CommandManager.RequerySuggested += value;
                }
                remove
                {
                    CommandManager.RequerySuggested -= value;
                }
            }

            public void Execute(object parameter)
            {
                var strParam = parameter.ToString();
                // "All" first shows the warning resource and proceeds only on Yes. Any other
                // answer returns without action.
                if (strParam == "All")
                {
                    if (Common.WPF.Dialogs.MessageBox.Show(Symenex.SDS.Wpf.Pane.Properties.Resources.WarningCommentsMayTakeAFewMinutes,
                        Symenex.SDS.Wpf.Pane.Properties.Resources.WarningCommentsMayTakeAFewMinutesTitle,
                        Common.WPF.Dialogs.MessageBoxButtons.YesNo,
                        Common.WPF.Dialogs.MessageBoxImage.Warning) != Common.WPF.Dialogs.MessageBoxResult.Yes)
                        {
                            return;
                        }
                    Ribbon.Common.Helpers.RunMethod(ExtensionWord, "CreateComments", new string[] { "System.String" },
                                                  strParam);
                }
                else if (strParam == "-1")
                {
                    // The "-1" item stands for no ready data. It calls GetDataReady and makes no
                    // other call, whatever the result.
                    var dataReady = Symenex.Ribbon.Common.Helpers.RunMethod(ExtensionWord, "GetDataReady", new string[0]);
                    if (dataReady != null)
                    {
                        return;
                    }
                }
                else if (strParam == "Clear")
                {
                    // Clear deletes the comments for every key that is currently ready, with one
                    // DeleteComments call per key.
                    var dataReady = Symenex.Ribbon.Common.Helpers.RunMethod(ExtensionWord, "GetDataReady", new string[0]);
                    if (dataReady != null)
                    {
                        var d = dataReady as Dictionary<string, string>;
                        foreach (var item in d)
                        {
                            Ribbon.Common.Helpers.RunMethod(ExtensionWord, "DeleteComments", new string[] { "System.String" }, item.Key);
                        }
                    }
                }
                else
                {
                    // Any other parameter is a ready-data key and is passed to CreateComments.
                    Ribbon.Common.Helpers.RunMethod(ExtensionWord, "CreateComments", new string[] { "System.String" },
                    strParam);
                }
            }

        }
        #endregion

        #endregion

        #region dispose

        /// <summary>
        /// Releases, in order, the help object, the pane list, the tab contents, the shared objects
        /// and the Word and Document references.
        /// </summary>
        public void Dispose()
        {
            if (null != _contextualHelp)
            {
				_contextualHelp.Dispose();
            }
            if (_listSdsXmlPaneNodes != null)
            {
                // Clear empties the caller's own list as well, since the setter stored the same
                // reference.
                _listSdsXmlPaneNodes.Clear();
                _listSdsXmlPaneNodes = null;
            }
            if (_dictionaryTabsById != null)
            {
                // Every tab with content is disposed through IDisposable, and exceptions are
                // swallowed so one failing tab does not stop the rest. Tabs never selected have no
                // content and are skipped.
                foreach (var item in _dictionaryTabsById)
                {
                    try
                    {
                        if (item.Value.Content != null)
                        {
                            ((IDisposable)item.Value.Content).Dispose();
                        }
                    }
                    catch
                    {
                    }
                }
                _dictionaryTabsById.Clear();
                _dictionaryTabsById = null;
            }
            if (_sortedListSharedObjects != null)
            {
                // Only shared objects whose type has a public method named Dispose are disposed,
                // and failures are ignored per item. The list itself is not cleared.
                for (var i = 0; i < _sortedListSharedObjects.Count; i++)
                {
                    try
                    {
                        if (_sortedListSharedObjects.Values[i] != null)
                        {
                            var t = _sortedListSharedObjects.Values[i].GetType();
                            var methodInfo = t.GetMethod("Dispose");
                            if (methodInfo != null)
                            {
                                ((IDisposable)_sortedListSharedObjects.Values[i]).Dispose();
                            }
                        }
                    }
                    catch
                    {
                    }

                }
            }
            if (_document != null)
            {
                _document = null;
            }
            if (_word != null)
            {
                _word = null;
            }
        }
        #endregion

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged once per name, in the order given. It does nothing when there are
        /// no subscribers.
        /// </summary>
        private void PropertiesChanged(params string[] propNames)
        {
            if (null != PropertyChanged)
            {
                foreach (string propName in propNames)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propName));
                }
            }
        }

        #endregion
    }
}
