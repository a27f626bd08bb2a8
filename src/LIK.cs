/*
 * Moves a chain of 2D joints linked through Parent and Child. It keeps each link at a fixed length
 * and can keep the bend at a joint inside an angle range. Move sets one joint's x and y, then
 * UpdateIKChain recurses joint by joint away from it. At each joint it snaps to a locked neighbour
 * if asked, pulls back to link length, applies the angle limit by moving the next joint, passes
 * the update on, and turns its up axis as the recursion unwinds. OnRenderObject draws links and
 * limits with GL lines.
 */
using UnityEngine;
 
public class LIK : MonoBehaviour 
{
    public LIK Parent;
    public LIK Child;

    /// <summary>
    /// Length of the link between this joint and its Parent; the Child side of a joint reads
    /// Child's value, so each link's length lives on the lower joint.
    /// </summary>
    public float LenghtToParent = 100;
    /// <summary>
    /// Width in degrees of the allowed range, which runs from StartAngle to StartAngle +
    /// AngleLimit.
    /// </summary>
    public float AngleLimit = 130;

    /// <summary>
    /// Only takes effect on joints that have both a Parent and a Child.
    /// </summary>
    public bool ShouldAngleBeLimited;

    public float StartAngle;

    /// <summary>
    /// When set, this joint is placed rigidly along its Parent's up axis if the update comes from
    /// the Parent. The Parent is likewise placed along this joint's up axis if the update comes
    /// from here.
    /// </summary>
    public bool LockToParent;

    Material lineMaterial;

    // Use this for initialization
    void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

    /// <summary>
    /// Only z is kept. A joint with a Child propagates only toward the Child end; only a joint
    /// without a Child pushes the update up through its Parent.
    /// </summary>
    public void Move(Vector2 to)
    {
        Vector3 newPosition = transform.position;
        newPosition.x = to.x;
        newPosition.y = to.y;
        transform.position = newPosition;

        if (Child != null)
        {
            Child.UpdateIKChain(this);
        }
        else if (Parent != null)
        {
            Parent.UpdateIKChain(this);
        }
    }
    
    /// <summary>
    /// One recursive call per joint; previousParentOrChild must be this joint's Parent or Child and
    /// tells which way the update is travelling.
    /// </summary>
    public void UpdateIKChain(LIK previousParentOrChild)
    {
        if (LockToParent && previousParentOrChild == Parent)
        {                                                                                                                                                             
            // The locked joint sits opposite the parent's up axis and copies its rotation, so this
            // link does not bend.
            transform.position = Parent.transform.position + Parent.transform.up * -1 * LenghtToParent;
            transform.up = Parent.transform.up;
        }

        if (previousParentOrChild == Child && Child.LockToParent)
        {
            // Same rigid placement seen from the Parent: this joint goes along the Child's up axis
            // at this joint's own LenghtToParent.
            transform.position = Child.transform.position + Child.transform.up * LenghtToParent;
            transform.up = Child.transform.up;
        }                      

        ConstrainLenght(previousParentOrChild);

        // The limit runs before the update is passed on because it moves the next joint, which the
        // recursive call then pulls back to its link length.
        LimitAngle(previousParentOrChild);
        
        if (Child == previousParentOrChild && Parent != null)
        {
            Parent.UpdateIKChain(this);
        }
        else if (Parent == previousParentOrChild && Child != null)
        {
            Child.UpdateIKChain(this);
        }

        // Rotation happens as the recursion unwinds, after the rest of the chain has settled.
        RotateTowards(previousParentOrChild);
    }

    public void ConstrainLenght(LIK previousParentOrChild)
    {
        Vector3 dirToPreviousParentOrChild = transform.position - previousParentOrChild.transform.position;
        float currentLenthToPreviousParentOrChild = dirToPreviousParentOrChild.magnitude;

        // Any argument other than Parent takes Child's link length, so Child must be set in that
        // case.
        float dis = previousParentOrChild == Parent ? LenghtToParent : Child.LenghtToParent;
        
        if (!Mathf.Approximately(currentLenthToPreviousParentOrChild, dis))
        {
            // Example: neighbour at (0,0), this at (30,40), distance 50, link 100 gives (60,80).
            // If both points coincide, the normalized zero vector puts this joint on the
            // neighbour.
            transform.position = previousParentOrChild.transform.position + dirToPreviousParentOrChild.normalized * dis;
        }
    }

    void RotateTowards(LIK previousParentOrChild)
    {
        // Up points along the link toward the Parent when the update came from there, and along
        // the link away from the Child otherwise.
        if (previousParentOrChild == Parent)
        {
            transform.up = (previousParentOrChild.transform.position - transform.position).normalized;
        }
        else if (previousParentOrChild == Child)
        {
            transform.up = (transform.position - previousParentOrChild.transform.position).normalized;
        }
    }

    public void LimitAngle(LIK previousParentOrChild)
    {
        if (ShouldAngleBeLimited && Parent != null && Child != null)
        {
            // check if inside angle limit
            Vector3 pos = transform.position;
            Vector3 dirToParent = Parent.transform.position - pos;
            Vector3 dirToChild = Child.transform.position - pos;
            dirToParent.Normalize();
            dirToChild.Normalize();
            bool isInside = false;
            // AngleBetween gives parent angle minus child angle in radians, between -2π and 2π;
            // adding 360 degrees and taking % 360 maps it into 0 to 360. Example: child at 170°,
            // parent at -170° gives -340°, then 20°.
            float angleBetween = AngleBetween(dirToChild, dirToParent);
            angleBetween = ((angleBetween * Mathf.Rad2Deg + 360) % 360);
            // The bounds are exclusive, so an angle exactly on a bound counts as outside, and is
            // then left unchanged.
            isInside = angleBetween > StartAngle && angleBetween < StartAngle + AngleLimit;
            if (!isInside)
            {
                // forces the transform onto the nearer limit, measured around the circle, so an
                // angle just below StartAngle that wrapped to near 360 goes to StartAngle

                float pastLimit = (angleBetween - StartAngle - AngleLimit + 720) % 360;
                // Example with StartAngle 30 and AngleLimit 130: half the excluded arc is 100. An
                // angle of 200 is 40 past 160 and snaps to 160, while 10 gives 210 and snaps to
                // 30.
                angleBetween = pastLimit < (360 - AngleLimit) / 2 ? StartAngle + AngleLimit : StartAngle;

                // The neighbour the change did not come from is moved onto that bound, at
                // its own link length.
                if (previousParentOrChild == Parent)
                {
                    // The bound becomes a unit vector via DegreesToMathfSpace, and GetAngle
                    // rotates it into the frame whose up is the parent direction; the Child is
                    // placed there at its own link length.
                    Vector2 dir2 = new Vector2(Mathf.Cos(DegreesToMathfSpace(angleBetween) * Mathf.Deg2Rad), Mathf.Sin(DegreesToMathfSpace(angleBetween) * Mathf.Deg2Rad));
                    float angle = GetAngle(dirToParent, dir2);
                    float x = Mathf.Cos(angle);
                    float y = Mathf.Sin(angle);

                    Child.transform.position = pos + new Vector3(x, y, 0) * Child.LenghtToParent;
                }
                else if (previousParentOrChild == Child)
                {                   
                    // Since angleBetween is parent angle minus child angle, adding the bound to
                    // the child's direction gives the Parent's direction. Example: child at 0°
                    // with bound 160° puts the Parent at 160°, at this joint's link length.
                    float newChildAngle = Mathf.Atan2(dirToChild.y, dirToChild.x);                    
                    newChildAngle += angleBetween * Mathf.Deg2Rad;

                    float x = Mathf.Cos(newChildAngle);
                    float y = Mathf.Sin(newChildAngle);
                
                    Parent.transform.position = pos + new Vector3(x, y, 0) * LenghtToParent;
                }
            }
        }
    }

    
   
    void CreateLineMaterial () 
    {
        // The implicit Unity object test also treats a destroyed material as missing, so one is
        // then created again.
        if( !lineMaterial ) 
        {			
            lineMaterial = new Material( Shader.Find("Rejected/Colored Sprite") );
        }
    }

    void OnRenderObject () 
    {
        // Each link is drawn once, by the joint holding it as Child. Each pair of GL.Vertex calls
        // between Begin and End is one segment, so vertices go in pairs; all share one fixed z
        // offset.
        if (Child != null)
        {
            Vector3 offset = new Vector3(0, 0, -350);

            CreateLineMaterial();
            lineMaterial.SetPass( 0 );

            GL.PushMatrix();
            GL.Begin( GL.LINES );

            if (ShouldAngleBeLimited && Parent != null && Child != null)
            {
                Vector3 pos = transform.position;

                Vector3 dirToParent = Parent.transform.position - pos;
                Vector3 dirToChild = Child.transform.position - pos;
                dirToParent.Normalize();
                dirToChild.Normalize();

                // The two magenta lines show both bounds in the parent's frame, converted exactly
                // as LimitAngle does, drawn at LenghtToParent.
                Vector2 dir2 = new Vector2(Mathf.Cos(DegreesToMathfSpace(StartAngle) * Mathf.Deg2Rad), Mathf.Sin(DegreesToMathfSpace(StartAngle) * Mathf.Deg2Rad));
                float angle = GetAngle(dirToParent, dir2);
                float x = Mathf.Cos(angle);
                float y = Mathf.Sin(angle);

                GL.Color(Color.magenta);
               

                GL.Vertex(pos + offset);
                GL.Vertex(pos + new Vector3(x, y, 0) * LenghtToParent + offset);

                dir2 = new Vector2(Mathf.Cos(DegreesToMathfSpace(StartAngle + AngleLimit) * Mathf.Deg2Rad), Mathf.Sin(DegreesToMathfSpace(StartAngle + AngleLimit) * Mathf.Deg2Rad));
                angle = GetAngle(dirToParent, dir2);
                x = Mathf.Cos(angle);
                y = Mathf.Sin(angle);

                GL.Vertex(pos + offset);
                GL.Vertex(pos + new Vector3(x, y, 0) * LenghtToParent + offset);


                GL.Color(Color.black);
                GL.Vertex(pos + offset);
                GL.Vertex(Child.transform.position + offset);

                // check if inside angle limit

                bool isInside = false;
                float angleBetween = AngleBetween(dirToChild, dirToParent);
                angleBetween = ((angleBetween * Mathf.Rad2Deg + 360) % 360);
                // Same test as LimitAngle, so the green or red line shows whether LimitAngle would
                // treat the current bend as inside.
                isInside = angleBetween > StartAngle && angleBetween < StartAngle + AngleLimit;


                // With Vector2.up the frame offset is zero, so the angle is just the child's
                // direction.
                angle = GetAngle(Vector2.up, dirToChild);
                x = Mathf.Cos(angle);
                y = Mathf.Sin(angle);

                GL.Color(isInside ? Color.green : Color.red);

                GL.Vertex(pos + offset);
                GL.Vertex(pos + new Vector3(x, y, 0) * LenghtToParent + offset);

            }

            if (!ShouldAngleBeLimited)
            {
                GL.Color(Color.cyan);

                GL.Vertex(transform.position + offset);
                GL.Vertex(Child.transform.position + offset);
            }


            GL.End();
            GL.PopMatrix();
        }
    }

    private float GetAngle(Vector2 up, Vector2 direction)
    {
        // Subtracting 90 degrees gives up's deviation from +y, which is added to direction's
        // angle. Example: up = (1,0) gives -90°, so a direction along +y (90°) becomes 0°.
        float uAngle = (Mathf.Atan2(up.y, up.x) - (90.0f * Mathf.Deg2Rad)); //the new up relative to our reference up vector
        float desiredAngle = uAngle + Mathf.Atan2(direction.y, direction.x);

        return desiredAngle;
    }

    float DegreesToMathfSpace(float angle)
    {
        // Turns an angle measured clockwise from +y into one measured counterclockwise from +x: 0
        // becomes 90, 90 becomes 0.
        return -(angle - 90);
    }

    float MathfSpaceToDegrees(float angle)
    {
        // Inverse of DegreesToMathfSpace, wrapped into 0 to 360 for inputs up to 450: 90 gives 0,
        // -90 gives 180.
        return (-angle + 90 + 360) % 360;
    }

    float AngleBetween(Vector2 v1, Vector2 v2)
    {
        return Mathf.Atan2(v2.y, v2.x) - Mathf.Atan2(v1.y, v1.x);
    }

    Vector2 Rotate (Vector2 vector, Vector2 aroundPoint, float radians)
    {
        return new Vector2((vector.x - aroundPoint.x) * Mathf.Cos(radians) - (vector.y - aroundPoint.y) * Mathf.Sin(radians) + aroundPoint.x
                           ,(vector.y - aroundPoint.y) * Mathf.Cos(radians) - (vector.x - aroundPoint.x) * Mathf.Sin(radians) + aroundPoint.y);    
    }

}
