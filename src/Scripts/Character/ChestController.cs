/*
 * Chest that reads its contents and starting tile from Tiled custom properties on its parent, then
 * places itself on that tile. Interact grants the reward and removes the chest. A potion shows a
 * dialog and raises the player's potion count, while attack chests give the player a dialog script
 * and unlock the matching attack flag.
 */
using System.Collections.Generic;
using UnityEngine;
using SuperTiled2Unity;
using Dorterex.SuperTiled2Unity;

// ########################################################################
// Controller for all chests to parse metadata and assign appropriate rewards
public class ChestController : InteractiveObjectController
{
    private string contents;

	protected override void Start () 
    {
        this.tileDimension = GameUtils.TILE_WIDTH;

        this.gameObject.tag = "CollidableObject";

        SuperCustomProperties customPropertiesContainer = this.GetComponentInParent<SuperTiled2Unity.SuperCustomProperties>();
        foreach (CustomProperty property in customPropertiesContainer.m_Properties)
        {
            if (property.m_Name == "contents")
            {
                this.contents = property.m_Value;
            }
            else if (property.m_Name == "startingTileCoordinates")
            {
                // The value is expected as "x,y"; int.Parse throws on non-numeric parts, and a
                // value with no comma fails at index 1.
                string[] coordinates = property.m_Value.Split(',');
                int coordinatesX = int.Parse(coordinates[0]);
                int coordinatesY = int.Parse(coordinates[1]);
                Debug.Log(coordinatesX + "," + coordinatesY);

                this.startingTileCoordinates = new Vector3Int(coordinatesX, coordinatesY, 0);
            }
        }

        // Both properties are assigned before base Start runs.
        base.Start();

        // Y is shifted down by one tile: with tile size t, starting tile (2,-3) is placed at (2t,
        // -4t).
        this.transform.position = new Vector3(this.startingTileCoordinates.x * this.tileDimension, this.startingTileCoordinates.y * this.tileDimension - this.tileDimension, 0);
	}

    public override void Interact()
    {
        Debug.Log("Opened!");

        // The potion case shows a dialog directly instead of a script, and any unrecognised
        // contents value grants nothing.
        if (this.contents == "potion")
        {
            Dialog.GetDialog().ShowDialog("Found a potion!");
            GameUtils.GetPlayerController().numPotions++;
        }
        else if (this.contents == "line")
        {
            List<string> script = new List<string>();
            script.Add("dialog/Learned Line Attack!  Hold 'L' and push a direction key to attack enemies in a line!");
            script.Add("pause/1.0");
            script.Add("dialog/Oh princess, there is still yet hope within these walls!");

            GameUtils.GetPlayerController().SetScript(script);
            // The flag is set right after the script is handed over, so the attack is available as
            // soon as Interact returns.
            GameUtils.GetPlayerController().hasLineAttack = true;
        }
        else if (this.contents == "pushback")
        {
            List<string> script = new List<string>();
            script.Add("dialog/Learned Pushback Attack!  Hold 'J' and push a direction key to push back enemies around you!");
            script.Add("pause/1.0");
            script.Add("dialog/My princess, if only you had this to push back this darkness you face.");

            GameUtils.GetPlayerController().SetScript(script);
            GameUtils.GetPlayerController().hasPushbackAttack = true;
        }
        else if (this.contents == "blast")
        {
            List<string> script = new List<string>();
            script.Add("dialog/Learned Blast Attack!  Hold 'I' and push a direction key to blast enemies in front of you!");
            script.Add("pause/1.0");
			script.Add("dialog/I'm almost there, my princess.  Hold on!");

            GameUtils.GetPlayerController().SetScript(script);
            GameUtils.GetPlayerController().hasBlastAttack = true;
        }

        // Destroyed in every case, so each chest can be opened only once.
        GameObject.Destroy(this.gameObject);
    }
}
