// Stand-in for the Unity player's frame loop, driven by the start (example/): Start before the first
// Update, Update on enabled behaviours of active objects, invokes, coroutines, end-of-frame destroys;
// OnApplicationPause and OnApplicationQuit on request; and the renderer's stand-in, a listing of
// what the main camera shows. Reset clears the whole scene, for tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static Dictionary<Object, float> pendingDestroy = new Dictionary<Object, float>();
        static double clock;

        // Where the stand-ins print what a person can follow: sounds, music, URLs, logs, ads, posts.
        public static TextWriter Out = Console.Out;

        internal static void Print(string line) => Out.WriteLine(line);

        public static void Reset()
        {
            objects.Clear(); coroutines.Clear(); pendingDestroy.Clear();
            clock = 0; Time.time = 0; Time.deltaTime = 0;
            Application.targetFrameRate = -1;
            Input.Set(null, Vector2.zero);
            Resources.cache.Clear();
            PlayerPrefs.values = null;
            Social.reported.Clear();
            FB.Reset();
        }

        public static void Frame()
        {
            Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            clock += Time.deltaTime;
            Time.time = (float)clock;
            List<MonoBehaviour> live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
            foreach (MonoBehaviour b in live.Where(b => !b.started)) { b.started = true; b.Call("Start"); }
            foreach (MonoBehaviour b in live.Where(b => !b.destroyed)) b.Call("Update");
            foreach (MonoBehaviour b in live.Where(b => !b.destroyed))
                for (int i = 0; i < b.invokes.Count; i++)
                    if (b.invokes[i].next <= Time.time + 1e-4f)
                    {
                        (string m, float next, float rate) = b.invokes[i];
                        b.invokes[i] = (m, next + rate, rate);
                        b.Call(m);
                    }
            foreach (Coroutine c in coroutines.ToList())
                if (!c.atEndOfFrame && c.resumeAt <= Time.time + 1e-4f) Resume(c);
            foreach (Component c in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList()) c.Tick();
            foreach (Coroutine c in coroutines.Where(c => c.atEndOfFrame).ToList()) Resume(c);
            foreach (Object o in pendingDestroy.Where(p => p.Value <= Time.time + 1e-4f).Select(p => p.Key).ToList())
            {
                pendingDestroy.Remove(o);
                Kill(o);
            }
        }

        internal static void Resume(Coroutine c)
        {
            bool more = false;
            try { more = !c.owner.destroyed && c.routine.MoveNext(); }
            catch (Exception e) { Print("exception: " + e); }
            if (!more) { coroutines.Remove(c); return; }
            c.atEndOfFrame = c.routine.Current is WaitForEndOfFrame;
            c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time + Time.deltaTime / 2;
        }

        static void Kill(Object o)
        {
            o.destroyed = true;
            if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject g = (GameObject)o;
            g.transform.SetParent(null);
            foreach (Transform t in g.transform.children.ToList()) Kill(t.gameObject);
            foreach (Component k in g.components) k.destroyed = true;
            objects.Remove(g);
        }

        // Sends OnApplicationPause(paused) or OnApplicationQuit to every behaviour, as the device would.
        public static void Broadcast(string message, bool argument = true)
        {
            foreach (MonoBehaviour b in objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList()) b.Call(message, argument);
        }

        internal static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));

        // The renderer's stand-in: one line for each object the main camera shows this frame.
        public static string Show()
        {
            Camera cam = Camera.main;
            List<string> lines = new List<string>();
            foreach (GameObject g in objects.Where(g => g.activeInHierarchy))
            {
                Renderer r = g.GetComponent<Renderer>();
                if (r is null || !r.enabled) continue;
                MeshFilter f = g.GetComponent<MeshFilter>();
                Vector3 s = cam.WorldToScreenPoint(g.transform.TransformPoint(f?.mesh.bounds.center ?? Vector3.zero));
                if (s.x < 0 || s.x > Screen.width || s.y < 0 || s.y > Screen.height || s.z < cam.nearClipPlane || s.z > cam.farClipPlane) continue;
                string line = $"{g.name} ({s.x:0},{s.y:0})";
                Color[] colors = f?.mesh.colors;
                if (colors != null && colors.Length > 0 && colors[0].a < 1) line += $" alpha {colors[0].a:0.##}";
                TextMesh t = g.GetComponent<TextMesh>();
                if (t != null) line += " \"" + t.text?.Replace("\n", "\\n") + "\"";
                lines.Add(line);
            }
            return string.Join("\n", lines);
        }
    }
}
