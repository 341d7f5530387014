// Stand-in for Unity's ParticleSystem: it keeps its settings; nothing is emitted.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public bool loop = true;
		public Color startColor = Color.white;
		public float startRotation;
	}
}
