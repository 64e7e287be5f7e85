using System;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

// The start: builds the control screen and runs its frames in real time until Application.Quit or --seconds N.
// Usage: Host [--seconds N] [--data DIR]   (DIR is Application.dataPath, default ./Data)
static class Program
{
    static void Main(string[] args)
    {
        double seconds = double.MaxValue;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--seconds") seconds = double.Parse(args[i + 1], CultureInfo.InvariantCulture);
            if (args[i] == "--data") Application.dataPath = Path.GetFullPath(args[i + 1]);
        }

        HostScreen.Build();
        var clock = Stopwatch.StartNew();
        double last = 0;
        int frames = 0;
        while (!Application.QuitRequested && clock.Elapsed.TotalSeconds < seconds)
        {
            double now = clock.Elapsed.TotalSeconds;
            FrameDriver.Step((float)(now - last));
            last = now;
            frames++;
            Thread.Sleep(20);
        }
        Application.Quit();

        var op = UIOperationControl.Instance;
        Console.WriteLine("host: " + frames + " frames in " + clock.Elapsed.TotalSeconds.ToString("F1", CultureInfo.InvariantCulture) + " s, loaded: " + op.isLoaded
            + ", clock: " + op.DateText.text.Replace("\n", " ") + op.TimeText.text + ", exceptions: " + Debug.Lines.Count(l => l.StartsWith("[Exception]")));
    }
}
