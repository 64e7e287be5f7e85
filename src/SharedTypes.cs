/*
 * Declares shared enums, generic callback delegates, interfaces and one record struct, none of
 * which carries logic of its own. They fix the member names, the integer values behind each enum
 * and the signatures that callbacks must match.
 */
using System;
using UnityEngine;

/// <summary>
/// Members start at 1, so default(CaptureMode), which is 0, matches no named member.
/// </summary>
internal enum CaptureMode
{
    Capture = 1,
    LoopbackCapture = 2,
}

public enum ActorType
{
    PC,
    Projector,
    Player,
}

public enum ProjectorMessageType
{
    Power,
    PowerCheck,
    Input,
    Lamp,
}

public delegate void VoidAction();
/// <summary>
/// Generic counterparts of VoidAction for one to four arguments. Any void method whose parameter
/// types match can be assigned.
/// </summary>
public delegate void SingleArgAction<T1>(T1 arg1);
public delegate void PairArgAction<T1, T2>(T1 arg1, T2 arg2);
public delegate void TripleArgAction<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);
public delegate void QuadArgAction<T1, T2, T3, T4>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);

public enum GameEventType
{
    /// <summary>
    /// As with CaptureMode, numbering starts at 1, so the default value 0 names no event.
    /// </summary>
    eGameEvent_ErrorStr = 1,
    eGameEvent_ConnectServerFail = 2,
    eGameEvent_ConnectServerSuccess = 3,
    eGameEvent_SendData = 4,
}

public delegate void BoolCallback(bool value);
/// <summary>
/// Receives a cell view from the EnhancedScroller library.
/// </summary>
public delegate void CellViewCallback(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellView);

public enum PlayerStatus
{
    /// <summary>
    /// None is listed first, so it is the value 0 that an unset field of this type holds.
    /// </summary>
    None,
    Ready,
    Play,
    Pause,
    Stop,
    End,
}

public enum MediaType
{
    Media_2D,
    Media_VIDEO,
    Media_3D,
}

public enum QualityLevel
{
    Quality_Low,
    Quality_Middle,
    Quality_High,
    Quality_MAx,
}

public enum ConnectionState
{
    Connecting,
    Connected,
    Disconnected,
}

public enum ServerStartMode
{
    DontConnect,
    Awake,
    Start,
}

public enum TransferState
{
    Start,
    Stop,
    Sending,
    Waiting,
}

public enum ListenerState
{
    Listening,
    Connected,
    Disconnected,
}

public enum ListenerStartMode
{
    DontListen,
    Awake,
    Start,
}

public enum SocketEvent
{
    None,
    Connected,
    Disconnected,
    ConnectionRefused,
    DataReceived,
}

public enum MessageFormat
{
    Binary,
    Text,
}

public enum PowerAction
{
    Reboot,
    Poweroff,
    AutoStart,
}

/// <summary>
/// Values are implicit by order. The sixteen S2C members are 0 to 15, so C2S_Regist is 16 and
/// C2S_Ping is 23, and inserting or reordering members shifts every later number.
/// </summary>
public enum PacketCommand
{
    S2C_ReqRegist,
    S2C_MovieSync,
    S2C_PlayReady,
    S2C_Play,
    S2C_Stop,
    S2C_Pause,
    S2C_SyncInfo,
    S2C_ReqPlaySync,
    S2C_ServerPlaySync,
    S2C_ServerPauseSync,
    S2C_PlayerFunc,
    S2C_ScheduleStart,
    S2C_ScheduleEnd,
    S2C_ScheduleInfo,
    S2C_FileTransInfo,
    S2C_FileDownStart,
    C2S_Regist,
    C2S_MovieSync,
    C2S_PlayStatus,
    C2S_PlayEnd,
    C2S_PlayReady,
    C2S_FileDownReady,
    C2S_FileDownEnd,
    C2S_Ping,
}

public enum ProjectorCommandType
{
    PowerON,
    PowerOFF,
    PowerCHECK,
    Lamp,
}

public enum ScheduleRepeatType
{
    everyWeekDay,
    everyMonthDay,
    everyYearMonthDay,
    lastWeekDay,
    SpecificYearMonthDay,
    everyDay,
}

/// <summary>
/// Mon is 0 and Sun is 6, unlike System.DayOfWeek where Sunday is 0, so a direct cast between the
/// two shifts each day.
/// </summary>
public enum WeekDay
{
    Mon,
    Tue,
    Wed,
    Thu,
    Fri,
    Sat,
    Sun,
}

public enum MenuState
{
    Operatioin,
    ScheduleSetting,
    GroupControl,
    ProjectorControl,
    PcControl,
    Setting,
    None,
}

public enum ResponseStatus
{
    Ok,
    PowerOff,
    PowerOn,
    Cooling,
    WarmUp,
    Err1,
    Err2,
    Err3,
    Err4,
    AuthFailed,
    Offline,
    Timeout,
    ProtocolError,
}

public enum WriteMode
{
    Safe,
    Overwrite,
}

/// <summary>
/// Read-only view of the owning component, the active state map and whether a transition is under
/// way.
/// </summary>
public interface IStateMachine
{
    MonoBehaviour Component { get; }
    StateMap CurrentStateMap { get; }
    bool IsInTransition { get; }
}

public enum PluralForm
{
    Zero,
    One,
    Two,
    Few,
    Many,
    Plural,
}

/// <summary>
/// Its strings and arrays are references, so copying the struct shares the same arrays, and a
/// default value has every field null.
/// </summary>
public struct TermRecord
{
    public string Term;
    public string Text;
    public string Description;
    public string[] Translations;
    public string[] Flags;
    public string[] Variants;
}

public enum ResourceLoadFlags
{
    /// <summary>
    /// Each value is a separate bit (1, 2, 4), so they can be combined with bitwise OR even though
    /// the enum has no Flags attribute.
    /// </summary>
    DISABLED = 1,
    KEEP_LOADED = 2,
    NOT_LOADED = 4,
}

public interface ISourceDataHolder
{
    I2.Loc.LanguageSourceData SourceData { get; set; }
}

public enum ImportMode
{
    None,
    Replace,
    Merge,
    AddNewTerms,
}

public enum AssetType
{
    Text,
    Font,
    Texture,
    AudioClip,
    GameObject,
    Sprite,
    Material,
    Child,
    Mesh,
    TextMeshPFont,
    Object,
}

/// <summary>
/// Stored in one byte, and as with CaptureMode, 0 names no member.
/// </summary>
public enum TranslationState : byte
{
    Normal = 1,
    AutoTranslated = 2,
}

public interface ITranslator
{
    string Translate(string text);
}

public interface IResourceLoader
{
    /// <summary>
    /// Takes a path and a System.Type and returns the loaded object as a UnityEngine.Object.
    /// </summary>
    UnityEngine.Object LoadResource(string path, Type type);
}
