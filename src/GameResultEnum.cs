/// <summary>
/// Result of a match for one side, sent with "Game_Result".
/// </summary>
public enum GameResultEnum
{
    WIN
}
