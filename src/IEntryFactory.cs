/// <summary>
/// Turns one T0 argument into an entry, returning a HandlerResult for the outcome.
/// </summary>
public interface IEntryFactory <T0>   
{
	HandlerResult Handle(T0 param0);
}
