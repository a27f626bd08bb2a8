using UnityEngine;

namespace WowTools
{
    /// <summary>
    /// A component reached through the static Instance, which is set when the component wakes.
    /// </summary>
    public class SingletonMonobehaviour<T> : MonoBehaviour where T : SingletonMonobehaviour<T>
    {
        public static T Instance { get; private set; }

        protected virtual void Awake()
        {
            Instance = (T)this;
        }
    }
}
