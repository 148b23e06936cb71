/*
 * Makes a trail renderer follow the pointer while the input is held, so dragging draws a fading
 * line. Update switches among starting, continuing and stopping the drag based on InputHelper
 * state.
 */
using UnityEngine;

[RequireComponent (typeof (TrailRenderer))]
public class DragLineRenderer : MonoBehaviour {
	public Camera gameCamera;
	
	bool m_isDraging = false;
	TrailRenderer m_trailRenderer;
	Transform m_trailRendererTransform;

	void Awake () {
		m_trailRenderer = GetComponent<TrailRenderer>();
		m_trailRendererTransform = m_trailRenderer.transform;
		
		if (gameCamera == null) {
			gameCamera = Camera.main;
		}
	}

	void Update () {
		if (m_isDraging == false && InputHelper.IsPressed) {
			StartDrag();
		} else if (m_isDraging == true && InputHelper.IsPress == false) {
			StopDrag();
		} else if (m_isDraging == true) {
			UpdateDrag ();
		}
	}
	
	void StartDrag () {
		m_isDraging = true;
		// Moves the trail to the touch point before clearing it, so no segment is drawn from where
		// the previous drag ended.
		UpdateDrag ();
		m_trailRenderer.Clear ();
	}
	
	void StopDrag () {
		m_isDraging = false;
	}
	
	void UpdateDrag () {
		Vector3 pos = InputHelper.TouchPos;
		// Places the point one unit in front of the camera, because ScreenToWorldPoint uses z as
		// the distance from the camera.
		pos.z = 1.0f;
		m_trailRendererTransform.position = gameCamera.ScreenToWorldPoint (pos);
	}
}
