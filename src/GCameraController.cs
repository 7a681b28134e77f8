/*
 * Pans and zooms a camera from keyboard, mouse drag, screen-edge hover and the scroll wheel. Each
 * frame the inputs move the target newPosition, which is clamped and then eased toward by the
 * camera. Input changes newPosition, not the camera itself.
 */
using UnityEngine;

public class GCameraController : MonoBehaviour {
	
	private Vector3 newPosition;
	
	public bool allowBoundaryScroll = true;
	public bool allowKeyboardScroll = true;
	public bool allowDragScroll = true;
	public bool allowZoom = true;
	
	public int topBound = 6;
	public int bottomBound = -6;
	public int leftBound = -8;
	public int rightBound = 8;
	
	private float keyboardMoveFriction = 0.3f;
	private float dragMouseSpeed = 0.2f;
	private int boundaryScrollArea = 25;
	private float scrollSpeed = 0.3f;
	
	private float zoomMin = 3.0f;
	private float zoomMax = 10.8f;
	private float zoomSpeed = 6f;

	void Start () {
		
		updateNewPosition();
	}
	
	public void updateNewPosition() {
		// Call this after moving the camera from elsewhere, or the camera eases back to the old
		// target.
		newPosition = camera.transform.position;
	}
	
	void LateUpdate () {
		if(!SharedModel.me.cameraControlEnable) {
			return;
		}
		
		Vector3 vel = Vector3.zero;
		if(allowZoom) {
			float Zdelta = Input.GetAxis("Mouse ScrollWheel");
			// Scrolling forward lowers the camera, which zooms in.
			vel -= Vector3.up*Zdelta*zoomSpeed;
		}
		
		// keyboard input
		if(allowKeyboardScroll) {
			vel += new Vector3(Input.GetAxis("Horizontal")*keyboardMoveFriction, 0, Input.GetAxis("Vertical")*keyboardMoveFriction);
		}
		
		if(Input.GetMouseButton(0) == true) {
			if(allowDragScroll) {
				// Subtracting the mouse delta makes the board follow the dragged cursor.
				vel -= new Vector3(Input.GetAxis("Mouse X")*dragMouseSpeed, 0, Input.GetAxis("Mouse Y")*dragMouseSpeed);
			}
		}else {
			// Edge scrolling runs only while the left button is up and the cursor is within 25
			// pixels of a screen edge.
			if(allowBoundaryScroll) {
				if(Input.mousePosition.x < boundaryScrollArea) {
					vel += Vector3.right * -scrollSpeed;
				}else if(Input.mousePosition.x > Screen.width - boundaryScrollArea) {
					vel += Vector3.right * scrollSpeed;
				}
				
				if(Input.mousePosition.y < boundaryScrollArea) {
					vel += Vector3.forward * -scrollSpeed;
				}else if(Input.mousePosition.y > Screen.height - boundaryScrollArea) {
					vel += Vector3.forward * scrollSpeed;
				}
			}
		}
		
		newPosition += vel;
		
		
		// Pan limits shrink as the camera rises. At y 10.8 the factor is 0.42, so x stays within
		// ±3.36; at y 3 it is 1.2, giving ±9.6. The factor uses y before the zoom clamp below.
		float zoom = (14-(newPosition.y-1))*0.1f;
		if(newPosition.x < leftBound*zoom) {
			newPosition.x = leftBound*zoom;
		}else if(newPosition.x > rightBound*zoom) {
			newPosition.x = rightBound*zoom;
		}
		
		if(newPosition.z < bottomBound*zoom) {
			newPosition.z = bottomBound*zoom;
		}else if(newPosition.z > topBound*zoom) {
			newPosition.z = topBound*zoom;
		}
		
		if(newPosition.y > zoomMax) {
			newPosition.y = zoomMax;
		}else if(newPosition.y < zoomMin) {
			newPosition.y = zoomMin;
		}
		
		
		// Moving a tenth of the remaining distance each frame gives a smooth follow.
		float followFactor = 0.1f;
		Vector3 newCameraPosition = new Vector3(
			Mathf.Lerp(camera.transform.position.x, newPosition.x, followFactor),
			Mathf.Lerp(camera.transform.position.y, newPosition.y, followFactor),
			Mathf.Lerp(camera.transform.position.z, newPosition.z, followFactor)

		);
		camera.transform.position = newCameraPosition;
	}
	
}
