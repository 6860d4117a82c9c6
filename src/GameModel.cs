/// <summary>
/// Level mode is set as Normal and read as Adventure: they are one mode.
/// </summary>
public enum GameModel
{
    Normal,
    Exercise,
    Adventure = Normal
}
