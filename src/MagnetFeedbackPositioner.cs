/*
 * Holds this object at the world offset from Target it had in Start, so it follows Target's
 * position but not its rotation.
 */
using UnityEngine;

public class MagnetFeedbackPositioner : MonoBehaviour 
{
    public Transform Target;
    Transform _localTransform;
    Vector3 _defaultDistance;

	void Start () 
	{
        _localTransform = transform;
        _defaultDistance = _localTransform.position - Target.position;
    }
	
	void Update () 
	{
        _localTransform.position = Target.position;
        _localTransform.position += _defaultDistance;
    }
}
