/*
 * Static lookups shared by the game scripts. The player controller and the walls tilemap are found
 * by object name once and then cached, and a boolean map of open wall tiles is built from that
 * tilemap and cached until ResetWallsBoundaryMap clears it. Callers can ask for a version of that
 * map in which tiles held by objects tagged CollidableObject are closed, and can find the
 * controller standing on a given tile. The maps are indexed [x, -y], so tile (3,-5) reads element
 * [3,5].
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using Dorterex;
using Dorterex.SuperTiled2Unity;

public class GameUtils
{

    public static float TILE_WIDTH = 0.16f;

    private static PlayerController playerController;

    private static Tilemap wallsTilemap;
    private static bool[,] wallsBoundaryMap;

    public static PlayerController GetPlayerController()
    {
        if (playerController == null)
        {
            // Static fields survive scene loads, but a destroyed Unity object compares equal to
            // null, so the lookup runs again once the old player is gone.
            playerController = GameObject.Find("Player").GetComponent<PlayerController>();
        }
        return playerController;
    }

    public static Tilemap GetWallsTilemap()
    {
        if (wallsTilemap == null)
        {
            wallsTilemap = GameObject.Find("Walls").GetComponent<Tilemap>();
        }
        return wallsTilemap;
    }

    public static bool[,] GetWallsBoundaryMap()
    {
        return GetWallsBoundaryMap(false);
    }

    public static bool[,] GetWallsBoundaryMap(bool includeCollidableObjects)
    {
        if (wallsBoundaryMap == null)
        {
            wallsBoundaryMap = SuperMapUtils.CreateBoundaryMap(GetWallsTilemap());
        }
        if (!includeCollidableObjects)
        {
            return wallsBoundaryMap;
        }
        // The marks go on a copy, so the cached walls-only map stays unchanged for later callers.
        bool[,] boundaryMap = new bool[wallsBoundaryMap.GetLength(0), wallsBoundaryMap.GetLength(1)];
        for (int xIndex = 0; xIndex < wallsBoundaryMap.GetLength(0); xIndex++)
        {
            for (int yIndex = 0; yIndex < wallsBoundaryMap.GetLength(1); yIndex++)
            {
                boundaryMap[xIndex, yIndex] = wallsBoundaryMap[xIndex, yIndex];
            }
        }
        GameObject[] collidableObjects = GameObject.FindGameObjectsWithTag("CollidableObject");
        foreach (GameObject collidableObject in collidableObjects)
        {
            Vector3Int tileCoordinates = collidableObject.GetComponent<CollidableObjectController>().GetCurrentTileCoordinates();
            // False marks the occupied tile as closed, the same value a wall has in the cached
            // map.
            boundaryMap[tileCoordinates.x, -tileCoordinates.y] = false;
        }
        return boundaryMap;
    }

    public static void ResetWallsBoundaryMap()
    {
        wallsBoundaryMap = null;
    }

    public static CollidableObjectController GetCollidableObject(Vector3Int tileCoordinates)
    {
        GameObject[] collidableObjects = GameObject.FindGameObjectsWithTag("CollidableObject");
        foreach (GameObject collidableObject in collidableObjects)
        {
            CollidableObjectController collidableObjectController = collidableObject.GetComponent<CollidableObjectController>();
            // Each call scans every tagged object in the scene and returns the first one on the
            // tile, or null if there is none.
            if (collidableObjectController.GetCurrentTileCoordinates() == tileCoordinates)
            {
                return collidableObjectController;
            }
        }
        return null;
    }

}
