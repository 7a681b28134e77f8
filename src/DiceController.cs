/*
 * Throws one physics die, waits until it rests on the board, then reads its upward face as a
 * score. Events go to d: mouse press and release, each collision, and the final name and score.
 */
using UnityEngine;

public class DiceController : MonoBehaviour {
	
	private const float MAX_DICE_DROP_HEIGHT = 12;
	private const float DICE_DROP_HEIGHT_SPREAD = 2;
	
	public IDiceDelegate d;
	
	private bool _isFalling;
	private bool _isDropped;
	private bool _isHanging;
	/// <summary>
	/// Layer 2 is Unity's Ignore Raycast layer, so a hanging die is skipped by raycasts; clearing
	/// the flag puts it back on layer 0.
	/// </summary>
	public bool isHanging {
		get {
			return _isHanging;
		}
		set {
			_isHanging = value;
			if(_isHanging) {
				gameObject.layer = 2;
			}else {
				gameObject.layer = 0;
			}
		}
	}
	
	private float _initShadowScale;
	public GameObject shadow;
	
	private IMapRunner _listener;
	public IMapRunner listener {
		get { return _listener; }
		set { _listener = value; }
	}
	
	void Start () {
		_isFalling = true;
		_initShadowScale = shadow.transform.localScale.x;
	}
	
	void Update () {
		// The shadow shrinks linearly with height: at y 6 it is half its starting width, and at y
		// 12 it reaches zero.
		float scale = _initShadowScale*(1-transform.position.y/MAX_DICE_DROP_HEIGHT);
		shadow.transform.localScale = new Vector3(scale, 0, scale);
		shadow.transform.position = new Vector3(transform.position.x, shadow.transform.position.y, transform.position.z);
	}
	
	public void updateShadow() {
	}
	
	public void drop() {
		isHanging = false;
		// Horizontal velocity comes from this frame's mouse movement times 5, so the throw follows
		// the drag.
		rigidbody.velocity = new Vector3(Input.GetAxis("Mouse X")*5, 0.1f, Input.GetAxis("Mouse Y")*5);
		transform.rigidbody.AddTorque(new Vector3(Random.value*3+3, Random.value*3+3, Random.value*3+3));
		Debug.Log("Velocity:" + rigidbody.velocity + " ang " + rigidbody.angularVelocity);
		
		_isFalling = true;
	}
	
	public void randomDrop() {
		// The die starts at x and z within -1..1 and y within 4..6. This torque adds to the torque
		// that drop applies.
		transform.position = new Vector3(Random.value*2-1, Random.value*DICE_DROP_HEIGHT_SPREAD + 4, Random.value*2-1);
		transform.rigidbody.AddTorque(new Vector3(Random.value*3+9, Random.value*3+9, Random.value*3+9));
		this.drop();
	}
	
	public void OnMouseDown() {
		d.OnDiceDown(this.gameObject);
		
	}
	
	public void OnMouseUp() {
		d.OnDiceUp(this.gameObject);
	}
	
	void OnCollisionEnter (Collision col) {
		d.diceHitBoard();
	}
	
	void OnCollisionStay(Collision col) {
		if(_isFalling) {
			Vector3 vel = rigidbody.velocity;
			// Both linear and angular speed must be near zero before the die counts as settled.
			// Clearing _isFalling makes scoring run once per fall.
			if(vel.sqrMagnitude < 0.015) {
				
				if(rigidbody.angularVelocity.sqrMagnitude < 0.015) {
					_isFalling = false;
					calculateScore();
					d.diceHitBoard();
				}
			}
		}
	}
	
	public void calculateScore() {
		int score = 0;
		// A face counts as up only when its axis is within about 26 degrees of vertical (dot above
		// 0.9). The three axes are orthogonal, so at most one of them matches.
		float dot = Vector3.Dot(transform.up, Vector3.up);
		if(dot > 0.9f) {
			score = 2;
		}
		if(dot < -0.9f) {
			score = 5;
		}
		
		dot = Vector3.Dot(transform.forward, Vector3.up);
		if(dot > 0.9f) {
			score = 1;
		}
		if(dot < -0.9f) {
			score = 6;
		}
		
		dot = Vector3.Dot(transform.right, Vector3.up);
		if(dot > 0.9f) {
			score = 3;
		}
		if(dot < -0.9f) {
			score = 4;
		}
		Debug.Log("Dice " + name + " score:" + score);
		
		// Zero means no face is up, for example when the die leans on an edge. The die is nudged
		// upward and watched again instead of reporting a score.
		if(score == 0) {
			Debug.Log("+++ ZERO +++");
			transform.rigidbody.AddTorque(new Vector3(Random.value*0.5f, Random.value*0.5f, Random.value*0.5f));
			transform.rigidbody.AddForce(Vector3.up*5f);
			transform.position = new Vector3(transform.position.x, 0.1f, transform.position.z);
			_isFalling = true;
		}else {
			d.diceCompleteMove(name, score);
		}
	}
}
