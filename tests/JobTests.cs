// One short test for each thing a player does in the game, driven through the start as a player would.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each fact checks the game through its Screen listing and the Printed log. These hold lines such
/// as "sound: ..." and "music on: ..." from the AudioSource stub, and "leaderboard ..." from the
/// Social stub.
/// </summary>
public class JobTests : Play
{
    [Fact]
    public void StartFillsTheLoadingBarInTenStepsThenFadesInTheMenu()
    {
        Host.BuildScene(seed: 1);
        var fills = new System.Collections.Generic.HashSet<string>();
        // Frames run until the state leaves None, and the last Loading line is kept each frame.
        // Eleven distinct lines means the empty bar plus its ten fill steps.
        for (Engine.Frame(); Main.SCR == Main.State.None; Engine.Frame()) fills.Add(Screen.Split('\n').Last(l => l.StartsWith("Loading")));
        Assert.Equal(11, fills.Count);
        Assert.Equal(Main.State.ChangeHalf, Main.SCR);
        Host.Wait(1);
        Assert.Equal(Main.State.Menu, Main.SCR);
        // Alpha 0 shows the loading image has faded out once the menu is up.
        Assert.Contains("Loading (384,92) alpha 0", Screen);
        Assert.Matches(@"(?m)^Play \(384,122\)$", Screen);
        Assert.Contains("music on: MusicBG", Printed.ToString());
        Assert.Contains("sound: Welcome", Printed.ToString());
    }

    [Fact]
    public void PlayWithNoSavedGameBuildsLevelOne()
    {
        Start();
        Tap("Play", 0.3f);
        // The back-reference \1 requires the level caption to share its x position with the
        // scene-change image, both at y 512.
        Assert.Matches(@"ChangeSceneImage \((\d+),512\)\nText\(Clone\) \(\1,512\) ""LEVEL 1""", Screen);
        Host.Wait(1.5f);
        Assert.Equal(Main.State.Game, Main.SCR);
        Assert.Equal(Vector2.zero, Ship);
        Assert.Equal(4, Enemies.Count(s => s.Type == "Y"));
        // No enemy starts inside the five-by-five square around the ship's starting cell. Each is
        // more than two cells from it in x or in y.
        Assert.All(Enemies, s => Assert.True(Mathf.Abs(s.Position2D.x) > 2 || Mathf.Abs(s.Position2D.y) > 2));
        Assert.Equal(2, Screen.Split('\n').Count(l => l.StartsWith("Tree(Clone)")));
        foreach (var (helix, cell) in new[] { ("Helix0", new Vector2(5, 5)), ("Helix1", new Vector2(-5, 5)), ("Helix2", new Vector2(-5, -5)), ("Helix3", new Vector2(5, -5)) })
            Assert.Equal(At(cell).x, Find(helix).x, 0);
        Assert.Contains("\"SCORE 0\"", Screen);
        Assert.Contains("\"LEVEL 1\"", Screen);
        // The ship starts with five lives, shown as "x5". The later tests that expect 4 after one
        // loss count down from this.
        Assert.Contains("\"x5\"", Screen);
    }

    [Fact]
    public void DragMovesTheShipThenEnemiesMoveAndCollide()
    {
        // The black ship in the corner has no open neighbour, so it stays.
        Continue("W 0 0 1 0&Y 3 1 -1 0&Y 3 -1 -1 0&Y -4 -2 1 0&Bl -5 -4 1 0", Trees, "-4 -5&-4 -4&-4 -3&-5 -3");
        Vector3 from = At(Ship), to = At(new Vector2(1, 0));
        Host.Down(from.x, from.y);
        Host.Move(to.x, to.y);
        // Dragging shows four Arrow objects before the finger is lifted.
        Assert.Equal(4, Screen.Split('\n').Count(l => l.StartsWith("Arrow")));
        Host.Up();
        Host.Wait(1.5f);
        Assert.Equal(new Vector2(1, 0), Ship);
        // The Y ships from (3,1) and (3,-1) are gone. The one from (-4,-2) is left, one cell
        // nearer the ship at (-3,-1).
        Assert.Equal(new Vector2(-3, -1), Enemies.Single(s => s.Type == "Y").Position2D);
        Assert.Equal(new Vector2(-5, -4), Enemies.Single(s => s.Type == "Bl").Position2D);
        // The Danger object stands at (2,0), where the two removed Y ships were heading.
        Assert.Contains("Danger(Clone) (" + At(new Vector2(2, 0)).x.ToString("0"), Screen);
        Assert.Equal(80, GameManage.Score);
    }

    [Fact]
    public void FireSinksShipsOnBothSidesAndBlueFiresBack()
    {
        Continue("W 0 0 1 0&Y 0 2 1 0&R 0 -3 1 0&B 3 1 -1 0", "2 0&2 1");
        Fire();
        // Firing adds three amounts to a score that starts at 0. Of the three enemies around the
        // ship, one is left, standing at (2,2).
        Assert.Equal(30 + 50 + 20, GameManage.Score);
        Assert.Equal(new Vector2(2, 2), Enemies.Single().Position2D);
        Assert.Equal(4, GameManage.CurrentLife);
        // The shot back costs a life (5 to 4) and moves the ship off its starting cell.
        Assert.NotEqual(Vector2.zero, Ship);
    }

    [Fact]
    public void WhirlpoolSendsTheShipToASafeCell()
    {
        Continue("W 4 4 1 0&Y -4 -2 1 0", Trees);
        Move(new Vector2(1, 1));
        // Moving (1,1) from (4,4) would end on (5,5), the cell of Helix0 in the level-one test.
        // The ship is sent elsewhere instead, and the Helix1 sound plays.
        Assert.NotEqual(new Vector2(5, 5), Ship);
        Assert.Contains("sound: Helix1", Printed.ToString());
        // The new cell is at least three cells from the Y ship at (-4,-2) in x or in y.
        Assert.True(Mathf.Abs(Ship.x - -4) >= 3 || Mathf.Abs(Ship.y - -2) >= 3);
        // The respawn, when only the top row and the right column are safe.
        Continue("W 0 0 1 0&Y 1 1 1 0&Y -4 -4 1 0&Y -4 3 1 0&Y 3 -4 1 0&Y 3 3 1 0", Trees);
        Fire();
        // With Y ships at (-4,-4), (-4,3), (3,-4) and (3,3), only cells with x 5 or y 5 are far
        // enough from all of them.
        Assert.True(Ship.x == 5 || Ship.y == 5);
    }

    [Fact]
    public void LosingTheLastLifeShowsGameOverAndSavesTheBestScore()
    {
        Continue("W 0 0 1 0&Y 1 1 1 0", Trees, life: 1, score: 100);
        Fire();
        Assert.Equal(Main.State.Lose, Main.SCR);
        // Firing next to the Y at (1,1) adds 30 and costs the last life, so 100 becomes 130.
        // LoseGame relies on the same +30.
        Assert.Contains("\"GAME OVER \\n\\nMAXIMUM LEVEL : 1\\nNEW BEST SCORE : 130\"", Screen);
        Assert.Equal(130, PlayerPrefs.GetInt("BestScore"));
        // The Social stub prints this line when the new best is reported to the BestScore board.
        Assert.Contains("leaderboard BestScore: reported 130", Printed.ToString());
    }

    [Fact]
    public void WinningShowsMovesAndTimeThenQuitSavesTheNextLevel()
    {
        Continue("W 0 0 1 0&Y 0 2 1 0&Bl -4 -4 1 0", Trees);
        Fire();
        Assert.Equal(Main.State.Win, Main.SCR);
        // One move and two seconds each give a bonus of 18 here.
        Assert.Contains("LEVEL 1 COMPLETE\\nMOVE: 1 (Bonus 18)\\nTIME: 00:00:02 (Bonus 18)", Screen);
        Tap("Quit", 2);
        Assert.Equal(Main.State.Menu, Main.SCR);
        Tap("Play", 1);
        Tap("Continue", 2);
        Assert.Contains("\"LEVEL 2\"", Screen);
        // The caption reads LEVEL 2 while CurrentMap is 1, so the caption shows the map index plus
        // one. Map 8 in the next test likewise leads to LEVEL 10 after Next.
        Assert.Equal(1, GameManage.CurrentMap);
    }

    [Fact]
    public void AfterTheNinthLevelAChestGivesAPrizeThenNextPlaysOn()
    {
        Continue("W 0 0 1 0&Y 0 2 1 0", Trees, life: 3, map: 8);
        Tap("Continue");
        Fire();
        Assert.Equal(Main.State.Treasure, Main.SCR);
        // The regex counts the chest lines T0, T1 and T2 by a T, one digit and a space.
        Assert.Equal(3, Screen.Split('\n').Count(l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^T\d ")));
        int score = GameManage.Score, life = GameManage.CurrentLife;
        string prize = Main._Button.TreasureValue[1];
        Tap("T1", 0.1f);
        // The score rises by twice the prize shown: 50 gives 100, 100 gives 200. A Life prize adds
        // one life and no score.
        Assert.Equal(prize == "50" ? 100 : prize == "100" ? 200 : 0, GameManage.Score - score);
        Assert.Equal(prize == "Life" ? 1 : 0, GameManage.CurrentLife - life);
        Host.Wait(3);
        Assert.Equal(Main.State.Win, Main.SCR);
        Tap("Next", 2);
        Assert.Contains("\"LEVEL 10\"", Screen);
    }

    [Fact]
    public void UndoRestoresTheBoardScoreAndLives()
    {
        Continue("W 0 0 1 0&Y 3 1 -1 0&Y 3 -1 -1 0&Y 1 1 -1 0&Y -4 -2 1 0", Trees, life: 2, score: 1900);
        Move(new Vector2(1, 0));
        // The move adds 130, taking 1900 past 2000. Yet the lives stay at 2, unlike the 1970 case
        // below, where passing 2000 adds one.
        Assert.Equal(2030, GameManage.Score);
        Assert.Equal(2, GameManage.CurrentLife);
        Tap("Undo");
        Assert.Equal(1900, GameManage.Score);
        Assert.Equal(2, GameManage.CurrentLife);
        Assert.Equal(Vector2.zero, Ship);
        // Sorting by descending x, then descending y, gives a fixed order to compare against:
        // (3,1), (3,-1), (1,1), (-4,-2).
        Assert.Equal(new[] { new Vector2(3, 1), new Vector2(3, -1), new Vector2(1, 1), new Vector2(-4, -2) }, Enemies.Select(s => s.Position2D).OrderBy(p => -p.x).ThenBy(p => -p.y));
        Assert.DoesNotContain("Danger(Clone)", Screen);
        Move(new Vector2(1, 0));
        // Replaying the same move after the undo leaves the lives at 2 again. So undo restored the
        // state without giving or taking a life.
        Assert.Equal(2, GameManage.CurrentLife);
    }

    [Fact]
    public void HomeAsksToQuitNoResumesYesSavesAndLeaves()
    {
        Continue("W 0 0 1 0&Y 3 3 1 0", Trees);
        Tap("Home");
        Assert.Contains("\"DO YOU WANT TO QUIT THE GAME ?\"", Screen);
        Tap("No");
        Assert.Equal(Main.State.Game, Main.SCR);
        Move(new Vector2(-1, 0));
        Tap("Home");
        Tap("Yes", 2);
        Assert.Equal(Main.State.Menu, Main.SCR);
        // After the move of (-1,0) the saved W entry reads -1 0 -1 0. Both its cell and its last
        // two numbers follow the move.
        Assert.StartsWith("W -1 0 -1 0&Y 2 2", Data.GetData());
    }

    [Fact]
    public void PlayWithASavedGameOffersContinueNewGameAndBack()
    {
        Saved("W 0 0 1 0&Y 3 3 1 0", Trees, score: 70);
        Start();
        Tap("Play", 1);
        Tap("BackMenu", 1);
        Assert.Equal(Main.State.Menu, Main.SCR);
        Tap("Play", 1);
        Tap("NewGame", 1);
        Assert.Contains("\"START NEW GAME\\nOLD DATA WILL BE LOST ?\"", Screen);
        Tap("No", 1);
        Assert.Equal(Main.State.Choose, Main.SCR);
        Tap("NewGame", 1);
        Tap("Yes", 2);
        Assert.Equal(Main.State.Game, Main.SCR);
        Assert.Equal(0, GameManage.Score);
        // A new game again has four enemies, as level one did in the no-saved-game test.
        Assert.Equal(4, Enemies.Count());
    }

    static void LoseGame(int score = 40)
    {
        Continue("W 0 0 1 0&Y 1 1 1 0", Trees, life: 1, score: score);
        Fire();
        Assert.Equal(Main.State.Lose, Main.SCR);
    }

    [Fact]
    public void GameOverTryAgainHomeAndShare()
    {
        LoseGame();
        Tap("Try", 2);
        Assert.Equal(Main.State.Game, Main.SCR);
        Assert.Equal(0, GameManage.Score);
        LoseGame();
        Tap("Home", 2);
        Assert.Equal(Main.State.Menu, Main.SCR);
        // Going home from Game Over leaves no saved game to continue.
        Assert.False(Data.IsOldData());
        LoseGame(score: 500);
        Tap("Share");
        Assert.True(FB.IsLoggedIn);
        Assert.Equal(Main.State.Lose, Main.SCR);
        Tap("Share", 2);
        Assert.Equal(Main.State.Menu, Main.SCR);
        // 500 plus the 30 from the fatal shot gives the 530 in the shared text.
        Assert.Equal("I scored 530 points and reached level 1!", File.ReadAllText(Path.Combine(Folder, "photo1.txt")));
        // The photo starts with the four PNG signature bytes that Texture2D.EncodeToPNG writes
        // first.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(Path.Combine(Folder, "photo1.png")).Take(4));
    }

    [Fact]
    public void TutorialPlaysItsElevenStepsThenPlayStartsAGame()
    {
        Start();
        Tap("Tutorial", 2);
        Tap("Home", 2);
        Assert.Equal(Main.State.Menu, Main.SCR);
        Tap("Tutorial", 2);
        string[] texts = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources/Data/Tutorial.txt")).Split('&');
        // The tutorial file holds eleven texts separated by &, and all of them differ, so each
        // step can be told apart on screen.
        Assert.Equal(11, texts.Distinct().Count());
        for (int i = 0; i < 11; i++)
        {
            // Screen shows line breaks as the escape \n inside quotes, so each text's newlines are
            // replaced before the search. Next is tapped ten times to reach all eleven texts.
            Assert.Contains("\"" + texts[i].Replace("\n", "\\n") + "\"", Screen);
            if (i < 10) Tap("Next", 2);
        }
        Tap("Play", 2);
        Assert.Equal(Main.State.Game, Main.SCR);
        Assert.Contains("\"LEVEL 1\"", Screen);
    }

    [Fact]
    public void MusicButtonTurnsSoundOffAndTheSettingSurvivesARestart()
    {
        Start();
        Tap("Music");
        Assert.Contains("music off: MusicBG", Printed.ToString());
        Start();
        // The music setting is read back from PlayerPrefs, which the stub keeps in a file between
        // starts.
        Assert.False(Music.IsMusic);
        // The log is cleared so only the Play tap's output is checked. With music off, that tap
        // prints no sound line.
        Printed.GetStringBuilder().Clear();
        Tap("Play");
        Assert.DoesNotContain("sound:", Printed.ToString());
        Start();
        Tap("Music");
        Assert.True(Music.IsMusic);
        // Turning music back on stores 1 under the Music key.
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
    }

    [Fact]
    public void WarningBoardsWarnContinueAndCanBeTurnedOff()
    {
        Continue("W 0 0 1 0&Bl 3 3 1 0&Y -3 3 1 0", Trees, map: 4);
        // Map 4 opens on the warning board about the black ship, not straight into play.
        Assert.Equal(Main.State.Warning, Main.SCR);
        Assert.Contains("Beware the black ghost pirate!", Screen);
        Tap("Home");
        Assert.Equal(Main.State.Pause, Main.SCR);
        Tap("No");
        Tap("Continue");
        Assert.Equal(Main.State.Game, Main.SCR);
        Tap("Warning");
        Assert.False(Button.IsWarningBoard);
        Tap("Home");
        Tap("Yes", 2);
        Tap("Play", 1);
        Tap("Continue", 2);
        Assert.Equal(Main.State.Game, Main.SCR);
        // With the board turned off, continuing the saved game skips the warning.
        Assert.DoesNotContain("Beware", Screen);
    }

    [Fact]
    public void FacebookScreenLogsInAndOutOpensThePageAndGoesBack()
    {
        Start();
        Tap("Face", 1);
        Assert.Contains("\"YOU ARE NOT LOGGED IN\"", Screen);
        Printed.GetStringBuilder().Clear();
        // A tap at (200,512) on the Facebook screen hits no button, so no click sound is printed.
        Host.Tap(200, 512);
        Assert.DoesNotContain("sound: click", Printed.ToString());
        Tap("Log", 0.5f);
        Assert.Contains("\"PLAYER\"", Screen);
        Tap("Log", 0.5f);
        Assert.Contains("\"YOU ARE NOT LOGGED IN\"", Screen);
        Tap("Web", 0.5f);
        Assert.Contains("open url: https://page.example/battle-game", Printed.ToString());
        Tap("Back", 1);
        Assert.Equal(Main.State.Menu, Main.SCR);
    }

    [Fact]
    public void TipsOpensTheVideoPage()
    {
        Continue("W 0 0 1 0&Y 3 3 1 0", Trees);
        Tap("Tips");
        Assert.Contains("open url: https://video.example/tips", Printed.ToString());
    }

    [Fact]
    public void GameCenterButtonShowsTheLeaderboardOnIPhone()
    {
        PlayerPrefs.SetInt("BestScore", 250);
        Start(RuntimePlatform.IPhonePlayer);
        Tap("GC");
        // The Social stub's leaderboard line shows the best reported score. The 250 got there
        // because the saved best is reported at start, as the last test shows.
        Assert.Contains("leaderboard BestScore (AllTime): best 250", Printed.ToString());
    }

    [Fact]
    public void PausingTheAppSavesTheGameAndContinueRestoresIt()
    {
        Start();
        Tap("Play", 2);
        Move(new Vector2(0, 1));
        var board = Manage.AllShip.Cast<Ship>().Select(s => s.Type + s.Position2D).ToList();
        Host.Run("pause");
        // The pause saves the game, and the restart then finds it under Continue.
        Start();
        Tap("Play", 1);
        Tap("Continue", 2);
        Assert.Equal(board, Manage.AllShip.Cast<Ship>().Select(s => s.Type + s.Position2D));
    }

    [Fact]
    public void AnAdShowsWhenMapFourBegins()
    {
        Continue("W 0 0 1 0&Y 0 2 1 0", Trees, map: 2);
        Fire();
        Tap("Next", 2);
        // Finishing map 2 and tapping Next shows no ad. The ad appears only with the second
        // Continue, when CurrentMap is 4.
        Assert.DoesNotContain("ad shown", Printed.ToString());
        Continue("W 0 0 1 0", Trees, map: 3);
        Assert.Contains("ad shown", Printed.ToString());
        Assert.Equal(4, GameManage.CurrentMap);
    }

    [Fact]
    public void PassingTwoThousandPointsGivesALife()
    {
        Continue("W 0 0 1 0&Y 0 2 1 0&Y 4 4 1 0", Trees, life: 3, score: 1970);
        Fire();
        Assert.Equal(4, GameManage.CurrentLife);
        // 1970 plus the 30 from the shot reaches 2000. The life count goes from 3 to 4, and the
        // lives label reads "x4".
        Assert.Contains("\"x4\"", Screen);
    }

    [Fact]
    public void IdleVoicePlaysEveryTenSecondsWithoutATouch()
    {
        Continue("W 0 0 1 0&Y 4 4 1 0", Trees);
        Host.Wait(6);
        TapCell(new Vector2(-2, 0), 6);
        // Touching the board restarts the idle count, so Sleepy has not played yet. It plays only
        // after the further 4.1 seconds without a touch.
        Assert.DoesNotContain("sound: Sleepy", Printed.ToString());
        Host.Wait(4.1f);
        Assert.Contains("sound: Sleepy", Printed.ToString());
    }

    [Fact]
    public void BestScoreIsReportedAtStart()
    {
        PlayerPrefs.SetInt("BestScore", 900);
        Start();
        // The saved best score is sent to the BestScore board during start-up, with no game
        // played.
        Assert.Contains("leaderboard BestScore: reported 900", Printed.ToString());
    }
}
