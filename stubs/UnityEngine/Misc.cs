// Plain stand-ins for UnityEngine's Time, Debug, Application, sound and looks: state only, no rendering or sound.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return Engine.Dt; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }
    }

    public static class Application
    {
        public static int targetFrameRate { set { } }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;

        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    public class Texture : Object
    {
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        public Rendering.ShadowCastingMode shadowCastingMode { set { } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];

        public int positionCount
        {
            set { System.Array.Resize(ref points, value); }
        }

        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
    }

    public class Camera : Behaviour
    {
        // Plain: the screen point is carried into the camera's space, z in front of it.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.TransformPoint(position);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
