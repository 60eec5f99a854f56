/*
 * Turns objects tagged Chest or Enemy into working objects by retagging them CollidableObject and
 * attaching ChestController or EnemyController. It also keeps a static instance so the princess
 * object can be activated later.
 */
using UnityEngine;

public class ObjectSpawnerController : MonoBehaviour
{
    private static ObjectSpawnerController controller;
    public GameObject princess;

    public static ObjectSpawnerController Get()
    {
        return controller;
    }

    // Start is called before the first frame update
    void Start()
    {
        controller = this;
        SetupChests();
    }

    public static void SetupChests()
    {
        GameObject[] chests = GameObject.FindGameObjectsWithTag("Chest");

        foreach (GameObject chest in chests)
        {
            // Retagging before adding the component means a repeated call no longer finds this
            // object, so it never gets a second controller.
            chest.tag = "CollidableObject";
            chest.AddComponent<ChestController>();
        }
    }

    public static void SetupEnemies()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in enemies)
        {
            enemy.tag = "CollidableObject";
            enemy.AddComponent<EnemyController>();
        }
    }

    public void SetupPrincess()
    {
        this.princess.SetActive(true);
    }
}
