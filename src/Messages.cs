/// <summary>
/// Information texts the handlers log.
/// </summary>
public static class Messages
{
    public const string LOCALDONE = "Done on the local adapter.";
}
