namespace System.Windows.Forms
{
    /// <summary>
    /// The answer a dialog gives (the values of the Windows dialog results).
    /// </summary>
    public enum DialogResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Retry = 4,
        Yes = 6,
        No = 7
    }
}
