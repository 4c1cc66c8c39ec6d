/*
 * Finds the mesh vertex nearest a world position by moving the point into the transform's local
 * space, comparing squared distances there, and moving the winning vertex back to world space.
 */
using UnityEngine;

public static class MeshExtension
{
    public static Vector3 GetNearestVertexTo(this Mesh aMesh, Transform aTransform, Vector3 aPosition)
    {
        aPosition = aTransform.InverseTransformPoint(aPosition);

        float minDistanceSqr = Mathf.Infinity;
        Vector3 nearestVertex = Vector3.zero;

        foreach (Vector3 vertex in aMesh.vertices)
        {
            Vector3 diff = aPosition - vertex;
            float distSqr = diff.sqrMagnitude;

            if (distSqr < minDistanceSqr)
            {
                minDistanceSqr = distSqr;
                nearestVertex = vertex;
            }
        }

        // With no vertices, this returns the world position of the transform's origin.
        return aTransform.TransformPoint(nearestVertex);
    }
}
