/*
 * Thirty-six reset sources whose explicit numbers cover 0 to 35 without gaps, although the lines
 * are not in numeric order. NUM_ is 36.
 */
namespace SpinnakerNET
{
    public enum EncoderResetSourceEnums
    {
        Off = 0,
        AcquisitionTrigger = 1,
        AcquisitionStart = 2,
        AcquisitionEnd = 3,
        FrameTrigger = 4,
        FrameStart = 5,
        FrameEnd = 6,
        ExposureStart = 7,
        ExposureEnd = 8,
        Line0 = 9,
        Line1 = 10,
        Line2 = 11,
        Counter0Start = 12,
        Counter1Start = 13,
        Counter2Start = 14,
        Counter0End = 15,
        Counter1End = 16,
        Counter2End = 17,
        Timer0Start = 18,
        Timer1Start = 19,
        Timer2Start = 20,
        Timer0End = 21,
        Timer1End = 22,
        Timer2End = 23,
        /// <summary>
        /// SoftwareSignal0 is 27 because UserOutput0 to UserOutput2, declared last, hold 24 to 26.
        /// </summary>
        SoftwareSignal0 = 27,
        SoftwareSignal1 = 28,
        SoftwareSignal2 = 29,
        Action1 = 31,
        Action2 = 32,
        /// <summary>
        /// Action0 is declared after Action2 but is 30, one below Action1 at 31.
        /// </summary>
        Action0 = 30,
        LinkTrigger0 = 33,
        LinkTrigger1 = 34,
        LinkTrigger2 = 35,
        UserOutput0 = 24,
        UserOutput1 = 25,
        UserOutput2 = 26,
        NUM_ENCODERRESETSOURCE = 36,
    }
}
