/*
 * Declares three empty PropertyAttribute markers used to tag serialized fields.
 */
namespace CyreLor.ATTRIBUTES
{
	using UnityEngine;

	public class ShopItemSelector : PropertyAttribute { }
	public class MapSelector : PropertyAttribute { }
	public class EffectSelector : PropertyAttribute { }
}
