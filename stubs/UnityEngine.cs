// Stand-in for the Unity engine, which can't be had here. It holds only what the game's scripts
// call and what a host needs to build a scene and run its frames; each part does its work plainly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class Object {

        public string name;

        public static T Instantiate<T>(T original) where T : Object
        {
            // As in Unity, a missing original can't be copied.
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }

            return (T)original.MemberwiseClone();
        }

        public static void Destroy(Object obj)
        {
            GameObject.scene.Remove(obj as GameObject);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // The stand-in never unloads its one scene, so every object already survives.
        }
    }

    public class GameObject : Object {

        internal static readonly List<GameObject> scene = new List<GameObject>();

        public string tag;
        private bool active = true;
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            scene.Add(this);
        }

        // The stand-in's objects have no parents, so their own state is the hierarchy's.
        public bool activeInHierarchy
        {
            get { return active; }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // As in Unity, only an active object is found.
            return scene.Find(gameObject => gameObject.active && gameObject.tag == tag);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            // A script wakes as soon as it is added, as in Unity.
            Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// Calls the method of that name, public or not, on every component of this object that has
        /// one. The host calls Update through this each frame.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToArray())
            {
                Call(component, methodName);
            }
        }

        private static void Call(Component component, string methodName)
        {
            MethodInfo method = component.GetType().GetMethod(methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class Component : Object {

        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute {
    }

    public static class Random {

        private static readonly System.Random generator = new System.Random();
        private const int floatSteps = 1 << 24;

        // The maximum is excluded.
        public static int Range(int minInclusive, int maxExclusive)
        {
            return generator.Next(minInclusive, maxExclusive);
        }

        // The maximum is included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * generator.Next(floatSteps + 1) / floatSteps;
        }
    }

    public static class Time {

        private static float frameTime;

        // seconds of frame time since the start, which the audio source measures its clip against
        internal static float time;

        // The host sets this once a frame.
        public static float deltaTime
        {
            get { return frameTime; }
            set
            {
                frameTime = value;
                time += value;
            }
        }
    }

    public static class Application {

        public static bool runInBackground;

        // There is no system here to open the address, so it is printed.
        public static void OpenURL(string url)
        {
            Console.WriteLine("[open] " + url);
        }
    }

    public static class Resources {

        // Loads a clip from the WAV file of that name in the Resources folder beside the program.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".wav");

            if (typeof(T) != typeof(AudioClip) || !File.Exists(file))
            {
                return null;
            }

            return new AudioClip(path, File.ReadAllBytes(file)) as T;
        }
    }

    public class AudioClip : Object {

        public float length { get; private set; } // seconds

        internal AudioClip(string name, byte[] wav)
        {
            this.name = name;
            int byteRate = 0;
            int size;

            // The RIFF chunks follow the 12 byte header. "fmt " holds the bytes a second at its 8th
            // byte and "data" the samples, each chunk padded to an even size.
            for (int at = 12; at + 8 <= wav.Length; at += 8 + size + (size & 1))
            {
                string id = System.Text.Encoding.ASCII.GetString(wav, at, 4);
                size = BitConverter.ToInt32(wav, at + 4);

                if (id == "fmt ")
                {
                    byteRate = BitConverter.ToInt32(wav, at + 16);
                }

                if (id == "data")
                {
                    length = (float)size / byteRate;
                }
            }
        }
    }

    public class AudioSource : Component {

        public AudioClip clip;
        public bool loop;
        private bool playing;
        private float startTime;

        // A clip stops by itself once its length has passed in frame time, unless it loops.
        public bool isPlaying
        {
            get { return playing && (loop || Time.time - startTime < clip.length); }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
            Console.WriteLine("[music] " + clip.name);
        }

        public void Stop()
        {
            playing = false;
            Console.WriteLine("[music] stopped");
        }

        public void PlayOneShot(AudioClip sound)
        {
            Console.WriteLine("[sound] " + sound.name);
        }
    }
}
