/*
 * Holds the game's tuning values in mutable static fields and fills them in for a chosen game
 * mode. Reset writes a baseline into every field except CurrentMode and UniqueNodeLibrary, and it
 * also sets Grid.N to 400. SetMode always calls Reset first, lets its switch case overwrite or
 * scale some of those values, and records the mode in CurrentMode as its last step. Several cases
 * first call SetMode for another mode and then adjust the result, so their "*=" and "/=" lines
 * scale that mode's values rather than the baseline. Until the first Reset or SetMode call, the
 * fields other than those two hold plain C# defaults (0, false, null).
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every member is static, so all readers share one copy of these values, and a SetMode call
/// changes them for every reader at once.
/// </summary>
public static class GameSettings
{
    /// <summary>
    /// Reset sets 0.89. Tutorial and Easy set 0.92 and Zen sets 1. Every other mode keeps the
    /// baseline or the value from the mode it builds on.
    /// </summary>
    public static float  TimeScale;
    /// <summary>
    /// The baseline is 5, and the harder modes lower it: Medium 3.5, Hard 3, Doom 2. Some modes
    /// push it to extremes: Tutorial uses float.MaxValue, BoulderCade 10000, OneNode int.MaxValue
    /// (stored as the float 2147483648), and Stress sets it to 0. Code that reads it must handle
    /// both zero and very large values.
    /// </summary>
    public static float BaseNodeExplosionTimer;
    /// <summary>
    /// This is an int, so modes that scale it go through Mathf.FloorToInt. For example,
    /// OnlyCapsules and Stress turn the baseline 700 into floor(700 * 0.9) = 630.
    /// </summary>
    public static int MaxCameraDistance;
    /// <summary>
    /// It is false by default. It becomes true in Nightmare and every mode built on it (Doom,
    /// OneNode, SecretA), and also in BoulderCade, LeapOfFaith and Zen.
    /// </summary>
    public static bool UseFastCameraZoom;
	// Time Capsules
	public static int TimeCapsulesRate;
	/// <summary>
	/// The amounts form a pair with MinAmountTimeCapsules no larger than MaxAmountTimeCapsules in
	/// every mode. The baseline is 3..9; Zen and OnlyCapsules double both ends to 6..18, and
	/// Labyrinth raises only the maximum, to 15.
	/// </summary>
	public static int MinAmountTimeCapsules;
	public static int MaxAmountTimeCapsules;
    // Jumping
    public static int MaxJumps;
    /// <summary>
    /// The baseline is 2. Modes that divide or multiply it start from their base mode's value. For
    /// example, Doom halves the 2.9 it gets from Hard through Nightmare, giving 1.45, and OneNode
    /// keeps that result.
    /// </summary>
    public static float JumpTime;
    public static float MaxJumpSpeed;
    /// <summary>
    /// This stays negative in every mode: -2.5 at baseline, -2.1 in NoFlip and -1.7 in Labyrinth.
    /// </summary>
    public static float ConstantFallSpeed;
    public static float FallAccellerationRate;
    // Nodes
    public static float MinimumLinkedNodeChance;
    public static float MaximumLinkedNodeChance;
    public static float LinkedNodeMaxDistance;
    /// <summary>
    /// The baseline is 33. Tutorial and OneNode set it to 0, and several other modes scale their
    /// base mode's value, as in Doom's 38 * 0.8 = 30.4.
    /// </summary>
    public static float BasePoolSpeed;
    /// <summary>
    /// Only NoMistakes changes this, lowering it from 1500 to 85.
    /// </summary>
    public static float MaxPoolDistance;
    // Gameplay
    public static GameMode CurrentMode = GameMode.None;
    /// <summary>
    /// StartGameSpeed stays below MaxGameSpeed in every mode. For example, Zen uses 3 and 5.4, and
    /// Doom ends at 2.42 and 3.596.
    /// </summary>
    public static float StartGameSpeed;
    public static float MaxGameSpeed;
    public static float TimeToMaxGameSpeed;

    /// <summary>
    /// Tutorial zeroes both StartGameIntensity and BaseMaxGameIntensity. Doom doubles the pair it
    /// inherits from Nightmare, turning 2 and 9.5 into 4 and 19.
    /// </summary>
    public static float StartGameIntensity;
    public static float BaseMaxGameIntensity;
    public static float TimeToBaseMaxGameIntensity;

    public static float AdditionalIntensityPerMinute;
    public static int MaxIntensityDistance;
    public static float AdditionalIntensityPerDistanceStep;
    
    /// <summary>
    /// MinRandomLaserSeconds stays below RandomLaserSeconds in every mode. Tutorial pushes the pair
    /// to 100 and 700, and DontTouchGround uses 0.4 and 2.9 * 1.6 = 4.64.
    /// </summary>
    public static float RandomLaserStartTime;
    public static float MinRandomLaserSeconds;
    public static float RandomLaserSeconds;
    
    /// <summary>
    /// SideRayMinTime stays at or below SideRayMaxTime in every mode. Zen and OneNode set both to
    /// float.MaxValue, and Tutorial sets 10000 and 20000. Labyrinth scales the baseline 10 and 32
    /// to 30 and 73.6.
    /// </summary>
    public static float SideRayMinTime;
    public static float SideRayMaxTime;
    
    /// <summary>
    /// The baseline is 1. BoulderCade raises it to 12, and SecretA multiplies it by 0.
    /// </summary>
    public static float BoulderRateModifier;
    
    public static float LaserEnemyStartDistance;
    /// <summary>
    /// The baseline is 0.08. Nightmare scales Hard's 0.115 by 1.6 to 0.184, and SecretA scales that
    /// by 4.5 to 0.828.
    /// </summary>
    public static float LaserEnemyBaseOccurance;
	public static float LaserEnemyRange;
	
    /// <summary>
    /// The initializer creates an empty dictionary, and Reset never touches this field. Every
    /// SetMode case except OneNode assigns a new nine-entry dictionary keyed by UniqueNodeID;
    /// OneNode keeps the one its nested Doom call assigned. GameMode.None, or any value without a
    /// case, leaves the previous dictionary in place. Each assignment replaces the reference rather
    /// than editing the old dictionary, so a caller holding the old reference never sees the new
    /// entries.
    /// </summary>
    public static Dictionary<UniqueNodeID, Vector2> UniqueNodeLibrary = new Dictionary<UniqueNodeID,Vector2>();
	
	
	/// <summary>
	/// RingObjectStart is an int and RingObjectRate is a float. SecretA zeroes the rate, and
	/// DontTouchGround scales the baseline 0.08 to 0.056, because Hard leaves the rate unchanged.
	/// </summary>
	public static int         RingObjectStart;
	public static float       RingObjectRate;
    
    /// <summary>
    /// The baseline is 0.02. Tutorial, Easy and Zen set it to 0, Medium sets 0.035, and Labyrinth
    /// scales the baseline to 0.016.
    /// </summary>
    public static float DangerAreaBaseRate;
    
    /// <summary>
    /// Only FeverDream turns CameraWobble on. No mode changes CameraWobbleSpeed from 25.
    /// </summary>
    public static bool CameraWobble;
    public static float CameraWobbleSpeed;
    // Node Generation
    public static int SqrLevels;
    public static int SqrRandomRange;
    public static int SqrEdgeMargin;
    /// <summary>
    /// NodeMinSize stays below NodeMaxSize in every mode: 25..1000 at baseline, 20..300 in
    /// Labyrinth, and 25..850 in Zen.
    /// </summary>
    public static int NodeMinSize;
    public static int NodeMaxSize;
    // Node Rotation
    	public static float WobbleRotationvalue;
        public static float FallingTimeMod;
		public static float FallingTimeMin;
		public static float RotationSpeedMod;
		/// <summary>
		/// Every case assigns its own name here, and OnlyCapsules and Stress share "TimeHackerBG".
		/// The string is stored as it is, and nothing in this class checks it.
		/// </summary>
		public static string BackgroundName;
	
	
    /// <summary>
    /// Sets the baseline that every SetMode call starts from. Because it assigns every field except
    /// CurrentMode and UniqueNodeLibrary, no value set for an earlier mode survives into the next
    /// one, apart from those two.
    /// </summary>
    public static void Reset()
    {
        // Only Reset and the Zen case write Grid.N. Since every SetMode call runs Reset first,
        // leaving Zen always restores 400.
        Grid.N = 400;
        TimeScale = 0.89f;
        // Explosion
        BaseNodeExplosionTimer = 5;
        MaxCameraDistance = 700;
        UseFastCameraZoom = false;
		
        // Time Capsules
        TimeCapsulesRate = 22;
        MinAmountTimeCapsules = 3;
        MaxAmountTimeCapsules = 9;
        
        // Jumping
        MaxJumps = 3;
        // Zen multiplies this baseline by 1.45, giving 2.9.
        JumpTime = 2f;
        MaxJumpSpeed = 150;
        ConstantFallSpeed = -2.5f;
        FallAccellerationRate = 25;
        
        // Nodes
        MinimumLinkedNodeChance = 1;
        MaximumLinkedNodeChance = 10;
        LinkedNodeMaxDistance = 400;
        // NoMistakes scales this baseline to 26.4 and Zen to 18.15.
        BasePoolSpeed = 33;
        MaxPoolDistance = 1500;

        // Gameplay    
        StartGameSpeed = 0.8f;
        MaxGameSpeed = 2.6f;
        TimeToMaxGameSpeed = 70;
        
        StartGameIntensity = 0.8f;
        BaseMaxGameIntensity = 5;
        TimeToBaseMaxGameIntensity = 80;
        
        AdditionalIntensityPerMinute = 1;
        MaxIntensityDistance = 7;
        // Tutorial zeroes this value and the one before it. Nightmare raises this one to 0.45.
        AdditionalIntensityPerDistanceStep = 0.1f;
        
        RandomLaserStartTime = 8;
        MinRandomLaserSeconds = 0.1f;
        RandomLaserSeconds = 6;

        SideRayMinTime = 10;
        SideRayMaxTime = 32;

        BoulderRateModifier = 1;
        
        LaserEnemyStartDistance = 3;
        LaserEnemyBaseOccurance = 0.08f;
		LaserEnemyRange = 380;
		RingObjectStart = 2;
		RingObjectRate  = 0.08f;
        DangerAreaBaseRate = 0.02f;
        
        CameraWobble = false;
        CameraWobbleSpeed = 25;
		
		SqrLevels = 4;
		SqrRandomRange = 24;
		SqrEdgeMargin = 6;
		NodeMinSize = 25;
		NodeMaxSize = 1000;
		
		WobbleRotationvalue = 20;
        FallingTimeMod = 1;
		FallingTimeMin = 7;
		RotationSpeedMod = 1;
		
		// This baseline name is never left in place, because every case in SetMode assigns its own
		// name.
		BackgroundName = "EasyBG";
    }
    
    /// <summary>
    /// Applies one mode's settings. Reset runs first, then the matching case adjusts the fields,
    /// and CurrentMode is written last. Cases that call SetMode for another mode recurse, up to
    /// four levels deep for OneNode → Doom → Nightmare → Hard. Each nested call runs Reset again,
    /// which is harmless because it happens before the inner case writes its values.
    /// </summary>
    public static void SetMode(GameMode gameMode)
    {
        // Because Reset runs first, a case that only scales a value scales the baseline. For
        // example, NoFlip doubles RandomLaserSeconds from 6 to 12.
        Reset();
        // The switch has no default. For GameMode.None or any unlisted value, only the Reset
        // values apply, and UniqueNodeLibrary keeps its previous dictionary.
        switch(gameMode)
        {
            // Builds directly on Reset. It turns off most hazards: linked-node chances, intensity,
            // boulders and danger areas are all 0. Side rays and node explosion get very large
            // timers.
            case GameMode.Tutorial:
                // Nodes
                MinimumLinkedNodeChance = 0;
                MaximumLinkedNodeChance = 0;
                LinkedNodeMaxDistance = 0;
                
                TimeScale = 0.92f;
                
                MaxJumpSpeed = 167;
                JumpTime = 3.4f;
                
                BasePoolSpeed = 0;
                MaxCameraDistance = 600;
                
                StartGameSpeed = 1;
                MaxGameSpeed = 1.3f;
                TimeToMaxGameSpeed = 70;
            
                StartGameIntensity = 0;
                BaseMaxGameIntensity = 0;
                MaxIntensityDistance = 8;
                TimeToBaseMaxGameIntensity = 100;
                
                AdditionalIntensityPerDistanceStep = 0;
                AdditionalIntensityPerMinute = 0;
                
                RandomLaserStartTime = 0;
                MinRandomLaserSeconds = 100;
                RandomLaserSeconds = 700;
            
                BoulderRateModifier = 0;
                DangerAreaBaseRate = 0;

                TimeCapsulesRate = 90;
                
                LaserEnemyStartDistance = 4;
                LaserEnemyBaseOccurance = 0;
                
                SideRayMinTime = 10000;
                SideRayMaxTime = 20000;
				
				RingObjectStart = 3;
				RingObjectRate  = 0;
				
                // float.MaxValue is kept as it is and is never used in arithmetic in this class.
                BaseNodeExplosionTimer = float.MaxValue;
				
				SqrLevels = 4;
				
                BackgroundName = "TutorialBG";
                // Each collection initializer calls Add, so a repeated key here would throw
                // ArgumentException when SetMode runs.
                UniqueNodeLibrary = new Dictionary<UniqueNodeID, Vector2>()
                {
                    { UniqueNodeID.CircleRock, new Vector2(0, 5) },
                    { UniqueNodeID.HalfPyramid, new Vector2(2, 1) },
                    { UniqueNodeID.RectRock, new Vector2(-2, 3) },
                    { UniqueNodeID.RockWithTelephonePole, new Vector2(2, 4) },
                    { UniqueNodeID.SideHouse2, new Vector2(-1, 3) },
                    { UniqueNodeID.Sidehouse, new Vector2(-2, 5) },
                    { UniqueNodeID.Stairs, new Vector2(3, 8) },
                    { UniqueNodeID.Thouse, new Vector2(4, 9) },
                    { UniqueNodeID.SRock, new Vector2(-3, 8) }
                };

                         break;
            
            
            // Builds directly on Reset. It keeps the baseline linked-node chances of 1..10 and
            // BaseNodeExplosionTimer of 5, but sets DangerAreaBaseRate to 0.
            case GameMode.Easy:
                // Nodes
                LinkedNodeMaxDistance = 300;
                TimeScale = 0.92f;

                MaxJumpSpeed = 167;
                JumpTime = 3.4f;
                
                BasePoolSpeed = 31;
                MaxCameraDistance = 630;
                
                StartGameSpeed = 1;
                MaxGameSpeed = 1.65f;
                TimeToMaxGameSpeed = 70;
            
                StartGameIntensity = 1.1f;
                BaseMaxGameIntensity = 4;
                MaxIntensityDistance = 8;
                TimeToBaseMaxGameIntensity = 100;
                
                AdditionalIntensityPerDistanceStep = 0.2f;
                AdditionalIntensityPerMinute = 1.5f;
                
                RandomLaserStartTime = 7.5f;
                MinRandomLaserSeconds = 0.5f;
                RandomLaserSeconds = 7;
            
                BoulderRateModifier = 0.9f;
                
                LaserEnemyStartDistance = 4;
                LaserEnemyBaseOccurance = 0.06f;
				
				RingObjectStart = 3;
				RingObjectRate  = 0.045f;
				
				SqrLevels = 4;
                DangerAreaBaseRate = 0;
                BackgroundName = "EasyBG";
                UniqueNodeLibrary = new Dictionary<UniqueNodeID, Vector2>()
                {
                    { UniqueNodeID.CircleRock, new Vector2(0, 5) },
                    { UniqueNodeID.HalfPyramid, new Vector2(2, 1) },
                    { UniqueNodeID.RectRock, new Vector2(-2, 3) },
                    { UniqueNodeID.RockWithTelephonePole, new Vector2(2, 4) },
                    { UniqueNodeID.SideHouse2, new Vector2(-1, 3) },
                    { UniqueNodeID.Sidehouse, new Vector2(-2, 5) },
                    { UniqueNodeID.Stairs, new Vector2(3, 8) },
                    { UniqueNodeID.Thouse, new Vector2(4, 9) },
                    { UniqueNodeID.SRock, new Vector2(-3, 8) }
                };
                
                 break;
            
            
            // BoulderCade, LeapOfFaith, OnlyCapsules and Stress all call this case first, so any
            // change here carries into them unless they overwrite it.
            case GameMode.Medium:
                BaseNodeExplosionTimer = 3.5f;
                
                LinkedNodeMaxDistance = 400;
                BasePoolSpeed = 45;

                StartGameSpeed = 1.1f;
                MaxGameSpeed = 2f;
                TimeToMaxGameSpeed = 45;
                
                StartGameIntensity = 1.7f;
                BaseMaxGameIntensity = 6;
                TimeToBaseMaxGameIntensity = 90;
                MaxIntensityDistance = 8;
                
                AdditionalIntensityPerDistanceStep = 0.2f;
                AdditionalIntensityPerMinute = 2;
            
                MaxJumpSpeed = 175;
                JumpTime = 3;
                
                FallAccellerationRate = 28;
            
                DangerAreaBaseRate = 0.035f;
            
                RandomLaserStartTime = 4;
                MinRandomLaserSeconds = 0.15f;
                RandomLaserSeconds = 5;
				
				RingObjectStart = 1;
				RingObjectRate  = 0.06f;
            
                LaserEnemyBaseOccurance = 0.1f;
                LaserEnemyRange = 400;
                
                BackgroundName = "MediumBG";
                UniqueNodeLibrary = new Dictionary<UniqueNodeID, Vector2>()
                {
                    { UniqueNodeID.CircleRock, new Vector2(3, 3) },
                    { UniqueNodeID.HalfPyramid, new Vector2(2, 1) },
                    { UniqueNodeID.RectRock, new Vector2(-2, 3) },
                    { UniqueNodeID.RockWithTelephonePole, new Vector2(2, 4) },
                    { UniqueNodeID.SideHouse2, new Vector2(-1, 3) },
                    { UniqueNodeID.Sidehouse, new Vector2(-1, 6) },
                    { UniqueNodeID.Stairs, new Vector2(-3, 2) },
                    { UniqueNodeID.Thouse, new Vector2(3, 9) },
                    { UniqueNodeID.SRock, new Vector2(-2, 4) }
                };
                
                break;
            
            // Nightmare (and through it Doom, OneNode and SecretA), ManyJumps, DontTouchGround and
            // SecretB all start from this case. Its values are the base for their "*=" lines.
            case GameMode.Hard:
                BaseNodeExplosionTimer = 3;
                MinimumLinkedNodeChance = 4;
                MaximumLinkedNodeChance = 25;
                LinkedNodeMaxDistance = 410;
				
                BoulderRateModifier = 1.6f;
				
                BasePoolSpeed = 38;
				
                MaxGameSpeed = 2.5f;
                TimeToMaxGameSpeed = 30;
                StartGameSpeed = 1.65f;
                
                StartGameIntensity = 2.2f;
                BaseMaxGameIntensity = 7;
                AdditionalIntensityPerDistanceStep = 0.3f;
                TimeToBaseMaxGameIntensity = 40;
                AdditionalIntensityPerMinute = 2.1f;
				
                RandomLaserStartTime = 7;
                MinRandomLaserSeconds = 0.28f;
                RandomLaserSeconds = 2.9f;
                
                MaxJumpSpeed = 180;
                JumpTime = 2.9f;
                
                FallAccellerationRate = 29;
				
                LaserEnemyStartDistance = 1;
                LaserEnemyBaseOccurance = 0.115f;
                LaserEnemyRange = 460;
				
				FallingTimeMod = 0.85f;
				FallingTimeMin = 4.5f;
				RotationSpeedMod = 1.2f;
				WobbleRotationvalue = 12;
                
                BackgroundName = "HardBG";
                UniqueNodeLibrary = new Dictionary<UniqueNodeID, Vector2>()
                {
                    { UniqueNodeID.CircleRock, new Vector2(0, 2) },
                    { UniqueNodeID.HalfPyramid, new Vector2(2, 1) },
                    { UniqueNodeID.RectRock, new Vector2(-2, 3) },
                    { UniqueNodeID.RockWithTelephonePole, new Vector2(2, 4) },
                    { UniqueNodeID.SideHouse2, new Vector2(-1, 3) },
                    { UniqueNodeID.Sidehouse, new Vector2(-2, 2) },
                    { UniqueNodeID.Stairs, new Vector2(3, 2) },
                    { UniqueNodeID.Thouse, new Vector2(-1, 9) },
                    { UniqueNodeID.SRock, new Vector2(0, 8) }
                };
                
                break;
            
            // Fields not set below keep Hard's values, for example JumpTime 2.9 and MaxJumpSpeed
            // 180.
            case GameMode.Nightmare:
                SetMode(GameMode.Hard);
                
                UseFastCameraZoom = true;
                
                RandomLaserStartTime = 0.1f;
                MinRandomLaserSeconds = 0.2f;
                RandomLaserSeconds = 2.8f;
				
                StartGameSpeed = 2f;
                MaxGameSpeed = 3.1f;
                TimeToMaxGameSpeed = 20;
                
                StartGameIntensity = 2f;
                BaseMaxGameIntensity = 9.5f;
                AdditionalIntensityPerDistanceStep = 0.45f;
                MaxIntensityDistance = 6;
                TimeToBaseMaxGameIntensity = 25;
				
				RingObjectStart = 1;
				RingObjectRate  = 0.235f;
                
                BackgroundName = "NightmareBG";
                
                FallAccellerationRate = 30;
                
                // This scales Hard's value: 0.115 * 1.6 = 0.184.
                LaserEnemyBaseOccurance *= 1.6f;
                
                BoulderRateModifier = 0.85f;
                
                UseFastCameraZoom = true;
                
                FallingTimeMod = 0.35f;
				FallingTimeMin = 3.3f;
				RotationSpeedMod = 1.2f;
				WobbleRotationvalue = 9;
				SqrLevels = 3;
        UniqueNodeLibrary = new Dictionary<UniqueNodeID, Vector2>()
                {
                    { UniqueNodeID.CircleRock, new Vector2(0, 2) },
                    { UniqueNodeID.HalfPyramid, new Vector2(2, 1) },
                    { UniqueNodeID.RectRock, new Vector2(-2, 3) },
                    { UniqueNodeID.RockWithTelephonePole, new Vector2(2, 4) },
                    { UniqueNodeID.SideHouse2, new Vector2(-1, 3) },
                    { UniqueNodeID.Sidehouse, new Vector2(1, 4) },
                    { UniqueNodeID.Stairs, new Vector2(3, 2) },
                    { UniqueNodeID.Thouse, new Vector2(-1, 1) },
                    { UniqueNodeID.SRock, new Vector2(-1, 5) }
                };
                
                break;
            
            // Scales what Nightmare leaves. StartGameSpeed becomes 2 * 1.21 = 2.42 and
            // MaxGameSpeed 3.1 * 1.16 = 3.596. TimeToMaxGameSpeed becomes 20 / 1.78 ≈ 11.24 and
            // TimeToBaseMaxGameIntensity 25 / 2.5 = 10.
            case GameMode.Doom:
                SetMode(GameMode.Nightmare);
                
                BackgroundName = "DoomBG";
                
                BaseNodeExplosionTimer = 2f;
                // Hard's 38 passes through Nightmare unchanged, so this gives 30.4.
                BasePoolSpeed *= 0.8f;
                StartGameIntensity *= 2;
                BaseMaxGameIntensity *= 2;
                
                JumpTime /= 2;
                
                StartGameSpeed *= 1.21f;
                // Gives 2.8 * 0.95 = 2.66 on top of Nightmare's value.
                RandomLaserSeconds *= 0.95f;
                
                MaxGameSpeed *= 1.16f;
                TimeToMaxGameSpeed /= 1.78f;
                TimeToBaseMaxGameIntensity /= 2.5f;
                
                RandomLaserStartTime = 0.05f;
                
                // Gives 0.85 * 1.25 = 1.0625 on top of Nightmare's value.
                BoulderRateModifier *= 1.25f;
                
                FallAccellerationRate = 30;
                
                SqrLevels = 3;
				
                FallingTimeMod = 0.30f;
				FallingTimeMin = 3.1f;
				RotationSpeedMod = 1.6f;
				WobbleRotationvalue = 8;
                UniqueNodeLibrary = new Dictionary<UniqueNodeID, Vector2>()
                {
                    { UniqueNodeID.CircleRock, new Vector2(-2, 2) },
                    { UniqueNodeID.HalfPyramid, new Vector2(-2, 3) },
                    { UniqueNodeID.RectRock, new Vector2(1, 5) },
                    { UniqueNodeID.RockWithTelephonePole, new Vector2(4, 5) },
                    { UniqueNodeID.SideHouse2, new Vector2(2, 4) },
                    { UniqueNodeID.Sidehouse, new Vector2(-2, 5) },
                    { UniqueNodeID.Stairs, new Vector2(1, 3) },
                    { UniqueNodeID.Thouse, new Vector2(1, 1) },
                    { UniqueNodeID.SRock, new Vector2(3, 4) }
                };
                
                break;
            
            // Builds directly on Reset, so StartGameSpeed stays at 0.8 and CameraWobbleSpeed at
            // 25.
            case GameMode.FeverDream:
                CameraWobble = true;
                
                BackgroundName = "FeverBG";
                
                BoulderRateModifier = 1.7f;
                
                BasePoolSpeed = 34;
                
                MaxGameSpeed = 2.7f;
                TimeToMaxGameSpeed = 67;
                
                MaxCameraDistance = 590;
                
                StartGameIntensity = 1.2f;
                BaseMaxGameIntensity = 6;
                TimeToBaseMaxGameIntensity = 50;
                
                AdditionalIntensityPerMinute = 1.4f;
                MaxIntensityDistance = 5;
                AdditionalIntensityPerDistanceStep = 0.16f;
                
                MaxJumpSpeed = 177;
                JumpTime = 3.5f;
                
                FallingTimeMod = 0.8f;
				FallingTimeMin = 4.2f;
				RotationSpeedMod = 1.18f; 
				WobbleRotationvalue = 38;
                UniqueNodeLibrary = new Dictionary<UniqueNodeID, Vector2>()
                {
                    { UniqueNodeID.CircleRock, new Vector2(0, 7) },
                    { UniqueNodeID.HalfPyramid, new Vector2(1, 8) },
                    { UniqueNodeID.RectRock, new Vector2(0, 6) },
                    { UniqueNodeID.RockWithTelephonePole, new Vector2(-3, 5) },
                    { UniqueNodeID.SideHouse2, new Vector2(-1, 3) },
                    { UniqueNodeID.Sidehouse, new Vector2(-1, 4) },
                    { UniqueNodeID.Stairs, new Vector2(-1, 5) },
                    { UniqueNodeID.Thouse, new Vector2(4, 5) },
                    { UniqueNodeID.SRock, new Vector2(-3, 1) }
                };
                
                break;
            
            // Starts from Medium and changes camera, speed and boulder settings.
            case GameMode.BoulderCade:
                SetMode(GameMode.Medium);
                
                MaxCameraDistance = 500;
                UseFastCameraZoom = true;
            
                BasePoolSpeed = 19;
                
                StartGameSpeed = 1f;
                MaxGameSpeed = 1.87f;
                TimeToMaxGameSpeed = 39;
                
                BoulderRateModifier = 12;
                
                BaseNodeExplosionTimer = 10000;
                
                // This line depends on the order of assignments: it scales the 1.87 set a few
                // lines earlier, leaving MaxGameSpeed at 1.4025.
                MaxGameSpeed *= 0.75f;
                SqrLevels = 4;
                
                BackgroundName = "BoulderCadeBG";
                UniqueNodeLibrary = new Dictionary<UniqueNodeID, Vector2>()
                {
                    { UniqueNodeID.CircleRock, new Vector2(0, 4) },
                    { UniqueNodeID.HalfPyramid, new Vector2(2, 3) },
                    { UniqueNodeID.RectRock, new Vector2(-1, 4) },
                    { UniqueNodeID.RockWithTelephonePole, new Vector2(-3, 3) },
                    { UniqueNodeID.SideHouse2, new Vector2(-1, 3) },
                    { UniqueNodeID.Sidehouse, new Vector2(-2, 4) },
                    { UniqueNodeID.Stairs, new Vector2(-1, 6) },
                    { UniqueNodeID.Thouse, new Vector2(1, 5) },
                    { UniqueNodeID.SRock, new Vector2(-3, 5) }
                };
                    
                break;
            
            // Builds on Reset, so halving the linked-node chances turns 1 and 10 into 0.5 and 5.
            case GameMode.NoFlip:
                BasePoolSpeed = 27;
                
                MinimumLinkedNodeChance /= 2;
                MaximumLinkedNodeChance /= 2;
                
                RandomLaserSeconds *= 2;
                
                StartGameSpeed = 1.8f;
                MaxGameSpeed = 2.85f;
                TimeToMaxGameSpeed = 32;
                
                MaxJumpSpeed = 155;
                JumpTime = 4;
                
                ConstantFallSpeed = -2.1f;
                
                
                BackgroundName = "NoFlipBG";
                UniqueNodeLibrary = new Dictionary<UniqueNodeID, Vector2>()
                {
                    { UniqueNodeID.CircleRock, new Vector2(3, 5) },
                    { UniqueNodeID.HalfPyramid, new Vector2(1, 6) },
                    { UniqueNodeID.RectRock, new Vector2(-2, 3) },
                    { UniqueNodeID.RockWithTelephonePole, new Vector2(-2, 2) },
                    { UniqueNodeID.SideHouse2, new Vector2(-1, 3) },
                    { UniqueNodeID.Sidehouse, new Vector2(2, 5) },
                    { UniqueNodeID.Stairs, new Vector2(-3, 2) },
                    { UniqueNodeID.Thouse, new Vector2(3, 4) },
                    { UniqueNodeID.SRock, new Vector2(1, 4) }
                };
                
                break;  
            
            // Starts from Medium, then allows a single jump with a much longer JumpTime and a
            // higher MaxJumpSpeed.
            case GameMode.LeapOfFaith:
                SetMode(GameMode.Medium);
                
                MaxJumps = 1;
                MaxJumpSpeed = 245;
                
                UseFastCameraZoom = true;
                
                MaxCameraDistance = 750;
                
                JumpTime = 12;
                
                MinimumLinkedNodeChance = 4;
                MaximumLinkedNodeChance = 19;
                LinkedNodeMaxDistance = 410;
                
                StartGameSpeed = 1f;
                MaxGameSpeed = 2.2f;
                TimeToMaxGameSpeed = 52;
                
                BackgroundName = "LOFBG";
                UniqueNodeLibrary = new Dictionary<UniqueNodeID, Vector2>()
                {
                    { UniqueNodeID.CircleRock, new Vector2(2, 4) },
                    { UniqueNodeID.HalfPyramid, new Vector2(-2, 4) },
                    { UniqueNodeID.RectRock, new Vector2(-3, 6) },
                    { UniqueNodeID.RockWithTelephonePole, new Vector2(-2, 5) },
                    { UniqueNodeID.SideHouse2, new Vector2(-4, 3) },
                    { UniqueNodeID.Sidehouse, new Vector2(-3, 2) },
                    { UniqueNodeID.Stairs, new Vector2(3, 2) },
                    { UniqueNodeID.Thouse, new Vector2(-1, 3) },
                    { UniqueNodeID.SRock, new Vector2(4, 3) }
                };

                break;
            
            // Builds on Reset and gives the most linked nodes of any mode, with chances of 95..99
            // and a distance of 500.
            case GameMode.Labyrinth:
                
                BasePoolSpeed = 24;
                
                RandomLaserSeconds *= 2;
                
                MaxCameraDistance = 600;
                // Scales the baseline side-ray times of 10 and 32 to 30 and 73.6.
                SideRayMinTime *= 3f;
                SideRayMaxTime *= 2.3f;
            
                LaserEnemyBaseOccurance = 0.001f;
                
                LinkedNodeMaxDistance = 500;
                MinimumLinkedNodeChance = 95;
                MaximumLinkedNodeChance = 99;
                
                TimeCapsulesRate = 20;
                MaxAmountTimeCapsules = 15;
                
                StartGameSpeed = 1.25f;
                MaxGameSpeed = 2f;
            
                SqrLevels = 6;
                SqrRandomRange = 20;
                SqrEdgeMargin = 20;
                NodeMinSize = 20;
                NodeMaxSize = 300;
                
                MaxJumpSpeed = 145;
                JumpTime = 5.5f;
                
                ConstantFallSpeed = -1.7f;
                FallAccellerationRate = 17;
                
                FallingTimeMod = 1.4f;
				FallingTimeMin = 8.5f;
				RotationSpeedMod = 1.22f;
				WobbleRotationvalue = 24;
				
				RingObjectStart = 3;
				RingObjectRate  = 0.055f;
				
				// Gives 0.02 * 0.8 = 0.016.
				DangerAreaBaseRate *= 0.8f;
                BackgroundName = "SilhouetteBG";
                UniqueNodeLibrary = new Dictionary<UniqueNodeID, Vector2>()
                {
                    { UniqueNodeID.CircleRock, new Vector2(0, 2) },
                    { UniqueNodeID.HalfPyramid, new Vector2(1, 1) },
                    { UniqueNodeID.RectRock, new Vector2(-3, 2) },
                    { UniqueNodeID.RockWithTelephonePole, new Vector2(-3, 5) },
                    { UniqueNodeID.SideHouse2, new Vector2(-1, 0) },
                    { UniqueNodeID.Sidehouse, new Vector2(-1, 2) },
                    { UniqueNodeID.Stairs, new Vector2(3, 2) },
                    { UniqueNodeID.Thouse, new Vector2(2, 2) },
                    { UniqueNodeID.SRock, new Vector2(-1, 5) }
                };

                break;
            
            // Builds on Reset. StartGameSpeed becomes 0.88 and MaxGameSpeed 3.198,
            // LinkedNodeMaxDistance becomes 280, and the linked-node chances become 0.8 and 7.
            case GameMode.NoMistakes:
                BackgroundName = "NoMistakesBG";
            
                MaxPoolDistance = 85;
                
                StartGameSpeed *= 1.1f;
                MaxGameSpeed *= 1.23f;
                BasePoolSpeed *= 0.8f;
                
                SqrLevels = 6;
                
                LinkedNodeMaxDistance *= 0.7f;
                MinimumLinkedNodeChance *= 0.8f;
                MaximumLinkedNodeChance *= 0.7f;
                
                SideRayMinTime *= 2;
                SideRayMaxTime *= 2.3f;
                
                // Gives 150 * 1.2 = 180.
                MaxJumpSpeed *= 1.2f;
                UniqueNodeLibrary = new Dictionary<UniqueNodeID, Vector2>()
                {
                    { UniqueNodeID.CircleRock, new Vector2(0, 6) },
                    { UniqueNodeID.HalfPyramid, new Vector2(2, 7) },
                    { UniqueNodeID.RectRock, new Vector2(-2, 3) },
                    { UniqueNodeID.RockWithTelephonePole, new Vector2(2, 1) },
                    { UniqueNodeID.SideHouse2, new Vector2(-1, 2) },
                    { UniqueNodeID.Sidehouse, new Vector2(-2, 5) },
                    { UniqueNodeID.Stairs, new Vector2(3, 4) },
                    { UniqueNodeID.Thouse, new Vector2(1, 5) },
                    { UniqueNodeID.SRock, new Vector2(-3, 6) }
                };
                
                break;
            
            // Starts from Hard. StartGameSpeed becomes 1.98, MaxGameSpeed 2.75, StartGameIntensity
            // 2.53, BaseMaxGameIntensity 7.7 and BasePoolSpeed 71.06.
            case GameMode.ManyJumps:
                SetMode(GameMode.Hard);
                SqrLevels = 3;
                
                StartGameSpeed *= 1.2f;
                MaxGameSpeed *= 1.1f;
                StartGameIntensity *= 1.15f;
                BaseMaxGameIntensity *= 1.1f;
                BasePoolSpeed *= 1.87f;
                MaxJumps = 1024;
                
                BackgroundName = "ManyJumpsBG";
                UniqueNodeLibrary = new Dictionary<UniqueNodeID, Vector2>()
                {
                    { UniqueNodeID.CircleRock, new Vector2(3, 7) },
                    { UniqueNodeID.HalfPyramid, new Vector2(2, 9) },
                    { UniqueNodeID.RectRock, new Vector2(-2, 3) },
                    { UniqueNodeID.RockWithTelephonePole, new Vector2(2, 1) },
                    { UniqueNodeID.SideHouse2, new Vector2(-1, 3) },
                    { UniqueNodeID.Sidehouse, new Vector2(1, 4) },
                    { UniqueNodeID.Stairs, new Vector2(4, 2) },
                    { UniqueNodeID.Thouse, new Vector2(2, 7) },
                    { UniqueNodeID.SRock, new Vector2(-1, 8) }
                };
            
                break;
            
            // Starts from Hard. JumpTime becomes 2.9 * 1.53 = 4.437 and MaxJumpSpeed 180 * 0.85 =
            // 153, and time capsules are turned off with a rate of 0.
            case GameMode.DontTouchGround:
                SetMode(GameMode.Hard);
                TimeCapsulesRate = 0;
                
                RandomLaserSeconds *= 1.6f;
                MinRandomLaserSeconds = 0.4f;
                
                RingObjectRate *= 0.7f;
                JumpTime *= 1.53f;
                MaxJumpSpeed *= 0.85f;
                
                BackgroundName = "DontTouchGroundBG";
                UniqueNodeLibrary = new Dictionary<UniqueNodeID, Vector2>()
                {
                    { UniqueNodeID.CircleRock, new Vector2(0, 6) },
                    { UniqueNodeID.HalfPyramid, new Vector2(1, 7) },
                    { UniqueNodeID.RectRock, new Vector2(-2, 2) },
                    { UniqueNodeID.RockWithTelephonePole, new Vector2(-2, 3) },
                    { UniqueNodeID.SideHouse2, new Vector2(-1, 9) },
                    { UniqueNodeID.Sidehouse, new Vector2(-2, 9) },
                    { UniqueNodeID.Stairs, new Vector2(3, 2) },
                    { UniqueNodeID.Thouse, new Vector2(3, 7) },
                    { UniqueNodeID.SRock, new Vector2(0, 5) }
                };
                
                break;
            
            // Starts from Doom and, unlike every other case, assigns no UniqueNodeLibrary, so
            // Doom's dictionary stays. RandomLaserSeconds becomes 2.66 * 0.9 = 2.394 and
            // BoulderRateModifier 1.0625 * 0.9 = 0.95625.
            case GameMode.OneNode:
                SetMode(GameMode.Doom);
                
                WobbleRotationvalue = 0;
                FallingTimeMod = 0.23f;
				FallingTimeMin = 1.36f;
				RotationSpeedMod = 0;
                
                BasePoolSpeed = 0;
                SqrLevels = 0;
                
                RandomLaserSeconds *= 0.9f;
                
                BoulderRateModifier *= 0.9f;
                
                MaxCameraDistance = 1000;
                
                // int.MaxValue is converted to float here, giving 2147483648.
                BaseNodeExplosionTimer = int.MaxValue;
                
                SideRayMinTime = float.MaxValue;
                SideRayMaxTime = float.MaxValue;
                
                BackgroundName = "MoonOfDeathBG";
                
                break;
            
            // Builds directly on Reset and is the only case that changes Grid.N.
            case GameMode.Zen:
                Grid.N = 500;
                StartGameSpeed = 3f;
                MaxGameSpeed = 3f*1.8f;
                TimeScale = 1;
                WobbleRotationvalue = 0;
                JumpTime *= 1.45f;
                // The cast truncates: 22 * 0.6 = 13.2, which becomes 13.
                TimeCapsulesRate = (int)(TimeCapsulesRate*0.6f);
                LaserEnemyBaseOccurance *= 1.13f;
                MaxAmountTimeCapsules *=2;
                MinAmountTimeCapsules *= 2;
                NodeMaxSize = 850;
                LaserEnemyRange *= 0.9f;
                DangerAreaBaseRate = 0;
                RandomLaserSeconds *= 1.1f;
                BoulderRateModifier *= 0.4f;
                SideRayMinTime = float.MaxValue;
                SideRayMaxTime = float.MaxValue;
                UseFastCameraZoom = true;
                
                BasePoolSpeed *= 0.55f;
                MaxCameraDistance = 1000;
                
                BackgroundName = "ZenBG";
                UniqueNodeLibrary = new Dictionary<UniqueNodeID, Vector2>()
                {
                    { UniqueNodeID.CircleRock, new Vector2(0, 6) },
                    { UniqueNodeID.HalfPyramid, new Vector2(1, 7) },
                    { UniqueNodeID.RectRock, new Vector2(-2, 2) },
                    { UniqueNodeID.RockWithTelephonePole, new Vector2(-2, 3) },
                    { UniqueNodeID.SideHouse2, new Vector2(-1, 9) },
                    { UniqueNodeID.Sidehouse, new Vector2(-2, 9) },
                    { UniqueNodeID.Stairs, new Vector2(3, 2) },
                    { UniqueNodeID.Thouse, new Vector2(3, 7) },
                    { UniqueNodeID.SRock, new Vector2(0, 5) }
                };
                break;
                
            // Starts from Medium. StartGameSpeed becomes 1.21, MaxGameSpeed 2.24 and BasePoolSpeed
            // 24.75. BoulderRateModifier becomes 0.9, because Medium keeps the baseline of 1.
            case GameMode.OnlyCapsules:
                SetMode(GameMode.Medium);
                
                BackgroundName = "TimeHackerBG";
                
                StartGameSpeed *= 1.1f;
                MaxGameSpeed *= 1.12f;
                
                TimeCapsulesRate = 71;
                MaxAmountTimeCapsules *= 2;
                MinAmountTimeCapsules *= 2;
                
                BoulderRateModifier *= 0.9f;
                
                BasePoolSpeed *= 0.55f;
                MaxCameraDistance = Mathf.FloorToInt(MaxCameraDistance * 0.9f);
                UniqueNodeLibrary = new Dictionary<UniqueNodeID, Vector2>()
                {
                    { UniqueNodeID.CircleRock, new Vector2(3, 1) },
                    { UniqueNodeID.HalfPyramid, new Vector2(2, 2) },
                    { UniqueNodeID.RectRock, new Vector2(-1, 2) },
                    { UniqueNodeID.RockWithTelephonePole, new Vector2(-2, 0) },
                    { UniqueNodeID.SideHouse2, new Vector2(-3, 1) },
                    { UniqueNodeID.Sidehouse, new Vector2(-1, 9) },
                    { UniqueNodeID.Stairs, new Vector2(2, 3) },
                    { UniqueNodeID.Thouse, new Vector2(1, 8) },
                    { UniqueNodeID.SRock, new Vector2(0, 5) }
                };
                break;
                
            // Starts from Medium and shares OnlyCapsules' background name and dictionary contents.
            // StartGameSpeed becomes 1.54, MaxGameSpeed 3, TimeCapsulesRate 44 and BasePoolSpeed
            // 39.15.
            case GameMode.Stress:
                SetMode(GameMode.Medium);
                
                BackgroundName = "TimeHackerBG";
                
                StartGameSpeed *= 1.4f;
                MaxGameSpeed *= 1.5f;
                
                TimeCapsulesRate *= 2;
                
                BoulderRateModifier *= 1.1f;
                
                BasePoolSpeed *= 0.87f;
                
                // Sets the explosion timer to 0, the only mode that does.
                BaseNodeExplosionTimer = 0;
                
                MaxCameraDistance = Mathf.FloorToInt(MaxCameraDistance * 0.9f);
                UniqueNodeLibrary = new Dictionary<UniqueNodeID, Vector2>()
                {
                    { UniqueNodeID.CircleRock, new Vector2(3, 1) },
                    { UniqueNodeID.HalfPyramid, new Vector2(2, 2) },
                    { UniqueNodeID.RectRock, new Vector2(-1, 2) },
                    { UniqueNodeID.RockWithTelephonePole, new Vector2(-2, 0) },
                    { UniqueNodeID.SideHouse2, new Vector2(-3, 1) },
                    { UniqueNodeID.Sidehouse, new Vector2(-1, 9) },
                    { UniqueNodeID.Stairs, new Vector2(2, 3) },
                    { UniqueNodeID.Thouse, new Vector2(1, 8) },
                    { UniqueNodeID.SRock, new Vector2(0, 5) }
                };
                break;
            
            
            // Starts from Nightmare. StartGameIntensity becomes 3.5, BaseMaxGameIntensity 17.1,
            // StartGameSpeed 1.6, MaxGameSpeed 2.48 and RandomLaserSeconds 1.792.
            case GameMode.SecretA:
                SetMode(GameMode.Nightmare);
            
                BackgroundName = "RainbowBG";
            
                BasePoolSpeed *= 0.8f;
                
                StartGameIntensity *= 1.75f;
                BaseMaxGameIntensity *= 1.8f;
            
                StartGameSpeed *= 0.8f;
                
                MinRandomLaserSeconds = 0.2f;
                RandomLaserSeconds *= 0.64f;
            
                // Multiplying by 0 gives the same result as assigning 0 for these finite inherited
                // values, and the same holds for the linked-node chances and BoulderRateModifier
                // below.
                RingObjectRate *= 0;
                
                MaximumLinkedNodeChance *= 0;
                MinimumLinkedNodeChance *= 0;
                
                MaxGameSpeed *= 0.8f;
                TimeToBaseMaxGameIntensity /= 2.5f;
                RandomLaserStartTime = 0.05f;
                LaserEnemyBaseOccurance *= 4.5f;
                BoulderRateModifier *= 0;
                
                // Nightmare keeps the baseline side-ray times, so these become 3 and 9.6.
                SideRayMinTime *= 0.3f;
                SideRayMaxTime *= 0.3f;
            
                SqrLevels = 4;
                UniqueNodeLibrary = new Dictionary<UniqueNodeID, Vector2>()
                {
                    { UniqueNodeID.CircleRock, new Vector2(3, 0) },
                    { UniqueNodeID.HalfPyramid, new Vector2(-2, 1) },
                    { UniqueNodeID.RectRock, new Vector2(2, 3) },
                    { UniqueNodeID.RockWithTelephonePole, new Vector2(2, 1) },
                    { UniqueNodeID.SideHouse2, new Vector2(3, 2) },
                    { UniqueNodeID.Sidehouse, new Vector2(-2, 4) },
                    { UniqueNodeID.Stairs, new Vector2(2, 2) },
                    { UniqueNodeID.Thouse, new Vector2(-3, 5) },
                    { UniqueNodeID.SRock, new Vector2(0, 1) }
                };
            
                break;
            
            // Starts from Hard. BasePoolSpeed becomes 38 * 0.75 = 28.5, and the node rotation
            // values are raised.
            case GameMode.SecretB:
                SetMode(GameMode.Hard);
            
                BasePoolSpeed *= 0.75f;
                WobbleRotationvalue = 42;
                FallingTimeMod = 0.23f;
				FallingTimeMin = 1.36f;
				RotationSpeedMod = 3.37f;
                BoulderRateModifier = 0.3f;
                
                BackgroundName = "WobbleBG";

                UniqueNodeLibrary = new Dictionary<UniqueNodeID, Vector2>()
                {
                    { UniqueNodeID.CircleRock, new Vector2(0, 6) },
                    { UniqueNodeID.HalfPyramid, new Vector2(1, 6) },
                    { UniqueNodeID.RectRock, new Vector2(-2, 5) },
                    { UniqueNodeID.RockWithTelephonePole, new Vector2(2, 3) },
                    { UniqueNodeID.SideHouse2, new Vector2(-1, 0) },
                    { UniqueNodeID.Sidehouse, new Vector2(-1, 3) },
                    { UniqueNodeID.Stairs, new Vector2(3, 2) },
                    { UniqueNodeID.Thouse, new Vector2(1, 1) },
                    { UniqueNodeID.SRock, new Vector2(0, 2) }
                };
            
                break;

        }
        
        // Nested SetMode calls briefly set this to their base mode. This outermost assignment runs
        // last and overwrites it with the mode that was asked for.
        CurrentMode = gameMode;
    }
}
