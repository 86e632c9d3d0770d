/// <summary>
/// What a tutorial step is about; kept on each step for the inspector.
/// </summary>
public enum TOPICS {
	IN_GAME,
	STORE
}

/// <summary>
/// Where the tutorial arrow points; TutorialController turns it into a Z rotation.
/// </summary>
public enum ARROW_DIRECTION {
	UP,
	LEFT,
	DOWN,
	RIGHT
}

/// <summary>
/// The text box's vertical place, used as an index into TutorialController's offsets {0, 0.3, -0.3}.
/// </summary>
public enum TUTORIAL_TEXTBOX_POS {
	MIDDLE,
	UP,
	DOWN
}
