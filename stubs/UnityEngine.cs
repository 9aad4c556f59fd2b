// Remplaçant (stand-in) de UnityEngine, pas le moteur : seulement ce qu'appellent les mods, les tests et l'exemple.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.Components.OfType<T>().FirstOrDefault();
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Collider : Component
    {
    }

    /// <summary>
    /// Here Transform is not a Component, so GetComponent&lt;Transform&gt;() gives null, whereas in
    /// Unity every GameObject's Transform is a component found that way.
    /// </summary>
    public class Transform
    {
        public Vector3 position { get; set; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", x, y, z);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
        }

        public Transform transform { get; } = new Transform();

        /// <summary>Ajoute le composant, lui donne le nom de l'objet et appelle son Awake, comme le moteur.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { name = name, gameObject = this };
            Components.Add(component);
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }
    }

    public enum SystemLanguage
    {
        English,
        French,
        German,
        Spanish,
        Turkish,
        Italian
    }

    public static class Application
    {
        public static SystemLanguage systemLanguage { get; set; }

        public static string persistentDataPath { get; set; } = "";
    }

    public static class Debug
    {
        /// <summary>
        /// Debug writes to standard output, with LogWarning adding a text prefix, whereas Unity
        /// sends entries with a log level to its own log handlers.
        /// </summary>
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }
    }
}
