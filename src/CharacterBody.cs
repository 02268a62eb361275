/*
 * Drives a character's visual rig. Awake looks up the head, body, hands, feet, wings, held-object
 * renderers and bounds-check points by child name, so a prefab missing any of those names fails
 * there. SetLookAngle smooths head and hand rotation toward an aim angle, SetBody instantiates a
 * part set's pieces under the matching transforms, and line casts between paired check points
 * report ground and step contact. SetFacingDirection flips the rig through its x scale. The
 * ground-gated spawn methods play sounds through the AudioSource given to SetAudioSource and rely
 * on the contact cached by the last OnGround read.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CharacterBodySound
{
    public RandomAudioClipCollection footStep;
    public RandomAudioClipCollection skid;
    public RandomAudioClipCollection land;
}

public class CharacterBody : MonoBehaviour
{
    public CharacterBodySound sound;
    public float lookSmoothingHead;
    public float lookSmoothingHands;
    public Direction facingDirection;
    public GameObject dustPuff;
    public GameObject slideEffect;
    public GameObject landingEffect;
    public GameObject skiddingEffect;
    public GameObject slamFallEffect;
    public GameObject slamLandEffect;
    public float footEffectSpawnOffset;
    public float landingEffectSpawnOffset;
    public float skiddingEffectSpawnOffset;
    public float slidingEffectSpawnOffset;
    private Transform hands;
    private SpriteRenderer leftHeldObject;
    private SpriteRenderer rightHeldObject;
    private Dictionary<BodyPart, GameObject> bodyParts;
    private Transform centerPoint;
    private Transform groundCheckBack;
    private Transform groundCheckFront;
    private Transform stepCheckBackTop;
    private Transform stepCheckBackBottom;
    private Transform stepCheckFrontTop;
    private Transform stepCheckFrontBottom;
    /// <summary>
    /// The OnGround getter caches its result here, and the spawn methods read this copy without
    /// casting again.
    /// </summary>
    private bool onGround;
    private float lastHeadAngle;
    private float lastHandsAngle;
    private AudioSource audioSource;

    void Awake()
    {
        facingDirection = Direction.Right;
        hands = transform.Find("Hands");
        // Wings are looked up under Body, and hands under the Hands pivot; every other part is
        // looked up directly under this transform.
        var body = transform.Find(BodyPart.Body.ToString());
        bodyParts = new Dictionary<BodyPart, GameObject>() 
        {
            {BodyPart.Head, transform.Find(BodyPart.Head.ToString()).gameObject},
            {BodyPart.Body, body.gameObject },
            {BodyPart.LeftHand, hands.Find(BodyPart.LeftHand.ToString()).gameObject },
            {BodyPart.RightHand, hands.Find(BodyPart.RightHand.ToString()).gameObject },
            {BodyPart.LeftFoot, transform.Find(BodyPart.LeftFoot.ToString()).gameObject },
            {BodyPart.RightFoot, transform.Find(BodyPart.RightFoot.ToString()).gameObject },
            {BodyPart.LeftWing, body.Find(BodyPart.LeftWing.ToString()).gameObject },
            {BodyPart.RightWing, body.Find(BodyPart.RightWing.ToString()).gameObject }
        };
        var boundsChecks = transform.Find("BoundsChecks");
        centerPoint = boundsChecks.Find("CenterPoint");
        groundCheckBack = boundsChecks.Find("GroundCheckBack");
        groundCheckFront = boundsChecks.Find("GroundCheckFront");
        stepCheckBackTop = boundsChecks.Find("StepCheckBackTop");
        stepCheckBackBottom = boundsChecks.Find("StepCheckBackBottom");
        stepCheckFrontTop = boundsChecks.Find("StepCheckFrontTop");
        stepCheckFrontBottom = boundsChecks.Find("StepCheckFrontBottom");
        leftHeldObject = GetBodyPartTransform(BodyPart.LeftHand).Find("HeldObject").GetComponent<SpriteRenderer>();
        rightHeldObject = GetBodyPartTransform(BodyPart.RightHand).Find("HeldObject").GetComponent<SpriteRenderer>();
    }

    public void SetLookAngle(float angle, bool headLocked = false, bool handsLocked = false)
    {
        if(!headLocked)
        {
            // GetLastAngle uses the transform's current z rotation unless it is exactly 0, in
            // which case it falls back to the stored angle. Each call moves only part of the way:
            // a last angle of 10, a target of 90 and smoothing 0.5 give 50.
            lastHeadAngle = GetLastAngle(lastHeadAngle, bodyParts[BodyPart.Head].transform.rotation);
            bodyParts[BodyPart.Head].transform.rotation = Quaternion.Euler(0, 0, Mathf.LerpAngle(lastHeadAngle, angle, lookSmoothingHead));
        }
        if (!handsLocked)
        {
            lastHandsAngle = GetLastAngle(lastHandsAngle, hands.rotation);
            hands.rotation = Quaternion.Euler(0, 0, Mathf.LerpAngle(lastHandsAngle, angle, lookSmoothingHands));
        }
    }

    public void SetBody(CharacterBodyParts newBodyParts)
    {
        if(newBodyParts == null)
        {
            return;
        }
        // Every BodyPart value that the set provides must be a key in bodyParts, because
        // GetBodyPartTransform indexes the dictionary directly. New pieces are added as children,
        // and any existing children are left in place.
        foreach (BodyPart bodyPart in System.Enum.GetValues(typeof(BodyPart)))
        {
            GameObject bodyPartGameObject = newBodyParts.GetBodyPart(bodyPart);
            if(bodyPartGameObject != null)
            {
                Instantiate(bodyPartGameObject, GetBodyPartTransform(bodyPart));
            }
        }
    }

    public Vector3 Position 
    { 
        get { return centerPoint.position; }
        set { centerPoint.position = value; }
    }

    public bool OnGround
    {
        get
        {
            // The mask is inverted, so the cast hits every layer except Character.
            onGround = Physics2D.Linecast(groundCheckFront.position, groundCheckBack.position, ~GameLayer.Character.GetMask());
            return onGround;
        }
    }

    public bool AgainstStep(Direction direction)
    {
        // None never counts as touching a step. A direction equal to the facing uses the front
        // check pair, and any other direction uses the back pair.
        if (direction == Direction.None)
        {
            return false;
        }
        else if(direction == facingDirection)
        {
            return AgainstStepFront;
        }
        else
        {
            return AgainstStepBack;
        }
    }

    public bool AgainstStepBack
    {
        // The step casts exclude only the Ability layer, whereas the ground cast excludes only
        // Character.
        get { return Physics2D.Linecast(stepCheckBackTop.position, stepCheckBackBottom.position, ~GameLayer.Ability.GetMask()); }
    }
    public bool AgainstStepFront
    {
        get { return Physics2D.Linecast(stepCheckFrontTop.position, stepCheckFrontBottom.position, ~GameLayer.Ability.GetMask()); }
    }

    private Transform GetBodyPartTransform(BodyPart bodyPart)
    {
        return bodyParts[bodyPart].transform;
    }
    
    private Vector3 GetBodyPartPosition(BodyPart bodyPart)
    {
        return GetBodyPartTransform(bodyPart).position;
    }

    public void SetHeldObject(Sprite sprite, bool leftHand = true)
    {
        if(leftHand)
        {
            leftHeldObject.sprite = sprite;
            return;
        }
        rightHeldObject.sprite = sprite;
    }

    public void SetFacingDirection(Direction direction)
    {
        // Directions that are not horizontal are ignored. Because the check points are children,
        // their world positions follow this x scale.
        if (direction.IsHorizontal())
        {
            this.facingDirection = direction;
            this.transform.localScale = new Vector3(this.facingDirection.Value(), this.transform.localScale.y, this.transform.localScale.z);
        }
    }

    public void SpawnDustPuff(BodyPart bodyPart)
    {
        // This check uses the cached onGround, so it reflects the last OnGround read rather than a
        // fresh cast.
        if (onGround)
        {
            audioSource.PlayOneShot(sound.footStep.GetAudioClip());
            var offset = Vector3.down * footEffectSpawnOffset;
            GameObject.Instantiate(dustPuff, GetBodyPartPosition(bodyPart) + offset, Quaternion.identity);
        }
    }

    public void SpawnLandingEffect()
    {
        if (onGround)
        {
            audioSource.PlayOneShot(sound.land.GetAudioClip());
            var offset = Vector3.down * landingEffectSpawnOffset;
            GameObject.Instantiate(landingEffect, GetBodyPartPosition(BodyPart.Body) + offset, Quaternion.identity);
        }
    }

    public void SpawnSkidEffect(Direction direction)
    {
        if (onGround)
        {
            audioSource.PlayOneShot(sound.skid.GetAudioClip());
            // The product of the skid direction and the facing value sets both the horizontal
            // offset and the effect's x scale. The vertical offset uses the same distance,
            // pointing down.
            int offsetDirection = direction.Value() * facingDirection.Value();
            var offset = new Vector3(offsetDirection * skiddingEffectSpawnOffset, -skiddingEffectSpawnOffset);
            var skid = Instantiate(skiddingEffect, GetBodyPartPosition(BodyPart.Body) + offset, Quaternion.identity, this.transform);
            skid.transform.localScale = new Vector3(offsetDirection, 1, 1);
        }
    }

    public void SpawnSlideEffect()
    {
        // Unlike the footstep, landing and skid effects, the slide needs no ground contact and
        // plays no sound.
        var offset = Vector3.right * facingDirection.Value() * slidingEffectSpawnOffset;
        var slide = Instantiate(slideEffect, this.transform.position + offset, Quaternion.identity, this.transform);
        slide.transform.localScale = new Vector3(facingDirection.Value(), 1, 1);
    }

    public void SpawnSlamFallEffect()
    {
        // The fall effect is parented so it travels with the character, while the land effect
        // stays where it spawns.
        Instantiate(slamFallEffect, this.transform);
    }

    public void SpawnSlamLandEffect()
    {
        Instantiate(slamLandEffect, this.transform.position, Quaternion.identity);
    }

    private float GetLastAngle(float angle, Quaternion rotation)
    {
        return rotation.eulerAngles.z != 0 ? rotation.eulerAngles.z : angle;
    }

    public void SetAudioSource(AudioSource audioSource)
    {
        // The audio source must be set before any ground-gated spawn method runs, since those
        // methods call PlayOneShot on it.
        this.audioSource = audioSource;
    }

    private void PlayAudioClip(AudioClip audioClip)
    {
        audioSource.PlayOneShot(audioClip);
    }
}
