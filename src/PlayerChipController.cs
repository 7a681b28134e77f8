/*
 * A player's board piece. On start it finds its body, shadow, arrow pointer and sparkle children
 * by name, tints them with chipColor and aims the pointer at pointerAnchorPos. StartMove and
 * StopMove switch the sparkles and the shadow tracking on and off.
 */
using UnityEngine;

public class PlayerChipController : MonoBehaviour {
	
	private bool _isMove;
	
	public Color chipColor;
	public GameObject body;
	public GameObject shadow;
	public GameObject ps;
	public GameObject pointer;
	
	public Vector3 pointerAnchorPos;
	
	private ParticleEmitter pe0;
	private ParticleEmitter pe1;
	private ParticleAnimator pa0;
	private ParticleAnimator pa1;
	
	void Start () {
		
		Debug.Log("CHIP START");
		
		_isMove = false;
		
		body = transform.Find("playerChip").gameObject;
		shadow = transform.Find("playerChipShadow").gameObject;
		pointer = transform.Find("ArrowPointer").gameObject;
		ps = transform.Find("PSSparkles").gameObject;
		pe0 = ps.transform.Find("SparkleParticles").gameObject.GetComponent<ParticleEmitter>();
		pe1 = ps.transform.Find("SparkleParticlesSecondary").gameObject.GetComponent<ParticleEmitter>();
		
		pa0 = ps.transform.Find("SparkleParticles").gameObject.GetComponent<ParticleAnimator>();
		pa1 = ps.transform.Find("SparkleParticlesSecondary").gameObject.GetComponent<ParticleAnimator>();
		
		setChipColor();
		pointToAnchorPosition(pointerAnchorPos);
		
		StopMove();
		
	}
	
	public void setChipColor() {
		body.renderer.material.color = chipColor;
		pointer.renderer.material.color = chipColor;
		
		Color[] cas;
		
		cas = pa0.colorAnimation;
		// Only colour keys 0, 1, 3 and 4 are replaced, so key 2 keeps its editor colour. The array
		// is then assigned back through the property.
		cas[0] = cas[1] = cas[3] = cas[4] = chipColor;
		pa0.colorAnimation = cas;
		
		cas = pa1.colorAnimation;
		cas[0] = cas[1] = cas[3] = cas[4] = chipColor;
		pa1.colorAnimation = cas;
		
	}
	
	void Update () {
		// The shadow tracks the chip only between StartMove and StopMove.
		if(_isMove) {
			updateShadow();
		}
		
	}
	
	public void updateShadow() {
		shadow.transform.position = new Vector3(transform.position.x, 0.015f, transform.position.z);
	}
	
	
	public void StartMove() {
		_isMove = true;
		pe0.emit = true;
		pe1.emit = true;
	}
	
	public void StopMove() {
		_isMove = false;
		pe0.emit = false;
		pe1.emit = false;
	}
	
	
	public void showPointer() {
		pointer.renderer.enabled = true;
	}
	
	public void hidePointer() {
		pointer.renderer.enabled = false;
	}
	
	
	public void pointToAnchorPosition(Vector3 pos) {
		Vector3 delta = pos - transform.position;
		// Atan2 gives the angle from +x toward +z, and the yaw is 180 minus that angle. A target
		// on +x gives yaw 180, and one on +z gives yaw 90.
		float angle = Mathf.Atan2(delta.z, delta.x) * Mathf.Rad2Deg;
		rotatePointerTo(angle);
	}
	
	private void rotatePointerTo(float angle) {
		pointer.transform.rotation = Quaternion.Euler(0, 180-angle, 0);
	}
}
