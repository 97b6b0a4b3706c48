using UnityEngine;
using System.Collections.Generic;

public class SkinnedMeshCombiner : MonoBehaviour {
	/// <summary>
	/// Merges every child skinned mesh into one renderer on this object with a single atlas
	/// material, destroying the children.
	/// </summary>
	void Start () {
        SkinnedMeshRenderer[] Renders = GetComponentsInChildren<SkinnedMeshRenderer>();
 
        List<Transform> Bones = new List<Transform>();
        List<BoneWeight> Weights = new List<BoneWeight>();
        List<CombineInstance> Combines = new List<CombineInstance>();
 
        List<Texture2D> Textures = new List<Texture2D>();
 
        int SubSets = 0;
        foreach (SkinnedMeshRenderer Render in Renders)
        {
            SubSets += Render.sharedMesh.subMeshCount;
        }
 
        int[] Indexes = new int[SubSets];
        int BoneOffset = 0;
        for (int i = 0; i < Renders.Length; i++)
        {
            SkinnedMeshRenderer Render = Renders[i];
            BoneWeight[] _Weights = Render.sharedMesh.boneWeights;
 
            // Modify the bone weights, to account for the boneoffset
            foreach (BoneWeight Weight in _Weights)
            {
                BoneWeight _Weight = Weight;
                _Weight.boneIndex0 += BoneOffset;
                _Weight.boneIndex1 += BoneOffset;
                _Weight.boneIndex2 += BoneOffset;
                _Weight.boneIndex3 += BoneOffset;
 
                Weights.Add(_Weight);
            }
 
            // Increment the bone offset, for the next mesh in the loop.
            BoneOffset += Render.bones.Length;
 
            // Bones
            Transform[] RenderBones = Render.bones;
            foreach (Transform Bone in RenderBones)
            {
                Bones.Add(Bone);
            }
 
            // Textures
            if (Render.material.mainTexture != null)
            {
                Textures.Add(Render.renderer.material.mainTexture as Texture2D);
            }
            else
            {
                Textures.Add(Texture2D.whiteTexture);
            }
 
            // Combine Instances
            CombineInstance CombineInstance = new CombineInstance();
            CombineInstance.mesh = Render.sharedMesh;
            // Holds the vertex count per renderer and drives the UV rect switching below. The
            // array is sized by the submesh total, so there is at least one slot per renderer.
            Indexes[i] = CombineInstance.mesh.vertexCount;
            CombineInstance.transform = transform.worldToLocalMatrix * Render.transform.localToWorldMatrix;
            Combines.Add(CombineInstance);
 
            Destroy(Render.gameObject);
        }
 
        List<Matrix4x4> BindPoses = new List<Matrix4x4>();
 
        for (int i = 0; i < Bones.Count; i++)
        {
            // Bind poses come from the bones' pose at Start, so the children must still be in that
            // pose when this runs.
            BindPoses.Add(Bones[i].worldToLocalMatrix * transform.localToWorldMatrix);
        }
 
        // New SkinnedMeshRenderer
        SkinnedMeshRenderer SMR = gameObject.AddComponent<SkinnedMeshRenderer>();
        SMR.sharedMesh = new Mesh();
        // Merging submeshes gives the single submesh that the one material below expects. The
        // matrices bake each child's transform relative to this object into the vertices.
        SMR.sharedMesh.CombineMeshes(Combines.ToArray(), true, true);
 
        // Texture Packing
        Texture2D Tex = new Texture2D(128, 128);
        // Packs follows the order of Textures, one rect for each renderer; one without a main
        // texture gets a white one.
        Rect[] Packs = Tex.PackTextures(Textures.ToArray(), 0);
 
        // UV Re-assignment
        Vector2[] OldUVs = SMR.sharedMesh.uv;
        Vector2[] UVs = new Vector2[OldUVs.Length];
 
        int Index = 0;
        int Offset = 0;
        // Walks the vertices in combine order and moves to the next rect after each renderer's
        // count. With counts 100 and 50, vertices 0 to 99 take rect 0 and 100 onward take rect 1.
        for (int i = 0; i < UVs.Length; i++)
        {
            if (i >= Indexes[Index] + Offset)
            {
                Offset += Indexes[Index];
                Index++;
            }
            
            UVs[i].x = Mathf.Lerp(Packs[Index].xMin, Packs[Index].xMax, OldUVs[i].x);
            UVs[i].y = Mathf.Lerp(Packs[Index].yMin, Packs[Index].yMax, OldUVs[i].y);
        }
 
        // Texture + Material
        Material Mat = new Material(Shader.Find("Diffuse"));
        Mat.mainTexture = Tex;
 
        // Assign
        SMR.sharedMesh.uv = UVs;
        SMR.sharedMaterial = Mat;
        SMR.bones = Bones.ToArray();
        SMR.sharedMesh.boneWeights = Weights.ToArray();
        SMR.sharedMesh.bindposes = BindPoses.ToArray();
        SMR.sharedMesh.RecalculateBounds();
	}
}
