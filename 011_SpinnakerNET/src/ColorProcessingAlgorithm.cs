/*
 * Algorithm choices with explicit numbers 0 to 10, plus three alias names that reuse existing
 * values. There is no NUM_ count member.
 */
namespace SpinnakerNET
{
    public enum ColorProcessingAlgorithm
    {
        DEFAULT = 0,
        NO_COLOR_PROCESSING = 1,
        NEAREST_NEIGHBOR = 2,
        NEAREST_NEIGHBOR_AVG = 3,
        /// <summary>
        /// EDGE_SENSING is 5 and BILINEAR is 4, so declaration order differs from numeric order; go
        /// by the value.
        /// </summary>
        EDGE_SENSING = 5,
        BILINEAR = 4,
        HQ_LINEAR = 6,
        IPP = 7,
        DIRECTIONAL_FILTER = 8,
        RIGOROUS = 9,
        WEIGHTED_DIRECTIONAL_FILTER = 10,
        /// <summary>
        /// The names the GUI library uses.
        /// </summary>
        NEAREST_NEIGHBOR_FAST = NEAREST_NEIGHBOR,
        /// <summary>
        /// ToString on a value that has two names, such as 8, may return either name.
        /// </summary>
        DIRECTIONAL = DIRECTIONAL_FILTER,
        WEIGHTED_DIRECTIONAL = WEIGHTED_DIRECTIONAL_FILTER,
    }
}
