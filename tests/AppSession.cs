using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
using melriMex.Global;
using melriMex.Host;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace melriMex.Tests
{
    /// <summary>
    /// Starts the stub server once, in this process, on a copy of its data, and the app on the
    /// host's platform; the console (snackbars, browser, screens, the server's mail) is kept.
    /// </summary>
    public class AppSession
    {
        static readonly string folder = Directory.CreateTempSubdirectory("melriMex-tests").FullName;
        static readonly string serverFolder = FindServerFolder();
        static readonly StringWriter console = new StringWriter();
        public static readonly string DataFile = Path.Combine(folder, "data.json");

        static AppSession()
        {
            var port = new TcpListener(System.Net.IPAddress.Loopback, 0);
            port.Start();
            var url = $"http://127.0.0.1:{((System.Net.IPEndPoint)port.LocalEndpoint).Port}";
            port.Stop();
            Environment.SetEnvironmentVariable("BASE_URL", url + "/");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            Console.SetOut(TextWriter.Synchronized(console));
            File.Copy(Path.Combine(serverFolder, "data.json"), DataFile);
            var server = Assembly.Load("BudgetApi").EntryPoint;
            var arguments = new object[] { new[] { "--urls", url, "--data", DataFile, "--contentRoot", serverFolder } };
            new Thread(() => server.Invoke(null, arguments)) { IsBackground = true }.Start();
            for (int i = 0; i < 200 && !console.ToString().Contains("stand-in"); i++)
                Thread.Sleep(50);
            Assert.Contains("stand-in", console.ToString());
        }

        static string FindServerFolder()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "melriMex.slnx")))
                dir = dir.Parent;
            return Path.Combine(dir.FullName, "stubs", "BudgetApi");
        }

        public Phone Phone { get; private set; }

        /// <summary>
        /// What the start printed: snackbars and the first screen.
        /// </summary>
        public string Started { get; }

        /// <summary>
        /// A fresh start: the shipped data, no stored email, English, the network as given.
        /// </summary>
        public AppSession(bool online = true, bool keepPreferences = false)
        {
            File.Copy(Path.Combine(serverFolder, "data.json"), DataFile, true);
            if (!keepPreferences && Directory.Exists(Path.Combine(folder, "melriMex")))
                Directory.Delete(Path.Combine(folder, "melriMex"), true);
            ConstantClass.CurrentLanguage = "E";
            Started = Start(online);
        }

        public string Start(bool online = true)
        {
            Connectivity.NetworkAccess = online ? NetworkAccess.Internet : NetworkAccess.None;
            return Output(() => Phone = new Phone());
        }

        /// <summary>
        /// Runs a host command; returns what it printed and the screen after it.
        /// </summary>
        public string Do(string command) => Output(() => Phone.Run(command));

        string Output(Action action)
        {
            var before = console.ToString().Length;
            action();
            Console.Write(Phone.Screen());
            return console.ToString().Substring(before);
        }

        public Page Page => Phone.CurrentPage;

        public T Find<T>(string name) where T : Element => Phone.Find<T>(name);

        public static string ServerOutput => console.ToString();

        public static void EditData(Action<JsonNode> edit)
        {
            var data = JsonNode.Parse(File.ReadAllText(DataFile));
            edit(data);
            File.WriteAllText(DataFile, data.ToJsonString());
        }

        /// <summary>
        /// Until disposed, a response to the app whose address contains part waits for held to return,
        /// as a slow network would make it.
        /// </summary>
        public static IDisposable HoldResponses(string part, Action held) => new ResponseHold(part, held);

        class ResponseHold : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>, IDisposable
        {
            readonly List<IDisposable> subscriptions = new List<IDisposable>();
            readonly string part;
            readonly Action held;

            public ResponseHold(string part, Action held)
            {
                this.part = part;
                this.held = held;
                subscriptions.Add(DiagnosticListener.AllListeners.Subscribe(this));
            }

            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    subscriptions.Add(listener.Subscribe(this));
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                var response = e.Key == "System.Net.Http.Response" ? e.Value.GetType().GetProperty("Response").GetValue(e.Value) as HttpResponseMessage : null;
                if (response != null && response.RequestMessage.RequestUri.ToString().Contains(part))
                    held();
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }

            public void Dispose() => subscriptions.ForEach(s => s.Dispose());
        }
    }
}
