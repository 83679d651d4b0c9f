using System.Linq;
using UnityEngine;

namespace naichilab.Extensions
{
    /// <summary>
    /// GameObject helpers.
    /// </summary>
    public static class GameObjectExtensions
    {
        /// <summary>Components in the children, not on the object itself.</summary>
        public static T[] GetComponentsInChildrenWithoutSelf<T>(this GameObject self) where T : Component =>
            self.GetComponentsInChildren<T>().Where(c => c.gameObject != self).ToArray();
    }
}
