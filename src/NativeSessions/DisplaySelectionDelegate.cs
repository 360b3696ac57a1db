/*
 * Picks a display index from reported displays; VNCSession treats negative as no selection.
 */
namespace Daldevel.NativeSessions
{
    public delegate int DisplaySelectionDelegate(DisplayInfo2 displays, int currentDisplayIndex);
}
