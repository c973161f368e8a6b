namespace CyreLor
{
    /// <summary>
    /// Triggers used as keys by effect settings to pick an effect; None is zero.
    /// </summary>
    public enum EffectTarget
    {
        None,
        Destroy,
        Kill,
        Hit,
        Shot,
        Reloading,
        Wield,
        UnWield,
        Dry,
        Step,
        PickUp
    }
}
