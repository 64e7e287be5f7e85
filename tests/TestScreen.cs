using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The control screen as example/Host builds it, (re)started on a test's own data folder.
static class TestScreen
{
    public static void Boot(string dir)
    {
        FrameDriver.Reset();
        Application.dataPath = Path.Combine(dir, "Data");
        HostScreen.Build();
        Assert.True(FrameDriver.RunUntil(() => UIOperationControl.Instance.isLoaded, 5));
    }

    // a click on the button of that name on the page that holds the component
    public static void Press(Component page, string button) => page.transform.Find(button).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
}

// A test class whose every test starts the screen on its own folder, with site players on loopback; the players
// are closed and the folder removed after each test.
public abstract class PlayerScreenTest : IDisposable
{
    protected readonly string dir = Directory.CreateTempSubdirectory("screen-").FullName;
    protected readonly List<SitePlayer> players = new List<SitePlayer>();

    protected PlayerScreenTest()
    {
        TestScreen.Boot(dir);
    }

    public void Dispose()
    {
        players.ForEach(p => p.Close());
        FrameDriver.Reset();
        Directory.Delete(dir, true);
    }

    protected static bool Run(Func<bool> until, float seconds = 5f) => FrameDriver.RunUntil(until, seconds, realTime: true);
}
