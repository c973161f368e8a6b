/*
 * Lists status values for an AI agent; Calmness, being zero, is the default.
 */
namespace CyreLor
{
    public enum AIStatus
    {
        Calmness, 
        Interest,
        Aggression, 
        Fear,
        Panic,
        Finder
    }
}
