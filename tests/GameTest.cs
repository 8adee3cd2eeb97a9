using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts from a fresh engine and save folder; the engine's state is shared, so the
    /// tests run one at a time.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Host.Reset(dataPath);
            UnityEngine.Random.InitState(7);
            DevGameArchitecture.SoundHandler.soundHandlerInstance = null;
            DevGameArchitecture.GameConstants.TO_NEXT_LEVEL = false;
            MainMenuScript.selectedLevelIndex = 0;
            MainMenuScript.selectedCharacterIndex = 0;
        }

        public void Dispose()
        {
            Host.Reset(dataPath);
            if (Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }
        }

        /// <summary>Loads one of the example's scenes and runs its first frame.</summary>
        protected static void Load(string scene)
        {
            Scenes.Register();
            Host.LoadScene(scene);
            Host.Step();
        }

        /// <summary>The scene's object of that name, or the first one with a component of that type.</summary>
        protected static T Find<T>(string name = null) where T : Component
        {
            return Host.SceneObjects().Where(g => name == null || g.name == name).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        protected static GameObject Make(string name, GameObject parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            go.SetActive(active);
            return go;
        }

        protected static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
        {
            return Make(name, parent, active).AddComponent<T>();
        }

        protected static bool Logged(string text)
        {
            return Host.log.Any(line => line.Contains(text));
        }
    }
}
