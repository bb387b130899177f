/// <summary>
/// Declares plain enumerations for a cube game: face expressions, cube and player states, cube and
/// floor types, named colors, menu modes, mission outcomes and surface directions.
/// </summary>
public enum CubeFaceStates {
    OpenEye,
    CloseEye,
    Blink,
}

public enum CubeStates {
    IDLE,
    MOVE,
    FALL,
    STATIC,
}

public enum CubeType {
    NORMAL,
    STICKY,
}

/// <summary>
/// Members take implicit values from zero in declaration order, so inserting or reordering one
/// shifts the integer of every later member.
/// </summary>
public enum DefinedColor {
    White,
    Background,
    FloorBase,
    LuckyYellow,
    Canary,
    Hardprorovsocu,
    LightGreen,
    Orange,
    LightBlue,
    ThinBlue,
    LipPurple,
    SmartPurple,
    SeaPool,
    Pink,
    LightSalmonPink,
    DarkSienna,
    SpaceCadet,
    Morning,
    SkateLink,
    PoisonFace,
}

public enum FloorType {
    NORMAL,
    STICKY,
    PUDDLE,
    PUDDLE_HOLE,
    SLIP,
    SAMECOLOR,
    NEEDLE_ON,
    NEEDLE_OFF,
    SWITCH_NEEDLE,
    RIM,
}

public enum MenuMode {
    Setting,
    Language,
    Credit,
}

/// <summary>
/// After PLAYING and CLEAR, each member is a GAMEOVER variant naming a cause.
/// </summary>
public enum MissionStates {
    PLAYING,
    CLEAR,
    GAMEOVER_STACK,
    GAMEOVER_NOMOVE,
    GAMEOVER_POISON,
    GAMEOVER_HOLE,
    GAMEOVER_PUDDLEHOLE,
    GAMEOVER_NEEDLE,
}

public enum PlayerStates {
    FALL_INTRO,
    IDLE,
    ROTATE,
    ROTATE_FOR_SLIP,
    SLIP,
    JUMP,
    FALL,
    DEAD,
    PAUSE,
}

public enum SurfaceDirection {
    UP,
    DOWN,
    LEFT,
    RIGHT,
    FRONT,
    BACK,
}
