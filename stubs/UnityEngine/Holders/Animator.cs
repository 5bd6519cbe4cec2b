// Stand-in for Unity's engine: Animator, holding its bool parameters (no animation here).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool b) && b;
        public IEnumerable<KeyValuePair<string, bool>> Bools() => bools;
    }
}
