using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace optimal2dx
{
    /// <summary>
    /// No-argument event callback raised by the optimisation engine when it finishes.
    /// TypeIdentifier lets this type match the engine's COM type by GUID and name.
    /// </summary>
    [CompilerGenerated, TypeIdentifier("e1aec0a5-8a7c-47bc-b2be-992ceb0c9b0d", "optimal2dx.IOptimization2DXEvents_OnFinishEventHandler")]
    public delegate void IOptimization2DXEvents_OnFinishEventHandler();

    /// <summary>
    /// No-argument progress callback from the engine. It carries no progress value.
    /// </summary>
    [CompilerGenerated, TypeIdentifier("e1aec0a5-8a7c-47bc-b2be-992ceb0c9b0d", "optimal2dx.IOptimization2DXEvents_OnProgressEventHandler")]
    public delegate void IOptimization2DXEvents_OnProgressEventHandler();
}
