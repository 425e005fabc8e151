/*
 * Builds a flat ribbon mesh for each chain shape on this object and attaches each one as a child
 * with its own MeshRenderer and MeshFilter. Awake reads the point list of every
 * LPFixtureChainShape, and the list-based createMesh drops z. The array-based createMesh widens
 * the line with Utils.line2Poly, triangulates it through arrangeIndices and calcTriangle, and lays
 * UVs along it with calcUVRates. The index and UV code both take the polygon's vertices as one
 * edge in line order, followed by the other edge in reverse.
 */
using UnityEngine;
using FrameWork;
using System.Collections.Generic;
namespace Game
{
	public class DrawTunnel : MonoBehaviour {
	
		private const string LEFT_NAME = "leftPath";
		private const string RIGHT_NAME = "rightPath";
		public Material material;
		public float lineWidth = 0.3f;
		
		void Awake()
		{
			
			var leftPath = transform.F(LEFT_NAME);
			// Nothing is built when transform.F returns something for LEFT_NAME. Otherwise the
			// first chain shape becomes LEFT_NAME and any later ones become RIGHT_NAME.
			if(leftPath == null )
			{
				LPFixtureChainShape[] shapes = GetComponents<LPFixtureChainShape> ();
				for (int i = 0; i < shapes.Length; i++) {
					if (i == 0) {
						createMesh (shapes [i].pointsList, LEFT_NAME);
					} else {
						createMesh (shapes [i].pointsList, RIGHT_NAME);
					}
				}
			}
		}
		
		private void createMesh(List<Vector3> vecList , string name)
		{
			Vector2[] points = new Vector2[vecList.Count];
			for (int i = 0; i < vecList.Count; i++) {
				points[i] = new Vector2(vecList[i].x,vecList[i].y);
			}
			createMesh (points,name);
		}
		
		
		private void createMesh(Vector2[] linePoints, string name)
		{
			// Line to polygon
			Vector2[] positions = Utils.line2Poly(lineWidth, linePoints);
			
			int[] indices = calcTriangle(positions);
			Vector3[] meshPositions = new Vector3[positions.Length];
			
			for(int i = 0; i < meshPositions.Length; i++)
			{
				meshPositions[i] = positions[i];	
			}
			
			Mesh mesh = new Mesh();
			mesh.vertices = meshPositions;
			mesh.triangles = indices;
			
			Vector3[] normals = new Vector3[meshPositions.Length];
			for(int i = 0; i < meshPositions.Length; i++)
			{
				normals[i] = -Vector3.forward;
			}
			mesh.normals = normals;
			
			Vector2[] uvs = new Vector2[meshPositions.Length];
			float[] uvRates = calcUVRates(linePoints);
			// Line point i maps to vertex i at u=0 and to its mirror vertex count-1-i at u=1, so v
			// runs along the line. For example, 3 points give 6 vertices paired as (0,5), (1,4)
			// and (2,3).
			for(int i = 0; i < linePoints.Length; i++)
			{
				int oppositeIndex = meshPositions.Length - 1 - i;
				uvs[i] = new Vector2(0, uvRates[i]);
				uvs[oppositeIndex] = new Vector2(1, uvRates[i]);
			}
			mesh.uv = uvs;
			
			mesh.RecalculateNormals();
			mesh.RecalculateBounds();
			
			// Set mesh
			GameObject child = new GameObject();
			child.setParent(transform);
			child.name = name;
			var meshRender = child.addCmpt<MeshRenderer>();
			meshRender.material = material;
			var meshFilter = child.addCmpt<MeshFilter>();
			meshFilter.mesh = mesh;
		}
		
		/**
	     * Calculate each line point's accumulate rate.
	     * The result range is 0(round) ~ 1(final)
	     */
		private float[] calcUVRates(Vector2[] linePoints)
		{
			float[] result = new float[linePoints.Length];
			float distTotal = 0;
			
			for(int i = 1; i < linePoints.Length; i++)
			{
				distTotal += Vector2.Distance(linePoints[i-1], linePoints[i]);
			}
			// Points (0,0), (3,0), (3,1) give a total length of 4 and rates 0, 0.75, 1. A single
			// point gives just [0].
			result[0] = 0;
			float distRound = 0;
			for(int i = 1; i < linePoints.Length; i++)
			{
				distRound += Vector2.Distance(linePoints[i-1], linePoints[i]);
				result[i] = distRound / distTotal;		
			}
			return result;
		}
		
		private int[] calcTriangle(Vector2[] points)
		{
			int[] indexArr = arrangeIndices(points);
			// Each group of four indices becomes two triangles, which is six entries. With 6
			// vertices, the groups 0,1,4,5 and 1,2,3,4 give (0,1,5), (1,4,5), (1,2,4) and (2,3,4).
			int[] retArr = new int[indexArr.Length / 2 * 3];
			int idx = 0;
			for(int i = 0; i < indexArr.Length; i += 4)
			{
				retArr[idx++] = indexArr[i];
				retArr[idx++] = indexArr[i+1];
				retArr[idx++] = indexArr[i+3];
				
				retArr[idx++] = indexArr[i+1];
				retArr[idx++] = indexArr[i+2];
				retArr[idx++] = indexArr[i+3];
			}
			return retArr;
		}
		
		/**
	      * Arrange indices for line2Poly and drawMesh
	      */
		private int[] arrangeIndices(Vector2[] points)
		{
			int len = points.Length;
			// There is one quad per neighbouring pair of line points, so len/2-1 quads of four
			// indices, which is len*2-4 entries. Quad i joins vertices i and i+1 on the first edge
			// with their mirrors len-i-2 and len-i-1.
			int[] indexArr = new int[len * 2 - 4];
			int idx = 0;
			for(int i = 0; i < len/2 - 1; i++)
			{
				indexArr[idx++] = i;
				indexArr[idx++] = i+1;
				indexArr[idx++] = len - i - 2;
				indexArr[idx++] = len - i - 1;
				
				
			}
			return indexArr;
		}
		
	}
}
