namespace CyreLor
{
    /// <summary>
    /// Hit sources; None is -1, so Bullet is 0 and Melee is 2.
    /// </summary>
    public enum HitType
    {
        None = -1,
        Bullet,
        Explosion,
        Melee
    }
}
