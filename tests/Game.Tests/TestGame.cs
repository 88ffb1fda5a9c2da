using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using ZenmeNia;

// The engine stand-in is one process-wide world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Starts the game as the host does: a saved-state folder, the object with TallenorMainController, frames.
    public static class TestGame
    {
        public static string SavePath { get; private set; }

        public static void Start()
        {
            SavePath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Restart();
        }

        // Quits and starts again on the same save.
        public static void Restart()
        {
            EngineHost.Quit();
            EngineHost.Reset(SavePath);
            new GameObject("TallenorMainController").AddComponent<TallenorMainController>();
            EngineHost.Step();
            EngineHost.Step();
        }

        public static GameGLDControl Gld
        {
            get { return TallenorRoot.GetInstance<GameGLDControl>(); }
        }

        // The analytics events logged since the start, as "[Analytics] name {params}" lines.
        public static string[] Events(string name)
        {
            return EngineHost.Log.Where(line => line.StartsWith("[Analytics] " + name)).ToArray();
        }
    }
}
