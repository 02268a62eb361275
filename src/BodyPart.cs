/// <summary>
/// Eight body parts: head, body, then left and right hands, feet and wings.
/// </summary>
public enum BodyPart
{
    Head,
    Body,
    LeftHand,
    RightHand,
    LeftFoot,
    RightFoot,
    LeftWing,
    RightWing
}
