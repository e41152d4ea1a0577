using System;

/// The robot's view of the game state: it moves only in Play mode.
[Serializable]
public class GameModel {

	public enum GameMode {
		Play,
		Pause,
	}

	public GameMode mode;
}
