/// <summary>
/// Handles one command of type TCommand, returning a HandlerResult for the outcome.
/// </summary>
public interface ICommandHandler<TCommand>
{
	HandlerResult Handle(TCommand command);
}
