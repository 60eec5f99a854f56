using System;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

// ########################################################################
// Console start of the game: builds the scene from a levels file, then plays key lines from standard
// input ("KEYS FRAMES": the keys held, letters of w a s d k l j i p or '-', for that many frames) and
// prints a status line after each
public class Program
{
    public static void Main(string[] args)
    {
        SceneBuilder.Build(SceneBuilder.ReadLevels(File.ReadAllText(args[0])));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] fields = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (fields.Length > 0)
            {
                Play(fields[0], fields.Length > 1 ? int.Parse(fields[1]) : 1);
                Console.WriteLine(Status());
            }
        }
    }

    public static void Play(string keys, int frames)
    {
        Keyboard keyboard = Keyboard.current;
        keyboard.wKey.isPressed = keys.Contains('w');
        keyboard.aKey.isPressed = keys.Contains('a');
        keyboard.sKey.isPressed = keys.Contains('s');
        keyboard.dKey.isPressed = keys.Contains('d');
        keyboard.kKey.isPressed = keys.Contains('k');
        keyboard.lKey.isPressed = keys.Contains('l');
        keyboard.jKey.isPressed = keys.Contains('j');
        keyboard.iKey.isPressed = keys.Contains('i');
        keyboard.pKey.isPressed = keys.Contains('p');
        for (int frame = 0; frame < frames; frame++)
        {
            Engine.RunFrame();
        }
    }

    // What the screen shows: hearts full (#) or empty (-), potion icons, music playing and dialog text
    public static string Status()
    {
        string hearts = "";
        foreach (SpriteRenderer heart in SceneBuilder.hearts)
        {
            hearts += heart.sprite != null && heart.sprite.texture.name == "heart_01" ? "#" : "-";
        }
        int potionIcons = SceneBuilder.potionIcons.FindAll(potionIcon => potionIcon.sprite != null).Count;
        AudioSource music = GameObject.Find("Main Camera").GetComponent<AudioSource>();
        GameObject dialogText = GameObject.Find("DialogText");
        return "frame " + Time.frameCount +
            " | level " + LevelManager.GetLevelManager().currentLevel +
            " | tile " + GameUtils.GetPlayerController().GetCurrentTileCoordinates() +
            " | hearts " + hearts +
            " | potions " + potionIcons +
            " | music " + (music.isPlaying ? music.clip.name : "-") +
            " | dialog \"" + (dialogText == null ? "" : dialogText.GetComponent<Text>().text.Replace("\n", "\\n")) + "\"";
    }
}
