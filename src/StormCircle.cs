/*
 * Tracks whether the player is outside a circle trigger scaled by Size: leaving the collider marks
 * the player as in the storm, and re-entering clears that.
 */
using UnityEngine;

public class StormCircle : MonoBehaviour
{
   private bool playerInStorm;
   private CircleCollider2D circleCollider2D;

   public float Size { get; private set; }

   private void Awake()
   {
      this.circleCollider2D = GetComponent<CircleCollider2D>();
   }

   private void OnTriggerEnter2D(Collider2D collision)
   {
      if(playerInStorm && Player.IsMyCollider(collision))
      {
         this.playerInStorm = false;
      }
   }

   private void OnTriggerExit2D(Collider2D collision)
   {
      if(!playerInStorm && Player.IsMyCollider(collision))
      {
         this.playerInStorm = true;
      }
   }

   public void SetSize(float size)
   {
      this.Size = size;
      transform.localScale = new Vector3(size, size, size);
      // The collider is enabled only while Size is above zero; at zero or below, the circle counts
      // as closed and PlayerInStorm is true wherever the player stands.
      circleCollider2D.enabled = Shrinking;
   }

   public bool PlayerInStorm
   {
      get
      {
         return this.playerInStorm || this.Closed;
      }
   }

   public bool Shrinking
   {
      get
      {
         return this.Size > 0;
      }
   }

   private bool Closed
   {
      get
      {
         return !Shrinking;
      }
   }
}
