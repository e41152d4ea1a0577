/*
 * Chooses among shader levels keyed by a minimum distance, each giving a shader or a flag to use
 * the original one. Original shaders are kept per material, and checks run at intervals between a
 * minimum and a maximum number of seconds.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public partial class ShaderLod : MonoBehaviour {
	public ShaderLod.ShaderLodLevel[] lodLevels;
	public float minSecondsBetweenChecks;
	public float maxSecondsBetweenChecks;
	/// <summary>
	/// Maps each material to a Shader.
	/// </summary>
	Dictionary<Material, Shader> origShaders;
	int curLevelIndex;
	Shader prevShader;
	bool prevUseOrig;
	Transform mFocusTransform;
	Transform mTargetTransform;
	private void Start() {
    }


	private void SetShader(Shader shader, bool useOrig) {
    }


	private void CheckLOD() {
    }


	private void OnRenderHierarchyChanged() {
    }

	private void OnBecameVisible() {
    }

	[Serializable]
	public class ShaderLodLevel {
		public float minDist;
		public bool useOriginalShader;
		public Shader shader;

		public ShaderLodLevel(float minDist, Shader shader, bool useOrig) {
            }
    }

	private partial class LodDistFarToNear : IComparer {
		public LodDistFarToNear() {
        }

		public int Compare(object x, object y) {
			// Compares y to x, so sorting puts larger minDist first: for x 10 and y 5,
			// 5.CompareTo(10) gives -1 and x sorts before y.
			return ((ShaderLodLevel)y).minDist.CompareTo(((ShaderLodLevel)x).minDist);
		}

	}
}
