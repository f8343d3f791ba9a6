/*
 * On start, merges every SkinnedMeshRenderer under this object into one skinned mesh on this
 * object, with one atlas texture and one material. For each child it shifts bone weights past the
 * bones already collected, appends its bones, texture and mesh, and then destroys the child
 * object. Afterwards it builds bind poses, combines the meshes, packs the textures into an atlas
 * and remaps each vertex UV into its mesh's atlas rect.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinnedMeshCombiner : MonoBehaviour {

	void Start () {
		var meshFilters = GetComponentsInChildren<SkinnedMeshRenderer>();//建立所有小mesh的数组
		var transforms = new List<Transform>();
		var boneWeights = new List<BoneWeight>();
		var combineInstances = new List<CombineInstance>();
		var textures = new List<Texture2D>();
		int subMeshCount = 0;

		foreach (SkinnedMeshRenderer renderer in meshFilters) {
			subMeshCount += renderer.sharedMesh.subMeshCount;
		}

		int[] vertexCount = new int[subMeshCount];

		int bone_offset=0;
		for(int k=0;k<meshFilters.Length;k++){
			var skin =meshFilters[k];
			
			var _boneWeights = skin.sharedMesh.boneWeights;
			
			foreach(BoneWeight _weight in _boneWeights)
			{
				BoneWeight _modifiedWeight = _weight;
				// Bone indices are shifted by the bone count of earlier renderers. If the first
				// renderer has 20 bones, a second renderer's index 3 becomes 23 in the merged
				// bones array.
				_modifiedWeight.boneIndex0 += bone_offset;
				_modifiedWeight.boneIndex1 += bone_offset;
				_modifiedWeight.boneIndex2 += bone_offset;
				_modifiedWeight.boneIndex3 += bone_offset;
				
				boneWeights.Add(_modifiedWeight);
			}
			
			bone_offset += skin.bones.Length;
		
			var bones = skin.bones;
			foreach(var t in bones)
				transforms.Add(t);
		
			// Each mesh keeps one atlas rect, in loop order, so a mesh with no texture gets a blank one.
			if(meshFilters[k].material.mainTexture!=null)
						textures.Add(meshFilters[k].renderer.material.mainTexture as Texture2D);
			else
						textures.Add(new Texture2D(1,1));
		
			var _combineInstance = new CombineInstance();
		
			_combineInstance.mesh = skin.sharedMesh; 
			vertexCount[k] = _combineInstance.mesh.vertexCount;
			_combineInstance.transform = transform.worldToLocalMatrix * skin.transform.localToWorldMatrix;
			combineInstances.Add(_combineInstance);//添加每个mesh要合并的数据到该CombineInstance
			Destroy(skin.gameObject);
			
		}
		var bindPose = new List<Matrix4x4>();//初始化扩大后的模型的绑定姿势的数组空间
		for(int i = 0; i < transforms.Count;i++)
			bindPose.Add(transforms[i].worldToLocalMatrix * transform.localToWorldMatrix);//顶点在本物体的局部空间，所以乘以transform.localToWorldMatrix
		
		var world_skinnedMesh = gameObject.AddComponent<SkinnedMeshRenderer>();
		world_skinnedMesh.sharedMesh = new Mesh();//初始化新的mesh
		// Merging submeshes gives one submesh for the single atlas material, and each mesh's
		// matrix into this object's local space is baked into the vertices.
		world_skinnedMesh.sharedMesh.CombineMeshes(combineInstances.ToArray(), true, true);//把combineInstance数组中的多个mesh加到该mesh中

		Texture2D skinnedMeshAtlas = new Texture2D (128,128);
		// PackTextures returns one rect per input texture, in input order and in 0–1 atlas UV
		// space, and the loop below uses one rect per mesh.
		Rect[] uvs = skinnedMeshAtlas.PackTextures (textures.ToArray (), 0);
		
		var oldUVs = world_skinnedMesh.sharedMesh.uv;
		var atlasedUVs = new Vector2[oldUVs.Length];
		int j = 0; int ii = 0;
		for (int i = 0; i < atlasedUVs.Length; i++) {
			atlasedUVs[i].x = Mathf.Lerp(uvs[ii].xMin, uvs[ii].xMax, oldUVs[i].x);
			atlasedUVs[i].y = Mathf.Lerp(uvs[ii].yMin, uvs[ii].yMax, oldUVs[i].y);
			// With vertex counts 4 and 6, vertices 0–3 take rect 0. After i reaches 3, the offset
			// j becomes 4, and vertices 4–9 take rect 1, each UV lerped into its rect.
			if(i + 1>=vertexCount[ii]+j)
			{
				j+=vertexCount[ii];
				ii++;
			}
		}
		
		Material newMaterial = new Material(Shader.Find("Diffuse")); 
		newMaterial.mainTexture = skinnedMeshAtlas;
		world_skinnedMesh.sharedMesh.uv = atlasedUVs;
		world_skinnedMesh.sharedMaterial = newMaterial;
		
		world_skinnedMesh.bones = transforms.ToArray();
		world_skinnedMesh.sharedMesh.boneWeights = boneWeights.ToArray();
		world_skinnedMesh.sharedMesh.bindposes = bindPose.ToArray();
		world_skinnedMesh.sharedMesh.RecalculateBounds();
	}

}
