/*
 * Declares an event type with an object payload for the composite event aggregator.
 */
using Microsoft.Practices.Composite.Presentation.Events;

namespace LorlaLiaCommon.Events
{
    public class OptionsSavedEvent : CompositePresentationEvent<object>
    {
    }
}
