// Stand-in for Unity's colliders: they keep state, nothing collides.
namespace UnityEngine
{
	public class Collider : Behaviour
	{
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}
}
