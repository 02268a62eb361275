/*
 * Gives ability objects a facing. SetDirection rotates the object to the direction's angle and
 * flips its vertical scale when that scale's sign differs from direction.x's sign. The force is
 * always the stored direction plus an upward minVerticalAngle, whatever the target.
 */
using UnityEngine;

public abstract class AbilityObjectDirectional : AbilityObjectCollider {

    private Vector3 flipScaleVertical = new Vector3(1f, -1f, 1f);
    private Vector2 direction;

    public void SetDirection(Vector2 direction) {
        this.direction = direction;
        if (Mathf.Sign(transform.localScale.y) != Mathf.Sign(direction.x)) {
            transform.localScale = Vector3.Scale(transform.localScale, flipScaleVertical);
        }
        transform.localRotation = Quaternion.AngleAxis(Mathf.Atan2(
            direction.y, direction.x) * Mathf.Rad2Deg, Vector3.forward);
    }

    protected override Vector2 GetForceDirection(Vector3 target) {
        return direction + new Vector2(0f, minVerticalAngle);
    }

}
