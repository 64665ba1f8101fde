// Stand-in for Unity's ParticleSystem and LineRenderer. State only: no particles are simulated and
// nothing is drawn; the particle system counts what it was asked to emit.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float startLifetime = 5;
        /// <summary>Stand-in extra: particles asked for through Emit since the last Clear.</summary>
        public int emittedCount;
        bool playing;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Clear() { emittedCount = 0; }
        public void Emit(int count) { emittedCount += count; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public Color startColor = Color.white, endColor = Color.white;
        public float startWidth = 1, endWidth = 1;

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, Mathf.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }
}
