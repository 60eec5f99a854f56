/*
 * Tests for the rules the game's moves depend on: path finding on a boundary map, boundary maps
 * built from a wall tilemap, one-tile character movement, turn passing between characters, dialog
 * typing, potions, blast attacks and chests. The pure map tests build their own grids, and the
 * scene tests either clear the static game state first with Game.Unload or build a fresh level
 * through Game. Tests that register characters remove them again before they end, because the
 * coordinator keeps them across scenes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;
using Dorterex;
using Dorterex.SuperTiled2Unity;

// ########################################################################
// The rules that the jobs rest on
public class RuleTests
{
    /// <summary>
    /// Smallest concrete mover: it counts arrivals and lets the test set the movement vector
    /// directly.
    /// </summary>
    private class Walker : CharacterTileMovementController
    {
        public int arrivals;

        /// <summary>
        /// Tile dimension and speed are set before base.Start, which uses the tile dimension to
        /// place the walker on its starting tile.
        /// </summary>
        protected override void Start()
        {
            this.tileDimension = GameUtils.TILE_WIDTH;
            this.movementSpeed = 1.5f;
            base.Start();
        }

        public void Walk(Vector3 direction)
        {
            this.movementVector = direction;
        }

        protected override void onTileArrival()
        {
            this.arrivals++;
        }
    }

    private static Vector3Int Tile(int x, int y)
    {
        return new Vector3Int(x, y, 0);
    }

    // Boundary map of rows of a map: '#' is a wall
    private static bool[,] BoundaryMap(params string[] rows)
    {
        // Indexed [column, row] with true meaning open; the width comes from the first row, and
        // cells past a shorter row keep the default false, so they count as walls.
        bool[,] boundaryMap = new bool[rows[0].Length, rows.Length];
        for (int row = 0; row < rows.Length; row++)
        {
            for (int column = 0; column < rows[row].Length; column++)
            {
                boundaryMap[column, row] = rows[row][column] != '#';
            }
        }
        return boundaryMap;
    }

    [Fact]
    public void PathIsShortestTriesUpRightDownLeftAndIsEmptyWhenBlocked()
    {
        // Row r of the grid is tile y = -r, so Tile(1, -2) is column 1 of the third row.
        bool[,] boundaryMap = BoundaryMap("#####", "#...#", "#...#", "##.##", "#.#.#", "#####");
        // From (1,-2), both up and right reach (2,-1) in two steps; the path goes up first, leaves
        // out the start tile and ends on the goal.
        Assert.Equal(new List<Vector3Int> { Tile(1, -1), Tile(2, -1) }, SuperMapUtils.GetTileCoordinatePath(boundaryMap, Tile(1, -2), Tile(2, -1)));
        // Right is taken before down.
        Assert.Equal(new List<Vector3Int> { Tile(3, -1), Tile(3, -2) }, SuperMapUtils.GetTileCoordinatePath(boundaryMap, Tile(2, -1), Tile(3, -2)));
        // Down is taken before left.
        Assert.Equal(new List<Vector3Int> { Tile(2, -2), Tile(1, -2) }, SuperMapUtils.GetTileCoordinatePath(boundaryMap, Tile(2, -1), Tile(1, -2)));
        // The only way into the lower rows is the gap at column 2 of row 3.
        Assert.Equal(new List<Vector3Int> { Tile(2, -1), Tile(2, -2), Tile(2, -3) }, SuperMapUtils.GetTileCoordinatePath(boundaryMap, Tile(1, -1), Tile(2, -3)));
        // Tile (1,-4) is open but closed in by walls on all four sides, so no path reaches it.
        Assert.Empty(SuperMapUtils.GetTileCoordinatePath(boundaryMap, Tile(1, -1), Tile(1, -4)));
    }

    [Fact]
    public void PathUntilBoundaryStopsBeforeTheWall()
    {
        bool[,] boundaryMap = BoundaryMap("######", "#...##", "######");
        // The run stops at (3,-1) because column 4 is a wall; up from (1,-1) hits the wall at once
        // and gives an empty list.
        Assert.Equal(new List<Vector3Int> { Tile(2, -1), Tile(3, -1) }, SuperMapUtils.GetTileCoordinatePathUntilBoundary(boundaryMap, Tile(1, -1), Vector3.right));
        Assert.Empty(SuperMapUtils.GetTileCoordinatePathUntilBoundary(boundaryMap, Tile(1, -1), Vector3.up));
    }

    [Fact]
    public void BoundaryMapIsOpenWhereTheTilemapHasNoWall()
    {
        Game.Unload();
        Tilemap walls = new GameObject("Walls").AddComponent<Tilemap>();
        // A ring of seven walls around a 3 by 3 box leaves (1,-1) and (2,-2) open.
        foreach (Vector3Int wall in new[] { Tile(0, 0), Tile(1, 0), Tile(2, 0), Tile(0, -1), Tile(0, -2), Tile(2, -1), Tile(1, -2) })
        {
            walls.SetTile(wall, new TileBase());
        }
        bool[,] boundaryMap = SuperMapUtils.CreateBoundaryMap(walls);
        // The map's size is 3 by 3, and tile (x, y) maps to index [x, -y].
        Assert.Equal(new[] { 3, 3 }, new[] { boundaryMap.GetLength(0), boundaryMap.GetLength(1) });
        Assert.True(boundaryMap[1, 1]);
        Assert.True(boundaryMap[2, 2]);
        Assert.False(boundaryMap[1, 2]);
        Assert.False(boundaryMap[2, 1]);
    }

    [Fact]
    public void CharacterIsCarriedExactlyOneTileAndArrivesOnce()
    {
        Game.Unload();
        Walker walker = new GameObject("Walker").AddComponent<Walker>();
        walker.startingTileCoordinates = Tile(2, -3);
        Engine.RunFrame();
        walker.Walk(Vector3.right);
        // After one moving frame the walker lies between tiles but still reports its old tile,
        // since coordinates change only on arrival.
        Engine.RunFrame();
        Assert.Equal(Tile(2, -3), walker.GetCurrentTileCoordinates());
        Assert.InRange(walker.transform.localPosition.x, 0.33f, 0.47f);
        // Enough frames to finish the tile; because the vector is cleared on arrival, later frames
        // neither move the walker nor count a second arrival.
        for (int frame = 0; frame < 20; frame++)
        {
            Engine.RunFrame();
        }
        Assert.Equal(1, walker.arrivals);
        Assert.Equal(Tile(3, -3), walker.GetCurrentTileCoordinates());
        Assert.Equal(0.48f, walker.transform.localPosition.x, 5);
        Assert.Equal(-0.48f, walker.transform.localPosition.y, 5);
    }

    [Fact]
    public void TurnPassesOnlyFromTheCurrentCharacterToTheNext()
    {
        Game.Unload();
        Walker first = new GameObject("First").AddComponent<Walker>();
        Walker second = new GameObject("Second").AddComponent<Walker>();
        Walker player = new GameObject("Player").AddComponent<Walker>();
        CharacterActionCoordinator.AddCharacter(first);
        CharacterActionCoordinator.AddCharacter(second);
        // Added at the front, the player holds the first turn.
        CharacterActionCoordinator.AddCharacterToFront(player);
        Assert.True(CharacterActionCoordinator.IsCurrentCharacter(player));

        // A completion from a character whose turn it is not is ignored.
        CharacterActionCoordinator.NotifyActionCompleted(first);
        Assert.True(CharacterActionCoordinator.IsCurrentCharacter(player));
        CharacterActionCoordinator.NotifyActionCompleted(player);
        Assert.True(CharacterActionCoordinator.IsCurrentCharacter(first));
        CharacterActionCoordinator.NotifyActionCompleted(first);
        // Removing second while it holds the turn passes the turn on, wrapping round to player.
        CharacterActionCoordinator.RemoveCharacter(second);
        Assert.True(CharacterActionCoordinator.IsCurrentCharacter(player));

        CharacterActionCoordinator.RemoveCharacter(player);
        CharacterActionCoordinator.RemoveCharacter(first);
    }

    [Fact]
    public void DialogTypesToTheEndAndCannotBeHiddenBefore()
    {
        Game.Start("####\n#@.#\n####");
        Program.Play("-", 1);
        Dialog.GetDialog().ShowDialog("Hi!");
        // Six frames type only the first letter.
        Program.Play("-", 6);
        Assert.Equal("H", Game.Dialog());
        // Hiding is ignored while the text is still being typed.
        Dialog.GetDialog().HideDialog();
        Assert.True(Dialog.GetDialog().IsDialogOpen());

        Program.Play("-", 20);
        Assert.Equal("Hi!", Game.Dialog());
        Assert.False(DialogText.GetDialogText().isUpdating);
        Dialog.GetDialog().HideDialog();
        Assert.False(Dialog.GetDialog().IsDialogOpen());
    }

    [Fact]
    public void PotionDoesNothingWithoutAPotionOrAtFullHealth()
    {
        PlayerController player = Game.StartWithoutOpening("####\n#@.#\n####");
        // At 10 hit points the potion is neither used nor spent.
        player.numPotions = 1;
        player.ApplyPotion();
        Assert.Equal(10, player.hitPoints);
        Assert.Equal(1, player.numPotions);

        player.hitPoints = 4;
        player.numPotions = 0;
        player.ApplyPotion();
        Assert.Equal(4, player.hitPoints);
    }

    [Fact]
    public void BlastIsCutByWallsAheadAndAside()
    {
        PlayerController player = Game.StartWithoutOpening("#######\n#...E.#\n#...#.#\n#@...E#\n#.....#\n#...E.#\n#######");
        player.hasBlastAttack = true;
        Program.Play("-", 1);
        Program.Play("id", 1);
        // Of the three enemies, only the one at (4,-5) loses all its hit points; the other two
        // keep 10.
        Assert.Equal(0, Game.HitPoints(Game.EnemyAt(4, -5)));
        Assert.Equal(10, Game.HitPoints(Game.EnemyAt(4, -1)));
        Assert.Equal(10, Game.HitPoints(Game.EnemyAt(5, -3)));

        // In this map the wall at (3,-2) stands between the player at (1,-2) and the enemy at
        // (4,-2), which keeps 10 hit points.
        Game.StartWithoutOpening("#######\n#.....#\n#@.#E.#\n#.....#\n#######").hasBlastAttack = true;
        Program.Play("-", 1);
        Program.Play("id", 1);
        Assert.Equal(10, Game.HitPoints(Game.EnemyAt(4, -2)));
    }

    [Fact]
    public void ChestReadsItsContentsAndStartingTileFromItsCustomProperties()
    {
        PlayerController player = Game.StartWithoutOpening("#####\n#@JI#\n#####");
        ChestController pushbackChest = (ChestController)GameUtils.GetCollidableObject(Tile(2, -1));
        ChestController blastChest = (ChestController)GameUtils.GetCollidableObject(Tile(3, -1));
        Assert.Equal(0.48f, blastChest.transform.position.x, 5);
        Assert.Equal(-0.32f, blastChest.transform.position.y, 5);

        // Each chest grants only its own attack.
        pushbackChest.Interact();
        Assert.True(player.hasPushbackAttack);
        Assert.False(player.hasBlastAttack);
        blastChest.Interact();
        Assert.True(player.hasBlastAttack);
    }
}
