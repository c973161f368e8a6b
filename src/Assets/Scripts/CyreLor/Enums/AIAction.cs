/*
 * Lists the actions an AI agent can take; None is zero, the default.
 */
namespace CyreLor
{
    public enum AIAction
    {
        None,
        Rest,
        Movement,
        Patrol,
        Attack,
        Follow,
        Alarm,
        Search
    }
}
