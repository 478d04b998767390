/*
 * Launcher screen that shows a spinner, waits five seconds, then asks a backend whether to show
 * web content or the native BestVidy screen. The request carries the package name, the stored
 * referring link and the Adjust id. The path field of the JSON reply picks the branch. The web
 * branch builds a query string from device info and stored preferences and loads it into the
 * WebView, whose client dismisses the spinner when the page finishes. The native branch dismisses
 * the spinner itself. Pbar is shared by every path, so showProgressVidy must run before either
 * branch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.OS;
using System.Net;
using System.Threading.Tasks;
using Android.Content;
using Android.Webkit;
using Com.Adjust.Sdk;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace HomeVidy
{
    [Activity(Label = "vidyPage", MainLauncher = true)]
    public class vidyPage : Activity
    {
        /// <summary>
        /// Filled only in gotoVidy from the GPSADDID preference.
        /// </summary>
        string GpsAdid = "";
        string packageName;
        /// <summary>
        /// Set in checkforVidy and reused by gotoVidy. If it is null or unset, it adds nothing
        /// after adjustId= in either URL.
        /// </summary>
        string adid = "";
        bool flag;
        string referringLink;
        Dictionary<string, string> target;
        ProgressDialog Pbar;
        WebView MainWV;
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            IPackageName name = new PackageNameDroid();
            packageName = name.PackageName;
            SetContentView(Resource.Layout.activity_welcome);
            MainWV = FindViewById<WebView>(Resource.Id.MainWV);
            showProgressVidy();
            // Fixed five-second pause, with the spinner showing, before the backend is contacted.
            await Task.Delay(5000);
            // The request is awaited, so the UI thread stays free until the backend answers.
            await checkforVidy();
        }
        public override void OnBackPressed()
        {
            MainWV = FindViewById<WebView>(Resource.Id.MainWV);
            // Back goes through the WebView history only. base.OnBackPressed is not called, so
            // Back does not close this screen.
            MainWV.GoBack();
        }
        public void showProgressVidy()
        {
            Pbar = new ProgressDialog(this);
            // Not cancelable: the spinner goes only when the web page finishes loading or the native
            // screen opens.
            Pbar.SetCancelable(false);
            Pbar.SetMessage("Loading");
            Pbar.SetProgressStyle(ProgressDialogStyle.Spinner);
            Pbar.Progress = 0;
            Pbar.Max = 100;
            Pbar.Show();
        }
        public class vidyWebClient : WebViewClient
        {
            readonly vidyPage mainactivity;
            public vidyWebClient(vidyPage mainactivity) => this.mainactivity = mainactivity;
            public override void OnPageFinished(WebView view, string url)
            {
                try
                {
                    // Dismiss may throw if the activity is gone or the dialog was never shown; the
                    // failure is ignored because the page is already loaded.
                    mainactivity.Pbar.Dismiss();
                }
                catch { }
                base.OnPageFinished(view, url);
            }
        }
        /// <summary>
        /// Keeps the string form of the value passed to OnReceiveValue, or null when that value is
        /// null.
        /// </summary>
        public class JavascriptResult : Java.Lang.Object, IValueCallback
        {
            public string Result;
            public void OnReceiveValue(Java.Lang.Object value) => Result = value?.ToString();
        }
        public async Task checkforVidy()
        {
            try
            {
                // Any exception from reading Adjust.Adid leaves adid as an empty string.
                adid = Adjust.Adid;
            }
            catch { }
            // The base URL is VIDY_BACKEND_URL when that is set, otherwise the built-in default.
            // referringLink was URL-encoded when VidyComponent stored it, so it goes in as is. For
            // example, packageName com.x gives
            // ...?packageName=com.x&endP=web.frontend.example&referringLink=...
            var url = (Environment.GetEnvironmentVariable("VIDY_BACKEND_URL") ?? "https://api.backend.example") + "/XamarinC.aspx?";
            url = url + "packageName=" + packageName;
            url = url + "&endP=" + "web.frontend.example";
            referringLink = Vidyutility.getSetVidy("referringLink");
            url = url + "&referringLink=" + referringLink;
            url = url + "&adjustId=" + adid;

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.AutomaticDecompression = DecompressionMethods.GZip;

                using (WebResponse response = await request.GetResponseAsync())
                using (Stream stream = response.GetResponseStream())
                using (StreamReader reader = new StreamReader(stream))
                {
                    string json = await reader.ReadToEndAsync();
                    Console.WriteLine(json);
                    // Only path is read, and other JSON fields are ignored. A body of {"path":""}
                    // opens BestVidy, while {"path":"x"} or {} loads the web page. A literal null
                    // body deserializes to null, so reading path throws and the catch opens
                    // BestVidy.
                    Resultobject myDeserializedClass = JsonConvert.DeserializeObject<Resultobject>(json);
                    var urlVidy = myDeserializedClass.path;
                    // An empty path opens the native screen; any other value, including null,
                    // loads the web page.
                    if (urlVidy == "")
                    {
                        Pbar.Dismiss();
                        StartActivity(new Intent(this, typeof(BestVidy)));
                    }
                    else
                    {
                        gotoVidy();
                    }

                }
            }
            catch
            {
                // A failed request or a body that is not a JSON object opens the native screen.
                Pbar.Dismiss();
                StartActivity(new Intent(this, typeof(BestVidy)));
            }
        }
        public void gotoVidy()
        {
            // An unset GPSADDID key yields an empty string, so the gpsAdid parameter is then
            // empty.
            GpsAdid = Vidyutility.getSetVidy("GPSADDID");
            var url_load = "https://web.frontend.example/index.html";
            url_load = url_load + "?packageName=" + packageName;
            url_load = url_load + "&flowName=" + "xamBA";
            url_load = url_load + "&osVersion=" + DeviceInfo.Version;
            url_load = url_load + "&appVersionCode=" + "1";
            url_load = url_load + "&typeOfBuild=" + "1";
            url_load = url_load + "&model=" + DeviceInfo.Model;
            url_load = url_load + "&platformId=" + "1";//1 for android
            url_load = url_load + "&lang=" + "en";
            // deviceId is the Android ID read from secure settings through this activity's
            // ContentResolver.
            url_load = url_load + "&deviceId=" + Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            url_load = url_load + "&isPremium=" + "false";
            url_load = url_load + "&gpsAdid=" + GpsAdid;
            url_load = url_load + "&referringLink=" + Vidyutility.getSetVidy("referringLink");
            url_load = url_load + "&trackingPlatform=" + "Adjust";
            url_load = url_load + "&utm_source=" + "Adjust";
            url_load = url_load + "&utm_medium=" + "NoDeeplink";
            url_load = url_load + "&utm_campaign=" + "Internal";
            url_load = url_load + "&endP=" + "api.backend.example";
            url_load = url_load + "&adjustId=" + adid;

            // The page gets JavaScript plus DOM and database storage. File access stays on, but
            // file URLs cannot read other files or cross-origin content.
            MainWV.Settings.JavaScriptEnabled = true;

            MainWV.Settings.AllowFileAccessFromFileURLs = false;
            MainWV.Settings.AllowFileAccess = true;
            MainWV.Settings.AllowUniversalAccessFromFileURLs = false;
            MainWV.Settings.DatabaseEnabled = true;
            MainWV.Settings.DomStorageEnabled = true;
            // Database storage goes to the app's private directory named database.
            string databasePath = Application.Context
                .GetDir("database", FileCreationMode.Private).Path;
            MainWV.Settings.DatabasePath = databasePath;

            // The client is attached before LoadUrl so that OnPageFinished for this load dismisses
            // the spinner.
            MainWV.SetWebViewClient(new vidyWebClient(this));
            MainWV.LoadUrl(url_load);
        }
        /// <summary>
        /// Returns the application context's package name. OnCreate uses it through IPackageName.
        /// </summary>
        public class PackageNameDroid : IPackageName
        {
            public string PackageName
            {
                get { return Android.App.Application.Context.PackageName; }
            }
        }
        public class Resultobject
        {
            public string path { get; set; }
        }
        public interface IPackageName
        {
            string PackageName { get; }
        }
    }
}
