namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// The cubic spline the LUT curve draws through its key points: a Catmull-Rom spline, whose
    /// tangent at each point is taken from its neighbours.
    /// </summary>
    static class MathUtilities
    {
        /// <summary>
        /// The tangent at each of the first numPoints points, per point step: half the difference
        /// of its neighbours, or the difference to the one neighbour at either end.
        /// </summary>
        public static float[] GetTangentPoints(float[] y, int numPoints)
        {
            float[] tangents = new float[numPoints];
            for (int i = 0; i < numPoints; i++)
            {
                int before = i > 0 ? i - 1 : i;
                int after = i < numPoints - 1 ? i + 1 : i;
                tangents[i] = after > before ? (y[after] - y[before]) / (after - before) : 0;
            }
            return tangents;
        }

        /// <summary>
        /// The spline's value at x, between the first and last of the numPoints points (x ascending);
        /// outside them, the value of the nearer end point.
        /// </summary>
        public static float SplineFunction(float[] x, float[] y, float[] tangents, float at, int numPoints)
        {
            if (at <= x[0])
            {
                return y[0];
            }
            if (at >= x[numPoints - 1])
            {
                return y[numPoints - 1];
            }
            int k = 0;
            while (at > x[k + 1])
            {
                k++;
            }
            float t = (at - x[k]) / (x[k + 1] - x[k]);
            float t2 = t * t;
            float t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * y[k] + (t3 - 2 * t2 + t) * tangents[k]
                + (-2 * t3 + 3 * t2) * y[k + 1] + (t3 - t2) * tangents[k + 1];
        }
    }
}
