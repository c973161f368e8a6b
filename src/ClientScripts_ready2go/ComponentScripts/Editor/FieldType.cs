/*
 * Names the editor field kinds, with implicit values running from None at zero to Grades at seven.
 */
namespace CyreLor.EDITOR
{
    public enum FieldType
    {
        None,
        Requirement,
        Vector,
        Price,
        Sprite,
        Collection,
        Label,
        Grades,
    }
}
