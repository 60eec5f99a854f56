using UnityEngine;

// ########################################################################
// Setup chests and enemies on the first frame of the scene
public class MapSetup : MonoBehaviour
{
    private bool setupDone;

    // Start is called before the first frame update
    void Start()
    {
        this.setupDone = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!setupDone)
        {
            ObjectSpawnerController.SetupChests();
            ObjectSpawnerController.SetupEnemies();
            this.setupDone = true;
        }
    }
}
