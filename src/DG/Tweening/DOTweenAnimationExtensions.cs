using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenAnimationExtensions
    {
        /// <summary>
        /// Returns TRUE if the given component is of the given type or subclasses from it
        /// </summary>
        public static bool IsSameOrSubclassOf<T>(this Component t)
        {
            // This checks the runtime type, so it is true for base classes and interfaces and
            // false for null.
            return t is T;
        }
    }
}
