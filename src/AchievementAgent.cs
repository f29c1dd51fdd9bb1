/*
 * Connects achievements to a persistence backend: AchievementAgent's virtual hooks do nothing, and
 * CloudOnceAgent overrides them for CloudOnce. CloudOnceAgent binds each registered Achievement by
 * reflection to the public static property of CloudOnce's Achievements class with the same name
 * and, for counted or checklist types, to a private static CloudInt in CloudVariables. Sync folds
 * the cloud state into every bound achievement, while the store methods write the stat and ask for
 * a delayed, rate-limited save. Only achievements already in Achievement.List when the agent is
 * constructed are bound; every method passes over the others.
 */
using UnityEngine;
using System.Collections.Generic;


public class AchievementAgent
{
    public virtual void Unlock( Achievement achievement ) { }
    public virtual void IndicateProgress( Achievement achievement, int displayProgress ) { }
    public virtual void StoreProgress( Achievement achievement ) { }
    public virtual void StoreFlags( Achievement achievement ) { }
    public virtual void Reveal( Achievement achievement ) { }

    /// <summary>
    /// Calls to this method are removed at compile time unless DEBUG_ACHIEVEMENTS is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_ACHIEVEMENTS")]
    void Log( string message )
    {
        Debug.Log( "[AchievementAgent] " + message );
    }
}


public class CloudOnceAgent : AchievementAgent
{
    /// <summary>
    /// Seconds of unscaled time that must pass after a save before the next save runs.
    /// </summary>
    const float waitBetweenPushes = 10.0f;

    /// <summary>
    /// Pairs the CloudOnce achievement with its stat; stat stays null for Simple achievements.
    /// </summary>
    class CloudOnceAchievement
    {
        public Trollpants.CloudOnce.Internal.UnifiedAchievement achievement;
        public Trollpants.CloudOnce.CloudPrefs.CloudInt stat;
    }
    Dictionary<Achievement, CloudOnceAchievement> cloudOnceAchievements;

    float nextAllowedPushTime = 0.0f;
    bool pushRequestPending = false;

    public CloudOnceAgent() : base()
    {
        cloudOnceAchievements = new Dictionary<Achievement, CloudOnceAchievement>();

        var achievementsType = typeof( Trollpants.CloudOnce.Achievements );
        var cloudVarsType = typeof( Trollpants.CloudOnce.CloudVariables );
        var achievementsBinding = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static;
        var cloudVarsBinding = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;

        foreach ( Achievement achievement in Achievement.List )
        {
            // The achievement's identifier must equal the property name exactly.
            var property = achievementsType.GetProperty( achievement.identifier, achievementsBinding );
            if ( property == null )
            {
                /* no warning here, because achievements might not be 
                 * fully implemented in CloudOnce on all platforms yet. */
                continue;
            }

            var cloudOnceAchievement = new CloudOnceAchievement();
            cloudOnceAchievement.achievement = property.GetValue( null, null ) as Trollpants.CloudOnce.Internal.UnifiedAchievement;
            if ( cloudOnceAchievement.achievement == null )
            {
                continue;
            }

            if ( achievement.type != Achievement.Type.Simple )
            {
                // Stats follow the field name pattern s_<identifier>_stat; a missing stat drops
                // the whole achievement from binding, its unlock included.
                var field = cloudVarsType.GetField( "s_" + achievement.identifier + "_stat", cloudVarsBinding );
                if ( field != null )
                    cloudOnceAchievement.stat = field.GetValue( null ) as Trollpants.CloudOnce.CloudPrefs.CloudInt;
                if ( cloudOnceAchievement.stat == null )
                {
                    WarnAchievementStatMissing( achievement );
                    continue;
                }
            }

            cloudOnceAchievements[achievement] = cloudOnceAchievement;
        }
    }

    public void Sync( bool success )
    {
        foreach ( Achievement achievement in Achievement.List )
        {
            CloudOnceAchievement cloudOnceAchievement;
            cloudOnceAchievements.TryGetValue( achievement, out cloudOnceAchievement );
            if ( cloudOnceAchievement == null )
                continue;

            // Unlock is merged first because MergeProgress and MergeChecklist return early for
            // unlocked achievements. Achievement.synced is set after the loop.
            achievement.MergeUnlock( cloudOnceAchievement.achievement.IsUnlocked );
            
            if ( achievement.type == Achievement.Type.CloudCount )
                achievement.MergeProgress( cloudOnceAchievement.stat.Value );
            else if ( achievement.type == Achievement.Type.CloudList )
                achievement.MergeChecklist( new Flags( cloudOnceAchievement.stat.Value ) );
        }

        Achievement.synced = true;
    }

    public override void Unlock( Achievement achievement )
    {
        CloudOnceAchievement cloudOnceAchievement;
        cloudOnceAchievements.TryGetValue( achievement, out cloudOnceAchievement );
        if ( cloudOnceAchievement != null )
        {
            cloudOnceAchievement.achievement.Unlock();
            // wasUnlocked is set only for bound achievements.
            achievement.wasUnlocked = true;
        }
    }

    public override void StoreProgress( Achievement achievement )
    {
        CloudOnceAchievement cloudOnceAchievement;
        cloudOnceAchievements.TryGetValue( achievement, out cloudOnceAchievement );
        if ( cloudOnceAchievement != null )
        {
            // Increment receives the completion percentage: 9 of 20 gives 100.0 * 9 / 20 = 45.0,
            // the double literal keeping the division from truncating. For CloudList the stat is
            // written by StoreFlags instead.
            if ( achievement.currentProgress <= 0 )
                return;
            cloudOnceAchievement.achievement.Increment( 100.0d * achievement.currentProgress / achievement.maximumProgress );
            if ( achievement.type == Achievement.Type.CloudCount )
            {
                cloudOnceAchievement.stat.Value = achievement.currentProgress;
                RequestCloudPush();
            }
        }
    }

    public override void StoreFlags( Achievement achievement )
    {
        CloudOnceAchievement cloudOnceAchievement;
        cloudOnceAchievements.TryGetValue( achievement, out cloudOnceAchievement );
        if ( cloudOnceAchievement != null )
        {
            // The stat holds the flag set's integer form, which Sync turns back into Flags.
            cloudOnceAchievement.stat.Value = achievement.flags.Int;
            RequestCloudPush();
        }
    }

    public override void Reveal( Achievement achievement )
    {
        CloudOnceAchievement cloudOnceAchievement;
        cloudOnceAchievements.TryGetValue( achievement, out cloudOnceAchievement );
        if ( cloudOnceAchievement != null )
        {
            cloudOnceAchievement.achievement.Reveal();
        }
    }

    private void RequestCloudPush()
    {
        // At most one push is pending; writes made meanwhile are saved with it, because the save
        // happens only when the delayed call runs.
        if ( pushRequestPending == true )
            return;

        pushRequestPending = true;
        // The delay is the remaining cooldown, at least half a second: after a save at 100 s,
        // nextAllowedPushTime is 110, so a request at 103 s waits 7 s and one at 115 s waits 0.5
        // s.
        float secondsToNextPush = Mathf.Max( nextAllowedPushTime - Time.unscaledTime, 0.5f );

        EventSystemInstance.instance.StartCoroutine(
            Utilities.RealTimeInvoke( CloudPush, secondsToNextPush ) );
    }

    private void CloudPush()
    {
        // When nothing is pending this is a no-op, also when called from the finalizer.
        if ( pushRequestPending == false )
            return;

        Trollpants.CloudOnce.Cloud.Provider.Storage.Save();

        nextAllowedPushTime = Time.unscaledTime + waitBetweenPushes;
        pushRequestPending = false;
    }

    ~CloudOnceAgent()
    {
        // Saves a push that is still pending when the agent is finalized.
        CloudPush();
    }

    [System.Diagnostics.Conditional( "DEBUG_ACHIEVEMENTS" )]
    void WarnAchievementMissing( Achievement achievement )
    {
        Debug.LogWarning( "[CloudOnceAgent] Achievement '" + achievement.identifier
            + "' was not found in the Achievements class that was generated by CloudOnce. "
            + "Any progress for this achievement will not sync with the cloud and be lost when the game closes." );
    }

    [System.Diagnostics.Conditional("DEBUG_ACHIEVEMENTS")]
    void WarnAchievementStatMissing( Achievement achievement )
    {
        Debug.LogWarning( "[CloudOnceAgent] Achievement '" + achievement.identifier
            + "' did not have its stat present in the CloudVariables definition."
            + " There should be a private static CloudInt s_" + achievement.identifier + "_stat,"
            + " which was created by CloudOnce."
            + " Any progress for this achievement will not sync with the cloud and be lost when the game closes." );
    }

    [System.Diagnostics.Conditional("DEBUG_ACHIEVEMENTS")]
    void Log( string message )
    {
        Debug.Log( "[CloudOnceAgent] " + message );
    }
}
