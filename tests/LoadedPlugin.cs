using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using BepInEx;
using UnityEngine;
using Xunit;

namespace Birds.Tests
{
    /// <summary>
    /// Loads the plug-in once, as BepInEx does. Awake fills static lists and patches the process,
    /// so every test shares this one load.
    /// </summary>
    public sealed class LoadedPlugin
    {
        public static readonly string CfgPath = Path.Combine(Paths.ConfigPath, "cytelor.Birds.cfg");

        private readonly StringWriter _log = new();

        public LoadedPlugin()
        {
            // A file left by an earlier run would hide what the first start writes.
            if (File.Exists(CfgPath))
            {
                File.Delete(CfgPath);
            }

            Console.SetOut(_log);
            Plugin = new GameObject("BepInEx_Manager").AddComponent<BirdsPlugin>();
            FirstCfg = File.ReadAllLines(CfgPath);
        }

        public BirdsPlugin Plugin { get; }

        // The cfg file as the first start left it, before any test edited it.
        public string[] FirstCfg { get; }

        // Console.SetOut wraps the writer in one that locks itself for every write, so reading
        // under the same lock never meets a write half done by the watcher's thread.
        public string Log
        {
            get
            {
                lock (Console.Out)
                {
                    return _log.ToString();
                }
            }
        }

        public void ClearLog()
        {
            lock (Console.Out)
            {
                _log.GetStringBuilder().Clear();
            }
        }

        // The watcher reports on its own thread, so a test polls for what it waits on, for a few
        // seconds at most.
        public static bool WaitFor(Func<bool> condition)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed > TimeSpan.FromSeconds(5))
                {
                    return false;
                }

                Thread.Sleep(50);
            }

            return true;
        }
    }

    [CollectionDefinition("Plugin")]
    public class PluginCollection : ICollectionFixture<LoadedPlugin>
    {
    }
}
