// Stand-in for the Unity engine, which can't run here: its frame loop, coroutines and time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The engine's loop. Messages are found by name, private or inherited, as Unity finds them.
    /// </summary>
    public static class Engine
    {
        static readonly List<(MonoBehaviour owner, Stack<IEnumerator> stack)> coroutines = new List<(MonoBehaviour, Stack<IEnumerator>)>();

        /// <summary>
        /// One frame: Start once on each new component (an IEnumerator Start becomes a coroutine),
        /// one step of each coroutine, then Update, then OnRenderObject.
        /// </summary>
        public static void RunFrame()
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in GameObject.live.ToArray())
            {
                if (gameObject.active)
                {
                    foreach (Component component in gameObject.components)
                    {
                        MonoBehaviour behaviour = component as MonoBehaviour;
                        if (behaviour && behaviour.awoken)
                        {
                            behaviours.Add(behaviour);
                        }
                    }
                }
            }

            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour && !behaviour.started)
                {
                    behaviour.started = true;
                    IEnumerator routine = Send(behaviour, "Start") as IEnumerator;
                    if (routine != null)
                    {
                        Stack<IEnumerator> stack = new Stack<IEnumerator>();
                        stack.Push(routine);
                        coroutines.Add((behaviour, stack));
                    }
                }
            }

            coroutines.RemoveAll(coroutine => !coroutine.owner || !Step(coroutine.stack));

            foreach (string message in new[] { "Update", "OnRenderObject" })
            {
                foreach (MonoBehaviour behaviour in behaviours)
                {
                    if (behaviour)
                    {
                        Send(behaviour, message);
                    }
                }
            }
        }

        /// <summary>
        /// Destroys every live object and stops every coroutine, for a clean start.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in GameObject.live.ToArray())
            {
                Object.Destroy(gameObject);
            }
            coroutines.Clear();
        }

        internal static void Awake(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
        }

        /// <summary>
        /// Runs the coroutine to its next yield. A yielded IEnumerator runs nested; anything else
        /// waits for the next frame. False once the coroutine has ended.
        /// </summary>
        static bool Step(Stack<IEnumerator> stack)
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }

                IEnumerator nested = top.Current as IEnumerator;
                if (nested == null)
                {
                    return true;
                }
                stack.Push(nested);
            }
            return false;
        }

        static object Send(MonoBehaviour behaviour, string message)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    return method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
                }
            }
            return null;
        }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed step: each frame lasts a sixtieth of a second.
        /// </summary>
        public static float deltaTime { get { return 1f / 60; } }
    }

    public class WaitForEndOfFrame
    {
    }

    public class AsyncOperation
    {
    }

    public static class Resources
    {
        /// <summary>
        /// The stand-in holds no assets, so this is done at once.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }
}
