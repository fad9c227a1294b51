/*
 * Draws a ribbon trail between two moving points with immediate-mode GL quads. While on, each
 * LateUpdate adds a segment to the newest TrailMesh from pointA and pointB relative to reference,
 * smoothed by Bezier curves with tangents from VelocityTracker directions. OnRenderObject draws
 * every mesh for cameras tagged cameraTag. StartTrail appends a mesh and StopTrail fades out and
 * removes the newest, so older meshes can fade while a new one grows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponTrailRenderer : MonoBehaviour
{
	class TrailMesh
	{
		public LinkedList<Vector3> vertices;
		public Point last;
		public float lastTime = -100f;
		public Color fadeColor = Color.white;
		int max;
		int quadsPerFrame;
		
		public TrailMesh(int maxTrailQuads, int quads)
		{
			maxTrailQuads+=1;
			vertices = new LinkedList<Vector3>();
			// Vertex cap, raised at slow time scale: length 20 gives 21, and at timeScale 0.5 max
			// is 42; the 0.1 floor avoids dividing by zero.
			max = Mathf.RoundToInt(maxTrailQuads / Mathf.Max(Time.timeScale, 0.1f));
			quadsPerFrame = quads;
		}
		
		public void Clear()
		{
			vertices.Clear();
		}
		
		void AddVertex(Vector3 a, Vector3 b)
		{
			// Vertices come in pairs, so the oldest pair is dropped together to keep both edges
			// aligned.
			if (vertices.Count >= max)
			{
				vertices.RemoveFirst();
				vertices.RemoveFirst();
			}
			vertices.AddLast(a);
			vertices.AddLast(b);
		}
		
		public void AddPoint(Vector3 a, Vector3 ta, Vector3 b, Vector3 tb, Color c)
		{	
			if (last != null)
			{
    		    float baseTangentDuration = 0.3f;
				float tangentDurationA = (last.a - a).magnitude * baseTangentDuration;
				float tangentDurationB = (last.b - b).magnitude * baseTangentDuration;
				float bezierPrecision = Bezier.bezierLengthPrecision;
				// The shared static precision is restored right after building the two curves.
				Bezier.bezierLengthPrecision = 0f;
				
            	Bezier bezierA = new Bezier(last.a, last.a + tangentDurationA * last.ta, a - tangentDurationA * ta, a);
            	Bezier bezierB = new Bezier(last.b, last.b + tangentDurationB * last.tb, b - tangentDurationB * tb, b);
				Bezier.bezierLengthPrecision = bezierPrecision;
				
				// Example: quadsPerFrame 10 samples t = 0, 1/9, ..., 1, adding 10 vertex pairs
				// from the previous point to the new one.
				for (float i = quadsPerFrame, j = 0; j < i; j++) // we want a quad for each weapon trail
				{
					AddVertex(bezierA.Evaluate(j / (i - 1f)), bezierB.Evaluate(j / (i - 1f)));
				}
			}
			
			// The first call only records a point; segments start from the second call.
			last = new Point(a, ta, b, tb);
		}
		
		// trail point data structure for bezier computation
		internal class Point
		{
			public Vector3 a, b, ta, tb;
			
			public Point(Vector3 av, Vector3 tav, Vector3 bv, Vector3 tbv)
			{
				a = av;
				b = bv;
				ta = tav;
				tb = tbv;
			}
		}
	}
	
    VelocityTracker velocityA, velocityB;

	public Transform pointA, pointB, reference;
	public Material material;

	public string cameraTag = "MainCamera";
    public bool on = true;
	public int length = 20;
	public int quadsPerFrame = 10;
	public float fadeTime = 1;

	LinkedList<TrailMesh> trail = new LinkedList<TrailMesh>();

	public bool empty
	{
		get { return trail.Count == 0; }
	}
	
	// Use this for initialization
	void Start ()
	{
		if (on)
		{
			StartTrail();
		}

		velocityA = new VelocityTracker(pointA);
		velocityB = new VelocityTracker(pointB);
    }
	
	public void StartTrail()
	{
		trail.AddLast(new TrailMesh(length, quadsPerFrame));
        on = true;
	}

	public void StopTrail()
	{
		if (on && trail.Count > 0)
		{
			// Fades only the newest mesh; the on check keeps a repeated StopTrail from starting
			// another fade.
			StartCoroutine("Fade", trail.Last.Value);
		}
        on = false;
	}

	System.Collections.IEnumerator Fade(TrailMesh t)
	{
		Timer timer = new Timer(fadeTime);
		while (timer)
		{
			t.fadeColor.a = 1 - timer.progress;
			yield return null;
		}
		trail.Remove(t);
	}

	void OnRenderObject()
	{
		if (Camera.current.tag != cameraTag) return;

		GL.PushMatrix();
		
		// Vertices were stored relative to reference, so its position is added back here without
		// rotation.
		if (reference)
			GL.MultMatrix(Matrix4x4.TRS(reference.position, Quaternion.identity, Vector3.one));
		
		for (int j = 0; j < material.passCount; j++)
		{
			material.SetPass(j);
			foreach (TrailMesh t in trail)
			{
				// At least two vertex pairs are needed for one quad.
				if (t.vertices.Count < 4) continue;

				GL.Begin(GL.QUADS);

				// v runs along the trail: 20 vertices give 10 pairs and dv 0.1.
				float v = 0, dv = 1f / (t.vertices.Count / 2f);
				
				GL.Color(t.fadeColor);
				
				// Steps one pair at a time, joining each pair to the next into a quad until no
				// next pair remains.
				for (LinkedListNode<Vector3> i = t.vertices.First; i.Next.Next != null; i = i.Next.Next)
				{	
					GL.TexCoord(new Vector2(0, v));
					GL.Vertex(i.Value);
					
					GL.TexCoord(new Vector2(1, v));
					GL.Vertex(i.Next.Value);
					
					v += dv;
					
					GL.TexCoord(new Vector2(1, v));
					GL.Vertex(i.Next.Next.Next.Value);
					
					GL.TexCoord(new Vector2(0, v));
					GL.Vertex(i.Next.Next.Value);
				}

				GL.End();

			}
		}
		
		GL.PopMatrix();
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
		if (on)
		{
			if (trail.Count > 0)
			{
				Vector3 offset = Vector3.zero;
				if (reference) offset = reference.position;
	
				if (pointB != null)
				{
					trail.Last.Value.AddPoint(
						pointA.position - offset, velocityA.velocity.normalized,
						pointB.position - offset, velocityB.velocity.normalized, Color.white);
				}
			}
		}
	}
}
