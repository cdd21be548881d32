// Stands in for the Unity engine, which does not run here: the camera, the input, screen and time
// that the host sets, and the rendering parts. Nothing is rendered; GL keeps the lines it is given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A perspective camera looking down its local +z; screen origin bottom left, z the distance in
    /// front of the camera.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float scale = UnitsPerPixel(position.z);
            return transform.TransformPoint(new Vector3((position.x - Screen.width / 2f) * scale, (position.y - Screen.height / 2f) * scale, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformPoint(position);
            float scale = UnitsPerPixel(p.z);
            return new Vector3(p.x / scale + Screen.width / 2f, p.y / scale + Screen.height / 2f, p.z);
        }

        float UnitsPerPixel(float distance)
        {
            return 2f * distance * MathF.Tan(fieldOfView * MathF.PI / 360f) / Screen.height;
        }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;

        public static int touchCount { get { return touches.Length; } }
    }

    public static class Screen
    {
        public static int width, height;
        /// <summary>
        /// 0 when unknown.
        /// </summary>
        public static float dpi;
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public class Renderer : Behaviour
    {
        public Material material = new Material("");
    }

    public class ParticleRenderer : Renderer
    {
    }

    public class ParticleEmitter : Behaviour
    {
    }

    public class Material : Object
    {
        public Shader shader = new Shader();
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(string contents)
        {
        }

        public void SetColor(string propertyName, Color color)
        {
            colors[propertyName] = color;
        }

        public Color GetColor(string propertyName)
        {
            Color color;
            colors.TryGetValue(propertyName, out color);
            return color;
        }

        public bool SetPass(int pass)
        {
            return true;
        }
    }

    public class Shader : Object
    {
    }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public enum HideFlags
    {
        None,
        HideAndDontSave
    }

    public enum Space
    {
        World,
        Self
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public static class Debug
    {
        public static void LogWarning(object message, Object context)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Gizmos
    {
        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    /// <summary>
    /// Keeps the vertices given since the last Begin, in pairs for LINES, so the host can show them.
    /// </summary>
    public static class GL
    {
        public const int LINES = 1;
        public static List<Vector3> vertices = new List<Vector3>();

        public static void Begin(int mode)
        {
            vertices.Clear();
        }

        public static void Vertex3(float x, float y, float z)
        {
            vertices.Add(new Vector3(x, y, z));
        }

        public static void End()
        {
        }

        public static void PushMatrix()
        {
        }

        public static void PopMatrix()
        {
        }

        public static void LoadPixelMatrix()
        {
        }

        public static void Color(Color c)
        {
        }
    }
}
