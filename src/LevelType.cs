/// <summary>
/// Game modes: Strategy counts moves; Arcade and Time run the clock.
/// </summary>
public enum LevelType
{
    Arcade,
    Strategy,
    Time
}
