/*
 * Keeps a fixed pool of flying obstacles made from one prefab and reactivates them one at a time
 * on a jittered timer. Each flyer is placed at a random height and, when both X limits are set, at
 * a random X. Start builds the pool under this object, then pre-warms by activating the first
 * entries spaced along the prefab's SeagulObstacle velocity, so flyers are already in the air when
 * play begins. Update spawns only while the GameManager is not paused, and it detects pause
 * changes so that PauseObjects and UnpauseObjects each run once per change. m_CurrentIndex is
 * shared by the pre-warm and spawning steps and wraps at MAX_SPAWNS, so the oldest flyer is reused
 * next.
 */
using UnityEngine;

public class FlyingObstacleSpawner : MonoBehaviour
{
    public GameObject m_FlyingPrefab;
    /// <summary>
    /// Pool size; Start uses it to allocate the array, and SpawnFlyer and the pre-warm loop use it
    /// to wrap m_CurrentIndex back to 0.
    /// </summary>
    public int MAX_SPAWNS = 100;
    public float m_MinY = 40.0f;
    public float m_MaxY = 120.0f;
    /// <summary>
    /// Random X is drawn only when both m_MinX and m_MaxX are numbers; if either is NaN, flyers
    /// appear at this object's X.
    /// </summary>
    public float m_MinX = float.NaN;
    public float m_MaxX = float.NaN;
    /// <summary>
    /// Half-width of the random change to m_SpawnTimer; with 1.0 and 0.1, the gap between spawns
    /// lies between 0.9 and 1.1 seconds.
    /// </summary>
    public float m_TimeRandomness = 0.1f;
    public float m_SpawnTimer = 1.0f;
    /// <summary>
    /// Number of flyers activated in Start; each successive one is offset by one more step of the
    /// prefab's velocity.
    /// </summary>
    public int m_PreWarmValue = 10;

    private int m_CurrentIndex = 0;
    private float m_Timer = 0.0f;
    /// <summary>
    /// Threshold m_Timer must pass before the next spawn; it is re-rolled after every spawn and
    /// first set by Start to m_SpawnTimer.
    /// </summary>
    private float m_MaxTimer = 0.0f;
    private GameObject[] m_ObjectsArray = null;
    private bool m_IsPaused = false;

    /// <summary>
    /// Accumulates frame time and, once the rolled threshold is passed, moves the pool entry at
    /// m_CurrentIndex to a new spot and activates it, even if that entry is still flying.
    /// </summary>
    void SpawnFlyer()
    {
        m_Timer += Time.deltaTime;

        if (m_Timer > m_MaxTimer)
        {
            // The timer resets to zero rather than keeping the overshoot, so the part of the frame
            // past the threshold is not carried into the next gap.
            m_Timer = 0.0f;
            m_MaxTimer = m_SpawnTimer + Random.Range(-m_TimeRandomness, m_TimeRandomness);

            if (m_FlyingPrefab != null && m_ObjectsArray.Length > 0)
            {
                float xPosition = transform.position.x;

                if (!(float.IsNaN(m_MinX) || float.IsNaN(m_MaxX)))
                {
                    xPosition = Random.Range(m_MinX, m_MaxX);
                }

                m_ObjectsArray[m_CurrentIndex].transform.position = new Vector3(xPosition, Random.Range(m_MinY, m_MaxY), transform.position.z);
                m_ObjectsArray[m_CurrentIndex].SetActive(true);
            }

            // The index advances on every timer expiry, whether or not a flyer was placed.
            m_CurrentIndex++;

            if (m_CurrentIndex >= MAX_SPAWNS)
            {
                m_CurrentIndex = 0;
            }
        }
    }

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Start runs before any Update, so the pool exists before SpawnFlyer indexes it.
        m_ObjectsArray = new GameObject[MAX_SPAWNS];

        for (int i = 0; i < m_ObjectsArray.Length; i++)
        {
            // Each instance starts at the spawner's position with the prefab's rotation and is
            // parented here, so the whole pool moves with the spawner.
            m_ObjectsArray[i] = Instantiate(m_FlyingPrefab, transform.position, m_FlyingPrefab.transform.rotation) as GameObject;
            m_ObjectsArray[i].transform.parent = transform;
            m_ObjectsArray[i].SetActive(false);
        }

        for (int i = 0; i < m_PreWarmValue; ++i)
        {
            if (m_FlyingPrefab != null && m_ObjectsArray.Length > 0)
            {
                // The prefab needs a SeagulObstacle component, whose velocity sets pre-warm
                // spacing; for example, an X velocity of -20 and i = 3 puts that flyer 60 units
                // toward negative X from the spawner.
                float xMoveSpeed = m_FlyingPrefab.GetComponent<SeagulObstacle>().m_MovementVelocity.x;
                float yMoveSpeed = m_FlyingPrefab.GetComponent<SeagulObstacle>().m_MovementVelocity.y;

                float xPosition = transform.position.x + (xMoveSpeed * i);
                float yPosition = transform.position.y + (yMoveSpeed * i);

                // Horizontal movers get a random height in [m_MinY, m_MaxY]; vertical movers keep
                // the stepped yPosition. In both branches a set X range replaces the stepped X.
                if (xMoveSpeed != 0.0f)
                {
                    if (!(float.IsNaN(m_MinX) || float.IsNaN(m_MaxX)))
                    {
                        xPosition = Random.Range(m_MinX, m_MaxX);
                    }

                    m_ObjectsArray[m_CurrentIndex].transform.position = new Vector3(xPosition, Random.Range(m_MinY, m_MaxY), transform.position.z);
                    m_ObjectsArray[m_CurrentIndex].SetActive(true);
                }
                else
                {
                    if (!(float.IsNaN(m_MinX) || float.IsNaN(m_MaxX)))
                    {
                        xPosition = Random.Range(m_MinX, m_MaxX);
                    }

                    m_ObjectsArray[m_CurrentIndex].transform.position = new Vector3(xPosition, yPosition, transform.position.z);
                    m_ObjectsArray[m_CurrentIndex].SetActive(true);
                }

                m_CurrentIndex++;

                if (m_CurrentIndex >= MAX_SPAWNS)
                {
                    m_CurrentIndex = 0;
                }
            }
        }

        // The first regular spawn waits exactly m_SpawnTimer, with no random change.
        m_MaxTimer = m_SpawnTimer;
    }

    // Update is called once per frame
    void Update()
    {
        if (!GameManager.Instance().IsPaused())
        {
            SpawnFlyer();
        }

        // m_IsPaused remembers the last pause state seen, so flyer animations are changed only on
        // the frame the game's pause state flips.
        if (GameManager.Instance().IsPaused() && !m_IsPaused)
        {
            PauseObjects();
            m_IsPaused = true;
        }
        else if (!GameManager.Instance().IsPaused() && m_IsPaused)
        {
            UnpauseObjects();
            m_IsPaused = false;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        // The vertical yellow line marks the Y spawn range at the spawner's X; the next line marks
        // the X range at the spawner's height.
        Gizmos.DrawLine( new Vector3(transform.position.x, m_MinY, transform.position.z), new Vector3(transform.position.x, m_MaxY, transform.position.z) );
        Gizmos.DrawLine( new Vector3(m_MinX, transform.position.y, transform.position.z), new Vector3(m_MaxX, transform.position.y, transform.position.z) );
    }

    /// <summary>
    /// The prefab, not each instance, decides the animation system: SuperSprite first, then
    /// PackedSprite, then legacy Animation, and only the first match is paused. Every pooled flyer
    /// is affected, active or not; legacy animations are paused by setting each state's speed to 0.
    /// </summary>
    public void PauseObjects()
    {
        if (m_FlyingPrefab.GetComponent<SuperSprite>() != null)
        {
            foreach (GameObject flyer in m_ObjectsArray)
            {
                flyer.GetComponent<SuperSprite>().PauseAnim();
            }
        }
        else if (m_FlyingPrefab.GetComponent<PackedSprite>() != null)
        {
            foreach (GameObject flyer in m_ObjectsArray)
            {
                flyer.GetComponent<PackedSprite>().PauseAnim();
            }
        }
        else if (m_FlyingPrefab.animation != null)
        {
            foreach (GameObject flyer in m_ObjectsArray)
            {
                foreach (AnimationState anim in flyer.animation)
                {
                    anim.speed = 0.0f;
                }
            }
        }
    }

    /// <summary>
    /// Mirrors PauseObjects with the same prefab-based choice; legacy animation states are set to
    /// speed 1.0, whatever speed they had before pausing.
    /// </summary>
    public void UnpauseObjects()
    {
        if (m_FlyingPrefab.GetComponent<SuperSprite>() != null)
        {
            foreach (GameObject flyer in m_ObjectsArray)
            {
                flyer.GetComponent<SuperSprite>().UnpauseAnim();
            }
        }
        else if (m_FlyingPrefab.GetComponent<PackedSprite>() != null)
        {
            foreach (GameObject flyer in m_ObjectsArray)
            {
                flyer.GetComponent<PackedSprite>().UnpauseAnim();
            }
        }
        else if (m_FlyingPrefab.animation != null)
        {
            foreach (GameObject flyer in m_ObjectsArray)
            {
                foreach (AnimationState anim in flyer.animation)
                {
                    anim.speed = 1.0f;
                }
            }
        }
    }
}
