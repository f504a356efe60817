/*
 * Confirm-and-remove dialog that deletes an installed application's folders, Start-menu shortcuts
 * and registry traces under HKEY_LOCAL_MACHINE. Form1_Load reads the install folder from two
 * registry keys, rewrites the static path tables through ReplaceArray and lists the target folders
 * in labelDir. When the user confirms, buttonRemove_Click runs RemoveFiles before RemoveRegistry,
 * then reports any folders that could not be deleted, as collected in strNotRemoveFile. The static
 * arrays are shared state: Form1_Load must run before removal, because the first folder entry and
 * the registry value names are only correct after it rewrites them.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.Reflection;

namespace RemoveLMWIN
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Fallback install folder, built from the 32-bit Program Files path and already ending in
        /// a backslash; Form1_Load replaces it with a registry value when one is found, and
        /// ReplaceArray substitutes it into the value-name tables.
        /// </summary>
        String strInstallDirPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + @"\DORDARIO\LMWIN\";

        /// <summary>
        /// Folders that RemoveFiles deletes recursively and that labelDir lists. Entry 0 is
        /// overwritten in Form1_Load with the detected install folder; because the array is static,
        /// that change lasts for every Form1 in the process.
        /// </summary>
        static string[] strDirPath = new String[] {
          Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + @"\DORDARIO\LMWIN\",
          Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + @"\InstallShield Installation Information\{C52B82FF-B538-4D34-8AA8-6CE1ECCC9A34}\"
        };

        /// <summary>
        /// Shortcut files deleted by RemoveFiles: two shortcut names, each tried in the all-users
        /// Programs folder and in the current user's Start Menu folder, giving four paths; missing
        /// ones are skipped.
        /// </summary>
        static string[] strFilePath = new String[] {
          Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms) + @"\LMWIN32.lnk",
          Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) + @"\LMWIN32.lnk",
          Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms) + @"\DORDARIO LMWIN32.lnk",
          Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) + @"\DORDARIO LMWIN32.lnk"
        };

        /// <summary>
        /// Each registry location below comes as a pair, the WOW6432Node path and the plain path.
        /// RemoveRegistry acts on both, while Form1_Load reads only the one matching the process
        /// bitness.
        /// </summary>
        static String strRegKeyADPS_SYSTEM = @"SOFTWARE\WOW6432Node\DORDARIO\ADPS_SYSTEM";
        static String strRegKeyADPS_SYSTEM32 = @"SOFTWARE\DORDARIO\ADPS_SYSTEM";

        /// <summary>
        /// Only these values are removed from the strRegKeyADPS_SYSTEM key; that key itself is
        /// never deleted.
        /// </summary>
        static String[] strRegValueADPS_SYSTEM = new String[] {
        "ADPSINSDIR", "ENVPATH", "SETUPCOUNT"
        };
        static String strRegKeyLMWINJ = @"SOFTWARE\WOW6432Node\DORDARIO\ADPS_SYSTEM\LMWINJ";
        static String strRegKeyLMWINJ32 = @"SOFTWARE\DORDARIO\ADPS_SYSTEM\LMWINJ";
        /// <summary>
        /// Deleted one by one, after which RemoveRegistry also deletes the whole key; INSTALLDIR is
        /// read earlier by Form1_Load to find the install folder.
        /// </summary>
        static String[] strRegValueLMWINJ = new String[] {
        "USER", "COMPANY", "INSTALLDIR", "VERSION", "RELEASEVER"
        };
        static String strRegKeySDT200LMn = @"SOFTWARE\WOW6432Node\DORDARIO\ADPS_SYSTEM\PRODUCT_MODEL\SD-T200LMn";
        static String strRegKeySDT200LMn32 = @"SOFTWARE\DORDARIO\ADPS_SYSTEM\PRODUCT_MODEL\SD-T200LMn";
        /// <summary>
        /// Removed as values first, then the key is deleted whole by RemoveKey.
        /// </summary>
        static String[] strRegValueSDT200LMn = new String[] {
        "GUID", "RELEASEVER"
        };
        /// <summary>
        /// SharedDlls holds one value per file path, so the names to delete are the rewritten
        /// entries of strRegValueSharedDlls.
        /// </summary>
        static String strRegKeySharedDlls = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\SharedDlls";
        static String strRegKeySharedDlls32 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\SharedDlls";
        /// <summary>
        /// These value names are written with doubled backslashes, as a .reg export shows them.
        /// ReplaceArray halves them and swaps the leading LMWIN prefix for the detected install
        /// folder before removal.
        /// </summary>
        static String[] strRegValueSharedDlls = new String[] {
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\irdantdrv.dll",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\lmwin32.exe",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\usbdrv.dll",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\scsidrv.dll",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\lman32.dll",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\scdkey10.dll",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\irdamuldrv.dll",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\irdadrv.dll",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\hfc32.dll",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\FCHK.EXE",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\driver32.dll",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\tcpipdrv.dll",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\CAB\\USBClientDT-10_110.CAB",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\CAB\\Setup.exe",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\CAB\\USBClientDT-10Q_110.CAB",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\IRXpress\\RS232C\\SetupSerialIrDA.exe",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\IRXpress\\RS232C\\IRXpressSerialIrDA.exe",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\IRXpress\\USB\\IRXpressUSBIrDA.exe",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\IRXpress\\USB\\SetupUSBIrDA.exe",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\IRXpress64\\SetupUSBIrDA(x64).exe",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\LMWUSB64\\lmwusb64.cat",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\LMWUSB64\\LMWUSB64.dll",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\LMWUSB64\\LMWUSB64.inf",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\LMWUSB64\\WdfCoInstaller01009.dll",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\LMWUSB64\\winusbcoinstaller2.dll",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\LMWUSB64\\WUDFUpdate_01009.dll",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\USBSER\\usbser.cat",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\USBSER\\usbser.inf",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\WCEUSBSH\\wceusbsh.cat",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\WCEUSBSH\\wceusbsh.inf",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\WCEUSBSH\\wceusbsh.sys",
        };

        static String strRegKeyUninstall = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{C52B82FF-B538-4D34-8AA8-6CE1ECCC9A34}";
        static String strRegKeyUninstall32 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{C52B82FF-B538-4D34-8AA8-6CE1ECCC9A34}";
        /// <summary>
        /// Values deleted from this uninstall entry; unlike the second uninstall entry, this key
        /// itself stays.
        /// </summary>
        static String[] strRegValueUninstall = new String[] {
        "UninstallString", "DisplayName", "LogFile", "DisplayIcon"
        };
        /// <summary>
        /// The same three rule names are removed from both ControlSet001 and CurrentControlSet.
        /// </summary>
        static String strRegKeyFirewallRules = @"SYSTEM\ControlSet001\Services\SharedAccess\Parameters\FirewallPolicy\FirewallRules";
        static String[] strRegValueFirewallRules = new String[] {
        "{7DAA5508-A98E-4C2F-8CDC-0B3C0D4BFE65}",
        "{76BCB7F4-4F27-4C38-BFE6-CF952C1CD7EC}",
        "{CB18A44C-D837-4342-8FC3-110D37EFD450}"
        };
        static String strRegKeyFirewallRules2 = @"SYSTEM\CurrentControlSet\Services\SharedAccess\Parameters\FirewallPolicy\FirewallRules";
        static String[] strRegValueFirewallRules2 = new String[] {
        "{7DAA5508-A98E-4C2F-8CDC-0B3C0D4BFE65}",
        "{76BCB7F4-4F27-4C38-BFE6-CF952C1CD7EC}",
        "{CB18A44C-D837-4342-8FC3-110D37EFD450}"
        };
        /// <summary>
        /// Deleted whole, with their subtrees, by RemoveKey.
        /// </summary>
        static String strRegKeyInstallerFeatures = @"SOFTWARE\Classes\Installer\Features\A522DC4A6D2E8554B994ACC80DDFCA16";
        static String strRegKeyInstallerProducts = @"SOFTWARE\Classes\Installer\Products\A522DC4A6D2E8554B994ACC80DDFCA16";
        static String strRegKeyUpgradeCodes = @"SOFTWARE\Classes\Installer\UpgradeCodes\6E4CC60A7DF35A14D8DC0D137226B470";
        /// <summary>
        /// The single value removed from the UpgradeCodes key just before the key itself is
        /// deleted.
        /// </summary>
        static String[] strRegValueUpgradeCodes = new String[] {
        "A522DC4A6D2E8554B994ACC80DDFCA16"
        };
        /// <summary>
        /// Installer Folders holds one value per folder path; its names come from
        /// strRegValueInstallerFolders after ReplaceArray rewrites them.
        /// </summary>
        static String strRegKeyInstallerFolders = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders";
        /// <summary>
        /// The parent DORDARIO entry lacks the LMWIN prefix, so ReplaceArray only halves its
        /// backslashes.
        /// </summary>
        static String[] strRegValueInstallerFolders = new String[] {
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\",
        @"C:\\Program Files (x86)\\DORDARIO\\",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\CAB\\",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\IRXpress64\\",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\LMWUSB64\\",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\Manual\\",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\USBSER\\",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\WCEUSBSH\\",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\IRXpress\\RS232C\\",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\IRXpress\\",
        @"C:\\Program Files (x86)\\DORDARIO\\LMWIN\\IRXpress\\USB\\"
        };
        /// <summary>
        /// Component and product keys under the S-1-5-18 user-data branch, each deleted whole with
        /// its subtree.
        /// </summary>
        static String strRegKeyUserDataUSB = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\0A4415CC3B038DF49B7C95434CB6855B";
        static String strRegKeyUserDataIRXpress = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\3F678479DD3DFA34AAD6B7EA7866A4A1";
        static String strRegKeyUserDataWCEUSB = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\48C68BDD91FBBC543B815D5CADA893A1";
        static String strRegKeyUserDataLMWIN = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\5B26028035B0628479049D1B2E8A73C7";
        static String strRegKeyUserDataIRXpress64 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\6FB6A9EBFAE23FF4EAC4D9B3BFEBDDF6";
        static String strRegKeyUserDataManual = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\83669D45072EB344A895EFCA76A5E64F";
        static String strRegKeyUserDataCAB = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\93A2BD5A95F3E6145818981DBE7D8570";
        static String strRegKeyUserDataRS232C = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\9ACE8D767B1723242A35D8A36DA2798D";
        static String strRegKeyUserDataLMWUSB64 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\FB9B9DB386317E746B7A052195B167C7";
        static String strRegKeyUserDataProducts = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products\A522DC4A6D2E8554B994ACC80DDFCA16";
        /// <summary>
        /// Second uninstall entry: Form1_Load reads InstallLocation from it, and RemoveRegistry
        /// deletes it whole in both registry views.
        /// </summary>
        static String strRegKeyUninstallEN = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{A4CD225A-E2D6-4558-9B49-CA8CD0FDAC61}";
        static String strRegKeyUninstallEN32 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{A4CD225A-E2D6-4558-9B49-CA8CD0FDAC61}";
        /// <summary>
        /// Same scheme as the first firewall pair, for a single rule name in each control set.
        /// </summary>
        static String strRegKeyFirewallRulesEN = @"SYSTEM\ControlSet001\Services\SharedAccess\Parameters\FirewallPolicy\FirewallRules";
        static String[] strRegValueFirewallRulesEN = new String[] {
        "{4D0786AB-4BA5-4DD9-B98C-579D48EDE01D}"
        };
        static String strRegKeyFirewallRules2EN = @"SYSTEM\CurrentControlSet\Services\SharedAccess\Parameters\FirewallPolicy\FirewallRules";
        static String[] strRegValueFirewallRules2EN = new String[] {
        "{4D0786AB-4BA5-4DD9-B98C-579D48EDE01D}",
        };

        /// <summary>
        /// Emptied when RemoveFiles starts, then grows by one for each folder that it fails to
        /// delete. If it is still empty after removal, the success message is shown.
        /// </summary>
        String[] strNotRemoveFile = new String[] { };

        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once when the form loads, before either button can be used: it resolves the install
        /// folder, rewrites the shared path tables, fills labelDir and sets the title and icon.
        /// Example: INSTALLDIR "D:\Apps\X" with no InstallLocation gives strInstallDirPath
        /// "D:\Apps\X\".
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            RegistryKey reg;
            // A 64-bit process reads the WOW6432Node path directly; a 32-bit process uses the
            // plain path, which on 64-bit Windows the registry redirects to that same 32-bit view.
            if (Environment.Is64BitProcess)
            {
                reg = Registry.LocalMachine.OpenSubKey(strRegKeyLMWINJ);
            }
            else
            {
                reg = Registry.LocalMachine.OpenSubKey(strRegKeyLMWINJ32);
            }
            if (reg != null)
            {
                // An empty value names no folder, so the fallback stays.
                String strInstallDir = (String)reg.GetValue("INSTALLDIR", "");
                if (strInstallDir != "")
                {
                    strInstallDirPath = strInstallDir;
                }
                reg.Close();
            }

            // Runs after the LMWINJ lookup, so InstallLocation from this uninstall key overrides
            // INSTALLDIR when it holds a folder; a missing or empty one leaves INSTALLDIR in force.
            if (Environment.Is64BitProcess)
            {
                reg = Registry.LocalMachine.OpenSubKey(strRegKeyUninstallEN);
            }
            else
            {
                reg = Registry.LocalMachine.OpenSubKey(strRegKeyUninstallEN32);
            }
            if (reg != null)
            {
                String strInstallLocation = (String)reg.GetValue("InstallLocation", "");
                if (strInstallLocation != "")
                {
                    strInstallDirPath = strInstallLocation;
                }
                reg.Close();
            }

            // The value is non-empty here, since the fallback and both overrides are non-empty.
            // The trailing backslash lets it replace the prefix in ReplaceArray, which itself ends
            // in one; without it "D:\Apps\X" followed by "lmwin32.exe" would fuse into one name.
            if ( strInstallDirPath[strInstallDirPath.Length - 1] != '\\' )
            {
                strInstallDirPath += @"\";
            }

            // Must come after the backslash step, as must the two ReplaceArray calls, since all
            // three use strInstallDirPath as it stands now.
            strDirPath[0] = strInstallDirPath;
            ReplaceArray(strRegValueSharedDlls);
            ReplaceArray(strRegValueInstallerFolders);

            // labelDir starts with no text, so it ends with one line per folder that will be
            // deleted.
            foreach (String dir in strDirPath )
            {
                labelDir.Text += (dir + "\r\n");
            }
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            AssemblyName myAssemblyName = myAssembly.GetName();
            String version = myAssemblyName.Version.Major.ToString() + "." + myAssemblyName.Version.Minor.ToString() + "." + myAssemblyName.Version.Build.ToString();
            this.Text = myAssemblyName.Name + " Ver." + version;

            // Draws the system exclamation icon at the top-left of a bitmap sized to pictureBox1
            // (32 by 32); the Graphics is disposed before the bitmap goes to the picture box,
            // which keeps using it.
            Bitmap myBitmap = new Bitmap(pictureBox1.Width, pictureBox1.Height);
            Graphics g = Graphics.FromImage(myBitmap);
            g.DrawIcon(SystemIcons.Exclamation, 0, 0);
            g.Dispose();
            pictureBox1.Image = myBitmap;
        }

        /// <summary>
        /// Returns the same bitness test that Form1_Load applies inline.
        /// </summary>
        private bool Is64Bit()
        {
            return (Environment.Is64BitProcess);
        }

        /// <summary>
        /// Changes the array in place. Doubled backslashes are halved first, so an install folder
        /// that holds them keeps them; then entries containing the literal prefix get the install
        /// folder in its place.
        /// </summary>
        private void ReplaceArray(String[] strArray)
        {
            // Example: an entry whose halved form is the default prefix followed by
            // "CAB\Setup.exe" becomes "D:\Apps\X\CAB\Setup.exe" when strInstallDirPath is
            // "D:\Apps\X\". If the install folder equals the default prefix, entries differ only
            // by the halving.
            for (int i = 0; i < strArray.Length; i++)
            {
                strArray[i] = strArray[i].Replace(@"\\", @"\").Replace(@"C:\Program Files (x86)\DORDARIO\LMWIN\", strInstallDirPath);
            }
        }

        /// <summary>
        /// Removal runs only after an explicit Yes; MessageBoxDefaultButton.Button2 makes No the
        /// default, so pressing Enter cancels.
        /// </summary>
        private void buttonRemove_Click(object sender, EventArgs e)
        {
            DialogResult dr = MessageBox.Show("Are you sure you want to remove LMWIN ?", "Confirm Remove", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if ( dr == DialogResult.Yes )
            {
                // RemoveFiles resets strNotRemoveFile, so the report below covers only folders
                // from this click; registry problems go to the console and never reach it.
                RemoveFiles();
                RemoveRegistry();
                if (strNotRemoveFile.Length != 0)
                {
                    String strMsg = "Cannot remove the following.\r\n\r\n\r\n";
                    foreach (String dir in strNotRemoveFile)
                    {
                        strMsg += (dir + "\r\n");
                    }
                    MessageBox.Show(strMsg);
                }
                else
                {
                    MessageBox.Show("Removed LMWIN.");
                }
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Ends the application without removing anything; the form hides its control box, so
            // this button is the on-screen way to close it.
            Application.Exit();
        }

        /// <summary>
        /// Deletes each existing folder in strDirPath with its contents, recording each one it
        /// cannot delete in strNotRemoveFile, then deletes the shortcut files. It returns true in
        /// every case; callers learn of failures from strNotRemoveFile.
        /// </summary>
        private bool RemoveFiles()
        {
            bool bRet = true;

            strNotRemoveFile = new String[] { };
            foreach ( String strDir in strDirPath )
            {
                // Folders that do not exist are skipped and not reported.
                if (Directory.Exists(strDir))
                {
                    DirectoryInfo di = new DirectoryInfo(strDir);
                    // Read-only flags are cleared across the whole tree first, because a recursive
                    // delete stops on read-only entries.
                    RemoveReadonlyAttribute(di);
                    try
                    {
                        di.Delete(true);
                    }
                    catch
                    {
                        // Grows the array by one per folder left behind; e.g. two such folders
                        // leave two full paths for the message box.
                        Array.Resize(ref strNotRemoveFile, strNotRemoveFile.Length + 1);
                        strNotRemoveFile[strNotRemoveFile.Length - 1] = di.FullName;
                    }
                }
            }
            foreach (String strFile in strFilePath)
            {
                if (File.Exists(strFile))
                {
                    FileInfo fi = new FileInfo(strFile);
                    if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        // Assigning Normal clears all attributes, not only read-only, before the
                        // delete.
                        fi.Attributes = FileAttributes.Normal;
                    }
                    fi.Delete();
                }
            }

            return bRet;
        }

        /// <summary>
        /// Walks the tree depth-first: clears read-only on the folder itself, then on each file
        /// directly inside it, then recurses into each subfolder. Assigning Normal drops other
        /// attributes such as hidden as well.
        /// </summary>
        private void RemoveReadonlyAttribute(DirectoryInfo di)
        {
            if ((di.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                di.Attributes = FileAttributes.Normal;
            }
            foreach(FileInfo fi in di.GetFiles())
            {
                if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    fi.Attributes = FileAttributes.Normal;
                }
            }
            foreach (DirectoryInfo dc in di.GetDirectories())
            {
                RemoveReadonlyAttribute(dc);
            }
        }

        /// <summary>
        /// Opens the key under HKEY_LOCAL_MACHINE for writing and deletes each named value. A
        /// missing key means nothing is done; a value that is absent or cannot be deleted is logged
        /// to the console and the loop moves on. Returns true whatever happens.
        /// </summary>
        private bool RemoveValue( string strRegKey, string[] strValueArray)
        {
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(strRegKey, true);
            if ( rk != null )
            {
                foreach ( string value in strValueArray)
                {
                    try
                    {
                        rk.DeleteValue(value);
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine("RemoveLMWIN: Cannot delete value " + value + ". (" + ex.ToString() + ")");
                    }
                }
                rk.Close();
            }
            return true;
        }

        /// <summary>
        /// Deletes the key and all its subkeys; a missing key or any exception is logged to the
        /// console rather than thrown, and true is returned in every case.
        /// </summary>
        private bool RemoveKey(string strRegKey)
        {
            try
            {
                Registry.LocalMachine.DeleteSubKeyTree(strRegKey);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("RemoveLMWIN: Cannot delete key " + strRegKey + ". (" + ex.ToString() + ")");
            }
            return true;
        }

        /// <summary>
        /// Deletes listed values first, then whole keys, covering both views of each paired
        /// location. Value names come from tables Form1_Load has already rewritten, so this must
        /// run after the form has loaded.
        /// </summary>
        private bool RemoveRegistry()
        {
            RemoveValue(strRegKeyADPS_SYSTEM, strRegValueADPS_SYSTEM);
            RemoveValue(strRegKeyADPS_SYSTEM32, strRegValueADPS_SYSTEM);

            RemoveValue(strRegKeyLMWINJ, strRegValueLMWINJ);
            RemoveValue(strRegKeyLMWINJ32, strRegValueLMWINJ);

            RemoveValue(strRegKeySDT200LMn, strRegValueSDT200LMn);
            RemoveValue(strRegKeySDT200LMn32, strRegValueSDT200LMn);

            // These names match the registry only after ReplaceArray has rewritten them to the
            // detected install folder, as have the Installer Folders names below.
            RemoveValue(strRegKeySharedDlls, strRegValueSharedDlls);
            RemoveValue(strRegKeySharedDlls32, strRegValueSharedDlls);

            RemoveValue(strRegKeyUninstall, strRegValueUninstall);
            RemoveValue(strRegKeyUninstall32, strRegValueUninstall);

            RemoveValue(strRegKeyFirewallRules, strRegValueFirewallRules);
            RemoveValue(strRegKeyFirewallRules2, strRegValueFirewallRules2);

            RemoveValue(strRegKeyInstallerFolders, strRegValueInstallerFolders);

            RemoveValue(strRegKeyUpgradeCodes, strRegValueUpgradeCodes);

            RemoveValue(strRegKeyFirewallRulesEN, strRegValueFirewallRulesEN);
            RemoveValue(strRegKeyFirewallRules2EN, strRegValueFirewallRules2EN);

            // Key deletion follows value deletion; the strRegKeyADPS_SYSTEM key and the first
            // uninstall key only lose their listed values and are not deleted here.
            RemoveKey(strRegKeyLMWINJ);
            RemoveKey(strRegKeyLMWINJ32);

            RemoveKey(strRegKeySDT200LMn);
            RemoveKey(strRegKeySDT200LMn32);

            RemoveKey(strRegKeyInstallerFeatures);

            RemoveKey(strRegKeyInstallerProducts);

            RemoveKey(strRegKeyUpgradeCodes);

            RemoveKey(strRegKeyUserDataUSB);

            RemoveKey(strRegKeyUserDataIRXpress);

            RemoveKey(strRegKeyUserDataWCEUSB);

            RemoveKey(strRegKeyUserDataLMWIN);

            RemoveKey(strRegKeyUserDataIRXpress64);

            RemoveKey(strRegKeyUserDataManual);

            RemoveKey(strRegKeyUserDataCAB);

            RemoveKey(strRegKeyUserDataRS232C);

            RemoveKey(strRegKeyUserDataLMWUSB64);

            RemoveKey(strRegKeyUserDataProducts);

            RemoveKey(strRegKeyUninstallEN);
            RemoveKey(strRegKeyUninstallEN32);

            return true;
        }
    }
}
