/*
 * Keeps the sword's recent tip and root positions in a fixed-size ring buffer and rebuilds a
 * ribbon mesh from them after each sample. ManualStart allocates the buffers, precomputes the
 * triangle indices and records a first sample. Each ManualUpdate then stores one sample, and
 * UpdateMesh advances the ring index. Sample age uses the wall clock, not deltaTime.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class SwordTrajectory : MonoBehaviour {
	[SerializeField]
	private int pointCapacity;
	[SerializeField]
	private float timeRange;
	[SerializeField]
	private float timeStep;
	[SerializeField]
	private MeshRenderer renderer;
	[SerializeField]
	private MeshFilter meshFilter;
	public Transform xAxisHit;
	public Transform zAxisHit;
	private Vector3[] tipTrajectory;
	private Vector3[] rootTrajectory;
	private DateTime[] times;
	private int pointIndex;
	private Mesh mesh;
	private List<Vector3> vertices;
	private List<int> indices;
	private bool empty;	

	public void ManualStart( Material material,Transform tip, Transform root ) {
		tipTrajectory = new Vector3[ pointCapacity ];
		rootTrajectory = new Vector3[ pointCapacity ];
		times = new DateTime[ pointCapacity ];

		mesh = new Mesh();
		vertices = new List<Vector3>();
		indices = new List<int>();
		
		// Segment t (t ≥ 1) adds two triangles over vertices 4t to 4t+3. The full list therefore
		// holds (pointCapacity − 1) × 6 indices, and UpdateMesh takes a prefix of it for fewer
		// samples.
		for( int t = 0; t < pointCapacity; t++ ) {
			
			times[ t ] = DateTime.MinValue;
			if( t >= 1 ) {
				int begin = t * 4 - 1;
				indices.Add( begin + 1 );
				indices.Add( begin + 2 );
				indices.Add( begin + 3 );
				indices.Add( begin + 2 );
				indices.Add( begin + 3 );
				indices.Add( begin + 4 );
			}
		}
		SetMaterial( material );
		
		empty = true;

		ManualUpdate( 0f, tip, root );
	}
	public void SetMaterial( Material material ) {
		renderer.material = material;
	}
	public void ManualUpdate( float deltaTime, Transform tip, Transform root ) {
		tipTrajectory[ pointIndex ] = tip.position;
		rootTrajectory[ pointIndex ] = root.position;
		times[ pointIndex ] = DateTime.Now;
		
		UpdateMesh( DateTime.Now );
		empty = false;
	}
	private void UpdateMesh( DateTime latestTime ) {
		pointIndex++;
		pointIndex %= pointCapacity;
		
		vertices.Clear();
		var now = DateTime.Now;
		// After the increment, pointIndex is the oldest slot, so p walks back from the newest
		// sample. With capacity 4 and slot 2 just written, slots 2, 1, 0 and 3 are visited in that
		// order.
		for( int p = pointIndex + pointCapacity - 1; p >= pointIndex; p-- ) {
			int point = p % pointCapacity;
			Vector3 position = tipTrajectory[ point ];
			
			var delta = now - times[ point ];
			if( TimeSpan.Zero <= delta ) {
				vertices.Add( position );
				vertices.Add( position );
				vertices.Add( rootTrajectory[ point ] );
				vertices.Add( rootTrajectory[ point ] );
			}
			// The first sample at or past timeRange is still added before the loop stops. Samples
			// with a time in the future are skipped.
			if( delta.TotalSeconds >= timeRange ) {
				break;
			}
		}

		mesh.SetVertices( vertices );
		mesh.SetIndices( indices.GetRange( 0, ( vertices.Count / 4 - 1 ) * 6 ).ToArray(), MeshTopology.Triangles, 0 );
		meshFilter.mesh = mesh;
	}
}
