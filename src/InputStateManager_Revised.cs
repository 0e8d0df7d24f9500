/*
 * Turns a held mouse drag or a single touch into a walk down a trick tree, and reports the trick
 * reached when the press ends. TrickUpdate is meant to be called every frame. On the press frame
 * it picks the ground or air tree root. Each later movement longer than MIN_DISTANCE is classified
 * by GetDirectionFromDot into one of eight compass directions and steps to that child node. On the
 * release frame it hands the current node to the tree's CheckTrick and returns the result. Between
 * calls the current node, last position and last direction carry the gesture, so both trees must
 * exist before the first press.
 */
using UnityEngine;

public class InputStateManager_Revised : MonoBehaviour
{
    private TrickTree m_TrickTreeGround;
    private TrickTree m_TrickTreeAir;
    private TrickNode m_CurrNode;


    /// <summary>
    /// Minimum movement in pixels before a drag counts as a new stroke: 7% of screen width, so a
    /// 1080-pixel-wide screen needs more than 75.6 pixels. It is compared squared against
    /// sqrMagnitude, which avoids a square root.
    /// </summary>
    private float MIN_DISTANCE = Screen.width * 0.07f;
    /// <summary>
    /// True while no press is in progress; the mouse branch uses it to tell the press frame from
    /// later held frames.
    /// </summary>
    private bool m_FirstCheck = true;
    /// <summary>
    /// Remembers which tree the gesture started in, so the release checks against that tree even if
    /// isGround changes mid-gesture.
    /// </summary>
    private bool m_IsGroundTree = true;

    private Vector3 m_LastPos = Vector3.zero;
    private Vector2 m_LastTouchPos = Vector2.zero;
    /// <summary>
    /// Direction of the last accepted stroke; a repeat of it is ignored, so one long straight drag
    /// moves only one level down.
    /// </summary>
    private eTrickDir m_LastDir = eTrickDir.INVALID;


    public string m_XMLPathGround = string.Empty;
    public string m_XMLPathAir = string.Empty;


    /// <summary>
    /// Each tree is created only when its configured resource path loads as a TextAsset, but the
    /// tree contents come from DataManager's trick lists. If a path fails, that tree stays null and
    /// an error is logged.
    /// </summary>
    void Awake()
    {
        if ( Resources.Load( m_XMLPathGround ) as TextAsset )
        {
            m_TrickTreeGround = new TrickTree( DataManager.Instance().GroundTricks );
        }
        else
        {
            Debug.LogError( "[InputeStateManager] Path for ground XML TextAsset returned null" );
        }

        if ( Resources.Load( m_XMLPathAir ) as TextAsset )
        {
            m_TrickTreeAir = new TrickTree( DataManager.Instance().AirTricks );
        }
        else
        {
            Debug.LogError( "[InputeStateManager] Path for air XML TextAsset returned null" );
        }
    }


    void Start()
    {
        // Resets gesture state so the next press is treated as a fresh start.
        m_FirstCheck = true;
        m_LastDir = eTrickDir.INVALID;
    }


    /// <summary>
    /// Returns the node produced by CheckTrick on the frame the press ends, and null on every other
    /// frame, so callers act only on a non-null result. The editor, Flash, desktop and web players
    /// read mouse button 0. Every other platform reads Input.touches[touchIndex], which needs
    /// touchIndex below Input.touchCount whenever any touch exists.
    /// </summary>
    public TrickNode TrickUpdate( bool isGround, int touchIndex )
    {
        // PC Input
        if ( Application.isEditor
            || Application.platform == RuntimePlatform.FlashPlayer
            || Application.platform == RuntimePlatform.WindowsPlayer
            || Application.platform == RuntimePlatform.OSXPlayer
            || Application.platform == RuntimePlatform.OSXWebPlayer
            || Application.platform == RuntimePlatform.WindowsWebPlayer )
        {
            if ( Input.GetMouseButton( 0 ) )
            {
                if ( !m_FirstCheck )
                {
                    // Distance is measured from the last accepted stroke, so small jitter adds up
                    // until it passes the threshold.
                    if ( ( Input.mousePosition - m_LastPos ).sqrMagnitude > ( MIN_DISTANCE * MIN_DISTANCE ) )
                    {
                        eTrickDir newDir = GetDirectionFromDot( ( Input.mousePosition - m_LastPos ).normalized );
                        // The anchor moves only when a stroke is accepted, so each stroke is
                        // measured from where the previous one ended.
                        m_LastPos = Input.mousePosition;

                        if ( newDir != m_LastDir )
                        {
                            if ( newDir != eTrickDir.INVALID )
                            {
                                // A direction with no child leaves the current node unchanged, but
                                // it is still recorded below, so repeating it next is ignored.
                                if ( m_CurrNode.GetNode( newDir ) != null )
                                {
                                    m_CurrNode = m_CurrNode.GetNode( newDir );
                                }
                                m_LastDir = newDir;
                            }
                            else
                            {
                                Debug.Log( "INVALID" );
                            }
                        }
                        else
                        {
                            Debug.Log( "SameDir at " + GetDirectionWord( newDir ) );
                        }
                    }
                }
                else
                {
                    // On the press frame the walk always begins at the root of the tree chosen by
                    // isGround.
                    if ( isGround )
                    {
                        m_CurrNode = m_TrickTreeGround.Root;
                    }
                    else
                    {
                        m_CurrNode = m_TrickTreeAir.Root;
                    }
                    m_IsGroundTree = isGround;
                    m_FirstCheck = false;
                    m_LastPos = Input.mousePosition;
                }
            }
            else if ( Input.GetMouseButtonUp( 0 ) )
            {
                // The state is reset before CheckTrick, so the next press starts fresh whatever
                // the check returns.
                m_FirstCheck = true;
                m_LastDir = eTrickDir.INVALID;

                if ( m_IsGroundTree )
                {
                    m_CurrNode = m_TrickTreeGround.CheckTrick( m_CurrNode );
                }
                else
                {
                    m_CurrNode = m_TrickTreeAir.CheckTrick( m_CurrNode );
                }

                if ( m_CurrNode != null )
                {
                    Debug.Log( "*** Trick ID = " + m_CurrNode.GetTrickID() + " | Name = " + m_CurrNode.Name + " ***" );
                }
                return m_CurrNode;
            }
        }

        // Mobile Input
        else
        {
            if ( Input.touchCount > 0 )
            {
                if ( Input.touches[ touchIndex ].phase == TouchPhase.Began )
                {
                    if ( isGround )
                    {
                        m_CurrNode = m_TrickTreeGround.Root;
                    }
                    else
                    {
                        m_CurrNode = m_TrickTreeAir.Root;
                    }
                    m_IsGroundTree = isGround;
                    m_FirstCheck = false;
                    m_LastTouchPos = Input.touches[ touchIndex ].position;
                }
                else if ( Input.touches[ touchIndex ].phase == TouchPhase.Ended || Input.touches[ touchIndex ].phase == TouchPhase.Canceled )
                {
                    m_FirstCheck = true;
                    m_LastDir = eTrickDir.INVALID;

                    if ( m_IsGroundTree )
                    {
                        m_CurrNode = m_TrickTreeGround.CheckTrick( m_CurrNode );
                    }
                    else
                    {
                        m_CurrNode = m_TrickTreeAir.CheckTrick( m_CurrNode );
                    }

                    if ( m_CurrNode != null )
                    {
                        Debug.Log( "*** Trick ID = " + m_CurrNode.GetTrickID() + " | Name = " + m_CurrNode.Name + " ***" );
                    }
                    return m_CurrNode;
                }
                else
                {
                    // Moved and Stationary phases land here and follow the same threshold and
                    // same-direction rules as the mouse branch.
                    if ( ( Input.touches[ touchIndex ].position - m_LastTouchPos ).sqrMagnitude > ( MIN_DISTANCE * MIN_DISTANCE ) )
                    {
                        Vector2 touchDelta = Input.touches[ touchIndex ].position - m_LastTouchPos;
                        eTrickDir newDir = GetDirectionFromDot( new Vector3( touchDelta.x, touchDelta.y, 0 ).normalized );
                        m_LastTouchPos = Input.touches[ touchIndex ].position;

                        if ( newDir != m_LastDir )
                        {
                            if ( newDir != eTrickDir.INVALID )
                            {
                                Debug.Log( "Direction: " + GetDirectionWord( newDir ) );
                                if ( m_CurrNode.GetNode( newDir ) != null )
                                {
                                    m_CurrNode = m_CurrNode.GetNode( newDir );
                                }
                                m_LastDir = newDir;
                            }
                            else
                            {
                                Debug.Log( "INVALID" );
                            }
                        }
                        else
                        {
                            Debug.Log( "SameDir at " + GetDirectionWord( newDir ) );
                        }
                    }
                }
            }
        }

        // Reached when nothing is pressed, when a press is still in progress, or when no touch
        // exists.
        return null;
    }

    /// <summary>
    /// Maps each compass value to its English name for log output; any other value, including
    /// INVALID, yields "INVALID".
    /// </summary>
    public string GetDirectionWord( eTrickDir dir )
    {
        if ( dir == eTrickDir.NE )
        {
            return "Northeast";
        }
        if ( dir == eTrickDir.NW )
        {
            return "Northwest";
        }
        if ( dir == eTrickDir.N )
        {
            return "North";
        }
        if ( dir == eTrickDir.SE )
        {
            return "Southeast";
        }
        if ( dir == eTrickDir.SW )
        {
            return "Southwest";
        }
        if ( dir == eTrickDir.S )
        {
            return "South";
        }
        if ( dir == eTrickDir.E )
        {
            return "East";
        }
        if ( dir == eTrickDir.W )
        {
            return "West";
        }
        return "INVALID";
    }

    /// <summary>
    /// Expects a unit vector, because the thresholds treat the dot product as a cosine.
    /// </summary>
    private eTrickDir GetDirectionFromDot( Vector3 deltaPos )
    {
        eTrickDir newDir = eTrickDir.INVALID;

        // With a unit vector, the dot with (1,0,0) is its x component. An x at or beyond ±0.75
        // (within about 41 degrees of horizontal) gives E or W. Otherwise the sign of y picks
        // north or south, and |x| below 0.25 picks straight N or S. Example: a drag of (3,4)
        // normalizes to (0.6,0.8); 0.6 is below 0.75, y is positive and 0.6 is not below 0.25, so
        // the result is NE.
        float dot = Vector3.Dot( new Vector3( 1f, 0f ), deltaPos );

        // EAST / WEST
        if ( dot >= 0.75f )
        {
            newDir = eTrickDir.E;
        }
        else if ( dot <= -0.75f )
        {
            newDir = eTrickDir.W;
        }

        // NORTH
        else if ( deltaPos.y > 0 )
        {
            if ( Mathf.Abs( dot ) < 0.25f )
            {
                newDir = eTrickDir.N;
            }
            else if ( dot < 0 )
            {
                newDir = eTrickDir.NW;
            }
            else
            {
                newDir = eTrickDir.NE;
            }
        }

        // SOUTH
        else
        {
            // Any y of zero or less lands in the south group.
            if ( Mathf.Abs( dot ) < 0.25f )
            {
                newDir = eTrickDir.S;
            }
            else if ( dot < 0 )
            {
                newDir = eTrickDir.SW;
            }
            else
            {
                newDir = eTrickDir.SE;
            }
        }

        if ( newDir == eTrickDir.INVALID )
        {
            Debug.LogError( "[InputeStateManager] Return for GetDirectionFromDot(deltaPos) returned INVALID" );
            return eTrickDir.INVALID;
        }
        return newDir;
    }
}
