// Replacement for the outside spline asset (RageSpline), written from its caller Shake: the
// component keeps its points; RefreshMesh only counts the rebuilds, since drawing is the renderer's.
using System.Collections.Generic;
using UnityEngine;

public interface IRageSpline
{
	int GetPointCount();
	Vector3 GetPosition(int index);
	void SetPoint(int index, Vector3 position);
	void RefreshMesh(bool refreshFillTriangulation, bool refreshEdgeTriangulation, bool refreshPhysics);
}

public class RageSpline : MonoBehaviour, IRageSpline
{
	public List<Vector3> points = new List<Vector3>();
	public int meshRefreshes;

	public int GetPointCount() => points.Count;
	public Vector3 GetPosition(int index) => points[index];
	public void SetPoint(int index, Vector3 position) => points[index] = position;
	public void RefreshMesh(bool refreshFillTriangulation, bool refreshEdgeTriangulation, bool refreshPhysics) => meshRefreshes++;
}
