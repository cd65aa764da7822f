/// <summary>
/// Also indexes the best-score arrays; the server calls DeadMath "free" and Limit "limit".
/// </summary>
public enum GameMode
{
    // No timer.
    DeadMath = 0,
    // A 5-minute round.
    Limit = 1,
}
