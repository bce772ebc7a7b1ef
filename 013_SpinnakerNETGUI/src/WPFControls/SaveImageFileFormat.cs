namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// The entries of the drawing window's save dialog filter, numbered as its FilterIndex (from
    /// 1); the last entry, all files, has no format.
    /// </summary>
    enum SaveImageFileFormat
    {
        Bitmap = 1,
        Ppm,
        Pgm,
        Jpg,
        Tiff,
        Png,
        Raw
    }
}
