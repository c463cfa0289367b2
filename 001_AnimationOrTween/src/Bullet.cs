/*
 * Moves a pooled projectile each fixed step and hands it back to BulletMgr when it arrives or
 * times out. SetMoveCell starts a Curve move that homes on a cell while turning gradually. SetMove
 * starts a Straight move at constant speed. Play restarts the particles and decides whether a
 * straight bullet stops at its destination. FixedUpdate picks the update by moveType, so the setup
 * call must match the bullet's moveType.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

	public enum MOVE_TYPE {
		Straight,
		Curve,
	};

	const float destroyTime = 4.0f;

	public Transform fxTrans;
	public BULLET_TYPE bulletType;
	public MOVE_TYPE moveType;

	BulletMgr _bulletMgr;
	
	ParticleSystem[] _psComponents;

	Cell _targetCell;
	bool _isMove;

	float _targetAngle;
	float _angle;
	float _maxAngleRate;
	float _angleRate;

	float _speed;
	float _speedRate;

	// Straight Move
	Vector3 _direct;


	Vector3 _currPosition;
	Vector3 _destPosition;

	float _destroyTimer;

	bool _isHitDestroy;


	Vector3 _eulerAngles;

	void OnEnable() {
	}

	void Awake() {
		if (fxTrans == null) {
			fxTrans = transform.FindChild("fx");
		}

		_psComponents = fxTrans.gameObject.GetComponentsInChildren<ParticleSystem>();

		_bulletMgr = BulletMgr.instance;
	}

	// Use this for initialization
	public void Play(bool isHitDestroy) {
		for(int i=0; i<_psComponents.Length; i++) {
			_psComponents[i].time = 0f;
			_psComponents[i].Play();
		}

		_isHitDestroy = isHitDestroy;
	}



	public void SetMoveCell(Cell targetCell) {
		_isMove = true;
		_targetCell = targetCell;
		_destPosition = _targetCell.worldPos;

		_currPosition = transform.position;
		_currPosition.z = 0f;
		_destPosition.z = 0f;

		_angleRate = 0f;

		// 북쪽 -90도
		_angle = -Mathf.PI / 2f;

		// 캐릭터 마지막 스킬 -------------------------
		if (bulletType == BULLET_TYPE.CHARA_LAST) {
			_speedRate = 0.003f;
			_maxAngleRate = 0.3f;
		}
		else {
			_speedRate = 0.01f;
			_maxAngleRate = 0.5f;
		}

		_speed = 0f;
		// -----------------------------------------
	}

	public void SetMove(float speed, Vector3 destPosition) {
		_isMove = true;
		
		_currPosition = transform.position;
		_destPosition = destPosition;
		_direct = _destPosition - _currPosition;
		_direct.Normalize();

		_speed = speed;
		_speedRate = 0f;

		_destroyTimer = 0f;
	}

	void UpdateMoveCurve() {
		Vector3 move = _destPosition - _currPosition;

		_targetAngle = Mathf.Atan2(move.y, move.x);
		// The turn is wrapped into [-PI, PI] so the bullet turns the short way: a current angle of
		// -3.0 and a target of 3.0 give 6.0, which wraps to about -0.28.
		_angleRate = _targetAngle - _angle;

		if (_angleRate > Mathf.PI) {
			_angleRate = -Mathf.PI * 2.0f + _angleRate;
		}
		else if (_angleRate < -Mathf.PI) {
			_angleRate = Mathf.PI * 2.0f + _angleRate;
		}

		if (_angleRate != 0) {
			if (_angleRate < 0f) {
				// The clamp limits each step's turn to _maxAngleRate radians (0.3 or 0.5).
				if (_angleRate < -_maxAngleRate) {
					_angleRate = -_maxAngleRate;
				}
			}
			else {
				if (_angleRate > _maxAngleRate) {
					_angleRate = _maxAngleRate;
				}
			}
			_angle += _angleRate;
		}

		// Speed ramps up from zero: at 0.01 per step it reaches the 0.04 cap on the fourth step,
		// while CHARA_LAST at 0.003 hits its 0.02 cap on the seventh.
		_speed += _speedRate;

		if (bulletType == BULLET_TYPE.CHARA_LAST) {
			if (_speed > 0.02f) {
				_speed = 0.02f;
			}
		}
		else {
			if (_speed > 0.04f) {
				_speed = 0.04f;
			}
		}



		_currPosition.x += _speed * Mathf.Cos(_angle);
		_currPosition.y += _speed * Mathf.Sin(_angle);
		transform.position = _currPosition;

		// CHARA_LAST never writes _eulerAngles, so it keeps the zero rotation the field starts
		// with.
		if (bulletType != BULLET_TYPE.CHARA_LAST) {
			// + Math.PI
			_eulerAngles.x = 0f;
			_eulerAngles.y = 0f;
			_eulerAngles.z = (_angle + Mathf.PI) * Mathf.Rad2Deg;
		}

		transform.eulerAngles = _eulerAngles;

		// move was measured before this step, so the bullet finishes once it started the step
		// within one step of the target; the cell is flagged as hit before removal.
		if (move.magnitude <= _speed) {
			if (_targetCell != null) {
				_targetCell.isBulletHit = true;
			}
			RemoveBullet();
		}
	}

	void UpdateMoveStraight() {
		float restMoveDist = 0.0f;
		// Hit-destroy bullets re-aim at the destination each step; others keep the direction set
		// in SetMove.
		if (_isHitDestroy) {
			_direct = _destPosition - _currPosition;
			restMoveDist = _direct.magnitude;
			_direct.Normalize();
		}

		_speed += _speedRate;
		_currPosition.x += _speed * _direct.x;
		_currPosition.y += _speed * _direct.y;
		transform.position = _currPosition;

		_destroyTimer += Time.fixedDeltaTime;

		if (_isHitDestroy) {
			if (restMoveDist < _speed || _speed <= 0f) {
				RemoveBullet();
			}
		}

		// Every straight bullet is removed after four seconds of fixed steps, whatever its target.
		if (_destroyTimer >= destroyTime) {
			RemoveBullet();
		}
	}

	void FixedUpdate() {
		if (_isMove) {
			if (moveType == MOVE_TYPE.Curve) {
				UpdateMoveCurve();
			}
			else if (moveType == MOVE_TYPE.Straight) {
				UpdateMoveStraight();
			}
		}
	}


	void RemoveBullet() {
		_isMove = false;
		for(int i=0; i<_psComponents.Length; i++) {
			_psComponents[i].Stop();
		}

		_bulletMgr.RemoveBullet(this);
	}
}
