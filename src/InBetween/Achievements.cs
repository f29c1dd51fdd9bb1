/*
 * Declares every achievement as a static field whose constructor registers it in Achievement.List
 * in declaration order. Calling Setup forces that registration, which has to happen before
 * CloudOnceAgent is constructed for the agent to bind these achievements.
 */
using UnityEngine;


namespace InBetween
{
    public static class Achievements
    {
        /* used as string list at editor time */
        public static readonly string[] Names = new string[]
        {
            "alllevels",
            "tutorial",
            "denial",
            "anger",
            "bargaining",
            "depression",
            "acceptance",
            "yodo",
            "fragments",
            "memories",
            "defygravity",
            "thanks",
            "dontaccept",
            "fate",
            "shortcut",
            "hope",
        };

        public static Achievement A00_AllLevels         = new Achievement( "alllevels" );

        public static Achievement A01_Tutorial          = new Achievement( "tutorial" );
        public static Achievement A02_Denial            = new Achievement( "denial" );
        public static Achievement A03_Anger             = new Achievement( "anger" );
        public static Achievement A04_Bargaining        = new Achievement( "bargaining" );
        public static Achievement A05_Depression        = new Achievement( "depression" );
        public static Achievement A06_Acceptance        = new Achievement( "acceptance" );
        public static Achievement A07_Deathless         = new Achievement( "yodo" );
        public static Achievement A08_OneMindImage      = new Achievement( "fragments" );
        /// <summary>
        /// Twenty checklist items, indicated at 4, 8, 12 and 16 before the unlock at 20.
        /// </summary>
        public static Achievement A09_AllMindImages     = new Achievement( "memories", 20, 4, Achievement.Type.CloudList );

        public static Achievement A10_GravityZoneJump   = new Achievement( "defygravity" );
        public static Achievement A11_Credits           = new Achievement( "thanks" );

        /// <summary>
        /// Interval 0 becomes 5, so only the unlock shows; as a Simple type its count is kept in
        /// memory only.
        /// </summary>
        public static Achievement A12_AcceptanceLoops   = new Achievement( "dontaccept", 5, 0 );
        /// <summary>
        /// One step per call; an interval of 100 means no indication before the unlock, and the
        /// count is stored in the cloud.
        /// </summary>
        public static Achievement A13_DeathCount        = new Achievement( "fate", 100, 100, Achievement.Type.CloudCount );
        public static Achievement A14_Denial07Shortcut  = new Achievement( "shortcut" );
        /// <summary>
        /// Five distinct checked items unlock it, each one indicated.
        /// </summary>
        public static Achievement A15_GoldenSpirits     = new Achievement("hope", 5, 1, Achievement.Type.CloudList);

        // A static constructor makes the first call of any member, Setup too, run the field initializers.
        static Achievements()
        {
        }

        /// <summary>
        /// Empty; calling it only runs the type initializer.
        /// </summary>
        public static void Setup()
        {
        }

        [System.Diagnostics.Conditional( "DEBUG_ACHIEVEMENTS" )]
        private static void Log( string message )
        {
            Debug.Log( "[InBetween::Achievements] " + message );
        }
    }
}
