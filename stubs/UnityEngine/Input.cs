// Stand-in for UnityEngine's touch input and Screen: one finger, fed by the host through Press, Drag and Release.
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch finger;
        static bool down;

        public static int touchCount { get { return down ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (!down || index != 0) throw new System.ArgumentException("No touch at index " + index);
            return finger;
        }

        // Host entry points: the phase is Began in the first frame after Press, Ended in the first after Release.
        public static void Press(Vector2 position)
        {
            finger = new Touch { position = position, phase = TouchPhase.Began };
            down = true;
        }

        public static void Drag(Vector2 position)
        {
            if (!down) return;
            finger.position = position;
            if (finger.phase != TouchPhase.Began) finger.phase = TouchPhase.Moved;
        }

        public static void Release()
        {
            if (down) finger.phase = TouchPhase.Ended;
        }

        internal static void EndFrame()
        {
            if (finger.phase == TouchPhase.Ended) down = false;
            else finger.phase = TouchPhase.Stationary;
        }

        internal static void Reset()
        {
            down = false;
            finger = new Touch();
        }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }
}
