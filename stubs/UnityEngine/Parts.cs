// A plain stand-in for the Unity engine, written from this project's callers: renderers,
// animators and UI parts that hold what they are given and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Animator : Behaviour
    {
        internal string trigger_;
        internal readonly Dictionary<string, bool> bools_ = new Dictionary<string, bool>();

        public void SetTrigger(string name)
        {
            trigger_ = name;
        }

        public void SetBool(string name, bool value)
        {
            bools_[name] = value;
        }
    }

    public class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }

    public class RawImage : Behaviour
    {
    }
}

// A namespace crosses to another assembly only with a type in it.
namespace UnityEngine.Assertions
{
    internal static class Assert
    {
    }
}

namespace UnityEngine.EventSystems
{
    internal class EventSystem
    {
    }
}
