/*
 * Draws a quadratic Bezier curve through a LineRenderer from start to end, bent toward middle, and
 * recomputes it every frame. The renderer is disabled at Start and stays hidden until something
 * enables it.
 */
using UnityEngine;

public class Bezier : MonoBehaviour {

	public GameObject start;
	public GameObject middle;
	public GameObject end;
	public LineRenderer lineRenderer;
	public Vector3 dragEnd = Vector3.zero;
	
	public Color color = Color.white;
	public float width = 0.2f;
	public int numberOfPoints = 20;
	
	void Start ()
	{
		lineRenderer = this.GetComponent<LineRenderer>();	
		
		if (lineRenderer != null) 
		{
			lineRenderer.useWorldSpace = true;
			lineRenderer.enabled = false;
		}
	}


	void Update () 
	{
		if (null == lineRenderer || null == start || null == middle || null == end) 
		{
			return;
		}

		lineRenderer.SetColors (color, color);

		if(numberOfPoints>0) lineRenderer.SetVertexCount(numberOfPoints);
		
		Vector3 startPosition = start.transform.position;
		Vector3 middlePosition = middle.transform.position;
		// A zero dragEnd means no drag is active, so the end object's position is used.
		Vector3 endPosition = dragEnd == Vector3.zero ? end.transform.position : dragEnd;
		float currentTime;
		Vector3 currentPosition;
		for (int i = 0; i < numberOfPoints; i++)	{
			// t runs evenly from 0 to 1; with 20 points it is i/19, so the first and last points
			// lie exactly on start and end.
			currentTime = i / (numberOfPoints - 1f);
			
			currentPosition = 
				(1 - currentTime) * (1 - currentTime) * startPosition + 
					2 * (1 - currentTime) * currentTime * middlePosition + 
					currentTime * currentTime * endPosition;
			
			lineRenderer.SetPosition(i, currentPosition);
		}
	}
}
