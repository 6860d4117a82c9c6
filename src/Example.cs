/*
 * Moves a Transform along arcs. Update starts a DOTween jump to a fixed point when T is pressed
 * and grows timer at 2.5 per second while isMove is true. The Move methods and SunMove combine the
 * sunrise and sunset positions with a pivot near their midpoint. They Slerp between the two
 * results and offset the output by the pivot. They differ in the pivot shift and in whether timer
 * or Time.time drives the blend. MoveTest does the same with the fixed vectors a and b.
 */
using UnityEngine;
using DG.Tweening;

public class Example : MonoBehaviour
{
    public Transform sunrise;
    public Transform sunset;
    public Transform centerTrans;

    /// <summary>
    /// These two fixed points are used only by MoveTest.
    /// </summary>
    Vector3 a = new Vector3(1, 1, 0);
    Vector3 b = new Vector3(-1, 1, 0);
    public bool isMove;
    public float timer;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            isMove = true;
            // One jump, 1 unit high, to a fixed world point over 0.5 s.
            transform.DOJump(new Vector3(3.82f, 3.75f, 0),1,1,0.5f);
        }
        else
        {
            isMove = false;
            timer = 0;
        }
        if (isMove)
        {
            // At 2.5 per second, timer goes from 0 to 1, the end of a Slerp arc, in 0.4 s.
            timer += 2.5f * Time.deltaTime;
        }
    }
    void MoveCurve()
    {
        //求中心点坐标
        Vector3 center = (sunrise.position + sunset.position) * 0.5f;
        //主要作用是向上偏移（地球公转），如果需要左右偏移（水平公转），改成x， 如果需要前后公转，改成z
        center += new Vector3(0, 2.5f, 0);
        //求center到太阳初始角度 为a
        Vector3 _sunrise = sunrise.position + center;
        //求center到太阳目标角的向量w
        Vector3 _sunset = sunset.position + center;

        // Vector3.Slerp clamps t to 0 to 1, so once timer passes 1 the position stays at the end
        // point.
        transform.position = Vector3.Slerp(_sunrise, _sunset, timer);
        transform.position -= center;
    }

    void MoveTime()
    {
        //求中心点坐标
        Vector3 center = (sunrise.position + sunset.position) * 0.5f;
        //主要作用是向上偏移（地球公转），如果需要左右偏移（水平公转），改成x， 如果需要前后公转，改成z
        center += new Vector3(0, 10.5f, 0);
        //求center到太阳初始角度 为a
        Vector3 _sunrise = sunrise.position + center;
        //求center到太阳目标角的向量w
        Vector3 _sunset = sunset.position + center;

        // Time.time is seconds since startup, so after the first second t is clamped and the
        // result stays at the end point.
        transform.position = Vector3.Slerp(_sunrise, _sunset, Time.time);
        transform.position -= center;
    }


    void MoveDownToUp()
    {
        //求中心点坐标
        Vector3 center = (sunrise.position + sunset.position) * 0.5f;
        //主要作用是向上偏移（地球公转），如果需要左右偏移（水平公转），改成x， 如果需要前后公转，改成z
        center -= new Vector3(0, 1.0f, 0);
        //求center到太阳初始角度 为a
        Vector3 from = sunrise.position - center;
        //求center到太阳目标角的向量w
        Vector3 to = sunset.position - center;

        // Example: sunrise (-2,0,0) and sunset (2,0,0) give a pivot at (0,-1,0), from (-2,1,0) and
        // to (2,1,0). At t 0.5 the Slerp gives (0,2.236,0), and adding the pivot gives
        // (0,1.236,0). The arc bulges above the straight line.
        transform.position = Vector3.Slerp(from, to, Time.time);
        transform.position += center;
    }


    void MoveTopToDown()
    {
        //求中心点坐标
        Vector3 center = (sunrise.position + sunset.position) * 0.5f;
        // centerTrans shows the plain midpoint, before it is lowered by 1.
        centerTrans.position = center;

        center -= new Vector3(0, 1.0f, 0);
        //求center到太阳初始角度 为a
        Vector3 from = sunrise.position - center;
        //求center到太阳目标角的向量w
        Vector3 to = sunset.position - center;

        transform.position = Vector3.Slerp(from, to, Time.time);
        transform.position += center;
        // The line shows only in the Scene view. It joins the lowered pivot to the new position.
        Debug.DrawLine(center, transform.position, Color.yellow);
    }

    void MoveTest()
    {
        //求中心点坐标
        Vector3 center = (a + b) * 0.5f;
        // a and b give a midpoint of (0,1,0), lowered to (0,0.5,0). That makes from (1,0.5,0) and
        // to (-1,0.5,0).
        center -= new Vector3(0, 0.5f, 0);
        //求center到太阳初始角度 为a
        Vector3 from = a - center;
        //求center到太阳目标角的向量w
        Vector3 to = b - center;

        // Eleven samples at t = 0, 0.1, … 1. Each pass overwrites transform.position, so after the
        // loop it is b, (-1,1,0).
        for (int i = 0; i <= 10; i++)
        {
            Vector3 newPos = Vector3.Slerp(from, to, 0.1f * i);
            Debug.DrawLine(center, newPos, Color.yellow);
            newPos += center;
            transform.position = newPos;
        }
    }


    void SunMove()
    {
        //求中心点坐标
        Vector3 center = (sunrise.position + sunset.position) * 0.5f;
        // Projects the midpoint onto the direction from sunset to sunrise, measured from the world
        // origin.
        Vector3 result = Vector3.Project(center, sunrise.position - ( sunset.position ));
        // The pivot moves at most 1 unit toward that projection.
        center = Vector3.MoveTowards(center, result, 1f);
        Vector3 from = sunrise.position - center;
        Vector3 to = sunset.position - center;

        transform.position = Vector3.Slerp(from, to, Time.time);
        transform.position += center;
    }
}
