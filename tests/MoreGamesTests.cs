/*
 * Tests the more-games list against a local HTTP server. The list is fetched at start, cached in
 * PlayerPrefs, filtered and built into rows whose icons are saved under the data folder.
 * ListServer picks a free port, points WWW_BASE_URL at it and answers on a background task until
 * it is disposed, which is why each test that needs it holds it in a using. Tests without a server
 * keep GameTest's address, a closed port, which drives the failure path.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MoreGamesTests : GameTest
{
    /// <summary>Serves a small list (this app's entry and a short record among it) and icons on 127.0.0.1: 300x300, A's 100x100, B's missing.</summary>
    sealed class ListServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public int listRequests;

        public ListServer()
        {
            // Binding port 0 lets the OS choose a free port, and the probe is stopped so
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Environment.SetEnvironmentVariable("WWW_BASE_URL", $"http://127.0.0.1:{port}");
            byte[] icon = new Texture2D(300, 300).EncodeToPNG(), small = new Texture2D(100, 100).EncodeToPNG();
            string link = "https://play.google.com/store/apps/details?id=";
            // Records are separated by # and fields by |. The tests expect the entry for this app
            // and the two-field record to be left out, leaving A and B.
            byte[] list = Encoding.UTF8.GetBytes($"A|{link}com.example.a|http://x/a.png#Self|{link}{Application.identifier}|http://x/s.png#short|x#B|{link}com.example.b|http://x/b.png");
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext c;
                    // Stop makes GetContext throw, which ends the loop and the task.
                    try { c = listener.GetContext(); } catch (HttpListenerException) { return; }
                    string path = c.Request.Url.AbsolutePath;
                    bool isList = path == "/GameDevelopment/MoreGameApi/gameapi.php";
                    if (isList) listRequests++;
                    // The list path returns the records and counts the request, /a.png returns the
                    // 100x100 image, /b.png answers 404, and any other path gets the 300x300
                    // image.
                    byte[] body = isList ? list : path == "/a.png" ? small : icon;
                    if (path == "/b.png") c.Response.StatusCode = 404;
                    c.Response.OutputStream.Write(body, 0, body.Length);
                    c.Response.Close();
                }
            });
        }

        public void Dispose() => listener.Stop();
    }

    static Transform Rows => MoreGameDataController.instance.parent.transform;

    static void StartWithRows(Transform rows)
    {
        StartGame();
        Engine.Run(0.5f);
        Assert.Equal(2, rows.childCount);
    }

    [Fact]
    public void TheListIsFetchedOnceADayCachedAndBuiltIntoRows()
    {
        using var server = new ListServer();
        StartWithRows(Rows);
        // The first start fetches the list, caches it as JSON and builds one row per kept entry.
        // B's icon request fails, so its sprite stays null and no 1.png is written, while A's
        // 100-wide icon is shown and saved as 0.png. A row's PackageName is the link, then ~, then
        // the name.
        Assert.Equal(new[] { "A", "B" }, MoreGameApi.Instance.AppDetails.Select(d => d.Name));
        Assert.True(MoreGameApi.Instance.MoreGameButton.activeSelf);
        Assert.Contains("\"Name\":\"B\"", PlayerPrefs.GetString("MoreGameList"));
        Transform row = Rows.GetChild(1);
        Assert.Equal("B", row.GetChild(1).GetComponent<Text>().text);
        Assert.Equal("https://play.google.com/store/apps/details?id=com.example.b~B", row.GetComponent<MoreGameButtonClick>().PackageName);
        Assert.Null(row.GetChild(0).GetComponent<Image>().sprite);
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "MoreGame", "1.png")));
        Assert.Equal(100, Rows.GetChild(0).GetChild(0).GetComponent<Image>().sprite.rect.width);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "MoreGame", "0.png")));

        // A second start uses the cache: the server still counts a single list request, and the
        // button and rows are unchanged.
        StartWithRows(Rows);
        Assert.Equal(1, server.listRequests);
        Assert.True(MoreGameApi.Instance.MoreGameButton.activeSelf);
        Assert.Equal("B", Rows.GetChild(1).GetChild(1).GetComponent<Text>().text);
    }

    [Fact]
    public void AFailedRequestHidesTheButton()
    {
        // With no server the request to the closed port fails, which hides the button even though
        // it was shown, and nothing is cached.
        Scenes.Game();
        MoreGameApi.Instance.MoreGameButton.SetActive(true);
        Engine.Run(0.5f);
        Assert.False(MoreGameApi.Instance.MoreGameButton.activeSelf);
        Assert.False(PlayerPrefs.HasKey("MoreGameList"));
    }

    [Fact]
    public void ThePanelOpensOnClickOrAfterHoldingAndItsButtonsWork()
    {
        using var server = new ListServer();
        StartWithRows(Rows);
        MoreGameDataController more = MoreGameDataController.instance;
        GameObject hint = MoreGameApi.Instance.MoreGameButton.transform.GetChild(0).gameObject;
        Assert.Equal("Version - 1.0", more.Versioncode.text);
        // Clicking a row opens its link without the ~ and name that follow it.
        more.click();
        Assert.True(more.MoreGamePanel.activeSelf);
        Rows.GetChild(1).GetComponent<MoreGameButtonClick>().OnClick();
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.b" + Environment.NewLine, output.ToString());
        more.Close();
        Assert.False(more.MoreGamePanel.activeSelf);

        // Holding for 1.1 s shows the hint with the 2-second tip, and releasing hides it, resets
        // the tip and leaves the panel closed. Held again, the panel is still closed at 3.5 s and
        // open by about 4.1 s.
        more.OnPointerDown();
        Engine.Run(1.1f);
        Assert.True(hint.activeSelf);
        Assert.Equal("Please Hold on till 2 Second..", more.tips.text);
        more.OnPointerUp();
        Engine.Run(1.1f);
        Assert.False(hint.activeSelf);
        Assert.Equal("Please Hold on till 3 Second", more.tips.text);
        Assert.False(more.MoreGamePanel.activeSelf);
        more.OnPointerDown();
        Engine.Run(3.5f);
        Assert.False(more.MoreGamePanel.activeSelf);
        Engine.Run(0.6f);
        Assert.True(more.MoreGamePanel.activeSelf);

        more.Button_Rate();
        more.Button_Native_Share();
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=" + Application.identifier, output.ToString());
        Assert.Contains("Share: Road Draw | Download Road Draw Free.", output.ToString());
        more.Close();
        // With isKidsGame set, a click no longer opens the panel.
        more.isKidsGame = true;
        more.click();
        Assert.False(more.MoreGamePanel.activeSelf);
    }

    [Fact]
    public void TheStaticPanelBuildsItsRowsAndSavesTheirIcons()
    {
        using var server = new ListServer();
        Scenes.Game();
        Transform rows = StaticMoreGameController.instance.parentPanel.transform;
        Engine.Run(0.5f);
        // The static panel builds its two fixed rows by name, sets an icon on the first row, and
        // writes 1.png under MoreKidsGame.
        Assert.Equal(new[] { "Kids Puzzle", "Kids Colors" }, rows.GetallChilds().Select(r => r.GetChild(1).GetComponent<Text>().text));
        Assert.NotNull(rows.GetChild(0).GetChild(0).GetComponent<Image>().sprite);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "MoreKidsGame", "1.png")));
    }
}
