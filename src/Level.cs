/*
 * Keeps one level's saved progress and its place in a level tree. Scores, best time, found orbs
 * and flags are read from RejectedPrefs in Awake under keys ending in SceneName, and each setter
 * writes and saves its value at once. A parent holds an ordered child list whose members are also
 * linked through Next and Previous, plus left and right bonus levels whose Parent points back
 * without the setters adding them to the list. AddChild, RemoveChild and the bonus setters keep
 * these links in step; Completed records a finished run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WowTools;

public class Level : MonoBehaviour {

    /*------------------------------------------------------------*/
    /* Editor properties                                            */
    /*------------------------------------------------------------*/
    #region Editor Members

    public bool IsStartLevel;
    public bool IsLastLevel;
    public PreviewImageName PreviewImage;
    public int DiamondsCountInLevel;

    

    #endregion

    /*------------------------------------------------------------*/
    /* Fields and Properties                                      */
    /*------------------------------------------------------------*/
    #region Members

    public string Name = string.Empty;
    public string SceneName = string.Empty;
    public bool HasOrbs = true;

    private int _highscore;
    private int _allTimeScore;
    /// <summary>
    /// -1 means no time recorded; Completed(float) treats any negative or near-zero value as empty.
    /// </summary>
    private float _bestTime = -1;    
    /// <summary>
    /// Holds each OrbId at most once; both adding and loading skip duplicates.
    /// </summary>
    private List<OrbId> _orbsFound = new List<OrbId>();

    /// <summary>
    /// These serialized flags are replaced by the stored values in Awake.
    /// </summary>
    [SerializeField]
    private bool _hasBeenPlayed;

    [SerializeField]
    private bool _hasBeenCompleted;

    [SerializeField]
    private bool _hasBeenUnlocked;

    [SerializeField]
    private Level _parent;

    /// <summary>
    /// Order of this list is the order of the Next/Previous chain built by AddChild.
    /// </summary>
    [SerializeField]
    private List<Level> _childLevels = new List<Level>();

    [SerializeField]
    private Level _next;

    [SerializeField]
    private Level _previous;

    [SerializeField]
    private Level _leftBonus;

    [SerializeField]
    private Level _rightBonus;


    public int Highscore
    {
        get { return _highscore; }
        private set
        {
            // Only a higher score is kept and written; an equal or lower one changes nothing.
            if (value > _highscore)
            {
                _highscore = value;
                RejectedPrefs.SetInt(KEY_HIGHSCORE, _highscore);
                RejectedPrefs.Save();
            }
        }
    }

    public int AllTimeScore
    {
        get { return _allTimeScore; }
        private set
        {
            // Completed adds each run's score to this, so the stored value is a running total.
            _allTimeScore = value;
            RejectedPrefs.SetInt(KEY_LASTSCORE, _allTimeScore);
            RejectedPrefs.Save();
        }
    }

    public float BestTime
    {
        private set
        {            
            _bestTime = value;
            RejectedPrefs.SetFloat(KEY_BESTTIME, _bestTime);
            RejectedPrefs.Save();
        }
        get
        {                            
            return _bestTime;
        }
    }

    public OrbId[] OrbsFound
    {
        // Returns a copy, so changing the array does not change the found set.
        get { return _orbsFound.ToArray(); }
    }
    public bool HasOrbBeenFound(OrbId orb)
    {
        return _orbsFound.Contains(orb);
    }
    private void AddOrbsFound(OrbId[] newOrbs)
    {
        for (int i = 0; i < newOrbs.Length; i++)
        {
            if (!_orbsFound.Contains(newOrbs[i]))
            {
                _orbsFound.Add(newOrbs[i]);
            }
        }

        // Saves even when no orb was new.
        SaveOrbsFound();
    }
    private void SaveOrbsFound()
    {
        string val = string.Empty;
        for (int j = 0; j < _orbsFound.Count; j++)
        {
            // Each value is written by name followed by a comma, so a non-empty string ends with a
            // comma and an empty set gives an empty string.
            val += _orbsFound[j] + ",";
        }
        RejectedPrefs.SetString(KEY_ORBSFOUND, val);
        RejectedPrefs.Save();
    }
    private List<OrbId> LoadOrbsFound()
    {
        string val = RejectedPrefs.GetString(KEY_ORBSFOUND, string.Empty);
        // RemoveEmptyEntries drops the empty piece after the trailing comma.
        string[] splittetVal = val.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        List<OrbId> loadedFlags = new List<OrbId>();
        for (int i = 0; i < splittetVal.Length; i++)
        {
            // Parsing ignores case; a piece that is neither an OrbId name nor a number throws.
            OrbId flag = (OrbId)Enum.Parse(typeof(OrbId), splittetVal[i], true);
            if (!loadedFlags.Contains(flag))
            {
                loadedFlags.Add(flag);
            }
        }
        return loadedFlags;
    }

    public bool HasBeenPlayed
    {
        get { return _hasBeenPlayed; }
        set
        {
            _hasBeenPlayed = value;
            RejectedPrefs.SetInt(KEY_HASBEENPLAYED, _hasBeenPlayed ? 1 : 0);
            RejectedPrefs.Save();
        }
    }

    public bool HasBeenCompleted
    {
        get { return _hasBeenCompleted; }
        private set
        {
            _hasBeenCompleted = value;
            RejectedPrefs.SetInt(KEY_HASBEENCOMPLETED, _hasBeenCompleted ? 1 : 0);
            RejectedPrefs.Save();
        }
    }

    public bool HasBeenUnlocked
    {
        get { return _hasBeenUnlocked; }
        set
        {
            _hasBeenUnlocked = value;
            RejectedPrefs.SetInt(KEY_HASBEENUNLOCKED, _hasBeenUnlocked ? 1 : 0);
            RejectedPrefs.Save();
        }
    }



    /// <summary>
    /// Every key ends in SceneName, so levels with different scene names keep separate saves, and
    /// SceneName must be set before Awake reads them.
    /// </summary>
    string KEY_DIAMONDSFOUND { get { return "KEY_DIAMONDSFOUND_" + SceneName; } }
    string KEY_HIGHSCORE { get { return "KEY_HIGHSCORE_" + SceneName; } }
    string KEY_LASTSCORE { get { return "KEY_LASTSCORE_" + SceneName; } }
    string KEY_ORBSFOUND { get { return "KEY_ORBSFOUND_" + SceneName; } }
    string KEY_HASBEENPLAYED { get { return "KEY_HASBEENPLAYED_" + SceneName; } }
    string KEY_HASBEENCOMPLETED { get { return "KEY_HASBEENCOMPLETED_" + SceneName; } }
    string KEY_HASBEENUNLOCKED { get { return "KEY_HASBEENUNLOCKED_" + SceneName; } }
    string KEY_BESTTIME { get { return "KEY_BESTTIME_" + SceneName; } }

    public Level Parent
    {
        get { return _parent; }
        set { _parent = value; }
    }

    public Level Next
    {
        get { return _next; }
        set 
        {
            // Also sets the new neighbour's back-link; Previous does the same the other way, so
            // either setter links both sides.
            _next = value;
            if (_next != null)
            {
                _next._previous = this;
            }
        }
    }

    public Level Previous
    {
        get { return _previous; }
        set 
        {
            _previous = value;
            if (_previous != null)
            {
                _previous._next = this;
            }
        }
    }

    public Level LeftBonus
    {
        get { return _leftBonus; }
        set 
        {
            // An existing bonus is reset and appended to this level's Parent as an ordinary child,
            // so Parent must be set whenever a bonus is replaced or cleared.
            if (_leftBonus != null)
            {
                _leftBonus.Reset();                
                Parent.AddChildAsLast(_leftBonus);
            }

            _leftBonus = value;
            
            
            if (_leftBonus != null)
            {                
                // Incoming bonus children are unlinked from last down to index 1 and given this
                // level's Parent. ChildLevels is a fresh copy on each access, so removing inside
                // the loop does not shift the indexes.
                for (int i = _leftBonus.ChildLevels.Length - 1; i > 0 ; i--)
                {
                    Level child = _leftBonus.ChildLevels[i];
                    _leftBonus.RemoveChild(child);
                    child.Parent = Parent;
                }

                // Nested bonuses are handed this level's Parent and cleared without Reset, so the
                // new bonus holds no bonuses of its own.
                if (_leftBonus.HasLeftBonus)
                {
                    _leftBonus.LeftBonus.Parent = Parent;
                    _leftBonus.SetLeftBonusToNull();
                }

                if (_leftBonus.HasRightBonus)
                {
                    _leftBonus.RightBonus.Parent = Parent;
                    _leftBonus.SetRightBonusToNull();
                }
                
                // Only the Parent link is set; the bonus does not enter this level's child list,
                // so its Index is -1.
                _leftBonus.Parent = this;
            }
        }
    }

    public Level RightBonus
    {
        get { return _rightBonus; }
        set
        {
            
            if (_rightBonus != null)
            {
                _rightBonus.Reset();
                Parent.AddChildAsLast(_rightBonus);
            }

            _rightBonus = value;
            
            if (_rightBonus != null)
            {
                for (int i = _rightBonus.ChildLevels.Length - 1; i > 0; i--)
                {
                    Level child = _rightBonus.ChildLevels[i];
                    _rightBonus.RemoveChild(child);
                    child.Parent = Parent;
                }

                if (_rightBonus.HasLeftBonus)
                {
                    _rightBonus.LeftBonus.Parent = Parent;
                    _rightBonus.SetLeftBonusToNull();
                }

                if (_rightBonus.HasRightBonus)
                {
                    _rightBonus.RightBonus.Parent = Parent;
                    _rightBonus.SetRightBonusToNull();
                }

                _rightBonus.Parent = this;
            }
        }
    }

    public void AddChild(int atIndex, Level child)
    {
        // A level already in the list is ignored, even if a different index is asked for.
        if (!_childLevels.Contains(child))
        {
            // List.Insert throws if atIndex is negative or greater than Count.
            _childLevels.Insert(atIndex, child);
            child._parent = this;

            if (atIndex + 1 < _childLevels.Count)
            {
                // Example: children [A, C] and AddChild(1, B) set B.Next = C and B.Previous = A,
                // and the setters make C.Previous = B and A.Next = B.
                child.Next = _childLevels[atIndex + 1];
            }

            if (atIndex - 1 >= 0)
            {
                child.Previous = _childLevels[atIndex - 1];
            }

            if (atIndex == 0)
            {
                child.Previous = null;
            }
        }
    }

    public void RemoveChild(Level child)
    {
        if (_childLevels.Contains(child))
        {
            // The neighbours are joined to each other so the chain skips the removed level, then
            // its own links are cleared.
            _childLevels.Remove(child);
            child._parent = null;

            if (child._next != null)
            {
                child._next._previous = child._previous;
            }

            if (child._previous != null)
            {
                child._previous._next = child._next;
            }

            child._next = null;
            child._previous = null;
        }
    }

    public void AddChildAsLast(Level child)
    {
        AddChild(_childLevels.Count, child);
    }

    public Level[] ChildLevels { get { return _childLevels.ToArray(); } }

    /// <summary>
    /// Bonuses are cleared first, while Parent is still set, because their setters hand an existing
    /// bonus to Parent. Clearing the list leaves the former children's Parent pointers unchanged.
    /// </summary>
    public void Reset()
    {
        RightBonus = null;
        LeftBonus = null;
        Next = null;
        Previous = null;
        Parent = null;
        _childLevels.Clear();
    }

    public void HardReset()
    {
        // Clears fields directly, without resetting bonuses or touching any other level's links.
        _parent = _previous = _next = _leftBonus = null;
        _rightBonus = null;        
        _childLevels.Clear();
    }

    public void SetLeftBonusToNull()
    {
        _leftBonus = null;
    }

    public void SetRightBonusToNull()
    {
        _rightBonus = null;
    }

    public int Index
    {
        get
        {
            // Position in the parent's child list: 0 without a parent, -1 for a level its Parent
            // does not list, such as a bonus.
            if (Parent != null)
            {                           
                return Parent._childLevels.IndexOf(this);
            }
            return 0;
        }
    }

    public bool HasLeftBonus
    {
        get { return _leftBonus != null; }
    }

    public bool HasRightBonus
    {
        get { return _rightBonus != null; }
    }

    public bool IsBonusLevel
    {
        get { return Parent != null && (Parent.LeftBonus == this || Parent.RightBonus == this); }
    }

    public void Release()
    {
        if (IsBonusLevel)
        {
            if (Parent.LeftBonus == this)
            {
                Parent.SetLeftBonusToNull();
            }

            if (Parent.RightBonus == this)
            {
                Parent.SetRightBonusToNull();
            }
        }

        // Parent must be set here, even for levels that are not bonuses.
        if (Parent.HasChild(this))
        {
            Parent.RemoveChild(this);
        }
    }

    bool HasChild(Level level)
    {
        for (int i = 0; i < _childLevels.Count; i++)
        {
            if (_childLevels[i] == level)
            {
                return true;
            }
        }

        return false;
    }

    public string FullIndex
    {
        get
        {
            string val = string.Empty;

            Level parent = this;

            // Walks to the root, prepending each 1-based position and a dot. Example: third child
            // of the root's second child gives "3." then "2.3.", trimmed to "2.3". Levels missing
            // from their parent's list add no segment.
            while (parent.Parent != null)
            {
                int index = parent.Parent._childLevels.IndexOf(parent);
                if (index > -1)
                {
                    val = (index + 1) + "." + val;
                }

                parent = parent.Parent;
            }

            if (val.Length > 0)
            {
                val = val.Remove(val.Length - 1, 1);
            }
            else
            {
                // A level with no parent, or whose every step up is unlisted, reports 0.
                val = "0";
            }

            return val;
        }
    }

    #endregion

    /*------------------------------------------------------------*/
    /* MonoBehaviour methods                                      */
    /*------------------------------------------------------------*/
    #region MonoBehaviour

    void Awake()
    {
        _highscore = RejectedPrefs.GetInt(KEY_HIGHSCORE, 0);
        _allTimeScore = RejectedPrefs.GetInt(KEY_LASTSCORE, 0);
        // Flags are stored as 1 or 0; any other stored value reads as false.
        _hasBeenPlayed = RejectedPrefs.GetInt(KEY_HASBEENPLAYED, 0) == 1;
        _hasBeenCompleted = RejectedPrefs.GetInt(KEY_HASBEENCOMPLETED, 0) == 1;
        _hasBeenUnlocked = RejectedPrefs.GetInt(KEY_HASBEENUNLOCKED, 0) == 1;
        _bestTime = RejectedPrefs.GetFloat(KEY_BESTTIME, -1);
        _orbsFound = LoadOrbsFound();
        
        if (IsStartLevel)
        {
            // The setter also saves the flag, so a start level is stored as unlocked.
            HasBeenUnlocked = true;
        }
    }

	void Start () 
	{	
	}
    #endregion
    /*------------------------------------------------------------*/
    /* Public methods                                             */
    /*------------------------------------------------------------*/
    #region Public Methods

    public void Completed(int withScore, OrbId[] orbsFound)
    {
        // Orbs are only recorded for levels with HasOrbs set.
        if (HasOrbs)
        {
            AddOrbsFound(orbsFound);
        }

        // Each assignment writes and saves on its own, so a completed run saves several times.
        Highscore = withScore;
        AllTimeScore += withScore;
        HasBeenCompleted = true;
    }

    public void Completed(float levelTime)
    {
        // Example: no time yet (-1) and 42.5 stores 42.5; a best of 40 stays 40 against 42.5.
        if (levelTime < BestTime || Mathf.Approximately(BestTime, 0) || BestTime < 0)
        {
            BestTime = levelTime;
        }
    }

    #endregion
}
