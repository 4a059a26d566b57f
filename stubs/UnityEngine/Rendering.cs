// Stand-in for the Unity engine's meshes, materials, textures, text, colliders, cameras, physics
// rays, particles, sound and animation curves. Nothing is drawn: Engine.Show lists what the camera sees.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }

    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
        Vector2[] _uv = new Vector2[0];
        Color[] _colors = new Color[0];
        Vector4[] _tangents = new Vector4[0];
        int[] _triangles = new int[0];
        public Bounds bounds;

        // As in Unity, the arrays are copied in and out.
        // Assigning vertices recalculates the bounds, as in Unity.
        public Vector3[] vertices { get => (Vector3[])_vertices.Clone(); set { _vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public Vector3[] normals { get => (Vector3[])_normals.Clone(); set => _normals = (Vector3[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])_uv.Clone(); set => _uv = (Vector2[])value.Clone(); }
        public Color[] colors { get => (Color[])_colors.Clone(); set => _colors = (Color[])value.Clone(); }
        public Vector4[] tangents { get => (Vector4[])_tangents.Clone(); set => _tangents = (Vector4[])value.Clone(); }
        public int[] triangles { get => (int[])_triangles.Clone(); set => _triangles = (int[])value.Clone(); }

        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[_vertices.Length];
            for (int i = 0; i + 2 < _triangles.Length; i += 3)
            {
                int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
                Vector3 face = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
                n[a] += face; n[b] += face; n[c] += face;
            }
            _normals = n.Select(v => v.magnitude > 0 ? v.normalized : v).ToArray();
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = _vertices.Aggregate(Vector3.Min), max = _vertices.Aggregate(Vector3.Max);
            bounds = new Bounds((min + max) / 2, max - min);
        }

        // Orders the triangles by their first vertex, for locality; the vertices keep their order.
        public void Optimize() =>
            _triangles = Enumerable.Range(0, _triangles.Length / 3).OrderBy(t => _triangles.Skip(t * 3).Take(3).Min())
                .SelectMany(t => _triangles.Skip(t * 3).Take(3)).ToArray();

        internal Mesh Copy() => (Mesh)MemberwiseClone();

        // The four-vertex quad that a prefab's MeshFilter gets, one unit wide, lying on the board.
        internal static Mesh Quad() => new Mesh
        {
            vertices = new[] { new Vector3(0.5f, 0, -0.5f), new Vector3(-0.5f, 0, -0.5f), new Vector3(-0.5f, 0, 0.5f), new Vector3(0.5f, 0, 0.5f) },
            uv = new[] { new Vector2(1, 0), new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1) },
            triangles = new[] { 0, 1, 3, 1, 2, 3 }
        };
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
        internal override void CopyFrom(Component original) => mesh = ((MeshFilter)original).mesh?.Copy();
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// A plain shared field. In Unity, reading Renderer.material gives that renderer its own
        /// instance. Here every read returns the same object, and a copied renderer keeps its
        /// original's material.
        /// </summary>
        public Material material;
        internal override void CopyFrom(Component original) { enabled = ((Renderer)original).enabled; material = ((Renderer)original).material; }
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object { }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public Vector2 mainTextureScale = Vector2.one;
        public Vector2 mainTextureOffset = Vector2.zero;
        public Material(Shader shader) { this.shader = shader; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Texture
    {
        byte[] pixels, applied;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGB24, false) { }

        /// <summary>
        /// The format and mipmap arguments are ignored, so every texture holds three bytes per
        /// pixel with no mip levels. In Unity the format sets the pixel layout and mipmap adds mip
        /// levels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height;
            pixels = new byte[width * height * 3];
            applied = (byte[])pixels.Clone();
        }

        // Copies the screen into the texture; the stand-in draws nothing, so the screen is blank (black).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
                Array.Clear(pixels, ((destY + y) * width + destX) * 3, Math.Min((int)source.width, width - destX) * 3);
        }

        public void Apply() => applied = (byte[])pixels.Clone();

        // A real PNG of the applied pixels: 8-bit RGB, one zlib-compressed IDAT.
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    z.Write(applied, y * width * 3, width * 3);
                }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = type.Select(c => (byte)c).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(BigEndian(data.Length));
            s.Write(body);
            s.Write(BigEndian((int)~crc));
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
        public int fontSize;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        // Added to an object that has a mesh, the box fits the mesh's bounds, as in Unity.
        internal override void OnAdded()
        {
            Mesh m = GetComponent<MeshFilter>()?.mesh;
            if (m != null) { center = m.bounds.center; size = m.bounds.size; }
        }

        internal override void CopyFrom(Component original)
        {
            BoxCollider o = (BoxCollider)original;
            enabled = o.enabled; center = o.center; size = o.size;
        }

        // The ray's distance to the box, turned and scaled with its transform, or -1 when it misses.
        internal float Hit(Vector3 origin, Vector3 direction)
        {
            Vector3 o = transform.InverseTransformPoint(origin), d = transform.InverseTransformPoint(origin + direction) - o;
            Vector3 min = center - size / 2, max = center + size / 2;
            float near = 0, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (MathF.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] - 1e-5f || o[i] > max[i] + 1e-5f) return -1;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far + 1e-5f ? near : -1;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        // The nearest enabled box collider of an active object that the ray meets within maxDistance.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            direction = direction.normalized;
            foreach (BoxCollider b in Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider>()))
            {
                float t = b.enabled ? b.Hit(origin, direction) : -1;
                if (t >= 0 && t <= maxDistance && t < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = b, point = origin + direction * t, distance = t };
            }
            return hitInfo.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5, nearClipPlane = 0.3f, farClipPlane = 1000;

        // The enabled camera tagged MainCamera.
        public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        // Orthographic: screen pixels, (0,0) at the bottom left, to a ray from the near plane along the view.
        public Ray ScreenPointToRay(Vector3 p)
        {
            // The mapping is always orthographic, since this stub has no perspective mode. Unity's
            // camera is perspective by default and then casts each ray from the eye through the
            // pixel, not parallel to the view.
            Vector3 local = new Vector3((p.x / Screen.width * 2 - 1) * HalfWidth, (p.y / Screen.height * 2 - 1) * orthographicSize, nearClipPlane);
            return new Ray(transform.position + transform.rotation * local, transform.forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((l.x / HalfWidth + 1) / 2 * Screen.width, (l.y / orthographicSize + 1) / 2 * Screen.height, l.z);
        }
    }

    public class ParticleEmitter : Component
    {
        readonly List<(Vector3 position, Vector3 velocity, float size, float energy, Color color)> particles = new List<(Vector3, Vector3, float, float, Color)>();
        public int particleCount => particles.Count;

        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) => particles.Add((pos, velocity, size, energy, color));

        // Each particle moves with its velocity and stays until its energy runs out.
        internal override void Tick()
        {
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                var p = particles[i];
                p.energy -= Time.deltaTime;
                p.position += p.velocity * Time.deltaTime;
                if (p.energy <= 0) particles.RemoveAt(i); else particles[i] = p;
            }
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        /// <summary>
        /// Unlike Unity, isPlaying turns false only through Stop. A clip that does not loop never
        /// finishes here, and Play and PlayOneShot only print a line instead of making sound.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; Engine.Print("music on: " + clip?.name); }

        public void Stop()
        {
            if (isPlaying) Engine.Print("music off: " + clip?.name);
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip) => Engine.Print("sound: " + clip?.name);
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
        {
            float slope = (v1 - v0) / (t1 - t0);
            return new AnimationCurve(new Keyframe(t0, v0, 0, slope), new Keyframe(t1, v1, slope, 0));
        }

        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));

        // Hermite between the two keys around t, held at the end values outside them, as in Unity.
        public float Evaluate(float t)
        {
            if (t <= keys[0].time) return keys[0].value;
            if (t >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            int i = 0;
            while (t > keys[i + 1].time) i++;
            Keyframe a = keys[i], b = keys[i + 1];
            float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * a.outTangent * dt + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * b.inTangent * dt;
        }
    }
}
