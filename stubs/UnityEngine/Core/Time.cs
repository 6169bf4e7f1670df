// Stand-in for UnityEngine.Time and UnityEngine.SceneManagement.SceneManager: frame clock driven by Engine.Step, deferred scene loads.
namespace UnityEngine
{
    public class Time
    {
        static double t;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)t;
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            t += deltaTime;
        }

        internal static void Reset()
        {
            t = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
