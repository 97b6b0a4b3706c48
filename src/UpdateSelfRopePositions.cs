/*
 * While this object is visible to a camera, copies the world positions of two transform lists into
 * two line renderers every frame, so the ropes follow those points.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpdateSelfRopePositions : MonoBehaviour {
    public LineRenderer LeftLineRenderer;
    public LineRenderer RightLineRenderer;

    public List<Transform> LeftRopeTransforms = new List<Transform>();
    public List<Transform> RightRopeTransforms = new List<Transform>();

    bool VisibleByCam = false;

    void OnBecameVisible()
    {
        VisibleByCam = true;
    }

    void OnBecameInvisible()
    {
        VisibleByCam = false;
    }

	void Update () {
        if (!VisibleByCam)
            return;

        // Vertex i takes transform i, so each line renderer needs at least as many positions as
        // its list has entries.
        for (int i = 0; i < LeftRopeTransforms.Count; i++)
        {
            LeftLineRenderer.SetPosition(i, LeftRopeTransforms[i].position);
        }

        for (int i = 0; i < RightRopeTransforms.Count; i++)
        {
            RightLineRenderer.SetPosition(i, RightRopeTransforms[i].position);
        }
	}
}
