/*
 * Tests that drive the installer window the way a user does, against folders under a fresh temp
 * root and uninstall keys that each test writes and removes. The static constructor points the
 * machine hive at a temp directory for the whole run. Each instance sets PUBLIC to its own root,
 * and Dispose closes the forms and deletes the keys and the root. Modal dialogs are answered by a
 * WinForms timer that polls Application.OpenForms while the modal call's message loop runs. Tests
 * run one at a time because they share environment variables, registry hives and OpenForms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EaInstaller.Tests
{
    /// <summary>
    /// Drives the installer window as a user does, on folders and registry keys made per test.
    /// Paths are written as Windows writes them, with backslashes that MONO_IOMAP=all maps.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// The tests register keys both here and under the 32-bit view below, and expect terminals
        /// from both to be listed.
        /// </summary>
        const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        const string Wow = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

        /// <summary>
        /// Runs once, before any instance, so every test in the run shares this one redirected
        /// machine hive.
        /// </summary>
        static MainFormTests()
        {
            // HKLM is read from here for the whole run; it must be set before the first read.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Directory.CreateDirectory(
                Path.Combine(Path.GetTempPath(), "ea-hklm-" + Guid.NewGuid().ToString("N"))).FullName);
        }

        /// <summary>
        /// Every form Open shows, so Dispose can release it even when an assertion fails first.
        /// </summary>
        readonly List<Form> opened = new List<Form>();
        /// <summary>
        /// Pairs of hive and subkey path. Dispose deletes them with throwOnMissing false, so a key
        /// that was never created does not throw.
        /// </summary>
        readonly List<(RegistryKey, string)> written = new List<(RegistryKey, string)>();
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own root.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "ea-" + Guid.NewGuid().ToString("N"));

        public MainFormTests()
        {
            // The roaming folders that Roaming and the install test create sit beside this folder
            // under root\Users.
            Directory.CreateDirectory(root + @"\Users\Public");
            Environment.SetEnvironmentVariable("PUBLIC", root + @"\Users\Public");
        }

        public void Dispose()
        {
            // Forms are disposed before the folders are deleted.
            opened.ForEach(form => form.Dispose());
            foreach (var (hive, path) in written)
                hive.DeleteSubKeyTree(path, false);
            Directory.Delete(root, true);
        }

        /// <summary>Makes root\relative with the given subfolders, and returns its path.</summary>
        string Folder(string relative, params string[] subfolders)
        {
            // DefaultIfEmpty("") makes a call with no subfolders still create the folder itself.
            // Subfolders are appended as given, so each must start with a backslash.
            // Folder("CuTerm", @"\MQL4") creates root\CuTerm\MQL4 and returns root\CuTerm.
            foreach (string subfolder in subfolders.DefaultIfEmpty(""))
                Directory.CreateDirectory(root + @"\" + relative + subfolder);
            return root + @"\" + relative;
        }

        void Register(RegistryKey hive, string uninstallKey, string name, string value)
        {
            // Recorded before creating, so Dispose deletes the key even if SetValue throws. The
            // EaTest prefix keeps these subkeys apart from the others under the uninstall paths.
            written.Add((hive, uninstallKey + @"\EaTest" + name));
            using (var key = hive.CreateSubKey(uninstallKey + @"\EaTest" + name))
                key.SetValue("UninstallString", value);
        }

        void Roaming(string id, string origin)
        {
            // Writes the given origin path into origin.txt, in a folder named by id under the
            // roaming terminal directory.
            File.WriteAllText(Folder(@"Users\alice\AppData\Roaming\MetaQuotes\Terminal\" + id) + @"\origin.txt", origin);
        }

        /// <summary>
        /// Searches only the form's direct controls by Name. A control of the wrong type throws
        /// InvalidCastException.
        /// </summary>
        static T Get<T>(Form form, string name) where T : Control => (T)form.Controls[name];

        static string[] Items(Form form, string name) => Get<ListBox>(form, name).Items.Cast<string>().ToArray();

        MainForm Open()
        {
            var form = new MainForm();
            opened.Add(form);
            // Show is not modal, so the test carries on with the window open.
            form.Show();
            return form;
        }

        /// <summary>Runs a modal step and answers the window that it opens, once that is shown.</summary>
        static void Answer(Action step, Action<Form> answer)
        {
            // While step blocks in its modal loop, that loop still raises these ticks, so the
            // dialog is found every 100 ms. The timer stops before answering, so each dialog is
            // answered once. If no dialog appears, step returns and the timer is simply disposed.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is MainForm) && f.Visible);
                if (dialog != null)
                {
                    timer.Stop();
                    answer(dialog);
                }
            };
            timer.Start();
            step();
            timer.Dispose();
        }

        /// <summary>
        /// Starts the program as a user does and acts on its window once it is shown. Returns
        /// false when the window was still open five seconds later and had to be closed.
        /// </summary>
        static bool RunProgram(Action<MainForm> onShown)
        {
            // -1 means the window has not been seen yet.
            int ticksAfter = -1;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<MainForm>().FirstOrDefault(f => f.Visible);
                // The first tick with a visible window turns -1 into 0 and calls onShown. Each
                // later tick with the window still visible adds one, and on reaching 51 (about
                // five seconds) the window is closed.
                if (form != null && ticksAfter++ < 0)
                    onShown(form);
                else if (form != null && ticksAfter > 50)
                    form.Close();
            };
            timer.Start();
            // Calls Main, which blocks in Application.Run until the window closes. The timer ticks
            // through that loop.
            typeof(MainForm).Assembly.EntryPoint.Invoke(null, null);
            timer.Dispose();
            return ticksAfter <= 50;
        }

        [Fact]
        public void StartOpensTheWindowWithTitleIntroAndIcon()
        {
            string title = null, intro = null;
            byte[] icon = null;
            // The values are read inside the callback because Close disposes the window.
            Assert.True(RunProgram(form =>
            {
                title = form.Text;
                intro = Get<Label>(form, "label1").Text;
                var saved = new MemoryStream();
                form.Icon.Save(saved);
                icon = saved.ToArray();
                form.Close();
            }));
            var expected = new MemoryStream();
            ((System.Drawing.Icon)new System.ComponentModel.ComponentResourceManager(typeof(MainForm)).GetObject("$this.Icon")).Save(expected);
            Assert.EndsWith("EA Installer v1.87", title);
            Assert.False(string.IsNullOrWhiteSpace(intro));
            Assert.Equal(expected.ToArray(), icon);
        }

        [Fact]
        public void CancelEndsTheProgram()
        {
            // True means Main returned before the five-second limit.
            Assert.True(RunProgram(form => Get<Button>(form, "exitButton").PerformClick()));
        }

        [Fact]
        public void LoadListsEachTerminalFromTheUninstallKeysAndOriginFilesOnce()
        {
            string user = Folder("CuTerm", @"\MQL4");
            string machine = Folder("LmTerm", @"\experts");
            string wow = Folder("WowTerm", @"\MQL4");
            // This folder holds only Data, and it is left out of the expected list.
            string none = Folder("NoTerm", @"\Data");
            string quoted = Folder("QuotedTerm", @"\MQL4");
            Register(Registry.CurrentUser, Uninstall, "User", user + @"\uninstall.exe");
            Register(Registry.LocalMachine, Uninstall, "Machine", machine + @"\Uninstall.exe");
            Register(Registry.LocalMachine, Uninstall, "None", none + @"\uninstall.exe");
            Register(Registry.LocalMachine, Wow, "Wow", wow + @"\uninstall.exe");
            // Points at the same folder as the current-user key, yet that folder is expected only
            // once.
            Register(Registry.LocalMachine, Wow, "Again", user + @"\uninstall.exe");
            // A quoted path with an argument must still yield the folder QuotedTerm.
            Register(Registry.LocalMachine, Wow, "Quoted", "\"" + quoted + @"\uninstall.exe"" /S");
            // RoamTerm is never created, yet its origin path is expected in the list.
            Roaming("A1", root + @"\RoamTerm");
            // The origin points at an already registered terminal, so no second entry is expected.
            Roaming("B2", machine);

            Assert.Equal(new[] { user, machine, wow, quoted, root + @"\RoamTerm" }, Items(Open(), "mt4ListBox"));
        }

        [Fact]
        public void AddTakesATerminalFolderFromTheDialogOnceInAnyLetterCase()
        {
            var form = Open();
            // Reads the private dialog through reflection, so SelectedPath can be preset instead
            // of browsing.
            var dialog = (FolderBrowserDialog)typeof(MainForm).GetField("folderBrowserDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            foreach (string folder in new[] { "AddTerm", "ADDTERM", "Plain" })
            {
                Folder(folder, folder == "Plain" ? @"\Data" : @"\MQL4");
                dialog.SelectedPath = Path.Combine(root, folder);
                // The dialog is accepted with its AcceptButton, taking the preset path.
                Answer(() => Get<Button>(form, "findMtButton").PerformClick(), d => d.AcceptButton.PerformClick());
            }
            // ADDTERM reaches the same folder as AddTerm under the case-insensitive mapping and is
            // not added twice. Plain has no MQL4 folder and is refused.
            Assert.Equal(new[] { Path.Combine(root, "AddTerm") }, Items(form, "mt4ListBox"));
        }

        [Fact]
        public void SelectAllSelectsAndClearsEveryTerminal()
        {
            Roaming("A1", root + @"\One");
            Roaming("B2", root + @"\Two");
            var form = Open();
            var list = Get<ListBox>(form, "mt4ListBox");
            var selectAll = Get<CheckBox>(form, "selectCheckBox");

            selectAll.Checked = true;
            // The two origin paths give exactly two items, and both folders are missing on disk.
            Assert.Equal(2, list.SelectedItems.Count);
            selectAll.Checked = false;
            Assert.Empty(list.SelectedItems);
        }

        [Fact]
        public void InstallWritesEachLayoutAndItsRoamingCopiesAndListsTheFailures()
        {
            string[] newLayout = { @"\MQL4\Libraries", @"\MQL4\Experts" };
            string newer = Folder("NewTerm", newLayout);
            string older = Folder("OldTerm", @"\experts\libraries");
            // MQL4 here has no Libraries or Experts folder, and the test expects this terminal
            // among the failures.
            string broken = Folder("BadTerm", @"\MQL4");
            // A roaming folder named like a registered terminal is expected to receive that
            // terminal's copies.
            string byName = Folder(@"Users\alice\AppData\Roaming\NewTerm", newLayout);
            // Its origin points at the old-layout terminal, yet it is checked against the
            // new-layout files.
            string byOrigin = Folder(@"Users\alice\AppData\Roaming\MetaQuotes\Terminal\C3", newLayout);
            Roaming("C3", older);
            Register(Registry.LocalMachine, Uninstall, "New", newer + @"\uninstall.exe");
            Register(Registry.LocalMachine, Uninstall, "Old", older + @"\uninstall.exe");
            Register(Registry.LocalMachine, Uninstall, "Bad", broken + @"\uninstall.exe");
            var form = Open();
            Get<CheckBox>(form, "selectCheckBox").Checked = true;
            // Only the three registered folders are listed, since C3's origin repeats OldTerm.
            Assert.Equal(3, Get<ListBox>(form, "mt4ListBox").SelectedItems.Count);

            Get<Button>(form, "installButton").PerformClick();

            foreach (string terminal in new[] { newer, byName, byOrigin })
            {
                Assert.Equal(Properties.Resources.ObrinoDLL32, File.ReadAllBytes(terminal + @"\MQL4\Libraries\Obrino.dll"));
                Assert.Equal(Properties.Resources.ObrinoMQL4Exp, File.ReadAllBytes(terminal + @"\MQL4\Experts\Obrino.ex4"));
            }
            // The old layout gets a different pair of resources, at experts\libraries and experts.
            Assert.Equal(Properties.Resources.ObrinoEA, File.ReadAllBytes(older + @"\experts\libraries\ObrinoEA.dll"));
            Assert.Equal(Properties.Resources.Obrino, File.ReadAllBytes(older + @"\experts\Obrino.ex4"));
            Assert.Equal(new[] { broken }, Items(form, "notInstalledListBox"));
            // After an install, the failure list and the completion label replace the terminal
            // list.
            Assert.True(Get<ListBox>(form, "notInstalledListBox").Visible && Get<Label>(form, "installationComplete").Visible);
            Assert.False(Get<ListBox>(form, "mt4ListBox").Visible);
            Assert.Equal("Finish", Get<Button>(form, "exitButton").Text);
        }

        [Fact]
        public void InstallWithNothingSelectedShowsTheMessageAndKeepsTheList()
        {
            var form = Open();
            string message = null;

            // A message box's Text is its caption. Closing it lets PerformClick return.
            Answer(() => Get<Button>(form, "installButton").PerformClick(), box => { message = box.Text; box.Close(); });

            Assert.Equal("Information", message);
            Assert.True(Get<ListBox>(form, "mt4ListBox").Visible);
            Assert.False(Get<Label>(form, "installationComplete").Visible);
        }
    }
}
