/*
 * Finds folders that look like trading-terminal installs, lets the user pick some, and writes
 * embedded library and expert files into them and into the per-user data folders tied to them. On
 * load, Getinstalledsoftware scans registry uninstall entries and getRoamingTerminal reads origin
 * files under each user's roaming Terminal folders; both feed one dictionary, so a path found by
 * both is listed once, and the Add button appends folders chosen by hand. Installing runs
 * copyFilesToFolder on each selected folder and its data folders, recording successes by terminal
 * name in the static installedTerminals. A selected folder whose name never lands there is listed
 * as failed when the form switches from the picker to a results view.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace EaInstaller
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Pairs a registry hive with a subkey path, so that Getinstalledsoftware can walk one list
        /// covering both the per-user and the machine-wide hives.
        /// </summary>
        private class RegisteryPath
        {
            private Microsoft.Win32.RegistryKey hive;
            private string path;

            public RegisteryPath(Microsoft.Win32.RegistryKey hive, string path)
            {
                this.hive = hive;
                this.path = path;
            }

            public Microsoft.Win32.RegistryKey getHive()
            {
                return this.hive;
            }

            public string getPath()
            {
                return this.path;
            }
        }

        /// <summary>
        /// Used as a set keyed by terminal name (the last path segment), with null values;
        /// copyFilesToFolder adds to it and installButton_Click reads it, and being static it keeps
        /// its entries for the life of the process.
        /// </summary>
        public static Dictionary<string, string> installedTerminals = new Dictionary<string, string>();
        /// <summary>
        /// Used as a set keyed by the full selected folder path; installButton_Click fills it and
        /// then copies its keys into notInstalledListBox.
        /// </summary>
        public static Dictionary<string, string> notInstalledTerminals = new Dictionary<string, string>();

        public MainForm()
        {
            InitializeComponent();
        }

        private void exitButton_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.Application.Exit();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            this.Getinstalledsoftware();
        }

        /// <summary>
        /// Checks every value of every subkey under three uninstall locations (per-user,
        /// machine-wide, and the 32-bit view on 64-bit Windows) for an uninstaller path, then adds
        /// data-folder terminals through getRoamingTerminal; the returned string is always empty.
        /// </summary>
        string Getinstalledsoftware()
        {
            Dictionary<string, object> list = new Dictionary<string, object>();
            List<RegisteryPath> regPathList = new List<RegisteryPath> {
                new RegisteryPath(Microsoft.Win32.Registry.CurrentUser,
                                    @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"),
                new RegisteryPath(Microsoft.Win32.Registry.LocalMachine,
                                     @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"),
                new RegisteryPath(Microsoft.Win32.Registry.LocalMachine,
                                    @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall")
            };
            foreach (RegisteryPath path in regPathList)
            {
                // OpenSubKey gives null when the location is absent, such as the Wow6432Node
                // branch on 32-bit Windows, and that location is then skipped.
                Microsoft.Win32.RegistryKey regKey = path.getHive().OpenSubKey(
                              path.getPath());
                if (regKey != null)
                {
                    foreach (String keyName in regKey.GetSubKeyNames())
                    {
                        try
                        {
                            Microsoft.Win32.RegistryKey key = regKey.OpenSubKey(keyName);
                            string[] details = key.GetValueNames();

                            foreach (String detail in details)
                            {
                                // A null value, an unreadable key, or a value with no backslash
                                // before "uninstall.exe" throws, and the catch below drops the
                                // rest of that subkey.
                                string value = key.GetValue(detail).ToString();
                                if (value.ToLower().Contains("uninstall.exe"))
                                {
                                    // The path may be quoted and followed by arguments, so the
                                    // folder ends at the last '\' before "uninstall.exe".
                                    value = value.TrimStart('"');
                                    string installFolder = value.Substring(0,value.LastIndexOf( "\\", value.ToLower().IndexOf("uninstall.exe")));
                                    // Only folders with an experts or MQL4 subfolder are offered;
                                    // validMtFolder throws when the folder is gone, which also
                                    // skips the subkey.
                                    if (validMtFolder(installFolder))
                                    {
                                        // The dictionary is shared with getRoamingTerminal and
                                        // compares case-sensitively, so two spellings of one path
                                        // that differ only in case would both be listed.
                                        if (!list.ContainsKey(installFolder))
                                        {
                                            list.Add(installFolder, null);
                                            mt4ListBox.Items.Add(installFolder);
                                        }
                                    }
                                }
                            }
                            key.Close();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    regKey.Close();
                }
            }

            getRoamingTerminal(list);

            return "";
        }

        /// <summary>
        /// True when any immediate subfolder is named "experts" or "mql4", in any case; this marks
        /// both the older and the newer folder layouts as valid targets.
        /// </summary>
        static bool validMtFolder(string destFolder)
        {
            string[] dirs = Directory.GetDirectories(destFolder);
            foreach (string dir in dirs)
            {
                string folderName = Path.GetFileName(dir);
                if (folderName.ToLower() == "experts" || folderName.ToLower() == "mql4")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Picks the layout: an MQL4 subfolder means the newer MQL4\Libraries and MQL4\Experts
        /// targets, otherwise experts\libraries and experts.
        /// </summary>
        static bool isNewMt(string destFolder)
        {
            string[] dirs = Directory.GetDirectories(destFolder);
            foreach (string dir in dirs)
            {
                string folderName = Path.GetFileName(dir);
                if (folderName.ToLower() == "mql4")
                {
                    return true;
                }
            }
            return false;
        }

        private void installButton_Click(object sender, EventArgs e)
        {
            if (mt4ListBox.SelectedItems.Count > 0)
            {
                // Each folder is handled on its own, so a failure in one leaves the rest of the
                // selection to be processed.
                for (int i = 0; i < mt4ListBox.SelectedItems.Count; i++)
                {
                    try
                    {
                        string destFolder = (string)mt4ListBox.SelectedItems[i];
                        copyFilesToFolder(destFolder);
                        copyToRoamingMetaQuotes(destFolder);

                        // Must match the key getTerminalRealName produced: for "C:\Program
                        // Files\Term" this is "Term", which a data folder whose origin points
                        // there also yields, so a copy that works only in that data folder still
                        // counts as installed.
                        string terminalName = destFolder.Substring(destFolder.LastIndexOf("\\")+1);
                        if (!installedTerminals.ContainsKey(terminalName))
                        {
                            notInstalledTerminals.Add(destFolder, null);
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
                // The picker controls are hidden and the result labels shown in the same space, so
                // the form turns into a summary page; the Install button is hidden too, so it
                // cannot run again.
                label1.Visible = false;
                mt4ListBox.Visible = false;
                findMtButton.Visible = false;
                exitButton.Text = "Finish";
                selectCheckBox.Visible = false;
                installationComplete.Visible = true;

                if (notInstalledTerminals.Count > 0)
                {
                    foreach (string key in notInstalledTerminals.Keys)
                    {
                        notInstalledListBox.Items.Add(key);
                    }
                    // The failure list sits from y 103 to about 274, over the default label spot
                    // at y 168, so the completion labels move to the top when failures are shown.
                    installationComplete.Location = new System.Drawing.Point(191, 47);
                    installationCompleteText.Location = new System.Drawing.Point(36, 63);
                    notInstalledText.Visible = true;
                    notInstalledListBox.Visible = true;
                    notInstalledTextReasonses.Visible = true;
                   
                }

                installationCompleteText.Visible = true;
                installButton.Visible = false;
            }
            else
            {
                MessageBox.Show("Please select at least one directory for installation.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Writes a library and an expert file taken from embedded resources, picking names and
        /// resources by layout; the folder is recorded only when both writes succeed, and any
        /// error, such as a missing subfolder, denied access or a locked file, is swallowed.
        /// </summary>
        static void copyFilesToFolder(string folder)
        {
            string libFolder = @"\experts\libraries\";
            string expFolder = @"\experts\";
            try
            {
                // Resolved inside the try, so an unreadable folder is not recorded as installed
                // and its caller lists it as failed.
                string terminalName = getTerminalRealName(folder);
                if (isNewMt(folder))
                {
                    libFolder = @"\MQL4\Libraries\";
                    expFolder = @"\MQL4\Experts\";
                }

                if (isNewMt(folder))
                {
                    // WriteAllBytes replaces an existing file, so running the install again
                    // overwrites earlier copies; it throws if the target subfolder does not exist.
                    File.WriteAllBytes(folder + libFolder + "Obrino.dll", Properties.Resources.ObrinoDLL32);
                    File.WriteAllBytes(folder + expFolder + "Obrino.ex4", Properties.Resources.ObrinoMQL4Exp);
                }
                else
                {
                    File.WriteAllBytes(folder + libFolder + "ObrinoEA.dll", Properties.Resources.ObrinoEA);
                    File.WriteAllBytes(folder + expFolder + "Obrino.ex4", Properties.Resources.Obrino);
                }

                if (!installedTerminals.ContainsKey(terminalName))
                {
                    installedTerminals.Add(terminalName, null);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Covers two ways a data folder can belong to the install: a folder in each user's Roaming
        /// directory that has the install folder's last name, then, through
        /// copyToRoamingMetaQuotesOld, data folders whose origin file names the install path.
        /// </summary>
        void copyToRoamingMetaQuotes(string destFolder)
        {
            string usersFolder = GetUsersFolderPath();
            if (!String.IsNullOrEmpty(usersFolder))
            {
                // Keeps the leading backslash: "C:\Program Files\Term" gives "\Term", so the path
                // below becomes "<user>\AppData\Roaming\Term".
                string appFolder = destFolder.Substring(destFolder.LastIndexOf("\\"));
                string[] users = getUsersPath(usersFolder);
                foreach (string user in users)
                {
                    try
                    {
                        string roamingDir = user + "\\AppData\\Roaming" + appFolder;
                        if (!Directory.Exists(roamingDir))
                        {
                            continue;
                        }
                        copyFilesToFolder(roamingDir);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            copyToRoamingMetaQuotesOld(destFolder);
        }

        /// <summary>
        /// Visits every data folder under each user's roaming Terminal folder and writes into those
        /// whose origin file points back to destFolder and that have a valid layout.
        /// </summary>
        void copyToRoamingMetaQuotesOld(string destFolder) {
            string usersFolder = GetUsersFolderPath();
            if (!String.IsNullOrEmpty(usersFolder))
            {
                string[] users = getUsersPath(usersFolder);
                foreach (string user in users)
                {
                    try
                    {
                        string roamingFolder = user + "\\AppData\\Roaming\\MetaQuotes\\Terminal";
                        if (!Directory.Exists(roamingFolder))
                        {
                            continue;
                        }
                        string[] roamingDirs = Directory.GetDirectories(roamingFolder);
                        foreach (string dir in roamingDirs)
                        {
                            if (checkOriginTxt(destFolder, dir))
                            {
                                if (validMtFolder(dir))
                                {
                                    copyFilesToFolder(dir);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }

                }
            }
        }

        /// <summary>
        /// True when some file in dir whose name before its first dot is "origin" (any case) has a
        /// last line equal to destFolder, compared case-sensitively after doubled backslashes are
        /// collapsed.
        /// </summary>
        static bool checkOriginTxt(string destFolder, string dir)
        {
            string[] roamingFiles = Directory.GetFiles(dir);
            foreach (string file in roamingFiles)
            {
                string fileName = Path.GetFileName(file).Split('.')[0];
                if (fileName.ToLower() == "origin")
                {
                    string line;
                    string res = "";
                    StreamReader f = new StreamReader(file);
                    // Only the last line is kept, since each pass overwrites res; an empty file
                    // leaves res empty and never matches.
                    while ((line = f.ReadLine()) != null)
                    {
                        res = line.Replace(@"\\", "\\"); 
                    }
                    f.Close();
                    if (destFolder == res)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the install path named by each data folder's origin file to both the shared
        /// dictionary and the list box; unlike the registry scan, no layout check is made on that
        /// path.
        /// </summary>
        void getRoamingTerminal(Dictionary<string, object> terminals)
        {
            string usersFolder = GetUsersFolderPath();
            if (!String.IsNullOrEmpty(usersFolder))
            {
                string[] users = getUsersPath(usersFolder);
                foreach (string user in users)
                {
                    try
                    {
                        string roamingFolder = user + "\\AppData\\Roaming\\MetaQuotes\\Terminal";
                       
                        if (!Directory.Exists(roamingFolder))
                        {
                            continue;
                        }
                        string[] roamingDirs = Directory.GetDirectories(roamingFolder);
                        foreach (string dir in roamingDirs)
                        {
                            string[] roamingFiles = Directory.GetFiles(dir);
                            // Reset for each data folder, so a folder without an origin file adds
                            // nothing; if several origin files exist, the last one read wins.
                            string res = "";
                            foreach (string file in roamingFiles)
                            {
                              
                                string fileName = Path.GetFileName(file).Split('.')[0];
                                if (fileName.ToLower() == "origin")
                                {
                                    string line;
                                    StreamReader f = new StreamReader(file);
                                    while ((line = f.ReadLine()) != null)
                                    {
                                        res = line.Replace(@"\\", "\\");
                                    }
                                                         
                                    f.Close();
                                }
                            }

                            if (!string.IsNullOrEmpty(res))
                            {
                                if (!terminals.ContainsKey(res))
                                {
                                    terminals.Add(res, null);
                                    mt4ListBox.Items.Add(res);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }

                }
            }
        }

        /// <summary>
        /// A folder picked by hand is added only if it has a valid layout and no listed entry
        /// matches it ignoring case.
        /// </summary>
        private void findMtButton_Click(object sender, EventArgs e)
        {
            if (this.folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                string destFolder = this.folderBrowserDialog.SelectedPath;
                if (validMtFolder(destFolder))
                {
                    bool contains = false;
                    for (int i = 0; i < mt4ListBox.Items.Count; i++)
                    {
                        string s = (string)mt4ListBox.Items[i];
                        if (s.ToLower().Equals(destFolder.ToLower()))
                        {
                            contains = true;
                            break;
                        }
                    }
                    if (!contains)
                        mt4ListBox.Items.Add(destFolder);
                }
            }
        }

        /// <summary>
        /// Selects or clears every entry to match the check box; the list box allows multiple
        /// selection, so all can be selected together.
        /// </summary>
        private void selectCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < mt4ListBox.Items.Count; i++)
            {
                mt4ListBox.SetSelected(i, selectCheckBox.Checked);
            }
        }

        private void installationComplete_Click(object sender, EventArgs e)
        {
        }

        private void installationCompleteText_Click(object sender, EventArgs e)
        {
        }

        private void label1_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns the user folders under path, or an empty array if listing fails, so callers can
        /// loop without checks.
        /// </summary>
        public string[] getUsersPath(string path)
        {
            string[] dirPath;
            try
            {
                dirPath = Directory.GetDirectories(path);
            }
            catch (Exception)
            {
                dirPath = new string[0];
            }
            return dirPath;
        }

        /// <summary>
        /// Gives the name a folder is recorded under: the last segment of its origin file's last
        /// line if it has one, otherwise its own last segment.
        /// </summary>
        public static string getTerminalRealName(String dir)
        {
            string[] roamingFiles = Directory.GetFiles(dir);
            string res = "";
            foreach (string file in roamingFiles)
            {
                string fileName = Path.GetFileName(file).Split('.')[0];
                if (fileName.ToLower() == "origin")
                {
                    string line;

                    StreamReader f = new StreamReader(file);
                    while ((line = f.ReadLine()) != null)
                    {
                        res = line.Replace(@"\\", "\\");
                    }
                    f.Close();
                    // Example: an origin line "C:\\Program Files\\Term" becomes "C:\Program
                    // Files\Term" and yields "Term"; the first origin file found decides.
                    return res.Substring(res.LastIndexOf("\\")+1);
                }
            }
            return dir.Substring(dir.LastIndexOf("\\") + 1);
        }

        /// <summary>
        /// Derives the folder holding all user profiles from the PUBLIC variable: "C:\Users\Public"
        /// splits on "Public" to give "C:\Users\".
        /// </summary>
        private String GetUsersFolderPath()
        {
            string res = "";
            try  {
            string s = System.Environment.GetEnvironmentVariable("PUBLIC");
              // If PUBLIC is unset, Regex.Split throws on null input and the result stays empty,
              // which makes callers skip all per-user folders.
              res = Regex.Split(s, "Public")[0];
            }catch (Exception) {

            }
            return res;
        }
    }
}
