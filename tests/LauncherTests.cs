/*
 * Runs the launcher end to end and checks what it leaves behind: state.json and started.log under
 * WORLD, server.json, the daily log, message box titles and the scripts the browser recorded.
 * Start runs a fresh Form1 on its own STA thread and waits for it, while Running reuses a live
 * one, so most tests share one launcher. Stop closes the old launcher before another starts.
 * Form1's private fields and methods are reached by reflection, methods through the UI thread, and
 * the static answer decides how each message box is closed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using CefGtaLauncher.Properties;
using CefSharp;
using CefSharp.WinForms;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CefGtaLauncher.Tests
{
    // Each task of the launcher, through Form1 as Program.Main runs it, against the stand-ins of stubs/.
    public class LauncherTests
    {
        /// <summary>
        /// Folder holding state.json, started.log and the game folders the tests check.
        /// </summary>
        static readonly string World = Environment.GetEnvironmentVariable("WORLD");
        static Form1 form;
        static Thread ui;
        /// <summary>
        /// Read by the answering timer on each tick, so a change applies to the next box it closes.
        /// </summary>
        static DialogResult answer = DialogResult.Yes;
        static readonly List<string> boxes = new List<string>();

        // Starts a new launcher on a UI thread of its own, as Program.Main does, answering its message boxes with `answer`;
        // unless told not to, waits until the player is saved, when no retry of steamidcek is left to reload the page.
        static void Start(string apikey = "YOUR_API_KEY", bool saved = true)
        {
            Stop();
            // Deleted first so the wait below sees this run's save, not an earlier one.
            File.Delete(World + "/state.json");
            // The launcher starts from this apikey; Start_RefreshesServerJsonAndPicksItsLanguage
            // shows the file is then replaced by the downloaded settings.
            File.WriteAllText("server.json", "{\"apikey\": \"" + apikey + "\"}");
            Form1 started = null;
            ui = new Thread(() =>
            {
                // Mono posts every await continuation to one control made on the first UI thread; post to this one.
                var invoker = new Control();
                invoker.CreateControl();
                // AutoInstall off keeps later controls and Application.Run from putting a WinForms
                // context back over OwnThread.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                SynchronizationContext.SetSynchronizationContext(new OwnThread(invoker));
                var answering = new System.Windows.Forms.Timer { Interval = 200 };
                answering.Tick += (s, e) =>
                {
                    // Boxes are matched by type name; each title is recorded before the box is
                    // closed with the current answer.
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                    {
                        lock (boxes) boxes.Add(box.Text);
                        box.DialogResult = answer;
                    }
                };
                answering.Start();
                // started is local to this run, so the wait below cannot be satisfied by an
                // earlier launcher's form.
                Application.Run(started = form = new Form1());
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // Done when the thread has ended, as with a refused key, or when the window title
            // shows the server name from the server data.
            Wait(() => !ui.IsAlive || started != null && started.Text == "Frontier Roleplay", 30);
            if (saved) Wait(() => !ui.IsAlive || File.Exists(World + "/state.json") && State["players"].HasValues, 30);
        }

        // Runs a launcher's continuations on its own thread, so that those of a closed one end with it.
        class OwnThread : SynchronizationContext
        {
            readonly Control invoker;
            public OwnThread(Control invoker) { this.invoker = invoker; }
            /// <summary>
            /// Post queues on the invoker's thread and returns; Send blocks until the callback has
            /// run there.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => invoker.BeginInvoke(d, state);
            public override void Send(SendOrPostCallback d, object state) => invoker.Invoke(d, state);
        }

        [OneTimeTearDown]
        public void StopTheLastLauncher() => Stop();

        static void Running()
        {
            if (ui == null || !ui.IsAlive) Start();
        }

        // Closes the launcher (without asking) if it still runs; its tray icon goes too, even after Application.Exit.
        static void Stop()
        {
            if (ui == null) return;
            if (ui.IsAlive)
            {
                Set("fivemPtrue", true);
                // Close must run on the UI thread; Join then waits until Application.Run has
                // returned.
                form.Invoke((Action)form.Close);
                ui.Join();
            }
            ((NotifyIcon)Get("notifyIcon1")).Dispose();
        }

        static void Wait(Func<bool> condition, int seconds = 15)
        {
            // Polls every 100 ms on the test thread and fails the test once the deadline passes.
            for (var end = DateTime.Now.AddSeconds(seconds); !condition(); Thread.Sleep(100))
                if (DateTime.Now > end) Assert.Fail("timed out");
        }

        /// <summary>
        /// Get and Set work by reflection on the test thread, not the UI thread; a wrong field name
        /// makes GetField return null and the call throw.
        /// </summary>
        static object Get(string name) => typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(form);
        static void Set(string name, object value) => typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(form, value);
        /// <summary>
        /// Only non-public instance methods are found; the call runs on the UI thread and its
        /// return value comes back.
        /// </summary>
        static object Call(string name, params object[] args) => form.Invoke((Func<object>)(() => typeof(Form1).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args)));
        static ChromiumWebBrowser Browser => (ChromiumWebBrowser)Get("browser");
        /// <summary>
        /// Locks the same list that ExecuteJavaScriptAsync locks when adding.
        /// </summary>
        static int ScriptCount() { lock (Browser.Scripts) return Browser.Scripts.Count; }
        static string Scripts() { lock (Browser.Scripts) return string.Join("\n", Browser.Scripts); }
        static JObject State => JObject.Parse(File.ReadAllText(World + "/state.json"));
        /// <summary>
        /// First whitelist entry with the server key and the loopback address, or null.
        /// </summary>
        static JToken Whitelisted => State["whitelist"].FirstOrDefault(e => (string)e["key"] == "YOUR_SERVER_KEY" && (string)e["ip"] == "127.0.0.1");
        static string Started => File.ReadAllText(World + "/started.log");
        static string Log
        {
            get
            {
                // shared for writing, so that the launcher can go on logging while a test reads
                using (var log = new FileStream(Application.StartupPath + "/Logs/" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    return new StreamReader(log).ReadToEnd();
            }
        }
        /// <summary>
        /// The address the launcher should load, built from its current version, sysid and steamhex
        /// fields.
        /// </summary>
        static string Page => "http://launcherhost.example/sistemler/launchersystem/launcher/?key=YOUR_SERVER_KEY&version=" + Get("version") + "&sysid=" + Get("sysid") + "&steamid=" + Get("steamhex");

        [Test]
        public void Start_RefreshesServerJsonAndPicksItsLanguage()
        {
            Running();
            // The written file has been replaced by the downloaded one, whose key sits in
            // ayarlar[0].
            Assert.That((string)JObject.Parse(File.ReadAllText("server.json"))["ayarlar"][0]["apikey"], Is.EqualTo("YOUR_SERVER_KEY"));
            Assert.That(File.ReadAllText("../server.json"), Does.Contain("langtr"));
            Assert.That(Get("serverKey"), Is.EqualTo("YOUR_SERVER_KEY"));
            Assert.That(Call("Translate", "exitMessageTitle"), Is.EqualTo("Çıkış"));
            Assert.That(Log, Does.Contain("Launcher başlatıldı."));
        }

        [Test]
        public void Start_RefusesAnotherApiKey()
        {
            // Removed first so the last check shows that a refused start leaves it unwritten.
            File.Delete("../server.json");
            Start("SOMEONE_ELSES_KEY");
            Wait(() => !ui.IsAlive);
            Assert.That(Log, Does.Contain("artık desteklenmemektedir"));
            Assert.That(File.Exists("../server.json"), Is.False);
        }

        [Test]
        public void Translate_FallsBackForAMissingText()
        {
            Running();
            // A key with no text gives a fixed fallback rather than null or the key itself.
            Assert.That(Call("Translate", "noSuchText"), Is.EqualTo("annon translate"));
        }

        [Test]
        public void Locations_ComeFromTheRegistryAndSteamIsStarted()
        {
            // Cleared so the checks below see only what this start launched.
            File.WriteAllText(World + "/started.log", "");
            Start();
            Assert.That(Settings.Default.redmlokasyon, Is.EqualTo(World + "/RedM"));
            Assert.That(Settings.Default.rdr2lokasyon, Is.EqualTo(World + "/RDR2"));
            Assert.That(Settings.Default.steamloc, Is.EqualTo(World + "/Steam"));
            Assert.That(Started, Does.Contain("steam.exe"));
            Assert.That(Started, Does.Contain("Launcher Auto Updater.exe Frontier Roleplay"));
        }

        [Test]
        public void Page_IsLoadedWithVersionSysidAndSteamIdAndReloadedByTheButton()
        {
            Running();
            Assert.That(Browser.Address, Is.EqualTo(Page));
            Assert.That(Page, Does.EndWith("&version=1.0.0.0&sysid=" + Get("sysid") + "&steamid=1100001025e4c2a"));
            int scripts = ScriptCount();
            // The click must run on the UI thread; a new script shows the page was loaded again.
            form.Invoke((Action)(() => ((Button)Get("button1")).PerformClick()));
            Wait(() => ScriptCount() > scripts);
        }

        [Test]
        public void Page_ErrorsFromTheCdnReloadIt()
        {
            Running();
            Browser.Load("http://launcherhost.example/sistemler/launchersystem/launcher/nothing-here");
            Wait(() => !Browser.IsLoading);
            // A 520 status is handed straight to the load handler, and the launcher answers by
            // loading Page again.
            Call("Chrome_FrameLoadEnd", Browser, new FrameLoadEndEventArgs(Browser, Browser, 520));
            Assert.That(Browser.Address, Is.EqualTo(Page));
        }

        [Test]
        public void Page_AnAdvertReturnsToTheLauncherAfterFiveSeconds()
        {
            Running();
            Browser.Load("http://adverts.example/trailer");
            // The title shows the advert notice first, then Page must return within eight seconds.
            Wait(() => form.Text == "Reklam, launcher'a dönülüyor...");
            Wait(() => Browser.Address == Page, 8);
        }

        [Test]
        public void Identity_WhitelistsAndSavesThePlayerWithDiscordId()
        {
            Running();
            var entry = Whitelisted;
            Assert.That((string)entry["steamid"], Is.EqualTo("76561198000000042"));
            Assert.That((string)entry["name"], Is.EqualTo("Arthur"));
            Assert.That((string)entry["sysid"], Is.EqualTo(Get("sysid")));
            Assert.That((string)State["players"]["76561198000000042"]["discordid"], Is.EqualTo("80351110224678912"));
            Assert.That(Settings.Default.steamname, Is.EqualTo("Arthur / Arthur Morgan"));
        }

        [Test]
        public void Identity_IsRetriedWithoutHoldingUpTheLauncherWhileIpifySteamOrDiscordDoNotAnswer()
        {
            var proxy = WebRequest.DefaultWebProxy;
            string run = Environment.GetEnvironmentVariable("XDG_RUNTIME_DIR");
            // Requests to the IP lookup service and to steam.php go to a closed local port, and
            // XDG_RUNTIME_DIR moves the DiscordRPC library's pipe search to WORLD, so none of the
            // three answer at first.
            WebRequest.DefaultWebProxy = new Refusing(proxy, "api.ipify.org", "steam.php");
            Environment.SetEnvironmentVariable("XDG_RUNTIME_DIR", World);
            try
            {
                try { Start(saved: false); }
                finally { WebRequest.DefaultWebProxy = proxy; }
                Wait(() => Settings.Default.steamname != "");
                // An empty callback finishing within five seconds shows the UI thread is not
                // blocked.
                Assert.That(form.BeginInvoke((Action)(() => { })).AsyncWaitHandle.WaitOne(5000), Is.True, "the launcher answers while Discord does not");
            }
            finally { Environment.SetEnvironmentVariable("XDG_RUNTIME_DIR", run); }
            Wait(() => File.Exists(World + "/state.json") && Whitelisted != null && State["players"].HasValues, 60);
        }

        // A network on which the given hosts or pages do not answer: their requests go to a closed port.
        class Refusing : IWebProxy
        {
            readonly IWebProxy proxy;
            readonly string[] refused;
            public Refusing(IWebProxy proxy, params string[] refused) { this.proxy = proxy; this.refused = refused; }
            /// <summary>
            /// A request is refused when any listed text occurs anywhere in its URL; IsBypassed
            /// returning false makes every request go through GetProxy.
            /// </summary>
            public Uri GetProxy(Uri uri) => refused.Any(uri.AbsoluteUri.Contains) ? new Uri("http://127.0.0.1:1") : proxy.GetProxy(uri);
            public bool IsBypassed(Uri uri) => false;
            public ICredentials Credentials { get; set; }
        }

        [Test]
        public void ServerData_NamesTheWindowAndListsTheCheats()
        {
            Running();
            Assert.That(form.Text, Is.EqualTo("Frontier Roleplay"));
            Assert.That((string[])Get("hackNames"), Is.EqualTo(new[] { "cheatengine", "injector" }));
        }

        [Test]
        public void PageData_IsSentAfterLoadAndWhenALocationChanges()
        {
            Running();
            Assert.That(Scripts(), Does.Contain("'gtaLock').innerText = '" + World + "/RedM'"));
            Assert.That(Scripts(), Does.Contain("'steamid').innerText = '76561198000000042'"));
            Assert.That(Scripts(), Does.Contain("\"username\").innerText = \"Arthur\""));
            int scripts = ScriptCount();
            // Assigning a setting its own value is enough; the count is checked straight after
            // Invoke, so the scripts must be sent within that call.
            form.Invoke((Action)(() => Settings.Default.steamloc = Settings.Default.steamloc));
            Assert.That(ScriptCount(), Is.GreaterThan(scripts));
        }

        [Test]
        public void Connect_WritesCitizenFxIniAndStartsRedM()
        {
            Running();
            File.WriteAllText(World + "/started.log", "");
            // The file ends with a newline, so ReadAllLines gives two lines and the added
            // Updatechannel key lands last, after the changed build number.
            File.WriteAllText(World + "/RedM/RedM.app/CitizenFX.ini", "[Game]\nSavedBuildNumber=1311\n");
            // The console text is a prefix followed by the connect link; started.log records the
            // command line and argument count of what was launched.
            Browser.RaiseConsoleMessage("gelenFivemfivem://connect/127.0.0.1:30120");
            Wait(() => Started.Contains("RedM.exe +connect 127.0.0.1:30120 (2 arguments)"));
            var ini = File.ReadAllLines(World + "/RedM/RedM.app/CitizenFX.ini");
            Assert.That(ini, Is.EqualTo(new[] { "[Game]", "SavedBuildNumber=1491", "Updatechannel=production" }));
            // Text after the address stays in the second argument instead of adding more.
            Browser.RaiseConsoleMessage("gelenFivemfivem://connect/127.0.0.1:30120 +exec other.cfg");
            Wait(() => Started.Contains("RedM.exe +connect 127.0.0.1:30120 +exec other.cfg (2 arguments)"));
        }

        [Test]
        public void Connect_WithoutRedMExeSaysSo()
        {
            Running();
            string redm = Settings.Default.redmlokasyon;
            // WORLD has no RedM.exe, so connecting must show a box; the old location is put back
            // afterwards.
            Settings.Default.redmlokasyon = World;
            int shown = boxes.Count;
            Browser.RaiseConsoleMessage("gelenFivemfivem://connect/127.0.0.1:30120");
            Wait(() => boxes.Count > shown);
            Settings.Default.redmlokasyon = redm;
        }

        [Test]
        public void IniFile_AddsANewSectionAndKeepsTheOthers()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "[Other]\nkey=1\n");
            // Game is not in the file, so it is appended with its key after the untouched Other
            // section.
            new IniFile(path).Write("SavedBuildNumber", "1491", "Game");
            Assert.That(File.ReadAllLines(path), Is.EqualTo(new[] { "[Other]", "key=1", "[Game]", "SavedBuildNumber=1491" }));
        }

        [Test]
        public void PageCommands_RefreshAndLinks()
        {
            Running();
            int scripts = ScriptCount();
            // The refresh command reloads the page, seen as new scripts.
            Browser.RaiseConsoleMessage("refresh");
            Wait(() => ScriptCount() > scripts);
            Browser.RaiseConsoleMessage("gelendiscordhttps://discord.example/invite");
            // Opening the link fails in the test environment, and the logged error shows the
            // launcher tried.
            Wait(() => Log.Contains("Hata : Cannot find the specified file"));
        }

        [Test]
        public void OpenLink_RefusesFilesAndNonWebLinks()
        {
            Running();
            Call("OpenLink", "file:///etc/passwd", false);
            Call("OpenLink", "javascript:alert(1)", true);
            Call("OpenLink", "not a link", false);
            // The daily log keeps lines from earlier runs, hence at least three rather than
            // exactly three.
            Assert.That(Log.Split('\n').Count(l => l.EndsWith("Hata : geçersiz bağlantı")), Is.GreaterThanOrEqualTo(3));
        }

        [Test]
        public void Address_SocialSitesAreNotLoadedInTheLauncher()
        {
            Running();
            int scripts = ScriptCount();
            Browser.Load("https://www.facebook.com/someone");
            Wait(() => !Browser.IsLoading);
            // Gives any late handler time to send a script before the count is compared.
            Thread.Sleep(500);
            Assert.That(ScriptCount(), Is.EqualTo(scripts));
            Assert.That(Get("reklamsayfasi"), Is.False);
        }

        [Test]
        public void AntiCheat_KillsAListedProcessWithinFiveSeconds()
        {
            Running();
            // Runs a process with a listed name and argument 60; it must be killed within seven
            // seconds, which leaves slack over the five-second check.
            var cheat = Process.Start(World + "/cheatengine", "60");
            Assert.That(cheat.WaitForExit(7000), Is.True);
        }

        [Test]
        public void EveryMinute_TheWhitelistEntryIsRenewed()
        {
            Running();
            var state = State;
            // The whitelist is emptied in state.json so only a renewal can bring the entry back.
            state["whitelist"] = new JArray();
            File.WriteAllText(World + "/state.json", state.ToString());
            // Setting sure to 59 lets the per-minute work run within the five-second wait instead
            // of a minute later.
            Set("sure", 59);
            Wait(() => Whitelisted != null, 5);
        }

        [Test]
        public void EveryMinute_WithoutTheGameTheLauncherLeavesTheWhitelist()
        {
            Start();
            // serverData is changed on the UI thread, where the launcher reads it.
            form.Invoke((Action)(() => ((JObject)Get("serverData"))["fivemchecker"] = "true"));
            int shown = boxes.Count;
            Set("sure", 59);
            Wait(() => !ui.IsAlive);
            Assert.That(Whitelisted, Is.Null);
            // The first box after this point is the one the game check raised.
            Assert.That(boxes.Skip(shown).First(), Is.EqualTo("Oyun bulunamadı"));
        }

        [Test]
        public void Exit_TheXButtonAskedNoStaysAskedYesLeavesTheWhitelist()
        {
            Start();
            // With No, the close prompt is declined, and launcher, browser and whitelist entry
            // stay.
            answer = DialogResult.No;
            form.Invoke((Action)(() => ((Button)Get("button2")).PerformClick()));
            Wait(() => boxes.LastOrDefault() == "Çıkış");
            Assert.That(ui.IsAlive && Whitelisted != null && !Browser.IsDisposed, Is.True);
            answer = DialogResult.Yes;
            // The page's close command, answered Yes, exits and removes the whitelist entry.
            Browser.RaiseConsoleMessage("gelenkapatlauncherkapat");
            Wait(() => !ui.IsAlive);
            Assert.That(Whitelisted, Is.Null);
        }

        // Named to run last: under Mono, showing the form again raises its Load twice more, and their downloads of
        // server.json collide.
        [Test]
        public void Tray_HidesWithABalloonAndADoubleClickRestores()
        {
            Start();
            Browser.RaiseConsoleMessage("gelenkapatlaunchergizle");
            Wait(() => !form.Visible && Browser.IsDisposed);
            // Updater runs are counted before restoring, so the wait measures only those the
            // restore causes.
            int loads = Regex.Matches(Started, "Updater").Count;
            // The handler is called directly with null arguments, so it must not read them.
            Call("notifyIcon1_MouseDoubleClick", null, null);
            Assert.That(form.Visible && Browser.Address == Page, Is.True);
            Wait(() => Regex.Matches(Started, "Updater").Count == loads + 2, 30);
        }
    }
}
