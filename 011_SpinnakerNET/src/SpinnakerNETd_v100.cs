/*
 * Declares the integer-valued enumerations used to pick and describe camera features in the
 * SpinnakerNET namespace, one struct with a fixed native layout, and, in the GenApi namespace
 * below, the interfaces through which feature nodes, node maps, registers and ports are read and
 * written. Every enum member has an explicit number, so the order in which lines appear carries no
 * meaning and only the numbers matter. Most SpinnakerNET enums carry a count member (NUM_...,
 * NUMSTREAM..., NUMTLTYPE or NumberOfStatisticsChannels) whose value is one past the highest real
 * entry. Where a selector has an All member, that count includes All. The GenApi interfaces form a
 * chain: typed nodes such as IInteger or IEnum extend IValue, which extends INode, then ISelector,
 * then IBase, so each of them also reports access mode, selector links and node metadata.
 */
namespace SpinnakerNET {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Collections;
    using System.Reflection;
    using Microsoft.VisualC;
    using System.ComponentModel;
    
    /// <summary>
    /// <para>Enumerator PixelFormatInfoSelector</para>
    /// </summary>
    public enum PixelFormatInfoSelectorEnums {
        /// <summary>
        /// The real formats take the values 0 through 230 with no gaps, and that is why the count
        /// member is 231. Entries such as R12, R10, R8 and YCbCr601_422_8_CbYCrY are declared away
        /// from their numeric neighbours. This does no harm because each value is explicit. It also
        /// means that a new line placed next to its relatives keeps the count right only if the
        /// values stay gap-free.
        /// </summary>
        R12 = 77,
        R10 = 76,
        R8 = 75,
        YCbCr601_422_8_CbYCrY = 190,
        YCbCr422_8 = 173,
        YCbCr411_8 = 171,
        YCbCr8 = 165,
        Coord3D_ABC12p_Planar = 92,
        Coord3D_ABC12p = 91,
        Coord3D_ABC10p_Planar = 90,
        Coord3D_ABC10p = 89,
        Coord3D_ABC8_Planar = 88,
        Coord3D_ABC8 = 87,
        B16 = 86,
        B12 = 85,
        B10 = 84,
        B8 = 83,
        G16 = 82,
        G12 = 81,
        G10 = 80,
        G8 = 79,
        R16 = 78,
        BGR565p = 74,
        BGR16 = 73,
        BGR14 = 72,
        BGR12p = 71,
        BGR12 = 70,
        BGR10p = 69,
        BGR10 = 68,
        BGR8 = 67,
        RGBa32f = 66,
        BGRa16 = 65,
        BGRa14 = 64,
        BGRa12p = 63,
        BGRa12 = 62,
        BGRa10p = 61,
        BGRa10 = 60,
        BGRa8 = 59,
        RGB565p = 58,
        RGB16_Planar = 57,
        RGB32f = 56,
        RGB16s = 55,
        RGB16 = 54,
        RGB14 = 53,
        RGB12p = 52,
        RGB12_Planar = 51,
        RGB12 = 50,
        RGB10p32 = 49,
        RGB10p = 48,
        RGB10_Planar = 47,
        RGB10 = 46,
        RGB8_Planar = 45,
        RGB8 = 44,
        RGBa16 = 43,
        RGBa14 = 42,
        RGBa12p = 41,
        RGBa12 = 40,
        RGBa10p = 39,
        RGBa10 = 38,
        RGBa8 = 37,
        BayerRG16 = 36,
        BayerRG12p = 35,
        BayerRG12 = 34,
        BayerRG10p = 33,
        BayerRG10 = 32,
        BayerRG8 = 31,
        BayerGR16 = 30,
        BayerGR12p = 29,
        BayerGR12 = 28,
        BayerGR10p = 27,
        BayerGR10 = 26,
        BayerGR8 = 25,
        BayerGB16 = 24,
        BayerGB12p = 23,
        BayerGB12 = 22,
        BayerGB10p = 21,
        BayerGB10 = 20,
        BayerGB8 = 19,
        BayerBG16 = 18,
        BayerBG12p = 17,
        BayerBG12 = 16,
        BayerBG10p = 15,
        BayerBG10 = 14,
        BayerBG8 = 13,
        Mono32f = 12,
        Mono16s = 11,
        Mono16 = 10,
        Mono14 = 9,
        Mono12p = 8,
        Mono12 = 7,
        Mono10p = 6,
        Mono10 = 5,
        Mono8s = 4,
        Mono8 = 3,
        Mono4p = 2,
        Mono2p = 1,
        Mono1p = 0,
        /// <summary>
        /// This is not a format. Its value equals the number of real entries, so indices 0 through
        /// 230 are the valid formats when this member is used as a bound or a table size.
        /// </summary>
        NUM_PIXELFORMATINFOSELECTOR = 231,
        JPEGColor8 = 230,
        JPEGMono8 = 229,
        LLCBayerRG8 = 228,
        LLCMono8 = 227,
        BayerRGPolarized16 = 226,
        BayerRGPolarized12p = 225,
        BayerRGPolarized10p = 224,
        BayerRGPolarized8 = 223,
        Polarized16 = 222,
        Polarized12p = 221,
        Polarized10p = 220,
        Polarized8 = 219,
        YUV422_8_UYVY = 218,
        YUV422_8 = 217,
        YUV411_8_UYYVYY = 216,
        YUV8_UYV = 215,
        YCbCr709_422_12p_CbYCrY = 214,
        YCbCr709_422_12p = 213,
        YCbCr709_422_12_CbYCrY = 212,
        YCbCr709_422_12 = 211,
        YCbCr709_422_10p_CbYCrY = 210,
        YCbCr709_422_10p = 209,
        YCbCr709_422_10_CbYCrY = 208,
        YCbCr709_422_10 = 207,
        YCbCr709_422_8_CbYCrY = 206,
        YCbCr709_422_8 = 205,
        YCbCr709_411_8_CbYYCrYY = 204,
        YCbCr709_12p_CbYCr = 203,
        YCbCr709_12_CbYCr = 202,
        YCbCr709_10p_CbYCr = 201,
        YCbCr709_10_CbYCr = 200,
        YCbCr709_8_CbYCr = 199,
        YCbCr601_422_12p_CbYCrY = 198,
        YCbCr601_422_12p = 197,
        YCbCr601_422_12_CbYCrY = 196,
        YCbCr601_422_12 = 195,
        YCbCr601_422_10p_CbYCrY = 194,
        YCbCr601_422_10p = 193,
        YCbCr601_422_10_CbYCrY = 192,
        YCbCr601_422_10 = 191,
        YCbCr601_422_8 = 189,
        YCbCr601_411_8_CbYYCrYY = 188,
        YCbCr601_12p_CbYCr = 187,
        YCbCr601_12_CbYCr = 186,
        YCbCr601_10p_CbYCr = 185,
        YCbCr601_10_CbYCr = 184,
        YCbCr601_8_CbYCr = 183,
        YCbCr422_12p_CbYCrY = 182,
        YCbCr422_12p = 181,
        YCbCr422_12_CbYCrY = 180,
        YCbCr422_12 = 179,
        YCbCr422_10p_CbYCrY = 178,
        YCbCr422_10p = 177,
        YCbCr422_10_CbYCrY = 176,
        YCbCr422_10 = 175,
        YCbCr422_8_CbYCrY = 174,
        YCbCr411_8_CbYYCrYY = 172,
        YCbCr12p_CbYCr = 170,
        YCbCr12_CbYCr = 169,
        YCbCr10p_CbYCr = 168,
        YCbCr10_CbYCr = 167,
        YCbCr8_CbYCr = 166,
        SCF1WRWG16 = 164,
        SCF1WRWG14 = 163,
        SCF1WRWG12p = 162,
        SCF1WRWG12 = 161,
        SCF1WRWG10p = 160,
        SCF1WRWG10 = 159,
        SCF1WRWG8 = 158,
        SCF1WGWR16 = 157,
        SCF1WGWR14 = 156,
        SCF1WGWR12p = 155,
        SCF1WGWR12 = 154,
        SCF1WGWR10p = 153,
        SCF1WGWR10 = 152,
        SCF1WGWR8 = 151,
        SCF1WGWB16 = 150,
        SCF1WGWB14 = 149,
        SCF1WGWB12p = 148,
        SCF1WGWB12 = 147,
        SCF1WGWB10p = 146,
        SCF1WGWB10 = 145,
        SCF1WGWB8 = 144,
        SCF1WBWG16 = 143,
        SCF1WBWG14 = 142,
        SCF1WBWG12p = 141,
        SCF1WBWG12 = 140,
        SCF1WBWG10p = 139,
        SCF1WBWG10 = 138,
        SCF1WBWG8 = 137,
        BiColorRGBG12p = 136,
        BiColorRGBG12 = 135,
        BiColorRGBG10p = 134,
        BiColorRGBG10 = 133,
        BiColorRGBG8 = 132,
        BiColorBGRG12p = 131,
        BiColorBGRG12 = 130,
        BiColorBGRG10p = 129,
        BiColorBGRG10 = 128,
        BiColorBGRG8 = 127,
        Confidence32f = 126,
        Confidence16 = 125,
        Confidence8 = 124,
        Confidence1p = 123,
        Confidence1 = 122,
        Coord3D_C32f = 121,
        Coord3D_C16 = 120,
        Coord3D_C12p = 119,
        Coord3D_C10p = 118,
        Coord3D_C8 = 117,
        Coord3D_B32f = 116,
        Coord3D_B16 = 115,
        Coord3D_B12p = 114,
        Coord3D_B10p = 113,
        Coord3D_B8 = 112,
        Coord3D_A32f = 111,
        Coord3D_A16 = 110,
        Coord3D_A12p = 109,
        Coord3D_A10p = 108,
        Coord3D_A8 = 107,
        Coord3D_AC32f_Planar = 106,
        Coord3D_AC32f = 105,
        Coord3D_AC16_Planar = 104,
        Coord3D_AC16 = 103,
        Coord3D_AC12p_Planar = 102,
        Coord3D_AC12p = 101,
        Coord3D_AC10p_Planar = 100,
        Coord3D_AC10p = 99,
        Coord3D_AC8_Planar = 98,
        Coord3D_AC8 = 97,
        Coord3D_ABC32f_Planar = 96,
        Coord3D_ABC32f = 95,
        Coord3D_ABC16_Planar = 94,
        Coord3D_ABC16 = 93,
    }
    
    /// <summary>
    /// <para>Enumerator PixelFormatNamespaceID</para>
    /// </summary>
    public enum PixelFormatNamespaceID {
        /// <summary>
        /// The custom namespace sits at 1000, far above the others, and leaves 5 through 999
        /// unused. There is no count member, so the highest value here cannot be read as a number
        /// of entries.
        /// </summary>
        SPINNAKER_PIXELFORMAT_NAMESPACE_CUSTOM_ID = 1000,
        SPINNAKER_PIXELFORMAT_NAMESPACE_PFNC_32BIT = 4,
        SPINNAKER_PIXELFORMAT_NAMESPACE_PFNC_16BIT = 3,
        SPINNAKER_PIXELFORMAT_NAMESPACE_IIDC = 2,
        SPINNAKER_PIXELFORMAT_NAMESPACE_GEV = 1,
        /// <summary>
        /// Zero is the default of any enum type, so default(PixelFormatNamespaceID), or an
        /// uninitialised field of this type, reads as UNKNOWN.
        /// </summary>
        SPINNAKER_PIXELFORMAT_NAMESPACE_UNKNOWN = 0,
    }
    
    /// <summary>
    /// <para>Enumerator PixelSize</para>
    /// </summary>
    public enum PixelSizeEnums {
        /// <summary>
        /// The Bpp names are positions, not bit widths. (int)Bpp8 is 3 and (int)Bpp24 is 9, so a
        /// bit count has to come from the member name and not from a cast of the value.
        /// </summary>
        NUM_PIXELSIZE = 16,
        Bpp96 = 15,
        Bpp64 = 14,
        Bpp48 = 13,
        Bpp36 = 12,
        Bpp32 = 11,
        Bpp30 = 10,
        Bpp24 = 9,
        Bpp20 = 8,
        Bpp16 = 7,
        Bpp14 = 6,
        Bpp12 = 5,
        Bpp10 = 4,
        Bpp8 = 3,
        Bpp4 = 2,
        Bpp2 = 1,
        Bpp1 = 0,
    }
    
    /// <summary>
    /// <para>Enumerator PolarizationQuadrant</para>
    /// </summary>
    public enum PolarizationQuadrant {
        /// <summary>
        /// There are four quadrants numbered 0 to 3 and no count member.
        /// default(PolarizationQuadrant) is QUADRANT_I0.
        /// </summary>
        QUADRANT_I135 = 3,
        QUADRANT_I90 = 2,
        QUADRANT_I45 = 1,
        QUADRANT_I0 = 0,
    }
    
    /// <summary>
    /// <para>Enumerator RegionDestination</para>
    /// </summary>
    public enum RegionDestinationEnums {
        /// <summary>
        /// The count of 3 covers Stream0 to Stream2.
        /// </summary>
        NUM_REGIONDESTINATION = 3,
        Stream2 = 2,
        Stream1 = 1,
        Stream0 = 0,
    }
    
    /// <summary>
    /// <para>Enumerator RegionMode</para>
    /// </summary>
    public enum RegionModeEnums {
        /// <summary>
        /// The count is declared after On and Off but takes the value 2, one past On.
        /// </summary>
        On = 1,
        Off = 0,
        NUM_REGIONMODE = 2,
    }
    
    /// <summary>
    /// <para>Enumerator RegionSelector</para>
    /// </summary>
    public enum RegionSelectorEnums {
        /// <summary>
        /// All is a real member at 3 and is included in the count of 4. A table sized by
        /// NUM_REGIONSELECTOR therefore has a slot for All as well as for Region0 to Region2.
        /// </summary>
        All = 3,
        NUM_REGIONSELECTOR = 4,
        Region2 = 2,
        Region1 = 1,
        Region0 = 0,
    }
    
    /// <summary>
    /// <para>Enumerator RgbTransformLightSource</para>
    /// </summary>
    public enum RgbTransformLightSourceEnums {
        /// <summary>
        /// The temperatures in the names are not the values. Daylight5000K is 4 and Custom is 7,
        /// and the count of 8 includes Custom.
        /// </summary>
        NUM_RGBTRANSFORMLIGHTSOURCE = 8,
        Custom = 7,
        Shade8000K = 6,
        Cloudy6500K = 5,
        Daylight5000K = 4,
        CoolFluorescent4000K = 3,
        WarmFluorescent3000K = 2,
        Tungsten2800K = 1,
        General = 0,
    }
    
    /// <summary>
    /// <para>Enumerator Scan3dCoordinateReferenceSelector</para>
    /// </summary>
    public enum Scan3dCoordinateReferenceSelectorEnums {
        /// <summary>
        /// This enum has the same names and numbers as Scan3dCoordinateTransformSelectorEnums but
        /// is a separate type. Moving a value between them needs an explicit cast, and that cast
        /// keeps the meaning only while each pair from RotationX at 0 to TranslationZ at 5 stays
        /// aligned.
        /// </summary>
        NUM_SCAN3DCOORDINATEREFERENCESELECTOR = 6,
        TranslationZ = 5,
        TranslationY = 4,
        TranslationX = 3,
        RotationZ = 2,
        RotationY = 1,
        RotationX = 0,
    }
    
    /// <summary>
    /// <para>Enumerator Scan3dCoordinateSelector</para>
    /// </summary>
    public enum Scan3dCoordinateSelectorEnums {
        /// <summary>
        /// CoordinateA is 0 and is therefore the default of this type.
        /// </summary>
        NUM_SCAN3DCOORDINATESELECTOR = 3,
        CoordinateC = 2,
        CoordinateB = 1,
        CoordinateA = 0,
    }
    
    /// <summary>
    /// <para>Enumerator Scan3dCoordinateSystem</para>
    /// </summary>
    public enum Scan3dCoordinateSystemEnums {
        /// <summary>
        /// Cartesian is 0, so an unset field of this type reads as Cartesian.
        /// </summary>
        NUM_SCAN3DCOORDINATESYSTEM = 3,
        Cylindrical = 2,
        Spherical = 1,
        Cartesian = 0,
    }
    
    /// <summary>
    /// <para>Enumerator Scan3dCoordinateSystemReference</para>
    /// </summary>
    public enum Scan3dCoordinateSystemReferenceEnums {
        /// <summary>
        /// Anchor is 0 and Transformed is 1, with a count of 2.
        /// </summary>
        NUM_SCAN3DCOORDINATESYSTEMREFERENCE = 2,
        Transformed = 1,
        Anchor = 0,
    }
    
    /// <summary>
    /// <para>Enumerator Scan3dCoordinateTransformSelector</para>
    /// </summary>
    public enum Scan3dCoordinateTransformSelectorEnums {
        /// <summary>
        /// This mirrors Scan3dCoordinateReferenceSelectorEnums number for number. A change to
        /// either enum breaks the cast between them described there.
        /// </summary>
        NUM_SCAN3DCOORDINATETRANSFORMSELECTOR = 6,
        TranslationZ = 5,
        TranslationY = 4,
        TranslationX = 3,
        RotationZ = 2,
        RotationY = 1,
        RotationX = 0,
    }
    
    /// <summary>
    /// <para>Enumerator Scan3dDistanceUnit</para>
    /// </summary>
    public enum Scan3dDistanceUnitEnums {
        /// <summary>
        /// Millimeter is 0, so an unset unit reads as millimetres.
        /// </summary>
        NUM_SCAN3DDISTANCEUNIT = 2,
        Inch = 1,
        Millimeter = 0,
    }
    
    /// <summary>
    /// <para>Enumerator Scan3dOutputMode</para>
    /// </summary>
    public enum Scan3dOutputModeEnums {
        /// <summary>
        /// The values run 0 to 10 with no gaps, and each _Linescan variant sits directly above its
        /// base mode, for example CalibratedC at 5 and CalibratedC_Linescan at 6.
        /// </summary>
        NUM_SCAN3DOUTPUTMODE = 11,
        DisparityC_Linescan = 10,
        DisparityC = 9,
        RectifiedC_Linescan = 8,
        RectifiedC = 7,
        CalibratedC_Linescan = 6,
        CalibratedC = 5,
        CalibratedAC_Linescan = 4,
        CalibratedAC = 3,
        CalibratedABC_PointCloud = 2,
        CalibratedABC_Grid = 1,
        UncalibratedC = 0,
    }
    
    /// <summary>
    /// <para>Enumerator SensorDigitizationTaps</para>
    /// </summary>
    public enum SensorDigitizationTapsEnums {
        /// <summary>
        /// Member names give tap counts but values are indices. (int)Four is 3 and (int)Ten is 5.
        /// SensorTapsEnums uses the same names and numbers.
        /// </summary>
        NUM_SENSORDIGITIZATIONTAPS = 6,
        Ten = 5,
        Eight = 4,
        Four = 3,
        Three = 2,
        Two = 1,
        One = 0,
    }
    
    /// <summary>
    /// <para>Enumerator SensorShutterMode</para>
    /// </summary>
    public enum SensorShutterModeEnums {
        /// <summary>
        /// Global is 0 and GlobalReset is 2, so the default of this type is Global.
        /// </summary>
        NUM_SENSORSHUTTERMODE = 3,
        GlobalReset = 2,
        Rolling = 1,
        Global = 0,
    }
    
    /// <summary>
    /// <para>Enumerator SensorTaps</para>
    /// </summary>
    public enum SensorTapsEnums {
        /// <summary>
        /// This matches SensorDigitizationTapsEnums value for value. A cast between the two keeps
        /// the name only while the two stay in step.
        /// </summary>
        NUM_SENSORTAPS = 6,
        Ten = 5,
        Eight = 4,
        Four = 3,
        Three = 2,
        Two = 1,
        One = 0,
    }
    
    /// <summary>
    /// <para>Enumerator SequencerConfigurationMode</para>
    /// </summary>
    public enum SequencerConfigurationModeEnums {
        /// <summary>
        /// Off is 0 and is the default of this type.
        /// </summary>
        NUM_SEQUENCERCONFIGURATIONMODE = 2,
        On = 1,
        Off = 0,
    }
    
    /// <summary>
    /// <para>Enumerator SequencerConfigurationValid</para>
    /// </summary>
    public enum SequencerConfigurationValidEnums {
        /// <summary>
        /// No is 0, so an unset validity field reads as No rather than Yes.
        /// </summary>
        NUM_SEQUENCERCONFIGURATIONVALID = 2,
        Yes = 1,
        No = 0,
    }
    
    /// <summary>
    /// <para>Enumerator SequencerMode</para>
    /// </summary>
    public enum SequencerModeEnums {
        NUM_SEQUENCERMODE = 2,
        On = 1,
        Off = 0,
    }
    
    /// <summary>
    /// <para>Enumerator SequencerSetValid</para>
    /// </summary>
    public enum SequencerSetValidEnums {
        /// <summary>
        /// No is 0 and Yes is 1, the same numbering as SequencerConfigurationValidEnums.
        /// </summary>
        NUM_SEQUENCERSETVALID = 2,
        Yes = 1,
        No = 0,
    }
    
    /// <summary>
    /// <para>Enumerator SequencerTriggerActivation</para>
    /// </summary>
    public enum SequencerTriggerActivationEnums {
        /// <summary>
        /// This ordering starts with RisingEdge at 0, while TriggerActivationEnums starts with
        /// LevelLow at 0. A plain int cast between the two changes the meaning. For example,
        /// (TriggerActivationEnums)(int)SequencerTriggerActivationEnums.RisingEdge gives 0, which
        /// is LevelLow, so conversion has to go by name.
        /// </summary>
        NUM_SEQUENCERTRIGGERACTIVATION = 5,
        LevelLow = 4,
        LevelHigh = 3,
        AnyEdge = 2,
        FallingEdge = 1,
        RisingEdge = 0,
    }
    
    /// <summary>
    /// <para>Enumerator SequencerTriggerSource</para>
    /// </summary>
    public enum SequencerTriggerSourceEnums {
        /// <summary>
        /// Off is 0 and FrameStart is 1. The count of 2 leaves no other sources.
        /// </summary>
        NUM_SEQUENCERTRIGGERSOURCE = 2,
        FrameStart = 1,
        Off = 0,
    }
    
    /// <summary>
    /// <para>Enumerator SerialPortBaudRate</para>
    /// </summary>
    public enum SerialPortBaudRateEnums {
        /// <summary>
        /// The rates are indices, not baud values. (int)Baud115200 is 10 and (int)Baud300 is 0. The
        /// count of 14 covers Baud300 through Baud921600.
        /// </summary>
        NUM_SERIALPORTBAUDRATE = 14,
        Baud921600 = 13,
        Baud460800 = 12,
        Baud230400 = 11,
        Baud115200 = 10,
        Baud57600 = 9,
        Baud38400 = 8,
        Baud19200 = 7,
        Baud14400 = 6,
        Baud9600 = 5,
        Baud4800 = 4,
        Baud2400 = 3,
        Baud1200 = 2,
        Baud600 = 1,
        Baud300 = 0,
    }
    
    /// <summary>
    /// <para>Enumerator SerialPortParity</para>
    /// </summary>
    public enum SerialPortParityEnums {
        /// <summary>
        /// None is 0, so default(SerialPortParityEnums) means no parity.
        /// </summary>
        NUM_SERIALPORTPARITY = 5,
        Space = 4,
        Mark = 3,
        Even = 2,
        Odd = 1,
        None = 0,
    }
    
    /// <summary>
    /// <para>Enumerator SerialPortSelector</para>
    /// </summary>
    public enum SerialPortSelectorEnums {
        /// <summary>
        /// Only one port exists, so the count is 1 and SerialPort0 at 0 is also the default.
        /// </summary>
        NUM_SERIALPORTSELECTOR = 1,
        SerialPort0 = 0,
    }
    
    /// <summary>
    /// <para>Enumerator SerialPortSource</para>
    /// </summary>
    public enum SerialPortSourceEnums {
        /// <summary>
        /// Off comes after the lines at 4 instead of sitting at 0 as in most enums here.
        /// default(SerialPortSourceEnums) is therefore Line0, not Off.
        /// </summary>
        NUM_SERIALPORTSOURCE = 5,
        Off = 4,
        Line3 = 3,
        Line2 = 2,
        Line1 = 1,
        Line0 = 0,
    }
    
    /// <summary>
    /// <para>Enumerator SerialPortStopBits</para>
    /// </summary>
    public enum SerialPortStopBitsEnums {
        /// <summary>
        /// Bits1AndAHalf takes 1 between Bits1 at 0 and Bits2 at 2, so values follow the stop-bit
        /// length in order.
        /// </summary>
        NUM_SERIALPORTSTOPBITS = 3,
        Bits2 = 2,
        Bits1AndAHalf = 1,
        Bits1 = 0,
    }
    
    /// <summary>
    /// <para>Enumerator SoftwareSignalSelector</para>
    /// </summary>
    public enum SoftwareSignalSelectorEnums {
        /// <summary>
        /// The count of 3 covers SoftwareSignal0 to SoftwareSignal2.
        /// </summary>
        NUM_SOFTWARESIGNALSELECTOR = 3,
        SoftwareSignal2 = 2,
        SoftwareSignal1 = 1,
        SoftwareSignal0 = 0,
    }
    
    /// <summary>
    /// <para>Enumerator SourceSelector</para>
    /// </summary>
    public enum SourceSelectorEnums {
        /// <summary>
        /// All is declared first but has the value 3, and the count of 4 includes it, as in
        /// RegionSelectorEnums.
        /// </summary>
        All = 3,
        Source2 = 2,
        Source1 = 1,
        NUM_SOURCESELECTOR = 4,
        Source0 = 0,
    }
    
    /// <summary>
    /// <para>Enumerator StatisticsChannel</para>
    /// </summary>
    public enum StatisticsChannel {
        /// <summary>
        /// Grey is 0 yet is declared after Hue. The count member has no NUM_ prefix and its value
        /// of 7 covers Grey through Lightness.
        /// </summary>
        NumberOfStatisticsChannels = 7,
        Lightness = 6,
        Saturation = 5,
        Hue = 4,
        Grey = 0,
        Blue = 3,
        Green = 2,
        Red = 1,
    }
    
    /// <summary>
    /// <para>Enumerator StreamBufferCountMode</para>
    /// </summary>
    public enum StreamBufferCountModeEnum {
        /// <summary>
        /// Manual is 0 and Auto is 1, the reverse of their order in the text. The count member here
        /// has no underscore.
        /// </summary>
        NUMSTREAMBUFFERCOUNTMODE = 2,
        Manual = 0,
        Auto = 1,
    }
    
    /// <summary>
    /// <para>Enumerator StreamBufferHandlingMode</para>
    /// </summary>
    public enum StreamBufferHandlingModeEnum {
        /// <summary>
        /// OldestFirst is 0 and is therefore the default. NewestFirst at 3 is the highest of the
        /// four real modes.
        /// </summary>
        NUMSTREAMBUFFERHANDLINGMODE = 4,
        NewestFirst = 3,
        NewestOnly = 2,
        OldestFirstOverwrite = 1,
        OldestFirst = 0,
    }
    
    /// <summary>
    /// <para>Enumerator StreamMode</para>
    /// </summary>
    public enum StreamModeEnum {
        /// <summary>
        /// The values run 0 to 2 with a count of 3.
        /// </summary>
        NUMSTREAMMODE = 3,
        MVA = 2,
        LWF = 1,
        Socket = 0,
    }
    
    /// <summary>
    /// <para>Enumerator StreamType</para>
    /// </summary>
    public enum StreamTypeEnum {
        /// <summary>
        /// Custom is 5 here, but in TLTypeEnum Custom is 6 and 5 is Mixed. A cast from
        /// TLTypeEnum.Mixed to this type gives Custom, and TLTypeEnum.Custom at 6 lands on the
        /// count member NUMSTREAMTYPE.
        /// </summary>
        NUMSTREAMTYPE = 6,
        Custom = 5,
        USB3Vision = 4,
        CoaXPress = 3,
        CameraLinkHS = 2,
        CameraLink = 1,
        GigEVision = 0,
    }
    
    /// <UnmanagedType>
    /// <para>Class/Structure: SystemEventRedirector</para>
    /// </UnmanagedType>
    [NativeCppClass()]
    [StructLayout(LayoutKind.Sequential, Size=104)]
    [DebugInfoInPDB()]
    [MiscellaneousBits(64)]
    internal struct SystemEventRedirector {
        
        /// <summary>
        /// StructLayout Size makes the type take 104 bytes even though this single long field names
        /// only the first 8. The remaining 96 bytes have no managed field, so the layout attribute,
        /// not the field list, decides how large a value of this struct is.
        /// </summary>
        private long dty;
    }
    
    /// <summary>
    /// <para>Enumerator TLType</para>
    /// </summary>
    public enum TLTypeEnum {
        /// <summary>
        /// Mixed at 5 is declared before Custom at 6. The values below 5 match StreamTypeEnum, and
        /// the values from 5 up do not.
        /// </summary>
        NUMTLTYPE = 7,
        Mixed = 5,
        Custom = 6,
        USB3Vision = 4,
        CoaXPress = 3,
        CameraLinkHS = 2,
        CameraLink = 1,
        GigEVision = 0,
    }
    
    /// <summary>
    /// <para>Enumerator TestPattern</para>
    /// </summary>
    public enum TestPatternEnums {
        /// <summary>
        /// Off is 0 and is the default. SensorTestPattern is the highest real entry at 2.
        /// </summary>
        NUM_TESTPATTERN = 3,
        SensorTestPattern = 2,
        Increment = 1,
        Off = 0,
    }
    
    /// <summary>
    /// <para>Enumerator TestPatternGeneratorSelector</para>
    /// </summary>
    public enum TestPatternGeneratorSelectorEnums {
        /// <summary>
        /// Sensor is 0 and is declared before the count, and PipelineStart at 1 comes after it.
        /// </summary>
        Sensor = 0,
        NUM_TESTPATTERNGENERATORSELECTOR = 2,
        PipelineStart = 1,
    }
    
    /// <summary>
    /// <para>Enumerator TimerSelector</para>
    /// </summary>
    public enum TimerSelectorEnums {
        /// <summary>
        /// The count of 3 covers Timer0 to Timer2.
        /// </summary>
        NUM_TIMERSELECTOR = 3,
        Timer2 = 2,
        Timer1 = 1,
        Timer0 = 0,
    }
    
    /// <summary>
    /// <para>Enumerator TimerStatus</para>
    /// </summary>
    public enum TimerStatusEnums {
        /// <summary>
        /// TimerIdle is 0 and is the default. The remaining states count upward to TimerCompleted
        /// at 3.
        /// </summary>
        NUM_TIMERSTATUS = 4,
        TimerCompleted = 3,
        TimerActive = 2,
        TimerTriggerWait = 1,
        TimerIdle = 0,
    }
    
    /// <summary>
    /// <para>Enumerator TimerTriggerActivation</para>
    /// </summary>
    public enum TimerTriggerActivationEnums {
        /// <summary>
        /// This uses the same order as SequencerTriggerActivationEnums, with RisingEdge at 0, and
        /// not the order of TriggerActivationEnums.
        /// </summary>
        LevelLow = 4,
        LevelHigh = 3,
        AnyEdge = 2,
        FallingEdge = 1,
        RisingEdge = 0,
        NUM_TIMERTRIGGERACTIVATION = 5,
    }
    
    /// <summary>
    /// <para>Enumerator TimerTriggerSource</para>
    /// </summary>
    public enum TimerTriggerSourceEnums {
        /// <summary>
        /// The values run 0 to 43 with no gaps, which gives the count of 44. Line0 is 14 here, 1 in
        /// TriggerSourceEnums and 0 in TransferTriggerSourceEnums, so a source has to be mapped by
        /// name between these enums and never by its number.
        /// </summary>
        Action0 = 38,
        Counter1End = 24,
        Counter0End = 23,
        Counter1Start = 21,
        Counter0Start = 20,
        UserOutput2 = 19,
        UserOutput1 = 18,
        UserOutput0 = 17,
        Line2 = 16,
        Line1 = 15,
        Line0 = 14,
        ExposureEnd = 13,
        ExposureStart = 12,
        FrameBurstStart = 7,
        FrameStart = 5,
        AcquisitionStart = 2,
        Off = 0,
        NUM_TIMERTRIGGERSOURCE = 44,
        LinkTrigger2 = 43,
        LinkTrigger1 = 42,
        LinkTrigger0 = 41,
        Action2 = 40,
        Action1 = 39,
        SoftwareSignal2 = 37,
        SoftwareSignal1 = 36,
        SoftwareSignal0 = 35,
        Encoder2 = 34,
        Encoder1 = 33,
        Encoder0 = 32,
        Timer2End = 31,
        Timer1End = 30,
        Timer0End = 29,
        Timer2Start = 28,
        Timer1Start = 27,
        Timer0Start = 26,
        Counter2End = 25,
        Counter2Start = 22,
        LineEnd = 11,
        LineStart = 10,
        LineTrigger = 9,
        FrameBurstEnd = 8,
        FrameEnd = 6,
        FrameTrigger = 4,
        AcquisitionEnd = 3,
        AcquisitionTrigger = 1,
    }
    
    /// <summary>
    /// <para>Enumerator TransferComponentSelector</para>
    /// </summary>
    public enum TransferComponentSelectorEnums {
        /// <summary>
        /// All is 3 and is counted in the total of 4. Red at 0 is the default.
        /// </summary>
        All = 3,
        NUM_TRANSFERCOMPONENTSELECTOR = 4,
        Blue = 2,
        Green = 1,
        Red = 0,
    }
    
    /// <summary>
    /// <para>Enumerator TransferControlMode</para>
    /// </summary>
    public enum TransferControlModeEnums {
        /// <summary>
        /// Basic is 0, so an unset control mode reads as Basic.
        /// </summary>
        NUM_TRANSFERCONTROLMODE = 3,
        UserControlled = 2,
        Automatic = 1,
        Basic = 0,
    }
    
    /// <summary>
    /// <para>Enumerator TransferOperationMode</para>
    /// </summary>
    public enum TransferOperationModeEnums {
        /// <summary>
        /// Continuous is 0 and MultiBlock is 1.
        /// </summary>
        NUM_TRANSFEROPERATIONMODE = 2,
        MultiBlock = 1,
        Continuous = 0,
    }
    
    /// <summary>
    /// <para>Enumerator TransferQueueMode</para>
    /// </summary>
    public enum TransferQueueModeEnums {
        /// <summary>
        /// FirstInFirstOut is the only mode, so the count is 1 and the default is FirstInFirstOut.
        /// </summary>
        NUM_TRANSFERQUEUEMODE = 1,
        FirstInFirstOut = 0,
    }
    
    /// <summary>
    /// <para>Enumerator TransferSelector</para>
    /// </summary>
    public enum TransferSelectorEnums {
        /// <summary>
        /// Like the other selectors with All, All here is 3 and is included in the count of 4.
        /// </summary>
        All = 3,
        NUM_TRANSFERSELECTOR = 4,
        Stream2 = 2,
        Stream1 = 1,
        Stream0 = 0,
    }
    
    /// <summary>
    /// <para>Enumerator TransferStatusSelector</para>
    /// </summary>
    public enum TransferStatusSelectorEnums {
        /// <summary>
        /// Streaming is 0 and is therefore the default. QueueOverflow is the highest at 4.
        /// </summary>
        NUM_TRANSFERSTATUSSELECTOR = 5,
        QueueOverflow = 4,
        Stopped = 3,
        Stopping = 2,
        Paused = 1,
        Streaming = 0,
    }
    
    /// <summary>
    /// <para>Enumerator TransferTriggerActivation</para>
    /// </summary>
    public enum TransferTriggerActivationEnums {
        /// <summary>
        /// This uses the same numbering as TimerTriggerActivationEnums, with the count declared
        /// last at 5.
        /// </summary>
        LevelLow = 4,
        LevelHigh = 3,
        AnyEdge = 2,
        FallingEdge = 1,
        RisingEdge = 0,
        NUM_TRANSFERTRIGGERACTIVATION = 5,
    }
    
    /// <summary>
    /// <para>Enumerator TransferTriggerMode</para>
    /// </summary>
    public enum TransferTriggerModeEnums {
        /// <summary>
        /// Off is 0 and On is 1, and the count follows at 2.
        /// </summary>
        On = 1,
        Off = 0,
        NUM_TRANSFERTRIGGERMODE = 2,
    }
    
    /// <summary>
    /// <para>Enumerator TransferTriggerSelector</para>
    /// </summary>
    public enum TransferTriggerSelectorEnums {
        /// <summary>
        /// TransferStart is 0 and TransferBurstStop is 7, and the count of 8 covers all eight.
        /// </summary>
        NUM_TRANSFERTRIGGERSELECTOR = 8,
        TransferBurstStop = 7,
        TransferBurstStart = 6,
        TransferActive = 5,
        TransferResume = 4,
        TransferPause = 3,
        TransferAbort = 2,
        TransferStop = 1,
        TransferStart = 0,
    }
    
    /// <summary>
    /// <para>Enumerator TransferTriggerSource</para>
    /// </summary>
    public enum TransferTriggerSourceEnums {
        /// <summary>
        /// The values run 0 to 20 with no gaps, which gives the count of 21. Line0 is 0 here and is
        /// therefore the default, unlike in the other trigger-source enums.
        /// </summary>
        Action0 = 18,
        Counter1End = 7,
        Counter0End = 6,
        Counter1Start = 4,
        Counter0Start = 3,
        Line2 = 2,
        Line1 = 1,
        Line0 = 0,
        NUM_TRANSFERTRIGGERSOURCE = 21,
        Action2 = 20,
        Action1 = 19,
        SoftwareSignal2 = 17,
        SoftwareSignal1 = 16,
        SoftwareSignal0 = 15,
        Timer2End = 14,
        Timer1End = 13,
        Timer0End = 12,
        Timer2Start = 11,
        Timer1Start = 10,
        Timer0Start = 9,
        Counter2End = 8,
        Counter2Start = 5,
    }
    
    /// <summary>
    /// <para>Enumerator TriggerActivation</para>
    /// </summary>
    public enum TriggerActivationEnums {
        /// <summary>
        /// Level values come first here, with LevelLow at 0 and RisingEdge at 3. This is the
        /// reverse of the activation enums above, so the default is LevelLow.
        /// </summary>
        NUM_TRIGGERACTIVATION = 5,
        AnyEdge = 4,
        RisingEdge = 3,
        FallingEdge = 2,
        LevelHigh = 1,
        LevelLow = 0,
    }
    
    /// <summary>
    /// <para>Enumerator TriggerMode</para>
    /// </summary>
    public enum TriggerModeEnums {
        /// <summary>
        /// Off is 0, so an unset trigger mode reads as Off.
        /// </summary>
        NUM_TRIGGERMODE = 2,
        On = 1,
        Off = 0,
    }
    
    /// <summary>
    /// <para>Enumerator TriggerOverlap</para>
    /// </summary>
    public enum TriggerOverlapEnums {
        /// <summary>
        /// Off is 0 and PreviousFrame is 2, with a count of 3.
        /// </summary>
        NUM_TRIGGEROVERLAP = 3,
        PreviousFrame = 2,
        ReadOut = 1,
        Off = 0,
    }
    
    /// <summary>
    /// <para>Enumerator TriggerSelector</para>
    /// </summary>
    public enum TriggerSelectorEnums {
        /// <summary>
        /// AcquisitionStart is 0 and is therefore the default selector.
        /// </summary>
        NUM_TRIGGERSELECTOR = 3,
        FrameBurstStart = 2,
        FrameStart = 1,
        AcquisitionStart = 0,
    }
    
    /// <summary>
    /// <para>Enumerator TriggerSource</para>
    /// </summary>
    public enum TriggerSourceEnums {
        /// <summary>
        /// Software is 0 and Line0 is 1. The values run 0 to 15 with a count of 16.
        /// </summary>
        NUM_TRIGGERSOURCE = 16,
        Action0 = 15,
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
        Software = 0,
    }
    
    /// <summary>
    /// <para>Enumerator UserOutputSelector</para>
    /// </summary>
    public enum UserOutputSelectorEnums {
        /// <summary>
        /// The count of 4 is declared last, after UserOutput0 to UserOutput3.
        /// </summary>
        UserOutput3 = 3,
        UserOutput2 = 2,
        UserOutput1 = 1,
        UserOutput0 = 0,
        NUM_USEROUTPUTSELECTOR = 4,
    }
    
    /// <summary>
    /// <para>Enumerator UserSetDefault</para>
    /// </summary>
    public enum UserSetDefaultEnums {
        /// <summary>
        /// This uses the same names and numbers as UserSetSelectorEnums, so a cast between the two
        /// keeps the meaning. Default is 0 and UserSet1 is 2.
        /// </summary>
        NUM_USERSETDEFAULT = 3,
        UserSet1 = 2,
        UserSet0 = 1,
        Default = 0,
    }
    
    /// <summary>
    /// <para>Enumerator UserSetSelector</para>
    /// </summary>
    public enum UserSetSelectorEnums {
        NUM_USERSETSELECTOR = 3,
        UserSet1 = 2,
        UserSet0 = 1,
        Default = 0,
    }
    
    /// <summary>
    /// <para>Enumerator WhiteClipSelector</para>
    /// </summary>
    public enum WhiteClipSelectorEnums {
        /// <summary>
        /// Unlike the other selectors here, All is 0 and therefore the default. Y at 4 falls
        /// between Blue and U, and the count of 9 covers All through Tap2.
        /// </summary>
        All = 0,
        Y = 4,
        NUM_WHITECLIPSELECTOR = 9,
        Tap2 = 8,
        Tap1 = 7,
        V = 6,
        U = 5,
        Blue = 3,
        Green = 2,
        Red = 1,
    }
}
namespace SpinnakerNET.GenApi {
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Enumerator AccessMode
    /// </summary>
    public enum AccessMode : int {
        /// <summary>
        /// The values climb from NI at 0 to RW at 4. There is no count member, and
        /// default(AccessMode) is NI.
        /// </summary>
        RW = 4,
        RO = 3,
        WO = 2,
        NA = 1,
        NI = 0,
    }
    
    /// <summary>
    /// Enumerator CachingMode
    /// </summary>
    public enum CachingMode : int {
        /// <summary>
        /// NoCache is 0 and is the default. WriteAround is the highest value at 2.
        /// </summary>
        WriteAround = 2,
        WriteThrough = 1,
        NoCache = 0,
    }
    
    /// <summary>
    /// Interface IBase
    /// </summary>
    public interface IBase {
        
        /// <summary>
        /// This is the only member of IBase. Both ISelector and IPort extend IBase, so access mode
        /// is the one thing a port and a node share.
        /// </summary>
        AccessMode AccessMode {
            get;
        }
    }
    
    /// <summary>
    /// Interface IBool
    /// </summary>
    public interface IBool : SpinnakerNET.GenApi.IValue {

        /// <summary>
        /// MarshalAs U1 on the getter's return and on the setter's parameter makes interop pass the
        /// bool as one byte instead of the four-byte default.
        /// </summary>
        bool Value {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }
    }
    
    /// <summary>
    /// Interface ICategory
    /// </summary>
    public interface ICategory : SpinnakerNET.GenApi.IValue {
        
        /// <summary>
        /// Members of a category are exposed as IValue, so each one can also be read as an INode
        /// through inheritance.
        /// </summary>
        IValue[] Features {
            get;
        }
    }
    
    /// <summary>
    /// Interface ICommand
    /// </summary>
    public interface ICommand : SpinnakerNET.GenApi.IValue {
        
        /// <summary>
        /// Execute takes no arguments and returns nothing, so a command node reports no outcome
        /// through this call.
        /// </summary>
        void Execute();
    }
    
    /// <summary>
    /// Interface IDeviceInfo
    /// </summary>
    public interface IDeviceInfo {
        
        /// <summary>
        /// IDeviceInfo extends none of the node interfaces, so it has no access mode or visibility,
        /// only read-only descriptive strings and versions.
        /// </summary>
        string ModelName {
            get;
        }
        
        string VendorName {
            get;
        }
        
        string ToolTip {
            get;
        }
        
        string StandardNameSpace {
            get;
        }
        
        /// <summary>
        /// Versions are System.Version values, while GenApiBuild is carried separately as a short.
        /// </summary>
        System.Version GenApiVersion {
            get;
        }
        
        short GenApiBuild {
            get;
        }
        
        System.Version SchemaVersion {
            get;
        }
        
        System.Version DeviceVersion {
            get;
        }
        
        string ProductGuid {
            get;
        }
        
        string VersionGuid {
            get;
        }
    }
    
    /// <summary>
    /// Interface IEnum
    /// </summary>
    public interface IEnum : SpinnakerNET.GenApi.IValue {
        
        /// <summary>
        /// Entries returns the concrete EnumEntry type, whereas GetEntryByName returns the
        /// IEnumEntry interface. Value is typed EnumValue and not long.
        /// </summary>
        EnumEntry[] Entries {
            get;
        }
        
        string[] Symbolics {
            get;
        }
        
        EnumValue Value {
            get;
            set;
        }
        
        IEnumEntry GetEntryByName(string name);
    }
    
    /// <summary>
    /// Interface IEnumEntry
    /// </summary>
    public interface IEnumEntry : SpinnakerNET.GenApi.IValue {
        
        /// <summary>
        /// Each entry pairs a symbolic string with a long number.
        /// </summary>
        string Symbolic {
            get;
        }
        
        long Value {
            get;
        }
    }
    
    /// <summary>
    /// Interface IFloat
    /// </summary>
    public interface IFloat : SpinnakerNET.GenApi.IValue {
        
        /// <summary>
        /// Increment, Max and Min are doubles like Value. Unit is a string, a member that IInteger
        /// does not have.
        /// </summary>
        double Increment {
            get;
        }
        
        double Max {
            get;
        }
        
        double Min {
            get;
        }
        
        Representation Representation {
            get;
        }
        
        double Value {
            get;
            set;
        }
        
        string Unit {
            get;
        }
    }
    
    /// <summary>
    /// Interface IInteger
    /// </summary>
    public interface IInteger : SpinnakerNET.GenApi.IValue {
        
        /// <summary>
        /// The integer counterpart of IFloat uses long for bounds, step and value, and has no Unit.
        /// </summary>
        long Increment {
            get;
        }
        
        long Max {
            get;
        }
        
        long Min {
            get;
        }
        
        Representation Representation {
            get;
        }
        
        long Value {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Interface INode
    /// </summary>
    public interface INode : SpinnakerNET.GenApi.ISelector {

        /// <summary>
        /// INode extends ISelector, so every node also reports IsSelector, its selected and
        /// selecting features, and AccessMode from IBase.
        /// </summary>
        string DisplayName {
            get;
        }
        
        string Name {
            get;
        }
        
        NameSpace NameSpace {
            get;
        }

        string ToolTip {
            get;
        }
        
        string Description {
            get;
        }
        
        string QualifiedName {
            get;
        }
        
        Visibility Visibility {
            get;
        }
        
        /// <summary>
        /// This and the other bool getters in INode use MarshalAs U1, so each is marshalled as a
        /// single byte.
        /// </summary>
        bool IsStreamable {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }
        
        bool IsCachable {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }
        
        CachingMode CachingMode {
            get;
        }
        
        /// <summary>
        /// The polling time is a long, the same type as the elapsedTime passed to INodeMap.Poll.
        /// </summary>
        long PollingTime {
            get;
        }
        
        string EventID {
            get;
        }
        
        /// <summary>
        /// Invalidate is called on a single node, while INodeMap.InvalidateNodes takes no node and
        /// acts on the map.
        /// </summary>
        void Invalidate();
        
        /// <summary>
        /// The two Impose methods take the AccessMode and Visibility enums declared in this
        /// namespace.
        /// </summary>
        void ImposeAccessMode(AccessMode accessMode);
        
        void ImposeVisibility(Visibility visibility);
        
        /// <summary>
        /// Children is an array, while Alias is a single INode.
        /// </summary>
        INode[] Children {
            get;
        }
        
        INode Alias {
            get;
        }
        
        /// <summary>
        /// Browsable(false) hides NodeMap from property grids and designers that honour
        /// System.ComponentModel's BrowsableAttribute.
        /// </summary>
        [Browsable(false)]
        SpinnakerNET.GenApi.NodeMap NodeMap {
            get;
        }
        
        /// <summary>
        /// VerifyWrite and VerifyRead are the only settable bool members of INode, and both marshal
        /// as one byte in each direction.
        /// </summary>
        bool VerifyWrite {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }
        
        bool VerifyRead {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }
        
        /// <summary>
        /// Properties are keyed by string and are hidden from browsing like NodeMap.
        /// </summary>
        [Browsable(false)]
        System.Collections.Generic.Dictionary<string, SpinnakerNET.GenApi.Property> Properties {
            get;
        }
        
        /// <summary>
        /// Handlers receive the INode that raised the event, as NodeEventHandler defines at the end
        /// of this namespace.
        /// </summary>
        event NodeEventHandler Updated;
        
        /// <summary>
        /// The availability, implementation, readability, register and writability flags are each
        /// hidden from property browsers.
        /// </summary>
        [Browsable(false)]
        bool IsAvailable {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }
        
        [Browsable(false)]
        bool IsImplemented {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }
        
        [Browsable(false)]
        bool IsReadable {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }
        
        [Browsable(false)]
        bool IsRegister {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }
        
        [Browsable(false)]
        bool IsWritable {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }
        
        /// <summary>
        /// IsVisible compares against a caller-given Visibility level and returns a byte-marshalled
        /// bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsVisible(Visibility reference);
    }
    
    /// <summary>
    /// Interface INodeMap
    /// </summary>
    [DefaultMember("Item")]
    public interface INodeMap : System.Collections.Generic.IDictionary<string, INode> {

        /// <summary>
        /// INodeMap inherits IDictionary&lt;string, INode&gt;, and DefaultMember("Item") names its
        /// string indexer as the default member. Connect is overloaded with and without a name.
        /// </summary>
        void Connect(SpinnakerNET.GenApi.Port port, string name);
        
        void Connect(SpinnakerNET.GenApi.Port port);
        
        /// <summary>
        /// The constraint accepts any interface in the INode chain. For example,
        /// GetNode&lt;IInteger&gt;(name) compiles because IInteger reaches INode through IValue,
        /// while a type outside that chain does not compile.
        /// </summary>
        NodeType GetNode<NodeType>(string name) where NodeType : INode;
        
        void InvalidateNodes();
        
        /// <summary>
        /// Poll takes the elapsed time as a long.
        /// </summary>
        void Poll(long elapsedTime);
    }
    
    /// <summary>
    /// Interface IPort
    /// </summary>
    public interface IPort : SpinnakerNET.GenApi.IBase {
        
        /// <summary>
        /// The byte[] overloads take the address first and read the size from the array. The IntPtr
        /// overloads take the buffer first and need an explicit length, because a pointer carries
        /// no size.
        /// </summary>
        void Read(long address, byte[] buffer);
        
        void Read(System.IntPtr buffer, long address, long length);
        
        void Write(long address, byte[] buffer);
        
        void Write(System.IntPtr buffer, long address, long length);
    }
    
    /// <summary>
    /// Interface IRegister
    /// </summary>
    public interface IRegister : SpinnakerNET.GenApi.IValue {
        
        /// <summary>
        /// Address and Length are longs, matching the long lengths passed to the IntPtr overloads
        /// below.
        /// </summary>
        long Address {
            get;
        }
        
        long Length {
            get;
        }
        
        /// <summary>
        /// The out parameter means this overload assigns the array itself, while the IntPtr
        /// overload fills caller-owned memory of the given length.
        /// </summary>
        void Read(out byte[] buffer);
        
        void Read(System.IntPtr buffer, long length);
        
        void Write(byte[] buffer);
        
        void Write(System.IntPtr buffer, long length);
    }
    
    /// <summary>
    /// Interface ISelector
    /// </summary>
    public interface ISelector : SpinnakerNET.GenApi.IBase {

        /// <summary>
        /// IsSelector marshals as one byte. SelectedFeatures and SelectingFeatures both return
        /// IValue arrays.
        /// </summary>
        bool IsSelector {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }
        
        IValue[] SelectedFeatures {
            get;
        }
        
        IValue[] SelectingFeatures {
            get;
        }
    }
    
    /// <summary>
    /// Interface IString
    /// </summary>
    public interface IString : SpinnakerNET.GenApi.IValue {
        
        /// <summary>
        /// The string node exposes only a readable and writable Value beyond what IValue inherits.
        /// </summary>
        string Value {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Interface IValue
    /// </summary>
    public interface IValue : INode {
        
        /// <summary>
        /// Every typed value interface here extends IValue, so each one inherits FromString
        /// alongside its own typed Value.
        /// </summary>
        void FromString(string value);
    }
    
    /// <summary>
    /// Enumerator NameSpace
    /// </summary>
    public enum NameSpace : int {
        /// <summary>
        /// Custom is 0, so default(NameSpace) is Custom and not Standard.
        /// </summary>
        Standard = 1,
        Custom = 0,
    }
    
    /// <summary>
    /// Handlers get the node that changed and return nothing.
    /// </summary>
    public delegate void NodeEventHandler(INode node);
    
    /// <summary>
    /// Enumerator Representation
    /// </summary>
    public enum Representation : int {
        /// <summary>
        /// Boolean is declared last but has the value 2. The values run 0 to 4 with Linear as the
        /// default.
        /// </summary>
        HexNumber = 4,
        PureNumber = 3,
        Logarithmic = 1,
        Linear = 0,
        Boolean = 2,
    }
    
    /// <summary>
    /// Enumerator Visibility
    /// </summary>
    public enum Visibility : int {
        /// <summary>
        /// The values rise from Beginner at 0 to Invisible at 3, and this is the type that
        /// INode.IsVisible takes as its reference.
        /// </summary>
        Invisible = 3,
        Guru = 2,
        Expert = 1,
        Beginner = 0,
    }
}
