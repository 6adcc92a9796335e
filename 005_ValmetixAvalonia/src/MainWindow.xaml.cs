/*
 * Code-behind for the main window that connects named XAML controls to handlers and binds several
 * dropdowns by path to the window's DataContext, which it holds as a MainBrain. User actions are
 * passed to the brain: picking a protocol activates it, switching sidebar tabs starts or ends
 * calibration, and closing the window checks for unsaved data first. psIndex and tcIndex remember
 * the last handled selection, so a repeated event with the same index does not call the brain
 * again. The constructor must load the XAML before any FindControl call or DataContext read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media.Imaging;
using Avalonia.Interactivity;
using Avalonia.Input;
using Valmetix.Strings.MainWindow;
using Dorvera.CommunicationLayer;

namespace Valmetix.Avalonia
{
    public class MainWindow : Window
    {
        /// <summary>
        /// Assigned as the last step of the constructor, so it stays null until a window has
        /// finished constructing and then refers to the most recent one.
        /// </summary>
        public static MainWindow instance;
        /// <summary>
        /// Last protocol index passed to ActivateProtocol; because it starts at 0, an initial
        /// selection of index 0 does not activate anything.
        /// </summary>
        int psIndex = 0;
        /// <summary>
        /// Last handled sidebar tab index; starting at 0 means selecting tab 0 first causes no
        /// calibrate call.
        /// </summary>
        int tcIndex = 0;
        MainBrain brain;

        public MainWindow()
        {
            InitializeComponent();
            Title = StorageHelper.GetSoftwareNameVersion(false);
            // Read right after the XAML loads, so it holds whatever DataContext the markup
            // assigned, cast to MainBrain.
            brain = DataContext as MainBrain;
            var sidebar = this.FindControl<TabControl>("tabControlSidebar");
            sidebar.SelectionChanged += Sidebar_SelectionChanged;
            var main = this.FindControl<TabControl>("tabControlMain");
            main.SelectionChanged += MainTab_SelectionChanged;
            var list = this.FindControl<ListBox>("listProtocols");
            list.SelectionChanged += ListView_SelectionChanged;
            var reportLogoBtn = this.FindControl<Button>("btnReportLogo");
            reportLogoBtn.Click += BtnReport_Click;
            var GDTBtn = this.FindControl<Button>("btnGDT");
            GDTBtn.Click += BtnGDT_Click;
            var dg = this.FindControl<DataGrid>("reflexDataGrid");
            // Column 0 is left alone and column i+1 gets the label for reflexFrequencies[i]; with
            // four frequencies, columns 1 to 4 are relabeled, so the grid needs at least Length+1
            // columns.
            for(int i = 0; i < Global.reflexFrequencies.Length; i++)
            {
                dg.Columns[i+1].Header = Freqs.GetText(Global.reflexFrequencies[i], false);
            }
            Closing += Handle_Closing;
            var cb1 = this.FindControl<ComboBox>("ddRefPol");
            // Binding paths resolve against the DataContext, so Settings and Protocol here are
            // members of the brain.
            cb1.Bind(ComboBox.SelectedIndexProperty, new global::Avalonia.Data.Binding("Settings.ReflexPolarity", global::Avalonia.Data.BindingMode.TwoWay));
            var cb2 = this.FindControl<ComboBox>("ddLanguage");
            cb2.Bind(ComboBox.SelectedItemProperty, new global::Avalonia.Data.Binding("Settings.LanguageIdentifier", global::Avalonia.Data.BindingMode.TwoWay));
            var cb3 = this.FindControl<ComboBox>("cbFreq");
            // The items are plain strings, so the two-way binding below only shows a selection
            // when the converted TympProbeTone text exactly equals one of them, such as "226 Hz".
            cb3.ItemsSource = new List<string>() { "226 Hz", "1000 Hz" };
            var binding = new global::Avalonia.Data.Binding("Protocol.TympProbeTone", global::Avalonia.Data.BindingMode.TwoWay);
            binding.Converter = new FormattedIntConverter();
            binding.ConverterParameter = "{0} Hz";
            cb3.Bind(ComboBox.SelectedItemProperty, binding);
            instance = this;
        }

        /// <summary>
        /// Close button has been pressed.
        /// </summary>
        /// <param name="e">Throw away</param>
        async void Handle_Closing(object sender, CancelEventArgs e)
        {
            // StoreButtonEnable.val serves as the unsaved-data flag; when it is false the window
            // closes right after PrepareExit.
            if (!brain.StoreButtonEnable.val)
                brain.PrepareExit();
            else
            {
                // Cancel must be set before the await, because the close decision is read when the
                // handler returns at its first await.
                e.Cancel = true;
                var mb = new MessageBox(Valmetix.Strings.MainWindow.MainWindow.UnsavedDataExitQuestion, MessageBoxStyle.Info, MessageBoxButtons.Yes | MessageBoxButtons.No);
                await mb.ShowDialog(this);
                if(mb.result == MessageBoxButtons.Yes)
                {
                    brain.PrepareExit();
                    // Unsubscribing first lets the following Close go through; otherwise the flag
                    // would still be set and the question would be asked again. Answering No
                    // leaves the window open.
                    Closing -= Handle_Closing;
                    Close();
                }
            }
        }

        void MainTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null sender makes the comparison false, so hot keys are cleared.
            if ((sender as TabControl)?.SelectedIndex == (int)InternalTabIndex.testDTT)
            { // Set hot keys
                // Arrow keys and Space drive the reflex test controls only while this tab is
                // selected, so they do not fire those buttons from other tabs.
                var btn = this.FindControl<Button>("btnRefFreqDec");
                btn.HotKey = new KeyGesture(Key.Left);
                btn = this.FindControl<Button>("btnRefFreqInc");
                btn.HotKey = new KeyGesture(Key.Right);
                btn = this.FindControl<Button>("btnRefLevelDec");
                btn.HotKey = new KeyGesture(Key.Down);
                btn = this.FindControl<Button>("btnRefLevelInc");
                btn.HotKey = new KeyGesture(Key.Up);
                btn = this.FindControl<Button>("btnRefPresent");
                btn.HotKey = new KeyGesture(Key.Space);
            }
            else
            { // Reset hot keys
                var btn = this.FindControl<Button>("btnRefFreqDec");
                btn.HotKey = null;
                btn = this.FindControl<Button>("btnRefFreqInc");
                btn.HotKey = null;
                btn = this.FindControl<Button>("btnRefLevelDec");
                btn.HotKey = null;
                btn = this.FindControl<Button>("btnRefLevelInc");
                btn.HotKey = null;
                btn = this.FindControl<Button>("btnRefPresent");
                btn.HotKey = null;
            }
        }

        /// <summary>
        /// Protocol select tab.
        /// </summary>
        /// <param name="sender">ListView</param>
        /// <param name="e">Throw away</param>
        void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tb = sender as ListBox;
            if (tb != null)
            {
                // Only an actual change in index reaches ActivateProtocol, and the new index is
                // remembered first.
                if (tb.SelectedIndex != psIndex)
                {
                    psIndex = tb.SelectedIndex;
                    brain.ActivateProtocol(psIndex);
                }
            }
        }

        /// <summary>
        /// Sidebar tab selection. If changed to calibrate tab, activate it.
        /// </summary>
        /// <param name="sender">TabControl</param>
        /// <param name="e">Throw away</param>
        void Sidebar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tb = sender as TabControl;
            if (tb != null)
            {
                if (tb.SelectedIndex != tcIndex)
                {
                    tcIndex = tb.SelectedIndex;
                    // Every tab other than the test tab counts as calibration, so moving between
                    // two non-test tabs calls PrepareCalibrate again.
                    if (tcIndex == (int)SidebarTabIndex.test)
                    {
                        brain.EndCalibrate();
                    }
                    else
                    {
                        brain.PrepareCalibrate();
                    }
                }
            }
        }

        /// <summary>
        /// Select logo-file for reports.
        /// </summary>
        /// <param name="sender">Reports tab, "Add file" button</param>
        /// <param name="e">Throw away</param>
        async void BtnReport_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            dialog.Filters.Add(new FileDialogFilter() { Name = "Image", Extensions = { "gif", "png", "bmp", "jpg", "jpeg" } });
            // With a single selection, only results[0] is used below.
            dialog.AllowMultiple = false;
            var results = await dialog.ShowAsync(this);
            if (results == null || results.Length == 0) // Dialog was cancelled
                return;
            var img = this.FindControl<Image>("image");
            try
            {
                // The path is stored only after the bitmap loads; if loading throws, the stored
                // path and the shown image are both cleared.
                var bmap = new Bitmap(results[0]);
                brain.Settings.CustomerReportLogoPath = results[0];
                img.Source = bmap;
            }
            catch // Broken image was selected
            {
                brain.Settings.CustomerReportLogoPath = string.Empty;
                img.Source = null;
            }
        }

        /// <summary>
        /// Select folder for GDT-files. Attached to GDT-button in File tab.
        /// </summary>
        /// <param name="e">Throw away</param>
        async void BtnGDT_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFolderDialog();
            var result = await dialog.ShowAsync(this);
            if (result == null) // Dialog was cancelled
                return;
            var tb = this.FindControl<TextBox>("tbGDT");
            // A returned path that does not exist as a directory clears the text box instead of
            // showing it.
            if (Directory.Exists(result))
            {
                tb.Text = result;
            }
            else
            {
                tb.Text = String.Empty;
            }
        }



        /// <summary>
        /// Loads this window's XAML; the constructor depends on it running before controls are
        /// looked up.
        /// </summary>
        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
