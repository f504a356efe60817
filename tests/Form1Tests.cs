/*
 * Runs the uninstaller's real entry point from start to finish and checks what it leaves behind.
 * Each test seeds the registry and the install folder, then calls RunMain with a list of steps.
 * RunMain applies those steps from timer ticks to whatever forms are open at that moment. Press
 * builds steps that return false until their button can be clicked, and RunMain retries a step
 * until it succeeds. Listed describes the registry entries that Remove must clear, and Sibling
 * names a neighbouring key that must survive.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// Form1's path arrays are static and the first Form1_Load rewrites them, so the tests run one at
// a time and share one install folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RemoveLMWIN.Tests
{
    /// <summary>
    /// Runs the program's Main under Mono, with MONO_IOMAP=all and a registry folder of the test
    /// run's own, and presses its buttons from a timer. Mono gives "" for the Program Files and
    /// Start-menu folders, so the shortcuts and the InstallShield folder stand at the root.
    /// </summary>
    public class Form1Tests : IDisposable
    {
        /// <summary>
        /// The process id keeps runs from different processes apart, and Dispose deletes this
        /// folder's parent, not just LMWIN.
        /// </summary>
        static readonly String strInstallDir = Path.Combine(Path.GetTempPath(), "RemoveLMWIN.Tests." + Process.GetCurrentProcess().Id, "LMWIN");
        const String strUninstallEN = @"Microsoft\Windows\CurrentVersion\Uninstall\{A4CD225A-E2D6-4558-9B49-CA8CD0FDAC61}";
        /// <summary>
        /// This path is rooted at "/" because Mono gives "" for Program Files, and Dispose deletes
        /// its parent folder.
        /// </summary>
        const String strInstallShieldDir = "/InstallShield Installation Information/{C52B82FF-B538-4D34-8AA8-6CE1ECCC9A34}";
        static readonly String[] strShortcuts = new String[] { "/LMWIN32.lnk", "/DORDARIO LMWIN32.lnk" };

        /// <summary>
        /// The texts of the message boxes answered, in order.
        /// </summary>
        List<String> strMessages = new List<String>();

        /// <summary>
        /// xUnit builds a new instance for each test, so this seeding and the matching Dispose wrap
        /// every test.
        /// </summary>
        public Form1Tests()
        {
            Directory.CreateDirectory(strInstallDir);
            // InstallLocation from the EN uninstall key wins over INSTALLDIR.
            SetValue(@"SOFTWARE\WOW6432Node\DORDARIO\ADPS_SYSTEM\LMWINJ", "INSTALLDIR", strInstallDir + "J");
            SetValue(@"SOFTWARE\WOW6432Node\" + strUninstallEN, "InstallLocation", strInstallDir);
        }

        public void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(strInstallDir), true);
            // The installer-information folder exists only when a test made it and Remove left it,
            // so it is checked first to keep Delete from throwing.
            if (Directory.Exists(Path.GetDirectoryName(strInstallShieldDir)))
            {
                Directory.Delete(Path.GetDirectoryName(strInstallShieldDir), true);
            }
            foreach (String strShortcut in strShortcuts)
            {
                // Deleting a shortcut that is not there does not throw, so tests that never made
                // shortcuts still clean up.
                File.Delete(strShortcut);
            }
        }

        [Fact]
        public void Start_lists_the_folders_to_delete_and_shows_the_version()
        {
            String strDirs = null, strTitle = null;
            // This step returns false until Form1 is open, then copies its folder label and title
            // into the outer variables for the asserts.
            Func<bool> read = () =>
            {
                Form form = Application.OpenForms.OfType<Form1>().FirstOrDefault();
                if (form == null)
                {
                    return false;
                }
                strDirs = form.Controls["labelDir"].Text;
                strTitle = form.Text;
                return true;
            };
            RunMain(read, Press("buttonCancel"));

            // The label lists the install folder and then the installer-information folder, each
            // ending in a backslash and CRLF.
            Assert.Equal(strInstallDir + "\\\r\n\\InstallShield Installation Information\\{C52B82FF-B538-4D34-8AA8-6CE1ECCC9A34}\\\r\n", strDirs);
            Version version = typeof(Form1).Assembly.GetName().Version;
            // Only major, minor and build appear in the title; the revision is left out.
            Assert.EndsWith(" Ver." + version.Major + "." + version.Minor + "." + version.Build, strTitle);

            // An empty InstallLocation names no folder: INSTALLDIR stays in force.
            SetValue(@"SOFTWARE\WOW6432Node\" + strUninstallEN, "InstallLocation", "");
            // The second run reuses read, which overwrites strDirs with the new label text.
            RunMain(read, Press("buttonCancel"));

            // Only the first entry is checked, since it alone depends on which registry value is
            // in force.
            Assert.StartsWith(strInstallDir + "J\\\r\n", strDirs);
        }

        [Fact]
        public void Cancel_quits_and_leaves_the_install_folder()
        {
            RunMain(Press("buttonCancel"));

            Assert.True(Directory.Exists(strInstallDir));
        }

        [Fact]
        public void Remove_deletes_the_folders_shortcuts_and_listed_registry_entries_once_confirmed()
        {
            // A read-only file under CAB and a read-only shortcut make Remove cope with the
            // read-only attribute when it deletes.
            Directory.CreateDirectory(Path.Combine(strInstallDir, "CAB"));
            File.WriteAllText(Path.Combine(strInstallDir, "CAB", "Setup.exe"), "");
            File.SetAttributes(Path.Combine(strInstallDir, "CAB", "Setup.exe"), FileAttributes.ReadOnly);
            Directory.CreateDirectory(strInstallShieldDir);
            File.WriteAllText(strInstallShieldDir + "/setup.ilg", "");
            foreach (String strShortcut in strShortcuts)
            {
                File.WriteAllText(strShortcut, "");
            }
            File.SetAttributes(strShortcuts[0], FileAttributes.ReadOnly);
            // Each listed key gets its listed values plus a "Kept" value, and a sibling key is
            // created, so the asserts can tell exact deletion from over-deletion.
            Dictionary<String, String[]> listed = Listed();
            foreach (KeyValuePair<String, String[]> entry in listed)
            {
                foreach (String strName in entry.Value.Concat(new String[] { "Kept" }))
                {
                    SetValue(entry.Key, strName, "");
                }
                Registry.LocalMachine.CreateSubKey(Sibling(entry.Key)).Close();
            }

            // The confirmation is answered No, so this run must change nothing before Cancel
            // quits.
            RunMain(Press("buttonRemove"), Press("No"), Press("buttonCancel"));

            Assert.True(Directory.Exists(strInstallDir) && Directory.Exists(strInstallShieldDir) && File.Exists(strShortcuts[1]));
            foreach (KeyValuePair<String, String[]> entry in listed)
            {
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(entry.Key))
                {
                    // Except leaves the listed names missing from the key, so an empty result
                    // means all of them survived.
                    Assert.Empty(entry.Value.Except(rk.GetValueNames()));
                }
            }

            // The second run answers Yes, and OK dismisses the message box that reports the
            // result.
            RunMain(Press("buttonRemove"), Press("Yes"), Press("OK"), Press("buttonCancel"));

            Assert.False(Directory.Exists(strInstallDir) || Directory.Exists(strInstallShieldDir));
            Assert.False(File.Exists(strShortcuts[0]) || File.Exists(strShortcuts[1]));
            foreach (KeyValuePair<String, String[]> entry in listed)
            {
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(entry.Key))
                {
                    // A key listed with no value names must be gone whole; any other key keeps
                    // only "Kept".
                    if (entry.Value.Length == 0)
                    {
                        Assert.True(rk == null, entry.Key);
                    }
                    else
                    {
                        Assert.Equal(new String[] { "Kept" }, rk.GetValueNames());
                    }
                }
                // Neighbouring keys must survive, so deletion stays within the listed entries.
                Assert.NotNull(Registry.LocalMachine.OpenSubKey(Sibling(entry.Key)));
            }
            Assert.Equal("Removed LMWIN.", strMessages.Last());
        }

        [Fact]
        public void Remove_reports_a_folder_it_cannot_delete_and_still_cleans_the_registry()
        {
            String strLocked = Path.Combine(strInstallDir, "locked.txt");
            File.WriteAllText(strLocked, "");
            // The immutable flag makes deleting the file fail, which gives Remove a folder it
            // cannot remove.
            Chattr("+i", strLocked);
            try
            {
                RunMain(Press("buttonRemove"), Press("Yes"), Press("OK"), Press("buttonCancel"));
            }
            finally
            {
                // The flag is cleared even when the run fails, so Dispose can delete the folder.
                Chattr("-i", strLocked);
            }

            Assert.StartsWith("Cannot remove the following.", strMessages.Last());
            Assert.Contains(strInstallDir, strMessages.Last());
            // The registry cleanup still runs after the folder failure: the EN uninstall key is
            // gone.
            Assert.Null(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\" + strUninstallEN));
        }

        /// <summary>
        /// The keys and values that Remove deletes, each key with the names of its values; a key
        /// with none goes whole. Those under SOFTWARE stand in both views.
        /// </summary>
        static Dictionary<String, String[]> Listed()
        {
            String strComponents = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\";
            String[] strFirewallRules = new String[] {
                "{7DAA5508-A98E-4C2F-8CDC-0B3C0D4BFE65}", "{76BCB7F4-4F27-4C38-BFE6-CF952C1CD7EC}",
                "{CB18A44C-D837-4342-8FC3-110D37EFD450}", "{4D0786AB-4BA5-4DD9-B98C-579D48EDE01D}"
            };
            Dictionary<String, String[]> listed = new Dictionary<String, String[]>();
            // These keys are listed under both the WOW6432Node view and the native SOFTWARE view.
            foreach (String strView in new String[] { @"SOFTWARE\WOW6432Node\", @"SOFTWARE\" })
            {
                listed[strView + @"DORDARIO\ADPS_SYSTEM"] = new String[] { "ADPSINSDIR", "ENVPATH", "SETUPCOUNT" };
                listed[strView + @"DORDARIO\ADPS_SYSTEM\LMWINJ"] = new String[] { };
                listed[strView + @"DORDARIO\ADPS_SYSTEM\PRODUCT_MODEL\SD-T200LMn"] = new String[] { };
                listed[strView + @"Microsoft\Windows\CurrentVersion\SharedDlls"] = new String[] { strInstallDir + @"\lmwin32.exe", strInstallDir + @"\CAB\Setup.exe" };
                listed[strView + @"Microsoft\Windows\CurrentVersion\Uninstall\{C52B82FF-B538-4D34-8AA8-6CE1ECCC9A34}"] = new String[] { "UninstallString", "DisplayName", "LogFile", "DisplayIcon" };
                listed[strView + strUninstallEN] = new String[] { };
            }
            listed[@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders"] = new String[] { strInstallDir + @"\", strInstallDir + @"\CAB\", @"C:\Program Files (x86)\DORDARIO\" };
            // The same firewall rule names are listed under both control sets.
            listed[@"SYSTEM\ControlSet001\Services\SharedAccess\Parameters\FirewallPolicy\FirewallRules"] = strFirewallRules;
            listed[@"SYSTEM\CurrentControlSet\Services\SharedAccess\Parameters\FirewallPolicy\FirewallRules"] = strFirewallRules;
            foreach (String strKey in new String[] {
                @"SOFTWARE\Classes\Installer\Features\A522DC4A6D2E8554B994ACC80DDFCA16",
                @"SOFTWARE\Classes\Installer\Products\A522DC4A6D2E8554B994ACC80DDFCA16",
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products\A522DC4A6D2E8554B994ACC80DDFCA16",
                strComponents + "0A4415CC3B038DF49B7C95434CB6855B", strComponents + "3F678479DD3DFA34AAD6B7EA7866A4A1",
                strComponents + "48C68BDD91FBBC543B815D5CADA893A1", strComponents + "5B26028035B0628479049D1B2E8A73C7",
                strComponents + "6FB6A9EBFAE23FF4EAC4D9B3BFEBDDF6", strComponents + "83669D45072EB344A895EFCA76A5E64F",
                strComponents + "93A2BD5A95F3E6145818981DBE7D8570", strComponents + "9ACE8D767B1723242A35D8A36DA2798D",
                strComponents + "FB9B9DB386317E746B7A052195B167C7",
                @"SOFTWARE\Classes\Installer\UpgradeCodes\6E4CC60A7DF35A14D8DC0D137226B470" })
            {
                // No value names are listed, so Remove must delete each of these keys whole.
                listed[strKey] = new String[] { };
            }
            return listed;
        }

        /// <summary>
        /// A key beside the given one, which Remove must keep.
        /// </summary>
        static String Sibling(String strKey)
        {
            // Example: "SOFTWARE\A\B" gives "SOFTWARE\A\Kept". The sibling of a key removed whole
            // lies under that key's parent, which therefore must not be deleted whole.
            return strKey.Substring(0, strKey.LastIndexOf('\\')) + @"\Kept";
        }

        static void SetValue(String strKey, String strName, String strValue)
        {
            // CreateSubKey opens the key or creates it with any missing parents, so seeding needs
            // no prior layout.
            using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(strKey))
            {
                rk.SetValue(strName, strValue);
            }
        }

        static void Chattr(String strFlag, String strPath)
        {
            // The path is quoted for spaces, and a nonzero exit fails the test, so a flag that was
            // never set cannot pass unnoticed.
            using (Process process = Process.Start("chattr", strFlag + " \"" + strPath + "\""))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }

        /// <summary>
        /// A step that clicks the button of that name on whichever open form holds it, once it can
        /// be clicked, and keeps the text of a message box it answers. Mono's message box names
        /// its buttons only by their text.
        /// </summary>
        Func<bool> Press(String strButton)
        {
            return () =>
            {
                // The open forms are copied first, because a click can close a form and change
                // OpenForms while it is being walked.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    // The button matches by Name for Form1 or by Text for a message box. CanSelect
                    // is false while the button is hidden or disabled, so the step waits.
                    Control button = form.Controls.Cast<Control>().FirstOrDefault(c => (c.Name == strButton || c.Text == strButton) && c.CanSelect);
                    if (button != null)
                    {
                        // The private msgbox_text field is found only on message-box forms, and
                        // its text is kept before the click closes the box.
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (text != null)
                        {
                            strMessages.Add((String)text.GetValue(form));
                        }
                        ((Button)button).PerformClick();
                        return true;
                    }
                }
                // No form holds a clickable button yet, so RunMain retries this step on the next
                // tick.
                return false;
            };
        }

        /// <summary>
        /// Runs Program.Main and takes each step in turn from timer ticks, retrying a step until it
        /// returns true. Each tick starts the next timer before its step, so a step that opens a
        /// modal message box is followed inside that box's loop. Fails when Main has not returned
        /// ten seconds on.
        /// </summary>
        static void RunMain(params Func<bool>[] steps)
        {
            // nTick counts ticks across all timers: 200 ticks at 50 ms each give the ten-second
            // limit.
            int nStep = 0, nTick = 0;
            Timer timer = null;
            void StartTimer()
            {
                timer = new Timer { Interval = 50 };
                // Each timer ticks once. It disposes itself and starts a successor before running
                // its step, so a step that opens a modal box still gets a following tick inside
                // that box's loop.
                timer.Tick += (sender, e) =>
                {
                    ((Timer)sender).Dispose();
                    StartTimer();
                    // Once past the limit, every later tick closes all open forms until Main
                    // returns.
                    if (++nTick > 200)
                    {
                        foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                        {
                            form.Close();
                        }
                    }
                    else if (nStep < steps.Length && !steps[nStep++]())
                    {
                        nStep--;
                    }
                };
                timer.Start();
            }
            StartTimer();
            typeof(Form1).Assembly.EntryPoint.Invoke(null, null);
            // The last timer is disposed so that it cannot tick into the next test's run.
            timer.Dispose();
            Assert.True(nTick <= 200, "Main still ran after step " + nStep + " of " + steps.Length);
        }
    }
}
