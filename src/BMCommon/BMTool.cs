/*
 * Gives small helpers for random visiting order, screen-to-world sizes and outline meshes. Both
 * outline builders reduce their shape to a list of two-point edge segments in the same clockwise
 * winding, and LineMesh turns each segment into one textured quad of the line width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BMCommon
{
	public static class BMTool
	{
		/// <summary>Visits each int from min to max (both included) once, in random order, until f
		/// returns false.</summary>
		public static void ExecuteForEachRandomIndex(int min, int max, Func<int, bool> f)
		{
			// Math.Max makes the range empty when max is below min, so f is never called; min 2,
			// max 4 gives 2, 3, 4.
			var left = Enumerable.Range(min, Math.Max(0, max - min + 1)).ToList();
			while (left.Count > 0)
			{
				// The int Random.Range excludes its upper bound, so i is always a valid index.
				int i = UnityEngine.Random.Range(0, left.Count);
				int value = left[i];
				left.RemoveAt(i);
				if (!f(value)) return;
			}
		}

		/// <summary>A length of screen pixels in world units, for an orthographic camera.</summary>
		public static float ConvertPixelToWorldLength(Camera cam, float pixels)
		{
			// orthographicSize is half the view height in world units; with size 5 on a 1000-pixel
			// screen, 100 pixels give 1 unit.
			return pixels * 2f * cam.orthographicSize / Screen.height;
		}

		/// <summary>The outline of a set of cells (each blockScale wide) as line quads along the edges
		/// that no other cell of the set shares; u runs along the line, scaled by lineUVScale.</summary>
		public static Mesh CreateBoundMeshFromBlocks(Point[] cells, float blockScale, float border, float round, float lineWidth, float lineUVScale, LineOffset offset, LineOffset cornerOffset)
		{
			var set = new HashSet<Point>(cells);
			var lines = new List<Vector3[]>();
			// The outline stands border beyond each cell's edges.
			float h = blockScale * 0.5f + border;
			foreach (var c in cells)
			{
				var center = new Vector3(c.x * blockScale, c.y * blockScale, 0);
				// An edge is kept only when the neighbouring cell on that side is outside the set,
				// so shared inner edges vanish.
				if (!set.Contains(new Point(c.x, c.y + 1))) lines.Add(new[] { center + new Vector3(-h, h, 0), center + new Vector3(h, h, 0) });
				if (!set.Contains(new Point(c.x, c.y - 1))) lines.Add(new[] { center + new Vector3(h, -h, 0), center + new Vector3(-h, -h, 0) });
				if (!set.Contains(new Point(c.x - 1, c.y))) lines.Add(new[] { center + new Vector3(-h, -h, 0), center + new Vector3(-h, h, 0) });
				if (!set.Contains(new Point(c.x + 1, c.y))) lines.Add(new[] { center + new Vector3(h, h, 0), center + new Vector3(h, -h, 0) });
			}
			return LineMesh(lines, lineWidth, lineUVScale, offset);
		}

		public static Mesh CreateBoundMeshFromRect(Rect rc, float lineWidth, float round, float lineUVScale, LineOffset offset)
		{
			var a = new Vector3(rc.x, rc.y, 0);
			var b = new Vector3(rc.x + rc.width, rc.y, 0);
			var c = new Vector3(rc.x + rc.width, rc.y + rc.height, 0);
			var d = new Vector3(rc.x, rc.y + rc.height, 0);
			return LineMesh(new List<Vector3[]> { new[] { d, c }, new[] { c, b }, new[] { b, a }, new[] { a, d } }, lineWidth, lineUVScale, offset);
		}

		static Mesh LineMesh(List<Vector3[]> lines, float width, float uvScale, LineOffset offset)
		{
			var vertices = new List<Vector3>();
			var uv = new List<Vector2>();
			var triangles = new List<int>();
			float u = 0;
			foreach (var l in lines)
			{
				var dir = l[1] - l[0];
				float length = dir.magnitude;
				// A zero-length segment is skipped, which also avoids dividing by zero for the
				// normal.
				if (length == 0) continue;
				var normal = new Vector3(dir.y, -dir.x, 0) / length;
				float outside = offset == LineOffset.Centered ? width / 2 : offset == LineOffset.Outside ? width : 0;
				var o = normal * outside;
				// The quad spans from normal*outside to normal*(outside-width), always width
				// across; Centered straddles the edge.
				var i = normal * (outside - width);
				int n = vertices.Count;
				vertices.AddRange(new[] { l[0] + o, l[1] + o, l[1] + i, l[0] + i });
				// u carries on from segment to segment, so the texture runs unbroken: lengths 2
				// and 3 at scale 0.5 give u 0 to 1, then 1 to 2.5.
				float u1 = u + length * uvScale;
				uv.AddRange(new[] { new Vector2(u, 1), new Vector2(u1, 1), new Vector2(u1, 0), new Vector2(u, 0) });
				u = u1;
				triangles.AddRange(new[] { n, n + 1, n + 2, n, n + 2, n + 3 });
			}
			return new Mesh { vertices = vertices.ToArray(), uv = uv.ToArray(), triangles = triangles.ToArray() };
		}
	}
}
