/*
 * Moves a star object along a curve from pointA to pointB and deactivates it when the timer runs
 * out. The PlayAnimation overloads set one or both end points, optionally converting screen points
 * through the camera tagged FXCamera. They then compute two random control points, reset the timer
 * and start the tween. Update advances the timer by deltaTime times speed and sets the position
 * each frame. The cubic and quadratic helpers evaluate Bezier curves, their derivatives and gizmo
 * lines.
 */
using UnityEngine;

public class StarPathAnimator : MonoBehaviour {

    // first last control points.
    Vector3[] controlPoints = new Vector3[2];

    // start and end points to be controlled by Control Points
    Vector3 pointA;
    Vector3 pointB;

    // reference to the Particle System
    Transform particles;

    /// <summary>
    /// The variables to be used for epsilon Looping
    /// </summary>
    public float epsilonX;
    public float epsilonY;
    
    /// <summary>
    /// Starts at 0 and is used directly as the curve parameter, so the star reaches pointB when it
    /// hits 1; it resets to 0 once it passes animationTime.
    /// </summary>
    float timer;

    public float animationTime;
    public float speed;

    bool startTween = false;

    private void Start()
    {
        particles = transform; // store reference to particle system
      
        pointA = transform.position;  // get initial position for pointA
    }


    void CalculatingControlPoints()
    {
        float slope, theta;
        float[] x0,y0;
        float[] x1,y1;
        x0 = new float[2];
        y0 = new float[2];
        x1 = new float[2];
        y1 = new float[2];
        
        // Slope of the line from A to B; end points with equal x give an infinite or NaN slope.
        slope = (pointA.y - pointB.y)/(pointA.x - pointB.x);
        theta = Mathf.Atan(slope);
        
        for(int idx = 0; idx < 2; idx++){

        
            // Picks an x in the span between the end points, kept epsilonX away from each, and
            // puts the point on the A-B line.
            x0[idx] =  Random.Range(pointA.x + epsilonX, pointB.x - epsilonX);
            y0[idx] = (slope * (x0[idx] - pointA.x) + pointA.y);

            // Rotates the point by minus theta into a frame aligned with the line, so y1 is its
            // coordinate across the line, then shifts that by up to epsilonY either way.
            x1[idx] = x0[idx] * Mathf.Cos(theta) + y0[idx] * Mathf.Sin(theta);
            y1[idx] = -x0[idx] * Mathf.Sin(theta) + y0[idx] * Mathf.Cos(theta);
            y1[idx] += Random.Range(-epsilonY,epsilonY);


            // Rotates back only the y coordinate; x keeps the value picked on the line.
            y0[idx] = x1[idx] * Mathf.Sin(theta) + y1[idx] * Mathf.Cos(theta);
            controlPoints[idx].x = x0[idx];
            controlPoints[idx].y = y0[idx];

        }

    }
    void Update()
    {
        // With speed 1 and animationTime 1 the tween lasts about one second, and the frame in
        // which the timer passes 1 deactivates the object.
        timer +=  Time.deltaTime*speed;
        if (timer > animationTime)
        {
            timer = 0;
            if (startTween)
            {
                startTween = false;
                Deactivate();
            }
            
        }

        if (startTween == true)
        {
            // update position 
            particles.position = Quad_interp(pointA, pointB, Vector3.zero, timer);
        }

    }

    public void SetAnimationTime(float time)
    {
        animationTime = time;
    }
    // play animation
    public void PlayAnimation(Transform _pointA)
    {
        gameObject.SetActive(true);

        // get new position for point A
        pointA = _pointA.position;
        CalculatingControlPoints();
        // start animation
        timer = 0;
        startTween = true;
    }
    public void PlayAnimation(Vector3 _pointA, Vector3 _pointB,bool useRelativePos)
    {
        gameObject.SetActive(true);

        if (useRelativePos)
        {
            pointB = GetRelativePosition(_pointB);
        }
        else 
        {
            pointB = _pointB;
        }
        // This overload also moves the object to the start point before the first Update.
        transform.position = _pointA;
        pointA = _pointA;
        CalculatingControlPoints();
        // start animation
        timer = 0;
        startTween = true;
    }

    public void PlayAnimation(Vector3 _pointA, bool useRelativePos)
    {
        gameObject.SetActive(true);

        if (useRelativePos)
        {
            pointA = GetRelativePosition(_pointA);
        }
        else
        {
            pointA = _pointA;
        }
        CalculatingControlPoints();
        // start animation
        timer = 0;
        startTween = true;
    }
    public void PlayAnimationEndPoint(Vector3 _pointB, bool useRelativePos)
    {
        gameObject.SetActive(true);
        if (useRelativePos)
        {
            pointB = GetRelativePosition(_pointB);
        }
        else
        {
            pointB = _pointB;
        }

        CalculatingControlPoints();
        // start animation
        timer = 0;
        startTween = true;
    }

    // Deactivate star game object
    public void Deactivate()
    {
        gameObject.SetActive(false);
        // Moves the object back to pointA so the next run starts there.
        transform.position = pointA;
    }

    Vector3 GetRelativePosition(Vector3 screenPoint)
    {
        Camera overlayCamera = GameObject.FindGameObjectWithTag("FXCamera").GetComponent<Camera>();

        Vector3 pos = overlayCamera.ScreenToWorldPoint(screenPoint);
        // The z of the result is set to 10 whatever the input depth.
        pos.z = 10;
        return pos;
    }
    // Cubic interpolation
    public Vector3 Cubic_interp(Vector3 st, Vector3 en, Vector3 ctrl1, Vector3 ctrl2, float t)
    {
        // Cubic Bezier weights sum to 1 for every t, so t 0 returns st and t 1 returns en.
        float oneMinusT = 1f - t;
        return
            oneMinusT * oneMinusT * oneMinusT * st +
            3f * oneMinusT * oneMinusT * t * ctrl1 +
            3f * oneMinusT * t * t * ctrl2 +
            t * t * t * en;
    }

    // Cubic interpolation function velocity
    public Vector3 Cubic_Velocity(Vector3 st, Vector3 en, Vector3 ctrl1, Vector3 ctrl2, float t)
    {
        // Expanded derivative of Cubic_interp with respect to t; at t 0 it equals 3 times ctrl1
        // minus 3 times st.
        return
            (-3 * st + 9 * ctrl1 - 9 * ctrl2 + 3 * en) * t * t +
            (6 * st - 12 * ctrl1 + 6 * ctrl2) * t +
            -3 * st + 3 * ctrl1;
    }

    // debug draw lines
    public void Cubic_GizmoDraw(Vector3 st, Vector3 en, Vector3 ctrl1, Vector3 ctrl2, float t)
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(st, ctrl1);
        Gizmos.DrawLine(ctrl2, en);
        Gizmos.color = Color.white;
        Vector3 prevPt = st;
        int SEGMENTS = 20;
        for (int i = 1; i <= SEGMENTS; i++)
        {
            // Draws 20 straight segments at t 0.05, 0.10 and so on up to 1, then a blue line along
            // the velocity at t.
            float instance_t = i / (float)SEGMENTS;
            Vector3 pt = Cubic_interp(st, en, ctrl1, ctrl2, instance_t);
            Gizmos.DrawLine(pt, prevPt);
            prevPt = pt;
        }
        Gizmos.color = Color.blue;
        Vector3 pos = Cubic_interp(st, en, ctrl1, ctrl2, t);
        Gizmos.DrawLine(pos, pos + Cubic_Velocity(st, en, ctrl1, ctrl2, t));
    }
    // Quadratic interpolation
    public static Vector3 Quad_interp(Vector3 st, Vector3 en, Vector3 ctrl, float t)
    {
        float oneMinusT = 1f - t;
        return
            oneMinusT * oneMinusT * st +
            2f * oneMinusT * t * ctrl +
            t * t * en;
    }
    // Quadratic interpolation function velocity
    public static Vector3 Quad_Velocity(Vector3 st, Vector3 en, Vector3 ctrl, float t)
    {
        // Expanded form of 2(1 - t)(ctrl - st) + 2t(en - ctrl), the derivative of Quad_interp.
        return
            (2 * st - 4 * ctrl + 2 * en) * t +
            2 * ctrl - 2 * st;
    }
    // debug draw lines
    public static void Quad_GizmoDraw(Vector3 st, Vector3 en, Vector3 ctrl, float t)
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(st, ctrl);
        Gizmos.DrawLine(ctrl, en);
        Gizmos.color = Color.white;
        Vector3 prevPt = st;
        int SEGMENTS = 20;
        for (int i = 1; i <= SEGMENTS; i++)
        {
            float instance_t = i / (float)SEGMENTS;
            Vector3 pt = Quad_interp(st, en, ctrl, instance_t);
            Gizmos.DrawLine(pt, prevPt);
            prevPt = pt;
        }
        Gizmos.color = Color.blue;
        Vector3 pos = Quad_interp(st, en, ctrl, t);
        Gizmos.DrawLine(pos, pos + Quad_Velocity(st, en, ctrl, t));
    }
    
}
