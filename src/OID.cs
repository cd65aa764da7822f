/// <summary>
/// Actor IDs.
/// </summary>
public static class OID
{
    public const int MainPlayer = 1;
}
