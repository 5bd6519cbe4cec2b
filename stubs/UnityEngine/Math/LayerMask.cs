// Stand-in for Unity's engine: LayerMask (a bit per layer).
using System;

namespace UnityEngine
{
    [Serializable]
    public partial struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }
}
