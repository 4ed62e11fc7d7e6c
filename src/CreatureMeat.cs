/*
 * Creature moved by physics: SetMoveDirection adds a single impulse of the stored speed along the
 * normalized direction; SplashByStep does nothing here and is left for subclasses.
 */
using UnityEngine;

public class CreatureMeat : Creature {
    private float _moveSpeed;

    public virtual void InitCreatureMeat (
        float x, 
        float y, 
        float width, 
        float height, 
        float weight,
        float moveSpeed
     ) {
        InitCreature(x, y, width, height);
        _moveSpeed = moveSpeed;
    }

    public void SetMoveDirection(Rigidbody rigidbody, Vector3 dir) {
        // The direction is normalized, so the impulse strength depends only on _moveSpeed; a zero
        // vector gives no force.
        rigidbody.AddForce(dir.normalized*_moveSpeed, ForceMode.Impulse);
    }

    public virtual void SplashByStep () {}
}
