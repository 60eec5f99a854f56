using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// ########################################################################
// Each test plays its own small game, built by the start's own scene builder
public static class Game
{
    // Unloads the scene of the test before and clears what the game keeps across scenes
    public static void Unload()
    {
        GameObject player = GameObject.Find("Player");
        if (player != null)
        {
            // The coordinator's turn list outlives the scene, so the player leaves it before the
            // scene goes and cannot hold the next test's first turn.
            CharacterActionCoordinator.RemoveCharacter(player.GetComponent<PlayerController>());
        }
        Engine.Reset();
        GameUtils.ResetWallsBoundaryMap();
    }

    public static void Start(params string[] maps)
    {
        Unload();
        // Each map is one level, in order; a blank line between two maps is what separates them
        // for ReadLevels.
        SceneBuilder.Build(SceneBuilder.ReadLevels(string.Join("\n\n", maps)));
    }

    // Starts the game with the opening skipped by the game's own SetScript (its first pause has begun)
    public static PlayerController StartWithoutOpening(params string[] maps)
    {
        Start(maps);
        // One frame runs the scene's start-up first, so the empty script is given to a player that
        // has started.
        Program.Play("-", 1);
        GameUtils.GetPlayerController().SetScript(new List<string>());
        Program.Play("-", 481);
        return GameUtils.GetPlayerController();
    }

    public static EnemyController EnemyAt(int x, int y)
    {
        return GameUtils.GetCollidableObject(new Vector3Int(x, y, 0)) as EnemyController;
    }

    public static int HitPoints(EnemyController enemy)
    {
        // hitPoints is private; if the field is renamed, GetField gives null and this throws.
        return (int)typeof(EnemyController).GetField("hitPoints", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(enemy);
    }

    public static string Dialog()
    {
        GameObject dialogText = GameObject.Find("DialogText");
        // Empty when no dialog object exists, so tests can compare with "" before any dialog.
        return dialogText == null ? "" : dialogText.GetComponent<UnityEngine.UI.Text>().text;
    }
}
