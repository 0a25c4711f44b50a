using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace InstHost.Tests
{
    /// <summary>Runs forms of the program on a UI thread, answers its message boxes, and starts the program as a process.</summary>
    internal static class Ui
    {
        private static readonly System.Collections.Concurrent.BlockingCollection<Action> Bodies = new System.Collections.Concurrent.BlockingCollection<Action>();

        /// <summary>Runs body on the one UI thread of the tests (Mono's WinForms keeps state per process, so all forms share a thread).</summary>
        public static void Run(Action body)
        {
            lock (Bodies)
            {
                if (uiThread == null)
                {
                    uiThread = new Thread(() => { foreach (Action next in Bodies.GetConsumingEnumerable()) next(); }) { IsBackground = true };
                    uiThread.SetApartmentState(ApartmentState.STA);
                    uiThread.Start();
                }
            }
            Exception error = null;
            var done = new ManualResetEvent(false);
            Bodies.Add(() =>
            {
                try { body(); } catch (Exception e) { error = e; }
                foreach (System.Windows.Forms.Timer timer in Timers) timer.Dispose();
                Timers.Clear();
                done.Set();
            });
            if (!done.WaitOne(TimeSpan.FromMinutes(3)))
                throw new TimeoutException("UI test did not end");
            if (error != null)
                throw new Exception("UI test failed", error);
        }

        private static Thread uiThread;
        private static readonly List<System.Windows.Forms.Timer> Timers = new List<System.Windows.Forms.Timer>();

        public static bool Pump(Func<bool> until, int milliseconds = 30000)
        {
            var watch = Stopwatch.StartNew();
            while (!until() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return until();
        }

        /// <summary>Answers every message box shown on this thread with the next answer (the last one repeats); returns their texts.</summary>
        public static List<string> AnswerMessageBoxes(params DialogResult[] answers)
        {
            var texts = new List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += delegate
            {
                foreach (Form form in new List<Form>(GetOpenForms()))
                {
                    if (form.GetType().Name != "MessageBoxForm" && !(form is SupportLib.InfoMessage) || !form.Visible)
                        continue;
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    texts.Add(form is SupportLib.InfoMessage ? (string)form.GetType().GetProperty("Message", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form) : text != null ? (string)text.GetValue(form) : form.Text);
                    form.DialogResult = answers[Math.Min(texts.Count - 1, answers.Length - 1)];
                }
            };
            timer.Start();
            Timers.Add(timer);
            return texts;
        }

        private static IEnumerable<Form> GetOpenForms()
        {
            foreach (Form form in Application.OpenForms)
                yield return form;
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        public static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        /// <summary>Copies the program (without the named files) into a new folder and starts it there with its own temp folder.</summary>
        public static Process StartProgram(string folder, string arguments, params string[] leaveOut)
        {
            string source = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(folder, "tmp"));
            foreach (string file in Directory.GetFiles(source))
                if (Array.IndexOf(leaveOut, Path.GetFileName(file)) < 0)
                    File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "InstHost.exe") + "\" " + arguments) { UseShellExecute = false };
            start.EnvironmentVariables["TMPDIR"] = Path.Combine(folder, "tmp");
            return Process.Start(start);
        }

        public static string Log(string folder)
        {
            string file = Path.Combine(folder, "tmp", "InstHost.log");
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }

        /// <summary>Runs xdotool with the arguments on the tests' display; returns its exit code.</summary>
        public static int Xdotool(string arguments)
        {
            using (Process xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                xdotool.StandardOutput.ReadToEnd();
                xdotool.WaitForExit();
                return xdotool.ExitCode;
            }
        }

        /// <summary>Presses Return in the window that has the focus (xdotool), as a user answers a message box.</summary>
        public static void PressReturn()
        {
            Xdotool("key Return");
        }
    }
}
