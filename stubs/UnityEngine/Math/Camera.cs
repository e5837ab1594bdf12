// Stand-in for Unity's UnityEngine.Camera (plain .NET; nothing is drawn): screen and world
// conversions for orthographic and perspective cameras looking along their transform's forward.
namespace UnityEngine {
    public class Camera : Behaviour {
        const float Near = 0.3f;

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public RenderTexture targetTexture { get; set; }

        public float aspect => (float)Screen.width / Screen.height;

        public void Render() { }

        // Half the view's height and width at distance 1 (perspective) or in world units (orthographic).
        float HalfHeight => orthographic ? orthographicSize : (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);

        public Ray ScreenPointToRay(Vector3 position) {
            Transform t = transform;
            float h = HalfHeight;
            float vx = (position.x / Screen.width * 2f - 1f) * h * aspect, vy = (position.y / Screen.height * 2f - 1f) * h;
            if (orthographic)
                return new Ray(t.position + t.rotation * new Vector3(vx, vy, Near), t.rotation * Vector3.forward);
            Vector3 dir = t.rotation * new Vector3(vx, vy, 1f);
            return new Ray(t.position + dir * Near, dir);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) =>
            new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);

        // z is the distance in front of the camera along its forward.
        public Vector3 WorldToScreenPoint(Vector3 position) {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float scale = orthographic ? HalfHeight : HalfHeight * local.z;
            float vx = local.x / (scale * aspect), vy = local.y / scale;
            return new Vector3((vx + 1f) / 2f * Screen.width, (vy + 1f) / 2f * Screen.height, local.z);
        }
    }
}
