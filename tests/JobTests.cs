using System.Linq;
using UnityEngine;
using Xunit;

// ########################################################################
// One test a job of shared/DESIGN.md's list, played through the start's keys and frames
public class JobTests
{
    /// <summary>
    /// Rows go down to negative y: '@' at row 1, column 1 is tile (1, -1).
    /// </summary>
    private static readonly string ROOM = "#######\n#@....#\n#.....#\n#######";

    private static Vector3Int Tile(int x, int y)
    {
        return new Vector3Int(x, y, 0);
    }

    [Fact]
    public void OpeningPausesTypesDialogsThatKClosesFadesInThenGivesControl()
    {
        Game.Start(ROOM);
        // Holding "d" for 479 frames moves nothing, because the opening pause holds the player.
        Program.Play("d", 479);
        Assert.Equal(Tile(1, -1), GameUtils.GetPlayerController().GetCurrentTileCoordinates());
        Assert.Equal("", Game.Dialog());

        Program.Play("-", 300);
        Assert.Equal("Press 'K' to start the game and close dialogs.", Game.Dialog());
        // The dialog stays up without K, however long the wait.
        Program.Play("-", 300);
        Assert.Equal("Press 'K' to start the game and close dialogs.", Game.Dialog());

        Program.Play("k", 1);
        Assert.Equal("", Game.Dialog());
        // Holding K this long lets the fade-in finish, leaving the blackout fully clear.
        Program.Play("k", 2000);
        Assert.True(GameObject.Find("Blackout").GetComponent<SpriteRenderer>().color.a <= 0f);
        // One frame of "d" is enough to carry the player one whole tile.
        Program.Play("d", 1);
        Program.Play("-", 10);
        Assert.Equal(Tile(2, -1), GameUtils.GetPlayerController().GetCurrentTileCoordinates());
    }

    [Fact]
    public void MovingGoesATileAStepWallsAndOccupiedTilesBlockAndTheCameraFollows()
    {
        PlayerController player = Game.StartWithoutOpening("#####\n#@.c#\n#####");
        Program.Play("d", 1);
        Program.Play("-", 10);
        Assert.Equal(Tile(2, -1), player.GetCurrentTileCoordinates());
        // Tile (2, -1) is x 2 × 0.16 = 0.32 and y -1 × 0.16 - 0.24 = -0.40; the player sits 0.24
        // below its tile.
        Assert.Equal(new Vector3(0.32f, -0.16f - 0.24f, 0f), player.transform.localPosition);
        Vector3 camera = GameObject.Find("Main Camera").transform.localPosition;
        // The camera adds back the 0.24 and stays 10 in front on z.
        Assert.Equal(player.transform.localPosition + new Vector3(0, 0.24f, -10), camera);

        // 'c' is a chest on (3, -1) and row 0 is wall, so neither key moves the player.
        Program.Play("d", 10);
        Program.Play("w", 10);
        Assert.Equal(Tile(2, -1), player.GetCurrentTileCoordinates());
    }

    [Fact]
    public void PlayerAndEnemiesActInTurn()
    {
        PlayerController player = Game.StartWithoutOpening("#########\n#@......#\n#......E#\n#########");
        // One more frame before looking up the enemy, as every test here does.
        Program.Play("-", 1);
        EnemyController enemy = Game.EnemyAt(7, -2);

        // During the player's move the enemy waits its turn.
        Program.Play("d", 8);
        Assert.Equal(Tile(2, -1), player.GetCurrentTileCoordinates());
        Assert.Equal(Tile(7, -2), enemy.GetCurrentTileCoordinates());
        // Then, while the player idles, the enemy takes one step toward it.
        Program.Play("-", 8);
        Assert.Equal(Tile(7, -1), enemy.GetCurrentTileCoordinates());
        // After its step the enemy waits for the player, however long the player idles.
        Program.Play("-", 30);
        Assert.Equal(Tile(7, -1), enemy.GetCurrentTileCoordinates());
        Program.Play("d", 8);
        Assert.Equal(Tile(3, -1), player.GetCurrentTileCoordinates());
    }

    [Fact]
    public void BasicAttackTakesFiveFromAnEnemyAndOpensAChest()
    {
        PlayerController player = Game.StartWithoutOpening("######\n#c@E.#\n######");
        Program.Play("-", 1);
        EnemyController enemy = Game.EnemyAt(3, -1);

        // "kd" attacks right: the enemy goes from 10 to 5.
        Program.Play("kd", 1);
        Assert.Equal(5, Game.HitPoints(enemy));
        Program.Play("-", 40);
        // After the enemy's turn, attacking the chest on the left opens it, removes it and gives
        // one potion.
        Program.Play("ka", 1);
        Program.Play("-", 1);
        Assert.Null(GameObject.Find("Chest"));
        Assert.Equal(1, player.numPotions);
    }

    [Fact]
    public void ChestsGiveWhatTheirPropertiesHoldWithTheirDialogAndGo()
    {
        PlayerController player = Game.StartWithoutOpening("#####\n#@.L#\n#c..#\n#####");
        Assert.Equal(Tile(3, -1), ((Dorterex.CollidableObjectController)GameUtils.GetCollidableObject(Tile(3, -1))).GetCurrentTileCoordinates());

        // "ks" attacks the 'c' chest below (1, -1).
        Program.Play("ks", 1);
        Program.Play("-", 60);
        Assert.Equal(1, player.numPotions);
        Assert.Equal("Found a potion!", Game.Dialog());
        Program.Play("k", 1);

        Program.Play("d", 1);
        Program.Play("-", 10);
        // 'L' holds the line attack; its dialog goes on after the first words, hence StartsWith.
        Program.Play("kd", 1);
        Program.Play("-", 400);
        Assert.True(player.hasLineAttack);
        Assert.StartsWith("Learned Line Attack!", Game.Dialog());
        Assert.Null(GameObject.Find("Chest"));
    }

    [Fact]
    public void PotionAddsFiveHeartsUpToTenAndIsUsedUp()
    {
        PlayerController player = Game.StartWithoutOpening(ROOM);
        player.hitPoints = 4;
        player.numPotions = 2;
        // 4 + 5 = 9.
        Program.Play("p", 1);
        Assert.Equal(9, player.hitPoints);
        Assert.Equal(1, player.numPotions);
        // A held key does not drink again; the key must be released first.
        Program.Play("p", 1);
        Assert.Equal(9, player.hitPoints);
        Program.Play("-", 1);
        Program.Play("p", 1);
        // 9 + 5 is held to 10, and the last potion is used up.
        Assert.Equal(10, player.hitPoints);
        Assert.Equal(0, player.numPotions);
    }

    [Fact]
    public void LineAttackHurtsEveryEnemyUpToTheWall()
    {
        PlayerController player = Game.StartWithoutOpening("#########\n#@.E.E#E#\n#########");
        player.hasLineAttack = true;
        Program.Play("-", 1);
        Program.Play("ld", 1);
        // Each enemy before the wall at x 6 goes from 10 to 8; the one behind it keeps 10.
        Assert.Equal(8, Game.HitPoints(Game.EnemyAt(3, -1)));
        Assert.Equal(8, Game.HitPoints(Game.EnemyAt(5, -1)));
        Assert.Equal(10, Game.HitPoints(Game.EnemyAt(7, -1)));
    }

    [Fact]
    public void PushbackHurtsEachAdjacentEnemyAndPushesItAway()
    {
        PlayerController player = Game.StartWithoutOpening("#######\n#..E..#\n#.E@E##\n#######");
        player.hasPushbackAttack = true;
        Program.Play("-", 1);
        // Up, left and right of the player on (3, -2).
        EnemyController[] enemies = { Game.EnemyAt(3, -1), Game.EnemyAt(2, -2), Game.EnemyAt(4, -2) };
        Program.Play("jd", 1);
        Program.Play("-", 10);
        Assert.Equal(Tile(3, 0), enemies[0].GetCurrentTileCoordinates());
        Assert.Equal(Tile(1, -2), enemies[1].GetCurrentTileCoordinates());
        Assert.Equal(Tile(5, -2), enemies[2].GetCurrentTileCoordinates());
        // Each of the three takes 2: 10 to 8.
        Assert.All(enemies, enemy => Assert.Equal(8, Game.HitPoints(enemy)));
    }

    [Fact]
    public void BlastHitsTheConeAheadForTen()
    {
        PlayerController player = Game.StartWithoutOpening("########\n#......#\n#@..E..#\n#...E.E#\n########");
        player.hasBlastAttack = true;
        Program.Play("-", 1);
        Program.Play("id", 1);
        Program.Play("-", 30);
        // Ten takes the full 10 hit points, so both enemies in the cone are gone; (6, -3) lies
        // outside it.
        Assert.Null(Game.EnemyAt(4, -2));
        Assert.Null(Game.EnemyAt(4, -3));
        Assert.NotNull(Game.EnemyAt(6, -3));
    }

    [Fact]
    public void EnemiesFindAPathAttackWhenAdjacentAndDie()
    {
        PlayerController player = Game.StartWithoutOpening("######\n#@...#\n###..#\n#E...#\n######");
        Program.Play("-", 1);
        EnemyController enemy = Game.EnemyAt(1, -3);
        // Around the wall row: two steps right, two up, then one left, next to the player on (1,
        // -1).
        Vector3Int[] steps = { Tile(2, -3), Tile(3, -3), Tile(3, -2), Tile(3, -1), Tile(2, -1) };
        foreach (Vector3Int step in steps)
        {
            // Each "kd" strikes the empty tile (2, -1) and so passes the turn until the enemy
            // stands there.
            Program.Play("kd", 1);
            Program.Play("-", 40);
            Assert.Equal(step, enemy.GetCurrentTileCoordinates());
        }
        Program.Play("kd", 1);
        Program.Play("-", 40);
        Assert.Equal(5, Game.HitPoints(enemy));
        // Once adjacent, the player hits 10 to 5 and the enemy hits back 10 to 8.
        Assert.Equal(8, player.hitPoints);
        Program.Play("kd", 1);
        Program.Play("-", 40);
        // A destroyed Unity object compares equal to null with == but is not a null reference, so
        // Assert.Null would fail.
        Assert.True(enemy == null);
        // The freed tile can now be entered.
        Program.Play("d", 8);
        Assert.Equal(Tile(2, -1), player.GetCurrentTileCoordinates());
    }

    [Fact]
    public void HudShowsHitPointsAsHeartsAndPotionsAsIcons()
    {
        PlayerController player = Game.StartWithoutOpening(ROOM);
        // One heart per 2 hit points: 10 gives 5 hearts, 5 gives 2 and 3 empty.
        Assert.Contains("hearts ##### | potions 0 |", Program.Status());
        player.hitPoints = 5;
        player.numPotions = 2;
        Program.Play("-", 1);
        Assert.Contains("hearts ##--- | potions 2 |", Program.Status());
    }

    [Fact]
    public void DeathBlacksOutSaysLastWordsShowsGameOverAndStops()
    {
        PlayerController player = Game.StartWithoutOpening("#####\n#.@E#\n#####");
        player.hitPoints = 2;
        Program.Play("-", 1);
        // Attacking the wall spends the turn, and the enemy's hit of 2 takes the last 2 hit
        // points.
        Program.Play("ka", 1);
        Program.Play("-", 330);
        Assert.Equal(0, player.hitPoints);
        float blackout = GameObject.Find("Blackout").GetComponent<SpriteRenderer>().color.a;
        // Checked mid-fade, after 330 frames.
        Assert.InRange(blackout, 0.3f, 0.7f);

        Program.Play("-", 500);
        Assert.Equal("My princess... I'm sorry...", Game.Dialog());
        Program.Play("k", 1);
        Program.Play("-", 300);
        Assert.Equal("\n                     GAME OVER", Game.Dialog());
        Program.Play("k", 1);
        // After game over, input no longer moves the player and hit points stay 0.
        Program.Play("a", 10);
        Assert.Equal(Tile(2, -1), player.GetCurrentTileCoordinates());
        Assert.Equal(0, player.hitPoints);
    }

    [Fact]
    public void ExitsLoadTheNextLevelWithItsLineAndTheLowerCastleMusic()
    {
        // The player keeps its tile from one level to the next: exits are placed to be one step
        // from where it arrives.
        PlayerController player = Game.StartWithoutOpening("######\n#@>..#\n#E####\n######", "######\n#..>.#\n######", "######\n#...>#\n######", "######\n#....#\n######");
        Program.Play("d", 1);
        Program.Play("-", 10);
        Assert.Equal(1, LevelManager.GetLevelManager().currentLevel);
        Assert.Null(GameObject.Find("Level 0"));
        // Loading the next level removes the last level's objects, its enemy included.
        Assert.Null(GameObject.Find("Enemy"));
        Program.Play("-", 300);
        Assert.Equal("...I hear something nearby.", Game.Dialog());

        Program.Play("k", 1);
        Program.Play("d", 1);
        // Holding K closes the level's dialog before the next step.
        Program.Play("k", 400);
        Program.Play("d", 1);
        Program.Play("-", 10);
        Assert.Equal(3, LevelManager.GetLevelManager().currentLevel);
        Assert.Contains("| music Lower Castle |", Program.Status());
        Assert.Equal(0.2784314f, GameObject.Find("Main Camera").GetComponent<Camera>().backgroundColor.r);
    }

    [Fact]
    public void ChurchShowsThePrincessAndTopFloorExitPlaysTheEndingThenStops()
    {
        // Entered from the tenth level, whose exit leaves the player on (1, -1).
        string church = "############\n#..>......T#\n#..........#\n#..........#\n#..........#\n#..........#\n#..........#\n#....1.2.3.#\n#..........#\n#.....P....#\n############";
        string[] maps = Enumerable.Range(0, 10).Select(index => index % 2 == 0 ? "####\n#@>#\n####" : "####\n#>.#\n####").Append(church).ToArray();
        PlayerController player = Game.StartWithoutOpening(maps);
        // As the opening's fade-in leaves it
        GameObject.Find("Blackout").GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
        for (int level = 0; level < 10; level++)
        {
            Program.Play(level % 2 == 0 ? "d" : "a", 1);
            // Holding K closes each level's dialog so the next level's step goes through.
            Program.Play("k", 500);
        }
        Assert.Equal(10, LevelManager.GetLevelManager().currentLevel);
        Assert.NotNull(GameObject.Find("Princess"));

        Program.Play("d", 30);
        Program.Play("k", 12000);
        // The ending walks the player to (7, -8), fades the three stones out and blacks out;
        // afterwards "a" moves nothing.
        Assert.Equal(Tile(7, -8), player.GetCurrentTileCoordinates());
        Assert.All(new[] { "Stone1", "Stone2", "Stone3" }, stone => Assert.True(GameObject.Find(stone).GetComponent<SpriteRenderer>().color.a <= 0f));
        Assert.True(GameObject.Find("Blackout").GetComponent<SpriteRenderer>().color.a >= 1f);
        Program.Play("a", 30);
        Assert.Equal(Tile(7, -8), player.GetCurrentTileCoordinates());
    }
}
