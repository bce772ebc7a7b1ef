/*
 * Defines the numeric values for a camera's feature settings and the interfaces that describe
 * feature nodes, their maps, ports and device information. The enums cover pixel formats and
 * sizes, triggers, timers, transfers, serial ports, the sequencer, regions and 3D scan output.
 * Most of them end with a NUM_ or NUM sentinel equal to the number of real members. The GenApi
 * interfaces form a chain: IBase supplies an access mode, ISelector adds selector links, INode
 * adds metadata, flags, invalidation and an Updated event, and IValue adds FromString. Typed
 * interfaces such as IInteger or IEnum build on IValue, and INodeMap indexes nodes by name. No
 * logic runs here, so the assigned numbers and inheritance links are the whole contract.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;

namespace SpinnakerNET
{
	/// <summary>
	/// Members are declared from the highest value down, and R12 is placed last. Values 0 through
	/// 230 each appear once, so NUM_PIXELFORMATINFOSELECTOR = 231 is both the member count and one
	/// past the largest real value. A loop or array sized by the sentinel must stop before it.
	/// </summary>
	public enum PixelFormatInfoSelectorEnums
	{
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
		YCbCr601_422_8_CbYCrY = 190,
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
		YCbCr422_8 = 173,
		YCbCr411_8_CbYYCrYY = 172,
		YCbCr411_8 = 171,
		YCbCr12p_CbYCr = 170,
		YCbCr12_CbYCr = 169,
		YCbCr10p_CbYCr = 168,
		YCbCr10_CbYCr = 167,
		YCbCr8_CbYCr = 166,
		YCbCr8 = 165,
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
		R10 = 76,
		R8 = 75,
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
		/// R12 is declared last, but its value 77 falls between R10 (76) and R16 (78). Only the
		/// number matters when converting to or from an integer, so the position in the source has
		/// no effect.
		/// </summary>
		R12 = 77
	}

	/// <summary>
	/// This enum has no sentinel, and its values are not contiguous: 0 through 4, then a jump to
	/// 1000 for the custom namespace. It cannot serve as a dense array index.
	/// </summary>
	public enum PixelFormatNamespaceID
	{
		SPINNAKER_PIXELFORMAT_NAMESPACE_CUSTOM_ID = 1000,
		SPINNAKER_PIXELFORMAT_NAMESPACE_PFNC_32BIT = 4,
		SPINNAKER_PIXELFORMAT_NAMESPACE_PFNC_16BIT = 3,
		SPINNAKER_PIXELFORMAT_NAMESPACE_IIDC = 2,
		SPINNAKER_PIXELFORMAT_NAMESPACE_GEV = 1,
		SPINNAKER_PIXELFORMAT_NAMESPACE_UNKNOWN = 0
	}

	/// <summary>
	/// The value is an ordinal, not a bit count. Bpp8 is 3 and Bpp32 is 11, so bits-per-pixel
	/// arithmetic must map from the member, not cast it to int. The sentinel 16 counts the members
	/// 0 through 15.
	/// </summary>
	public enum PixelSizeEnums
	{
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
		Bpp1 = 0
	}

	/// <summary>
	/// Has four values, 0 to 3, and no sentinel. The values rise in the same order as the numbers
	/// in the member names.
	/// </summary>
	public enum PolarizationQuadrant
	{
		QUADRANT_I135 = 3,
		QUADRANT_I90 = 2,
		QUADRANT_I45 = 1,
		QUADRANT_I0 = 0
	}

	public enum RegionDestinationEnums
	{
		NUM_REGIONDESTINATION = 3,
		Stream2 = 2,
		Stream1 = 1,
		Stream0 = 0
	}

	public enum RegionModeEnums
	{
		NUM_REGIONMODE = 2,
		On = 1,
		Off = 0
	}

	/// <summary>
	/// All is a real member with value 3 and is counted by NUM_REGIONSELECTOR = 4. A loop from 0 up
	/// to the sentinel visits Region0, Region1, Region2 and then All.
	/// </summary>
	public enum RegionSelectorEnums
	{
		All = 3,
		NUM_REGIONSELECTOR = 4,
		Region2 = 2,
		Region1 = 1,
		Region0 = 0
	}

	/// <summary>
	/// Custom = 7 is declared after General but holds the highest real value. The sentinel 8 counts
	/// all eight members, Custom included.
	/// </summary>
	public enum RgbTransformLightSourceEnums
	{
		NUM_RGBTRANSFORMLIGHTSOURCE = 8,
		Shade8000K = 6,
		Cloudy6500K = 5,
		Daylight5000K = 4,
		CoolFluorescent4000K = 3,
		WarmFluorescent3000K = 2,
		Tungsten2800K = 1,
		General = 0,
		Custom = 7
	}

	/// <summary>
	/// Uses the same names and numbers as Scan3dCoordinateTransformSelectorEnums. It is a separate
	/// type, so a value moves between the two only by an explicit cast, which keeps the member
	/// because the numbers agree.
	/// </summary>
	public enum Scan3dCoordinateReferenceSelectorEnums
	{
		NUM_SCAN3DCOORDINATEREFERENCESELECTOR = 6,
		TranslationZ = 5,
		TranslationY = 4,
		TranslationX = 3,
		RotationZ = 2,
		RotationY = 1,
		RotationX = 0
	}

	public enum Scan3dCoordinateSelectorEnums
	{
		NUM_SCAN3DCOORDINATESELECTOR = 3,
		CoordinateC = 2,
		CoordinateB = 1,
		CoordinateA = 0
	}

	public enum Scan3dCoordinateSystemEnums
	{
		NUM_SCAN3DCOORDINATESYSTEM = 3,
		Cylindrical = 2,
		Spherical = 1,
		Cartesian = 0
	}

	public enum Scan3dCoordinateSystemReferenceEnums
	{
		NUM_SCAN3DCOORDINATESYSTEMREFERENCE = 2,
		Transformed = 1,
		Anchor = 0
	}

	public enum Scan3dCoordinateTransformSelectorEnums
	{
		NUM_SCAN3DCOORDINATETRANSFORMSELECTOR = 6,
		TranslationZ = 5,
		TranslationY = 4,
		TranslationX = 3,
		RotationZ = 2,
		RotationY = 1,
		RotationX = 0
	}

	public enum Scan3dDistanceUnitEnums
	{
		NUM_SCAN3DDISTANCEUNIT = 2,
		Inch = 1,
		Millimeter = 0
	}

	public enum Scan3dOutputModeEnums
	{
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
		UncalibratedC = 0
	}

	/// <summary>
	/// The value is an ordinal, not a tap count: Eight is 4 and Ten is 5. SensorTapsEnums repeats
	/// this numbering exactly.
	/// </summary>
	public enum SensorDigitizationTapsEnums
	{
		NUM_SENSORDIGITIZATIONTAPS = 6,
		Ten = 5,
		Eight = 4,
		Four = 3,
		Three = 2,
		Two = 1,
		One = 0
	}

	public enum SensorShutterModeEnums
	{
		NUM_SENSORSHUTTERMODE = 3,
		GlobalReset = 2,
		Rolling = 1,
		Global = 0
	}

	public enum SensorTapsEnums
	{
		NUM_SENSORTAPS = 6,
		Ten = 5,
		Eight = 4,
		Four = 3,
		Three = 2,
		Two = 1,
		One = 0
	}

	public enum SequencerConfigurationModeEnums
	{
		NUM_SEQUENCERCONFIGURATIONMODE = 2,
		On = 1,
		Off = 0
	}

	public enum SequencerConfigurationValidEnums
	{
		NUM_SEQUENCERCONFIGURATIONVALID = 2,
		Yes = 1,
		No = 0
	}

	public enum SequencerModeEnums
	{
		NUM_SEQUENCERMODE = 2,
		On = 1,
		Off = 0
	}

	public enum SequencerSetValidEnums
	{
		NUM_SEQUENCERSETVALID = 2,
		Yes = 1,
		No = 0
	}

	/// <summary>
	/// RisingEdge is 0 and LevelLow is 4 here, matching the timer and transfer activation enums.
	/// TriggerActivationEnums reverses this, so an int cast between them changes the meaning. For
	/// example, casting SequencerTriggerActivationEnums.RisingEdge to TriggerActivationEnums yields
	/// LevelLow.
	/// </summary>
	public enum SequencerTriggerActivationEnums
	{
		NUM_SEQUENCERTRIGGERACTIVATION = 5,
		LevelLow = 4,
		LevelHigh = 3,
		AnyEdge = 2,
		FallingEdge = 1,
		RisingEdge = 0
	}

	public enum SequencerTriggerSourceEnums
	{
		NUM_SEQUENCERTRIGGERSOURCE = 2,
		FrameStart = 1,
		Off = 0
	}

	/// <summary>
	/// The value is an ordinal, not a rate: Baud9600 is 5 and Baud115200 is 10. The actual rate
	/// must be taken from the member name.
	/// </summary>
	public enum SerialPortBaudRateEnums
	{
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
		Baud300 = 0
	}

	public enum SerialPortParityEnums
	{
		NUM_SERIALPORTPARITY = 5,
		Space = 4,
		Mark = 3,
		Even = 2,
		Odd = 1,
		None = 0
	}

	public enum SerialPortSelectorEnums
	{
		NUM_SERIALPORTSELECTOR = 1,
		SerialPort0 = 0
	}

	/// <summary>
	/// Off has the highest real value, 4, not 0 as in most on/off enums here. A zero-initialised
	/// field of this type therefore means Line0, not Off.
	/// </summary>
	public enum SerialPortSourceEnums
	{
		NUM_SERIALPORTSOURCE = 5,
		Off = 4,
		Line3 = 3,
		Line2 = 2,
		Line1 = 1,
		Line0 = 0
	}

	public enum SerialPortStopBitsEnums
	{
		NUM_SERIALPORTSTOPBITS = 3,
		Bits2 = 2,
		Bits1AndAHalf = 1,
		Bits1 = 0
	}

	public enum SoftwareSignalSelectorEnums
	{
		NUM_SOFTWARESIGNALSELECTOR = 3,
		SoftwareSignal2 = 2,
		SoftwareSignal1 = 1,
		SoftwareSignal0 = 0
	}

	/// <summary>
	/// As in RegionSelectorEnums, All = 3 is counted by the sentinel 4. The members are declared
	/// out of numeric order, which does not change their values.
	/// </summary>
	public enum SourceSelectorEnums
	{
		All = 3,
		NUM_SOURCESELECTOR = 4,
		Source0 = 0,
		Source2 = 2,
		Source1 = 1
	}

	/// <summary>
	/// The sentinel here is named NumberOfStatisticsChannels. Grey is 0 and the other channels fill
	/// 1 to 6, so the sentinel 7 can size an array indexed by the enum value.
	/// </summary>
	public enum StatisticsChannel
	{
		NumberOfStatisticsChannels = 7,
		Lightness = 6,
		Saturation = 5,
		Hue = 4,
		Grey = 0,
		Blue = 3,
		Green = 2,
		Red = 1
	}

	public enum StreamBufferCountModeEnum
	{
		NUMSTREAMBUFFERCOUNTMODE = 2,
		Manual = 0,
		Auto = 1
	}

	public enum StreamBufferHandlingModeEnum
	{
		NUMSTREAMBUFFERHANDLINGMODE = 4,
		NewestFirst = 3,
		NewestOnly = 2,
		OldestFirstOverwrite = 1,
		OldestFirst = 0
	}

	/// <summary>
	/// Socket = 0 is an ordinary member even though it is declared before the sentinel.
	/// NUMSTREAMMODE = 3 counts Socket, LWF and MVA. Sentinels in the stream enums drop the
	/// underscore after NUM.
	/// </summary>
	public enum StreamModeEnum
	{
		Socket = 0,
		NUMSTREAMMODE = 3,
		MVA = 2,
		LWF = 1
	}

	/// <summary>
	/// Shares values 0 to 4 with TLTypeEnum, but Custom is 5 here and 6 there, where 5 is Mixed.
	/// Casting a TLTypeEnum to this type turns Mixed into Custom and Custom into this enum's
	/// sentinel.
	/// </summary>
	public enum StreamTypeEnum
	{
		NUMSTREAMTYPE = 6,
		USB3Vision = 4,
		CoaXPress = 3,
		CameraLinkHS = 2,
		CameraLink = 1,
		GigEVision = 0,
		Custom = 5
	}

	/// <summary>
	/// Mixed (5) has no counterpart in StreamTypeEnum, which is why Custom is one higher here.
	/// </summary>
	public enum TLTypeEnum
	{
		NUMTLTYPE = 7,
		Mixed = 5,
		USB3Vision = 4,
		CoaXPress = 3,
		CameraLinkHS = 2,
		CameraLink = 1,
		GigEVision = 0,
		Custom = 6
	}

	public enum TestPatternEnums
	{
		NUM_TESTPATTERN = 3,
		SensorTestPattern = 2,
		Increment = 1,
		Off = 0
	}

	public enum TestPatternGeneratorSelectorEnums
	{
		NUM_TESTPATTERNGENERATORSELECTOR = 2,
		PipelineStart = 1,
		Sensor = 0
	}

	public enum TimerSelectorEnums
	{
		NUM_TIMERSELECTOR = 3,
		Timer2 = 2,
		Timer1 = 1,
		Timer0 = 0
	}

	public enum TimerStatusEnums
	{
		NUM_TIMERSTATUS = 4,
		TimerCompleted = 3,
		TimerActive = 2,
		TimerTriggerWait = 1,
		TimerIdle = 0
	}

	public enum TimerTriggerActivationEnums
	{
		NUM_TIMERTRIGGERACTIVATION = 5,
		LevelLow = 4,
		LevelHigh = 3,
		AnyEdge = 2,
		FallingEdge = 1,
		RisingEdge = 0
	}

	/// <summary>
	/// Line0 is 14 here but 1 in TriggerSourceEnums. Sources with the same name cannot be shared
	/// between these enums by casting. The sentinel 44 counts the members 0 through 43.
	/// </summary>
	public enum TimerTriggerSourceEnums
	{
		NUM_TIMERTRIGGERSOURCE = 44,
		LinkTrigger2 = 43,
		LinkTrigger1 = 42,
		LinkTrigger0 = 41,
		Action2 = 40,
		Action1 = 39,
		Action0 = 38,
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
		Counter1End = 24,
		Counter0End = 23,
		Counter2Start = 22,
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
		LineEnd = 11,
		LineStart = 10,
		LineTrigger = 9,
		FrameBurstEnd = 8,
		FrameBurstStart = 7,
		FrameEnd = 6,
		FrameStart = 5,
		FrameTrigger = 4,
		AcquisitionEnd = 3,
		AcquisitionStart = 2,
		AcquisitionTrigger = 1,
		Off = 0
	}

	public enum TransferComponentSelectorEnums
	{
		/// <summary>
		/// All = 3 is a real member counted by the sentinel 4, as in the other selector enums that
		/// end with All.
		/// </summary>
		All = 3,
		NUM_TRANSFERCOMPONENTSELECTOR = 4,
		Blue = 2,
		Green = 1,
		Red = 0
	}

	/// <summary>
	/// Basic is 0 and Automatic is 1, even though UserControlled (2) is declared first after the
	/// sentinel. The numbers, not the declaration order, define the mapping.
	/// </summary>
	public enum TransferControlModeEnums
	{
		NUM_TRANSFERCONTROLMODE = 3,
		UserControlled = 2,
		Basic = 0,
		Automatic = 1
	}

	public enum TransferOperationModeEnums
	{
		NUM_TRANSFEROPERATIONMODE = 2,
		MultiBlock = 1,
		Continuous = 0
	}

	public enum TransferQueueModeEnums
	{
		NUM_TRANSFERQUEUEMODE = 1,
		FirstInFirstOut = 0
	}

	/// <summary>
	/// All = 3 is counted by NUM_TRANSFERSELECTOR = 4, so Stream0 through Stream2 occupy 0 to 2.
	/// </summary>
	public enum TransferSelectorEnums
	{
		All = 3,
		NUM_TRANSFERSELECTOR = 4,
		Stream2 = 2,
		Stream1 = 1,
		Stream0 = 0
	}

	public enum TransferStatusSelectorEnums
	{
		NUM_TRANSFERSTATUSSELECTOR = 5,
		QueueOverflow = 4,
		Stopped = 3,
		Stopping = 2,
		Paused = 1,
		Streaming = 0
	}

	public enum TransferTriggerActivationEnums
	{
		NUM_TRANSFERTRIGGERACTIVATION = 5,
		LevelLow = 4,
		LevelHigh = 3,
		AnyEdge = 2,
		FallingEdge = 1,
		RisingEdge = 0
	}

	public enum TransferTriggerModeEnums
	{
		NUM_TRANSFERTRIGGERMODE = 2,
		On = 1,
		Off = 0
	}

	public enum TransferTriggerSelectorEnums
	{
		NUM_TRANSFERTRIGGERSELECTOR = 8,
		TransferBurstStop = 7,
		TransferBurstStart = 6,
		TransferActive = 5,
		TransferResume = 4,
		TransferPause = 3,
		TransferAbort = 2,
		TransferStop = 1,
		TransferStart = 0
	}

	public enum TransferTriggerSourceEnums
	{
		NUM_TRANSFERTRIGGERSOURCE = 21,
		Action2 = 20,
		Action1 = 19,
		Action0 = 18,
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
		Counter1End = 7,
		Counter0End = 6,
		Counter2Start = 5,
		Counter1Start = 4,
		Counter0Start = 3,
		Line2 = 2,
		Line1 = 1,
		Line0 = 0
	}

	/// <summary>
	/// Here the level modes come first (LevelLow 0, LevelHigh 1) and the edge modes after. This is
	/// the reverse of the sequencer, timer and transfer activation enums, so values must be
	/// converted by name, not by number.
	/// </summary>
	public enum TriggerActivationEnums
	{
		NUM_TRIGGERACTIVATION = 5,
		AnyEdge = 4,
		RisingEdge = 3,
		FallingEdge = 2,
		LevelHigh = 1,
		LevelLow = 0
	}

	public enum TriggerModeEnums
	{
		NUM_TRIGGERMODE = 2,
		On = 1,
		Off = 0
	}

	public enum TriggerOverlapEnums
	{
		NUM_TRIGGEROVERLAP = 3,
		PreviousFrame = 2,
		ReadOut = 1,
		Off = 0
	}

	public enum TriggerSelectorEnums
	{
		NUM_TRIGGERSELECTOR = 3,
		FrameBurstStart = 2,
		FrameStart = 1,
		AcquisitionStart = 0
	}

	/// <summary>
	/// Software is 0 and Line0 is 1, so line n has value n + 1; for example, Line3 is 4. This
	/// offset differs from SerialPortSourceEnums and TransferTriggerSourceEnums, where Line0 is 0.
	/// </summary>
	public enum TriggerSourceEnums
	{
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
		Software = 0
	}

	public enum UserOutputSelectorEnums
	{
		NUM_USEROUTPUTSELECTOR = 4,
		UserOutput3 = 3,
		UserOutput2 = 2,
		UserOutput1 = 1,
		UserOutput0 = 0
	}

	/// <summary>
	/// Uses the same names and numbers as UserSetSelectorEnums: Default is 0, UserSet0 is 1 and
	/// UserSet1 is 2. A cast between the two keeps the member.
	/// </summary>
	public enum UserSetDefaultEnums
	{
		NUM_USERSETDEFAULT = 3,
		UserSet1 = 2,
		UserSet0 = 1,
		Default = 0
	}

	public enum UserSetSelectorEnums
	{
		NUM_USERSETSELECTOR = 3,
		UserSet1 = 2,
		UserSet0 = 1,
		Default = 0
	}

	/// <summary>
	/// All is 0 here, unlike the selector enums above, where All is the last real value. The nine
	/// real values 0 to 8 are counted by NUM_WHITECLIPSELECTOR = 9.
	/// </summary>
	public enum WhiteClipSelectorEnums
	{
		Y = 4,
		All = 0,
		NUM_WHITECLIPSELECTOR = 9,
		Tap2 = 8,
		Tap1 = 7,
		U = 5,
		Blue = 3,
		Green = 2,
		Red = 1,
		V = 6
	}
}

namespace SpinnakerNET.GenApi
{
	/// <summary>
	/// Values rise from NI at 0 to RW at 4. IBase reports one of these for every node and port.
	/// </summary>
	public enum AccessMode
	{
		RW = 4,
		RO = 3,
		WO = 2,
		NA = 1,
		NI = 0
	}

	public enum CachingMode
	{
		WriteAround = 2,
		WriteThrough = 1,
		NoCache = 0
	}

	/// <summary>
	/// Root of both hierarchies below. INode reaches it through ISelector, and IPort extends it
	/// directly, so nodes and ports both expose an AccessMode.
	/// </summary>
	public interface IBase
	{
		AccessMode AccessMode
		{
			get;
		}
	}

	/// <summary>
	/// IValue derives from INode, so every typed value interface carries node metadata, selector
	/// links and an access mode. FromString sets a value from text whatever the node's type.
	/// </summary>
	public interface IValue : INode
	{
		void FromString(string value);
	}

	/// <summary>
	/// Min, Max and Increment are read-only, beside a read-write Value. Representation says how the
	/// number is meant to be presented, such as HexNumber or Logarithmic.
	/// </summary>
	public interface IInteger : IValue
	{
		long Increment
		{
			get;
		}
		long Max
		{
			get;
		}
		long Min
		{
			get;
		}
		Representation Representation
		{
			get;
		}
		long Value
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Mirrors IInteger with double in place of long, and adds a read-only Unit string.
	/// </summary>
	public interface IFloat : IValue
	{
		double Increment
		{
			get;
		}
		double Max
		{
			get;
		}
		double Min
		{
			get;
		}
		Representation Representation
		{
			get;
		}
		double Value
		{
			get;
			set;
		}
		string Unit
		{
			get;
		}
	}

	/// <summary>
	/// MarshalAs(UnmanagedType.U1) on both accessors marshals the bool as a single byte. The
	/// default would be a four-byte value.
	/// </summary>
	public interface IBool : IValue
	{
		bool Value
		{
			[return: MarshalAs(UnmanagedType.U1)] get;
			[param: MarshalAs(UnmanagedType.U1)] set;
		}
	}

	public interface ICommand : IValue
	{
		void Execute();
	}

	/// <summary>
	/// Pairs a Symbolic name with a read-only integer Value. Because entries are values too, each
	/// also carries node metadata and an access mode.
	/// </summary>
	public interface IEnumEntry : IValue
	{
		string Symbolic
		{
			get;
		}
		long Value
		{
			get;
		}
	}

	/// <summary>
	/// Entries and Symbolics list the available choices. GetEntryByName returns a single choice
	/// through the IEnumEntry interface.
	/// </summary>
	public interface IEnum : IValue
	{
		EnumEntry[] Entries
		{
			get;
		}
		string[] Symbolics
		{
			get;
		}
		EnumValue Value
		{
			get;
			set;
		}

		IEnumEntry GetEntryByName(string name);
	}

	/// <summary>
	/// Exposes selector links in both directions as arrays of IValue: SelectedFeatures and
	/// SelectingFeatures. IsSelector is marshalled as a single byte.
	/// </summary>
	public interface ISelector : IBase
	{
		bool IsSelector
		{
			[return: MarshalAs(UnmanagedType.U1)] get;
		}
		IValue[] SelectedFeatures
		{
			get;
		}
		IValue[] SelectingFeatures
		{
			get;
		}
	}

	public interface ICategory : IValue
	{
		IValue[] Features
		{
			get;
		}
	}

	public interface IString : IValue
	{
		string Value
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Address and Length locate the register. The byte[] overloads take their size from the array,
	/// while the IntPtr overloads need an explicit length because a pointer carries none.
	/// </summary>
	public interface IRegister : IValue
	{
		long Address
		{
			get;
		}
		long Length
		{
			get;
		}

		void Read(out byte[] buffer);
		void Read(IntPtr buffer, long length);
		void Write(byte[] buffer);
		void Write(IntPtr buffer, long length);
	}

	public enum NameSpace
	{
		Standard = 1,
		Custom = 0
	}

	public enum Representation
	{
		HexNumber = 4,
		PureNumber = 3,
		Logarithmic = 1,
		Linear = 0,
		Boolean = 2
	}

	/// <summary>
	/// Values rise from Beginner at 0 to Invisible at 3. INode.IsVisible takes one of these as its
	/// reference level.
	/// </summary>
	public enum Visibility
	{
		Invisible = 3,
		Guru = 2,
		Expert = 1,
		Beginner = 0
	}

	/// <summary>
	/// Signature of INode.Updated. The changed node is passed in, so one handler can serve several
	/// nodes.
	/// </summary>
	public delegate void NodeEventHandler(INode node);

	/// <summary>
	/// Extends ISelector, and through it IBase, and is the base of IValue, which makes every typed
	/// value a node. Members marked Browsable(false) are hidden from property-grid designers. Every
	/// bool accessor is marshalled as one byte.
	/// </summary>
	public interface INode : ISelector
	{
		string DisplayName
		{
			get;
		}
		string Name
		{
			get;
		}
		NameSpace NameSpace
		{
			get;
		}
		string ToolTip
		{
			get;
		}
		string Description
		{
			get;
		}
		string QualifiedName
		{
			get;
		}
		Visibility Visibility
		{
			get;
		}
		bool IsStreamable
		{
			[return: MarshalAs(UnmanagedType.U1)] get;
		}
		bool IsCachable
		{
			[return: MarshalAs(UnmanagedType.U1)] get;
		}
		CachingMode CachingMode
		{
			get;
		}
		long PollingTime
		{
			get;
		}
		string EventID
		{
			get;
		}
		INode[] Children
		{
			get;
		}
		INode Alias
		{
			get;
		}
		[Browsable(false)]
		NodeMap NodeMap
		{
			get;
		}
		bool VerifyWrite
		{
			[return: MarshalAs(UnmanagedType.U1)] get;
			[param: MarshalAs(UnmanagedType.U1)] set;
		}
		bool VerifyRead
		{
			[return: MarshalAs(UnmanagedType.U1)] get;
			[param: MarshalAs(UnmanagedType.U1)] set;
		}
		[Browsable(false)]
		Dictionary<string, Property> Properties
		{
			get;
		}
		[Browsable(false)]
		bool IsAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)] get;
		}
		[Browsable(false)]
		bool IsImplemented
		{
			[return: MarshalAs(UnmanagedType.U1)] get;
		}
		[Browsable(false)]
		bool IsReadable
		{
			[return: MarshalAs(UnmanagedType.U1)] get;
		}
		[Browsable(false)]
		bool IsRegister
		{
			[return: MarshalAs(UnmanagedType.U1)] get;
		}
		[Browsable(false)]
		bool IsWritable
		{
			[return: MarshalAs(UnmanagedType.U1)] get;
		}

		[return: MarshalAs(UnmanagedType.U1)] bool IsVisible(Visibility reference);
		void Invalidate();
		void ImposeAccessMode(AccessMode accessMode);
		void ImposeVisibility(Visibility visibility);

		event NodeEventHandler Updated;
	}

	/// <summary>
	/// DefaultMember("Item") makes the string indexer inherited from IDictionary&lt;string,
	/// INode&gt; the default member, so map["name"] looks a node up by name.
	/// GetNode&lt;NodeType&gt; returns the node already cast to a type constrained to INode.
	/// </summary>
	[DefaultMember("Item")]
	public interface INodeMap : IDictionary<string, INode>
	{
		void Connect(Port port, string name);
		void Connect(Port port);
		void Poll(long elapsedTime);
		NodeType GetNode<NodeType>(string name) where NodeType : INode;
		void InvalidateNodes();
	}

	/// <summary>
	/// Moves raw bytes at a device address. As in IRegister, the IntPtr overloads need an explicit
	/// length, while the byte[] overloads take it from the array.
	/// </summary>
	public interface IPort : IBase
	{
		void Read(long address, byte[] buffer);
		void Read(IntPtr buffer, long address, long length);
		void Write(long address, byte[] buffer);
		void Write(IntPtr buffer, long address, long length);
	}

	/// <summary>
	/// Holds only read-only descriptive data. The version fields use System.Version, while
	/// GenApiBuild is a separate short.
	/// </summary>
	public interface IDeviceInfo
	{
		string ModelName
		{
			get;
		}
		string VendorName
		{
			get;
		}
		string ToolTip
		{
			get;
		}
		string StandardNameSpace
		{
			get;
		}
		Version GenApiVersion
		{
			get;
		}
		short GenApiBuild
		{
			get;
		}
		Version SchemaVersion
		{
			get;
		}
		Version DeviceVersion
		{
			get;
		}
		string ProductGuid
		{
			get;
		}
		string VersionGuid
		{
			get;
		}
	}
}
