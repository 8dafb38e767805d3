/*
 * A pooled enemy that walks toward the "char1" sibling and reacts to hits by zone. awake(pos)
 * resets its flags, rolls health and speed from the inspector values and Prefs.I.LEVEL, and starts
 * makeDecisionCoroutine. That coroutine picks a velocity, moves for a random interval, then
 * restarts itself by name. Each shootOn method stops it, so movement stays halted until
 * makeDecision runs again. On death the zombie notifies EngineScript, broadcasts endBurn to its
 * children and may drop a pooled coin or heart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class zomb_Control : MonoBehaviour {
    [Range (2, 100)] public float baseHealth;
    [Range (1, 20)] public float baseSpeed;
    /// <summary>
    /// timeToDecision is 2 - Random.value * agression, so with agression 1 each move interval lasts
    /// between 1 and 2 seconds.
    /// </summary>
    [Range (0.1f, 1f)] public float agression;
    /// <summary>
    /// Chance that a death produces a pickup in getGift.
    /// </summary>
    [Range (0.01f, 0.6f)] public float gift;
    /// <summary>
    /// Fraction of a knockback distance that is ignored, so 0.25 removes a quarter of it.
    /// </summary>
    [Range (0.01f, 1f)] public float getBackResist;

    float health;
    float maxHealth;
    float speed;
    float speedX;
    float speedY;
    float timeToDecision;
    /// <summary>
    /// Local position of the "char1" sibling, which is both the walking goal and the reference
    /// point for killNear.
    /// </summary>
    Vector3 target;
    /// <summary>
    /// Gates every shootOn method; it is cleared on death and in sleep, so later hits are ignored.
    /// </summary>
    public bool life = false;
    public bool hurt = false;
    /// <summary>
    /// Set once the legs are destroyed; it switches hit reactions to the bottom* animations and
    /// randomises vertical steering.
    /// </summary>
    bool landed = false;
    /// <summary>
    /// Blocks a second knockback from starting while one is still running.
    /// </summary>
    bool goBack = false;
    bool paused = false;
    public GameObject heart;
    public GameObject coin;

    Animator anim;

    public AudioClip flesh_hit;
    public AudioClip splat;
    public AudioClip roar;
    public float vol = 1f;
    private void Awake () {
        anim = GetComponent<Animator> ();
    }

    void Start () {
        // Start runs once per component instance, so target is read once and is not refreshed when
        // the object is reused from the pool.
        target = transform.parent.Find ("char1").transform.localPosition;
    }

    public void awake (Vector3 pos) {
        // The z value here is temporary: the movement loop overwrites it every frame with
        // AdvancedMath.I.getZ(y).
        transform.localPosition = new Vector3 (pos.x, pos.y, -250);

        // Example: baseHealth 10 at LEVEL 6 gives Floor(11.5) = 11.
        maxHealth = Mathf.Floor (baseHealth + Prefs.I.LEVEL * 0.25f);
        health = maxHealth;

        // Example: baseSpeed 2, a roll of 3 and LEVEL 4 give 6 + 1 = 7 units per second.
        speed = baseSpeed * Random.Range (1f, 5f) + Prefs.I.LEVEL * 0.25f;
        life = true;
        hurt = false;
        landed = false;
        goBack = false;
        paused = false;
        makeDecision ();
    }

    public void addHealth(float val) {
        health += val;
    }

    public void sleep () {
        life = false;
        hurt = false;

        // Stopping coroutines before pooling keeps a pending move or knockback from touching the
        // reused object.
        StopAllCoroutines ();
        Pool.I.flush (gameObject);

    }
    /// <summary>
    /// Kills only zombies closer to target than dist_, after the same 0.1 s delay that kill uses.
    /// </summary>
    public void killNear (float dist_) {
        float dist = Vector3.Distance (transform.localPosition, target);
        if (dist < dist_)
            StartCoroutine ("Killby", 0.1f);
    }

    public void kill () {
        StartCoroutine ("Killby", 0.1f);
    }

    IEnumerator Killby (float tim) {
        yield return new WaitForSeconds (tim);
        // 1000 body damage is lethal for any health within the inspector ranges. If life has
        // already been cleared by then, shootOnBody does nothing.
        shootOnBody (1000f);
    }

    /// <summary>
    /// Pausing freezes both the animator and the movement timers, because t in both coroutines
    /// advances only while paused is false.
    /// </summary>
    public void setpause () {
        paused = true;
        anim.speed = 0f;
    }

    public void setunpause () {
        paused = false;
        anim.speed = 1f;
    }

    void getGift () {
        // Example: with gift 0.2, one death in five drops something. Of those drops, about 5%
        // become a heart while Prefs.I.HEART is below Prefs.I.MAX_HEART.
        if (Random.value < gift) {
            GameObject prefab = coin;
            if (Random.value > 0.95f && Prefs.I.HEART < Prefs.I.MAX_HEART)
                prefab = heart;
            GameObject pref = Pool.I.create (prefab, transform.parent);
            // The pooled pickup is initialised by message with this zombie's position.
            pref.SendMessage ("awake", transform.localPosition);
        }
    }

    public void burn (float dmg) {
        // Burn damage only lowers health. The death check for it runs in the movement loop, so it
        // needs makeDecisionCoroutine to be active.
        health -= dmg;
    }

    public void shootOnHead (float dmg) {
        if (life) {
            SoundManager.play (flesh_hit, vol);

            StopCoroutine ("makeDecisionCoroutine");

            // Head hits deal double damage. The instant-kill test below uses the raw dmg, so with
            // maxHealth 20 a hit of 10 or more kills at once.
            health -= dmg * 2f;
            // A landed zombie uses bottom* animations wherever it is hit.
            if (landed) {
                if (health <= 0) {
                    anim.Play ("bottomdie");
                    SoundManager.play (splat, vol);
                    life = false;
                    EngineScript.I.killZombie (gameObject);
                    BroadcastMessage ("endBurn", SendMessageOptions.DontRequireReceiver);
                    getGift ();
                } else if (dmg >= maxHealth / 2f) {
                    anim.Play ("bottomdie");
                    SoundManager.play (splat, vol);
                    life = false;
                    EngineScript.I.killZombie (gameObject);
                    BroadcastMessage ("endBurn", SendMessageOptions.DontRequireReceiver);
                    getGift ();
                } else {
                    if (!hurt) {
                        hurt = true;
                    }
                    anim.Play ("bottomhurt", -1, 0);
                }
            } else {
                if (health <= 0) {
                    anim.Play ("headshot");
                    SoundManager.play (splat, vol);
                    life = false;
                    EngineScript.I.killZombie (gameObject);
                    BroadcastMessage ("endBurn", SendMessageOptions.DontRequireReceiver);

                    getGift ();
                } else if (dmg >= maxHealth / 2f) {
                    anim.Play ("headshot");
                    SoundManager.play (splat, vol);
                    life = false;
                    EngineScript.I.killZombie (gameObject);
                    BroadcastMessage ("endBurn", SendMessageOptions.DontRequireReceiver);
                    getGift ();
                } else {
                    if (!hurt) {
                        hurt = true;
                    }
                    anim.Play ("headhurt", -1, 0);
                }
            }
        }
    }

    public void shootOnBody (float dmg) {
        if (life) {
            SoundManager.play (flesh_hit, vol);
            StopCoroutine ("makeDecisionCoroutine");

            // Unlike head and leg hits, a body hit has no instant kill for large damage; only
            // health reaching zero kills.
            health -= dmg;
            if (landed) {
                if (health <= 0) {
                    anim.Play ("bottomdie");
                    SoundManager.play (splat, vol);
                    life = false;
                    EngineScript.I.killZombie (gameObject);
                    BroadcastMessage ("endBurn", SendMessageOptions.DontRequireReceiver);

                    getGift ();
                } else {
                    if (!hurt) {
                        hurt = true;
                    }
                    anim.Play ("bottomhurt", -1, 0);
                }
            } else {
                if (health <= 0) {
                    anim.Play ("topless");
                    SoundManager.play (splat, vol);
                    life = false;
                    EngineScript.I.killZombie (gameObject);
                    BroadcastMessage ("endBurn", SendMessageOptions.DontRequireReceiver);
                    getGift ();
                } else {
                    if (!hurt) {
                        hurt = true;
                    }
                    anim.Play ("hurt", -1, 0);
                }
            }
        }
    }

    /// <summary>
    /// Leg hits never kill. They turn the zombie into a crawler, and life stays true.
    /// </summary>
    public void shootOnLegs (float dmg) {
        if (life) {
            SoundManager.play (flesh_hit, vol);
            StopCoroutine ("makeDecisionCoroutine");

            health -= dmg;

            if (health <= 0) {
                BroadcastMessage ("endBurn", SendMessageOptions.DontRequireReceiver);
                if (!hurt) {
                    hurt = true;
                }
                anim.Play ("bottomless");
                SoundManager.play (splat, vol);
                landed = true;
                // When health runs out, the crawler gets a fresh 20% of maxHealth, so maxHealth 20
                // leaves 4. The big-hit branch below keeps whatever health is left.
                health = maxHealth * 0.2f;
            } else if (dmg >= maxHealth / 2f) {
                BroadcastMessage ("endBurn", SendMessageOptions.DontRequireReceiver);
                if (!hurt) {
                    hurt = true;
                }
                anim.Play ("bottomless");
                landed = true;
            } else {
                if (!hurt) {
                    hurt = true;
                }
                anim.Play ("legshurt", -1, 0);
            }
        }
    }

    public void makeDecision () {
        hurt = false;
        StartCoroutine ("makeDecisionCoroutine");
    }

    IEnumerator makeDecisionCoroutine () {
        Vector3 pos = transform.localPosition;
        if (Random.value < 0.05f)
            SoundManager.play (roar, vol / 2f);
        if (landed) {
            anim.Play ("bottomwalk");
            // Zombies move only toward increasing x, at full speed, and stop once they are within
            // 50 units left of the target.
            if (pos.x < target.x - 50f)
                speedX = speed;
            else
                speedX = 0;

            // A crawler keeps its previous vertical speed half the time.
            if (Random.value > 0.5) {
                if (pos.y < target.y) {
                    if (Random.value > 0.3f)
                        speedY = speed / 2f;
                    else
                        speedY = -speed / 2f;
                } else {
                    if (Random.value > 0.3f)
                        speedY = -speed / 2f;
                    else
                        speedY = speed / 2f;
                }
            }
        } else {
            anim.Play ("walk");
            if (pos.x < target.x - 50f) {
                speedX = speed;
            } else {
                speedX = 0;
            }

            // Vertical speed points toward the target's y with 70% chance and away from it
            // otherwise.
            if (pos.y < target.y) {
                if (Random.value > 0.3f) {
                    speedY = speed / 2f;
                } else {
                    speedY = -speed / 2f;
                }
            } else {
                if (Random.value > 0.3f) {
                    speedY = -speed / 2f;
                } else {
                    speedY = speed / 2f;
                }
            }

        }

        timeToDecision = 2f - Random.value * agression;
        float t = 0;
        // t reaches 1 after timeToDecision seconds of unpaused time.
        while (t < 1f) {
            Vector3 oldPos = transform.localPosition;
            float zDepth = AdvancedMath.I.getZ (oldPos.y);

            Vector3 newPos;
            if (!paused) {
                newPos = new Vector3 (oldPos.x + speedX * Time.deltaTime, oldPos.y + speedY * Time.deltaTime, zDepth);

            } else
                newPos = oldPos;
            // Keeps the zombie inside the vertical band given by AdvancedMath.
            if (newPos.y > AdvancedMath.I.getTopY ())
                newPos.y = AdvancedMath.I.getTopY ();

            if (newPos.y < AdvancedMath.I.getBottomY ())
                newPos.y = AdvancedMath.I.getBottomY ();

            transform.localPosition = newPos;
            if (!paused)
                t += Time.deltaTime / timeToDecision;

            // Catches deaths from burn damage. sleep then stops every coroutine, including this
            // one, and returns the object to the pool.
            if (health <= 0) {
                anim.Play ("topless");
                SoundManager.play (splat, vol);
                life = false;
                EngineScript.I.killZombie (gameObject);
                BroadcastMessage ("endBurn", SendMessageOptions.DontRequireReceiver);

                getGift ();
                sleep ();
            }

            yield return null;
        }
        // Restarting by name keeps StopCoroutine("makeDecisionCoroutine") in the shootOn methods
        // able to stop the new run.
        StartCoroutine ("makeDecisionCoroutine");
    }

    public void getBack (float back) {
        // Knockback is ignored for a zero distance, while one is already running, or when the
        // world x is within 50 of getMinX.
        if (back != 0f && !goBack)
            if (transform.position.x > AdvancedMath.I.getMinX () + 50f)
                StartCoroutine ("getBackCoroutine", back);
    }

    IEnumerator getBackCoroutine (float back) {
        goBack = true;
        float t = 0;
        Vector3 oldPos = transform.localPosition;
        // Example: back 100 with getBackResist 0.25 becomes 75. The push then lasts 75 * 0.01 =
        // 0.75 s.
        back *= (1f - getBackResist);
        while (t < 1f) {
            // Only x is interpolated; y and z are held at their values from when the push began.
            transform.localPosition = new Vector3 (Mathf.Lerp (oldPos.x, oldPos.x - back, t), oldPos.y, oldPos.z);
            if (!paused)
                t += Time.deltaTime / (back * 0.01f);
            yield return null;
        }
        goBack = false;
    }
}
