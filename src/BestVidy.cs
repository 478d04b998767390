using Android.App;
using Android.OS;

namespace HomeVidy
{
    /// <summary>
    /// The native screen, opened when the backend answers with an empty path.
    /// </summary>
    [Activity(Label = "BestVidy")]
    public class BestVidy : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_best);
        }
    }
}
