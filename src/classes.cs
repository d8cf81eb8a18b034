/*
 * Declares serializable enums, each member given an explicit integer value so stored or serialized
 * numbers keep mapping to the same member.
 */
using System;

[Serializable]
public enum DurationType
{
    LimitTime = 0,
    LimitSpawns = 1
}

[Serializable]
public enum mindState
{
    Calm = 0,
    Stressed = 1,
    Transitory = 2
}

[Serializable]
public enum MovementTransferOnJump
{
    None = 0,
    InitTransfer = 1,
    PermaTransfer = 2,
    PermaLocked = 3
}

[Serializable]
public enum resetOnLeaveType
{
    FullReset = 0,
    UseToStartReset = 1,
    None = 2
}

[Serializable]
public enum ButtonType
{
    ContinueGame = 0,
    NewGame = 1,
    MenuSwapper = 2,
    GameExit = 3,
    Undefined = 4
}

[Serializable]
public enum pageType
{
    GameMain = 0,
    GameSound = 1,
    GameGraphics = 2,
    GameGameplay = 3,
    GameStats = 4,
    Undefined = 5
}

[Serializable]
public enum PlayAtEnum
{
    AttachedPlayer = 0,
    Vector3Pos = 1,
    Spot = 2
}

[Serializable]
public enum behaviourType
{
    searcherBehaviour = 0,
    stationaryBehaviour = 1,
    stationaryTillFirstTargetBehaviour = 2,
    autoFollowBehaviour = 3,
    checkPointsBehaviour = 4,
    searcherTillFirstTargetBehaviour = 5,
    /// <summary>
    /// Unlike specialAttackList, this enum puts Undefined last, so its value is 6 rather than 0.
    /// </summary>
    Undefined = 6
}

[Serializable]
public enum specialAttackList
{
    /// <summary>
    /// Undefined is 0 here, so a default-initialized field of this type reads as Undefined.
    /// </summary>
    Undefined = 0,
    charge = 1
}
