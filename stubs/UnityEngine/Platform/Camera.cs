// Stand-in for UnityEngine.Camera, Screen, SleepTimeout, Physics, Ray, RaycastHit, LayerMask, Gizmos and Graphics.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float size = 5f;
        Color background = new Color(0.19f, 0.3f, 0.47f, 0f);

        // The first active, enabled camera on an object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public float orthographicSize { get => size; set => size = value; }
        public float aspect => (float)Screen.width / Screen.height;
        public Color backgroundColor { get => background; set => background = value; }

        // Orthographic projection: screen pixels (origin bottom left) to world; z is the distance along the view.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var local = new Vector3((position.x / Screen.width * 2f - 1f) * size * aspect,
                                    (position.y / Screen.height * 2f - 1f) * size, position.z);
            return transform.position + transform.rotation * local;
        }

        // Stand-in extra, used by the host to turn world (grid) positions into screen pixels.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / (size * aspect) + 1f) * 0.5f * Screen.width,
                               (local.y / size + 1f) * 0.5f * Screen.height, local.z);
        }

        // Starts on the near clip plane (0.3) and runs along the camera's forward direction.
        public Ray ScreenPointToRay(Vector3 pos) =>
            new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0.3f)), transform.rotation * Vector3.forward);
    }

    public static class Screen
    {
        // Settable here so the host and tests can pick a screen size.
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
    }

    // There is no physics scene here, so rays hit nothing (the callers in src are never reached).
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => new RaycastHit[0];
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };
    }

    // Gizmos are drawn only in the editor; the stand-in keeps the colour and draws nothing.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    // No renderer here: blits do nothing.
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
}
