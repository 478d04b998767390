/*
 * Stores and reads string values by key in the private shared-preferences file MyApp.
 * VidyComponent writes the deep link there, and vidyPage reads it back.
 */
using Android.App;
using Android.Content;
namespace HomeVidy
{
    public class Vidyutility
    {
        public static string getSetVidy(string key)
        {
            //saving and retrieving app level data
            var appData = Application.Context.GetSharedPreferences("MyApp", FileCreationMode.Private);
            var val = appData.GetString(key, null);
            // A missing key comes back as an empty string, so callers never get null.
            if (val == null) { return ""; }
            return val;
        }
        public static void savesetVidy(string key, string val)
        {
            // An empty value is dropped, so it cannot clear or overwrite a stored value. A
            // non-empty value removes the key first, then writes and commits synchronously.
            if (val != "")
            {
                DeletesetVidy(key);
                var appData = Application.Context.GetSharedPreferences("MyApp", FileCreationMode.Private);
                var editor = appData.Edit();
                editor.PutString(key, val);
                editor.Commit();
            }
        }
        public static void DeletesetVidy(string key)
        {
            var appData = Application.Context.GetSharedPreferences("MyApp", FileCreationMode.Private);
            var editor = appData.Edit();
            editor.Remove(key);
            editor.Commit();
        }
    }
}
