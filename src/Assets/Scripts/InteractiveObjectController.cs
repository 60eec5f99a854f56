/*
 * Abstract collidable base that sets a one-tile dimension before base Start and requires Interact.
 */
using UnityEngine;
using Dorterex;

public abstract class InteractiveObjectController : CollidableObjectController
{
    protected override void Start()
    {
        this.tileDimension = GameUtils.TILE_WIDTH;

        base.Start();
    }

    public abstract void Interact();
}
