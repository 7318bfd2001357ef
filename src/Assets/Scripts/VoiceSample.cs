/// <summary>
/// Names the voice samples by game event; the explicit int values keep each member's serialized
/// number fixed.
/// </summary>
[System.Serializable]
public enum VoiceSample : int {
    Win = 0,
    Hurt = 1,
    Lose = 2,
    Jump = 3,
    Falling = 4,
    Imbalanced = 5,
}
