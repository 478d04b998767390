/*
 * Checks the app end to end through Launcher. Most tests write a routes file, start Backend on a
 * free loopback port and point VIDY_BACKEND_URL at it. They then launch and read Activity.Front,
 * the WebView's Url, ProgressDialog.Latest and the queries the backend logged. Environment
 * variables set by one test stay set for the later tests in the same process.
 */
using System.Net;
using System.Net.Sockets;
using Android.App;
using Android.Content;
using Com.Adjust.Sdk;
using Firebase.Iid;
using HomeVidy;
using Xunit;

// One class, so that the tests run one at a time: the stand-ins are static.
public class AppTests
{
    /// <summary>
    /// The ? and = in the link make URL encoding visibly change it, so the checks can tell the
    /// encoded form from the raw one.
    /// </summary>
    const string Link = "https://homevidy.example/promo?x=1";
    /// <summary>
    /// Routes file content that maps the package name the URL checks expect to a page path, so the
    /// backend answers with a non-empty path.
    /// </summary>
    const string Routed = "{\"com.homevidy.app\": \"index.html\"}";

    static int FreePort()
    {
        // Port 0 lets the system pick an unused loopback port, and stopping the probe frees that
        // port for the HTTP listener that binds it next.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    // Launches the app against the backend stand-in, serving these routes and keeping each query.
    static Activity LaunchWith(string routes, List<string> queries)
    {
        var routesFile = Path.GetTempFileName();
        File.WriteAllText(routesFile, routes);
        var port = FreePort();
        // The using disposes the listener when LaunchWith returns, so the backend serves only
        // requests made while Launch waits.
        using var backend = Backend.Start(port, routesFile, queries.Add);
        Environment.SetEnvironmentVariable("VIDY_BACKEND_URL", $"http://127.0.0.1:{port}");
        return Launcher.Launch();
    }

    [Fact]
    public void PreferencesReadMissingAsEmptyKeepOnEmptyAndDelete()
    {
        Launcher.CreateApplication();
        Assert.Equal("", Vidyutility.getSetVidy("key"));
        // Saving "" after "kept" must leave "kept" in place, and a missing key must read as ""
        // rather than null.
        Vidyutility.savesetVidy("key", "kept");
        Vidyutility.savesetVidy("key", "");
        Assert.Equal("kept", Vidyutility.getSetVidy("key"));
        Vidyutility.DeletesetVidy("key");
        Assert.Equal("", Vidyutility.getSetVidy("key"));
    }

    [Fact]
    public void StartStoresTheDeferredDeepLinkEncoded()
    {
        Environment.SetEnvironmentVariable("ADJUST_DEFERRED_DEEPLINK", Link);
        var application = Launcher.CreateApplication();
        application.StartActivity(new Intent(application, typeof(BestVidy)));
        // Encoding turns the link into https%3A%2F%2Fhomevidy.example%2Fpromo%3Fx%3D1, and that is
        // the form expected in the preferences.
        Assert.Equal(WebUtility.UrlEncode(Link), Vidyutility.getSetVidy("referringLink"));
    }

    [Fact]
    public void TokenRefreshHandsFirebaseTokenToAdjust()
    {
        // FirebaseInstanceId.Instance is made once per process, so its Token is the same value
        // here and in the assertion.
        new vidyfirebase().OnTokenRefresh();
        Assert.Equal(FirebaseInstanceId.Instance.Token, Adjust.PushToken);
    }

    [Fact]
    public void RoutedPackageLoadsTheWebPageWithItsDetails()
    {
        Environment.SetEnvironmentVariable("ADJUST_DEFERRED_DEEPLINK", Link);
        var queries = new List<string>();
        var url = Launcher.WebViewOf(LaunchWith(Routed, queries)).Url;
        // The leading ? or & and the trailing & in these checks require each value to be a whole
        // query parameter, not part of another one.
        var referringLink = "referringLink=" + WebUtility.UrlEncode(Link) + "&";
        Assert.Contains("?packageName=com.homevidy.app&", url);
        Assert.Contains(referringLink, url);
        Assert.Contains("&adjustId=" + Adjust.Adid, url);
        // The Android id in the stub is the first 16 hex digits of a Guid formatted with N, hence
        // exactly 16 characters from 0-9a-f.
        Assert.Matches("&deviceId=[0-9a-f]{16}&", url);
        Assert.False(ProgressDialog.Latest.IsShowing);
        // Exactly one request must have reached the backend during launch, and it must carry the
        // same encoded link.
        Assert.Contains(referringLink, Assert.Single(queries));
    }

    [Fact]
    public void UnroutedPackageOpensTheNativeScreen()
    {
        // The empty routes object lists no package, so Backend answers {"path": ""} and the native
        // screen is expected in front.
        LaunchWith("{}", new List<string>());
        Assert.IsType<BestVidy>(Activity.Front);
    }

    [Fact]
    public void AnswerThatIsNotJsonOpensTheNativeScreenAndASilentOneHoldsNoCaller()
    {
        var port = FreePort();
        using var server = new HttpListener();
        server.Prefixes.Add($"http://127.0.0.1:{port}/");
        server.Start();
        // Only the first request is answered, with HTML that is not JSON; a later request is
        // accepted but gets no answer until the server stops.
        var answered = Task.Run(async () =>
        {
            var context = await server.GetContextAsync();
            context.Response.OutputStream.Write("<html></html>"u8);
            context.Response.Close();
        });
        Environment.SetEnvironmentVariable("VIDY_BACKEND_URL", $"http://127.0.0.1:{port}");
        var launch = Launcher.Launch();
        // Launch returns only after the native screen is in front or 20 s have passed, so the one
        // answered request must have finished by then.
        Assert.True(answered.IsCompletedSuccessfully);
        Assert.IsType<BestVidy>(Activity.Front);
        Assert.False(ProgressDialog.Latest.IsShowing);
        var unanswered = ((vidyPage)launch).checkforVidy();
        // The second call hangs on the unanswered request; stopping the server ends that request
        // so Wait can return before the test ends.
        Assert.False(unanswered.IsCompleted);
        server.Stop();
        unanswered.Wait();
    }

    [Fact]
    public void BackReturnsToTheFirstPageAndKeepsTheActivity()
    {
        var launch = LaunchWith(Routed, new List<string>());
        var webView = Launcher.WebViewOf(launch);
        var first = webView.Url;
        // A second load gives the WebView two history entries, so GoBack has a page to return to.
        webView.LoadUrl("https://web.frontend.example/second.html");
        launch.OnBackPressed();
        Assert.Equal(first, webView.Url);
        // Back must step through page history without closing or replacing the activity.
        Assert.Same(launch, Activity.Front);
    }
}
