// Stand-in for the rest of the Unity engine that the scripts call: time, input from the host's
// pressed keys and buttons, scene loading, application, log, navigation agent, events, attributes
// and coroutine yields.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode
    {
        Escape,
        UpArrow,
        DownArrow,
        LeftArrow,
        RightArrow
    }

    /// <summary>Keys and buttons are what the host pressed; there is no mouse.</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
        public static bool GetKey(KeyCode key) => GetButton(key.ToString());
        public static bool GetButtonDown(string buttonName) => Host.down.Contains(buttonName);
        public static bool GetButton(string buttonName) => Host.held.ContainsKey(buttonName);
        public static bool GetMouseButton(int button) => false;
        public static float GetAxis(string axisName) => 0;
        public static float GetAxisRaw(string axisName) => 0;
    }

    public static class Application
    {
        static string data;

        /// <summary>"(folder of the executable)/(its name)_Data", as in a Unity player.</summary>
        public static string dataPath
        {
            get { return data ?? Path.Combine(Path.GetDirectoryName(Environment.ProcessPath), Path.GetFileNameWithoutExtension(Environment.ProcessPath) + "_Data"); }
            set { data = value; }
        }

        public static void Quit() => Host.Quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Coroutine
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : Attribute
    {
    }

    public class HideInInspectorAttribute : Attribute
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame, through the builder the host registered under that name.</summary>
        public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;
    }
}

namespace UnityEngine.AI
{
    /// <summary>Walks straight toward its destination; there is no navigation mesh.</summary>
    public class NavMeshAgent : Behaviour
    {
        const float Speed = 3.5f;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        void Update()
        {
            if (destination.HasValue)
            {
                transform.position = Vector3.MoveTowards(transform.position, destination.Value, Speed * Time.deltaTime);
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke() => listeners.ForEach(l => l());
    }
}
