// Stand-in of the Adjust SDK (Com.Adjust.Sdk): sessions, adid, attribution and the deferred deep link (from the
// environment variable ADJUST_DEFERRED_DEEPLINK) are made here; nothing is sent. Each OnCreate is a new install;
// no events are tracked and no session fails, so those listeners are never called.
using Android.Content;

namespace Com.Adjust.Sdk
{
    public enum LogLevel { Verbose, Info }

    public interface IOnAttributionChangedListener { void OnAttributionChanged(AdjustAttribution attribution); }
    public interface IOnSessionTrackingFailedListener { void OnFinishedSessionTrackingFailed(AdjustSessionFailure sessionFailure); }
    public interface IOnSessionTrackingSucceededListener { void OnFinishedSessionTrackingSucceeded(AdjustSessionSuccess sessionSuccess); }
    public interface IOnEventTrackingFailedListener { void OnFinishedEventTrackingFailed(AdjustEventFailure eventFailure); }
    public interface IOnEventTrackingSucceededListener { void OnFinishedEventTrackingSucceeded(AdjustEventSuccess eventSuccess); }
    public interface IOnDeeplinkResponseListener { bool LaunchReceivedDeeplink(Android.Net.Uri deeplink); }

    public class AdjustAttribution { }
    public class AdjustSessionFailure { }
    public class AdjustSessionSuccess { }
    public class AdjustEventFailure { }
    public class AdjustEventSuccess { }

    public class AdjustConfig(Context context, string appToken, string environment)
    {
        internal LogLevel logLevel = LogLevel.Info;
        internal IOnAttributionChangedListener attribution;
        internal IOnSessionTrackingSucceededListener sessionSucceeded;
        internal IOnDeeplinkResponseListener deeplink;
        public void SetLogLevel(LogLevel level) => logLevel = level;
        /// <summary>
        /// The flag is ignored in this stub, unlike Adjust, where it lets tracking requests be sent
        /// while the app is in the background.
        /// </summary>
        public void SetSendInBackground(bool sendInBackground) { }
        public void SetOnAttributionChangedListener(IOnAttributionChangedListener listener) => attribution = listener;
        /// <summary>
        /// This setter and the two event setters drop their listener in this stub, so no failure or
        /// event result ever reaches it; Adjust keeps and calls them.
        /// </summary>
        public void SetOnSessionTrackingFailedListener(IOnSessionTrackingFailedListener listener) { }
        public void SetOnSessionTrackingSucceededListener(IOnSessionTrackingSucceededListener listener) => sessionSucceeded = listener;
        public void SetOnEventTrackingFailedListener(IOnEventTrackingFailedListener listener) { }
        public void SetOnEventTrackingSucceededListener(IOnEventTrackingSucceededListener listener) { }
        public void SetOnDeeplinkResponseListener(IOnDeeplinkResponseListener listener) => deeplink = listener;
    }

    public static class Adjust
    {
        static AdjustConfig config;
        public static string Adid { get; private set; }
        public static string PushToken { get; private set; }

        static void Log(string step)
        {
            if (config?.logLevel == LogLevel.Verbose) Console.WriteLine("Adjust: " + step);
        }

        public static void OnCreate(AdjustConfig adjustConfig)
        {
            config = adjustConfig;
            Adid = null;
            Log("created");
        }

        // The first session gives the device its adid, its attribution and any deferred deep link.
        public static void OnResume()
        {
            Log("session started");
            if (Adid == null)
            {
                // The adid is made locally in this stub, unlike Adjust, whose servers assign it.
                Adid = Guid.NewGuid().ToString("N");
                Log("adid " + Adid);
                config.attribution?.OnAttributionChanged(new AdjustAttribution());
                var link = Environment.GetEnvironmentVariable("ADJUST_DEFERRED_DEEPLINK");
                if (!string.IsNullOrEmpty(link))
                {
                    Log("deferred deep link " + link);
                    config.deeplink?.LaunchReceivedDeeplink(Android.Net.Uri.Parse(link));
                }
            }
            config.sessionSucceeded?.OnFinishedSessionTrackingSucceeded(new AdjustSessionSuccess());
        }

        public static void OnPause() => Log("session ended");

        public static void SetPushToken(string token)
        {
            PushToken = token;
            Log("push token " + token);
        }
    }
}
