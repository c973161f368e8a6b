namespace CyreLor
{
    /// <summary>
    /// Kinds of draggable object; only Unit besides None, which is zero.
    /// </summary>
    public enum DraggableObjectType
    {
        None,
        Unit
    }
}
