namespace System.Windows.Forms
{
    public enum DialogResult
    {
        OK,
        Cancel,
        Yes,
    }
}
