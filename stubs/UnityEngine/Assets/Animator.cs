// Stand-in for Unity's UnityEngine.Animator (engine stand-in; keeps its parameters, plays no animation).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Parameters start from the controller's defaults (false), not from the copied original.
        [System.NonSerialized] Dictionary<string, bool> bools;

        public void SetBool(string name, bool value)
        {
            if (bools == null) bools = new Dictionary<string, bool>();
            bools[name] = value;
        }
    }
}
