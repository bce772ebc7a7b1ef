/*
 * Defines the enumerations the wrapper exposes for image components, compression, file formats and
 * image status, inference boxes, transport interfaces, I/O lines, logic blocks, logging, power
 * over Ethernet, payload types, color filters and pixel formats. Every member carries an explicit
 * integer value, and the members are listed mostly from high to low and sometimes out of order, so
 * a member is identified by its value and not by its place in the list. In each enum that has a
 * NUM_ member, that member's value is one past the highest value of the other members. Only
 * InferenceBoundingBoxType and ManagedLoggingLevel give a single value more than one name.
 */
using System;
using System.Runtime.InteropServices;
using Spinnaker;

namespace SpinnakerNET
{
/// <summary>
/// C# gives a member written without a value the value of the member above it plus one. Because
/// these lists run downward, any new member must be given an explicit value. For example, a member
/// added without a value after Intensity = 0 would become 1 and silently duplicate Color.
/// </summary>
public enum ImageComponentSelectorEnums
{
    Range = 4, //ImageComponentSelectorEnums.Range;
    Color = 1, //ImageComponentSelectorEnums.Color;
    /// <summary>
    /// 8 is one past Scatter = 7 and equals the number of components 0 to 7. It can therefore serve
    /// as a loop bound, as in i &lt; 8, rather than as a component.
    /// </summary>
    NUM_IMAGECOMPONENTSELECTOR = 8, //ImageComponentSelectorEnums.NUM_IMAGECOMPONENTSELECTOR;
    Scatter = 7, //ImageComponentSelectorEnums.Scatter;
    Confidence = 6, //ImageComponentSelectorEnums.Confidence;
    Disparity = 5, //ImageComponentSelectorEnums.Disparity;
    Ultraviolet = 3, //ImageComponentSelectorEnums.Ultraviolet;
    Infrared = 2, //ImageComponentSelectorEnums.Infrared;
    Intensity = 0, //ImageComponentSelectorEnums.Intensity;
};

/// <summary>
/// Values start at Lossless = 0, so default(ImageCompressionJPEGFormatOptionEnums) is Lossless.
/// NUM_ is 4, one past Progressive = 3.
/// </summary>
public enum ImageCompressionJPEGFormatOptionEnums
{
    Lossless = 0, //ImageCompressionJPEGFormatOptionEnums.Lossless;
    NUM_IMAGECOMPRESSIONJPEGFORMATOPTION = 4, //ImageCompressionJPEGFormatOptionEnums.NUM_IMAGECOMPRESSIONJPEGFORMATOPTION;
    Progressive = 3, //ImageCompressionJPEGFormatOptionEnums.Progressive;
    BaselineOptimized = 2, //ImageCompressionJPEGFormatOptionEnums.BaselineOptimized;
    BaselineStandard = 1, //ImageCompressionJPEGFormatOptionEnums.BaselineStandard;
};

/// <summary>
/// Off is 0, so a field of this type that is never assigned reads as Off.
/// </summary>
public enum ImageCompressionModeEnums
{
    NUM_IMAGECOMPRESSIONMODE = 2, //ImageCompressionModeEnums.NUM_IMAGECOMPRESSIONMODE;
    Lossless = 1, //ImageCompressionModeEnums.Lossless;
    Off = 0, //ImageCompressionModeEnums.Off;
};

/// <summary>
/// FixBitrate is 0 and is therefore the default value; FixQuality is 1.
/// </summary>
public enum ImageCompressionRateOptionEnums
{
    NUM_IMAGECOMPRESSIONRATEOPTION = 2, //ImageCompressionRateOptionEnums.NUM_IMAGECOMPRESSIONRATEOPTION;
    FixQuality = 1, //ImageCompressionRateOptionEnums.FixQuality;
    FixBitrate = 0, //ImageCompressionRateOptionEnums.FixBitrate;
};

/// <summary>
/// This enum has no NUM_ member. The concrete formats run from Pgm = 0 to Raw = 7, so
/// default(ImageFileFormat) is Pgm, not FromFileExtension. Because FromFileExtension is -1, below
/// all of them, a test such as format &gt;= 0 separates the concrete formats from it.
/// </summary>
public enum ImageFileFormat
{
    Raw = 7,
    Png = 6,
    Tiff = 5,
    Jpeg2000 = 4,
    Jpeg = 3,
    Bmp = 2,
    Ppm = 1,
    Pgm = 0,
    FromFileExtension = -1,
};

/// <summary>
/// Zero means no error and is also default(ImageStatus). Every failure code is nonzero: 1 to 12, or
/// -1 for IMAGE_UNKNOWN_ERROR. So status != IMAGE_NO_ERROR catches all failures, whereas status
/// &gt; 0 would miss the unknown-error case.
/// </summary>
public enum ImageStatus
{
    /// <summary>
    /// IMAGE_NO_SYSTEM_RESOURCES = 12 is the highest code, and there is no NUM_ member after it.
    /// </summary>
    IMAGE_NO_SYSTEM_RESOURCES = 12, //ImageStatus.IMAGE_NO_SYSTEM_RESOURCES;
    IMAGE_CHUNK_DATA_INVALID = 11, //ImageStatus.IMAGE_CHUNK_DATA_INVALID;
    IMAGE_INFO_INCONSISTENT = 10, //ImageStatus.IMAGE_INFO_INCONSISTENT;
    IMAGE_DATA_INCOMPLETE = 9, //ImageStatus.IMAGE_DATA_INCOMPLETE;
    IMAGE_MISSING_TRAILER = 8, //ImageStatus.IMAGE_MISSING_TRAILER;
    IMAGE_MISSING_LEADER = 7, //ImageStatus.IMAGE_MISSING_LEADER;
    IMAGE_PACKETID_INCONSISTENT = 6, //ImageStatus.IMAGE_PACKETID_INCONSISTENT;
    IMAGE_TRAILER_BUFFER_SIZE_INCONSISTENT = 5, //ImageStatus.IMAGE_TRAILER_BUFFER_SIZE_INCONSISTENT;
    IMAGE_LEADER_BUFFER_SIZE_INCONSISTENT = 4, //ImageStatus.IMAGE_LEADER_BUFFER_SIZE_INCONSISTENT;
    IMAGE_MISSING_PACKETS = 3, //ImageStatus.IMAGE_MISSING_PACKETS;
    IMAGE_DATA_OVERFLOW = 2, //ImageStatus.IMAGE_DATA_OVERFLOW;
    IMAGE_CRC_CHECK_FAILED = 1, //ImageStatus.IMAGE_CRC_CHECK_FAILED;
    IMAGE_NO_ERROR = 0, //ImageStatus.IMAGE_NO_ERROR;
    IMAGE_UNKNOWN_ERROR = -1, //ImageStatus.IMAGE_UNKNOWN_ERROR;
};

public enum InferenceBoundingBoxType
{
    ROTATED_RECTANGLE = 2, //InferenceBoundingBoxType.ROTATED_RECTANGLE;
    CIRCLE = 1, //InferenceBoundingBoxType.CIRCLE;
    /// <summary>
    /// RECTANGLE and InferenceBoundingBoxType_Rectangle both equal 0, so they compare equal. Only
    /// one of them may appear as a case label in a switch, and ToString on 0 may return either
    /// name.
    /// </summary>
    RECTANGLE = 0, //InferenceBoundingBoxType.RECTANGLE;
    /// <summary>
    /// The name the GUI library reads a rectangle under.
    /// </summary>
    InferenceBoundingBoxType_Rectangle = RECTANGLE,
};

/// <summary>
/// GigEVision is 0 and is therefore the default. Custom = 5 is the highest interface type, and
/// NUMINTERFACETYPE = 6 follows it.
/// </summary>
public enum InterfaceTypeEnum
{
    NUMINTERFACETYPE = 6, //InterfaceType.NUMINTERFACETYPE;
    Custom = 5, //InterfaceType.Custom;
    USB3Vision = 4, //InterfaceType.USB3Vision;
    CoaXPress = 3, //InterfaceType.CoaXPress;
    CameraLinkHS = 2, //InterfaceType.CameraLinkHS;
    CameraLink = 1, //InterfaceType.CameraLink;
    GigEVision = 0, //InterfaceType.GigEVision;
};

/// <summary>
/// LUT1 = 0 is the only selector, so NUM_LUTSELECTOR is 1. Note that the value 0 is named LUT1.
/// </summary>
public enum LUTSelectorEnums
{
    NUM_LUTSELECTOR = 1, //LUTSelectorEnums.NUM_LUTSELECTOR;
    LUT1 = 0, //LUTSelectorEnums.LUT1;
};

/// <summary>
/// NoConnect is 0 and is the default. TriState = 1 is listed first, but the values still run 0 to 6
/// without gaps, ending before NUM_LINEFORMAT = 7.
/// </summary>
public enum LineFormatEnums
{
    TriState = 1, //LineFormatEnums.TriState;
    NUM_LINEFORMAT = 7, //LineFormatEnums.NUM_LINEFORMAT;
    OpenDrain = 6, //LineFormatEnums.OpenDrain;
    OptoCoupled = 5, //LineFormatEnums.OptoCoupled;
    RS422 = 4, //LineFormatEnums.RS422;
    LVDS = 3, //LineFormatEnums.LVDS;
    TTL = 2, //LineFormatEnums.TTL;
    NoConnect = 0, //LineFormatEnums.NoConnect;
};

/// <summary>
/// Deglitch is 0 and is the default; Debounce is 1.
/// </summary>
public enum LineInputFilterSelectorEnums
{
    NUM_LINEINPUTFILTERSELECTOR = 2, //LineInputFilterSelectorEnums.NUM_LINEINPUTFILTERSELECTOR;
    Debounce = 1, //LineInputFilterSelectorEnums.Debounce;
    Deglitch = 0, //LineInputFilterSelectorEnums.Deglitch;
};

/// <summary>
/// Input = 0 is the default and Output is 1, even though NUM_LINEMODE is listed between them.
/// </summary>
public enum LineModeEnums
{
    Input = 0, //LineModeEnums.Input;
    NUM_LINEMODE = 2, //LineModeEnums.NUM_LINEMODE;
    Output = 1, //LineModeEnums.Output;
};

/// <summary>
/// Line0 to Line3 take the values 0 to 3, matching the digit in each name. This differs from
/// LineSourceEnums, where Line0 is 1.
/// </summary>
public enum LineSelectorEnums
{
    Line3 = 3, //LineSelectorEnums.Line3;
    Line2 = 2, //LineSelectorEnums.Line2;
    Line1 = 1, //LineSelectorEnums.Line1;
    Line0 = 0, //LineSelectorEnums.Line0;
    NUM_LINESELECTOR = 4, //LineSelectorEnums.NUM_LINESELECTOR;
};

/// <summary>
/// Off takes 0, so the line values here are shifted by one, from Line0 = 1 to Line3 = 4. A plain
/// cast of LineSelectorEnums.Line2 (value 2) therefore gives LineSourceEnums.Line1, not
/// LineSourceEnums.Line2 (value 3).
/// </summary>
public enum LineSourceEnums
{
    SerialPort0 = 15, //LineSourceEnums.SerialPort0;
    FrameTriggerWait = 14, //LineSourceEnums.FrameTriggerWait;
    LogicBlock1 = 12, //LineSourceEnums.LogicBlock1;
    LogicBlock0 = 11, //LineSourceEnums.LogicBlock0;
    UserOutput3 = 8, //LineSourceEnums.UserOutput3;
    UserOutput2 = 7, //LineSourceEnums.UserOutput2;
    UserOutput1 = 6, //LineSourceEnums.UserOutput1;
    UserOutput0 = 5, //LineSourceEnums.UserOutput0;
    Line3 = 4, //LineSourceEnums.Line3;
    Line2 = 3, //LineSourceEnums.Line2;
    Line1 = 2, //LineSourceEnums.Line1;
    Line0 = 1, //LineSourceEnums.Line0;
    Off = 0, //LineSourceEnums.Off;
    /// <summary>
    /// Every value from 0 to 18 is used exactly once, even though the listing jumps around
    /// (Counter0Active = 9 and Counter1Active = 10 come last). That is why NUM_LINESOURCE is 19.
    /// </summary>
    NUM_LINESOURCE = 19, //LineSourceEnums.NUM_LINESOURCE;
    AnyPixel = 18, //LineSourceEnums.AnyPixel;
    AllPixel = 17, //LineSourceEnums.AllPixel;
    PPSSignal = 16, //LineSourceEnums.PPSSignal;
    ExposureActive = 13, //LineSourceEnums.ExposureActive;
    Counter1Active = 10, //LineSourceEnums.Counter1Active;
    Counter0Active = 9, //LineSourceEnums.Counter0Active;
};

/// <summary>
/// LevelLow = 0 is the default. The two level values (0 and 1) come before the three edge values (2
/// to 4).
/// </summary>
public enum LogicBlockLUTInputActivationEnums
{
    NUM_LOGICBLOCKLUTINPUTACTIVATION = 5, //LogicBlockLUTInputActivationEnums.NUM_LOGICBLOCKLUTINPUTACTIVATION;
    AnyEdge = 4, //LogicBlockLUTInputActivationEnums.AnyEdge;
    RisingEdge = 3, //LogicBlockLUTInputActivationEnums.RisingEdge;
    FallingEdge = 2, //LogicBlockLUTInputActivationEnums.FallingEdge;
    LevelHigh = 1, //LogicBlockLUTInputActivationEnums.LevelHigh;
    LevelLow = 0, //LogicBlockLUTInputActivationEnums.LevelLow;
};

/// <summary>
/// Input0 to Input3 equal 0 to 3, so an index i in the range 0 to 3 casts directly to the matching
/// selector.
/// </summary>
public enum LogicBlockLUTInputSelectorEnums
{
    NUM_LOGICBLOCKLUTINPUTSELECTOR = 4, //LogicBlockLUTInputSelectorEnums.NUM_LOGICBLOCKLUTINPUTSELECTOR;
    Input3 = 3, //LogicBlockLUTInputSelectorEnums.Input3;
    Input2 = 2, //LogicBlockLUTInputSelectorEnums.Input2;
    Input1 = 1, //LogicBlockLUTInputSelectorEnums.Input1;
    Input0 = 0, //LogicBlockLUTInputSelectorEnums.Input0;
};

/// <summary>
/// Zero takes 0, so, as in LineSourceEnums, Line0 to Line3 are 1 to 4 and UserOutput0 to
/// UserOutput3 are 5 to 8. From 9 upward the two enums diverge: 9 is Counter0Start here but
/// Counter0Active there, and LogicBlock0 is 13 here but 11 there. A cast between the two enums
/// above 8 therefore changes the meaning.
/// </summary>
public enum LogicBlockLUTInputSourceEnums
{
    NUM_LOGICBLOCKLUTINPUTSOURCE = 19, //LogicBlockLUTInputSourceEnums.NUM_LOGICBLOCKLUTINPUTSOURCE;
    AcquisitionActive = 18, //LogicBlockLUTInputSourceEnums.AcquisitionActive;
    FrameTriggerWait = 17, //LogicBlockLUTInputSourceEnums.FrameTriggerWait;
    ExposureEnd = 16, //LogicBlockLUTInputSourceEnums.ExposureEnd;
    ExposureStart = 15, //LogicBlockLUTInputSourceEnums.ExposureStart;
    LogicBlock1 = 14, //LogicBlockLUTInputSourceEnums.LogicBlock1;
    LogicBlock0 = 13, //LogicBlockLUTInputSourceEnums.LogicBlock0;
    Counter1End = 12, //LogicBlockLUTInputSourceEnums.Counter1End;
    Counter0End = 11, //LogicBlockLUTInputSourceEnums.Counter0End;
    Counter1Start = 10, //LogicBlockLUTInputSourceEnums.Counter1Start;
    Counter0Start = 9, //LogicBlockLUTInputSourceEnums.Counter0Start;
    UserOutput3 = 8, //LogicBlockLUTInputSourceEnums.UserOutput3;
    UserOutput2 = 7, //LogicBlockLUTInputSourceEnums.UserOutput2;
    UserOutput1 = 6, //LogicBlockLUTInputSourceEnums.UserOutput1;
    UserOutput0 = 5, //LogicBlockLUTInputSourceEnums.UserOutput0;
    Line3 = 4, //LogicBlockLUTInputSourceEnums.Line3;
    Line2 = 3, //LogicBlockLUTInputSourceEnums.Line2;
    Line1 = 2, //LogicBlockLUTInputSourceEnums.Line1;
    Line0 = 1, //LogicBlockLUTInputSourceEnums.Line0;
    Zero = 0, //LogicBlockLUTInputSourceEnums.Zero;
};

/// <summary>
/// Value = 0 is listed after Enable = 1, but Value is the default.
/// </summary>
public enum LogicBlockLUTSelectorEnums
{
    NUM_LOGICBLOCKLUTSELECTOR = 2, //LogicBlockLUTSelectorEnums.NUM_LOGICBLOCKLUTSELECTOR;
    Value = 0, //LogicBlockLUTSelectorEnums.Value;
    Enable = 1, //LogicBlockLUTSelectorEnums.Enable;
};

/// <summary>
/// LogicBlock0 = 0 and LogicBlock1 = 1 here. Members with the same names carry 11 and 12 in
/// LineSourceEnums and 13 and 14 in LogicBlockLUTInputSourceEnums, so these values cannot be cast
/// across those enums.
/// </summary>
public enum LogicBlockSelectorEnums
{
    NUM_LOGICBLOCKSELECTOR = 2, //LogicBlockSelectorEnums.NUM_LOGICBLOCKSELECTOR;
    LogicBlock1 = 1, //LogicBlockSelectorEnums.LogicBlock1;
    LogicBlock0 = 0, //LogicBlockSelectorEnums.LogicBlock0;
};

/// <summary>
/// This enum has no NUM_ member. NONE takes the highest value, 3, and GENTL is 0 and is therefore
/// the default.
/// </summary>
public enum ManagedLogType
{
    NONE = 3, //LogTypeEnums.NONE;
    SPINNAKERNET = 2, //LogTypeEnums.SPINNAKERNET;
    SPINNAKER = 1, //LogTypeEnums.SPINNAKER;
    GENTL = 0, //LogTypeEnums.GENTL;
};

/// <summary>
/// The levels step by 100, from LOG_LEVEL_FATAL = 0 up to LOG_LEVEL_NOTSET = 800, with
/// LOG_LEVEL_OFF at -1 below all of them. Every alias below reuses one of these ten values and adds
/// no new one. As a result, a comparison such as level &gt;= Info gives the same result whichever
/// name is used.
/// </summary>
public enum ManagedLoggingLevel
{
    LOG_LEVEL_NOTSET = 800, //LogLevelEnums.LOG_LEVEL_NOTSET;
    LOG_LEVEL_DEBUG = 700, //LogLevelEnums.LOG_LEVEL_DEBUG;
    LOG_LEVEL_INFO = 600, //LogLevelEnums.LOG_LEVEL_INFO;
    LOG_LEVEL_NOTICE = 500, //LogLevelEnums.LOG_LEVEL_NOTICE;
    LOG_LEVEL_WARN = 400, //LogLevelEnums.LOG_LEVEL_WARN;
    LOG_LEVEL_ERROR = 300, //LogLevelEnums.LOG_LEVEL_ERROR;
    LOG_LEVEL_CRIT = 200, //LogLevelEnums.LOG_LEVEL_CRIT;
    LOG_LEVEL_ALERT = 100, //LogLevelEnums.LOG_LEVEL_ALERT;
    LOG_LEVEL_FATAL = 0, //LogLevelEnums.LOG_LEVEL_FATAL;
    LOG_LEVEL_OFF = -1, //LogLevelEnums.LOG_LEVEL_OFF;
    /// <summary>
    /// The names the GUI library uses. All and Unknown stand for NOTSET; DEFAULT is the level the
    /// logger starts at.
    /// </summary>
    Off = LOG_LEVEL_OFF,
    Fatal = LOG_LEVEL_FATAL,
    Alert = LOG_LEVEL_ALERT,
    Critical = LOG_LEVEL_CRIT,
    Error = LOG_LEVEL_ERROR,
    Warn = LOG_LEVEL_WARN,
    Notice = LOG_LEVEL_NOTICE,
    Info = LOG_LEVEL_INFO,
    Debug = LOG_LEVEL_DEBUG,
    All = LOG_LEVEL_NOTSET,
    Unknown = LOG_LEVEL_NOTSET,
    /// <summary>
    /// DEFAULT shares 700 with LOG_LEVEL_DEBUG, Debug and LogLevelDebug. ToString on a level of 700
    /// may print any of those four names, and Enum.Parse accepts each of them.
    /// </summary>
    DEFAULT = LOG_LEVEL_DEBUG,
    /// <summary>
    /// The names the viewer uses.
    /// </summary>
    LogLevelOff = LOG_LEVEL_OFF,
    /// <summary>
    /// Because of these aliases, a switch over ManagedLoggingLevel can have only one case label per
    /// value. Writing both Debug and LogLevelDebug as cases causes a duplicate-case compile error.
    /// </summary>
    LogLevelFatal = LOG_LEVEL_FATAL,
    LogLevelAlert = LOG_LEVEL_ALERT,
    LogLevelCritical = LOG_LEVEL_CRIT,
    LogLevelError = LOG_LEVEL_ERROR,
    LogLevelWarn = LOG_LEVEL_WARN,
    LogLevelNotice = LOG_LEVEL_NOTICE,
    LogLevelInfo = LOG_LEVEL_INFO,
    LogLevelDebug = LOG_LEVEL_DEBUG,
    LogLevelNotSet = LOG_LEVEL_NOTSET,
};

/// <summary>
/// NotSupported = 0 is the default, so a value that is never assigned reads as NotSupported rather
/// than PowerOff.
/// </summary>
public enum POEStatusEnum
{
    NUMPOESTATUS = 3, //POEStatus.NUMPOESTATUS;
    PowerOn = 2, //POEStatus.PowerOn;
    PowerOff = 1, //POEStatus.PowerOff;
    NotSupported = 0, //POEStatus.NotSupported;
};

/// <summary>
/// This enum has no NUM_ member, and the IDs fall in two blocks, 0 to 10 and 1000 to 1006. A range
/// check must allow for the gap; for example, 500 lies between the blocks but is not a member.
/// </summary>
public enum PayloadTypeInfoIDs
{
    PAYLOAD_TYPE_CHUNK_DATA_LOSSY_COMPRESSED = 1006, //PayloadTypeInfoIDs.PAYLOAD_TYPE_CHUNK_DATA_LOSSY_COMPRESSED;
    PAYLOAD_TYPE_CHUNK_DATA_LOSSLESS_COMPRESSED = 1005, //PayloadTypeInfoIDs.PAYLOAD_TYPE_CHUNK_DATA_LOSSLESS_COMPRESSED;
    PAYLOAD_TYPE_JPEG_LOSSLESS_COMPRESSED = 1004, //PayloadTypeInfoIDs.PAYLOAD_TYPE_JPEG_LOSSLESS_COMPRESSED;
    PAYLOAD_TYPE_LOSSY_COMPRESSED = 1003, //PayloadTypeInfoIDs.PAYLOAD_TYPE_LOSSY_COMPRESSED;
    PAYLOAD_TYPE_LOSSLESS_COMPRESSED = 1002, //PayloadTypeInfoIDs.PAYLOAD_TYPE_LOSSLESS_COMPRESSED;
    PAYLOAD_TYPE_EXTENDED_CHUNK = 1001, //PayloadTypeInfoIDs.PAYLOAD_TYPE_EXTENDED_CHUNK;
    PAYLOAD_TYPE_CUSTOM_ID = 1000, //PayloadTypeInfoIDs.PAYLOAD_TYPE_CUSTOM_ID;
    PAYLOAD_TYPE_MULTI_PART = 10, //PayloadTypeInfoIDs.PAYLOAD_TYPE_MULTI_PART;
    PAYLOAD_TYPE_DEVICE_SPECIFIC = 9, //PayloadTypeInfoIDs.PAYLOAD_TYPE_DEVICE_SPECIFIC;
    PAYLOAD_TYPE_CHUNK_ONLY = 8, //PayloadTypeInfoIDs.PAYLOAD_TYPE_CHUNK_ONLY;
    PAYLOAD_TYPE_H264 = 7, //PayloadTypeInfoIDs.PAYLOAD_TYPE_H264;
    PAYLOAD_TYPE_JPEG2000 = 6, //PayloadTypeInfoIDs.PAYLOAD_TYPE_JPEG2000;
    PAYLOAD_TYPE_JPEG = 5, //PayloadTypeInfoIDs.PAYLOAD_TYPE_JPEG;
    PAYLOAD_TYPE_CHUNK_DATA = 4, //PayloadTypeInfoIDs.PAYLOAD_TYPE_CHUNK_DATA;
    PAYLOAD_TYPE_FILE = 3, //PayloadTypeInfoIDs.PAYLOAD_TYPE_FILE;
    PAYLOAD_TYPE_RAW_DATA = 2, //PayloadTypeInfoIDs.PAYLOAD_TYPE_RAW_DATA;
    PAYLOAD_TYPE_IMAGE = 1, //PayloadTypeInfoIDs.PAYLOAD_TYPE_IMAGE;
    PAYLOAD_TYPE_UNKNOWN = 0, //PayloadTypeInfoIDs.PAYLOAD_TYPE_UNKNOWN;
};

/// <summary>
/// None = 0 is the default. The four Bayer orders take 1 to 4, and NUM_PIXELCOLORFILTER is 5.
/// </summary>
public enum PixelColorFilterEnums
{
    NUM_PIXELCOLORFILTER = 5, //PixelColorFilterEnums.NUM_PIXELCOLORFILTER;
    BayerBG = 4, //PixelColorFilterEnums.BayerBG;
    BayerGR = 3, //PixelColorFilterEnums.BayerGR;
    BayerGB = 2, //PixelColorFilterEnums.BayerGB;
    BayerRG = 1, //PixelColorFilterEnums.BayerRG;
    None = 0, //PixelColorFilterEnums.None;
};

/// <summary>
/// The values cover every integer from 0 to 251 exactly once, with UNKNOWN_PIXELFORMAT at 251, so
/// NUM_PIXELFORMAT = 252 equals the number of distinct formats. The listing order does not follow
/// the values: R12 = 94 comes first, and YCbCr601_422_8_CbYCrY = 204 sits among the values 92 to
/// 109.
/// </summary>
public enum PixelFormatEnums
{
    R12 = 94, //PixelFormatEnums.R12;
    R10 = 93, //PixelFormatEnums.R10;
    R8 = 92, //PixelFormatEnums.R8;
    YCbCr601_422_8_CbYCrY = 204, //PixelFormatEnums.YCbCr601_422_8_CbYCrY;
    Coord3D_ABC12p_Planar = 109, //PixelFormatEnums.Coord3D_ABC12p_Planar;
    Coord3D_ABC12p = 108, //PixelFormatEnums.Coord3D_ABC12p;
    Coord3D_ABC10p_Planar = 107, //PixelFormatEnums.Coord3D_ABC10p_Planar;
    Coord3D_ABC10p = 106, //PixelFormatEnums.Coord3D_ABC10p;
    Coord3D_ABC8_Planar = 105, //PixelFormatEnums.Coord3D_ABC8_Planar;
    Coord3D_ABC8 = 104, //PixelFormatEnums.Coord3D_ABC8;
    B16 = 103, //PixelFormatEnums.B16;
    B12 = 102, //PixelFormatEnums.B12;
    B10 = 101, //PixelFormatEnums.B10;
    B8 = 100, //PixelFormatEnums.B8;
    G16 = 99, //PixelFormatEnums.G16;
    G12 = 98, //PixelFormatEnums.G12;
    G10 = 97, //PixelFormatEnums.G10;
    G8 = 96, //PixelFormatEnums.G8;
    R16 = 95, //PixelFormatEnums.R16;
    BGR565p = 91, //PixelFormatEnums.BGR565p;
    BGR16 = 90, //PixelFormatEnums.BGR16;
    BGR14 = 89, //PixelFormatEnums.BGR14;
    BGR12p = 88, //PixelFormatEnums.BGR12p;
    BGR12 = 87, //PixelFormatEnums.BGR12;
    BGR10p = 86, //PixelFormatEnums.BGR10p;
    BGR10 = 85, //PixelFormatEnums.BGR10;
    RGBa32f = 84, //PixelFormatEnums.RGBa32f;
    BGRa16 = 83, //PixelFormatEnums.BGRa16;
    BGRa14 = 82, //PixelFormatEnums.BGRa14;
    BGRa12p = 81, //PixelFormatEnums.BGRa12p;
    BGRa12 = 80, //PixelFormatEnums.BGRa12;
    BGRa10p = 79, //PixelFormatEnums.BGRa10p;
    BGRa10 = 78, //PixelFormatEnums.BGRa10;
    RGB565p = 77, //PixelFormatEnums.RGB565p;
    RGB16_Planar = 76, //PixelFormatEnums.RGB16_Planar;
    RGB32f = 75, //PixelFormatEnums.RGB32f;
    RGB16s = 74, //PixelFormatEnums.RGB16s;
    RGB16 = 73, //PixelFormatEnums.RGB16;
    RGB14 = 72, //PixelFormatEnums.RGB14;
    RGB12p = 71, //PixelFormatEnums.RGB12p;
    RGB12_Planar = 70, //PixelFormatEnums.RGB12_Planar;
    RGB12 = 69, //PixelFormatEnums.RGB12;
    RGB10p32 = 68, //PixelFormatEnums.RGB10p32;
    RGB10p = 67, //PixelFormatEnums.RGB10p;
    RGB10_Planar = 66, //PixelFormatEnums.RGB10_Planar;
    RGB10 = 65, //PixelFormatEnums.RGB10;
    RGB8_Planar = 64, //PixelFormatEnums.RGB8_Planar;
    RGB8 = 63, //PixelFormatEnums.RGB8;
    RGBa16 = 62, //PixelFormatEnums.RGBa16;
    RGBa14 = 61, //PixelFormatEnums.RGBa14;
    RGBa12p = 60, //PixelFormatEnums.RGBa12p;
    RGBa12 = 59, //PixelFormatEnums.RGBa12;
    RGBa10p = 58, //PixelFormatEnums.RGBa10p;
    RGBa10 = 57, //PixelFormatEnums.RGBa10;
    RGBa8 = 56, //PixelFormatEnums.RGBa8;
    BayerRG12 = 55, //PixelFormatEnums.BayerRG12;
    BayerRG10 = 54, //PixelFormatEnums.BayerRG10;
    BayerGR12 = 53, //PixelFormatEnums.BayerGR12;
    BayerGR10 = 52, //PixelFormatEnums.BayerGR10;
    BayerGB12 = 51, //PixelFormatEnums.BayerGB12;
    BayerGB10 = 50, //PixelFormatEnums.BayerGB10;
    BayerBG12 = 49, //PixelFormatEnums.BayerBG12;
    BayerBG10 = 48, //PixelFormatEnums.BayerBG10;
    Mono32f = 47, //PixelFormatEnums.Mono32f;
    Mono16s = 46, //PixelFormatEnums.Mono16s;
    Mono14 = 45, //PixelFormatEnums.Mono14;
    Mono12 = 44, //PixelFormatEnums.Mono12;
    Mono10 = 43, //PixelFormatEnums.Mono10;
    Mono8s = 42, //PixelFormatEnums.Mono8s;
    Mono4p = 41, //PixelFormatEnums.Mono4p;
    Mono2p = 40, //PixelFormatEnums.Mono2p;
    Mono1p = 39, //PixelFormatEnums.Mono1p;
    BayerBG10p = 38, //PixelFormatEnums.BayerBG10p;
    BayerGB10p = 37, //PixelFormatEnums.BayerGB10p;
    BayerRG10p = 36, //PixelFormatEnums.BayerRG10p;
    BayerGR10p = 35, //PixelFormatEnums.BayerGR10p;
    Mono10p = 34, //PixelFormatEnums.Mono10p;
    BayerBG10Packed = 33, //PixelFormatEnums.BayerBG10Packed;
    BayerGB10Packed = 32, //PixelFormatEnums.BayerGB10Packed;
    BayerRG10Packed = 31, //PixelFormatEnums.BayerRG10Packed;
    BayerGR10Packed = 30, //PixelFormatEnums.BayerGR10Packed;
    Mono10Packed = 29, //PixelFormatEnums.Mono10Packed;
    BGRa8 = 28, //PixelFormatEnums.BGRa8;
    BGR8 = 27, //PixelFormatEnums.BGR8;
    /// <summary>
    /// YCbCr411_8 (26), YCbCr422_8 (25) and YCbCr8 (24) are separate members from
    /// YCbCr411_8_CbYYCrYY (187), YCbCr422_8_CbYCrY (188) and YCbCr8_CbYCr (182). Because their
    /// values differ, the two sets never compare equal.
    /// </summary>
    YCbCr411_8 = 26, //PixelFormatEnums.YCbCr411_8_CbYYCrYY;
    YCbCr422_8 = 25, //PixelFormatEnums.YCbCr422_8_CbYCrY;
    YCbCr8 = 24, //PixelFormatEnums.YCbCr8_CbYCr;
    BayerBG12p = 23, //PixelFormatEnums.BayerBG12p;
    BayerGB12p = 22, //PixelFormatEnums.BayerGB12p;
    BayerRG12p = 21, //PixelFormatEnums.BayerRG12p;
    BayerGR12p = 20, //PixelFormatEnums.BayerGR12p;
    Mono12p = 19, //PixelFormatEnums.Mono12p;
    YUV444Packed = 18, //PixelFormatEnums.YUV444Packed;
    YUV422Packed = 17, //PixelFormatEnums.YUV422Packed;
    YUV411Packed = 16, //PixelFormatEnums.YUV411Packed;
    BayerBG12Packed = 15, //PixelFormatEnums.BayerBG12Packed;
    BayerGB12Packed = 14, //PixelFormatEnums.BayerGB12Packed;
    BayerRG12Packed = 13, //PixelFormatEnums.BayerRG12Packed;
    BayerGR12Packed = 12, //PixelFormatEnums.BayerGR12Packed;
    Mono12Packed = 11, //PixelFormatEnums.Mono12Packed;
    BayerBG16 = 10, //PixelFormatEnums.BayerBG16;
    BayerGB16 = 9, //PixelFormatEnums.BayerGB16;
    BayerRG16 = 8, //PixelFormatEnums.BayerRG16;
    BayerGR16 = 7, //PixelFormatEnums.BayerGR16;
    BayerBG8 = 6, //PixelFormatEnums.BayerBG8;
    BayerGB8 = 5, //PixelFormatEnums.BayerGB8;
    BayerRG8 = 4, //PixelFormatEnums.BayerRG8;
    BayerGR8 = 3, //PixelFormatEnums.BayerGR8;
    RGB8Packed = 2, //PixelFormatEnums.RGB8Packed;
    Mono16 = 1, //PixelFormatEnums.Mono16;
    /// <summary>
    /// Mono8 is 0, so default(PixelFormatEnums) and any field that is never assigned read as Mono8,
    /// not UNKNOWN_PIXELFORMAT.
    /// </summary>
    Mono8 = 0, //PixelFormatEnums.Mono8;
    NUM_PIXELFORMAT = 252, //PixelFormatEnums.NUM_PIXELFORMAT;
    UNKNOWN_PIXELFORMAT = 251, //PixelFormatEnums.UNKNOWN_PIXELFORMAT;
    B12_Jpeg = 250, //PixelFormatEnums.B12_Jpeg;
    GB12_Jpeg = 249, //PixelFormatEnums.GB12_Jpeg;
    GR12_Jpeg = 248, //PixelFormatEnums.GR12_Jpeg;
    R12_Jpeg = 247, //PixelFormatEnums.R12_Jpeg;
    Raw8 = 246, //PixelFormatEnums.Raw8;
    Raw16 = 245, //PixelFormatEnums.Raw16;
    JPEGColor8 = 244, //PixelFormatEnums.JPEGColor8;
    JPEGMono8 = 243, //PixelFormatEnums.JPEGMono8;
    LLCBayerRG8 = 242, //PixelFormatEnums.LLCBayerRG8;
    LLCMono8 = 241, //PixelFormatEnums.LLCMono8;
    BayerRGPolarized16 = 240, //PixelFormatEnums.BayerRGPolarized16;
    BayerRGPolarized12p = 239, //PixelFormatEnums.BayerRGPolarized12p;
    BayerRGPolarized10p = 238, //PixelFormatEnums.BayerRGPolarized10p;
    BayerRGPolarized8 = 237, //PixelFormatEnums.BayerRGPolarized8;
    Polarized16 = 236, //PixelFormatEnums.Polarized16;
    Polarized12p = 235, //PixelFormatEnums.Polarized12p;
    Polarized10p = 234, //PixelFormatEnums.Polarized10p;
    Polarized8 = 233, //PixelFormatEnums.Polarized8;
    YUV422_8_UYVY = 232, //PixelFormatEnums.YUV422_8_UYVY;
    YUV422_8 = 231, //PixelFormatEnums.YUV422_8;
    YUV411_8_UYYVYY = 230, //PixelFormatEnums.YUV411_8_UYYVYY;
    YUV8_UYV = 229, //PixelFormatEnums.YUV8_UYV;
    YCbCr709_422_12p_CbYCrY = 228, //PixelFormatEnums.YCbCr709_422_12p_CbYCrY;
    YCbCr709_422_12p = 227, //PixelFormatEnums.YCbCr709_422_12p;
    YCbCr709_422_12_CbYCrY = 226, //PixelFormatEnums.YCbCr709_422_12_CbYCrY;
    YCbCr709_422_12 = 225, //PixelFormatEnums.YCbCr709_422_12;
    YCbCr709_422_10p_CbYCrY = 224, //PixelFormatEnums.YCbCr709_422_10p_CbYCrY;
    YCbCr709_422_10p = 223, //PixelFormatEnums.YCbCr709_422_10p;
    YCbCr709_422_10_CbYCrY = 222, //PixelFormatEnums.YCbCr709_422_10_CbYCrY;
    YCbCr709_422_10 = 221, //PixelFormatEnums.YCbCr709_422_10;
    YCbCr709_422_8_CbYCrY = 220, //PixelFormatEnums.YCbCr709_422_8_CbYCrY;
    YCbCr709_422_8 = 219, //PixelFormatEnums.YCbCr709_422_8;
    YCbCr709_411_8_CbYYCrYY = 218, //PixelFormatEnums.YCbCr709_411_8_CbYYCrYY;
    YCbCr709_12p_CbYCr = 217, //PixelFormatEnums.YCbCr709_12p_CbYCr;
    YCbCr709_12_CbYCr = 216, //PixelFormatEnums.YCbCr709_12_CbYCr;
    YCbCr709_10p_CbYCr = 215, //PixelFormatEnums.YCbCr709_10p_CbYCr;
    YCbCr709_10_CbYCr = 214, //PixelFormatEnums.YCbCr709_10_CbYCr;
    YCbCr709_8_CbYCr = 213, //PixelFormatEnums.YCbCr709_8_CbYCr;
    YCbCr601_422_12p_CbYCrY = 212, //PixelFormatEnums.YCbCr601_422_12p_CbYCrY;
    YCbCr601_422_12p = 211, //PixelFormatEnums.YCbCr601_422_12p;
    YCbCr601_422_12_CbYCrY = 210, //PixelFormatEnums.YCbCr601_422_12_CbYCrY;
    YCbCr601_422_12 = 209, //PixelFormatEnums.YCbCr601_422_12;
    YCbCr601_422_10p_CbYCrY = 208, //PixelFormatEnums.YCbCr601_422_10p_CbYCrY;
    YCbCr601_422_10p = 207, //PixelFormatEnums.YCbCr601_422_10p;
    YCbCr601_422_10_CbYCrY = 206, //PixelFormatEnums.YCbCr601_422_10_CbYCrY;
    YCbCr601_422_10 = 205, //PixelFormatEnums.YCbCr601_422_10;
    YCbCr601_422_8 = 203, //PixelFormatEnums.YCbCr601_422_8;
    YCbCr601_411_8_CbYYCrYY = 202, //PixelFormatEnums.YCbCr601_411_8_CbYYCrYY;
    YCbCr601_12p_CbYCr = 201, //PixelFormatEnums.YCbCr601_12p_CbYCr;
    YCbCr601_12_CbYCr = 200, //PixelFormatEnums.YCbCr601_12_CbYCr;
    YCbCr601_10p_CbYCr = 199, //PixelFormatEnums.YCbCr601_10p_CbYCr;
    YCbCr601_10_CbYCr = 198, //PixelFormatEnums.YCbCr601_10_CbYCr;
    YCbCr601_8_CbYCr = 197, //PixelFormatEnums.YCbCr601_8_CbYCr;
    YCbCr422_12p_CbYCrY = 196, //PixelFormatEnums.YCbCr422_12p_CbYCrY;
    YCbCr422_12p = 195, //PixelFormatEnums.YCbCr422_12p;
    YCbCr422_12_CbYCrY = 194, //PixelFormatEnums.YCbCr422_12_CbYCrY;
    YCbCr422_12 = 193, //PixelFormatEnums.YCbCr422_12;
    YCbCr422_10p_CbYCrY = 192, //PixelFormatEnums.YCbCr422_10p_CbYCrY;
    YCbCr422_10p = 191, //PixelFormatEnums.YCbCr422_10p;
    YCbCr422_10_CbYCrY = 190, //PixelFormatEnums.YCbCr422_10_CbYCrY;
    YCbCr422_10 = 189, //PixelFormatEnums.YCbCr422_10;
    YCbCr422_8_CbYCrY = 188, //PixelFormatEnums.YCbCr422_8_CbYCrY;
    YCbCr411_8_CbYYCrYY = 187, //PixelFormatEnums.YCbCr411_8_CbYYCrYY;
    YCbCr12p_CbYCr = 186, //PixelFormatEnums.YCbCr12p_CbYCr;
    YCbCr12_CbYCr = 185, //PixelFormatEnums.YCbCr12_CbYCr;
    YCbCr10p_CbYCr = 184, //PixelFormatEnums.YCbCr10p_CbYCr;
    YCbCr10_CbYCr = 183, //PixelFormatEnums.YCbCr10_CbYCr;
    YCbCr8_CbYCr = 182, //PixelFormatEnums.YCbCr8_CbYCr;
    SCF1WRWG16 = 181, //PixelFormatEnums.SCF1WRWG16;
    SCF1WRWG14 = 180, //PixelFormatEnums.SCF1WRWG14;
    SCF1WRWG12p = 179, //PixelFormatEnums.SCF1WRWG12p;
    SCF1WRWG12 = 178, //PixelFormatEnums.SCF1WRWG12;
    SCF1WRWG10p = 177, //PixelFormatEnums.SCF1WRWG10p;
    SCF1WRWG10 = 176, //PixelFormatEnums.SCF1WRWG10;
    SCF1WRWG8 = 175, //PixelFormatEnums.SCF1WRWG8;
    SCF1WGWR16 = 174, //PixelFormatEnums.SCF1WGWR16;
    SCF1WGWR14 = 173, //PixelFormatEnums.SCF1WGWR14;
    SCF1WGWR12p = 172, //PixelFormatEnums.SCF1WGWR12p;
    SCF1WGWR12 = 171, //PixelFormatEnums.SCF1WGWR12;
    SCF1WGWR10p = 170, //PixelFormatEnums.SCF1WGWR10p;
    SCF1WGWR10 = 169, //PixelFormatEnums.SCF1WGWR10;
    SCF1WGWR8 = 168, //PixelFormatEnums.SCF1WGWR8;
    SCF1WGWB16 = 167, //PixelFormatEnums.SCF1WGWB16;
    SCF1WGWB14 = 166, //PixelFormatEnums.SCF1WGWB14;
    SCF1WGWB12p = 165, //PixelFormatEnums.SCF1WGWB12p;
    SCF1WGWB12 = 164, //PixelFormatEnums.SCF1WGWB12;
    SCF1WGWB10p = 163, //PixelFormatEnums.SCF1WGWB10p;
    SCF1WGWB10 = 162, //PixelFormatEnums.SCF1WGWB10;
    SCF1WGWB8 = 161, //PixelFormatEnums.SCF1WGWB8;
    SCF1WBWG16 = 160, //PixelFormatEnums.SCF1WBWG16;
    SCF1WBWG14 = 159, //PixelFormatEnums.SCF1WBWG14;
    SCF1WBWG12p = 158, //PixelFormatEnums.SCF1WBWG12p;
    SCF1WBWG12 = 157, //PixelFormatEnums.SCF1WBWG12;
    SCF1WBWG10p = 156, //PixelFormatEnums.SCF1WBWG10p;
    SCF1WBWG10 = 155, //PixelFormatEnums.SCF1WBWG10;
    SCF1WBWG8 = 154, //PixelFormatEnums.SCF1WBWG8;
    BiColorRGBG12p = 153, //PixelFormatEnums.BiColorRGBG12p;
    BiColorRGBG12 = 152, //PixelFormatEnums.BiColorRGBG12;
    BiColorRGBG10p = 151, //PixelFormatEnums.BiColorRGBG10p;
    BiColorRGBG10 = 150, //PixelFormatEnums.BiColorRGBG10;
    BiColorRGBG8 = 149, //PixelFormatEnums.BiColorRGBG8;
    BiColorBGRG12p = 148, //PixelFormatEnums.BiColorBGRG12p;
    BiColorBGRG12 = 147, //PixelFormatEnums.BiColorBGRG12;
    BiColorBGRG10p = 146, //PixelFormatEnums.BiColorBGRG10p;
    BiColorBGRG10 = 145, //PixelFormatEnums.BiColorBGRG10;
    BiColorBGRG8 = 144, //PixelFormatEnums.BiColorBGRG8;
    Confidence32f = 143, //PixelFormatEnums.Confidence32f;
    Confidence16 = 142, //PixelFormatEnums.Confidence16;
    Confidence8 = 141, //PixelFormatEnums.Confidence8;
    Confidence1p = 140, //PixelFormatEnums.Confidence1p;
    Confidence1 = 139, //PixelFormatEnums.Confidence1;
    Coord3D_C32f = 138, //PixelFormatEnums.Coord3D_C32f;
    Coord3D_C16 = 137, //PixelFormatEnums.Coord3D_C16;
    Coord3D_C12p = 136, //PixelFormatEnums.Coord3D_C12p;
    Coord3D_C10p = 135, //PixelFormatEnums.Coord3D_C10p;
    Coord3D_C8 = 134, //PixelFormatEnums.Coord3D_C8;
    Coord3D_B32f = 133, //PixelFormatEnums.Coord3D_B32f;
    Coord3D_B16 = 132, //PixelFormatEnums.Coord3D_B16;
    Coord3D_B12p = 131, //PixelFormatEnums.Coord3D_B12p;
    Coord3D_B10p = 130, //PixelFormatEnums.Coord3D_B10p;
    Coord3D_B8 = 129, //PixelFormatEnums.Coord3D_B8;
    Coord3D_A32f = 128, //PixelFormatEnums.Coord3D_A32f;
    Coord3D_A16 = 127, //PixelFormatEnums.Coord3D_A16;
    Coord3D_A12p = 126, //PixelFormatEnums.Coord3D_A12p;
    Coord3D_A10p = 125, //PixelFormatEnums.Coord3D_A10p;
    Coord3D_A8 = 124, //PixelFormatEnums.Coord3D_A8;
    Coord3D_AC32f_Planar = 123, //PixelFormatEnums.Coord3D_AC32f_Planar;
    Coord3D_AC32f = 122, //PixelFormatEnums.Coord3D_AC32f;
    Coord3D_AC16_Planar = 121, //PixelFormatEnums.Coord3D_AC16_Planar;
    Coord3D_AC16 = 120, //PixelFormatEnums.Coord3D_AC16;
    Coord3D_AC12p_Planar = 119, //PixelFormatEnums.Coord3D_AC12p_Planar;
    Coord3D_AC12p = 118, //PixelFormatEnums.Coord3D_AC12p;
    Coord3D_AC10p_Planar = 117, //PixelFormatEnums.Coord3D_AC10p_Planar;
    Coord3D_AC10p = 116, //PixelFormatEnums.Coord3D_AC10p;
    Coord3D_AC8_Planar = 115, //PixelFormatEnums.Coord3D_AC8_Planar;
    Coord3D_AC8 = 114, //PixelFormatEnums.Coord3D_AC8;
    Coord3D_ABC32f_Planar = 113, //PixelFormatEnums.Coord3D_ABC32f_Planar;
    Coord3D_ABC32f = 112, //PixelFormatEnums.Coord3D_ABC32f;
    Coord3D_ABC16_Planar = 111, //PixelFormatEnums.Coord3D_ABC16_Planar;
    Coord3D_ABC16 = 110, //PixelFormatEnums.Coord3D_ABC16;
};
}
