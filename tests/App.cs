using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using WindowsFormsApp1;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The program as Program.Main starts it, once per test process: a run folder (bin, work with
    /// app1, com, pic and font, out) in a temporary folder, the working directory in its bin, the
    /// widget package from the update server stand-in in work/com, and Form1 on one UI thread.
    /// Message boxes are answered with Answer and their texts kept in Messages.
    /// </summary>
    public static class App
    {
        public static string Root, Repo, Out;
        public static Form1 Main;
        public static DialogResult Answer = DialogResult.Yes;
        public static List<string> Messages = new List<string>();
        private static BlockingCollection<Action> queue = new BlockingCollection<Action>();

        /// <summary>Makes the run folder and starts the program, once.</summary>
        private static void Setup()
        {
            if (Main != null) return;
            Out = AppDomain.CurrentDomain.BaseDirectory;
            Repo = Out;
            while (!Directory.Exists(Path.Combine(Repo, "stubs"))) Repo = Path.GetDirectoryName(Repo);
            Root = Path.Combine(Path.GetTempPath(), "pdtest-" + Process.GetCurrentProcess().Id);
            foreach (string d in new[] { "bin", "work/app1", "work/com", "work/pic", "work/font", "out" })
                Directory.CreateDirectory(Path.Combine(Root, d));
            foreach (string f in new[] { "compile.exe", "run.exe", "HttpServer.exe", "Newtonsoft.Json.dll", "hzk16.mask" })
                File.Copy(Path.Combine(Out, f), Path.Combine(Root, "bin", f), true);
            StartUpdateServer();
            InstallWidgets();
            Directory.SetCurrentDirectory(Path.Combine(Root, "bin"));
            Thread ui = new Thread(Loop) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Post(() =>
            {
                Main = new Form1();
                Main.Show();
            });
        }

        private static void StartUpdateServer()
        {
            if (Get("http://download.example/ser.json") != null) return;
            Process.Start(new ProcessStartInfo("sh", "-c 'exec mono \"" + Path.Combine(Out, "UpdateServer.exe") + "\" 127.0.0.2 80 \"" +
                Path.Combine(Repo, "stubs", "updateserver") + "\" > \"" + Path.Combine(Root, "updateserver.log") + "\" 2>&1'") { UseShellExecute = false });
            for (int i = 0; i < 50 && Get("http://download.example/ser.json") == null; i++) Thread.Sleep(200);
        }

        /// <summary>The widget package into work/com, as the start command installs it.</summary>
        private static void InstallWidgets()
        {
            string ser = Get("http://download.example/ser.json");
            string zip = Path.Combine(Root, "package.zip");
            new WebClient().DownloadFile("http://updates.example/shmictrl/" + Newtonsoft.Json.Linq.JObject.Parse(ser)["sercom"], zip);
            ZipFile.ExtractToDirectory(zip, Path.Combine(Root, "work", "com"));
        }

        /// <summary>Calls a form's handler or method, private ones included.</summary>
        public static void Call(object target, string method, params object[] args)
        {
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(target, args);
        }

        public static string Get(string url)
        {
            try { return new WebClient().DownloadString(url); }
            catch (WebException) { return null; }
        }

        private static void Loop()
        {
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 100 };
            t.Tick += (s, e) => CloseMessageBoxes();
            t.Start();
            while (true)
            {
                if (queue.TryTake(out Action a, 10)) a();
                Application.DoEvents();
            }
        }

        private static void CloseMessageBoxes()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (f.GetType().Name != "MessageBoxForm") continue;
                Messages.Add(Convert.ToString(f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f)));
                f.DialogResult = Answer;
            }
        }

        /// <summary>
        /// Runs work on the UI thread and waits for it; its exception fails the test. The first
        /// call starts the program.
        /// </summary>
        public static void Run(Action work)
        {
            Setup();
            Post(work);
        }

        private static void Post(Action work)
        {
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                queue.Add(() =>
                {
                    try { work(); }
                    catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex); }
                    done.Set();
                });
                done.Wait();
            }
            error?.Throw();
        }

        /// <summary>Lets the UI thread handle its messages for a while (call it inside Run).</summary>
        public static void Pump(int ms = 200)
        {
            Stopwatch w = Stopwatch.StartNew();
            while (w.ElapsedMilliseconds < ms) Application.DoEvents();
        }

        /// <summary>A new project with its start page shown, on which a test works.</summary>
        public static void NewProject()
        {
            Run(() =>
            {
                Messages.Clear();
                Answer = DialogResult.Yes;
                Main.NewProject();
                Pump();
            });
        }
    }
}
