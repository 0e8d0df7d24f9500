/*
 * Holds one node of a trick tree, with a slot for one child per eTrickDir value, so a sequence of
 * swipe directions walks from the root to a node. Each node also carries a trick's display name,
 * score, timing and unlock settings, plus a link to its parent.
 */
using UnityEngine;

public class TrickNode
{
    //
    // PRIVATES
    //

    private TrickNode m_Parent;
    /// <summary>
    /// Indexed by the eTrickDir value cast to int; the array length is eTrickDir.MAX.
    /// </summary>
    private TrickNode[] m_Children = new TrickNode[ (int)eTrickDir.MAX ];

    private float m_AnimTime = 0.5f;
    /// <summary>
    /// Stays -1 until SetTrickID assigns an ID.
    /// </summary>
    private int m_ID = -1;
    private eTrickDir m_ExpectedDirection = eTrickDir.INVALID;

    private string m_Name = "Unknown";
    private bool m_Continues = false;
    private bool m_IsTrick = false;

    private int m_ScoreValue = 0;

    private int m_RequiredWorldCompleted = 0;
    private int m_RequiredLevelCompleted = 10;


    //
    // METHODS
    //

    public TrickNode() { }


    public TrickNode( TrickNode parent )
    {
        m_Parent = parent;
    }


    // --- GETTER / SETTERS --- //

    public float AnimationTime
    {
        get { return m_AnimTime; }
        set { m_AnimTime = value; }
    }

    public eTrickDir StartDirection
    {
        get { return m_ExpectedDirection; }
        set { m_ExpectedDirection = value; }
    }

    public int GetTrickID()
    {
        return m_ID;
    }

    public void SetTrickID( int id )
    {
        m_ID = id;
    }

    /// <summary>
    /// INVALID and MAX are rejected before indexing; any other direction returns its child, or null
    /// if no branch was added there.
    /// </summary>
    public TrickNode GetNode( eTrickDir dir )
    {
        if ( dir == eTrickDir.INVALID || dir == eTrickDir.MAX )
        {
            return null;
        }
        return m_Children[ (int)dir ];
    }

    /// <summary>
    /// Does nothing for INVALID or MAX and keeps any existing child, so calling it twice for one
    /// direction still leaves one node, whose parent is this node.
    /// </summary>
    public void AddNode( eTrickDir dir )
    {
        if ( dir == eTrickDir.INVALID || dir == eTrickDir.MAX )
        {
            return;
        }

        if ( m_Children[ (int)dir ] == null )
        {
            m_Children[ (int)dir ] = new TrickNode( this );
        }
    }

    public int PointValue
    {
        get { return m_ScoreValue; }
        set { m_ScoreValue = value; }
    }

    public bool CanContinue
    {
        get { return m_Continues; }
        set { m_Continues = value; }
    }

    public string Name
    {
        get { return m_Name; }
        set { m_Name = value; }
    }

    public bool IsTrick
    {
        get { return m_IsTrick; }
        set { m_IsTrick = value; }
    }

    public TrickNode GetParent()
    {
        return m_Parent;
    }


    public int RequiredWorld
    {
        get { return m_RequiredWorldCompleted; }
        set { m_RequiredWorldCompleted = value; }
    }

    public int RequiredLevel
    {
        get { return m_RequiredLevelCompleted; }
        set { m_RequiredLevelCompleted = value; }
    }
}
