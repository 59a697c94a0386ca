/*
 * Lists three call modes: stop, continue, or wait until finished.
 */
namespace Fungus
{
    public enum CallMode
    {
        Stop,
        Continue,
        WaitUntilFinished,
    }
}
