/// <summary>
/// The scene a profile was saved in; its integer value is the save's scene digit, so the order must stay.
/// </summary>
public enum SceneCode { OPEN_WORLD, DESK, SCENE_DIANE, SCENE_TWINS, SCENE_FRANCOIS };
