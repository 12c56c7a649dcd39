// Plain stand-in for the Unity engine: the immediate mode GUI. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType
    {
        MouseUp,
        Repaint,
        Layout
    }

    public class Event
    {
        public static Event current;

        public readonly EventType type;

        public Event(EventType type)
        {
            this.type = type;
        }
    }

    public enum ScaleMode
    {
        ScaleToFit
    }

    public class Font : Object
    {
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    [Serializable]
    public class GUIStyle
    {
        public Font font;

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            font = other.font;
        }

        /// <summary>
        /// Every character measures 10 by 20 pixels.
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            return new Vector2((content.text ?? "").Length * 10, 20);
        }
    }

    public static class GUI
    {
        /// <summary>
        /// One thing the last Repaint drew, for the host to read.
        /// </summary>
        public struct Drawn
        {
            public Rect rect;
            public string text;
            public Texture texture;
            public Color color;
            public GUIStyle style;
        }

        public static readonly List<Drawn> drawn = new List<Drawn>();
        public static Color color = Color.white;

        /// <summary>
        /// True on the MouseUp event when the mouse is inside the rect.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Draw(position, text, null, style);
            Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            // No earlier press inside the rect is needed here, whereas Unity's button fires only
            // for a press and release on it.
            return Event.current.type == EventType.MouseUp && position.Contains(mouse);
        }

        public static void Label(Rect position, string text, GUIStyle style = null)
        {
            Draw(position, text, null, style);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.ScaleToFit)
        {
            Draw(position, null, image, null);
        }

        /// <summary>
        /// This stub tracks no control names or focus, unlike Unity.
        /// </summary>
        public static void SetNextControlName(string name)
        {
        }

        public static void FocusControl(string name)
        {
        }

        static void Draw(Rect rect, string text, Texture texture, GUIStyle style)
        {
            if (Event.current.type == EventType.Repaint)
            {
                drawn.Add(new Drawn { rect = rect, text = text, texture = texture, color = color, style = style });
            }
        }
    }
}
