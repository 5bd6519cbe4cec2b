// Stand-in for Unity's engine: ParticleSystem, counting emitted particles until their lifetime ends (on Time.time).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        public float duration = 5, startLifetime = 5;
        public bool loop = true, playOnAwake = true;
        public int maxParticles = 1000;
        bool playing;
        float playedAt;
        readonly List<(float end, int count)> batches = new List<(float, int)>();

        public int particleCount
        {
            get
            {
                batches.RemoveAll(b => b.end <= Time.time);
                int n = 0;
                foreach (var b in batches) n += b.count;
                return Mathf.Min(n, maxParticles);
            }
        }
        public bool isPlaying => playing && (loop || Time.time < playedAt + duration || particleCount > 0);

        /// <summary>
        /// Play starts no emission here, so particles come only from Emit; in Unity a playing
        /// system emits by its emission settings.
        /// </summary>
        public void Play() { if (!isPlaying) playedAt = Time.time; playing = true; }
        public void Stop() => playing = false;
        public void Clear() => batches.Clear();
        public void Emit(int count)
        {
            count = Mathf.Min(count, maxParticles - particleCount);
            if (count > 0) batches.Add((Time.time + startLifetime, count));
        }
    }

    public partial class ParticleSystemRenderer : Renderer
    {
        public float lengthScale = 2;
        public Mesh mesh;
    }
}
