/*
 * Drives one pooled game object that players can land on, and ends by blowing it up and returning
 * it to the "Nodes" pool. InitRandomizers uses one seeded draw to set up a ring object, falling
 * behaviour, the RandomListeners and a pending time-capsule spawn. OptUpdate picks up that pending
 * spawn and starts SpawnTimeCapsules. PlayerSurfaced arms a countdown when the local player lands.
 * PlayerSurfacedUpdate then collects capsules the player passes and calls Explode once the
 * countdown runs out. Explode plays a laser, jitter and shake sequence and notifies the local
 * player, and OnDespawned despawns any capsules still alive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Thinksquirrel.Utilities;

public class Node : MonoBehaviour, System.IComparable<Node>
{
    //Public
    [HideInInspector]
    public int PlayersSurfaced; //A collider2D's enabled property doesn't instantly disable on touch exit/enter so must keep our own "enabled" value
    /// <summary>
    /// When true, SpawnTimeCapsules exits before placing anything.
    /// </summary>
    public bool flipped = false;
    public bool isUnique;
    public UniqueNodeID UniqueIdentifier;
    public bool isRare;
    public bool unlinkable;
    /// <summary>
    /// Orders nodes in CompareTo, must exceed 30 for time capsules, and scales camera shake through
    /// Size / 120 clamped to 0.25–1.2.
    /// </summary>
    public int Size;
    public bool scalable;
    public VertexJitter vertexJitter;
    public float rayCastRange = 5;

    public float minScalableSize = 10;
    public float maxScalableSize = 999;

    /// <summary>
    /// Peak jitter during Explode is maxStrength times this ratio, so the default of 2 doubles it.
    /// </summary>
    public float explosionJitterRatio = 2;
    
    /// <summary>
    /// Makes sure the Explode sequence runs only once per activation; OnEnable clears it again.
    /// </summary>
    bool destroying = false;
    public Spline spline;

    /// <summary>
    /// Added on the first InitRandomizers and kept across pool reuse; spawned time capsules are
    /// parented to its transform.
    /// </summary>
    FallingNode fallingNode;
    /// <summary>
    /// Distance of (GridX, GridY) from the origin decides whether a ring object may be added.
    /// </summary>
    public int GridX;
    public int GridY;
    public int IndexInSquare;

    public Renderer Renderer;
    [HideInInspector]
    public bool isLinked;
    /// <summary>
    /// Set by InitRandomizers and cleared by OptUpdate, which starts SpawnTimeCapsules with
    /// timeCapsuleSeed so the capsule layout is reproducible.
    /// </summary>
    bool isWaitingForTimeCapsuleSpawn;
    int timeCapsuleSeed;
    /// <summary>
    /// Capsules placed by SpawnTimeCapsules; inactive ones are pruned in PlayerSurfacedUpdate and
    /// the rest are despawned in OnDespawned.
    /// </summary>
    List<TimeCapsule> timeCapsules = new List<TimeCapsule>();

    public List<RandomListener> RandomListeners;

    /// <summary>
    /// A negative value means not yet captured; SetSizeForScalableNode records
    /// vertexJitter.maxStrength here once.
    /// </summary>
    float scalableBaseMaxJitter = -10f;
    float playerLeftTime;

    [HideInInspector]
    public bool Despawned;

    private bool localPlayerSurfaced;
    /// <summary>
    /// Game time after which PlayerSurfacedUpdate starts Explode; only a local-player landing sets
    /// it.
    /// </summary>
    private float destroyTime;
    public void CalculateSize()
    {

    }

    void OnEnable()
    {
        Despawned = false;
        // The collider is reset on each reuse from the pool, together with the linked and
        // exploding flags.
        collider2D.enabled = false;
        isLinked = false;
        destroying = false;

        if (!Renderer)
            Renderer = this.renderer;

        // Jitter stays disabled until Explode turns it on, and StartExplosion treats an enabled
        // jitter as an explosion already in progress.
        if (!vertexJitter)
        {
            vertexJitter = gameObject.GetComponent<VertexJitter>();
            vertexJitter.enabled = false;
        }

        collider2D.enabled = true;

        if (scalable)
        {
            // The coroutine waits one frame so the scale has been applied before it reads jitter
            // strength.
            StartCoroutine(SetSizeForScalableNode());
        }
    }

    /// <summary>
    /// Base explosion length: Stress mode uses 1.1 × 0.7 = 0.77 s, and the other modes use 1.1 ×
    /// 0.5 = 0.55 s.
    /// </summary>
    static float explosionTimer = 1.1f;

    /// <summary>
    /// Draws once from _rand to seed a private generator, which seeds a second one for the falling
    /// node and listeners, so equal caller seeds rebuild the same node.
    /// </summary>
    public void InitRandomizers(System.Random _rand)
    {
        System.Random rand = new System.Random(_rand.Next());
        System.Random fallingNodeRand = new System.Random(rand.Next());

        // For example, GridX 3 and GridY 4 give magnitude 5, which must reach RingObjectStart.
        int value = Mathf.CeilToInt(new Vector2(GridX, GridY).magnitude);
        // Because of short-circuiting, rand is drawn here only when the earlier tests pass, which
        // shifts the later time-capsule draws.
        if (!scalable && value >= GameSettings.RingObjectStart && BRAVAFENRandom.RandomFloatRange(0f, 1f, rand) < GameSettings.RingObjectRate)
        {
            RingedNode ringedObj = gameObject.AddComponent<RingedNode>();
            ringedObj.Init(this, rand);
        }

        if (fallingNode == null)
        {
            fallingNode = gameObject.AddComponent<FallingNode>();
            fallingNode.node = this;
        }
        fallingNode.Init(fallingNodeRand, Renderer);

        // Null entries are skipped with a warning; they do not stop the other listeners.
        foreach (RandomListener rl in RandomListeners)
        {
            if (rl != null)
                rl.Randomize(fallingNodeRand);
            else
                Debug.LogWarning("Randomlistener is null!");
        }

        // Cleared on every init so a flag left over from an earlier pool use cannot trigger a
        // spawn.
        isWaitingForTimeCapsuleSpawn = false;
        // TimeCapsulesRate works as a percentage against a 0–99 draw; a rate of 25 passes for
        // draws 0–24.
        if (Size > 30 && timeCapsules.Count < 1 && rand.Next(0, 100) < GameSettings.TimeCapsulesRate)
        {
            isWaitingForTimeCapsuleSpawn = true;
            timeCapsuleSeed = rand.Next();
        }

        // Hidden until a player lands; PlayerSurfaced shows it again.
        if (spline)
            spline.gameObject.SetActive( false );
    }

    IEnumerator SetSizeForScalableNode()
    {
        //wait for scale to be set
        yield return null;

        if (scalableBaseMaxJitter < 0f)
        {
            scalableBaseMaxJitter = vertexJitter.maxStrength;
        }
    }

    void OnDespawned()
    {
        foreach (TimeCapsule tc in timeCapsules)
        {
            if (tc.gameObject.activeSelf)
            {
                Game.Despawner.Despawn(tc.transform, true);
            }
        }
        timeCapsules.Clear();
        Despawned = true;
    }

    /// <summary>
    /// Each local landing restarts the countdown; for example, a timer of 3 with the ExplosionDelay
    /// perk gives 4.5 s.
    /// </summary>
    public void PlayerSurfaced(bool localPlayer = false)
    {
        PlayersSurfaced++;

        if (spline)
            spline.gameObject.SetActive( true );

        if (localPlayer)
        {
            localPlayerSurfaced = true;
            destroyTime = Time.time + GameSettings.BaseNodeExplosionTimer * ( Game.player.CurrentPerk == ParagonPerk.ExplosionDelay ? 1.5f : 1f );
        }
    }

    /// <summary>
    /// The spline is hidden only when no surfaced players remain.
    /// </summary>
    public void PlayerLeft(bool localPlayer = false)
    {
        PlayersSurfaced--;
        if (localPlayer)
        {
            localPlayerSurfaced = false;
        }
        if (spline)
        {
            if (PlayersSurfaced < 1)
                spline.gameObject.SetActive(false);
        }
    }

    public float GetRayCastRange()
    {
        return rayCastRange;
    }

    /// <summary>
    /// Explode itself also checks destroying, so repeated calls start at most one sequence.
    /// </summary>
    public void StartExplosion()
    {
        if (vertexJitter.enabled)
            return;
        StartCoroutine(Explode());
    }

    /// <summary>
    /// Checks every capsule against the player's spline parameter this call, removes capsules that
    /// are no longer active, and starts Explode once destroyTime has passed.
    /// </summary>
    public void PlayerSurfacedUpdate(BasePlayer player)
    {
        float radius = 0f;
        // Hit window for round nodes: π divided by collider width; a width of 20 gives about
        // 0.157.
        if (spline == null)
            radius = ((1f / ( GetComponentInChildren<Collider2D>().bounds.size.x ) ) * Mathf.PI);

        foreach (TimeCapsule tc in timeCapsules)
        {
            bool CollectTimeCapsule = false;

            // On a spline the window is 4 world units converted to a parameter; a length of 200
            // gives 0.02.
            if (spline != null && Mathf.Abs(player.positionParam - tc.PositionParam) < 4 / player.currentSplineLength
                ||
                spline == null && Mathf.Abs(player.positionParam - tc.PositionParam) < radius)
            {
                CollectTimeCapsule = true;
            }
            else if (Mathf.Abs(player.prevPositionParam - player.positionParam) >.4) //detect a wrap-around
            {
                if (tc.PositionParam > Mathf.Max(player.positionParam, player.prevPositionParam)
                    ||
                    tc.PositionParam < Mathf.Min(player.positionParam, player.prevPositionParam))
                {
                    CollectTimeCapsule = true;
                }
            }
            else if (tc.PositionParam < Mathf.Max(player.positionParam, player.prevPositionParam) &&
                tc.PositionParam > Mathf.Min(player.positionParam, player.prevPositionParam))
            {
                CollectTimeCapsule = true;
            }

            if (CollectTimeCapsule)
            {
                player.CollectTimeCapsule(tc);
            }
        }
        timeCapsules.RemoveAll((TimeCapsule tc) => { return !tc.gameObject.activeSelf; });

        if (Time.time > destroyTime && !destroying)
        {
            StartCoroutine(Explode());
        }

        if (GameSettings.CurrentMode == GameMode.Zen)
        {
            transform.GetChild(0).localEulerAngles = new Vector3(0, 0, Random.Range(0, 360));
        }
    }

    /// <summary>
    /// Sequence: laser flight (skipped in Stress mode), jitter up and down, collider off, explosion
    /// effect, player notification, glow, sound, shake, then despawn.
    /// </summary>
    IEnumerator Explode()
    {
        if (!destroying)
        {
            destroying = true;

            float t = 0;

            if (GameSettings.CurrentMode != GameMode.Stress)
            {
                // The laser starts 450 units out along the normalized (1, 1, 3) direction and
                // takes about 1/3 s to arrive, because t grows at 3 per second.
                Vector3 startPos = transform.position + (Vector3.forward + Vector3.forward + Vector3.forward + Vector3.up + Vector3.right).normalized * 450;
                GameObject laser = (GameObject)Instantiate(Game.library.LaserShot, startPos, Quaternion.identity);
                AudioManager.PlaySound("PewLaser", 0.02f, 0.5f, 1f);
                while (t < 1f)
                {
                    laser.transform.position = Vector3.Lerp(startPos, transform.position, t);
                    t += Time.deltaTime * 3f;
                    yield return null;
                }

                Destroy(laser);

                FadeManager.Instance.Glow();
            }

            vertexJitter.enabled = true;

            float time = explosionTimer * ( GameSettings.CurrentMode == GameMode.Stress ? 0.7f : 0.5f );
            t = 0;

            vertexJitter.enabled = true;
            vertexJitter.randomRatio = 1;
            // For example, Size 60 gives 0.5, Size 20 clamps up to 0.25 and Size 200 clamps down
            // to 1.2.
            float explosionSizeMod = Mathf.Clamp(Size / 120f, 0.25f, 1.2f);
            AudioManager.PlaySound("Node Glitch " + Random.Range(1, 7), transform.position, 0.1f, 0.2f, false, 1f);

            // The ramp up lasts time × 0.7 and the ramp down time × 1.2; outside Stress mode that
            // is about 0.385 s and 0.66 s.
            while (t < 1f)
            {
                vertexJitter.strength = Mathf.Lerp(0, vertexJitter.maxStrength * explosionJitterRatio, t);
                t += Time.deltaTime / (time * .7f);
                yield return null;
            }
            while (t > 0f)
            {
                vertexJitter.strength = Mathf.Lerp(0, vertexJitter.maxStrength * explosionJitterRatio, t);
                t -= Time.deltaTime / (time * 1.2f);
                yield return null;
            }

            vertexJitter.enabled = false;

            yield return new WaitForSeconds(.15f);
            collider2D.enabled = false;

            vertexJitter.Explosion();

            yield return new WaitForSeconds(.15f);

            // Game.player is cast to LocalPlayer here; this is skipped when GhostPlayer.ViewMode
            // is set.
            if (!GhostPlayer.ViewMode)
                ((LocalPlayer)Game.player).NodeDestroyed(this);

            if (GameSettings.CurrentMode != GameMode.Stress)
                FadeManager.Instance.Glow();

            AudioManager.PlaySound("Explosion " + Random.Range(3, 6), transform.position, 0.02f, 0.5f, false, 1f);

            // Uses the larger of the x and y gaps to the player; shake falls linearly to zero at
            // 300 units, so 150 units with size factor 1 gives 1.
            float mDist = Mathf.Max(Mathf.Abs(transform.position.x - Game.player.transform.position.x), Mathf.Abs(transform.position.y - Game.player.transform.position.y));
            float shakeVal = Mathf.InverseLerp(300, 0,  mDist) * 2f * explosionSizeMod;
            if (Settings.CameraShakesEnabled)
            {
                CameraShake.ShakeAll(CameraShake.ShakeType.LocalPosition, Settings.MaxCameraShakesAtOnce, Vector3.one * 2f * shakeVal, Vector3.one * 0.6f * shakeVal, 1f, 35f, 16f, 1f, false);
            }
            yield return new WaitForSeconds(.1f);

            // Pooled nodes go back to the pool; objects with a StartNode component are only
            // deactivated.
            if (gameObject.activeSelf && !GetComponent<StartNode>())
            {
                PoolManager.Pools["Nodes"].Despawn(transform); //will put in inactive pool
            }
            else if (gameObject.activeSelf) //failsafe incase we aren't a nod
            {
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sorts ascending by Size; nodes of equal size compare as 0.
    /// </summary>
    public int CompareTo(Node other)
    {
        if (Size != other.Size)
        {
            return Size - other.Size;
        }
        return 0;
    }

    /// <summary>
    /// Forwards to the falling node, and starts a pending capsule spawn at most once per
    /// InitRandomizers.
    /// </summary>
    public void OptUpdate()
    {
        if (fallingNode)
        {
            fallingNode.OptUpdate();
        }

        if (isWaitingForTimeCapsuleSpawn)
        {
            isWaitingForTimeCapsuleSpawn = false;
            StartCoroutine(SpawnTimeCapsules());
        }

        if (GameSettings.CurrentMode == GameMode.Zen)
        {
            // Re-rolls the child rotation on about 10% of calls.
            if (Random.value < .1)
            {
                transform.GetChild(0).localEulerAngles = new Vector3(0, 0, Random.Range(0, 360));
            }
        }
    }

    /// <summary>
    /// After one physics step, shows the spline or enables the collider so it can be measured. It
    /// places amt + 1 capsules 10 world units apart around the outline, sizes them to swell to a
    /// peak mid-run, and then hides the spline or disables the collider again.
    /// </summary>
    public IEnumerator SpawnTimeCapsules()
    {
        yield return new WaitForFixedUpdate();
        if (flipped)
            yield break;

        System.Random rand = new System.Random(timeCapsuleSeed);
        Collider2D col = spline ? null : GetComponentInChildren<Collider2D>();


        if (spline)
        {
            if ( !spline.gameObject.activeSelf )
                spline.gameObject.SetActive( true );
        }
        else
        {
            col.enabled = true;
        }

        // The upper bound of Next is exclusive, and the loop runs from 0 to amt inclusive.
        int amt = rand.Next(GameSettings.MinAmountTimeCapsules, GameSettings.MaxAmountTimeCapsules);
        float positionParam = spline ? BRAVAFENRandom.RandomFloatRange(0f, 1f, rand) : 0;

        SpawnPool pool = PoolManager.Pools["Objects"];
        // Round nodes use the circumference π × collider width as the outline length.
        float length = spline ? spline.Length : (col.bounds.size.x) * Mathf.PI;

        float min = BRAVAFENRandom.RandomFloatRange(0.5f, 1.0f, rand);
        float max = BRAVAFENRandom.RandomFloatRange(1.1f, 2f, rand);

        int peakPos = amt / 2;

        for (int i = 0; i <= amt; i++)
        {
            Vector3 pos;
            if (spline == null)
            {
                float angle = Mathf.PI * 2 * positionParam;
                // Subtracting the negated body rotation turns the ring of capsules with the node;
                // each capsule sits 6 units beyond the collider's x extent.
                float angle2 = Mathf.Deg2Rad * -rigidbody2D.rotation;
                angle -= angle2;

                Vector2 dir = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
                pos = col.bounds.center + ((Vector3)dir * (col.bounds.extents.x + 6));
            }
            else
            {
                pos = spline.GetPositionOnSpline(positionParam) + spline.GetNormalToSpline(positionParam).normalized * 6f;
            }

            Transform capsule = pool.Spawn(Game.library.TimeCapsule.transform, pos, Quaternion.identity);
            // With amt 4 the peak is at 2, so the scales run min, midway, max, midway, min.
            if (i <= peakPos)
            {
                capsule.localScale = Vector3.one * Mathf.Lerp(min, max, Mathf.InverseLerp(0, peakPos, i));
            }
            else
            {
                capsule.localScale = Vector3.one * Mathf.Lerp(max, min, Mathf.InverseLerp(peakPos, amt, i));
            }
            TimeCapsule timeCapsule = capsule.GetComponent<TimeCapsule>();
            timeCapsule.Scale = capsule.localScale.y;
            capsule.transform.parent = fallingNode.transform;
            timeCapsule.PositionParam = positionParam;
            timeCapsules.Add(timeCapsule);

            // Advances 10 world units along the outline, wrapping within 0–1; a length of 200
            // gives a step of 0.05.
            positionParam = Mathf.Repeat(positionParam + 10f / length, 1f);
        }

        if (spline)
        {
            spline.gameObject.SetActive( false );
        }
        else
        {
            col.enabled = false;
        }
    }
}
