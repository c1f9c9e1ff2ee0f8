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
