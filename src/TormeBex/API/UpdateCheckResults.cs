/*
 * Names six possible outcomes of an update check as enum values.
 */
namespace TormeBex.API
{
    public enum UpdateCheckResults
    {
        /// <summary>
        /// Unassigned members take ints by order, ConnectionProblem 0 through UpdateExist 5.
        /// </summary>
        ConnectionProblem,
        CheckError,
        ValidationError,
        ParseError,
        UpdateDoesNotExist,
        UpdateExist
    }
}
