/*
 * Shared helpers for the launcher: posting form data to pages under Backend, a daily log file, a
 * hashed machine id, killing processes by name, starting the updater and asking for game folders.
 * Post catches and logs its own failures, so ipcheck, ipsil and steamdatas.savedatas do not pass
 * network errors on.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace launcher
{
    public class Class1
    {
        public const string Backend = "http://launcherhost.example/sistemler/launchersystem/launcher/";
        /// <summary>
        /// Ends with ?key= so callers append the key directly.
        /// </summary>
        public static string PageUri = Backend + "?key=";
        /// <summary>
        /// One lock shared by all instances, so concurrent LogWrite calls don't clash on the same
        /// file.
        /// </summary>
        private static readonly object logLock = new object();

        public void LogWrite(string message)
        {
            lock (logLock)
            {
                string dir = Application.StartupPath + "/Logs/";
                Directory.CreateDirectory(dir);
                // One file per day named yyyy-MM-dd.txt, each line prefixed with HH:mm:ss.
                File.AppendAllText(dir + DateTime.Now.ToString("yyyy-MM-dd") + ".txt", DateTime.Now.ToString("HH:mm:ss") + " " + message + Environment.NewLine);
            }
        }

        public string getsysid()
        {
            string machine = Environment.MachineName + "|" + Environment.UserName + "|" + Environment.ProcessorCount + "|" + Environment.OSVersion;
            using (var md5 = MD5.Create())
            {
                // MD5 of machine name, user name, processor count and OS version joined by '|',
                // given as 32 uppercase hex digits; it changes whenever any of those does.
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(machine))).Replace("-", "");
            }
        }

        public void ipcheck(string key, string ip, string sysid, string avatar, string steamid, string name)
        {
            Post("ipcheck.php", new NameValueCollection { { "key", key }, { "ip", ip }, { "sysid", sysid }, { "avatar", avatar }, { "steamid", steamid }, { "name", name } });
        }

        public void ipsil(string key, string ip)
        {
            Post("ipsil.php", new NameValueCollection { { "key", key }, { "ip", ip } });
        }

        internal void Post(string page, NameValueCollection values)
        {
            try
            {
                using (var wc = new WebClient())
                {
                    // UploadValues sends the collection as a form-encoded POST.
                    wc.UploadValues(Backend + page, values);
                }
            }
            catch (Exception ex)
            {
                LogWrite(page + " gönderilemedi: " + ex.Message);
            }
        }

        public void arraykill(string[] names)
        {
            foreach (string name in names)
            {
                // Names are trimmed; GetProcessesByName takes them without the .exe extension, and
                // every matching process is killed and logged.
                foreach (var process in Process.GetProcessesByName(name.Trim()))
                {
                    process.Kill();
                    LogWrite("Kapatılan program: " + name.Trim());
                }
            }
        }

        public void Fivemkapat()
        {
            arraykill(new[] { "FiveM", "FiveM_GTAProcess" });
        }

        public void RunUpdater(string updater, string serverName)
        {
            string path = Path.Combine(Application.StartupPath, updater);
            if (File.Exists(path))
            {
                // Quoting keeps a server name with spaces as one argument; a missing updater file
                // is skipped without a log entry.
                Process.Start(path, "\"" + serverName + "\"");
            }
        }

        public string redmFolderCheck() { return FolderCheck("RedM klasörünü seçin", "RedM.exe"); }

        public string rdr2FolderCheck() { return FolderCheck("Red Dead Redemption 2 klasörünü seçin", "RDR2.exe"); }

        public string steamFolderCheck() { return FolderCheck("Steam klasörünü seçin", "steam.exe"); }

        public string fivemFolderCheck() { return FolderCheck("FiveM klasörünü seçin", "FiveM.exe"); }

        public string gtaFolderCheck() { return FolderCheck("GTA V klasörünü seçin", "GTA5.exe"); }

        private string FolderCheck(string description, string exe)
        {
            using (var dialog = new FolderBrowserDialog { Description = description })
            {
                // The path counts only when the dialog is confirmed and the exe sits directly in
                // the chosen folder; otherwise the miss is logged and null returned, which callers
                // must handle.
                if (dialog.ShowDialog() == DialogResult.OK && File.Exists(Path.Combine(dialog.SelectedPath, exe)))
                {
                    return dialog.SelectedPath;
                }
            }
            LogWrite(exe + " bulunamadı.");
            return null;
        }
    }
}
