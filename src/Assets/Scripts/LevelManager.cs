/*
 * Switches between level objects held in a list. Start leaves only the first entry active.
 * LoadNextLevel destroys the current level, activates the next one and resets the shared walls
 * boundary map. Each level index then gets its own setup, such as a short player script of pause
 * and dialog commands, a new camera background colour or a music change on the Main Camera's audio
 * source.
 */
using System.Collections.Generic;
using UnityEngine;

// ########################################################################
// Overall controller for level changes and level setup
public class LevelManager : MonoBehaviour
{
    public List<GameObject> levels;
    public int currentLevel;

    public static LevelManager levelManager;

    public AudioClip lowerCastle;
    public AudioClip upperCastle;
    public AudioClip boss;
    public AudioClip ending;

    public static LevelManager GetLevelManager()
    {
        return levelManager;
    }

    // Start is called before the first frame update
    void Start()
    {
        LevelManager.levelManager = this;

        // Starting at index 1 keeps the opening level active while every later level stays hidden
        // until LoadNextLevel reaches it.
        for (int i = 1; i < this.levels.Count; i++)
        {
            this.levels[i].SetActive(false);
        }
    }

    public void LoadNextLevel()
    {
        // The old level is destroyed rather than hidden, so it can't be returned to; calling this
        // on the last entry throws when the incremented index is read.
        UnityEngine.Object.Destroy(this.levels[this.currentLevel]);

        this.currentLevel++;

        this.levels[this.currentLevel].SetActive(true);

        // Called after the swap so the shared boundary map is reset once the new level is active.
        GameUtils.ResetWallsBoundaryMap();

        // Beach Scene
        if (this.currentLevel == 1)
        {
            // Scripts are lists of "command/argument" strings handed to the player controller;
            // here a half-second pause comes before the line of dialog.
            List<string> script = new List<string>();
            script.Add("pause/0.5");
            script.Add("dialog/...I hear something nearby.");

            GameUtils.GetPlayerController().SetScript(script);
        }

        // Forest Scene
        if (this.currentLevel == 2)
        {
            List<string> script = new List<string>();
            script.Add("pause/0.5");
            script.Add("dialog/This looks like the foundations.  I must be close.");

            GameUtils.GetPlayerController().SetScript(script);
        }

        // Lower Castle Scene
        if (this.currentLevel == 3)
        {
            // Background colour and music change only at some indices; levels without such a
            // branch keep the camera settings left by an earlier level.
            GameObject.Find("Main Camera").GetComponent<Camera>().backgroundColor = new Color(0.2784314f, 0.2784314f, 0.2784314f, 1);
            GameObject.Find("Main Camera").GetComponent<AudioSource>().clip = this.lowerCastle;
            GameObject.Find("Main Camera").GetComponent<AudioSource>().Play();

            List<string> script = new List<string>();
            script.Add("pause/0.5");
            script.Add("dialog/Shadow Creature:  She is ours!  We are hers!");

            GameUtils.GetPlayerController().SetScript(script);
        }

        // Outside Castle Scene
        if (this.currentLevel == 4)
        {
            List<string> script = new List<string>();
            script.Add("pause/0.5");
            script.Add("dialog/This stonework... no mason could achieve this perfection.");

            GameUtils.GetPlayerController().SetScript(script);
        }

        // Barracks Scene
        if (this.currentLevel == 5)
        {
            List<string> script = new List<string>();
            script.Add("pause/0.5");
            script.Add("dialog/A barracks?  Empty and devoid of help.");

            GameUtils.GetPlayerController().SetScript(script);
        }

        // Upper Castle Scene
        if (this.currentLevel == 6)
        {
            GameObject.Find("Main Camera").GetComponent<Camera>().backgroundColor = new Color(0.078431375f, 0.043137256f, 0.15686275f, 1);
            GameObject.Find("Main Camera").GetComponent<AudioSource>().clip = this.upperCastle;
            GameObject.Find("Main Camera").GetComponent<AudioSource>().Play();

            List<string> script = new List<string>();
            script.Add("pause/0.5");
            script.Add("dialog/Hold fast, my princess.");
            script.Add("dialog/Shadow Creature:  Begone!  She is imprisoned here without hope!");

            GameUtils.GetPlayerController().SetScript(script);
        }

        // Prison Scene
        if (this.currentLevel == 7)
        {
            List<string> script = new List<string>();
            script.Add("pause/0.5");
            script.Add("dialog/Ambushed!");

            GameUtils.GetPlayerController().SetScript(script);
        }

        // Upper Boss Scene
        if (this.currentLevel == 9)
        {
            // Only the music changes here, so the background colour set for the upper castle
            // carries over.
            GameObject.Find("Main Camera").GetComponent<AudioSource>().clip = this.boss;
            GameObject.Find("Main Camera").GetComponent<AudioSource>().Play();

            List<string> script = new List<string>();
            script.Add("pause/0.5");
            script.Add("dialog/Shadow Creature:  We have broken her!  What value is she anymore?  Leave her with us!");

            GameUtils.GetPlayerController().SetScript(script);
        }

        // Church Scene
        if (this.currentLevel == 10)
        {
            // The final level gets no script: it activates the princess object through the
            // spawner's static instance and switches to the ending music.
            ObjectSpawnerController.Get().SetupPrincess();

            GameObject.Find("Main Camera").GetComponent<Camera>().backgroundColor = new Color(0.2784314f, 0.2784314f, 0.2784314f, 1);
            GameObject.Find("Main Camera").GetComponent<AudioSource>().clip = this.ending;
            GameObject.Find("Main Camera").GetComponent<AudioSource>().Play();
        }
    }
}
