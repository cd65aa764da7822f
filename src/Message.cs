/// <summary>
/// Event names that are broadcast through Messenger.
/// </summary>
public static class Message
{
    public const string UpdateNickname = "UpdateNickname";
    public const string ActivedCode = "ActivedCode";
}
