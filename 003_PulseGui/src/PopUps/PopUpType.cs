/*
 * Lists three pop-up button sets; it is internal, so only this assembly can use it.
 */
namespace Pulse.Gui.PopUps
{
    internal enum PopUpType
    {
        OkCancel,
        YesNo,
        Ok
    }
}
