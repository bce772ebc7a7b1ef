/*
 * Forty-five geometry names numbered 0 to 44 in declaration order with no gaps, and
 * NUM_DEVICETAPGEOMETRY = 45 as the count. Every number is written explicitly, so it stays fixed
 * whatever order the lines are in. For example, Geometry_1X = 12, and it is also the thirteenth
 * entry.
 */
namespace SpinnakerNET
{
    public enum DeviceTapGeometryEnums
    {
        Geometry_1X_1Y = 0,
        Geometry_1X2_1Y = 1,
        Geometry_1X2_1Y2 = 2,
        Geometry_2X_1Y = 3,
        Geometry_2X_1Y2Geometry_2XE_1Y = 4,
        Geometry_2XE_1Y2 = 5,
        Geometry_2XM_1Y = 6,
        Geometry_2XM_1Y2 = 7,
        Geometry_1X_1Y2 = 8,
        Geometry_1X_2YE = 9,
        Geometry_1X3_1Y = 10,
        Geometry_3X_1Y = 11,
        Geometry_1X = 12,
        Geometry_1X2 = 13,
        Geometry_2X = 14,
        Geometry_2XE = 15,
        Geometry_2XM = 16,
        Geometry_1X3 = 17,
        Geometry_3X = 18,
        Geometry_1X4_1Y = 19,
        Geometry_4X_1Y = 20,
        Geometry_2X2_1Y = 21,
        Geometry_2X2E_1YGeometry_2X2M_1Y = 22,
        Geometry_1X2_2YE = 23,
        Geometry_2X_2YE = 24,
        Geometry_2XE_2YE = 25,
        Geometry_2XM_2YE = 26,
        Geometry_1X4 = 27,
        Geometry_4X = 28,
        Geometry_2X2 = 29,
        Geometry_2X2E = 30,
        Geometry_2X2M = 31,
        Geometry_1X8_1Y = 32,
        Geometry_8X_1Y = 33,
        Geometry_4X2_1Y = 34,
        Geometry_2X2E_2YE = 35,
        Geometry_1X8 = 36,
        Geometry_8X = 37,
        Geometry_4X2 = 38,
        Geometry_4X2E = 39,
        Geometry_4X2E_1Y = 40,
        Geometry_1X10_1Y = 41,
        Geometry_10X_1Y = 42,
        Geometry_1X10 = 43,
        Geometry_10X = 44,
        /// <summary>
        /// A valid geometry satisfies 0 &lt;= value &lt; 45, and NUM_ itself is not a geometry.
        /// </summary>
        NUM_DEVICETAPGEOMETRY = 45,
    }
}
