/*
 * A rigidbody projectile that turns to face its velocity every frame. It tries to destroy itself
 * when it moves slower than minVelocity or when a collision counts as a hit. Its Destroy stops
 * physics and plays the "Destroy" animation before the base teardown runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityObjectProjectile : AbilityObjectDirectional {

    public float minVelocity;

    private Rigidbody2D rigidBody2D;

    protected override void Awake() {
        base.Awake();
        rigidBody2D = GetComponent<Rigidbody2D>();
    }

    protected override void Update() {
        base.Update();
        // A zero velocity normalizes to a zero vector, which gives a direction of angle 0.
        SetDirection(Vector3.Normalize(rigidBody2D.velocity));
        if (Vector3.Magnitude(rigidBody2D.velocity) < minVelocity) {
            TryDestroy();
        }
    }

    protected override bool OnCollision(Collider2D collision) {
        bool destroy = base.OnCollision(collision);
        if (destroy) {
            TryDestroy();
        }
        return destroy;
    }

    protected override bool CollideWithBlock(Block block) {
        base.CollideWithBlock(block);
        // Every block is impacted, but only solid blocks, or platforms reached while falling, stop
        // the projectile. Moving upward, it passes through platforms.
        return block.blockType.IsSolid() || (block.blockType == BlockType.Platform && rigidBody2D.velocity.y < 0f);
    }

    protected override IEnumerator Destroy() {
        // Physics stops first so the projectile doesn't keep moving or colliding while the destroy
        // animation plays.
        rigidBody2D.simulated = false;
        animator.SetTrigger("Destroy");
        yield return StartCoroutine(base.Destroy());
    }

    // this is for when power magnifies the AbilityObjectProjectile after it's spawned
    public void SetVelocity(Vector2 velocity) {
        rigidBody2D.velocity = velocity;
    }

    public void SetGravity(float gravityScale) {
        rigidBody2D.gravityScale = gravityScale;
    }

    public override void SetScale(Vector3 scale) {
        base.SetScale(scale);
        // This multiplies the current width, so repeated calls compound. Example: a width of 0.5
        // scaled by 2 becomes 1.
        GetComponent<TrailRenderer>().startWidth *= scale.x;
    }

    public override void SetColor(Color color) {
        base.SetColor(color);
        Light light = transform.Find("Point light").GetComponent<Light>();
        var particleSystem = transform.Find("Particle System").GetComponent<ParticleSystem>();
        if (light != null) {
            light.color = color;
        }
        if (particleSystem != null) {
            var main = particleSystem.main;
            main.startColor = color;
        }
    }

}
