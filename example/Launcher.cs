// Plays Android's part at launch: makes the [Application] and runs its OnCreate, starts the MainLauncher
// activity, waits until it has loaded a page or another activity is in front, presses back, delivers a
// token refresh to the [Service] as Firebase would, and prints what a person would see.
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Webkit;
using Firebase.Iid;
using HomeVidy;

public static class Launcher
{
    static Type With<T>(Func<T, bool> match) where T : Attribute =>
        typeof(Resource).Assembly.GetTypes().First(t => t.GetCustomAttribute<T>() is T found && match(found));

    public static Application CreateApplication()
    {
        var application = (Application)Activator.CreateInstance(With<ApplicationAttribute>(_ => true), IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
        application.OnCreate();
        return application;
    }

    // Returns the launch screen, at most 20 s after its start.
    public static Activity Launch()
    {
        var application = CreateApplication();
        application.StartActivity(new Intent(application, With<ActivityAttribute>(a => a.MainLauncher)));
        var launch = Activity.Front;
        for (var i = 0; i < 200 && Activity.Front == launch && WebViewOf(launch).Url == null; i++) Thread.Sleep(100);
        return launch;
    }

    public static WebView WebViewOf(Activity activity) => activity.FindViewById<WebView>(Resource.Id.MainWV);

    static void Main()
    {
        var launch = Launch();
        Activity.Front.OnBackPressed();
        ((FirebaseInstanceIdService)Activator.CreateInstance(With<ServiceAttribute>(_ => true))).OnTokenRefresh();
        Console.WriteLine("In front: " + Activity.Front.GetType().Name);
        Console.WriteLine("WebView URL: " + WebViewOf(launch).Url);
        Console.WriteLine("Spinner showing: " + ProgressDialog.Latest.IsShowing);
    }
}
