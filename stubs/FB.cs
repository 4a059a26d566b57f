// Stand-in for the Facebook SDK: a plain stand-in for a sign-in service. Login succeeds as the user
// FB_USER names (default "Player"); a GET of the user's name answers it; a POST of me/photos saves
// the image and message in the folder FB_PHOTOS names (default fb-posts) and prints where.
using System;
using System.IO;
using Facebook;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { GET, POST }
}

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public string Text, Error;
}

public static class FB
{
    static bool initialized;
    static int posts;
    public static bool IsLoggedIn { get; private set; }

    internal static void Reset() { initialized = IsLoggedIn = false; posts = 0; }

    public static void Init() => initialized = true;

    public static void Login(string scope, FacebookDelegate callback)
    {
        IsLoggedIn = initialized;
        callback?.Invoke(IsLoggedIn ? new FBResult { Text = "{\"granted\":\"" + scope + "\"}" } : new FBResult { Error = "not initialised" });
    }

    public static void Logout() => IsLoggedIn = false;

    public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm form = null)
    {
        FBResult result = new FBResult();
        if (!IsLoggedIn) result.Error = "not logged in";
        else if (method == HttpMethod.GET && query.StartsWith("me?fields=name"))
            result.Text = "{\"name\":\"" + (Environment.GetEnvironmentVariable("FB_USER") ?? "Player") + "\"}";
        else if (method == HttpMethod.POST && query == "me/photos" && form != null)
        {
            string dir = Environment.GetEnvironmentVariable("FB_PHOTOS") ?? "fb-posts";
            Directory.CreateDirectory(dir);
            string path = Path.GetFullPath(Path.Combine(dir, "photo" + ++posts));
            foreach (var file in form.files.Values) File.WriteAllBytes(path + Path.GetExtension(file.fileName), file.data);
            File.WriteAllText(path + ".txt", form.fields.TryGetValue("message", out string m) ? m : string.Empty);
            Engine.Print("facebook: posted " + path + ".png with " + path + ".txt");
            result.Text = "{\"id\":\"" + posts + "\"}";
        }
        else result.Error = "unknown request " + method + " " + query;
        callback?.Invoke(result);
    }
}
