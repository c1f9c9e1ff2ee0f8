/// <summary>
/// Game modes
/// </summary>
public enum GameMode {
	None = -1,
	Easy = 0,
	Medium = 1,
	Hard = 2,
	/// <summary>
	/// Values continue from Hard, so Nightmare is 3 and Stress is 16; inserting a member renumbers
	/// every later one.
	/// </summary>
	Nightmare,
	FeverDream,
	BoulderCade,
	NoFlip,
	LeapOfFaith,
	Labyrinth,
	NoMistakes,
	ManyJumps,
	DontTouchGround,
	Doom,
	OneNode,
	Zen,
	OnlyCapsules,
	Stress,
	/// <summary>
	/// Secret modes restart at 100, so SecretB is 101 and SecretC is 102.
	/// </summary>
	SecretA = 100,
	SecretB,
	SecretC,
	Tutorial = 1000
};

/// <summary>
/// when to start seeing the text in a game mode
/// </summary>
public enum InputWaitingMode {
	None = 0,
	TimingDown,
	WaitingForBoost,
	WaitingForSeveralBoost,
	WaitingForFlip
};

public enum NotificationID {
	Refill = 1
};

/// <summary>
/// all IAP products go here
/// </summary>
public enum BRAVAFENProduct {
	// GAME MODES
	GM_NIGHTMARE = 1, GM_DOOM, GM_FEVERDREAM, GM_BOULDERCADE, GM_NOFLIP, GM_LEAPOFFAITH, GM_LABYRINTH, GM_NOMISTAKES,
	GM_MANYJUMPS, GM_ONENODE, GM_ZEN,

	// STARS
	R_ONE = 101, R_TWO, R_THREE,
	S_ONE = 201, S_TWO, S_THREE,

	// EXTRAS
	EXTRA_NOADS = 301,
	ALL_GAME_MODES = 1001


};

/// <summary>
/// paragon perks; perk i unlocks at paragon level i
/// </summary>
public enum ParagonPerk {
	None = 0,
	CapsuleBonus,
	FallSpeed,
	ExplosionDelay,
	ChangeDirSpeed,
	JumpAngle,
	BoostTime,
	GameSpeed,
	RunSpeed
};

/// <summary>
/// causes of death; each name is kept as "death_" + name
/// </summary>
public enum DeathAchievements {
	Pool,
	Boulder,
	NodeRing,
	DeathArea,
	TouchedGround,
	Explosion,
	Electricity,
	LaserEnemy,
	RandomLaser,
	SideRay
};

/// <summary>
/// unique nodes; loops skip the first and the last name
/// </summary>
public enum UniqueNodeID {
	None = 0,
	CircleRock,
	HalfPyramid,
	RectRock,
	RockWithTelephonePole,
	SideHouse2,
	Sidehouse,
	Stairs,
	Thouse,
	SRock,
	Count
};

public enum MenuState {
	Intro,
	ModeSelect,
	Settings,
	Apparel,
	Credits
};

public enum NewHighscoreType {
	None = 0,
	NoHighscore = None,
	DailyHighscore,
	CurrentVersionHighscore,
	AlltimeHighscore
};

public enum SquareLinkType {
	None = 0,
	Down,
	Up,
	Left,
	Right
};

public enum TutorialState {
	Jump,
	JumpLong,
	JumpSeveralTimes,
	Flip,
	FlipAirborn,
	CollectCapsuleA,
	CollectCapsuleB,
	End
};
