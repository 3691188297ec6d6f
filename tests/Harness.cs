using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

// The stand-in engine is one process-wide player: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts the program as host/ does and drives it as a user would.</summary>
    public class Harness
    {
        public readonly string Data = Path.Combine(Path.GetTempPath(), "hosttest-" + Guid.NewGuid().ToString("N"));
        public App App;

        public Harness() { App = App.Start(Data); }

        /// <summary>A new run of the program on the same data folder.</summary>
        public void Restart() { App = App.Start(Data); }

        /// <summary>Screen point of grid point (x, y) at start: 108 px a cell, (0,0) mid-screen. A finger
        /// lands a little off the point, up and right, as a real one does.</summary>
        public static string P(float x, float y) { return (962 + 108 * x) + " " + (542 + 108 * y); }

        public string Run(params string[] lines)
        {
            string shown = null;
            foreach (string line in lines) shown = App.Run(line) ?? shown;
            return shown;
        }

        public string Show() { return App.Show(); }

        /// <summary>Draws a member: the finger ends a little past the end point, as the code's
        /// snapping looks for a vertex on the side of the grid point that the finger is on.</summary>
        public void Draw(float x1, float y1, float x2, float y2)
        {
            float dx = Math.Sign(x2 - x1) * 0.03f, dy = Math.Sign(y2 - y1) * 0.03f;
            Run("drag " + P(x1 - dx, y1 - dy) + " " + P(x2 + dx, y2 + dy));
        }

        /// <summary>Opens a tool group and picks a tool, as the tool bar's buttons do.</summary>
        public void Tool(string group, string button)
        {
            Run("click Canvas/PopContainer/" + group, "click Canvas/PopContainer/" + group + "s/" + button, "wait 0.3");
        }

        public static GameObject Find(string path) { return App.Find(path); }

        public static T Get<T>(string path) { return App.Find(path).GetComponent<T>(); }

        public void NoErrors() { Assert.True(Debug.errors.Count == 0, string.Join("\n", Debug.errors.Take(3))); }
    }
}
