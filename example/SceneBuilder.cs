/*
 * Builds the whole game scene in code from plain-text maps instead of loading it. ReadLevels
 * splits the text into one row array per level. Build then creates the objects shared by all
 * levels once: player, camera, dialog, the heart and potion HUD icons, level manager, princess and
 * spawner. It then creates one "Level i" object per map, holding a Walls tilemap and child objects
 * placed where FindTiles finds each glyph. Build must run after ReadLevels, and map 0 must contain
 * '@'. The static hearts and potionIcons lists are filled here for other code, such as
 * Program.Status, to read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using SuperTiled2Unity;
using Dorterex.SuperTiled2Unity;

// ########################################################################
// Builds the scene as the game's editor scene holds it, from the maps of a levels file.
// Row r, column x of a map is tile (x, -r); see the README for the glyphs.
public class SceneBuilder
{
    /// <summary>
    /// Null until Build runs; it then holds the five heart renderers in order of hitPointValue 2,
    /// 4, 6, 8, 10.
    /// </summary>
    public static List<SpriteRenderer> hearts;
    /// <summary>
    /// Null until Build runs; it then holds the three potion icon renderers in order of potionCount
    /// 1, 2, 3.
    /// </summary>
    public static List<SpriteRenderer> potionIcons;

    // Maps are separated by a blank line, one level each
    public static List<string[]> ReadLevels(string text)
    {
        List<string[]> maps = new List<string[]>();
        // Carriage returns are removed first so that Windows line endings still split on "\n\n".
        // For example, "a\n\n\nb" splits into "a" and "\nb", and the Trim below removes that
        // leading newline.
        foreach (string block in text.Replace("\r", "").Split("\n\n", StringSplitOptions.RemoveEmptyEntries))
        {
            // Trimming newlines keeps extra blank lines and a final newline from adding empty
            // rows. Spaces are not trimmed, so columns stay where they were typed and row lengths
            // may differ.
            maps.Add(block.Trim('\n').Split('\n'));
        }
        return maps;
    }

    public static void Build(List<string[]> maps)
    {
        GameObject player = new GameObject("Player");
        player.tag = "CollidableObject";
        // The first '@' of map 0 in row-by-row, left-to-right order is the start tile. A '@' in
        // any other map is ignored. If map 0 has no '@', indexing [0] on the empty list throws
        // ArgumentOutOfRangeException.
        player.AddComponent<PlayerController>().startingTileCoordinates = FindTiles(maps[0], '@')[0];
        player.AddComponent<Animator>().runtimeAnimatorController = Resources.Load("Sprites/player") as RuntimeAnimatorController;
        player.AddComponent<AudioSource>();
        // The player stands 0.24 below its tile (see PlayerController.Start): its box is on the tile
        Collider2D playerCollider = player.AddComponent<Collider2D>();
        playerCollider.size = new Vector2(0.08f, 0.08f);
        playerCollider.offset = new Vector2(0f, 0.24f);

        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<AudioSource>();
        mainCamera.AddComponent<CameraController>();

        // DialogText is added first, so that its Start runs before Dialog's Start hides it
        GameObject dialogBox = new GameObject("Dialog");
        GameObject dialogTextObject = new GameObject("DialogText");
        dialogTextObject.transform.SetParent(dialogBox.transform);
        DialogText dialogText = dialogTextObject.AddComponent<DialogText>();
        dialogTextObject.AddComponent<Text>();
        dialogBox.AddComponent<Dialog>().dialogText = dialogText;

        hearts = new List<SpriteRenderer>();
        // The step of 2 gives five hearts, "Heart 2" to "Heart 10". The heart at list index k has
        // hitPointValue 2 * (k + 1).
        for (int hitPointValue = 2; hitPointValue <= 10; hitPointValue += 2)
        {
            GameObject heart = new GameObject("Heart " + hitPointValue);
            hearts.Add(heart.AddComponent<SpriteRenderer>());
            heart.AddComponent<HeartController>().hitPointValue = hitPointValue;
        }
        potionIcons = new List<SpriteRenderer>();
        // Three icons, "Potion 1" to "Potion 3", each given the potion count it stands for.
        for (int potionCount = 1; potionCount <= 3; potionCount++)
        {
            GameObject potionIcon = new GameObject("Potion " + potionCount);
            potionIcons.Add(potionIcon.AddComponent<SpriteRenderer>());
            potionIcon.AddComponent<PotionController>().potionCount = potionCount;
        }

        // An alpha of 1 makes this renderer fully opaque black.
        new GameObject("Blackout").AddComponent<SpriteRenderer>().color = new Color(0, 0, 0, 1);

        LevelManager levelManager = new GameObject("LevelManager").AddComponent<LevelManager>();
        levelManager.levels = new List<GameObject>();
        // The music clips are created here with fixed names rather than loaded through Resources,
        // so these names are what the status line shows as the playing music.
        levelManager.lowerCastle = new AudioClip { name = "Lower Castle" };
        levelManager.upperCastle = new AudioClip { name = "Upper Castle" };
        levelManager.boss = new AudioClip { name = "Boss" };
        levelManager.ending = new AudioClip { name = "Ending" };

        GameObject princess = new GameObject("Princess");
        princess.AddComponent<SpriteRenderer>();
        princess.AddComponent<Animator>().runtimeAnimatorController = Resources.Load("Sprites/princess") as RuntimeAnimatorController;
        princess.AddComponent<PrincessController>();
        // The princess starts inactive and is reachable only through the spawner's reference,
        // since inactive objects are not started by the engine loop.
        princess.SetActive(false);
        new GameObject("ObjectSpawner").AddComponent<ObjectSpawnerController>().princess = princess;

        // Levels are added in map order, so levelManager.levels[i] is built from map i.
        for (int index = 0; index < maps.Count; index++)
        {
            GameObject level = new GameObject("Level " + index);
            level.AddComponent<MapSetup>();
            levelManager.levels.Add(level);
            // The Walls tilemap sits at tile (0, 0), so its cells match the map's tile
            // coordinates. Each '#' gets a new TileBase, and every cell left without a tile counts
            // as open in SuperMapUtils.CreateBoundaryMap.
            Tilemap walls = AddChild(level, "Walls", new Vector3Int(0, 0, 0)).AddComponent<Tilemap>();
            foreach (Vector3Int tile in FindTiles(maps[index], '#'))
            {
                walls.SetTile(tile, new TileBase());
            }
            AddMapObjects(level, maps[index], 'c', "Chest", "potion");
            AddMapObjects(level, maps[index], 'L', "Chest", "line");
            AddMapObjects(level, maps[index], 'J', "Chest", "pushback");
            AddMapObjects(level, maps[index], 'I', "Chest", "blast");
            AddMapObjects(level, maps[index], 'E', "Enemy", null);
            foreach (Vector3Int tile in FindTiles(maps[index], '>'))
            {
                // The exit box is one tile square and marked as a trigger. The engine only sends
                // trigger enters for pairs with at least one trigger, so the player's small box
                // entering it sends OnTriggerEnter2D to both objects.
                Collider2D exit = AddChild(level, "Exit", tile).AddComponent<Collider2D>();
                exit.size = new Vector2(GameUtils.TILE_WIDTH, GameUtils.TILE_WIDTH);
                exit.isTrigger = true;
            }
            // Iterating the string visits the chars '1', '2' and '3', giving objects named Stone1,
            // Stone2 and Stone3.
            foreach (char stone in "123")
            {
                foreach (Vector3Int tile in FindTiles(maps[index], stone))
                {
                    AddChild(level, "Stone" + stone, tile).AddComponent<SpriteRenderer>();
                }
            }
            foreach (Vector3Int tile in FindTiles(maps[index], 'T'))
            {
                // These objects get no component; only their name and position mark a top-floor
                // tile.
                AddChild(level, "topfloor", tile);
            }
            foreach (Vector3Int tile in FindTiles(maps[index], 'P'))
            {
                // This sets the world position, since the princess has no parent. With several 'P'
                // glyphs across maps, the last one found wins, which is the last in row order of
                // the last map that has one.
                princess.transform.position = tile.GetPositionVector(GameUtils.TILE_WIDTH);
            }
        }
    }

    // Chests and enemies as Tiled imports them: tagged, with their custom properties
    private static void AddMapObjects(GameObject level, string[] map, char glyph, string tag, string contents)
    {
        foreach (Vector3Int tile in FindTiles(map, glyph))
        {
            GameObject mapObject = AddChild(level, tag, tile);
            // The object's name and tag are both the tag string, "Chest" or "Enemy".
            mapObject.tag = tag;
            SuperCustomProperties customProperties = mapObject.AddComponent<SuperCustomProperties>();
            if (contents != null)
            {
                // Only chests get "contents", and it is added ahead of "startingTileCoordinates".
                customProperties.m_Properties.Add(new CustomProperty { m_Name = "contents", m_Value = contents });
            }
            // The value is written as "x,y". For example, a glyph in row 2, column 5 gives "5,-2".
            customProperties.m_Properties.Add(new CustomProperty { m_Name = "startingTileCoordinates", m_Value = tile.x + "," + tile.y });
        }
    }

    private static GameObject AddChild(GameObject parent, string name, Vector3Int tile)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        // The position is local, so it is relative to the level object the child is parented to.
        child.transform.localPosition = tile.GetPositionVector(GameUtils.TILE_WIDTH);
        return child;
    }

    /// <summary>
    /// Returns matches in row-major order, mapping column x of row r to (x, -r, 0). For example, in
    /// the map {"#.", ".@"}, '@' is found at (1, -1, 0). Rows of different lengths are each scanned
    /// only to their own end.
    /// </summary>
    private static List<Vector3Int> FindTiles(string[] map, char glyph)
    {
        List<Vector3Int> tiles = new List<Vector3Int>();
        for (int row = 0; row < map.Length; row++)
        {
            for (int column = 0; column < map[row].Length; column++)
            {
                if (map[row][column] == glyph)
                {
                    tiles.Add(new Vector3Int(column, -row, 0));
                }
            }
        }
        return tiles;
    }
}
