using UnityEngine;
using Dorterex.SuperTiled2Unity;

namespace Dorterex
{
    // ########################################################################
    // Controller for characters which move one whole tile at a time
    public abstract class CharacterTileMovementController : CollidableObjectController
    {
        protected float movementSpeed;
        protected Vector3 movementVector;

        private Vector3 departurePosition;
        private float movedDistance;

        // A non-zero movement vector carries the character to the adjacent tile in that direction
        void FixedUpdate()
        {
            if (this.movementVector == Vector3.zero)
            {
                return;
            }
            if (this.movedDistance == 0f)
            {
                this.departurePosition = this.transform.localPosition;
            }
            this.movedDistance += this.movementSpeed * Time.deltaTime;
            if (this.movedDistance < this.tileDimension)
            {
                this.transform.localPosition = this.departurePosition + this.movementVector * this.movedDistance;
                return;
            }

            // Arrived: exactly one tile further
            this.transform.localPosition = this.departurePosition + this.movementVector * this.tileDimension;
            this.currentTileCoordinates = this.currentTileCoordinates.GetAdjacentTileCoordinatesInDirection(this.movementVector);
            this.movementVector = Vector3.zero;
            this.movedDistance = 0f;
            this.onTileArrival();
        }

        protected abstract void onTileArrival();
    }
}
