// Stand-in for the Unity engine (UnityEngine): PlayerPrefs kept in a file, Application, Debug,
// Input, Resources, SceneManager with AsyncOperation, and Handheld's movie player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        static Store store;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Store Data
        {
            get
            {
                if (store == null)
                {
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : new Store();
                }
                return store;
            }
        }

        internal static void Reload()
        {
            store = null;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Data.ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Data.ints[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float value;
            return Data.floats.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Data.floats[key] = value;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, options));
        }
    }

    public enum RuntimePlatform
    {
        WindowsEditor,
        WindowsPlayer,
        LinuxPlayer,
        Android,
        IPhonePlayer
    }

    public static class Application
    {
        internal static string dataPath;

        /// <summary>
        /// GAME_DATA_PATH points it elsewhere; the host's reset gives tests a fresh folder.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH")
                        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-data");
                }
                return dataPath;
            }
        }

        public static RuntimePlatform platform
        {
            // Always LinuxPlayer in this stub; Unity reports the platform actually running.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        /// <summary>Ends the host's run; preferences are written as Unity does on quit.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            PlayerPrefs.Save();
            Host.quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // Only logs the URL here; Unity opens it in the system browser.
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            string line = message == null ? "Null" : message.ToString();
            Host.log.Add(line);
            Console.WriteLine(line);
        }
    }

    public enum KeyCode
    {
        None,
        Escape,
        Space,
        Return,
        UpArrow,
        DownArrow,
        LeftArrow,
        RightArrow
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key)
        {
            return Host.keysHeld.Contains(key) || Host.keysDown.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Host.keysDown.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            float value;
            return Host.axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            return Math.Sign(GetAxis(axisName));
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Host.LoadResource(path);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public enum FullScreenMovieControlMode
    {
        Full,
        Minimal,
        CancelOnInput,
        Hidden
    }

    public static class Handheld
    {
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            // Only logs the path here; Unity plays the movie full screen on handheld devices,
            // using the background color and control mode that this stub ignores.
            Debug.Log("PlayFullScreenMovie: " + path);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The load happens at the end of the frame, as in Unity.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Host.RequestLoad(Host.SceneName(sceneBuildIndex));
        }

        public static void LoadScene(string sceneName)
        {
            Host.RequestLoad(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation { sceneName = sceneName };
            Host.StartLoad(operation);
            return operation;
        }
    }
}
