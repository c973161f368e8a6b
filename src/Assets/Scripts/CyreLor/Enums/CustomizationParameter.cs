namespace CyreLor
{
    /// <summary>
    /// Character customization parameters; None is zero and the default value.
    /// </summary>
    public enum CustomizationParameter
    {
        None,
        Body,
        Extra,
        Head,
        Legs
    }
}
