namespace CyreLor
{
    /// <summary>
    /// Customization slot types, a wider set than CustomizationParameter with overlapping names;
    /// None is zero.
    /// </summary>
    public enum CustomizeType
    {
        None,
        Helmet,
        Vest,
        Bags,
        Jacket,
        Gloves,
        Glasses,
        Head, 
        Neck,
        Pants,
        Boots,
        Body,
        Extra,
        Legs
    }
}
