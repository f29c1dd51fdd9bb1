/*
 * Models one achievement as a progress counter with an optional item checklist, keeps every
 * instance in a shared static registry, and forwards unlocks, progress indications, stores and
 * reveals to one replaceable static agent. Gameplay calls Unlock, Progress or CheckItem, each
 * keeping currentProgress within maximumProgress before handing the achievement to the agent.
 * Apart from the merge methods, only the agent sets wasUnlocked. The Merge methods run the other
 * way: they fold cloud values into local state and send back what the local side has that the
 * cloud lacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement
{
    /// <summary>
    /// The type decides what the agent persists: Simple only the unlock, CloudCount the count and
    /// CloudList the checked-item flags.
    /// </summary>
    public enum Type
    {
        Simple,
        CloudCount,
        CloudList
    }

    /// <summary>
    /// Filled by the constructor, so list order is construction order.
    /// </summary>
    private static List<Achievement> _list = null;
    public static bool synced = false;

    public string identifier;
    public Type type;
    public bool wasUnlocked;
    public int currentProgress;
    public int maximumProgress;
    public Flags flags;
    public int indicateEvery;

    /// <summary>
    /// A zero or negative indicateInterval becomes maximumProgress, so no progress is indicated
    /// before the final unlock. Each instance adds itself to the static list that FindByName and
    /// the agents iterate.
    /// </summary>
    public Achievement( string apiShort, int maxProgress = 1, int indicateInterval = 0, Type achievementType = Type.Simple )
    {
        identifier = apiShort;
        type = achievementType;
        maximumProgress = maxProgress;
        indicateEvery = indicateInterval;
        flags.UnsetAll();
        if( indicateEvery <= 0 )
            indicateEvery = maximumProgress;

        // Too many items only logs an error; construction still finishes and registers the
        // achievement.
        if ( type == Type.CloudList && maximumProgress >= 32 )
        {
            Debug.LogError( "[Achievement::ctor] Achievement '" + identifier
                + "' uses more than 31 checklist items which is currently not supported." );
        }

        if ( _list == null )
            _list = new List<Achievement>();
        _list.Add( this );
    }

    private static AchievementAgent _agent = null;
    /// <summary>
    /// Lazily creates a base AchievementAgent whose hooks do nothing, so achievement calls work
    /// before a cloud agent is assigned through the setter.
    /// </summary>
    public static AchievementAgent Agent
    {
        get
        {
            if ( _agent == null )
                _agent = new AchievementAgent();
            return _agent;
        }
        set
        {
            _agent = value;
        }
    }

    public static IList<Achievement> List
    {
        get
        {
            if ( _list == null )
                _list = new List<Achievement>();
            // Callers get a read-only wrapper; only the constructor adds entries.
            return _list.AsReadOnly();
        }
    }

    /// <summary>
    /// Linear search on identifier; returns the first match, or null when none matches.
    /// </summary>
    public static Achievement FindByName( string identifier )
    {
        foreach ( Achievement achievement in List )
        {
            if ( achievement.identifier == identifier )
                return achievement;
        }
        return null;
    }

    public override string ToString()
    {
        return identifier;
    }

    public string ToDetailedString()
    {
        var result = "Achievement '" + identifier + "': " + (wasUnlocked ? "Unlocked" : "Locked");
        if( maximumProgress > 1 ) result += ", " + currentProgress + "/" + maximumProgress;
        if ( type == Type.CloudList )
            result += ", Flags = " + flags.ToString();
        return result;
    }

    public void Unlock()
    {
        // wasUnlocked is not set here, so with the base agent this check never stops repeated
        // unlocks and their log lines.
        if ( wasUnlocked == false )
        {
            currentProgress = maximumProgress;
            LogProgress( Type.Simple );
            Agent.Unlock( this );
        }
    }

    public void Progress( int amount = 1 )
    {
        if ( wasUnlocked || currentProgress >= maximumProgress || amount < 1 )
            return;

        // Steps count whole multiples of indicateEvery, e.g. with indicateEvery 4, progress 7 is
        // step 1; adding 2 gives 9, step 2, so IndicateProgress receives 8. Reaching the maximum
        // unlocks instead of indicating.
        int prevSteps = currentProgress / indicateEvery;

        currentProgress = Mathf.Min( currentProgress + amount, maximumProgress );

        int nextSteps = currentProgress / indicateEvery;

        if ( currentProgress == maximumProgress )
            Agent.Unlock( this );
        else if( nextSteps > prevSteps )
            Agent.IndicateProgress( this, nextSteps * indicateEvery );

        // Only CloudCount persists the count; a Simple achievement with several steps keeps its
        // count in memory only.
        if ( type == Type.CloudCount )
            Agent.StoreProgress( this );

        LogProgress( Type.CloudCount, amount );
    }

    public void CheckItem( int item )
    {
        // An item already set is ignored, so each distinct item counts once.
        if ( wasUnlocked || flags.IsSet( item ) )
            return;

        int prevSteps = currentProgress / indicateEvery;

        flags.Set( item );
        currentProgress = Mathf.Min( currentProgress + 1, maximumProgress );

        int nextSteps = currentProgress / indicateEvery;

        if ( currentProgress == maximumProgress )
            Agent.Unlock( this );
        else if( nextSteps > prevSteps )
            Agent.IndicateProgress( this, nextSteps * indicateEvery );
        
        if ( type == Type.CloudList )
        {
            Agent.StoreProgress( this );
            Agent.StoreFlags( this );
        }

        LogProgress( Type.CloudList, item );
    }

    public void Reveal()
    {
        if ( wasUnlocked )
            return;
        Agent.Reveal( this );
    }

    public void MergeUnlock( bool cloudUnlocked )
    {
        // A local unlock the cloud lacks is sent again; in every other case the cloud value is
        // adopted.
        if ( wasUnlocked && !cloudUnlocked )
            Agent.Unlock( this );
        else
            wasUnlocked = cloudUnlocked;
    }

    public void MergeProgress( int cloudProgress )
    {
        if ( wasUnlocked || type != Type.CloudCount )
            return;

        // Local count ahead is pushed; an equal or higher cloud count is adopted and, at the
        // maximum, marks the achievement unlocked.
        if ( currentProgress > cloudProgress )
        {
            Agent.StoreProgress( this );
        }
        else
        {
            currentProgress = cloudProgress;
            if ( currentProgress >= maximumProgress )
            {
                wasUnlocked = true;
                Agent.Unlock( this );
            }
        }
    }

    public void MergeChecklist( Flags cloudFlags )
    {
        if ( wasUnlocked || type != Type.CloudList )
            return;

        flags = Flags.Union( flags, cloudFlags );

        currentProgress = Mathf.Min( maximumProgress, flags.Count() );
        // Progress is recounted from the union, but the agent is called only when the union holds
        // items the cloud value lacked.
        if( flags.Int != cloudFlags.Int )
        {
            if ( currentProgress >= maximumProgress )
                Agent.Unlock( this );
            Agent.StoreProgress( this );
            Agent.StoreFlags( this );
        }
    }

    /// <summary>
    /// progressType picks the message format, not the achievement's own type: Unlock passes Simple,
    /// Progress CloudCount and CheckItem CloudList.
    /// </summary>
    public void LogProgress( Type progressType, int amountOrItem = 0 )
    {
        switch( progressType )
        {
            case Type.Simple:
                Debug.Log( "[Achievement] Unlocked: " + this );
                break;
            case Type.CloudCount:
                Debug.Log( "[Achievement] Progress: " + this + " +" + amountOrItem 
                    + " (" + currentProgress + " / " + maximumProgress + ")" );
                break;
            case Type.CloudList:
                Debug.Log( "[Achievement] Progress: " + this + " completed item #" + amountOrItem
                    + " (" + currentProgress + " / " + maximumProgress + ")" );
                break;
        }
    }
}
