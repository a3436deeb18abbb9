using System;
using System.IO;
using System.Text.RegularExpressions;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test: an empty world, empty PlayerPrefs in a temp file, the Menu scene loaded by the example's builders.</summary>
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// Each test gets its own prefs file, so saved progress never carries over from another
        /// test. Tests run one at a time because Console and Host are shared by the whole process.
        /// </summary>
        protected readonly string Prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
        readonly TextWriter console = Console.Out;
        readonly StringWriter printed = new StringWriter();

        protected GameTest()
        {
            // Everything the test prints collects here, so Dispose can scan it for exceptions.
            Console.SetOut(printed);
            // This must be set before Host.Start so the run loads and saves this file.
            Environment.SetEnvironmentVariable("PLAYERPREFS", Prefs);
            // A previous "quit" leaves this set, so it is cleared before each start.
            Host.Quitting = false;
            Host.Start();
        }

        /// <summary>Runs typed commands as the example does and returns what they printed.</summary>
        protected string Do(params string[] commands)
        {
            TextWriter was = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { foreach (string c in commands) Host.Execute(c); }
            finally { Console.SetOut(was); }
            // Do redirects the console for its own result, so the output is copied back for the
            // exception check.
            printed.Write(output);
            return output.ToString();
        }

        /// <summary>Quits (saving) and starts a new run on the same PlayerPrefs file.</summary>
        protected void Restart()
        {
            Do("quit");
            Host.Quitting = false;
            Host.Start();
        }

        /// <summary>A test fails whose run printed an exception from a game message, coroutine, Invoke or command.</summary>
        public void Dispose()
        {
            Console.SetOut(console);
            File.Delete(Prefs);
            // An assertion failing here fails the test. The pattern needs the "Exception:" line to
            // be followed by a line break.
            Assert.Empty(Regex.Matches(printed.ToString(), @"Error: \w*Exception: .*\n.*"));
        }
    }
}
