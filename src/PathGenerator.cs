using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PathGenerator
{ 
	/// <summary>
	/// Returns sens+2 points: start, then sens slerped points, then end. Slerp runs relative to
	/// origin, so the points arc around it. With sens 3, t is 0.25, 0.5 and 0.75. With sens 0, only
	/// start and end are returned.
	/// </summary>
	public static Vector3[] GenSlerpPath( Vector3 start, Vector3 end, int sens, Vector3 origin = new Vector3())
	{
		float interval = 1f / (sens+1);
		Vector3[] path = new Vector3[sens+2];
		// The endpoints are stored before shifting by origin, so they stay exact.
		path[0] = start;
		path[sens+1] = end;
		start -= origin;
		end -= origin;
		for(int i = 1;i <= sens; ++i)
		{
			Vector3 slerped = Vector3.Slerp(start,end, i * interval);
			path[i] = slerped + origin;
		}
		
		return path;
	}
	
	
	public static Vector2[] GenSlerpPath(Vector2 start, Vector2 end, int sens , Vector2 origin = new Vector2())
	{
		float interval = 1f / (sens+1);
		Vector2[] path = new Vector2[sens+2];
		path[0] = start;
		path[sens+1] = end;
		start -= origin;
		end -= origin;
		for(int i = 1;i <= sens; ++i)
		{
			// Uses the Vector3 overload. z is zero and is dropped when converted back to Vector2.
			Vector2 slerped = Vector3.Slerp(start,end, i * interval);
			path[i] = slerped + origin;
		}
		return path;
	}
	
    #region Smooth points (from catmullromspline)
    /// <summary>
    /// Adds a guide point at each end, mirrored from its neighbour. For first points A and B, the
    /// leading guide is A + (A - B). Needs at least two input points.
    /// </summary>
    private static Vector3[] PathControlPointGenerator(Vector3[] path) 
    {
        Vector3[] suppliedPath;
        Vector3[] vector3s;

        //create and store path points:
        suppliedPath = path;

        //populate calculate path;
        int offset = 2;
        vector3s = new Vector3[suppliedPath.Length + offset];
        Array.Copy(suppliedPath, 0, vector3s, 1, suppliedPath.Length);

        //populate start and end control points:
        vector3s[0] = vector3s[1] + (vector3s[1] - vector3s[2]);
        vector3s[vector3s.Length - 1] = vector3s[vector3s.Length - 2] + (vector3s[vector3s.Length - 2] - vector3s[vector3s.Length - 3]);

        //is this a closed, continuous loop? yes? well then so let's make a continuous Catmull-Rom spline!
        if (vector3s[1] == vector3s[vector3s.Length - 2])
        {
            Vector3[] tmpLoopSpline = new Vector3[vector3s.Length];
            Array.Copy(vector3s, tmpLoopSpline, vector3s.Length);
            tmpLoopSpline[0] = tmpLoopSpline[tmpLoopSpline.Length - 3];
            tmpLoopSpline[tmpLoopSpline.Length - 1] = tmpLoopSpline[2];
            vector3s = new Vector3[tmpLoopSpline.Length];
            Array.Copy(tmpLoopSpline, vector3s, tmpLoopSpline.Length);
        }

        return (vector3s);
    }

    ///<summary>
    ///Draw the smoothed path, using points from the specified point array.
    ///Array's first and last elements are control points (not actually drawn).
    ///The Catmull-Rom will pass through every point except these first and last guides.
    ///</summary> 
    public static List<Vector3> GetSmoothPoints(Vector3[] points, int smooth = 8)
    {
        // A single point is returned as a list, since the guide calculation needs two.
        if (points.Length == 1)
        {
            return points.Select(x => x).ToList();
        }

        points = PathControlPointGenerator(points);
        List<Vector3> smoothPoints = new List<Vector3>();
        //draw spline:
        int SmoothAmount = points.Length * smooth;
        for (int i = 1; i <= SmoothAmount; i++)
        {
            float pm = (float)i / SmoothAmount;
            Vector3 currPt = Interp(points, pm);
            smoothPoints.Add(currPt);
        }

        return smoothPoints;
    }

    ///<summary>
    ///Hermite curve calculation at t, using nodes from pts.
    ///</summary>
    static Vector3 Interp(Vector3[] pts, float t)
    {
        int numSections = pts.Length - 3;
        // The clamp keeps t = 1 in the last section with u = 1, instead of reading past the array.
        int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
        float u = t * numSections - currPt;
        Vector3 a = pts[currPt];
        Vector3 b = pts[currPt + 1];
        Vector3 c = pts[currPt + 2];
        Vector3 d = pts[currPt + 3];
        // Catmull-Rom form: the curve passes through b at u = 0 and c at u = 1, and a and d set
        // the tangents.
        return .5f * (
            (-a + 3f * b - 3f * c + d) * (u * u * u)
        + (2f * a - 5f * b + 4f * c - d) * (u * u)
        + (-a + c) * u
        + 2f * b
    );

    }
    #endregion
}
