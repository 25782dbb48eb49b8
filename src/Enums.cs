/// <summary>
/// Plain enums name the game's choices: mode, difficulty, batting hand, overs, run result, sound,
/// delivery length, pace, bowler type, side and spin. None sets explicit values, so each member
/// counts up from 0.
/// </summary>
public enum GameMode { QuickMatch, PracticeMatch }

public enum GameDifficulty { Easy, Medium, Hard }

public enum BattingStyle { RightHanded, LeftHanded }

public enum Over { Five, Ten, Fifteen }

public enum RunEnum { Single, Double, Triple, Four, Six }

public enum SFXEnum { Hit, Out, Crowd }

/// <summary>
/// spinners never get the last two
/// </summary>
public enum BowlingLength { FullLength, GoodLength, ShortLength, Yorker }

public enum BowlPace { fast, medium, slow }

public enum BowlerType { PaceBowler, SpinBowler }

public enum BowlingSide { Left, Right }

public enum Spinner { WristSpin, FingerSpin }
