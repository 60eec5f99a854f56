/*
 * Static turn queue for AI characters: the head of the linked list is the one allowed to act, and
 * finishing an action moves it to the tail so the next one goes.
 */
using System.Collections.Generic;
using UnityEngine;
using Dorterex;
using Dorterex.SuperTiled2Unity;

// ########################################################################
// Coordinator to manage order of actions for AI turns
public class CharacterActionCoordinator
{
    private static LinkedList<CharacterTileMovementController> characters = new LinkedList<CharacterTileMovementController>();

    public static bool IsCurrentCharacter(CharacterTileMovementController character)
    {
        // Throws on an empty queue, because First is then null.
        return CharacterActionCoordinator.characters.First.Value == character;
    }

    public static void AddCharacter(CharacterTileMovementController character)
    {
        CharacterActionCoordinator.characters.AddLast(character);
    }

    public static void RemoveCharacter(CharacterTileMovementController character)
    {
        CharacterActionCoordinator.characters.Remove(character);
    }

    public static void AddCharacterToFront(CharacterTileMovementController character)
    {
        CharacterActionCoordinator.characters.AddFirst(character);
    }

    /// <summary>
    /// Calls from anyone but the head are ignored, so a character that reports completion out of
    /// turn can't reorder the queue.
    /// </summary>
    public static void NotifyActionCompleted(CharacterTileMovementController character)
    {
        if (CharacterActionCoordinator.characters.First.Value == character)
        {
            CharacterActionCoordinator.characters.RemoveFirst();
            CharacterActionCoordinator.characters.AddLast(character);
        }
    }
}
