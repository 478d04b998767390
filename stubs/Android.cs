// Stand-in of the Android host (Mono.Android): no renderer, no Java VM, but the host's joins are done for real.
// Activity.Front, ProgressDialog.Latest and WebView.Url show what a person would see.
// Each Application made is a new process of a new install: its preferences start empty, nothing is in front.
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace Java.Lang
{
    public class Object { }
}

namespace Java.IO
{
    public class File(string path) : Java.Lang.Object
    {
        public string Path => path;
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }
}

namespace Android.Net
{
    public class Uri(string uri) : Java.Lang.Object
    {
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => uri;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";
            // Made once per run, as a device keeps its id.
            static readonly string androidId = Guid.NewGuid().ToString("N")[..16];
            /// <summary>
            /// Any name other than android_id gives null in this stub, whereas Android returns the
            /// stored secure setting of that name.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? androidId : null;
        }
    }
}

namespace Android.Content
{
    public enum FileCreationMode { Private }
    public class ContentResolver : Java.Lang.Object { }
    public class IntentFilterAttribute(string[] actions) : Attribute { }

    public class Intent(Context packageContext, Type type) : Java.Lang.Object
    {
        internal Type Component => type;
    }

    public class Context : Java.Lang.Object
    {
        readonly Dictionary<string, SharedPreferences> preferences = new();
        public string PackageName => XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml")).Root.Attribute("package").Value;
        public ContentResolver ContentResolver { get; } = new ContentResolver();
        public void StartActivity(Intent intent) => Activity.Start(intent.Component);

        public SharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            lock (preferences)
                return preferences.TryGetValue(name, out var found) ? found : preferences[name] = new SharedPreferences();
        }

        public Java.IO.File GetDir(string name, FileCreationMode mode) =>
            new Java.IO.File(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), PackageName, "app_" + name)).FullName);
    }

    // Kept in memory; an editor's changes apply on Commit.
    public class SharedPreferences
    {
        readonly Dictionary<string, string> values = new();
        public string GetString(string key, string defValue) { lock (values) return values.GetValueOrDefault(key, defValue); }
        public Editor Edit() => new Editor(values);

        public class Editor(Dictionary<string, string> values)
        {
            readonly List<Action> changes = new();
            public Editor PutString(string key, string value) { changes.Add(() => values[key] = value); return this; }
            public Editor Remove(string key) { changes.Add(() => values.Remove(key)); return this; }
            /// <summary>
            /// Commit always returns true in this stub, while Android returns false when writing to
            /// storage fails.
            /// </summary>
            public bool Commit() { lock (values) changes.ForEach(change => change()); return true; }
        }
    }
}

namespace Android.App
{
    public class ApplicationAttribute : Attribute { public bool AllowBackup { get; set; } }
    public class ActivityAttribute : Attribute { public string Label { get; set; } public bool MainLauncher { get; set; } }
    public class ServiceAttribute : Attribute { }

    public class Application : Context
    {
        readonly List<IActivityLifecycleCallbacks> callbacks = new();
        public static Context Context { get; private set; }

        public Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
        {
            Context = this;
            Activity.Front = null;
        }

        public virtual void OnCreate() { }
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => callbacks.Add(callback);
        internal static void Report(Action<IActivityLifecycleCallbacks> step) => ((Application)Context).callbacks.ForEach(step);

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    public class Activity : Context
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        Dictionary<string, object> views = new();
        public static Activity Front { get; internal set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        /// <summary>
        /// The default does nothing in this stub, unlike Android, whose default finishes the
        /// activity or moves its task back.
        /// </summary>
        public virtual void OnBackPressed() { }

        internal static void Start(Type type)
        {
            var covered = Front;
            // In this stub the covered activity is only paused, and only the callbacks hear of
            // start and resume. Android would also stop the covered activity once it is hidden.
            // Android also calls the new activity's own OnStart and OnResume, and does all this
            // asynchronously rather than inside StartActivity.
            if (covered != null) Application.Report(c => c.OnActivityPaused(covered));
            var activity = Front = (Activity)Activator.CreateInstance(type);
            activity.OnCreate(null);
            Application.Report(c => c.OnActivityCreated(activity, null));
            Application.Report(c => c.OnActivityStarted(activity));
            Application.Report(c => c.OnActivityResumed(activity));
        }

        // Makes each view of the layout that has an id, from the view class of the same name.
        public void SetContentView(int layoutResID)
        {
            var layout = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "layout", ResourceName("Layout", layoutResID) + ".xml"));
            views = layout.Descendants().Where(e => e.Attribute(android + "id") != null).ToDictionary(
                e => e.Attribute(android + "id").Value.Split('/')[1],
                e => Activator.CreateInstance(typeof(Activity).Assembly.GetTypes().First(t => t.Name == e.Name.LocalName), this));
        }

        public T FindViewById<T>(int id) where T : class => views.GetValueOrDefault(ResourceName("Id", id)) as T;

        // The name of an id in the app's Resource class, as the generated R maps them.
        string ResourceName(string kind, int id) =>
            GetType().Assembly.GetType(GetType().Namespace + ".Resource+" + kind).GetFields().First(f => (int)f.GetValue(null) == id).Name;
    }

    public enum ProgressDialogStyle { Spinner }

    public class ProgressDialog : Java.Lang.Object
    {
        public static ProgressDialog Latest { get; private set; }
        public ProgressDialog(Context context) => Latest = this;
        public int Progress { get; set; }
        public int Max { get; set; }
        public bool IsShowing { get; private set; }
        // Not drawn: only whether it shows is kept.
        public void SetCancelable(bool flag) { }
        public void SetMessage(string message) { }
        public void SetProgressStyle(ProgressDialogStyle style) { }
        public void Show() => IsShowing = true;
        public void Dismiss() => IsShowing = false;
    }
}

namespace Android.Webkit
{
    public interface IValueCallback { void OnReceiveValue(Java.Lang.Object value); }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageFinished(WebView view, string url) { }
    }

    public class WebSettings
    {
        public bool JavaScriptEnabled { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool DatabaseEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public string DatabasePath { get; set; }
    }

    // A load is kept in the history and reported finished to the client at once.
    public class WebView(Context context) : Java.Lang.Object
    {
        readonly List<string> history = new();
        WebViewClient client;
        public WebSettings Settings { get; } = new WebSettings();
        public string Url => history.LastOrDefault();
        public void SetWebViewClient(WebViewClient client) => this.client = client;
        public void LoadUrl(string url) { history.Add(url); client?.OnPageFinished(this, url); }

        public void GoBack()
        {
            if (history.Count < 2) return;
            history.RemoveAt(history.Count - 1);
            client?.OnPageFinished(this, Url);
        }
    }
}
