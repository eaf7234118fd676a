/*
 * Builds an outline mesh through BMTool, around a set of blocks or a rectangle, and puts it on
 * this object's MeshFilter in place of the previous one. AnimateTex scrolls the material's main
 * texture.
 */
using UnityEngine;
using System.Collections;
using BMCommon;

public class DashBound :MonoBehaviour {

	Mesh mesh;
	
	public float border;
	public float blockScale = 1.0f;
	public float round = 7.0f;
	public float lineWidth = 15.0f;
	public float lineUVScale = 3.0f;
	
	public void SetBlockPositions(Point[] blks) {
		// Inspector values are in hundredths of a block: with blockScale 1 and lineWidth 15, the
		// line is 0.15 wide.
		float new_border = blockScale * border*0.01f;
		float new_round = blockScale * round*0.01f;
		float new_lineWidth = blockScale * lineWidth*0.01f;
		float new_lineUVScale = lineUVScale;
		
		if (mesh != null) {
			DestroyImmediate(mesh, true);
			mesh = null;
		}
		mesh = BMTool.CreateBoundMeshFromBlocks(blks, blockScale, new_border, new_round, new_lineWidth, new_lineUVScale,LineOffset.Centered, LineOffset.Centered);
		GetComponent<MeshFilter>().sharedMesh = mesh;
	}
	
	public void SetRect(Rect rc) {
		PriveLio.Diagnostics.Debugger.Assert(true, "DashBound.SetRect : rc is null");
		
		
		// Here the corner radius follows the rect width instead: width 2 and round 7 give 0.14.
		float new_round = rc.width * round * 0.01f;
		float new_lineWidth = blockScale * lineWidth*0.01f;
		float new_lineUVScale = lineUVScale;
		
		if (mesh != null) {
			DestroyImmediate(mesh, true);
			mesh = null;
		}
		mesh = BMTool.CreateBoundMeshFromRect(rc,  new_lineWidth, new_round ,new_lineUVScale,LineOffset.Centered);
		GetComponent<MeshFilter>().sharedMesh = mesh;
	}
	
	public void AnimateTex() {
		StartCoroutine(coTexOffset());
	}
	IEnumerator coTexOffset() {
		while (true) {
			// The x offset runs from 0 toward -1 each second and then wraps. Because this is
			// sharedMaterial, every renderer using the material scrolls too.
			GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", new Vector2(-(Time.time % 1) , 0));
			yield return null;
		}
	}
}
