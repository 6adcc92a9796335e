/*
 * Drives the real main window on Avalonia's headless platform and checks what a user sees and
 * changes: title, grid columns, protocol list, probe tone, tabs, hotkeys and the question asked
 * when closing with unsaved results. Each test opens a fresh window through Open, which shows it
 * and drains the dispatcher queue, then reads the view model by casting the window's DataContext.
 * Settings saved by one window are read back by later windows in the same run, so the settings
 * test resets polarity and language before it ends.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Valmetix.Avalonia;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(Valmetix.Avalonia.Tests.TestApp))]

namespace Valmetix.Avalonia.Tests
{
    /// <summary>
    /// Named by the assembly attribute as the test application; the headless runner starts the
    /// program's own app builder through BuildAvaloniaApp, with the headless platform in place of a
    /// real windowing system.
    /// </summary>
    public class TestApp
    {
        /// <summary>
        /// Runs before the app is built and points XDG_CONFIG_HOME at a new temporary folder, so
        /// settings saved by these tests go to a throwaway location.
        /// </summary>
        static TestApp() => Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory("vxapp").FullName);

        public static AppBuilder BuildAvaloniaApp() => Program.BuildAvaloniaApp().UseHeadless(new AvaloniaHeadlessPlatformOptions());
    }

    public class MainWindowTests
    {
        /// <summary>
        /// Showing the window and then running the queued dispatcher jobs lets startup work finish
        /// before a test inspects controls or the view model.
        /// </summary>
        static MainWindow Open()
        {
            var window = new MainWindow();
            window.Show();
            Dispatcher.UIThread.RunJobs();
            return window;
        }

        static T Find<T>(Window w, string name) where T : Control => w.FindControl<T>(name);
        /// <summary>
        /// The cast throws if the window's DataContext is anything other than a MainBrain.
        /// </summary>
        static MainBrain Brain(Window w) => (MainBrain)w.DataContext;

        [AvaloniaFact]
        public void WindowOpensWithTitleGridHeadersAndProbeTone()
        {
            var window = Open();
            Assert.Equal(StorageHelper.GetSoftwareNameVersion(false), window.Title);
            Assert.StartsWith("nanoTymp ", window.Title);
            Assert.Equal(new object[] { "Ear", "500", "1000", "2000", "4000", "BBN" }, Find<DataGrid>(window, "reflexDataGrid").Columns.Select(c => c.Header));
            Assert.Equal("226 Hz", Find<ComboBox>(window, "cbFreq").SelectedItem);
            // Opening a window also sets the static MainWindow.instance to it.
            Assert.Same(window, MainWindow.instance);
        }

        [AvaloniaFact]
        public void ChoosingAProtocolMakesItCurrentOnce()
        {
            var window = Open();
            var brain = Brain(window);
            int activated = 0;
            // Counts every PropertyChanged the view model raises, whatever the property, so the
            // final check allows exactly one notification for the whole selection.
            brain.PropertyChanged += (s, e) => activated++;
            var list = Find<ListBox>(window, "listProtocols");
            list.SelectedIndex = 1;
            Dispatcher.UIThread.RunJobs();
            Assert.Same(brain.Protocols[1], brain.Protocol);
            // The probe-tone box follows the protocol that has just become current.
            Assert.Equal("1000 Hz", Find<ComboBox>(window, "cbFreq").SelectedItem);
            // Selecting the index that is already selected must not raise a second change.
            list.SelectedIndex = 1;
            Assert.Equal(1, activated);
        }

        [AvaloniaFact]
        public void CtrlClickOnTheSelectedProtocolKeepsItActive()
        {
            var window = Open();
            var brain = Brain(window);
            var list = Find<ListBox>(window, "listProtocols");
            // Clicks five pixels inside the item container, translated into window coordinates,
            // then runs jobs so the selection handling completes.
            void Click(int index, RawInputModifiers modifiers)
            {
                var at = list.ContainerFromIndex(index).TranslatePoint(new Point(5, 5), window).Value;
                window.MouseDown(at, MouseButton.Left, modifiers);
                window.MouseUp(at, MouseButton.Left, modifiers);
                Dispatcher.UIThread.RunJobs();
            }
            // A Ctrl-click on the item that is already selected must leave the window open and the
            // first protocol current.
            Click(0, RawInputModifiers.Control);
            Assert.True(window.IsVisible);
            Assert.Same(brain.Protocols[0], brain.Protocol);
            Click(1, RawInputModifiers.None);
            Assert.Same(brain.Protocols[1], brain.Protocol);
        }

        [AvaloniaFact]
        public void ChoicesChangeProtocolAndSettingsAndAreSavedOnExit()
        {
            var window = Open();
            var brain = Brain(window);
            // Choosing a probe tone writes straight into the current protocol, with no dispatcher
            // run needed.
            Find<ComboBox>(window, "cbFreq").SelectedItem = "1000 Hz";
            Assert.Equal(1000, brain.Protocol.TympProbeTone);
            Find<TabControl>(window, "tabControlMain").SelectedIndex = 1;
            // RunJobs after each tab switch lets the selected tab's content be built before its
            // controls are looked up by name.
            Dispatcher.UIThread.RunJobs();
            Find<ComboBox>(window, "ddRefPol").SelectedIndex = 1;
            Find<TabControl>(window, "tabControlMain").SelectedIndex = 2;
            Dispatcher.UIThread.RunJobs();
            Find<ComboBox>(window, "ddLanguage").SelectedItem = "Deutsch";
            Find<TextBox>(window, "tbGDT").Text = "/gdt";
            Assert.Equal((1, "Deutsch", "/gdt"), (brain.Settings.ReflexPolarity, brain.Settings.LanguageIdentifier, brain.Settings.GDTFileExchangePath));
            // Closing is the step that saves; the second window must read the same three values
            // back.
            window.Close();

            var next = Brain(Open());
            Assert.Equal((1, "Deutsch", "/gdt"), (next.Settings.ReflexPolarity, next.Settings.LanguageIdentifier, next.Settings.GDTFileExchangePath));
            next.Settings.ReflexPolarity = 0;
            next.Settings.LanguageIdentifier = "English";
            // Polarity and language are reset and saved, so later windows in this run do not start
            // with them.
            next.PrepareExit();
        }

        [AvaloniaFact]
        public void LeavingTheTestTabPreparesCalibration()
        {
            var window = Open();
            var sidebar = Find<TabControl>(window, "tabControlSidebar");
            // Sidebar tab 1 puts the measurement into calibration checking; returning to the test
            // tab sets it back to a fresh-connect state.
            sidebar.SelectedIndex = 1;
            Assert.Equal(Phase.CalCheck, Brain(window).State.measurement);
            sidebar.SelectedIndex = (int)SidebarTabIndex.test;
            Assert.Equal(Phase.FreshConnect, Brain(window).State.measurement);
        }

        [AvaloniaFact]
        public void ArrowKeysAndSpaceDriveTheReflexButtonsOnTestDTT()
        {
            var window = Open();
            var tabs = Find<TabControl>(window, "tabControlMain");
            tabs.SelectedIndex = (int)InternalTabIndex.testDTT;
            Dispatcher.UIThread.RunJobs();
            var keys = new[] { (Key.Left, "btnRefFreqDec"), (Key.Right, "btnRefFreqInc"), (Key.Down, "btnRefLevelDec"), (Key.Up, "btnRefLevelInc"), (Key.Space, "btnRefPresent") };
            foreach (var (key, name) in keys)
            {
                int clicks = 0;
                // Each button gets its own counter, and pressing its key must click it exactly
                // once.
                Find<Button>(window, name).Click += (s, e) => clicks++;
                window.KeyPress(key, RawInputModifiers.None, PhysicalKey.None, null);
                Assert.Equal(1, clicks);
            }
            tabs.SelectedIndex = 0;
            Dispatcher.UIThread.RunJobs();
            // Once the tab is left, every one of these buttons must have its HotKey cleared.
            Assert.All(keys, k => Assert.Null(Find<Button>(window, k.Item2).HotKey));
        }

        [AvaloniaTheory]
        [InlineData(MessageBoxButtons.No, false)]
        [InlineData(MessageBoxButtons.Yes, true)]
        public void ClosingWithUnsavedResultsAsks(MessageBoxButtons answer, bool closes)
        {
            var window = Open();
            var brain = Brain(window);
            // Enabling the store button marks results as not yet stored, which is what makes
            // closing ask first.
            brain.StoreButtonEnable.val = true;
            brain.Settings.CustomerReportTitle = "asked " + answer;
            bool closed = false;
            window.Closed += (s, e) => closed = true;
            window.Close();
            Dispatcher.UIThread.RunJobs();
            var box = window.OwnedWindows.OfType<MessageBox>().Single();
            // The question is the single MessageBox owned by the window; the button whose text
            // matches the answer's name is clicked by raising ClickEvent directly.
            box.GetLogicalDescendants().OfType<Button>().Single(b => (string)b.Content == answer.ToString()).RaiseEvent(new global::Avalonia.Interactivity.RoutedEventArgs(Button.ClickEvent));
            Dispatcher.UIThread.RunJobs();
            Assert.Equal(closes, closed);
            // Yes lets the window close and saves the settings, so the title written for that run
            // is found on disk; No keeps the window open and nothing is saved.
            Assert.Equal(closes, CommonSettings.Load().CustomerReportTitle == "asked " + answer);
        }
    }
}
