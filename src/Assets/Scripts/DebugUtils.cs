/*
 * Debug helpers for the tile grid: one draws the outline of a single tile with Unity debug lines,
 * the other turns a tile path into a comma-separated string for logging.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using Dorterex;

public class DebugUtils
{

    public static void DrawTileBorder(Vector3Int tileCoordinate)
    {
        DebugUtils.DrawTileBorder(tileCoordinate, Color.white);
    }

    public static void DrawTileBorder(Vector3Int tileCoordinate, Color color)
    {
        // The tile coordinate is scaled by TILE_WIDTH and used as the square's top-left corner, so
        // the square extends right and down. For example, tile (2,-3) spans x 0.32 to 0.48 and y
        // -0.48 to -0.64.
        Vector3 tilePosition = new Vector3(tileCoordinate.x * GameUtils.TILE_WIDTH, tileCoordinate.y * GameUtils.TILE_WIDTH);
        Debug.DrawLine(tilePosition, tilePosition + new Vector3(0, -GameUtils.TILE_WIDTH, 0), color);
        Debug.DrawLine(tilePosition + new Vector3(GameUtils.TILE_WIDTH, 0, 0), tilePosition + new Vector3(GameUtils.TILE_WIDTH, -GameUtils.TILE_WIDTH, 0), color);
        Debug.DrawLine(tilePosition, tilePosition + new Vector3(GameUtils.TILE_WIDTH, 0, 0), color);
        Debug.DrawLine(tilePosition + new Vector3(0, -GameUtils.TILE_WIDTH, 0), tilePosition + new Vector3(GameUtils.TILE_WIDTH, -GameUtils.TILE_WIDTH, 0), color);
    }

    public static string PathToString(List<Vector3Int> path)
    {
        string pathString = "";
        // Every step, the last included, is followed by ", "; an empty path gives an empty string.
        foreach (Vector3Int step in path) {
            pathString += step + ", ";
        }
        return pathString;
    }

}
