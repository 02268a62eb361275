/*
 * A collectible pickup that shows its ability effect's icon. On the first contact with the
 * player's collider it plays its Collect animation, hands itself to the player and plays a sound.
 */
using UnityEngine;

public class Powerup : MonoBehaviour
{
   public Element element;
   public AbilityEffect abilityEffect;
   public AudioClip collectSound;

   private Animator animator;
   private SpriteRenderer icon;
   private bool collected;

   private void Awake()
   {
      this.animator = GetComponent<Animator>();
      this.icon = transform.Find("Icon").GetComponent<SpriteRenderer>();
   }

   private void OnTriggerEnter2D(Collider2D collision)
   {
      if(Player.IsMyCollider(collision))
      {
         TryCollect(collision.gameObject.GetComponent<Player>());
      }
   }

   private void TryCollect(Player player)
   {
      if(!collected)
      {
         // The flag is set first, so repeated trigger contacts cannot collect the same powerup
         // twice.
         this.collected = true;
         this.animator.SetTrigger("Collect");
         player.CollectPowerup(this);
         AudioSourceManager.Instance.PlaySound(collectSound, transform.position, 0.2f);
      }
   }

   private void Destroy()
   {
      Destroy(gameObject);
   }

   public void SetAbilityEffect(AbilityEffect abilityEffect)
   {
      this.abilityEffect = abilityEffect;
      SetIcon(abilityEffect.icon);
   }

   private void SetIcon(Sprite sprite)
   {
      icon.sprite = sprite;
   }
}
