/*
 * Names the quest kinds as an int-backed enum, where None is zero and Complex is eight.
 */
namespace CyreLor.QUESTS
{
    public enum QuestType
    {
        None,
        Move,
        Attack,
        Defence,
        Speech,
        Interact,
        Take,
        Survive,
        Complex,
    }
}
