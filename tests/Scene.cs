using UnityEngine;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene and empty saved progress.
/// </summary>
public abstract class Scene
{
    protected Scene()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        GL.Lines.Clear();
    }

    protected static T Add<T>(string name) where T : MonoBehaviour, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>
    /// As a scene sets a level's fields before it wakes.
    /// </summary>
    protected static Level NewLevel(string sceneName, bool isStartLevel = false)
    {
        GameObject gameObject = new GameObject(sceneName);
        gameObject.SetActive(false);
        Level level = gameObject.AddComponent<Level>();
        level.SceneName = sceneName;
        level.IsStartLevel = isStartLevel;
        gameObject.SetActive(true);
        return level;
    }

    protected static void RunFrames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.RunFrame();
        }
    }
}
