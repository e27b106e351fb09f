/*
 * Moves the object's local position back and forth along dir in a sine wave. OnEnable starts the
 * Jump coroutine and OnDisable stops it. Each tick moves the object by the change in the sine
 * offset since the last tick, so the motion adds to any other movement. The first pass runs inside
 * OnEnable before Start sets iDo, so it only records the time.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Jumping : MonoBehaviour
{
    public float jumpSpeed;
    public int fps;
    public Vector3 dir;
    public float positionRatio;
    private float dTime;
    private float oldTime;
    private float poffs;
    private float oldpoffset;
    public bool iDo;
    public Jumping()
    {
        jumpSpeed = 5.0F;
        fps = 30;
        dir = new Vector3((float)0, (float)1, (float)0);
        positionRatio = 0.03F;
        oldpoffset = 0;
        iDo = false;
    }

    public void Start()
    {
        oldTime = Time.time;
        poffs = 0;
        iDo = true;
    }

    public void OnDisable()
    {
        StopCoroutine("Jump");
    }

    public void OnEnable()
    {
        dTime = 1.0F / fps;
        StartCoroutine("Jump");
    }

    public IEnumerator Jump()
    {
        while (true)
        {
            float now = Time.time;
            float nextTime = now + dTime;
            if (iDo)
            {
                // Elapsed seconds times jumpSpeed, doubled when added to the phase: at jumpSpeed 5
                // the phase grows by 10 radians a second, about 1.6 cycles.
                float step = (now - oldTime) * jumpSpeed;
                poffs = poffs + step * 2;
                float offset = Mathf.Sin(poffs) * positionRatio;
                transform.localPosition = transform.localPosition + dir * (offset - oldpoffset);
                oldpoffset = offset;
            }

            oldTime = now;
            // Subtracting the time already spent keeps ticks near dTime apart; a late tick yields
            // one frame instead.
            float wait = nextTime - Time.time;
            if (wait > 0)
            {
                yield return new WaitForSeconds(wait);
            }
            else
            {
                yield return null;
            }
        }
    }

    public void Main()
    {
    }
}
