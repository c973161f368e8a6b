namespace CyreLor
{
    /// <summary>
    /// Body region of a collider hit; None is zero and the default.
    /// </summary>
    public enum ColliderType
    {
        None,
        Body, 
        Head, 
        All,
        Arm,
        Leg,
        Hand,
        Foot
    }
}
