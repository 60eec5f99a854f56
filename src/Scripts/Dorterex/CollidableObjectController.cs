using UnityEngine;
using Dorterex.SuperTiled2Unity;

namespace Dorterex
{
    // ########################################################################
    // Controller for objects which stand on a tile and block it
    public class CollidableObjectController : MonoBehaviour
    {
        public Vector3Int startingTileCoordinates;

        protected float tileDimension;
        protected Vector3Int currentTileCoordinates;

        // Start is called before the first frame update
        protected virtual void Start()
        {
            this.currentTileCoordinates = this.startingTileCoordinates;
            this.transform.localPosition = this.currentTileCoordinates.GetPositionVector(this.tileDimension);
        }

        public Vector3Int GetCurrentTileCoordinates()
        {
            return this.currentTileCoordinates;
        }
    }
}
