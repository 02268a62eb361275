/// <summary>
/// Quest states Available, Accepted and Complete, valued 0 to 2.
/// </summary>
public enum QuestStatus
{
    Available,
    Accepted,
    Complete
}
