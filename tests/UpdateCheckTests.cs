/*
 * Tests the update check against an HttpListener on a free loopback port, which answers the probe
 * path and serves a version JSON whose name comes from the remote field. Each test instance starts
 * its own server, points Game.probe and Game.versionUrl at it and sets the local version to 1.10,
 * and Dispose closes the server. The tests open the game, step frames, then check the update panel
 * and the stored skipvs value.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// The update check against a small HTTP server on this machine that answers the probe and serves the version file.
/// </summary>
public class UpdateCheckTests : Fresh, IDisposable
{
    private readonly HttpListener server = new HttpListener();
    private readonly string address;
    private string remote = "2.0";

    public UpdateCheckTests()
    {
        // Binding to port 0 lets the system pick a free port, and stopping the TcpListener
        // releases that port so the HttpListener can take the same address.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        address = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
        free.Stop();
        server.Prefixes.Add(address);
        server.Start();
        Task.Run(Serve);
        Application.version = "1.10";
        Game.probe = address + "probe";
        Game.versionUrl = address + "version";
    }

    public void Dispose()
    {
        server.Close();
    }

    private async Task Serve()
    {
        while (true)
        {
            HttpListenerContext context = await server.GetContextAsync();
            string path = context.Request.Url.AbsolutePath;
            // Any other path gets 404, which the "missing" probe case relies on to make the probe
            // fail.
            context.Response.StatusCode = path == "/probe" || path == "/version" ? 200 : 404;
            context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(path != "/version" ? "ok"
                : "{\"version\": {\"name\": \"" + remote + "\", \"title\": \"New pipes\", \"content\": \"Forty levels\"}}"));
            context.Response.Close();
        }
    }

    private static GameObject Panel => UpdatePopup.instance.panelupdate;

    [Fact]
    public void ANewerVersionShowsAfterOneSecondAndSkipRemembersIt()
    {
        Game.Open(0);
        // With local version 1.10 the stored skip value starts at 1010000, and after skip it
        // becomes 2000000 for remote 2.0.
        Assert.Equal(1010000, PlayerPrefs.GetInt("skipvs"));
        // The panel is still hidden after 44 frames and shown by 54.
        Frames(44);
        Assert.False(Panel.activeSelf);
        Frames(10);
        Assert.True(Panel.activeSelf);
        Assert.Equal("New pipes", UpdatePopup.instance.title.text);
        Assert.Equal("Forty levels", UpdatePopup.instance.content.text);

        Game.Act("skip");
        Assert.False(Panel.activeSelf);
        Assert.Equal(2000000, PlayerPrefs.GetInt("skipvs"));
        Game.Open(0);
        Frames(60);
        Assert.False(Panel.activeSelf);
    }

    [Fact]
    public void LaterOnlyClosesThePanelAndUpdateOpensTheStore()
    {
        Game.Open(0);
        Frames(60);
        Game.Act("later");
        Assert.False(Panel.activeSelf);
        Assert.Equal(1010000, PlayerPrefs.GetInt("skipvs"));

        Game.Open(0);
        Frames(60);
        Assert.True(Panel.activeSelf);
        // Standard output is redirected so the store URL that the update action prints can be
        // read.
        TextWriter console = Console.Out;
        var screen = new StringWriter();
        Console.SetOut(screen);
        Game.Act("update");
        Console.SetOut(console);
        Assert.False(Panel.activeSelf);
        Assert.Contains("Open URL: https://itunes.apple.com/vn/app/idYOUR_APP_ID", screen.ToString());
    }

    [Theory]
    [InlineData("1.9.9", "probe")]
    [InlineData("2.0", "missing")]
    public void NoPanelForAVersionThatIsNotNewerOrAFailedProbe(string version, string probe)
    {
        // Serve reads remote on each request, so setting it here changes the version that is
        // served.
        remote = version;
        Game.probe = address + probe;
        Game.Open(0);
        Frames(60);

        Assert.False(Panel.activeSelf);
    }
}
