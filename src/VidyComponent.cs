using Android.App;
using Android.OS;
using Android.Content;
using Com.Adjust.Sdk;
using System;
using System.Net;

namespace HomeVidy
{
    /// <summary>
    /// Registered as the process Application class, so OnCreate runs once per process before any
    /// activity.
    /// </summary>
    [Application(AllowBackup = true)]
    public class VidyComponent
        : Application, IOnAttributionChangedListener, IOnSessionTrackingFailedListener,
            IOnSessionTrackingSucceededListener, IOnEventTrackingFailedListener,
            IOnEventTrackingSucceededListener, IOnDeeplinkResponseListener
    {
        /// <summary>
        /// Required by Xamarin.Android so the runtime can wrap the Java-side Application instance;
        /// do not remove.
        /// </summary>
        public VidyComponent(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override void OnCreate()
        {
            // Base setup must run before Adjust is configured with this context.
            base.OnCreate();

            // Set up Adjust in onCreate.
            AdjustConfig config = new AdjustConfig(this, "YOUR_ADJUST_APP_TOKEN", "production");
            config.SetLogLevel(LogLevel.Verbose);
            // Lets the SDK keep sending tracking data while the app is in the background.
            config.SetSendInBackground(true);

            // Fill in all configuration callbacks and options here.
            config.SetOnAttributionChangedListener(this);
            // This object handles every Adjust callback, so each listener registration points back
            // to itself.
            config.SetOnSessionTrackingFailedListener(this);
            config.SetOnSessionTrackingSucceededListener(this);
            config.SetOnEventTrackingFailedListener(this);
            config.SetOnEventTrackingSucceededListener(this);
            config.SetOnDeeplinkResponseListener(this);

            // Call onCreate method of Adjust with the given configuration.
            Adjust.OnCreate(config);

            // In order to get session callbacks, register the activity lifecycle callbacks.
            this.RegisterActivityLifecycleCallbacks(new ActivityLifecycleCallbacks());
        }

        /// <summary>
        /// Only pause and resume are forwarded; Adjust uses them to start and end sessions.
        /// </summary>
        private class ActivityLifecycleCallbacks : Java.Lang.Object, Android.App.Application.IActivityLifecycleCallbacks
        {
            public void OnActivityPaused(Android.App.Activity activity)
            {
                Adjust.OnPause();
            }

            public void OnActivityResumed(Android.App.Activity activity)
            {
                Adjust.OnResume();
            }

            // Methods not relevant for Adjust integration.
            public void OnActivityCreated(Android.App.Activity activity, Bundle savedInstanceState) { }
            public void OnActivityDestroyed(Android.App.Activity activity) { }
            public void OnActivitySaveInstanceState(Android.App.Activity activity, Bundle outState) { }
            public void OnActivityStarted(Android.App.Activity activity) { }
            public void OnActivityStopped(Android.App.Activity activity) { }
        }

        // Attribution changed callback function.
        public void OnAttributionChanged(AdjustAttribution attribution)
        {
        }

        // Session tracking failure callback function.
        public void OnFinishedSessionTrackingFailed(AdjustSessionFailure sessionFailure)
        {
        }

        // Session tracking success callback function.
        public void OnFinishedSessionTrackingSucceeded(AdjustSessionSuccess sessionSuccess)
        {
        }

        // Event tracking failure callback function.
        public void OnFinishedEventTrackingFailed(AdjustEventFailure eventFailure)
        {
        }

        // Event tracking success callback function.
        public void OnFinishedEventTrackingSucceeded(AdjustEventSuccess eventSuccess)
        {
        }

        // Deferred deep link callback function.
        public bool LaunchReceivedDeeplink(Android.Net.Uri deeplink)
        {
            // The link is stored URL-encoded so it can be appended unchanged as a query value
            // later; an empty result is never stored because savesetVidy skips empty strings.
            Vidyutility.savesetVidy("referringLink", WebUtility.UrlEncode(deeplink.ToString()));
            // If true, the SDK launches the URI as usual.
            return false;
        }
    }
}
