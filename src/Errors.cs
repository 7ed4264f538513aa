/// <summary>
/// Error texts the handlers throw and log.
/// </summary>
public static class Errors
{
    public const string WRONGPARAMETERS = "Wrong parameters: the adapter resolves to interface index 1.";
}
