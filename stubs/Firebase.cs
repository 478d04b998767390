// Stand-in of Firebase instance ids (Firebase.Iid): a token made here, once per instance; nothing is sent.
namespace Firebase.Iid
{
    public class FirebaseInstanceIdService : Java.Lang.Object
    {
        public virtual void OnTokenRefresh() { }
    }

    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();
        public string Token { get; } = Guid.NewGuid().ToString("N");
    }
}
