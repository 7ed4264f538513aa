/// <summary>
/// Clearing the ARP cache takes no input, so the command carries nothing.
/// </summary>
public sealed class ClearArpCommand
{
}
