/*
 * Whether a message goes to the same flowchart or to all flowcharts.
 */
namespace Fungus
{
    public enum MessageTarget
    {
        SameFlowchart,
        AllFlowcharts
    }
}
