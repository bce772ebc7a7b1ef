namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Tells the drawing window that the inference settings dialog's values were applied.
    /// </summary>
    public delegate void NotifyInferenceAppliedDelegate();
}
