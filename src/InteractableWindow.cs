/*
 * Window base tied to the scene's TownInteractable of type T, found in Awake and looked up again
 * whenever the cached reference reads as null.
 */
using UnityEngine;

public abstract class InteractableWindow<T> : Window where T : TownInteractable {

    private T townInteractable;

    protected override void Awake () {
        base.Awake();
        FindTownInteractable();
    }

    protected T TownInteractable {
        get {
            if (townInteractable == null) {
                FindTownInteractable();
            }
            return townInteractable;
        }
    }

    private void FindTownInteractable () {
        townInteractable = FindObjectOfType<T>();
    }

}
