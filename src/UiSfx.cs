// The menu sounds SoundManager plays.
public enum UiSfx
{
	UiSelectableHover,
	ButtonPlay,
	ButtonSettings,
	ButtonBuyBackgroundTapped,
	ButtonTut,
	ButtonQuit,
	ButtonMoviePressed,
}
