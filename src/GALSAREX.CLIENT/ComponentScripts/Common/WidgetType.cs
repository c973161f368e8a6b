/*
 * A widget-kind enumeration with one value, Requirement.
 */
namespace CyreLor
{
    public enum WidgetType
    {
        Requirement,
    }
}
