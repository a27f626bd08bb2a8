/*
 * Aims Magnet and Arm at an Atmosphere that allows it, else clears both targets, stopping their
 * updates; LockArm aims only Arm at ArmLockLookAt.
 */
using UnityEngine;

public class MagnetLookAt : MonoBehaviour 
{
    public LookAtTarget Arm;
    public LookAtTarget Magnet;

    public Transform ArmLockLookAt;

    // Use this for initialization
    void Start () 
	{
	}

    public void LookAt(Atmosphere a)
    {
        if (a.CanBeLookedAt)
        {

            Magnet.Target = a.transform;
            Arm.Target = a.transform;
        }
        else
        {
            Magnet.Target = null;
            Arm.Target = null;

        }
    }

    public void LockArm()
    {
        Arm.Target = ArmLockLookAt;
    }
}
