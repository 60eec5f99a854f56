/*
 * Converts a Walls tilemap into a grid of open tiles and finds routes over that grid.
 * CreateBoundaryMap samples the tilemap into a bool grid. GetTileCoordinatePath runs a
 * breadth-first search on the grid, and GetTileCoordinatePathUntilBoundary walks in a straight
 * line. Both rely on IsOpen, which turns a tile coordinate into a grid index and treats anything
 * outside the grid as closed. The extension methods turn tile coordinates into world positions and
 * into neighbouring tiles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace Dorterex.SuperTiled2Unity
{
    // ########################################################################
    // Tile utilities for maps imported from Tiled.  Tile (x, y) has y <= 0 and is the Walls cell (x, y).
    // Boundary maps are indexed [x, -y], where true is an open tile.
    public static class SuperMapUtils
    {
        // Up, right, down, left: the order in which neighbours are tried
        private static readonly Vector3Int[] DIRECTIONS = { new Vector3Int(0, 1, 0), new Vector3Int(1, 0, 0), new Vector3Int(0, -1, 0), new Vector3Int(-1, 0, 0) };

        /// <summary>
        /// Samples cells x from 0 to size.x - 1 and y from 0 down to -(size.y - 1); cells outside
        /// that range are not read. For example, a size of (3, 2) reads (0,0), (0,-1), (1,0),
        /// (1,-1), (2,0) and (2,-1).
        /// </summary>
        public static bool[,] CreateBoundaryMap(Tilemap tilemap)
        {
            Vector3Int size = tilemap.size;
            bool[,] boundaryMap = new bool[size.x, size.y];
            for (int xIndex = 0; xIndex < size.x; xIndex++)
            {
                for (int yIndex = 0; yIndex < size.y; yIndex++)
                {
                    // A cell with no tile is open (true); any tile makes it closed.
                    boundaryMap[xIndex, yIndex] = tilemap.GetTile(new Vector3Int(xIndex, -yIndex, 0)) == null;
                }
            }
            return boundaryMap;
        }

        public static Vector3 GetPositionVector(this Vector3Int tileCoordinates, float tileWidth)
        {
            // Scales x and y by the tile width and sets z to 0. For example, (2, -3) with width 1
            // gives (2, -3, 0).
            return new Vector3(tileCoordinates.x * tileWidth, tileCoordinates.y * tileWidth, 0);
        }

        public static Vector3Int GetAdjacentTileCoordinatesInDirection(this Vector3Int tileCoordinates, Vector3 direction)
        {
            // Each component is rounded with Math.Round's default to-even rounding. For example,
            // (1, 0) and (0.9, 0) both step x by one, while 0.5 rounds to 0 and gives no step. z
            // is kept as it is.
            return new Vector3Int(tileCoordinates.x + (int)Math.Round(direction.x), tileCoordinates.y + (int)Math.Round(direction.y), tileCoordinates.z);
        }

        public static bool IsAdjacentTileEmpty(Tilemap tilemap, Vector3Int tileCoordinates, Vector3 direction)
        {
            // Reads the tilemap itself, not a boundary map, so any cell without a tile, even one
            // far outside the walls, counts as empty.
            return tilemap.GetTile(tileCoordinates.GetAdjacentTileCoordinatesInDirection(direction)) == null;
        }

        // Shortest path over open tiles: the start left out, the end included, empty when there is none
        public static List<Vector3Int> GetTileCoordinatePath(bool[,] boundaryMap, Vector3Int startTileCoordinates, Vector3Int endTileCoordinates)
        {
            Dictionary<Vector3Int, Vector3Int> previousTiles = new Dictionary<Vector3Int, Vector3Int>();
            Queue<Vector3Int> frontier = new Queue<Vector3Int>();
            // previousTiles is both the visited set and the back-link table. The start links to
            // itself so the rebuild loop below has a place to stop.
            previousTiles[startTileCoordinates] = startTileCoordinates;
            frontier.Enqueue(startTileCoordinates);
            // The search ends as soon as the end tile is discovered, without waiting for it to be
            // dequeued. If start equals end, the loop never runs and the returned path is empty.
            while (frontier.Count > 0 && !previousTiles.ContainsKey(endTileCoordinates))
            {
                Vector3Int tileCoordinates = frontier.Dequeue();
                foreach (Vector3Int direction in DIRECTIONS)
                {
                    Vector3Int nextTileCoordinates = tileCoordinates + direction;
                    // Only neighbours are checked with IsOpen, so the start may be closed while
                    // the end must be open to be reached. The order of DIRECTIONS decides which of
                    // several equally short paths is kept.
                    if (IsOpen(boundaryMap, nextTileCoordinates) && !previousTiles.ContainsKey(nextTileCoordinates))
                    {
                        previousTiles[nextTileCoordinates] = tileCoordinates;
                        frontier.Enqueue(nextTileCoordinates);
                    }
                }
            }

            List<Vector3Int> path = new List<Vector3Int>();
            if (previousTiles.ContainsKey(endTileCoordinates))
            {
                // Walks the back-links from the end to the start, inserting at the front so the
                // list runs from start to end. For example, a start of (0,0) and an end of (2,0)
                // on an open row give (1,0), (2,0).
                for (Vector3Int tileCoordinates = endTileCoordinates; tileCoordinates != startTileCoordinates; tileCoordinates = previousTiles[tileCoordinates])
                {
                    path.Insert(0, tileCoordinates);
                }
            }
            return path;
        }

        // The tiles from the adjacent one on, while they are open
        public static List<Vector3Int> GetTileCoordinatePathUntilBoundary(bool[,] boundaryMap, Vector3Int startTileCoordinates, Vector3 direction)
        {
            List<Vector3Int> path = new List<Vector3Int>();
            // The start tile itself is never tested. If the adjacent tile is closed or off the
            // grid, the path is empty.
            Vector3Int tileCoordinates = startTileCoordinates.GetAdjacentTileCoordinatesInDirection(direction);
            while (IsOpen(boundaryMap, tileCoordinates))
            {
                path.Add(tileCoordinates);
                tileCoordinates = tileCoordinates.GetAdjacentTileCoordinatesInDirection(direction);
            }
            return path;
        }

        private static bool IsOpen(bool[,] boundaryMap, Vector3Int tileCoordinates)
        {
            // The short-circuit order keeps the array read in range. For example, (2, -1) reads
            // boundaryMap[2, 1], while (2, 1) is closed because y must be zero or below.
            return tileCoordinates.x >= 0 && tileCoordinates.x < boundaryMap.GetLength(0) &&
                tileCoordinates.y <= 0 && -tileCoordinates.y < boundaryMap.GetLength(1) &&
                boundaryMap[tileCoordinates.x, -tileCoordinates.y];
        }
    }
}
