/*
 * A vendor stand interactable that plays coin particles for trades and a smoke puff from the
 * vendor's head. Entering and leaving only toggle the PlayerInteracting animator bool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VendorStand : TownInteractable
{
    public Vector2 merchantPostionOffset;

    public GameObject spendCoinParticles;
    public GameObject collectCoinParticles;

    private ParticleSystem smokeExhaleParticles;

    protected override void Awake()
    {
        base.Awake();

        // Follows the Vendor/Head/SmokeExhale child path once, so VendorExhaleSmoke needs no
        // lookup.
        smokeExhaleParticles = transform.Find("Vendor").Find("Head").Find("SmokeExhale").GetComponent<ParticleSystem>();

        FindWindow<Vendor>();
    }

    protected override IEnumerator EnterInteract(Player player)
    {
        animator.SetBool("PlayerInteracting", true);
        yield return null;
    }

    protected override IEnumerator ExitInteract(Player player)
    {
        animator.SetBool("PlayerInteracting", false);
        yield return null;
    }

    public void PlayerSellItem()
    {
        // On a sale, coins are collected at the player's offset and spent at the merchant's
        // offset; PlayerBuyItem swaps the two.
        Instantiate(collectCoinParticles, transform.position + (Vector3)playerPositionOffset, Quaternion.identity);
        Instantiate(spendCoinParticles, transform.position + (Vector3)merchantPostionOffset, Quaternion.identity);
    }

    public void PlayerBuyItem()
    {
        Instantiate(spendCoinParticles, transform.position + (Vector3)playerPositionOffset, Quaternion.identity);
        Instantiate(collectCoinParticles, transform.position + (Vector3)merchantPostionOffset, Quaternion.identity);
    }

    public void VendorExhaleSmoke()
    {
        smokeExhaleParticles.Play();
    }
}
