using System;
using System.Collections.Generic;
using System.IO;
using NUnit.Framework.Api;
using NUnit.Framework.Interfaces;
using NUnit.Framework.Internal;

namespace CefGtaLauncher.Tests
{
    // Runs the tests as a program of its own, so that Application.StartupPath is this folder, as it is for the launcher.
    internal class Runner : ITestListener
    {
        static readonly TextWriter Out = Console.Out;

        [STAThread]
        static int Main(string[] args)
        {
            // Mono's WebClient keeps its connection when DownloadFile cannot open the file, as when the two extra Loads
            // that Mono raises on restoring the window download server.json at once; let that not stall the other requests.
            System.Net.ServicePointManager.DefaultConnectionLimit = 100;
            var runner = new NUnitTestAssemblyRunner(new DefaultTestAssemblyBuilder());
            runner.Load(typeof(Runner).Assembly, new Dictionary<string, object>());
            var filter = args.Length > 0 ? TestFilter.FromXml("<filter><method re='1'>" + args[0] + "</method></filter>") : TestFilter.Empty;
            var result = runner.Run(new Runner(), filter);
            Out.WriteLine(result.PassCount + " passed, " + result.FailCount + " failed");
            Environment.Exit(result.FailCount == 0 && result.PassCount > 0 ? 0 : 1);
            return 1;
        }

        public void TestFinished(ITestResult result)
        {
            if (!result.HasChildren)
                Out.WriteLine(result.ResultState + " " + result.Name + " " + result.Message + result.StackTrace);
        }

        public void TestStarted(ITest test) { Out.WriteLine(DateTime.Now.ToString("HH:mm:ss ") + test.Name); }
        public void TestOutput(TestOutput output) { Out.Write(output.Text); }
        public void SendMessage(TestMessage message) { }
    }
}
