// 速度控制器: 以加速度变速, 可渐变到目标速度
public class SpeedController {
	private float speed;
	private float acc;
	private float target;
	/// <summary>
	/// True only while a SetAcc ramp is running; Step ends it at the target.
	/// </summary>
	private bool ramping;

	public void SetSpeed(float _speed) { speed = _speed; }

	public float GetSpeed() { return speed; }

	// 从当前速度开始按加速度一直变化
	public void Init(float _speed, float _acc) {
		speed = _speed;
		acc = _acc;
		ramping = false;
	}

	// 在time秒内渐变到目标速度
	public void SetAcc(float targetSpeed, float time) {
		target = targetSpeed;
		// Linear ramp: going from 2 to 8 over 3 seconds gives acc 2.
		acc = (targetSpeed - speed) / time;
		ramping = true;
	}

	// 渐变结束时返回true
	public bool Step(float dt) {
		speed += acc * dt;
		// The test follows the sign of acc, so an overshoot in either direction is clamped to the
		// target, and the ramp ends on that step.
		if (ramping && (acc >= 0 ? speed >= target : speed <= target)) {
			speed = target;
			acc = 0;
			ramping = false;
			return true;
		}
		return false;
	}
}
