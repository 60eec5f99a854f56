// Stand-in for the Unity engine and its packages, not their code: UI text, the Input System's keyboard,
// tilemaps and an empty SceneManager.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    // ########################################################################
    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.InputSystem
{
    // ########################################################################
    // A key: the host (the start or a test) sets isPressed; the frame finds whether it was pressed this frame
    public class KeyControl
    {
        private bool wasPressedLastFrame;

        public bool isPressed;

        public bool wasPressedThisFrame { get; private set; }

        public float ReadValue()
        {
            return this.isPressed ? 1f : 0f;
        }

        /// <summary>
        /// isPressed is a field that the host writes in this stub, while the Input System's
        /// isPressed is a read-only property taken from the device state. Here wasPressedThisFrame
        /// changes only when Latch runs, and Latch compares isPressed with its value at the
        /// previous Latch.
        /// </summary>
        internal void Latch()
        {
            this.wasPressedThisFrame = this.isPressed && !this.wasPressedLastFrame;
            this.wasPressedLastFrame = this.isPressed;
        }
    }

    // ########################################################################
    public class Keyboard
    {
        public readonly KeyControl wKey = new KeyControl();
        public readonly KeyControl aKey = new KeyControl();
        public readonly KeyControl sKey = new KeyControl();
        public readonly KeyControl dKey = new KeyControl();
        public readonly KeyControl kKey = new KeyControl();
        public readonly KeyControl lKey = new KeyControl();
        public readonly KeyControl jKey = new KeyControl();
        public readonly KeyControl iKey = new KeyControl();
        public readonly KeyControl pKey = new KeyControl();
        public readonly KeyControl upArrowKey = new KeyControl();
        public readonly KeyControl rightArrowKey = new KeyControl();
        public readonly KeyControl downArrowKey = new KeyControl();
        public readonly KeyControl leftArrowKey = new KeyControl();

        /// <summary>
        /// Keyboard.current starts out as a keyboard in this stub, unlike the Input System, where
        /// it is null while no keyboard is present.
        /// </summary>
        public static Keyboard current { get; internal set; } = new Keyboard();

        internal void Latch()
        {
            KeyControl[] keys = { this.wKey, this.aKey, this.sKey, this.dKey, this.kKey, this.lKey, this.jKey, this.iKey, this.pKey, this.upArrowKey, this.rightArrowKey, this.downArrowKey, this.leftArrowKey };
            foreach (KeyControl key in keys)
            {
                key.Latch();
            }
        }
    }
}

namespace UnityEngine.Tilemaps
{
    // ########################################################################
    public class TileBase : Object
    {
    }

    // ########################################################################
    // A grid of tiles; size is that of the bounds of the cells that hold a tile
    public class Tilemap : Component
    {
        private readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        /// <summary>
        /// The size is worked out again from the cells that hold a tile now, so it shrinks when
        /// tiles are removed. In Unity, size follows cellBounds, which does not shrink until
        /// CompressBounds is called.
        /// </summary>
        public Vector3Int size
        {
            get
            {
                if (this.tiles.Count == 0)
                {
                    return new Vector3Int(0, 0, 0);
                }
                int minX = int.MaxValue, maxX = int.MinValue, minY = int.MaxValue, maxY = int.MinValue;
                foreach (Vector3Int cell in this.tiles.Keys)
                {
                    minX = Math.Min(minX, cell.x);
                    maxX = Math.Max(maxX, cell.x);
                    minY = Math.Min(minY, cell.y);
                    maxY = Math.Max(maxY, cell.y);
                }
                return new Vector3Int(maxX - minX + 1, maxY - minY + 1, 1);
            }
        }

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null)
            {
                this.tiles.Remove(position);
            }
            else
            {
                this.tiles[position] = tile;
            }
        }

        public TileBase GetTile(Vector3Int position)
        {
            return this.tiles.TryGetValue(position, out TileBase tile) ? tile : null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // ########################################################################
    // Nothing of it is called: it is here so that the scripts' using directive compiles
    public static class SceneManager
    {
    }
}
