// The rules the game's play rests on: level recipes, bonuses, the save format, enemy moves, the cannon,
// the bonus life, the win screen's time, the chests, the direction a drag picks, blocked moves, undo.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Most tests Continue a saved game whose ships are joined by '&amp;', with the white ship first in
/// AllShip and Enemies being the rest in saved order, so GameManage methods take an enemy's index
/// counting from 1.
/// </summary>
public class RuleTests : Play
{
    /// <summary>
    /// The recipe is "D" plus the tree count, then each enemy type with its count in the order Y,
    /// R, B, Bl, G, leaving out types with none; map 3 gives two trees, four yellow and one red, so
    /// "D2 Y4 R1".
    /// </summary>
    [Theory]
    [InlineData(0, "D2 Y4")]
    [InlineData(3, "D2 Y4 R1")]
    [InlineData(4, "D2 Y4 Bl1")]
    [InlineData(6, "D2 Y4 B1")]
    [InlineData(7, "D6 Y8")]
    [InlineData(8, "D2 Y4 G1")]
    [InlineData(12, "D3 Y5 R2")]
    [InlineData(27, "D5 Y7 R1")]
    public void EachMapIsBuiltByItsRecipe(int map, string recipe)
    {
        Start();
        Tap("Play", 2);
        // Clears the game the Play tap started before loading the map under test.
        Manage.DestroyGame();
        Manage.LoadGame(map);
        // One frame lets the loaded objects appear in Screen, which the tree count reads.
        Engine.Frame();
        int trees = Screen.Split('\n').Count(l => l.StartsWith("Tree(Clone)"));
        string built = "D" + trees + string.Concat(new[] { "Y", "R", "B", "Bl", "G" }
            .Select(t => (t, n: Enemies.Count(s => s.Type == t))).Where(c => c.n > 0).Select(c => " " + c.t + c.n));
        Assert.Equal(recipe, built);
    }

    /// <summary>
    /// Map 10 at 10 seconds and 5 moves gives bonuses 22 and 28. Score must then equal 50, which
    /// holds only because the reset statics leave Score at zero.
    /// </summary>
    [Theory]
    [InlineData(10, 10, 5, 22, 28)]
    [InlineData(0, 25, 3, 0, 14)]
    [InlineData(8, 5, 60, 31, 0)]
    public void WinBonusesShrinkWithTimeAndMovesAndAreAdded(int map, int time, int moves, int timeBonus, int moveBonus)
    {
        GameManage.CurrentMap = map;
        GameManage.NumberOfMove = moves;
        Assert.Equal(new[] { timeBonus, moveBonus }, GameManage.GetBonusTimeScore(time, moves));
        Assert.Equal(timeBonus + moveBonus, GameManage.Score);
    }

    [Fact]
    public void TheSaveSkipsDeadShipsAndKeepsWrecksThroughARoundTrip()
    {
        // Marking the first and last enemies, both yellow, as dead leaves only W and R in the
        // saved ships field, which keeps a trailing '&'.
        Continue("W 0 0 1 0&Y 3 -3 1 0&R 3 3 -1 0&Y -3 3 1 0", Trees, "1 1", life: 4, score: 60, map: 2);
        Enemies.First().IsDie = true;
        Enemies.Last().IsDie = true;
        Manage.SaveAllData();
        string[] saved = Data.GetData().Split('\n');
        // Only the first six fields are compared; the two trailing fields Saved writes are not
        // checked.
        Assert.Equal(new[] { "W 0 0 1 0&R 3 3 -1 0&", Trees, "1 1", "4", "60", "2" }, saved.Take(6));
        Start();
        Tap("Play", 1);
        Tap("Continue", 2);
        Assert.Equal(new[] { "W(0.0, 0.0)", "R(3.0, 3.0)" }, Manage.AllShip.Cast<Ship>().Select(s => s.Type + s.Position2D));
        // The diagonal step onto (1,1) is refused because the wreck survived the round trip.
        Move(new Vector2(1, 1));
        Assert.Equal(Vector2.zero, Ship);
    }

    [Fact]
    public void ASaveWithOnlyTheBlackShipLeftGoesOnToTheNextMap()
    {
        // With only the black ship left, map 1 is skipped past to map 2, which the screen shows as
        // "LEVEL 3".
        Continue("W 0 0 1 0&Bl 3 3 1 0", Trees, map: 1);
        Assert.Equal(2, GameManage.CurrentMap);
        Assert.Contains("\"LEVEL 3\"", Screen);
        Assert.False(Manage.IsContinueGame);
    }

    [Fact]
    public void EachKindOfEnemyChoosesItsMove()
    {
        // Enemy indexes here are yellow (2,2) 1, red (3,1) 2, black (-5,0) 3, green (-1,3) 4, red
        // (-2,-2) 5.
        Continue("W 0 0 1 0&Y 2 2 1 0&R 3 1 -1 0&Bl -5 0 1 0&G -1 3 1 0&R -2 -2 1 0", "2 0&-4 1&-1 -1", "-4 -1");
        Assert.Equal(new Vector2(-1, -1), Manage.GetAIDirectionYellow(1, Ship));
        // The red ship at (3,1) goes by x; (2,0) has a tree and (2,2) the yellow ship.
        Assert.Equal(new[] { new Vector2(-1, 0) }, Manage.GetDirectionRed(2, Ship).Cast<Vector2>());
        Assert.Equal(new[] { GameManage.Up, GameManage.Down, GameManage.Right }, Manage.GetDirectionBlack(3, Ship).Cast<Vector2>());
        // Green drops (0,2), in the player's fire line.
        Assert.Equal(new[] { new Vector2(-1, -1), new Vector2(0, -1) }, Manage.GetAIDirectionGreen(4, Ship).Cast<Vector2>());
        // On the diagonal, with the diagonal cell blocked, the two straight steps.
        Assert.Equal(new[] { new Vector2(0, 1), new Vector2(1, 0) }, Manage.GetDirectionRed(5, Ship).Cast<Vector2>());
    }

    [Theory]
    [InlineData(4, "0 2", 0, 5, "Water", 0, 2, "Fire")]
    [InlineData(0, "4 4", 0, 3, "Water", 0, -3, "Water")]
    public void CannonsReachThreeCellsStoppingAtTreesAndShipsWaterOffTheBoard(int y, string trees, float x0, float y0, string cet0, float x1, float y1, string cet1)
    {
        // The ship heads along x, yet its two shots land on the y axis, one each side; with y = 0
        // both reach three cells and fall on water.
        Continue("W 0 " + y + " 1 0&Y 4 -4 1 0", trees);
        Fire();
        Assert.Equal(new[] { new Vector2(x0, y0), new Vector2(x1, y1) }, GameManage.WhiteShip.FirePosition);
        Assert.Equal(new[] { cet0, cet1 }, GameManage.WhiteShip.CET);
    }

    [Fact]
    public void AContinuedGameCountsItsNextBonusLifeFromTheSavedScore()
    {
        // A saved score of 4000 sets the next bonus life at 6000, so sinking the yellow at (0,2)
        // leaves life at 3.
        Continue("W 0 0 1 0&Y 0 2 1 0&Y 4 4 1 0", Trees, life: 3, score: 4000);
        Assert.Equal(6000, GameManage.BonusLifeScore);
        Fire();
        Assert.Equal(3, GameManage.CurrentLife);
    }

    [Theory]
    [InlineData(3725, "01:02:05")]
    [InlineData(59, "00:00:59")]
    [InlineData(360000, "100:00:00")]
    public void TheWinScreenShowsTheTimeAsHoursMinutesSeconds(int seconds, string shown)
    {
        Start();
        GameManage.TimeGame = seconds;
        // The time text is checked after UpdatePauseBG(0), which follows SetPauseBG; 3725 seconds
        // is 1 h 2 min 5 s, and hours go past 99 unwrapped.
        Main._Button.SetPauseBG(Main.State.Win, false);
        Main._Button.UpdatePauseBG(0);
        Assert.Contains("TIME: " + shown + " (Bonus 0)", Screen);
    }

    [Fact]
    public void TheThreeChestsHoldTheThreePrizesInARandomOrder()
    {
        HashSet<string> orders = new HashSet<string>();
        for (int seed = 1; seed <= 6; seed++)
        {
            // Start resets the statics each round, so Score and life begin fresh for every seed.
            Start(seed: seed);
            Main._Button.SetPauseBG(Main.State.Treasure, false);
            Assert.Equal(new[] { "100", "50", "Life" }, Main._Button.TreasureValue.OrderBy(v => v));
            orders.Add(string.Join(",", Main._Button.TreasureValue));
            int life = GameManage.CurrentLife;
            for (int chest = 0; chest < 3; chest++) Main._Button.SetTreasure(chest);
            Assert.Equal(300, GameManage.Score);
            Assert.Equal(life + 1, GameManage.CurrentLife);
        }
        // Six seeds must yield at least two different chest orders.
        Assert.True(orders.Count > 1);
    }

    [Theory]
    [InlineData(1, 0, 1, 0)]
    [InlineData(1, 1, 1, 1)]
    [InlineData(0, 1, 0, 1)]
    [InlineData(-1, 1, -1, 1)]
    [InlineData(-1, 0, -1, 0)]
    [InlineData(-1, -1, -1, -1)]
    [InlineData(0, -1, 0, -1)]
    [InlineData(1, -0.9f, 1, -1)]
    [InlineData(0.2f, 0.3f, 2, 2)]
    [InlineData(1.6f, 0, 100, 100)]
    public void ADragPicksTheDirectionByItsAngle(float dx, float dz, float x, float y)
    {
        Continue("W 0 0 1 0&Y 4 4 1 0", Trees);
        // A Began touch on the ship's cell, then a Moved touch, each followed by a frame, so
        // GetInput sees the start before the drag.
        Input.Set(TouchPhase.Began, At(Vector2.zero));
        Engine.Frame();
        Input.Set(TouchPhase.Moved, At(new Vector2(dx, dz)));
        Engine.Frame();
        Assert.Equal(new Vector2(x, y), GetInput.CurrentDirection);
    }

    /// <summary>
    /// Rows block the step to (1,0) with a tree, a yellow ship, a wreck, and from (5,0) send the
    /// ship to (6,0).
    /// </summary>
    [Theory]
    [InlineData("W 0 0 1 0&Y 4 4 1 0", "1 0&4 -4", "", 1, 0)]
    [InlineData("W 0 0 1 0&Y 1 0 1 0", Trees, "", 1, 0)]
    [InlineData("W 0 0 1 0&Y 4 4 1 0", Trees, "1 0", 1, 0)]
    [InlineData("W 5 0 1 0&Y -4 4 1 0", Trees, "", 1, 0)]
    public void AMoveOntoATreeAShipAWreckOrOffTheBoardIsRefused(string ships, string trees, string wrecks, float dx, float dz)
    {
        Continue(ships, trees, wrecks);
        Vector2 start = Ship;
        Move(new Vector2(dx, dz));
        Assert.Equal(start, Ship);
        Assert.Equal(0, GameManage.NumberOfMove);
        Assert.Equal(GameManage.GameSCR.PlayerTurn, GameManage.State);
    }

    [Fact]
    public void UndoRevivesOnlyShipsSunkInTheLastTurn()
    {
        // After undo the ship stands where the first move left it, and only one enemy remains with
        // score 80: ships sunk before the undone turn stay sunk.
        Continue("W 0 0 1 0&Y 3 1 -1 0&Y 3 -1 -1 0&Y -4 -3 1 0", Trees);
        Move(new Vector2(1, 0));
        Move(new Vector2(0, 1));
        Tap("Undo");
        Assert.Equal(new Vector2(1, 0), Ship);
        Assert.Single(Enemies);
        Assert.Equal(80, GameManage.Score);
    }
}
