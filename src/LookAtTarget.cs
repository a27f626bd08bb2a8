/*
 * Turns this object so its negative up axis faces a target, kept within AngleLimitBegin to
 * AngleLimitEnd degrees of the direction toward Parent. Setting Target restarts a blend from the
 * old target's position to the new one, shaped by ChangeTargetCurve over ChangeTargetTime.
 */
using UnityEngine;

public class LookAtTarget : MonoBehaviour
{
    public Transform _target;
    public Transform Target 
    {
        get { return _target;}
        set 
        {
            time = 0;
            _previousTarget = _target; 
            _target = value; 
        }
    }

    public Transform Parent;

    public float ChangeTargetDamping = 3;
    public float AngleLimitBegin = 135;
    public float AngleLimitEnd = 225;

    public float ChangeTargetTime = 1;
    public AnimationCurve ChangeTargetCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    
    Vector3 smoothTargetPosition;
    Transform _previousTarget;
    float time;

    // Use this for initialization
    void Start () 
	{
        _previousTarget = _target = Parent;
    }
	
	// Update is called once per frame
	void Update () 
	{
        if (Target != null && _previousTarget != null)
        {
            smoothTargetPosition = Vector3.Lerp(_previousTarget.position, Target.position, ChangeTargetCurve.Evaluate(time / ChangeTargetTime));

            Vector3 tar = (smoothTargetPosition - transform.position).normalized;
            Vector3 self = (Parent.position - transform.position).normalized;

            float angle1 = Mathf.Atan2(self.y, self.x);
            float angle2 = Mathf.Atan2(tar.y, tar.x);

            // Angle from the target direction to the Parent direction, wrapped into 0 to 2π. With
            // the default limits, a target straight opposite Parent (180) is kept, and one at 100
            // is clamped to 135.
            float angle = angle1 - angle2;
            angle += Mathf.PI + Mathf.PI;
            angle %= Mathf.PI + Mathf.PI;

            float clampedAngle = Mathf.Clamp(angle * Mathf.Rad2Deg, AngleLimitBegin, AngleLimitEnd) * Mathf.Deg2Rad;
            Vector3 rotTarget = new Vector3();
            rotTarget.x = Mathf.Cos(angle1 - clampedAngle);
            rotTarget.y  = Mathf.Sin(angle1 - clampedAngle);

            transform.up = rotTarget.normalized * -1;

            time += Time.deltaTime;
        }
    }
}
