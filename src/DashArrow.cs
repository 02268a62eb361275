/*
 * Aims and shows a dash-direction arrow. SetRotation stores the vector and left or right facing,
 * and the visibility methods toggle animator flags and particles.
 */
using UnityEngine;

public class DashArrow : MonoBehaviour 
{
  public float minVerticalAngle;

  public Vector3 Vector { get; private set; }
  public Direction Direction { get; private set; }

  Animator animator;
  ParticleSystem particles;

  void Awake()
  {
    animator = GetComponent<Animator>();
    particles = transform.Find("Particles").GetComponent<ParticleSystem>();
    EnableParticles(false);
  }

  public void SetRotation(Vector3 vector)
  {
    // Vectors pointing too far down are replaced by a unit horizontal x and y = minVerticalAngle.
    // With minVerticalAngle -0.2, (0.3, -0.9) becomes (1, -0.2).
    if (vector.y < minVerticalAngle) 
    {
      vector.x = Mathf.Sign(vector.x);
      vector.y = minVerticalAngle;
    }

    Vector = vector;
    Direction = vector.x < 0f ? Direction.Left : Direction.Right;
    // Rotates about z by the vector's angle in degrees, so (1, 1) gives 45.
    transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(vector.y, vector.x) * Mathf.Rad2Deg);
  }

  public void Hide()
  {
    SetArrowVisible(false);
    SetTrailVisible(false);
    EnableParticles(false);
  }

  public void SetArrowVisible(bool visible = true)
  {
    animator.SetBool("ArrowVisible", visible);
  }

  public void SetTrailVisible(bool visible = true)
  {
    animator.SetBool("TrailVisible", visible);
  }

  public void EnableParticles(bool enable = true)
  {
    if (enable)
    {
      particles.Play(true);
      // Uses the Direction from the last SetRotation, so rotation should be set before enabling
      // particles.
      animator.SetFloat("ParticlesDirection", Direction.Value());
    }
    else 
    {
      particles.Stop(true);
    }
  }
}
