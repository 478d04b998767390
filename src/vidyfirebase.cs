/*
 * Service that hands each refreshed Firebase instance-id token to Adjust as the push token, so
 * Adjust always holds the device's current token.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Com.Adjust.Sdk;
using Firebase.Iid;

namespace HomeVidy
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT", "com.google.firebase.MESSAGING_EVENT" })]
    public class vidyfirebase : FirebaseInstanceIdService
    {
        const string TAG = "firebaseIdServises";
        public override void OnTokenRefresh()
        {
            Adjust.SetPushToken(FirebaseInstanceId.Instance.Token);
        }
    }
}
