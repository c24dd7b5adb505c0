// Stand-in for the Unity engine's cameras, renderers, materials, meshes, particles, line renderers,
// audio and asset types. Nothing is drawn: each just holds what it is given (positions, materials,
// play count) so that a run can read it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only Camera computes anything, mapping between pixels and world points from the vertical
    /// field of view and Screen's size; the other types only store what they are given.
    /// </summary>
    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
    }

    public class Texture2D : Object { }
    public class Sprite : Object { }
    public class AssetBundle : Object { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public Color backgroundColor;
        /// <summary>
        /// Any camera found counts as main here, while Unity takes the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
        public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position, ScreenToWorldPoint(new Vector3(p.x, p.y, 1f)) - transform.position);
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = p.z * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = Screen.width / (float)Screen.height;
            var local = new Vector3((p.x / Screen.width * 2f - 1f) * h * aspect, (p.y / Screen.height * 2f - 1f) * h, p.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            float h = local.z * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = Screen.width / (float)Screen.height;
            return new Vector3((local.x / (h * aspect) + 1f) * 0.5f * Screen.width, (local.y / h + 1f) * 0.5f * Screen.height, local.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        public Material sharedMaterial
        {
            get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
        }
        /// <summary>
        /// The getter returns the shared material itself, while Unity's material getter makes an
        /// instance copy for this renderer.
        /// </summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
        public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public enum MeshTopology { Triangles, Lines }

    public class Mesh : Object
    {
        public List<Vector3> vertices = new List<Vector3>();
        public int[] indices = new int[0];
        public void SetVertices(List<Vector3> v) { vertices = new List<Vector3>(v); }
        /// <summary>
        /// Topology and submesh are ignored, and a single index array is kept.
        /// </summary>
        public void SetIndices(int[] i, MeshTopology topology, int submesh) { indices = i; }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class LineRenderer : Renderer
    {
        private readonly List<Vector3> positions = new List<Vector3>();
        public float startWidth, endWidth;
        public bool useWorldSpace = true;
        public int positionCount
        {
            get => positions.Count;
            set { while (positions.Count > value) positions.RemoveAt(positions.Count - 1); while (positions.Count < value) positions.Add(Vector3.zero); }
        }
        public void SetPosition(int i, Vector3 p) { positions[i] = p; }
        public Vector3 GetPosition(int i) => positions[i];
        public int GetPositions(Vector3[] output) { positions.CopyTo(0, output, 0, Math.Min(output.Length, positions.Count)); return positions.Count; }
        public void SetPositions(Vector3[] p) { positions.Clear(); positions.AddRange(p); }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class ParticleSystem : Component
    {
        /// <summary>Stand-in only: how often Play was called.</summary>
        public int playCount;
        public bool isPlaying { get; private set; }
        public void Play() { playCount++; isPlaying = true; Console.WriteLine($"[Particles] {name} plays at {transform.position}"); }
        public void Stop() { isPlaying = false; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"[Audio] {clip.name}");
    }

    public class Canvas : Behaviour { }
}
