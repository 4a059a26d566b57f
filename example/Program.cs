// The start: does the host's part that Unity and the game's scene did. It builds the scene objects
// no script creates, sets the device, runs the frame loop and turns typed commands into touches.
using System;
using System.Globalization;
using UnityEngine;

public static class Host
{
    // The scene: the main camera (Main, the wipe's curve, a child camera), the board's collider and Data.
    public static Main BuildScene(RuntimePlatform platform = RuntimePlatform.Android, int width = 768, int height = 1024, int? seed = null)
    {
        Engine.Reset();
        Application.platform = platform;
        Screen.width = width;
        Screen.height = height;
        if (seed.HasValue) UnityEngine.Random.seed = seed.Value;

        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        new GameObject("Child Camera").AddComponent<Camera>().transform.parent = camera.transform;
        Main main = camera.AddComponent<Main>();
        main.ChangeSceneCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

        GameObject board = new GameObject("BoardCollider") { tag = "BoardCollider" };
        board.AddComponent<BoxCollider>().size = new Vector3(11, 0, 11);

        new GameObject("Data").AddComponent<Data>();
        return main;
    }

    static int FramesFor(float seconds) => Math.Max(1, (int)Math.Round(seconds * (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60)));

    // Runs frames until that much of the game's time has passed.
    public static void Wait(float seconds)
    {
        for (float end = Time.time + seconds; Time.time < end - 1e-4f;) Engine.Frame();
    }

    // Where the finger is while it is down: until an Ended it stays there, held still, for the frames that follow.
    static Vector2 Finger => Input.GetTouch(0).position;

    static void Touch(TouchPhase phase, Vector2 at, int frames = 1)
    {
        for (int i = 0; i < frames; i++)
        {
            Input.Set(phase, at);
            Engine.Frame();
        }
        Input.Set(phase == TouchPhase.Ended ? null : TouchPhase.Stationary, at);
    }

    // Began; the finger stays down.
    public static void Down(float x, float y) => Touch(TouchPhase.Began, new Vector2(x, y));

    // Moved in steps over 0.3 s from where the finger is; it stays down.
    public static void Move(float x, float y)
    {
        Vector2 from = Finger, to = new Vector2(x, y);
        int steps = FramesFor(0.3f);
        for (int i = 1; i <= steps; i++) Touch(TouchPhase.Moved, from + (to - from) * ((float)i / steps));
    }

    // Ended where the finger is.
    public static void Up() => Touch(TouchPhase.Ended, Finger);

    // Began, held Stationary for 0.1 s, Ended.
    public static void Tap(float x, float y)
    {
        Down(x, y);
        Touch(TouchPhase.Stationary, Finger, FramesFor(0.1f));
        Up();
    }

    // Began, Moved in steps over 0.3 s, held for a frame, Ended.
    public static void Drag(float x1, float y1, float x2, float y2)
    {
        Down(x1, y1);
        Move(x2, y2);
        Touch(TouchPhase.Stationary, Finger);
        Up();
    }

    // Runs one command line; false when the app has left (pause or quit).
    public static bool Run(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return true;
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "tap": Tap(F(1), F(2)); break;
            case "drag": Drag(F(1), F(2), F(3), F(4)); break;
            case "down": Down(F(1), F(2)); break;
            case "move" when Input.touchCount == 1: Move(F(1), F(2)); break;
            case "up" when Input.touchCount == 1: Up(); break;
            case "wait": Wait(F(1)); break;
            case "show": Console.WriteLine(Engine.Show()); break;
            case "pause": Engine.Broadcast("OnApplicationPause", true); return false;
            case "quit": Engine.Broadcast("OnApplicationQuit"); return false;
            default: Console.WriteLine("commands: tap X Y | drag X1 Y1 X2 Y2 | down X Y | move X Y | up | wait SECONDS | show | pause | quit"); break;
        }
        return true;
    }

    public static void Main(string[] args)
    {
        RuntimePlatform platform = RuntimePlatform.Android;
        int width = 768, height = 1024;
        int? seed = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--iphone") platform = RuntimePlatform.IPhonePlayer;
            else if (args[i] == "--size") { string[] s = args[++i].Split('x'); width = int.Parse(s[0]); height = int.Parse(s[1]); }
            else if (args[i] == "--seed") seed = int.Parse(args[++i]);
        }
        BuildScene(platform, width, height, seed);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line.Trim());
            if (!Run(line)) return;
        }
        Run("quit");
    }
}
