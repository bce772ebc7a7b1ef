/*
 * Integer-valued enumerations and one fixed-size interop struct, naming camera settings, statuses,
 * selectors, image-processing choices and return codes. Every enum member has an explicit value,
 * so the numbers stay the same whatever the declaration order. Most enums end with a NUM_ or NUM
 * member equal to the count of real members before it, so those values run densely from 0 to that
 * count minus one. ColorProcessingAlgorithm, Error and HeatmapColor have no such count member.
 * Several enums reuse member names with different numbers, so converting between them must go by
 * name rather than by integer cast.
 */
using System;
using System.Runtime.InteropServices;

namespace SpinnakerNET
{
    /// <summary>
    /// DEFAULT is 0, so default(ColorProcessingAlgorithm) and an unassigned field of this type both
    /// read as DEFAULT. With no count member, 10 is the highest named value.
    /// </summary>
    public enum ColorProcessingAlgorithm
    {
        WEIGHTED_DIRECTIONAL_FILTER = 10,
        RIGOROUS = 9,
        DIRECTIONAL_FILTER = 8,
        IPP = 7,
        HQ_LINEAR = 6,
        EDGE_SENSING = 5,
        BILINEAR = 4,
        NEAREST_NEIGHBOR_AVG = 3,
        NEAREST_NEIGHBOR = 2,
        NO_COLOR_PROCESSING = 1,
        DEFAULT = 0,
    }

    public enum ColorTransformationSelectorEnums
    {
        /// <summary>
        /// The count member equals the number of real members, here 2, and names no transformation.
        /// Enum.GetValues returns it along with the others, so a loop over the values must skip it.
        /// The same holds for every NUM_ or NUM member below.
        /// </summary>
        NUM_COLORTRANSFORMATIONSELECTOR = 2,
        RGBtoYUV = 1,
        RGBtoRGB = 0,
    }

    /// <summary>
    /// The gain values follow 3 × first digit + second digit, and the offsets continue at 9 to 11.
    /// For example, Gain21 = 3 × 2 + 1 = 7, and Offset2 = 11 is one below the count of 12.
    /// </summary>
    public enum ColorTransformationValueSelectorEnums
    {
        NUM_COLORTRANSFORMATIONVALUESELECTOR = 12,
        Offset2 = 11,
        Offset1 = 10,
        Offset0 = 9,
        Gain22 = 8,
        Gain21 = 7,
        Gain20 = 6,
        Gain12 = 5,
        Gain11 = 4,
        Gain10 = 3,
        Gain02 = 2,
        Gain01 = 1,
        Gain00 = 0,
    }

    public enum CompressionSaturationPriorityEnums
    {
        NUM_COMPRESSIONSATURATIONPRIORITY = 2,
        ReduceFrameRate = 1,
        DropFrame = 0,
    }

    /// <summary>
    /// The counter reset and counter trigger activation enums use this same numbering, so a cast
    /// among those three keeps the name. EncoderResetActivationEnums orders the same names
    /// differently.
    /// </summary>
    public enum CounterEventActivationEnums
    {
        NUM_COUNTEREVENTACTIVATION = 5,
        AnyEdge = 4,
        RisingEdge = 3,
        FallingEdge = 2,
        LevelHigh = 1,
        LevelLow = 0,
    }

    /// <summary>
    /// MHzTick takes value 1, which shifts every later member one above its counterpart in the
    /// counter reset and trigger source enums. For example, Line0 is 2 here, and casting it to
    /// CounterResetSourceEnums yields Line1.
    /// </summary>
    public enum CounterEventSourceEnums
    {
        NUM_COUNTEREVENTSOURCE = 19,
        FrameTriggerWait = 18,
        ExposureEnd = 17,
        ExposureStart = 16,
        LogicBlock1 = 15,
        LogicBlock0 = 14,
        Counter1End = 13,
        Counter0End = 12,
        Counter1Start = 11,
        Counter0Start = 10,
        UserOutput3 = 9,
        UserOutput2 = 8,
        UserOutput1 = 7,
        UserOutput0 = 6,
        Line3 = 5,
        Line2 = 4,
        Line1 = 3,
        Line0 = 2,
        MHzTick = 1,
        Off = 0,
    }

    public enum CounterResetActivationEnums
    {
        NUM_COUNTERRESETACTIVATION = 5,
        AnyEdge = 4,
        RisingEdge = 3,
        FallingEdge = 2,
        LevelHigh = 1,
        LevelLow = 0,
    }

    /// <summary>
    /// The numbering matches CounterTriggerSourceEnums member for member, from Off = 0 through
    /// FrameTriggerWait = 17. A cast between those two enums therefore keeps the name.
    /// </summary>
    public enum CounterResetSourceEnums
    {
        NUM_COUNTERRESETSOURCE = 18,
        FrameTriggerWait = 17,
        ExposureEnd = 16,
        ExposureStart = 15,
        LogicBlock1 = 14,
        LogicBlock0 = 13,
        Counter1End = 12,
        Counter0End = 11,
        Counter1Start = 10,
        Counter0Start = 9,
        UserOutput3 = 8,
        UserOutput2 = 7,
        UserOutput1 = 6,
        UserOutput0 = 5,
        Line3 = 4,
        Line2 = 3,
        Line1 = 2,
        Line0 = 1,
        Off = 0,
    }

    public enum CounterSelectorEnums
    {
        NUM_COUNTERSELECTOR = 2,
        Counter1 = 1,
        Counter0 = 0,
    }

    public enum CounterStatusEnums
    {
        NUM_COUNTERSTATUS = 5,
        CounterOverflow = 4,
        CounterCompleted = 3,
        CounterActive = 2,
        CounterTriggerWait = 1,
        CounterIdle = 0,
    }

    public enum CounterTriggerActivationEnums
    {
        NUM_COUNTERTRIGGERACTIVATION = 5,
        AnyEdge = 4,
        RisingEdge = 3,
        FallingEdge = 2,
        LevelHigh = 1,
        LevelLow = 0,
    }

    public enum CounterTriggerSourceEnums
    {
        NUM_COUNTERTRIGGERSOURCE = 18,
        FrameTriggerWait = 17,
        ExposureEnd = 16,
        ExposureStart = 15,
        LogicBlock1 = 14,
        LogicBlock0 = 13,
        Counter1End = 12,
        Counter0End = 11,
        Counter1Start = 10,
        Counter0Start = 9,
        UserOutput3 = 8,
        UserOutput2 = 7,
        UserOutput1 = 6,
        UserOutput0 = 5,
        Line3 = 4,
        Line2 = 3,
        Line1 = 2,
        Line0 = 1,
        Off = 0,
    }

    public enum CxpConnectionTestModeEnums
    {
        NUM_CXPCONNECTIONTESTMODE = 2,
        Mode1 = 1,
        Off = 0,
    }

    /// <summary>
    /// Auto takes 0, then each lane count holds five speeds in the order 1, 2, 3, 5, 6. The value
    /// is 1 + 5 × (lanes − 1) + speed position. For example, CXP3_X4 = 1 + 15 + 2 = 18.
    /// </summary>
    public enum CxpLinkConfigurationEnums
    {
        NUM_CXPLINKCONFIGURATION = 31,
        CXP6_X6 = 30,
        CXP5_X6 = 29,
        CXP3_X6 = 28,
        CXP2_X6 = 27,
        CXP1_X6 = 26,
        CXP6_X5 = 25,
        CXP5_X5 = 24,
        CXP3_X5 = 23,
        CXP2_X5 = 22,
        CXP1_X5 = 21,
        CXP6_X4 = 20,
        CXP5_X4 = 19,
        CXP3_X4 = 18,
        CXP2_X4 = 17,
        CXP1_X4 = 16,
        CXP6_X3 = 15,
        CXP5_X3 = 14,
        CXP3_X3 = 13,
        CXP2_X3 = 12,
        CXP1_X3 = 11,
        CXP6_X2 = 10,
        CXP5_X2 = 9,
        CXP3_X2 = 8,
        CXP2_X2 = 7,
        CXP1_X2 = 6,
        CXP6_X1 = 5,
        CXP5_X1 = 4,
        CXP3_X1 = 3,
        CXP2_X1 = 2,
        CXP1_X1 = 1,
        Auto = 0,
    }

    /// <summary>
    /// This enum has no Auto, so every link member is one below its value in
    /// CxpLinkConfigurationEnums. For example, CXP6_X6 is 29 here and 30 there.
    /// </summary>
    public enum CxpLinkConfigurationPreferredEnums
    {
        NUM_CXPLINKCONFIGURATIONPREFERRED = 30,
        CXP6_X6 = 29,
        CXP5_X6 = 28,
        CXP3_X6 = 27,
        CXP2_X6 = 26,
        CXP1_X6 = 25,
        CXP6_X5 = 24,
        CXP5_X5 = 23,
        CXP3_X5 = 22,
        CXP2_X5 = 21,
        CXP1_X5 = 20,
        CXP6_X4 = 19,
        CXP5_X4 = 18,
        CXP3_X4 = 17,
        CXP2_X4 = 16,
        CXP1_X4 = 15,
        CXP6_X3 = 14,
        CXP5_X3 = 13,
        CXP3_X3 = 12,
        CXP2_X3 = 11,
        CXP1_X3 = 10,
        CXP6_X2 = 9,
        CXP5_X2 = 8,
        CXP3_X2 = 7,
        CXP2_X2 = 6,
        CXP1_X2 = 5,
        CXP6_X1 = 4,
        CXP5_X1 = 3,
        CXP3_X1 = 2,
        CXP2_X1 = 1,
        CXP1_X1 = 0,
    }

    /// <summary>
    /// None and Pending take 0 and 1, so every link member is one above its value in
    /// CxpLinkConfigurationEnums. For example, CXP6_X6 is 31 here.
    /// </summary>
    public enum CxpLinkConfigurationStatusEnums
    {
        NUM_CXPLINKCONFIGURATIONSTATUS = 32,
        CXP6_X6 = 31,
        CXP5_X6 = 30,
        CXP3_X6 = 29,
        CXP2_X6 = 28,
        CXP1_X6 = 27,
        CXP6_X5 = 26,
        CXP5_X5 = 25,
        CXP3_X5 = 24,
        CXP2_X5 = 23,
        CXP1_X5 = 22,
        CXP6_X4 = 21,
        CXP5_X4 = 20,
        CXP3_X4 = 19,
        CXP2_X4 = 18,
        CXP1_X4 = 17,
        CXP6_X3 = 16,
        CXP5_X3 = 15,
        CXP3_X3 = 14,
        CXP2_X3 = 13,
        CXP1_X3 = 12,
        CXP6_X2 = 11,
        CXP5_X2 = 10,
        CXP3_X2 = 9,
        CXP2_X2 = 8,
        CXP1_X2 = 7,
        CXP6_X1 = 6,
        CXP5_X1 = 5,
        CXP3_X1 = 4,
        CXP2_X1 = 3,
        CXP1_X1 = 2,
        Pending = 1,
        None = 0,
    }

    /// <summary>
    /// Auto is 0 and Off is 1, so an unassigned value reads as Auto, not Off.
    /// </summary>
    public enum CxpPoCxpStatusEnums
    {
        NUM_CXPPOCXPSTATUS = 3,
        Tripped = 2,
        Off = 1,
        Auto = 0,
    }

    public enum DecimationHorizontalModeEnums
    {
        NUM_DECIMATIONHORIZONTALMODE = 1,
        Discard = 0,
    }

    /// <summary>
    /// Declaration order differs from value order. Because the values are explicit, reordering the
    /// lines changes nothing, and All = 0 stays the default.
    /// </summary>
    public enum DecimationSelectorEnums
    {
        All = 0,
        NUM_DECIMATIONSELECTOR = 2,
        Sensor = 1,
    }

    public enum DecimationVerticalModeEnums
    {
        NUM_DECIMATIONVERTICALMODE = 1,
        Discard = 0,
    }

    /// <summary>
    /// Average = 0 is the default even though the count member is declared before Highlight and
    /// Zero.
    /// </summary>
    public enum DefectCorrectionModeEnums
    {
        Average = 0,
        NUM_DEFECTCORRECTIONMODE = 3,
        Highlight = 1,
        Zero = 2,
    }

    public enum DeinterlacingEnums
    {
        NUM_DEINTERLACING = 3,
        Weave = 2,
        LineDuplication = 1,
        Off = 0,
    }

    /// <summary>
    /// Members are declared in no value order, but the values 0 to 6 are all present. Unknown = 0
    /// is what an unassigned status reads as. Types ending in "Enum" name their count without an
    /// underscore (NUMDEVICEACCESSSTATUS), while types ending in "Enums" use NUM_.
    /// </summary>
    public enum DeviceAccessStatusEnum
    {
        NUMDEVICEACCESSSTATUS = 7,
        OpenReadOnly = 6,
        OpenReadWrite = 5,
        Busy = 4,
        ReadOnly = 2,
        Unknown = 0,
        NoAccess = 3,
        ReadWrite = 1,
    }

    public enum DeviceCharacterSetEnums
    {
        NUM_DEVICECHARACTERSET = 2,
        ASCII = 1,
        UTF8 = 0,
    }

    public enum DeviceClockSelectorEnums
    {
        NUM_DEVICECLOCKSELECTOR = 3,
        CameraLink = 2,
        SensorDigitization = 1,
        Sensor = 0,
    }

    public enum DeviceConnectionStatusEnums
    {
        NUM_DEVICECONNECTIONSTATUS = 2,
        Inactive = 1,
        Active = 0,
    }

    /// <summary>
    /// UnknownSpeed = 0, so the default value is UnknownSpeed; the named speeds rise from 1 to 4.
    /// </summary>
    public enum DeviceCurrentSpeedEnum
    {
        NUMDEVICECURRENTSPEED = 5,
        SuperSpeed = 4,
        HighSpeed = 3,
        FullSpeed = 2,
        LowSpeed = 1,
        UnknownSpeed = 0,
    }

    /// <summary>
    /// Legacy = 0 is declared after the count member, yet remains the default.
    /// </summary>
    public enum DeviceEndianessMechanismEnum
    {
        NUMDEVICEENDIANESSMECHANISM = 2,
        Legacy = 0,
        Standard = 1,
    }

    /// <summary>
    /// Sequential layout with Size = 48 gives the struct a size of 48 bytes, although its one
    /// declared field takes only 8. The remaining bytes are padding that keep the size at 48.
    /// Changing Size changes how many bytes the struct spans across the interop boundary.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 48)]
    internal struct DeviceEventRedirector
    {
        /// <summary>
        /// Under sequential layout this field sits at offset 0 and fills bytes 0 to 7 of the 48.
        /// </summary>
        long bsn;
    }

    public enum DeviceIndicatorModeEnums
    {
        NUM_DEVICEINDICATORMODE = 3,
        ErrorStatus = 2,
        Active = 1,
        Inactive = 0,
    }

    /// <summary>
    /// On = 0 and Off = 1, so an unassigned value reads as On. GevGVSPExtendedIDModeEnums numbers
    /// the same names the other way round: (int)On is 0 here but 1 there.
    /// </summary>
    public enum DeviceLinkHeartbeatModeEnums
    {
        NUM_DEVICELINKHEARTBEATMODE = 2,
        Off = 1,
        On = 0,
    }

    public enum DeviceLinkThroughputLimitModeEnums
    {
        NUM_DEVICELINKTHROUGHPUTLIMITMODE = 2,
        Off = 1,
        On = 0,
    }

    public enum DevicePowerSupplySelectorEnums
    {
        NUM_DEVICEPOWERSUPPLYSELECTOR = 1,
        External = 0,
    }

    /// <summary>
    /// Little = 0 and Big = 1 here, the reverse of DeviceStreamChannelEndiannessEnums. Casting
    /// between the two enums swaps the meaning.
    /// </summary>
    public enum DeviceRegistersEndiannessEnums
    {
        NUM_DEVICEREGISTERSENDIANNESS = 2,
        Big = 1,
        Little = 0,
    }

    public enum DeviceScanTypeEnums
    {
        NUM_DEVICESCANTYPE = 1,
        Areascan = 0,
    }

    /// <summary>
    /// The value is a position, not the rate. Baud115200 is 4, so (int)Baud115200 gives 4, not
    /// 115200. Rates are listed from 9600 at 0 up to 921600 at 7.
    /// </summary>
    public enum DeviceSerialPortBaudRateEnums
    {
        NUM_DEVICESERIALPORTBAUDRATE = 8,
        Baud921600 = 7,
        Baud460800 = 6,
        Baud230400 = 5,
        Baud115200 = 4,
        Baud57600 = 3,
        Baud38400 = 2,
        Baud19200 = 1,
        Baud9600 = 0,
    }

    public enum DeviceSerialPortSelectorEnums
    {
        NUM_DEVICESERIALPORTSELECTOR = 1,
        CameraLink = 0,
    }

    /// <summary>
    /// Big = 0 here, so the default stream-channel value is Big, while the default register
    /// endianness above is Little.
    /// </summary>
    public enum DeviceStreamChannelEndiannessEnums
    {
        NUM_DEVICESTREAMCHANNELENDIANNESS = 2,
        Little = 1,
        Big = 0,
    }

    public enum DeviceStreamChannelTypeEnums
    {
        NUM_DEVICESTREAMCHANNELTYPE = 2,
        Receiver = 1,
        Transmitter = 0,
    }

    /// <summary>
    /// Custom = 5 is declared last, after GigEVision. The numbering is the same as DeviceTypeEnum,
    /// member for member.
    /// </summary>
    public enum DeviceTLTypeEnums
    {
        NUM_DEVICETLTYPE = 6,
        USB3Vision = 4,
        CoaXPress = 3,
        CameraLinkHS = 2,
        CameraLink = 1,
        GigEVision = 0,
        Custom = 5,
    }

    /// <summary>
    /// Values run contiguously from 44 down to 0 in declaration order, with the count at 45. Each
    /// member's value is fixed by its explicit number, not its position.
    /// </summary>
    public enum DeviceTapGeometryEnums
    {
        NUM_DEVICETAPGEOMETRY = 45,
        Geometry_10X = 44,
        Geometry_1X10 = 43,
        Geometry_10X_1Y = 42,
        Geometry_1X10_1Y = 41,
        Geometry_4X2E_1Y = 40,
        Geometry_4X2E = 39,
        Geometry_4X2 = 38,
        Geometry_8X = 37,
        Geometry_1X8 = 36,
        Geometry_2X2E_2YE = 35,
        Geometry_4X2_1Y = 34,
        Geometry_8X_1Y = 33,
        Geometry_1X8_1Y = 32,
        Geometry_2X2M = 31,
        Geometry_2X2E = 30,
        Geometry_2X2 = 29,
        Geometry_4X = 28,
        Geometry_1X4 = 27,
        Geometry_2XM_2YE = 26,
        Geometry_2XE_2YE = 25,
        Geometry_2X_2YE = 24,
        Geometry_1X2_2YE = 23,
        Geometry_2X2E_1YGeometry_2X2M_1Y = 22,
        Geometry_2X2_1Y = 21,
        Geometry_4X_1Y = 20,
        Geometry_1X4_1Y = 19,
        Geometry_3X = 18,
        Geometry_1X3 = 17,
        Geometry_2XM = 16,
        Geometry_2XE = 15,
        Geometry_2X = 14,
        Geometry_1X2 = 13,
        Geometry_1X = 12,
        Geometry_3X_1Y = 11,
        Geometry_1X3_1Y = 10,
        Geometry_1X_2YE = 9,
        Geometry_1X_1Y2 = 8,
        Geometry_2XM_1Y2 = 7,
        Geometry_2XM_1Y = 6,
        Geometry_2XE_1Y2 = 5,
        Geometry_2X_1Y2Geometry_2XE_1Y = 4,
        Geometry_2X_1Y = 3,
        Geometry_1X2_1Y2 = 2,
        Geometry_1X2_1Y = 1,
        Geometry_1X_1Y = 0,
    }

    public enum DeviceTemperatureSelectorEnums
    {
        NUM_DEVICETEMPERATURESELECTOR = 1,
        Sensor = 0,
    }

    /// <summary>
    /// Not the same as DeviceTypeEnums declared next. That type has four different members
    /// (Transmitter, Receiver, Transceiver, Peripheral), so the two names are easy to confuse but
    /// share no meaning.
    /// </summary>
    public enum DeviceTypeEnum
    {
        NUMDEVICETYPE = 6,
        USB3Vision = 4,
        CoaXPress = 3,
        CameraLinkHS = 2,
        CameraLink = 1,
        GigEVision = 0,
        Custom = 5,
    }

    /// <summary>
    /// Transmitter = 0 is the default. Casting DeviceTypeEnum.GigEVision, also 0, to this type
    /// yields Transmitter.
    /// </summary>
    public enum DeviceTypeEnums
    {
        NUM_DEVICETYPE = 4,
        Peripheral = 3,
        Transceiver = 2,
        Receiver = 1,
        Transmitter = 0,
    }

    public enum EncoderModeEnums
    {
        NUM_ENCODERMODE = 2,
        HighResolution = 1,
        FourPhase = 0,
    }

    public enum EncoderOutputModeEnums
    {
        NUM_ENCODEROUTPUTMODE = 6,
        Motion = 5,
        DirectionDown = 4,
        DirectionUp = 3,
        PositionDown = 2,
        PositionUp = 1,
        Off = 0,
    }

    /// <summary>
    /// RisingEdge = 0 here, whereas in the counter activation enums 0 is LevelLow. For example,
    /// value 4 means LevelLow here but AnyEdge there.
    /// </summary>
    public enum EncoderResetActivationEnums
    {
        NUM_ENCODERRESETACTIVATION = 5,
        LevelLow = 4,
        LevelHigh = 3,
        AnyEdge = 2,
        FallingEdge = 1,
        RisingEdge = 0,
    }

    /// <summary>
    /// Values 0 to 35 cover all 36 members. Line0 sits at 9 here, after the acquisition, frame and
    /// exposure members, unlike the counter source enums.
    /// </summary>
    public enum EncoderResetSourceEnums
    {
        NUM_ENCODERRESETSOURCE = 36,
        LinkTrigger2 = 35,
        LinkTrigger1 = 34,
        LinkTrigger0 = 33,
        Action2 = 32,
        Action1 = 31,
        Action0 = 30,
        SoftwareSignal2 = 29,
        SoftwareSignal1 = 28,
        SoftwareSignal0 = 27,
        UserOutput2 = 26,
        UserOutput1 = 25,
        UserOutput0 = 24,
        Timer2End = 23,
        Timer1End = 22,
        Timer0End = 21,
        Timer2Start = 20,
        Timer1Start = 19,
        Timer0Start = 18,
        Counter2End = 17,
        Counter1End = 16,
        Counter0End = 15,
        Counter2Start = 14,
        Counter1Start = 13,
        Counter0Start = 12,
        Line2 = 11,
        Line1 = 10,
        Line0 = 9,
        ExposureEnd = 8,
        ExposureStart = 7,
        FrameEnd = 6,
        FrameStart = 5,
        FrameTrigger = 4,
        AcquisitionEnd = 3,
        AcquisitionStart = 2,
        AcquisitionTrigger = 1,
        Off = 0,
    }

    /// <summary>
    /// Three encoders, Encoder0 to Encoder2; the count of 3 is not a valid selection.
    /// </summary>
    public enum EncoderSelectorEnums
    {
        NUM_ENCODERSELECTOR = 3,
        Encoder2 = 2,
        Encoder1 = 1,
        Encoder0 = 0,
    }

    public enum EncoderSourceAEnums
    {
        NUM_ENCODERSOURCEA = 4,
        Line2 = 3,
        Line1 = 2,
        Line0 = 1,
        Off = 0,
    }

    public enum EncoderSourceBEnums
    {
        NUM_ENCODERSOURCEB = 4,
        Line2 = 3,
        Line1 = 2,
        Line0 = 1,
        Off = 0,
    }

    public enum EncoderStatusEnums
    {
        NUM_ENCODERSTATUS = 4,
        EncoderStatic = 3,
        EncoderIdle = 2,
        EncoderDown = 1,
        EncoderUp = 0,
    }

    /// <summary>
    /// Success is 0 and every failure is negative, grouped in separate ranges: −1001 to −1022,
    /// −2001 to −2009, and −3001 to −3008. A sign test on the integer separates success from
    /// failure. Casting an integer not listed here yields an unnamed value rather than throwing.
    /// </summary>
    public enum Error
    {
        /// <summary>
        /// The lowest value by far, standing apart from the three dense ranges below it.
        /// </summary>
        SPINNAKER_ERR_CUSTOM_ID = -10000,
        SPINNAKER_ERR_IM_COLOR_CONVERSION = -3008,
        SPINNAKER_ERR_IM_MIN_MAX = -3007,
        SPINNAKER_ERR_IM_HISTOGRAM_MEAN = -3006,
        SPINNAKER_ERR_IM_HISTOGRAM_RANGE = -3005,
        SPINNAKER_ERR_IM_NOT_SUPPORTED = -3004,
        SPINNAKER_ERR_IM_MALLOC = -3003,
        SPINNAKER_ERR_IM_COPY = -3002,
        SPINNAKER_ERR_IM_CONVERT = -3001,
        GENICAM_ERR_GENERIC = -2009,
        GENICAM_ERR_DYNAMIC_CAST = -2008,
        GENICAM_ERR_TIMEOUT = -2007,
        GENICAM_ERR_ACCESS = -2006,
        GENICAM_ERR_LOGICAL = -2005,
        GENICAM_ERR_RUN_TIME = -2004,
        GENICAM_ERR_PROPERTY = -2003,
        GENICAM_ERR_OUT_OF_RANGE = -2002,
        GENICAM_ERR_INVALID_ARGUMENT = -2001,
        SPINNAKER_ERR_BUSY = -1022,
        SPINNAKER_ERR_OUT_OF_MEMORY = -1021,
        SPINNAKER_ERR_RESOURCE_EXHAUSTED = -1020,
        SPINNAKER_ERR_INVALID_VALUE = -1019,
        SPINNAKER_ERR_PARSING_CHUNK_DATA = -1018,
        SPINNAKER_ERR_INVALID_INDEX = -1017,
        SPINNAKER_ERR_BUFFER_TOO_SMALL = -1016,
        SPINNAKER_ERR_INVALID_ADDRESS = -1015,
        SPINNAKER_ERR_NOT_AVAILABLE = -1014,
        SPINNAKER_ERR_INVALID_BUFFER = -1013,
        SPINNAKER_ERR_ABORT = -1012,
        SPINNAKER_ERR_TIMEOUT = -1011,
        SPINNAKER_ERR_IO = -1010,
        SPINNAKER_ERR_INVALID_PARAMETER = -1009,
        SPINNAKER_ERR_NO_DATA = -1008,
        SPINNAKER_ERR_INVALID_ID = -1007,
        SPINNAKER_ERR_INVALID_HANDLE = -1006,
        SPINNAKER_ERR_ACCESS_DENIED = -1005,
        SPINNAKER_ERR_RESOURCE_IN_USE = -1004,
        SPINNAKER_ERR_NOT_IMPLEMENTED = -1003,
        SPINNAKER_ERR_NOT_INITIALIZED = -1002,
        SPINNAKER_ERR_ERROR = -1001,
        /// <summary>
        /// Zero, so default(Error) and an unassigned error field both read as success.
        /// </summary>
        SPINNAKER_ERR_SUCCESS = 0,
    }

    /// <summary>
    /// On = 0, so notification reads as On by default.
    /// </summary>
    public enum EventNotificationEnums
    {
        NUM_EVENTNOTIFICATION = 2,
        Off = 1,
        On = 0,
    }

    public enum EventSelectorEnums
    {
        NUM_EVENTSELECTOR = 3,
        SerialPortReceive = 2,
        ExposureEnd = 1,
        Error = 0,
    }

    public enum ExposureActiveModeEnums
    {
        NUM_EXPOSUREACTIVEMODE = 3,
        AllPixels = 2,
        AnyPixels = 1,
        Line1 = 0,
    }

    public enum ExposureAutoEnums
    {
        NUM_EXPOSUREAUTO = 3,
        Continuous = 2,
        Once = 1,
        Off = 0,
    }

    public enum ExposureModeEnums
    {
        NUM_EXPOSUREMODE = 2,
        TriggerWidth = 1,
        Timed = 0,
    }

    public enum ExposureTimeModeEnums
    {
        NUM_EXPOSURETIMEMODE = 2,
        Individual = 1,
        Common = 0,
    }

    /// <summary>
    /// Common = 0 is declared among the colors, yet the values 0 to 10 are all present and Common
    /// stays the default.
    /// </summary>
    public enum ExposureTimeSelectorEnums
    {
        NUM_EXPOSURETIMESELECTOR = 11,
        Stage2 = 10,
        Stage1 = 9,
        Ultraviolet = 8,
        Infrared = 7,
        Yellow = 6,
        Magenta = 5,
        Cyan = 4,
        Common = 0,
        Blue = 3,
        Green = 2,
        Red = 1,
    }

    /// <summary>
    /// ReadWrite = 2 is declared after Read = 0, so neither declaration order nor alphabetical
    /// order gives the numbers.
    /// </summary>
    public enum FileOpenModeEnums
    {
        NUM_FILEOPENMODE = 3,
        Write = 1,
        Read = 0,
        ReadWrite = 2,
    }

    /// <summary>
    /// Delete = 4 is declared just above Open = 0. Only the explicit numbers decide the values.
    /// </summary>
    public enum FileOperationSelectorEnums
    {
        NUM_FILEOPERATIONSELECTOR = 5,
        Write = 3,
        Read = 2,
        Close = 1,
        Delete = 4,
        Open = 0,
    }

    public enum FileOperationStatusEnums
    {
        NUM_FILEOPERATIONSTATUS = 3,
        Overflow = 2,
        Failure = 1,
        Success = 0,
    }

    public enum FileSelectorEnums
    {
        NUM_FILESELECTOR = 5,
        SerialPort0 = 4,
        UserFile1 = 3,
        UserSet1 = 2,
        UserSet0 = 1,
        UserSetDefault = 0,
    }

    /// <summary>
    /// NotSupported = 0 is the default; Enabled = 2 is declared last.
    /// </summary>
    public enum FilterDriverStatusEnum
    {
        NUMFILTERDRIVERSTATUS = 3,
        Disabled = 1,
        NotSupported = 0,
        Enabled = 2,
    }

    /// <summary>
    /// Same numbers as GenICamXMLLocationEnum: Device is 0 and Host is 1 in both.
    /// </summary>
    public enum GUIXMLLocationEnum
    {
        NUMGUIXMLLOCATION = 2,
        Host = 1,
        Device = 0,
    }

    public enum GainAutoBalanceEnums
    {
        NUM_GAINAUTOBALANCE = 3,
        Continuous = 2,
        Once = 1,
        Off = 0,
    }

    public enum GainAutoEnums
    {
        NUM_GAINAUTO = 3,
        Continuous = 2,
        Once = 1,
        Off = 0,
    }

    public enum GainSelectorEnums
    {
        All = 0,
        NUM_GAINSELECTOR = 1,
    }

    public enum GenICamXMLLocationEnum
    {
        NUMGENICAMXMLLOCATION = 2,
        Host = 1,
        Device = 0,
    }

    /// <summary>
    /// Same values as GevCCPEnums, but the member names carry an EnumEntry_GevCCP_ prefix, so code
    /// switching between the two must map by value or by matching suffix.
    /// </summary>
    public enum GevCCPEnum
    {
        NUMGEVCCP = 3,
        EnumEntry_GevCCP_ControlAccess = 2,
        EnumEntry_GevCCP_ExclusiveAccess = 1,
        EnumEntry_GevCCP_OpenAccess = 0,
    }

    public enum GevCCPEnums
    {
        NUM_GEVCCP = 3,
        ControlAccess = 2,
        ExclusiveAccess = 1,
        OpenAccess = 0,
    }

    public enum GevCurrentPhysicalLinkConfigurationEnums
    {
        NUM_GEVCURRENTPHYSICALLINKCONFIGURATION = 4,
        DynamicLAG = 3,
        StaticLAG = 2,
        MultiLink = 1,
        SingleLink = 0,
    }

    public enum GevGVCPExtendedStatusCodesSelectorEnums
    {
        NUM_GEVGVCPEXTENDEDSTATUSCODESSELECTOR = 2,
        Version2_0 = 1,
        Version1_1 = 0,
    }

    public enum GevGVSPExtendedIDModeEnums
    {
        NUM_GEVGVSPEXTENDEDIDMODE = 2,
        On = 1,
        Off = 0,
    }

    /// <summary>
    /// Unknown is the only real member, so any value other than 0 has no name.
    /// </summary>
    public enum GevIEEE1588ClockAccuracyEnums
    {
        Unknown = 0,
        NUM_GEVIEEE1588CLOCKACCURACY = 1,
    }

    public enum GevIEEE1588ModeEnums
    {
        NUM_GEVIEEE1588MODE = 2,
        SlaveOnly = 1,
        Auto = 0,
    }

    /// <summary>
    /// Disabled = 2 is declared first but is not the default. An unassigned status reads as
    /// Initializing = 0.
    /// </summary>
    public enum GevIEEE1588StatusEnums
    {
        Disabled = 2,
        NUM_GEVIEEE1588STATUS = 9,
        Slave = 8,
        Uncalibrated = 7,
        Passive = 6,
        Master = 5,
        PreMaster = 4,
        Listening = 3,
        Faulty = 1,
        Initializing = 0,
    }

    public enum GevIPConfigurationStatusEnums
    {
        NUM_GEVIPCONFIGURATIONSTATUS = 5,
        ForceIP = 4,
        LLA = 3,
        DHCP = 2,
        PersistentIP = 1,
        None = 0,
    }

    public enum GevPhysicalLinkConfigurationEnums
    {
        NUM_GEVPHYSICALLINKCONFIGURATION = 4,
        DynamicLAG = 3,
        StaticLAG = 2,
        MultiLink = 1,
        SingleLink = 0,
    }

    /// <summary>
    /// Members are declared out of value order, but every value from 0 to 21 is present once,
    /// matching the count of 22.
    /// </summary>
    public enum GevSupportedOptionSelectorEnums
    {
        Event = 13,
        NUM_GEVSUPPORTEDOPTIONSELECTOR = 22,
        MessageChannelSourceSocket = 21,
        StreamChannelSourceSocket = 20,
        IPConfigurationPersistentIP = 19,
        IPConfigurationDHCP = 18,
        IPConfigurationLLA = 17,
        CommandsConcatenation = 16,
        WriteMem = 15,
        PacketResend = 14,
        PendingAck = 11,
        ExtendedStatusCodes = 9,
        DiscoveryAckDelayWritable = 8,
        DiscoveryAckDelay = 7,
        TestData = 6,
        ManifestTable = 5,
        CCPApplicationSocket = 4,
        LinkSpeed = 3,
        HeartbeatDisable = 2,
        UserDefinedName = 0,
        SerialNumber = 1,
        EventData = 12,
        Action = 10,
    }

    /// <summary>
    /// Values start at 1 and there is no count member. default(HeatmapColor) is therefore 0, which
    /// has no name, so a zero value must be handled before using it as a color.
    /// </summary>
    public enum HeatmapColor
    {
        HEATMAP_WHITE = 7,
        HEATMAP_RED = 6,
        HEATMAP_YELLOW = 5,
        HEATMAP_GREEN = 4,
        HEATMAP_CYAN = 3,
        HEATMAP_BLUE = 2,
        HEATMAP_BLACK = 1,
    }
}
