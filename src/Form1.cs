/*
 * Runs a borderless launcher window for one game server. On load it reads server.json for an API
 * key, a server key and a language table, and looks up the Steam, RedM and RDR2 folders. It then
 * embeds a Chromium browser on Class1.PageUri with the server key, version, sysid and hex Steam id
 * as query parameters. The page sends commands back as console messages, which clikler matches by
 * marker, and after each load the form pushes Steam and folder details into the page with
 * JavaScript. serverData, fetched by getapi.datas, is shared state read through SitedenDataCek;
 * two one-second timers repeat the periodic work.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CefGtaLauncher.Properties;
using CefSharp;
using CefSharp.WinForms;
using launcher;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Timer = System.Windows.Forms.Timer;
using Panel = System.Windows.Forms.Panel;

namespace CefGtaLauncher
{
    /// <summary>
    /// Main window; its border is removed in InitializeComponent, so moving it is handled by
    /// panel1's mouse handlers and by the browser's draggable region.
    /// </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// Counts timer1 ticks and resets at 60, so with the 1000 ms interval the periodic IP
        /// report runs about once a minute.
        /// </summary>
        int sure = 0;
        private ChromiumWebBrowser browser;
        /// <summary>
        /// Counts timer2 ticks and resets at 5.
        /// </summary>
        private int prosure = 0;
        /// <summary>
        /// Language code from ayarlar[0].lang in server.json; it picks which ayarlar entry fills
        /// langToken.
        /// </summary>
        private string lang = "";
        /// <summary>
        /// File version of the executing assembly, set in Form1_Load before Tarayici so the first
        /// page URL already carries it.
        /// </summary>
        private string version;
        /// <summary>
        /// Decimal Steam id string; steamhex is derived from it.
        /// </summary>
        public string steamid = "";
        /// <summary>
        /// Set from cal.getsysid in Form1_Load and sent both in the page URL and to cal.ipcheck.
        /// </summary>
        private string sysid;
        private string launchername;
        /// <summary>
        /// steamid parsed as a long and written as lowercase hex with no leading zeros, e.g.
        /// 76561197960265729 becomes 110000100000001; null until steamidcek succeeds.
        /// </summary>
        private string steamhex;
        /// <summary>
        /// From ayarlar[0].apikey in server.json, or a fixed fallback string when that read fails;
        /// used in every page URL and API call.
        /// </summary>
        private string serverKey;
        /// <summary>
        /// Names from serverData "hacks" with ".exe" removed, split on commas; stays null until
        /// sysLoad finds a non-empty value, which timer2_Tick checks for.
        /// </summary>
        string[] hackNames;
        string[] inendosya;
        string[] inenyer;
        string[] inendosyaname;
        /// <summary>
        /// Text returned by the IP lookup in ipCheck; null until a lookup succeeds, and the timer
        /// and close handler pass whatever it holds at the time.
        /// </summary>
        public string IPAddress;
        /// <summary>
        /// Set by fivemyok just before Application.Exit so Form1_FormClosing closes without asking.
        /// </summary>
        bool fivemPtrue = false;
        /// <summary>
        /// True while the browser sits on an address adrescontroller did not recognise; timer1 then
        /// counts reklamsure up to 5 and reloads the main page.
        /// </summary>
        bool reklamsayfasi = false;
        bool cmdkill = false;
        Icon serverIcon;
        private readonly launcher.Class1 cal = new launcher.Class1();
        private readonly launcher.Programs pro = new launcher.Programs();
        private readonly launcher.SteamBridge st = new launcher.SteamBridge();
        private readonly launcher.getapidata getapi = new getapidata();
        private readonly launcher.steamdatas steamdatas = new steamdatas();
        private readonly launcher.setApiData dataGonder = new launcher.setApiData();
        /// <summary>
        /// JSON returned by getapi.datas(serverKey); SitedenDataCek indexes it directly, so reads
        /// before it is set throw and rely on the caller's try.
        /// </summary>
        private JToken serverData;
        /// <summary>
        /// Steam profile JSON with avatarfull, personaname and realname; null until steamidcek
        /// loads it.
        /// </summary>
        private JToken mySteam;
        /// <summary>
        /// Array whose first element maps text keys to display strings; left null when lang is not
        /// tr, en, fr or vn, and Translate then returns its fallback text.
        /// </summary>
        private JToken langToken;

        /// <summary>
        /// mov is 1 while the left button is held on panel1; movx and movy hold where inside panel1
        /// the press happened.
        /// </summary>
        int mov;
        int movy;
        int movx;
        /// <summary>
        /// Used with WM_NCLBUTTONDOWN and HT_CAPTION so Windows starts its own title-bar drag of
        /// this form.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// Releases the mouse capture held by the browser widget so the synthetic caption press can
        /// start the drag.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();
        const int WM_MOUSEMOVE = 0x0200;
        const int WM_MOUSELEAVE = 0x02A3;
        const int WM_LBUTTONUP = 514;
        /// <summary>
        /// Standard Win32 values: 513 is 0x201 (left button down), 514 is 0x202 (left button up).
        /// </summary>
        const int WM_LBUTTONDOWN = 513;
        /// <summary>
        /// Left button pressed on the non-client area, with the hit-test code for the caption.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        /// <summary>
        /// timer2 is enabled at start with a 1000 ms interval; every fifth tick hackNames goes to
        /// cal.arraykill. The counter reset follows the catch, so a throwing call still restarts
        /// the count.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            prosure++;
            if (prosure == 5)
            {
                try
                {
                    // The null check covers the period before sysLoad has read the server's list.
                    if (hackNames != null && hackNames.Count() > 0)
                    {
                        cal.arraykill(hackNames);
                    }
                }
                catch (Exception ex)
                {

                    cal.LogWrite("Hata kodu :6642157 /" + ex.Message);

                }
                prosure = 0;
            }

        }

        /// <summary>
        /// Looks the key up in langToken[0]. A null langToken, a missing key (indexing returns
        /// null, then ToString throws) or any other failure is logged, and the fixed fallback text
        /// is returned.
        /// </summary>
        private string Translate(string langs)
        {

            try
            {
                return langToken[0][langs].ToString();

            }
            catch (Exception ex)
            {

                cal.LogWrite("Hata : " + ex.Message);
            }
            return "annon translate";

        }



        /// <summary>
        /// Called when the FiveM check fails: it reports through cal.ipsil, shows the translated
        /// notice and exits the application.
        /// </summary>
        private void fivemyok()
        {
            try
            {
                cal.ipsil(serverKey, IPAddress);
                MessageBox.Show(Translate("fivemCheckMessage"), Translate("fivemCheckMessageTitle"), MessageBoxButtons.OK, MessageBoxIcon.Information);

                // Must be set before Application.Exit, which raises FormClosing; otherwise the
                // exit confirmation would appear.
                fivemPtrue = true;
                Application.Exit();
            }
            catch (Exception ex)
            {

                cal.LogWrite("Hata kodu :2211475 /" + ex.Message);
            }

        }

        /// <summary>
        /// With no process of that name, index 0 of the empty array throws IndexOutOfRangeException
        /// and the catch calls fivemyok. A process whose first instance has an empty window title
        /// also leads to fivemyok.
        /// </summary>
        private void fivemPcheck()
        {
            var fivemir = Process.GetProcessesByName("FiveM_GTAProcess");
            try
            {
                if (fivemir[0].MainWindowTitle == "")
                {
                    fivemyok();
                }

            }
            catch (Exception)
            {
                fivemyok();
            }
        }
        /// <summary>
        /// Runs every second. On the 60th tick it reports to cal.ipcheck with the Steam name and
        /// avatar. Then, only if at least one saved folder is set and the server's fivemchecker
        /// value is "true", it checks the FiveM process.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            sure++;

            if (sure == 60)
            {
                sure = 0;
                cal.ipcheck(serverKey, IPAddress, sysid, mySteam["avatarfull"].ToString(), steamid, mySteam["personaname"].ToString());
                // Any one of the three folders being non-blank is enough to run the check.
                if (!string.IsNullOrWhiteSpace(Settings.Default.fivemlokasyon) || !string.IsNullOrWhiteSpace(Settings.Default.gtalokasyon) || !string.IsNullOrWhiteSpace(Settings.Default.steamloc))
                {
                    if (SitedenDataCek("fivemchecker") == "true")
                    {
                        fivemPcheck();
                    }
                }
            }

            // While the flag holds, the title shows the translated notice and one second is
            // counted; at 5 the flag clears and the main page reloads, so an unrecognised page
            // stays about five seconds.
            if (reklamsayfasi)
            {
                this.Text = Translate("adsFroward");
                reklamsure = reklamsure + 1;
            }
            if (reklamsure == 5)
            {
                reklamsayfasi = false;
                reklamsure = 0;

                // Every reload builds the same URL: PageUri, then serverKey, then version, sysid
                // and steamhex as query values; a null steamhex concatenates as an empty value.
                browser.Load(launcher.Class1.PageUri + serverKey + "&version=" + version + "&sysid=" + sysid + "&steamid=" + steamhex);
                while (browser.IsLoading)
                {
                    Task.Delay(1000);
                }
            }
        }

        /// <summary>
        /// Seconds spent on an unrecognised page; it only advances while reklamsayfasi is true.
        /// </summary>
        int reklamsure = 0;

        private void timerkonums_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// true disposes the current browser, shows the window in the taskbar and builds a fresh
        /// browser with Tarayici; false shows a tray balloon, disposes the browser and hides the
        /// window, so a hidden launcher holds no page.
        /// </summary>
        public void gosterGizle(bool durum)
        {
            if (durum)
            {
                browser.Dispose();
                Show();
                ShowInTaskbar = true;
                Tarayici(serverKey);

            }
            else
            {
                // The balloon uses toolTip1's icon setting and a 100 ms timeout value.
                notifyIcon1.ShowBalloonTip(100, Translate("hiddennotifytitle"), Translate("hiddennotify"), toolTip1.ToolTipIcon);
               
                try
                {
                    browser.Dispose();
                    Hide();
                    ShowInTaskbar = false;
                }
                catch (Exception ex)
                {

                    cal.LogWrite("Hata kodu :41258745 /" + ex.Message);
                }
            }
        }

        private void notifyIcon1_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {

        }

        /// <summary>
        /// After fivemyok has run, closing proceeds silently. Otherwise the user confirms: Yes
        /// reports through cal.ipsil and calls cal.Fivemkapat before the close continues; No
        /// cancels.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (fivemPtrue == true)
            {

            }
            else
            {
                // Starting from None means a dialog that throws also ends in the cancel branch and
                // keeps the window open.
                DialogResult result = DialogResult.None;

                try
                {
                    result = MessageBox.Show(Translate("exitMessage"), Translate("exitMessageTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                }
                catch (Exception ex)
                {

                    cal.LogWrite("Hata kodu :9969964 /" + ex.Message);
                }
                if (result == DialogResult.Yes)
                {

                    cal.ipsil(serverKey, IPAddress);
                    cal.Fivemkapat();

                }
                else
                {
                    e.Cancel = true;
                }

            }
        }

        /// <summary>
        /// Runs on every completed close, including the silent one after fivemyok, so
        /// cal.Fivemkapat is called there as well.
        /// </summary>
        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            cal.Fivemkapat();
        }

        /// <summary>
        /// Configures CEF with logging off, Accept-Language "tr", GPU disabled and windowless
        /// rendering. It initializes CEF, creates a browser filling webPanel and wires the handlers
        /// that route page activity back into this form. The try around Cef.Initialize lets browser
        /// creation go ahead even when initialization throws, as when gosterGizle rebuilds the
        /// browser.
        /// </summary>
        public void Tarayici(string key)
        {

            var settings = new CefSettings()
            {
                LogSeverity = LogSeverity.Disable, //Disable all Logging#
                AcceptLanguageList = "tr",
            };
            settings.CefCommandLineArgs.Add("disable-gpu");
            settings.CefCommandLineArgs.Add("disable-gpu-vsync");
            settings.SetOffScreenRenderingBestPerformanceArgs();
            settings.WindowlessRenderingEnabled = true;
            try
            {
                Cef.Initialize(settings);
            }
            catch (Exception EX)
            {

                cal.LogWrite("Hata kodu :9969964 /" + EX.Message);
            }

            // steamhex is still null on the first call from Form1_Load, so the first page load has
            // an empty steamid; steamidcek reloads once it is known.
            browser = new ChromiumWebBrowser(launcher.Class1.PageUri + key + "&version=" + version + "&sysid=" + sysid + "&steamid=" + steamhex)
            {
                Dock = DockStyle.Fill
            };

            webPanel.Controls.Add(browser);
            browser.LoadingStateChanged += RequestBrowser_LoadingStateChanged;
            browser.TitleChanged += browsertitle;
            browser.AddressChanged += adrescontroller;
            browser.ConsoleMessage += clikler;
            browser.FocusHandler = new FocusHandler();
            browser.DownloadHandler = new downloadHandlers();
            browser.MenuHandler = new MyCustomMenuHandler();
            browser.DragHandler = new DragDropHandler();
            browser.FrameLoadEnd += Chrome_FrameLoadEnd;
            // The message hook in ChromeBrowser_IsBrowserInitializedChanged needs the native
            // widget, which exists only once initialization completes.
            browser.IsBrowserInitializedChanged += ChromeBrowser_IsBrowserInitializedChanged;

            while (browser.IsLoading)
            {
                Task.Delay(1000);
            }
        }

        /// <summary>
        /// Fires per frame. 404 and 0 are left alone; 520 or 522 reload the main page; any other
        /// status code is ignored.
        /// </summary>
        private void Chrome_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            if (e.HttpStatusCode == 404 || e.HttpStatusCode == 0)
            {

            }
            else if (e.HttpStatusCode == 520 || e.HttpStatusCode == 522)
            {
                browser.Load(launcher.Class1.PageUri + serverKey + "&version=" + version + "&sysid=" + sysid + "&steamid=" + steamhex);
                while (browser.IsLoading)
                {
                    Task.Delay(1000);
                }
            }
        }

        /// <summary>
        /// Hooks the native Chromium widget's messages on its own thread. For a left press, LParam
        /// packs client x in the low 16 bits and y in the high 16 bits, which Point(int) splits
        /// (0x00140032 gives (50, 20)). If that point lies in the page's draggable region, capture
        /// is released and the form is told to drag.
        /// </summary>
        private void ChromeBrowser_IsBrowserInitializedChanged(object sender, EventArgs args)
        {
            ChromeWidgetMessageInterceptor.SetupLoop(browser, (message) =>
            {
                
                if (message.Msg == WM_LBUTTONDOWN)
                {
                    var captionPoint = new Point(message.LParam.ToInt32());

                    if (((DragDropHandler)browser.DragHandler).draggableRegion != null && ((DragDropHandler)browser.DragHandler).draggableRegion.IsVisible(captionPoint))
                    {
                        ReleaseCapture();
                        SendHandleMessage();
                    }
                }
            });
        }
        /// <summary>
        /// The hook runs off the UI thread, so the call is re-posted with Invoke. The form then
        /// receives a caption press, letting Windows move it as if the title bar had been grabbed.
        /// </summary>
        public void SendHandleMessage()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SendHandleMessageDelegate(SendHandleMessage));
            }
            else
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
        }

        private void clikler(object sender, ConsoleMessageEventArgs e)
        {
            try
            {
                if (e.Message.Contains("gelenface"))
                {
                    OpenLink(e.Message.Replace("gelenface", ""), true);
                }
                else if (e.Message.Contains("geleninsta"))
                {
                    OpenLink(e.Message.Replace("geleninsta", ""), true);
                }
                else if (e.Message.Contains("gelentwitter"))
                {
                    OpenLink(e.Message.Replace("gelentwitter", ""), true);
                }
                else if (e.Message.Contains("gelendiscord"))
                {
                    OpenLink(e.Message.Replace("gelendiscord", ""), true);
                }
                else if (e.Message.Contains("gelenkapatlauncherkapat"))
                {
                    Application.Exit();
                }
                else if (e.Message.Contains("gelenkapatlaunchergizle"))
                {
                    gosterGizle(false);
                }
                else if (e.Message.Contains("gelents"))
                {
                    OpenLink(e.Message.Replace("gelents", ""), false);
                }
                else if (e.Message.Contains("gelenFivem"))
                {
                    // Before launching, the server's buildnumber and Updatechannel values are
                    // written into RedM's CitizenFX.ini with "Game" as the section argument, when
                    // that ini exists.
                    if (File.Exists(Settings.Default.redmlokasyon + "\\RedM.app\\" + "CitizenFX.ini"))
                    {
                      
                        IniFile s1 = new IniFile(Settings.Default.redmlokasyon + "\\RedM.app\\" + "CitizenFX.ini");
                        s1.Write("SavedBuildNumber", SitedenDataCek("buildnumber"), "Game");
                        s1.Write("Updatechannel", SitedenDataCek("Updatechannel"), "Game");

                    }
                    // Without RedM.exe in the saved folder, only the message is shown and nothing
                    // is started.
                    if (!File.Exists(Settings.Default.redmlokasyon + "\\RedM.exe"))
                    {
                        MessageBox.Show("RedM dosya yolunu hatalı seçtiniz. Lütfen uygulamayı yeniden başlatın ve RedM dosya yolunu doğru seçin!");
                    }
                    else
                    {
                        string i_fileName = Settings.Default.redmlokasyon + "\\RedM.exe";

                        // the address goes as one argument, quoted as a Windows command line is parsed
                        string adres = Regex.Replace(Regex.Replace(e.Message.Replace("gelenFivemfivem://connect/", ""), @"(\\*)""", @"$1$1\"""), @"(\\+)$", "$1$1");
                        Process.Start(i_fileName, "+connect \"" + adres + "\"");
                    }
                }
                else if (e.Message.Contains("refresh"))
                {
                    browser.Load(launcher.Class1.PageUri + serverKey + "&version=" + version + "&sysid=" + sysid + "&steamid=" + steamhex);
                    while (browser.IsLoading)
                    {
                        Task.Delay(1000);
                    }
                }
                else if (e.Message.Contains("folderfivem"))
                {
                    // Assigning the setting raises Settings_PropertyChanged, which pushes folder
                    // text into the page before Save persists it; a null result leaves the old
                    // value.
                    string fol = cal.fivemFolderCheck();
                    if (fol != null)
                    {
                        Settings.Default.fivemlokasyon = fol;
                        Settings.Default.Save();
                    }
                }
                else if (e.Message.Contains("foldergta"))
                {
                    string fol = cal.gtaFolderCheck();
                    if (fol != null)
                    {
                        Settings.Default.gtalokasyon = fol;
                        Settings.Default.Save();
                    }
                }
                else if (e.Message.Contains("foldersteam"))
                {
                    string fol = cal.steamFolderCheck();
                    if (fol != null)
                    {
                        Settings.Default.steamloc = fol;
                        Settings.Default.Save();
                        // After a Steam folder is chosen, steam.exe is started from it at once.
                        Process.Start(Settings.Default.steamloc + "/steam.exe");
                    }
                }
                else if (e.Message.Contains("kayitol"))
                {
                    OpenLink(e.Message.Replace("kayitol", ""), true);
                }
            }
            catch (Exception ex)
            {

                cal.LogWrite("Hata : " + ex.Message);
            }

        }

        /// <summary>
        /// Opens a page-supplied link in the shell's handler. Null becomes empty and whitespace is
        /// trimmed. Relative or unparsable text, file paths and UNC paths are always refused; with
        /// webOnly only http and https pass. A refused link is logged and nothing starts; e.g.
        /// "C:\x.exe" parses as an absolute file URI and is refused.
        /// </summary>
        private void OpenLink(string link, bool webOnly)
        {
            string target = (link ?? "").Trim();
            Uri uri;
            if (!Uri.TryCreate(target, UriKind.Absolute, out uri) || uri.IsFile || uri.IsUnc
                || (webOnly && uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
            {
                cal.LogWrite("Hata : geçersiz bağlantı");
                return;
            }
            Process.Start(target);
        }

        private void adrescontroller(object sender, AddressChangedEventArgs e)
        {

            if (e.Address.Contains("fivem://"))
            {
                Process.Start("fivem://connect/" + serverData["serverip"]?.ToString());
            }
            if (e.Address.Contains("saltmine"))
            {
                e.Browser.StopLoad();
                Process.Start(e.Address);
            }
            if (e.Address.Contains("facebook.com") || e.Address.Contains("instagram.com") || e.Address.Contains("twitter.com"))
            {
                e.Browser.StopLoad();
                Process.Start(e.Address);
                browser.Load(launcher.Class1.PageUri + serverKey + "&version=" + version + "&sysid=" + sysid + "&steamid=" + steamhex);
                while (browser.IsLoading)
                {
                    Task.Delay(1000);
                }
            }
            else if (e.Address.Contains("oyunfragmanlari") || e.Address.Contains("launcherhost.example"))
            {
                reklamsayfasi = false;
            }
            else
            {
                reklamsayfasi = true;
            }

        }

        /// <summary>
        /// Mirrors the page title into the window title, which the tray text later copies.
        /// </summary>
        private void browsertitle(object sender, TitleChangedEventArgs e)
        {
            this.Text = e.Title;
        }

        /// <summary>
        /// Only builds controls; all setup runs in Form1_Load.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
        }

        private void webPanel_Click(object sender, EventArgs e)
        {

        }

        private void bgimage_LoadCompleted(object sender, AsyncCompletedEventArgs e)
        {

        }

        /// <summary>
        /// Startup order matters: config and language first, then folders, sysid and version, then
        /// the browser. After that come the IP lookup, serverData, the Steam identity that needs
        /// serverKey and serverData, sysLoad and the updater. Errors in each stage are caught
        /// separately so later stages still run.
        /// </summary>
        private async void Form1_Load(object sender, EventArgs e)
        {
            cal.LogWrite("Launcher başlatıldı.");
            notifyIcon1.Icon = Icon;

            var api = "";
            try
            {

                string yol;
                using (StreamReader r = new StreamReader("server.json"))
                {
                    string json = r.ReadToEnd();
                    JToken jt = JToken.Parse(json);
                    api = jt["apikey"].ToString();
                    // The cache URL embeds the apikey read from the local server.json.
                    yol = "http://launcherhost.example/sistemler/launchersystem/launcher/cache/" + jt["apikey"] + "/server.json";
                }

                // Any apikey other than the literal YOUR_API_KEY shows the error and calls
                // Application.Exit, which returns here, so the rest of Form1_Load still runs.
                if (api != "YOUR_API_KEY")
                {
                    MessageBox.Show("Bir hata ile karşılaşıldı. Hata günlüğüne kayıt edildi." + Application.StartupPath + "/Logs/" + DateTime.Now.ToString("yyyy-MM-dd").Replace(".", ""));
                    cal.LogWrite("Launcher sistemi artık desteklenmemektedir. İletişim için : https://dc.launcherhost.example/");
                    Application.Exit();
                }
                else
                {

                    DirectoryInfo di = new DirectoryInfo(Application.StartupPath);
                    // The parent folder's backslashes become forward slashes, and "\\server.json"
                    // is appended after that, mixing separators in the target path.
                    string getinenyer = di.Parent.FullName;
                    getinenyer = getinenyer.Replace("\\", "/");
                    WebClient webClient = new WebClient();
                    webClient.Headers.Add("user-agent", "Anything");
                    webClient.DownloadFileAsync(new Uri(yol), getinenyer + "\\server.json");


                    // Polling IsBusy with await keeps the UI responsive. The second download
                    // starts only after the first finishes, since one WebClient refuses a second
                    // operation while busy.
                    while (webClient.IsBusy)
                        await Task.Delay(1000);
                    webClient.DownloadFileAsync(new Uri(yol), Application.StartupPath + "\\server.json");

                    while (webClient.IsBusy)
                        await Task.Delay(1000);
                    webClient.Dispose();
                }

            }
            catch (Exception ex)
            {
                cal.LogWrite("Hata : " + ex.Message);


            }


            try
            {

                // Reads server.json relative to the working directory, which is the freshly
                // downloaded copy when that directory is the startup path.
                using (StreamReader r = new StreamReader("server.json"))
                {

                    string json = r.ReadToEnd();
                    JToken jt = JToken.Parse(json);
                    serverKey = jt["ayarlar"][0]["apikey"].ToString();
                    lang = jt["ayarlar"][0]["lang"].ToString();

                    // ayarlar holds the key and language at index 0 and the tables at fixed
                    // indexes 1 to 4 (tr, en, fr, vn); ToLower makes "EN" pick index 2.
                    if (lang.ToLower() == "tr")
                    {
                        langToken = jt["ayarlar"][1]["langtr"];
                    }
                    else if (lang.ToLower() == "en")
                    {
                        langToken = jt["ayarlar"][2]["langen"];
                    }
                    else if (lang.ToLower() == "fr")
                    {
                        langToken = jt["ayarlar"][3]["langfr"];
                    }
                    else if (lang.ToLower() == "vn")
                    {
                        langToken = jt["ayarlar"][4]["langvn"];
                    }

                }



            }
            catch (Exception ex)
            {
                cal.LogWrite("Hata : " + ex.Message);
                serverKey = "YOUR_SERVER_KEY";
            }
            try
            {
                SistemCheckForRedM();
            }
            catch (Exception ex)
            {
                cal.LogWrite("Hata kodu :2552148 /" + ex.Message);
                MessageBox.Show("kontrol sırasında bir hata oluştu. Launcher kendisini tamir etmeyi deneyecek.");
            }
            // Starts steam.exe from the saved Steam folder on every launch, outside any try.
            Process.Start(Settings.Default.steamloc + "/steam.exe");
          
            // Alpha 150 of 255 makes the button background semi-transparent black.
            button1.BackColor = Color.FromArgb(150, 0, 0, 0);
            button2.FlatAppearance.MouseOverBackColor = Color.FromArgb(160, 0, 0, 0);
            button2.FlatAppearance.MouseDownBackColor = Color.FromArgb(0, 50, 0, 0);


            // Subscribed after SistemCheckForRedM, so its folder assignments do not push to the
            // page; later changes do.
            Settings.Default.PropertyChanged += Settings_PropertyChanged;
            sysid = cal.getsysid();
            // Lets browser event handlers, raised on CefSharp threads, set form properties such as
            // Text without marshalling.
            Control.CheckForIllegalCrossThreadCalls = false;

            Assembly assembly = Assembly.GetExecutingAssembly();
            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(assembly.Location);
            version = fvi.FileVersion;
            launchername = fvi.FileName.Replace(AppDomain.CurrentDomain.BaseDirectory, "");


            //Görünümler Buradan başlıyor
            Tarayici(serverKey);
            // A background thread does not keep the process alive after the window closes;
            // pro.discord_id is read later by steamidcek.
            Thread thread = new Thread(() => pro.StartPresence("YOUR_DISCORD_APP_ID"));
            thread.IsBackground = true;
            thread.Start();
            // DownloadString is synchronous and the method's first await is only on failure, so
            // this line blocks until the first lookup returns or fails.
            ipCheck();

            try
            {
                serverData = getapi.datas(serverKey);
            }
            catch (Exception ex) { cal.LogWrite("Veriler alınamadı hata kodu :9969964 /" + ex.Message); }
            steamidcek();
            sysLoad();

            // Passes the server's sunucuadi value to cal.RunUpdater with the updater's file name.
            cal.RunUpdater("Launcher Auto Updater.exe", SitedenDataCek("sunucuadi"));
            cal.Fivemkapat();

        }

        /// <summary>
        /// Reads the Steam path and RedM install folder from HKCU and the RDR2 folder from the
        /// 64-bit HKLM view. Registry.GetValue returns null for a missing key and "" for a missing
        /// value. A missing Rockstar subkey or an empty value list throws, which Form1_Load catches
        /// with its repair message.
        /// </summary>
        private void SistemCheckForRedM()
        {
            Settings.Default.steamloc = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Valve\Steam", "SteamPath", "") as string;
            Settings.Default.redmlokasyon = Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\CitizenFX_RedM", "InstallLocation", "") as string;
            var rdr2repath = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            // The first value name under the game's key is taken, and its data is used as the RDR2
            // folder.
            string[] subKey = rdr2repath.OpenSubKey("SOFTWARE").OpenSubKey("Rockstar Games").OpenSubKey("Red Dead Redemption 2").GetValueNames();
            string gen = subKey[0];
            Settings.Default.rdr2lokasyon = rdr2repath.OpenSubKey("SOFTWARE").OpenSubKey("Rockstar Games").OpenSubKey("Red Dead Redemption 2").GetValue(gen) as string;
            // A set path without the exe is replaced by cal's folder check, then the method
            // returns at once, so later folders are not checked and Save is not reached on that
            // run. An empty registry value is not null, so "" + \RedM.exe fails File.Exists and
            // takes that branch.
            if (Settings.Default.redmlokasyon != null)
            {
                if (!File.Exists(Settings.Default.redmlokasyon + @"\RedM.exe"))
                {
                    Settings.Default.redmlokasyon = null;
                    Settings.Default.redmlokasyon = cal.redmFolderCheck();
                    return;
                }
            }
            else
            {

                Settings.Default.redmlokasyon = cal.redmFolderCheck();
            }
            if (Settings.Default.rdr2lokasyon != null)
            {
                if (!File.Exists(Settings.Default.rdr2lokasyon + @"\RDR2.exe"))
                {
                    Settings.Default.rdr2lokasyon = null;
                    Settings.Default.rdr2lokasyon = cal.rdr2FolderCheck();
                    return;
                }
            }
            else
            {

                Settings.Default.rdr2lokasyon = cal.rdr2FolderCheck();
            }
            
            if (Settings.Default.steamloc != null)
            {
                if (!File.Exists(Settings.Default.steamloc + @"\steam.exe"))
                {
                    Settings.Default.steamloc = null;
                    Settings.Default.steamloc = cal.steamFolderCheck();
                    return;
                }
            }
            else
            {
                Settings.Default.steamloc = cal.steamFolderCheck();
            }
            Settings.Default.Save();
        }

        /// <summary>
        /// Fetches the public IP as plain text; on failure it logs, waits a second and calls itself
        /// again, repeating until a lookup succeeds.
        /// </summary>
        private async void ipCheck()
        {
            try
            {

                using (WebClient wc = new WebClient())
                {
                    IPAddress = wc.DownloadString("https://api.ipify.org/?format=text");
                    cal.LogWrite("Ip bilgisi alındı - " + IPAddress);
                }
            }
            catch (Exception)
            {
                cal.LogWrite("Ip bilgisi alınamadı tekrar deneniyor...");
                await Task.Delay(1000);
                ipCheck();
            }
        }

        /// <summary>
        /// Runs only when the RedM, Steam and RDR2 folders are all set. Each path has backslashes
        /// turned to slashes, then JsonConvert.ToString with a single-quote delimiter makes an
        /// escaped JS literal, so C:\Games\RedM becomes 'C:/Games/RedM'. Note gtaLock gets the RedM
        /// path and FiveMLock gets the RDR2 path.
        /// </summary>
        private void datalarıgonder()
        {
            if (!string.IsNullOrWhiteSpace(Settings.Default.redmlokasyon) && !string.IsNullOrWhiteSpace(Settings.Default.steamloc) && !string.IsNullOrWhiteSpace(Settings.Default.rdr2lokasyon))
            {
                string javaScript = dataGonder.datalarıgonder(mySteam, steamid);

                //gta-fivem-lokations
                javaScript += "document.getElementById('gtaLock').innerText = " + JsonConvert.ToString(Settings.Default.redmlokasyon.Replace("\\", "/"), '\'') + ";";
                javaScript += "document.getElementById('steamLock').innerText = " + JsonConvert.ToString(Settings.Default.steamloc.Replace("\\", "/"), '\'') + ";";
                javaScript += "document.getElementById('FiveMLock').innerText = " + JsonConvert.ToString(Settings.Default.rdr2lokasyon.Replace("\\", "/"), '\'') + ";";

                // The script URL and start line only label the script in error reports.
                browser.GetMainFrame().ExecuteJavaScriptAsync(javaScript, "about:blank", 1);

                try
                {
                    //Steam ile ilgili şeyleri Gönderen kod
                    string jsprofimage = "document.getElementById(\"profImage\").style = \"background-image: url('" + mySteam["avatarfull"]?.ToString() + "')\";";
                    jsprofimage += "document.getElementById(\"username\").innerText = " + JsonConvert.ToString(mySteam["personaname"]?.ToString());

                    browser.GetMainFrame().ExecuteJavaScriptAsync(jsprofimage, "about:blank", 1);
                }
                catch (Exception)
                {
                }

            }

        }

        /// <summary>
        /// Only these three names react; changes to redmlokasyon or rdr2lokasyon push nothing.
        /// datalarıgonder runs once when customlauncher is "true" and twice otherwise.
        /// </summary>
        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "steamloc" || e.PropertyName == "fivemlokasyon" || e.PropertyName == "gtalokasyon")
            {

                if (SitedenDataCek("customlauncher") == "true")
                {

                }
                else
                {
                    datalarıgonder();
                }
                datalarıgonder();
            }
        }

        /// <summary>
        /// Returns the raw text of one serverData entry. A null serverData or a missing key throws
        /// NullReferenceException. A JSON boolean true gives "True", so the == "true" checks match
        /// only the string "true".
        /// </summary>
        private string SitedenDataCek(string id)
        {
            return serverData[id].ToString();
        }

        /// <summary>
        /// Applies server settings to the form: the title from sunucuadi, then icon and background
        /// by URL; icon_LoadCompleted turns the loaded icon into the window icon.
        /// </summary>
        private void sysLoad()
        {
            Text = SitedenDataCek("sunucuadi");
            try
            {
                var launicon = SitedenDataCek("launchericon");
                var launbg = SitedenDataCek("backgroundimage");

                icondeis(launicon, icon);
                icondeis(launbg, bgimage);
            }
            catch (Exception)
            {
                cal.LogWrite("Sistem yüklenemedi. Tekrar deneniyor...");
            }

            try
            {
                var lversion = SitedenDataCek("lversion");
                var dllversion = SitedenDataCek("dllversion");
            }
            catch (Exception)
            {
                cal.LogWrite("Sürüm kontrol edilemedi. Tekrar deneniyor...");
            }
            try
            {
                // ".exe" is removed everywhere before splitting, so "a.exe,b.exe" gives ["a",
                // "b"]; spaces stay, so "a.exe, b.exe" gives " b". An empty value keeps the
                // previous list.
                var hacks = SitedenDataCek("hacks");
                string hackfol = hacks.Replace(".exe", "");
                if (hackfol != "")
                {

                    try
                    {
                        if (!string.IsNullOrWhiteSpace(hackfol))
                        {
                        }
                        hackNames = hackfol.Split(',');
                    }
                    catch (Exception)
                    {
                        cal.LogWrite("Hile kontrol sistemi güncellenemedi.");
                    }
                }
            }
            catch (Exception)
            {
                cal.LogWrite("Sunucu hile kontrol verileri yüklenemedi");
            }


        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Goes through Form1_FormClosing, so the exit confirmation still applies.
            Close();

        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Manual reload with the same URL parameters as every other reload.
            browser.Load(launcher.Class1.PageUri + serverKey + "&version=" + version + "&sysid=" + sysid + "&steamid=" + steamhex);
            while (browser.IsLoading)
            {
                Task.Delay(1000);
            }

        }

        private void Form1_SizeChanged(object sender, EventArgs e)
        {



        }

        private void notifyIcon1_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Restores a window hidden by gosterGizle(false), rebuilding its browser.
            gosterGizle(true);
        }

        private void button2_MouseHover(object sender, EventArgs e)
        {
            button2.ForeColor = Color.White;
        }

        private void panel1_MouseHover(object sender, EventArgs e)
        {
        }

        private void button2_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void button2_MouseLeave(object sender, EventArgs e)
        {

        }

        private void datalariwordpressegonder()
        {
            try
            {
                string javaScript = dataGonder.datalariwordpressegonder(serverData);

                browser.GetMainFrame().ExecuteJavaScriptAsync(javaScript, "about:blank", 1);
                notifyIcon1.Text = this.Text;
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Runs when a load finishes. It pushes folder and Steam data into the page, then refetches
        /// serverData and reruns sysLoad, so server-side changes reach the title, icon and hack
        /// list on the next load; failures in that second part are ignored.
        /// </summary>
        private void RequestBrowser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            if (!e.IsLoading)
            {
                try
                {
                    datalarıgonder();

                    if (SitedenDataCek("customlauncher") == "true")
                    {

                    }
                    else
                    {

                        datalarıgonder();
                    }
                }
                catch (Exception ex)
                {
                    cal.LogWrite("Hata : " + ex.Message);
                }
                try
                {
                    serverData = getapi.datas(serverKey);
                    sysLoad();
                }
                catch (Exception) { }


            }
        }

        /// <summary>
        /// Does nothing while steamloc is null. It reads the Steam id through a disposable
        /// SteamBridge and loads the profile, retrying when it is null. It then stores id, avatar
        /// and "personaname / realname" in settings, reloads the page with steamhex, reports to
        /// cal.ipcheck and pushes data. Without a Discord id yet it waits a second and reruns; the
        /// rerun skips the profile lookup but repeats everything after it.
        /// </summary>
        private async void steamidcek()
        {
            if (Settings.Default.steamloc == null)
            {

            }
            else
            {
                try
                {

                    if (mySteam == null)
                    {
                        using (SteamBridge s = new SteamBridge())
                        {

                            steamid = s.GetSteamId().ToString().Trim();
                        }
                        mySteam = steamdatas.steamdata(steamid);


                        if (mySteam == null)
                        {
                            steamidcek();
                            MessageBox.Show("steam yok tekrar deniyom");
                        }
                    }

                    // long.Parse throws on an empty or non-numeric id, which sends control to the
                    // catch.
                    steamhex = long.Parse(steamid).ToString("x");

                    Settings.Default.txtsteamid = steamid;
                    Settings.Default.steamimage = mySteam["avatarfull"].ToString();
                    // Stored as, for example, "nick / real name".
                    Settings.Default.steamname = mySteam["personaname"].ToString() + " / " + mySteam["realname"].ToString();
                    Settings.Default.Save();
                    if (Settings.Default.steamimage == "")
                    {
                        steamidcek();
                    }
                    else
                    {
                        browser.Load(launcher.Class1.PageUri + serverKey + "&version=" + version + "&sysid=" + sysid + "&steamid=" + steamhex);
                        while (browser.IsLoading)
                        {
                            Task.Delay(1000);
                        }
                        cal.ipcheck(serverKey, IPAddress, sysid, mySteam["avatarfull"].ToString(), steamid, mySteam["personaname"].ToString());
                        datalarıgonder();
                        if (SitedenDataCek("customlauncher") == "true")
                        {

                        }
                        else
                        {
                            datalarıgonder();
                        }
                    }

                    if (pro.discord_id != "")
                    {
                       
                        steamdatas.savedatas(mySteam, IPAddress, steamid, serverKey, pro.discord_id);
                    }
                    else
                    {
                        await Task.Delay(1000);
                        steamidcek();
                    }




                }
                catch (Exception ex)
                {
                    cal.LogWrite("Hata : " + ex.Message);
                    Settings.Default.txtsteamid = "";
                    Settings.Default.steamimage = "";
                    Settings.Default.steamname = "";
                    Settings.Default.Save();
                    await Task.Delay(1000);
                    steamidcek();

                }
            }

        }

        private void Sistemcheck()
        {
            if (string.IsNullOrWhiteSpace(Settings.Default.redmlokasyon) || string.IsNullOrWhiteSpace(Settings.Default.fivemlokasyon) || string.IsNullOrWhiteSpace(Settings.Default.gtalokasyon) || string.IsNullOrWhiteSpace(Settings.Default.steamloc))
            {

                notifyIcon1.ShowBalloonTip(100, Translate("searchFilesTitleNotify"), Translate("searchFilesNotify"), toolTip1.ToolTipIcon);
                try
                {
                }
                catch (Exception)
                {
                }
                timerkonums.Start();

            }
            else
            {
                cmdkill = true;
            }


        }

        /// <summary>
        /// Assigning ImageLocation makes the PictureBox load from that URL; surrounding whitespace
        /// is trimmed first.
        /// </summary>
        private void icondeis(string ikonlink, PictureBox pic)
        {
            pic.ImageLocation = ikonlink.Trim();
        }

        /// <summary>
        /// Turns the loaded bitmap into an HICON and sets it on the window and tray icon.
        /// Icon.FromHandle does not take ownership of the handle, so disposing serverIcon leaves
        /// the HICON itself in place. A non-bitmap or missing image throws and is logged.
        /// </summary>
        private void icon_LoadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {

                IntPtr Hicon = ((Bitmap)icon.Image).GetHicon();
                serverIcon = Icon.FromHandle(Hicon);
                Icon = serverIcon;
                notifyIcon1.Icon = serverIcon;
                serverIcon.Dispose();
            }
            catch (Exception)
            {
                cal.LogWrite("Sunucu ikonu yüklenemedi!");
            }
        }

        /// <summary>
        /// e.X and e.Y are relative to panel1, and that offset is held while dragging.
        /// </summary>
        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            mov = 1;
            movx = e.X;
            movy = e.Y;
        }

        /// <summary>
        /// The top-left follows the cursor minus the grab offset: grabbed at (30, 10) with the
        /// cursor at screen (500, 300), the window moves to (470, 290).
        /// </summary>
        private void panel1_MouseMove(object sender, MouseEventArgs e)
        {
            if (mov == 1)
            {
                this.SetDesktopLocation(MousePosition.X - movx, MousePosition.Y - movy);
            }
        }

        private void panel1_MouseUp(object sender, MouseEventArgs e)
        {
            mov = 0;
        }

        /// <summary>
        /// Lets SendHandleMessage re-post itself through Invoke.
        /// </summary>
        public delegate void SendHandleMessageDelegate();

        /// <summary>
        /// Holds the timers, tray icon and tooltip, which Dispose releases together.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panell;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.Panel webPanel;
        private System.Windows.Forms.PictureBox icon;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Timer timerkonums;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox bgimage;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;

        /// <summary>
        /// The browser is a child of webPanel, so base.Dispose disposes it with the other controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. timer1 and timer2 are enabled here with 1000 ms intervals, while
        /// timerkonums runs only when started; the border style None makes the custom drag code
        /// necessary.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.panell = new System.Windows.Forms.Panel();
            this.webPanel = new System.Windows.Forms.Panel();
            this.icon = new System.Windows.Forms.PictureBox();
            this.bgimage = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.button2 = new System.Windows.Forms.Button();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.timerkonums = new System.Windows.Forms.Timer(this.components);
            this.button1 = new System.Windows.Forms.Button();
            this.panell.SuspendLayout();
            this.webPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.icon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bgimage)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panell
            // 
            this.panell.BackColor = System.Drawing.Color.SlateGray;
            resources.ApplyResources(this.panell, "panell");
            this.panell.Controls.Add(this.webPanel);
            this.panell.Controls.Add(this.panel1);
            this.panell.Name = "panell";
            // 
            // webPanel
            // 
            resources.ApplyResources(this.webPanel, "webPanel");
            this.webPanel.Controls.Add(this.icon);
            this.webPanel.Controls.Add(this.bgimage);
            this.webPanel.Cursor = System.Windows.Forms.Cursors.SizeAll;
            this.webPanel.Name = "webPanel";
            this.webPanel.Click += new System.EventHandler(this.webPanel_Click);
            // 
            // icon
            // 
            resources.ApplyResources(this.icon, "icon");
            this.icon.Name = "icon";
            this.icon.TabStop = false;
            this.icon.LoadCompleted += new System.ComponentModel.AsyncCompletedEventHandler(this.icon_LoadCompleted);
            // 
            // bgimage
            // 
            resources.ApplyResources(this.bgimage, "bgimage");
            this.bgimage.Name = "bgimage";
            this.bgimage.TabStop = false;
            this.bgimage.LoadCompleted += new System.ComponentModel.AsyncCompletedEventHandler(this.bgimage_LoadCompleted);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.button2);
            this.panel1.Cursor = System.Windows.Forms.Cursors.SizeAll;
            this.panel1.Name = "panel1";
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
            this.panel1.MouseHover += new System.EventHandler(this.panel1_MouseHover);
            this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            this.panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseUp);
            // 
            // button2
            // 
            this.button2.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.button2, "button2");
            this.button2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button2.FlatAppearance.BorderSize = 0;
            this.button2.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.InfoText;
            this.button2.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = false;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            this.button2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button2_MouseDown);
            this.button2.MouseLeave += new System.EventHandler(this.button2_MouseLeave);
            this.button2.MouseHover += new System.EventHandler(this.button2_MouseHover);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            resources.ApplyResources(this.notifyIcon1, "notifyIcon1");
            this.notifyIcon1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseClick);
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // timer2
            // 
            this.timer2.Enabled = true;
            this.timer2.Interval = 1000;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // timerkonums
            // 
            this.timerkonums.Interval = 1000;
            this.timerkonums.Tick += new System.EventHandler(this.timerkonums_Tick);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.BackColor = System.Drawing.Color.Transparent;
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.button1.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // Form1
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.panell);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Form1";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.SizeChanged += new System.EventHandler(this.Form1_SizeChanged);
            this.panell.ResumeLayout(false);
            this.panell.PerformLayout();
            this.webPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.icon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bgimage)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Empties the menu model before it is shown and returns false from RunContextMenu, so the
        /// default handling gets an empty model and no context menu appears.
        /// </summary>
        public class MyCustomMenuHandler : IContextMenuHandler
        {

            public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
            {
                model.Clear();
            }

            /// <summary>
            /// No commands can arrive from an empty menu, so none are handled.
            /// </summary>
            public bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
            {

                return false;

            }

            public void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
            {

            }

            public bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
            {
                return false;
            }
        }
    }
}
