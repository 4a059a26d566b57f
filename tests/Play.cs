// Drives the game as the start does: the scene example/ builds, taps and drags at screen positions,
// frames run by the engine's loop. Each test gets its own prefs file and seed and fresh static state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    static readonly List<(FieldInfo field, object value)> Statics = typeof(Main).Assembly.GetTypes()
        .Where(t => !t.IsGenericTypeDefinition)
        .Select(t => { RuntimeHelpers.RunClassConstructor(t.TypeHandle); return t; })
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => (f, f.GetValue(null))).ToList();

    protected const string Trees = "-4 4&4 -4";
    protected readonly StringWriter Printed = new StringWriter();
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), "seabattle-" + Guid.NewGuid());

    protected Play()
    {
        foreach ((FieldInfo field, object value) in Statics) field.SetValue(null, value);
        Directory.CreateDirectory(Folder);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Folder, "prefs.txt"));
        Environment.SetEnvironmentVariable("FB_PHOTOS", Folder);
        Engine.Out = Printed;
        Engine.Reset();
    }

    // An exception in the game's code, which the engine logs and goes on from, fails the test.
    public void Dispose() => Assert.DoesNotContain("exception:", Printed.ToString());

    protected static Main Main => Camera.main.GetComponent<Main>();
    protected static GameManage Manage => Main._GameManage;
    protected static Vector2 Ship => GameManage.WhiteShip.Position2D;
    protected static IEnumerable<Ship> Enemies => Manage.AllShip.Cast<Ship>().Skip(1);
    protected static string Screen => Engine.Show();

    // Starts the app (again) and waits for the menu.
    protected static void Start(RuntimePlatform platform = RuntimePlatform.Android, int seed = 1)
    {
        foreach ((FieldInfo field, object value) in Statics) field.SetValue(null, value);
        Host.BuildScene(platform, 768, 1024, seed);
        Host.Wait(2);
    }

    // The screen position of the first shown object with that name that is not fully transparent.
    protected static Vector2 Find(string name)
    {
        Match m = Regex.Match(Screen, "^" + Regex.Escape(name) + @" \((-?\d+),(-?\d+)\)(?! alpha 0$)(?! alpha 0 )", RegexOptions.Multiline);
        Assert.True(m.Success, name + " is not on screen:\n" + Screen);
        return new Vector2(float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value));
    }

    protected static void Tap(string name, float wait = 1.5f)
    {
        Vector2 p = Find(name);
        Host.Tap(p.x, p.y);
        Host.Wait(wait);
    }

    protected static Vector3 At(Vector2 cell) => Camera.main.WorldToScreenPoint(new Vector3(cell.x, 0, cell.y));

    protected static void TapCell(Vector2 cell, float wait = 1.5f)
    {
        Vector3 p = At(cell);
        Host.Tap(p.x, p.y);
        Host.Wait(wait);
    }

    protected static void Move(Vector2 direction)
    {
        Vector3 from = At(Ship), to = At(Ship + direction);
        Host.Drag(from.x, from.y, to.x, to.y);
        Host.Wait(1.5f);
    }

    protected static void Fire() => TapCell(Ship);

    // A saved game in Data.SaveData's format: "type x y dx dy" ships, "x y" trees and wrecks.
    protected static void Saved(string ships, string trees, string wrecks = "", int life = 5, int score = 0, int map = 0) =>
        PlayerPrefs.SetString("Data", string.Join("\n", ships, trees, wrecks, life, score, map, 0, 0));

    // Starts the app with that saved game and continues it from the menu.
    protected static void Continue(string ships, string trees, string wrecks = "", int life = 5, int score = 0, int map = 0)
    {
        Saved(ships, trees, wrecks, life, score, map);
        Start();
        Tap("Play", 1);
        Tap("Continue", 2);
    }

    protected static Ship ShipAt(Vector2 cell) => Enemies.FirstOrDefault(s => s.Position2D == cell);
}
