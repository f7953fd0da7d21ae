/*
 * Flies a helicopter in to a pad and, once DayEnd is called, back out again. Start puts it at
 * height 50 within 100 units of (100,100,100), gives it a random heading, stores that point as
 * spawnPoint and sets action to FlyIn. Update passes deltaTime to whatever action holds, so DayEnd
 * only has to swap the delegate. Both flight methods move along the horizontal part of forward
 * only, so height changes come from direct y edits.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
[AddComponentMenu("Core/Heli")]
public class Heli : MonoBehaviour
{
    public Transform heliPad;
    Transform me;
    float speed;
    ICallable action;
    Vector3 spawnPoint;
    Quaternion targetDir;
    float tilt;

    public virtual void Start()
    {
        transform.position = GameObject.FindGameObjectWithTag("Player").transform.position + Vector3.up * 100 + Random.onUnitSphere * 10;
        Vector3 angles = transform.eulerAngles;
        angles.y = GameObject.FindGameObjectWithTag("Player").transform.eulerAngles.y;
        transform.eulerAngles = angles;
        transform.position = new Vector3(100, 100, 100) + Random.onUnitSphere * 100;
        Vector3 position = transform.position;
        position.y = 50;
        transform.position = position;
        angles = transform.eulerAngles;
        angles.y = Random.Range(0, 360);
        transform.eulerAngles = angles;
        spawnPoint = transform.position;
        me = transform;
        // Update calls this with a one-element array holding deltaTime.
        action = new FloatCallable(FlyIn);
    }

    public virtual void Update()
    {
        if (action != null)
            action.Call(new object[]{Time.deltaTime});
    }

    public virtual void DayEnd()
    {
        action = new FloatCallable(FlyOut);
    }

    public virtual void FlyOut(float dT)
    {
        targetDir = Quaternion.LookRotation(spawnPoint - me.position);
        // Turning stops once speed reaches 20, so starting from 0 it turns for about 4 seconds and
        // then holds that heading.
        if (speed < 20)
            me.rotation = Quaternion.Slerp(me.rotation, targetDir, dT * 2);
        speed += Time.deltaTime * 5;
        speed = Mathf.Clamp(speed, 0, 50);
        speed = Mathf.Clamp(speed, 0, 30);
        Vector3 angles = me.eulerAngles;
        // Pitch in degrees equals speed, so it tips 30 degrees at top speed.
        angles.x = speed;
        me.eulerAngles = angles;
        Vector3 position = me.position;
        // Climbs 2 units per second the whole way out.
        position.y = me.position.y + Time.deltaTime * 2;
        me.position = position;
        tilt = me.eulerAngles.x;
        angles = me.eulerAngles;
        angles.z = 0;
        me.eulerAngles = angles;
        me.Translate((me.forward * speed * dT).x, 0, (me.forward * speed * dT).z, Space.World);
    }

    public virtual void FlyIn(float dT)
    {
        targetDir = Quaternion.LookRotation(heliPad.position - me.position);
        me.rotation = Quaternion.Slerp(me.rotation, targetDir, dT * 2);
        // Speed is the horizontal distance to the pad: from 50 units away it is clamped to 30, and
        // at 10 units it is 10.
        speed = Vector2.Distance(new Vector2(me.position.x, me.position.z), new Vector2(heliPad.position.x, heliPad.position.z));
        Vector3 angles;
        if (speed < 20)
        {
            // Descends 5 units per second only when within 20 units of the pad horizontally and
            // still above pad height.
            if (me.position.y > heliPad.position.y)
            {
                Vector3 position = me.position;
                position.y = me.position.y - 5 * dT;
                me.position = position;
            }
            // Eases the pitch toward minus twice the speed, for example -20 degrees at 10 units
            // away, so the nose rises as it closes in.
            tilt = Mathf.LerpAngle(tilt, -speed * 2, dT);
            angles = me.eulerAngles;
            angles.x = tilt;
            me.eulerAngles = angles;
        }
        else
        {
            speed = Mathf.Clamp(speed, 0, 30);
            angles = me.eulerAngles;
            angles.x = speed;
            me.eulerAngles = angles;
            tilt = me.eulerAngles.x;
        }
        angles = me.eulerAngles;
        angles.z = 0;
        me.eulerAngles = angles;
        // Steps speed times dT along forward's x and z, which slows it as the distance shrinks.
        me.Translate((me.forward * speed * dT).x, 0, (me.forward * speed * dT).z, Space.World);
    }
}
