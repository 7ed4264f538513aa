/*
 * The outcome a handler returns. The service maps a SuccessResult to Success and anything else
 * to Error.
 */

/// <summary>
/// Base of every handler outcome.
/// </summary>
public abstract class HandlerResult
{
}

/// <summary>
/// The handler did its work.
/// </summary>
public sealed class SuccessResult : HandlerResult
{
}

/// <summary>
/// The handler refused the request or its work failed.
/// </summary>
public sealed class FailureResult : HandlerResult
{
}
