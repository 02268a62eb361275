/*
 * Adds nothing to AbilityObject, so it behaves exactly like the base class.
 */
using UnityEngine;

public class AbilityObjectSelf : AbilityObject {

}
