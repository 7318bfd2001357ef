/// <summary>
/// Names the menu screens; the explicit int values keep each member's serialized number fixed even
/// if members are reordered.
/// </summary>
[System.Serializable]
public enum MenuState : int {
    MainMenu = 0,
    SinglePlayerMap = 1,
    Settings = 2,
    Credits = 3,
    CharacterSelect = 4,
    LevelDetails = 5,
    HelpScreen = 6,
}
