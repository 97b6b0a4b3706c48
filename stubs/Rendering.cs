// Stand-in for Unity's rendering types (UnityEngine), as data only: renderers, materials, shaders,
// textures with side-by-side packing, meshes that combine, line renderers, lights and cameras.
// Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public Material material;
		public Material sharedMaterial { get { return material; } set { material = value; } }
		/// <summary>Set by the host when a camera starts or stops seeing the renderer.</summary>
		public bool isVisible { get; internal set; }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Material(Shader shader) { this.shader = shader; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public static Texture2D whiteTexture { get; } = new Texture2D(4, 4);

		/// <summary>Places the textures side by side in this one and returns their rects, normalised.</summary>
		public Rect[] PackTextures(Texture2D[] textures, int padding)
		{
			width = textures.Sum(t => t.width) + padding * Math.Max(0, textures.Length - 1);
			height = textures.Length == 0 ? 0 : textures.Max(t => t.height);
			Rect[] rects = new Rect[textures.Length];
			int x = 0;
			for (int i = 0; i < textures.Length; i++)
			{
				rects[i] = new Rect((float)x / width, 0, (float)textures[i].width / width, (float)textures[i].height / height);
				x += textures[i].width + padding;
			}
			return rects;
		}
	}

	public struct BoneWeight
	{
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
		public float weight0, weight1, weight2, weight3;
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public BoneWeight[] boneWeights = new BoneWeight[0];
		public Matrix4x4[] bindposes = new Matrix4x4[0];
		public int subMeshCount = 1;
		public Bounds bounds;
		public int vertexCount { get { return vertices.Length; } }

		/// <summary>Concatenates the meshes in order, each moved by its matrix when useMatrices is set.</summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			vertices = combine.SelectMany(c => c.mesh.vertices.Select(v => useMatrices ? c.transform.MultiplyPoint3x4(v) : v)).ToArray();
			uv = combine.SelectMany(c => c.mesh.uv).ToArray();
			subMeshCount = mergeSubMeshes ? 1 : combine.Sum(c => c.mesh.subMeshCount);
			RecalculateBounds();
		}

		public void RecalculateBounds()
		{
			bounds = new Bounds(vertices.Length > 0 ? vertices[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 v in vertices)
				bounds.Encapsulate(v);
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
	}

	public class LineRenderer : Renderer
	{
		Vector3[] Positions = new Vector3[0];
		public int positionCount { get { return Positions.Length; } set { Array.Resize(ref Positions, value); } }
		public void SetPosition(int index, Vector3 position) { Positions[index] = position; }
		public Vector3 GetPosition(int index) { return Positions[index]; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class Camera : Behaviour
	{
		public float nearClipPlane = 0.3f;
		public float fieldOfView = 60f;
	}
}
