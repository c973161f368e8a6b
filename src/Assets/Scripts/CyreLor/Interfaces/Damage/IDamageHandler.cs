/*
 * Collider target that applies damage info, can die and has a description.
 */
namespace CyreLor
{
	public interface IDamageHandler : ISender, ISubscriber, ICollider
	{
		string Description { get; }
		void Damage(IDamageInfo info);
		void Die();
	}
}
