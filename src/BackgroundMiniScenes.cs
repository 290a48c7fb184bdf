using System.Collections.Generic;

/// <summary>
/// The small scenes shown behind some views, and the kind of scene shown.
/// </summary>
internal static class BackgroundMiniScenes
{
    public static List<GameStateEnum> GameStatesWithMiniScenes = new List<GameStateEnum>();

    public static LocationTypeEnum SceneType;
}
