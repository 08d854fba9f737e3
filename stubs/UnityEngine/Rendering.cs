// Stand-in for what Unity would draw, sound or animate (UnityEngine, UnityEngine.UI, TMPro): these
// only keep their values. The camera's orthographic frustum test is computed for real.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public float orthographicSize = 5, aspect = 16f / 9, nearClipPlane = 0.3f, farClipPlane = 1000;
        /// <summary>The first active camera on an object tagged "MainCamera".</summary>
        public static Camera main => Engine.objects.Where(go => go.activeInHierarchy && go.CompareTag("MainCamera"))
            .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public static class GeometryUtility
    {
        /// <summary>The six planes of the camera's orthographic view, normals pointing inward.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            // This stub always builds an orthographic box lined up with the world axes, from the
            // position alone. Unity builds the planes from the camera's projection and rotation,
            // perspective included.
            var p = camera.transform.position;
            float h = camera.orthographicSize, w = h * camera.aspect;
            return new[]
            {
                new Plane(Vector3.right, p + Vector3.left * w), new Plane(Vector3.left, p + Vector3.right * w),
                new Plane(Vector3.up, p + Vector3.down * h), new Plane(Vector3.down, p + Vector3.up * h),
                new Plane(Vector3.forward, p + Vector3.forward * camera.nearClipPlane),
                new Plane(-Vector3.forward, p + Vector3.forward * camera.farClipPlane)
            };
        }

        /// <summary>True unless the box lies wholly behind one of the planes.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var plane in planes)
            {
                var n = plane.normal;
                var e = bounds.extents;
                var far = bounds.center + new Vector3(n.x >= 0 ? e.x : -e.x, n.y >= 0 ? e.y : -e.y, n.z >= 0 ? e.z : -e.z);
                if (plane.GetDistanceToPoint(far) < 0) return false;
            }
            return true;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>Centred on the object, |lossyScale| in size.</summary>
        public Bounds bounds
        {
            get
            {
                // Unity bounds the drawn sprite or mesh along with any rotation; this stub uses
                // neither.
                var s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)));
            }
        }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
        Material mat;
        public Material material { get => mat ??= new Material(); set => mat = value; }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    /// <summary>No clips and no events: keeps the last state played, the floats and the speed.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1;
        string state;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void Play(string stateName) => state = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// With no clip to finish, isPlaying stays true until Stop; in Unity it turns false when
        /// the clip ends.
        /// </summary>
        public void Play() => isPlaying = enabled;
        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.U2D { }

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Slider : MonoBehaviour
    {
        [SerializeField] float m_Value;
        /// <summary>
        /// This stub clamps to 0..1; Unity clamps to minValue and maxValue, which this stub lacks.
        /// </summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
    }

    public class TextMeshPro : TMP_Text { }
}
