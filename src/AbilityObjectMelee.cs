/*
 * A directional melee object that starts its "Swipe" animation as soon as it wakes.
 */
using UnityEngine;

public class AbilityObjectMelee : AbilityObjectDirectional {

    protected override void Awake() {
        base.Awake();
        animator.SetTrigger("Swipe");
    }

}
