/*
 * Spawns a short-lived blast from a sphere trigger. OnEnable turns the trigger on for 0.2 seconds,
 * then DisableArea turns it off and schedules Dead one second later to deactivate the object. Each
 * collider entering meanwhile hurts the Health on its root by 200. When that call returns true,
 * zombie and survivor rigidbodies are made non-kinematic and the collider's rigidbody is pushed
 * outward. A per-activation count of zombies that were still alive drives achievement checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
[AddComponentMenu("Core/Explotion")]
public class Explotion : MonoBehaviour
{
    SphereCollider area;
    Transform hitRoot;
    /// <summary>
    /// Zombies whose health was above zero before this blast hit them, reset on each enable so a
    /// reused object starts again at zero.
    /// </summary>
    int killedByExplotion;
    bool zAlive;

    public virtual void Start()
    {
        if (area == null)
            area = (SphereCollider)GetComponent(typeof(SphereCollider));
    }

    public virtual void OnEnable()
    {
        killedByExplotion = 0;
        if (area == null)
            area = (SphereCollider)GetComponent(typeof(SphereCollider));
        area.enabled = true;
        // DisableArea chains into Dead, so the object stays active about 1.2 seconds in total.
        Invoke("DisableArea", 0.2f);
    }

    public virtual void DisableArea()
    {
        area.enabled = false;
        Invoke("Dead", 1);
    }

    public virtual void Dead()
    {
        gameObject.SetActive(false);
    }

    public virtual IEnumerator OnTriggerEnter(Collider other)
    {
        hitRoot = other.transform.root;
        if (hitRoot.GetComponent(typeof(Health)))
        {
            // Read before Hurt, so hitting an already dead zombie adds nothing to the kill count.
            zAlive = ((Health)hitRoot.GetComponent(typeof(Health))).health > 0;
            if (((Health)hitRoot.GetComponent(typeof(Health))).Hurt(200, other.transform, Vector3.zero))
            {
                if (hitRoot.GetComponent(typeof(Zombie)))
                {
                    ((Zombie)hitRoot.GetComponent(typeof(Zombie))).SetRigidBodiesKinematic(false, Vector3.zero);
                    if (zAlive)
                        killedByExplotion++;
                    // Thresholds overlap, so the fifth kill checks all three achievements again,
                    // not just the five-kill one.
                    if (killedByExplotion >= 2)
                        Achievments.CheckAchievement(AchievementIDs.miseryLovesCompany);
                    if (killedByExplotion >= 3)
                        Achievments.CheckAchievement(AchievementIDs.flushedDown);
                    if (killedByExplotion >= 5)
                        Achievments.CheckAchievement(AchievementIDs.howThe);
                    if (hitRoot.name.IndexOf("Big") >= 0)
                        Achievments.CheckAchievement(AchievementIDs.chainReaction);
                }
                if (hitRoot.GetComponent(typeof(Survivor)))
                    ((Survivor)hitRoot.GetComponent(typeof(Survivor))).SetRigidBodiesKinematic(false);
                if (other.rigidbody)
                    other.rigidbody.AddExplosionForce(400, transform.position, 10, area.radius);
            }
        }
        yield return typeof(WaitForEndOfFrame);
        // Runs once the coroutine resumes, ending hits for colliders that enter after that.
        area.enabled = false;
    }
}
