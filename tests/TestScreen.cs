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
